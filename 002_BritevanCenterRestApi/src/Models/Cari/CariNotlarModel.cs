/*
 * Holds one note record for a cari, keyed by Id and CariKodu, with DataAnnotations rules on the
 * fields a note needs and none on RtfText, GorusenKisi or the audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
namespace Britevan.Center.RestApi.Models.Cari
{
    public class CariNotlarModel
    {

        [Required(ErrorMessage = "Id boş geçilemez...")]

        public long Id { get; set; }

        [Required(ErrorMessage = "Cari Kodu boş geçilemez...")]

        [StringLength(15, ErrorMessage = "Cari kodu max. 15 karakter olmalıdır.")]
        public string CariKodu { get; set; }

        [Required(ErrorMessage = "Tarih boş geçilemez...")]

        public DateTime Tarih { get; set; }

        /// <summary>
        /// Aciklama has Required but no StringLength, so any non-blank text of any length passes.
        /// </summary>
        [Required(ErrorMessage = "Açıklama boş geçilemez...")]
        public string Aciklama { get; set; }

        public string RtfText { get; set; }

        public string GorusenKisi { get; set; }

        [Required(ErrorMessage = "Görüşme Tipi boş geçilemez...")]
        public GorusmeTipi GorusmeTipi { get; set; }

        public string KayitYapan { get; set; }

        public DateTime? KayitTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }

        public DateTime? DuzeltmeTarihi { get; set; }
    }
}
