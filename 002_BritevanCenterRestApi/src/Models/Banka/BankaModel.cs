/*
 * Input model for one bank, checked by DataAnnotations. BankaKodu and BankaAdi must be non-empty
 * and are capped at 10 and 50 characters. WebAdres may be null but is capped at 50. The remaining
 * members, including the audit fields and the SirketKodu and SubeKodu ints, are not validated.
 */
using Britevan.Center.RestApi.Controllers;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Http;

namespace Britevan.Center.RestApi.Models.Banka
{
    public class BankaModel
    {
        [Required(ErrorMessage = "Banka Kodu boş geçilemez...")]
        [StringLength(10, ErrorMessage = "Banka kodu max. 10 karakter olmalıdır.")]
        public string BankaKodu { get; set; }

        [Required(ErrorMessage = "Banka Adı boş geçilemez...")]
        [StringLength(50, ErrorMessage = "Banka Adı max. 50 karakter olmalıdır.")]
        public string BankaAdi { get; set; }
        [StringLength(50, ErrorMessage = "Web Adı max. 50 karakter olmalıdır.")]
        public string WebAdres { get; set; }
        public bool Durum { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public bool Aktarildi { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
    }
}
