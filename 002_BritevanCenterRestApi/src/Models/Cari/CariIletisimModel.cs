/*
 * Carries one contact entry tied to a cari through CariKodu, with DataAnnotations attributes for
 * model validation to check; the audit fields at the end carry no attributes, so any value,
 * including null, passes for them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
namespace Britevan.Center.RestApi.Models.Cari

{
    public class CariIletisimModel
    {
        [Required(ErrorMessage = "Id boş geçilemez...")]

        public long Id { get; set; }
        
        [Required(ErrorMessage = "Cari Kodu boş geçilemez...")]
       
        [StringLength(15, ErrorMessage = "Cari kodu max. 15 karakter olmalıdır.")]
        public string CariKodu { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only text by default, while StringLength
        /// lets null through, so together they demand 1 to 20 characters.
        /// </summary>
        [Required(ErrorMessage = "İletişim Tipi boş geçilemez...")]

        [StringLength(20, ErrorMessage = "İletişim Tipi max. 20 karakter olmalıdır.")]
        public string IletisimTipi { get; set; }

        [StringLength(50, ErrorMessage = "İletişim Açıklama max. 50 karakter olmalıdır.")]
        public string IletisimAciklama { get; set; }

        [Required(ErrorMessage = "İletişim Değeri boş geçilemez...")]
        public string IletisimDegeri { get; set; }

        public DateTime? KayitTarihi { get; set; }

        public string KayitYapan { get; set; }

        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }

        [StringLength(50, ErrorMessage = "Unvan max. 50 karakter olmalıdır.")]
        public string Unvan { get; set; }

        [StringLength(150, ErrorMessage = "Yetkili Adi Soyadi max. 150 karakter olmalıdır.")]
        public string AdiSoyadi { get; set; }

    }
}
