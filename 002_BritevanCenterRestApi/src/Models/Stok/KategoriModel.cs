/*
 * Holds one category row with validation on its name and audit user fields, optional Sira and
 * Durum values, and a nullable TotalCount carried beside the row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class KategoriModel
    {
        [Required(ErrorMessage = "Id boş geçilemez...")]
        public Int32 Id { get; set; }
        /// <summary>
        /// KategoriAdi must be non-null, not blank, and at most 250 characters.
        /// </summary>
        [Required(ErrorMessage = "Kategori Adı boş geçilemez...")]
        [StringLength(250, ErrorMessage = "Kategori Adı max. 250 karakter olmalıdır.")]
        public string KategoriAdi { get; set; }
        public DateTime? KayitTarihi { get; set; }
        /// <summary>
        /// The user fields may be null, since StringLength accepts null; only strings over 50
        /// characters fail.
        /// </summary>
        [StringLength(50, ErrorMessage = "Kayit Yapan max. 50 karakter olmalıdır.")]
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        [StringLength(50, ErrorMessage = "Düzeltme Yapan max. 50 karakter olmalıdır.")]
        public string DuzeltmeYapan { get; set; }
        public Int32? Sira { get; set; }
        public Boolean? Durum { get; set; }
        public Int32? TotalCount { get; set; }
    }
}
