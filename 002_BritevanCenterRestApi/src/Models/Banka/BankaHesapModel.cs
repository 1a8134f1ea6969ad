/*
 * Input model for creating or editing a bank account, checked by DataAnnotations attributes whose
 * Turkish ErrorMessage texts are what a failing check reports. Required rejects null, empty and
 * whitespace-only strings, while StringLength only sets a maximum and treats null as valid, so
 * optional fields such as Aciklama may be omitted. The audit members (KayitTarihi, KayitYapan,
 * DuzeltmeTarihi, DuzeltmeYapan) and Aktarildi carry no attributes.
 */
using Britevan.Center.RestApi.Controllers;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Http;

namespace Britevan.Center.RestApi.Models.Banka
{
    public class BankaHesapModel
    {
        /// <summary>
        /// The 15-character limit matches BagliHesapKodu's, so any valid HesapKodu also fits that
        /// field.
        /// </summary>
        [Required(ErrorMessage = "Hesap Kodu boş geçilemez...")]
        [StringLength(15, ErrorMessage = "Hesap kodu max. 15 karakter olmalıdır.")]
        public string HesapKodu { get; set; }

        [StringLength(100, ErrorMessage = "Açıklama max. 100 karakter olmalıdır.")]
        public string Aciklama { get; set; }

        [Required(ErrorMessage = "Banka Kodu boş geçilemez...")]
        [StringLength(10, ErrorMessage = "Banka kodu max. 10 karakter olmalıdır.")]
        public string BankaKodu { get; set; }

        /// <summary>
        /// SubeKodu is an int with no attribute. It is separate from the string HesSubeKodu below,
        /// which holds the required branch code.
        /// </summary>
        public int SubeKodu { get; set; }

        [StringLength(30, ErrorMessage = "Banka Hesap No max. 30 karakter olmalıdır.")]
        public string BankaHesapNo { get; set; }
        public bool Durum { get; set; }
        public bool Kilit { get; set; }
        
        [Required(ErrorMessage = "Hesap Tipi boş geçilemez...")]
        public BankaIslemler.BankaHesapTip HesapTipi { get; set; }

        [StringLength(15, ErrorMessage = "BagliHesapKodu max. 15 karakter olmalıdır.")]
        public string BagliHesapKodu { get; set; }
        public string Iban { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public bool Aktarildi { get; set; }
        public int YazarkasaIndex { get; set; }
        [Required(ErrorMessage = "Hesap Şube Kodu boş geçilemez...")]
        [StringLength(10, ErrorMessage = "Hesap Şube kodu max. 10 karakter olmalıdır.")]
        public string HesSubeKodu { get; set; }
        public int SirketKodu { get; set; }
        public bool DovizliHesap { get; set; }
        public int DovizTipi { get; set; }
        public bool SanalPos { get; set; }

        [StringLength(100, ErrorMessage = "Yazarkasa Banka Id max. 100 karakter olmalıdır.")]
        public string YazarkasaBankId { get; set; }

        [StringLength(50, ErrorMessage = "Muhasebe kodu max. 50 karakter olmalıdır.")]
        public string MuhasebeKodu { get; set; }
    }
}
