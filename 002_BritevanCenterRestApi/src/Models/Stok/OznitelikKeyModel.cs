/*
 * Holds one key row tied to a category by KategoriId, with a Name, audit fields and a TotalCount
 * carried beside the row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class OznitelikKeyModel
    {
        [Required(ErrorMessage = "Id boş geçilemez...")]
        public Int32 Id { get; set; }
        public Int32 TotalCount { get; set; }
        /// <summary>
        /// KategoriId is a non-nullable Int32, so an omitted value binds to 0 rather than null.
        /// </summary>
        [Required(ErrorMessage = "Kategori Id boş geçilemez...")]
        public Int32 KategoriId { get; set; }
        /// <summary>
        /// Name has no Required attribute, so null or empty passes; only names over 250 characters
        /// fail.
        /// </summary>
        [StringLength(250, ErrorMessage = "Name max. 250 karakter olmalıdır.")]
        public string Name { get; set; }
        public DateTime? KayitTarihi { get; set; }
        [StringLength(50, ErrorMessage = "Kayit Yapan max. 50 karakter olmalıdır.")]
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        [StringLength(50, ErrorMessage = "Düzeltme Yapan max. 50 karakter olmalıdır.")]
        public string DuzeltmeYapan { get; set; }
    }
}
