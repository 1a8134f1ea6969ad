/*
 * Input model for one bank branch, identified by the pair BankaKodu and HesSubeKodu, both required
 * and capped at 10 characters. Among the other string members only HesSubeAdi is also required.
 * Every remaining string is optional: it passes when null and fails only when longer than its
 * StringLength limit. Dates, audit names, flags and the SirketKodu and SubeKodu ints carry no
 * attributes.
 */
using Britevan.Center.RestApi.Controllers;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Http;

namespace Britevan.Center.RestApi.Models.Banka
{
    public class BankaSubeModel
    {
        [Required(ErrorMessage = "Banka Kodu boş geçilemez...")]
        [StringLength(10, ErrorMessage = "Banka kodu max. 10 karakter olmalıdır.")]
        public string BankaKodu { get; set; }

        /// <summary>
        /// The 10-character limit equals the one on BankaHesapModel.HesSubeKodu, so a branch code
        /// valid here also fits an account.
        /// </summary>
        [Required(ErrorMessage = "Şube Kodu boş geçilemez...")]
        [StringLength(10, ErrorMessage = "Şube kodu max. 10 karakter olmalıdır.")]
        public string HesSubeKodu { get; set; }

        [Required(ErrorMessage = "Şube Adı boş geçilemez...")]
        [StringLength(50, ErrorMessage = "Şube Adı max. 50 karakter olmalıdır.")]
        public string HesSubeAdi { get; set; }

        /// <summary>
        /// A value of exactly 4 characters passes, and 5 characters fail with the message below.
        /// </summary>
        [StringLength(4, ErrorMessage = "Ülke kodu max. 4 karakter olmalıdır.")]
        public string UlkeKodu { get; set; }

        [StringLength(100, ErrorMessage = "Adres max. 100 karakter olmalıdır.")]
        public string Adres { get; set; }

        [StringLength(5, ErrorMessage = "Şehir Kodu max. 5 karakter olmalıdır.")]
        public string SehirKodu { get; set; }

        [StringLength(20, ErrorMessage = "İlçe max. 20 karakter olmalıdır.")]
        public string Ilce { get; set; }

        [StringLength(20, ErrorMessage = "Telefon max. 20 karakter olmalıdır.")]
        public string Telefon { get; set; }

        [StringLength(20, ErrorMessage = "Faks max. 20 karakter olmalıdır.")]
        public string Faks { get; set; }

        /// <summary>
        /// Each of the three Aciklama fields is checked on its own, so all three may hold up to 100
        /// characters.
        /// </summary>
        [StringLength(100, ErrorMessage = "Aciklama1 max. 100 karakter olmalıdır.")]
        public string Aciklama1 { get; set; }
        [StringLength(100, ErrorMessage = "Aciklama2 max. 100 karakter olmalıdır.")]
        public string Aciklama2 { get; set; }
        [StringLength(100, ErrorMessage = "Aciklama3 max. 100 karakter olmalıdır.")]
        public string Aciklama3 { get; set; }
        public bool Durum { get; set; }

        [StringLength(50, ErrorMessage = "Ilgili max. 50 karakter olmalıdır.")]
        public string Ilgili { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public bool Aktarildi { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
    }
}
