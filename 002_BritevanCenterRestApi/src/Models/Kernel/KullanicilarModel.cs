/*
 * Full user record for binding and serializing, where attributes enforce required fields and
 * maximum lengths and return the attached message when a rule fails. StringLength checks only an
 * upper bound and accepts null, so the capped codes such as PlasiyerKodu or Email may be left out.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class KullanicilarModel
    {
        /// <summary>
        /// Id is a non-nullable int, so an omitted value binds as 0 rather than null.
        /// </summary>
        [Required(ErrorMessage = "Id boş geçilemez...")]
        public int Id { get; set; }


        [Required(ErrorMessage = "KullaniciAdi boş geçilemez...")]
        [StringLength(50, ErrorMessage = "KullaniciAdi max. 50 karakter olmalıdır.")]
        public string KullaniciAdi { get; set; }


        [Required(ErrorMessage = "AdiSoyadi boş geçilemez...")]
        [StringLength(50, ErrorMessage = "AdiSoyadi max. 50 karakter olmalıdır.")]
        public string AdiSoyadi { get; set; }


        /// <summary>
        /// When validated, Sifre must be non-empty and at most 50 characters; it is left out of
        /// serialized JSON when null, so a record with a cleared password carries no Sifre key.
        /// </summary>
        [Required(ErrorMessage = "Sifre boş geçilemez...")]
        [StringLength(50, ErrorMessage = "Sifre max. 50 karakter olmalıdır.")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Sifre { get; set; }


        public bool Admin { get; set; }


        public bool Aktif { get; set; }


        public DateTime? SonSifreYenilemeTarihi { get; set; }


        [StringLength(8, ErrorMessage = "PlasiyerKodu max. 8 karakter olmalıdır.")]
        public string PlasiyerKodu { get; set; }


        public int YazarKasaKasiyerKodu { get; set; }


        /// <summary>
        /// Capped at 6 characters, so a value such as "1234567" fails, while YazarKasaKasiyerKodu
        /// above has no limit.
        /// </summary>
        [StringLength(6, ErrorMessage = "YazarKasaKasiyerSifre max. 6 karakter olmalıdır.")]
        public string YazarKasaKasiyerSifre { get; set; }


        [StringLength(15, ErrorMessage = "ProjeKodu max. 15 karakter olmalıdır.")]
        public string ProjeKodu { get; set; }


        [StringLength(15, ErrorMessage = "CariKodu max. 15 karakter olmalıdır.")]
        public string CariKodu { get; set; }


        [StringLength(8, ErrorMessage = "KasaKodu max. 8 karakter olmalıdır.")]
        public string KasaKodu { get; set; }


        public int SirketKodu { get; set; }


        public int SubeKodu { get; set; }


        public short? DepoKodu { get; set; }


        [StringLength(250, ErrorMessage = "Email max. 250 karakter olmalıdır.")]
        public string Email { get; set; }


        public int? Grup { get; set; }


        /// <summary>
        /// No attribute here requires TarihKilitBaslangic to come before TarihKilitBitis or
        /// TarihPeriodZaman to be positive, so any combination binds.
        /// </summary>
        public bool TarihKilitUygulamasi { get; set; }


        public DateTime? TarihKilitBaslangic { get; set; }


        public DateTime? TarihKilitBitis { get; set; }


        public bool TarihOtomatikKilit { get; set; }


        public string TarihPeriod { get; set; }


        public int? TarihPeriodZaman { get; set; }
    }
}
