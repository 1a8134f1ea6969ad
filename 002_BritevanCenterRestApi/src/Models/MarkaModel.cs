/*
 * Holds one brand row: an Id, the MarkaAdi name, audit stamps whose dates stay null until set, and
 * a TotalCount carried beside the row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models
{
    public class MarkaModel
    {
        public Int32 TotalCount { get; set; }
        public Int32 Id { get; set; }
        /// <summary>
        /// Validation fails for a null, empty or whitespace-only name, then StringLength caps it at
        /// 50 characters.
        /// </summary>
        [Required(ErrorMessage = "Marka Adı boş geçilemez...")]
        [StringLength(50, ErrorMessage = "Marka Adı max. 50 karakter olmalıdır.")]
        public string MarkaAdi { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
    }
}
