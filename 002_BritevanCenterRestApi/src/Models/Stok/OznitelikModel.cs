/*
 * Holds one value row under the key given by KeyId, with audit fields, an optional Durum and a
 * nullable TotalCount.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class OznitelikModel
    {
        public Int32? TotalCount { get; set; }
        [Required(ErrorMessage = "Id boş geçilemez.")]
        public Int32 Id { get; set; }
        /// <summary>
        /// Value must be non-null, not blank and at most 100 characters, unlike the unrequired Name
        /// in OznitelikKeyModel.
        /// </summary>
        [Required(ErrorMessage = "Value boş geçilemez.")]
        [StringLength(100, ErrorMessage = "Value max. 100 karakter olmalıdır.")]
        public string Value { get; set; }
        [Required(ErrorMessage = "KeyId boş geçilemez.")]
        public Int32 KeyId { get; set; }
        /// <summary>
        /// Non-nullable here, unlike the other models' audit dates, so it defaults to
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime KayitTarihi { get; set; }
        [StringLength(50, ErrorMessage = "Kaydeden kişi max. 50 karakter olmalıdır.")]
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        [StringLength(50, ErrorMessage = "Düzelten kişi max. 50 karakter olmalıdır.")]
        public string DuzeltmeYapan { get; set; }
        public Boolean? Durum { get; set; }
    }
}
