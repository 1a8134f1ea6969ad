/*
 * Settings model for one SirketKodu and SubeKodu, made of flat bool, int, decimal and string
 * properties with no behavior of its own. Its only declared rules are StringLength limits. These
 * apply wherever DataAnnotations validation runs, and they accept null. The int fields hold codes
 * whose allowed values are not defined here.
 */
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Ayarlar
{
    public class AlisParametre
    {
        public int Id { get; set; }
        public bool FarkliBirimlerdenMalGirisiYapilsin { get; set; }
        public bool IrsaliyeFaturadaFiyatDegismesin { get; set; }
        public bool DovizTakibiYapilsin { get; set; }
        /// <summary>
        /// A plain int with no attribute, so any value binds.
        /// </summary>
        public int DovizTipi { get; set; }
        public bool MalFazlasiIskontosuUygulansin { get; set; }
        public bool MalBaziIskontosuUygulansin { get; set; }
        /// <summary>
        /// No attribute bounds this value, so zero or negative numbers are accepted.
        /// </summary>
        public int IskontoKademe { get; set; }
        public bool GenelIskonto1 { get; set; }
        public bool GenelIskonto2 { get; set; }
        public bool GenelIskonto3 { get; set; }
        public bool EkMaliyet1 { get; set; }
        /// <summary>
        /// Each of these four texts is capped at 20 characters; a longer value fails validation
        /// with the message given, while null passes.
        /// </summary>
        [StringLength(20, ErrorMessage = "Genel İskonto 1 Açıklama en fazla 20 karakter olabilir")]
        public string GenelIskonto1Aciklama { get; set; }
        [StringLength(20, ErrorMessage = "Genel İskonto 2 Açıklama en fazla 20 karakter olabilir")]
        public string GenelIskonto2Aciklama { get; set; }
        [StringLength(20, ErrorMessage = "Genel İskonto 3 Açıklama en fazla 20 karakter olabilir")]
        public string GenelIskonto3Aciklama { get; set; }
        [StringLength(20, ErrorMessage = "Ek Maliyet Açıklama 1 en fazla 20 karakter olabilir")]
        public string EkMaliyet1Aciklama { get; set; }
        /// <summary>
        /// The two decimals are kept separately with no validation, so a zero TevkifatPayda is not
        /// rejected here.
        /// </summary>
        public decimal TevkifatPay { get; set; }
        public decimal TevkifatPayda { get; set; }
        public bool GenellikleKdvHaric { get; set; }
        public bool KdvDahilHaricHerFaturadaSorulsunMu { get; set; }
        public bool HerSatirdaKdvSorulsun { get; set; }
        public bool AlisFiyatiSonGirisFiyatiOlsun { get; set; }
        /// <summary>
        /// Held as an int rather than a bool, so it can carry more than two choices; those choices
        /// are not listed in this class.
        /// </summary>
        public int AlisFiyati { get; set; }
        public bool EkAciklamaVarMi { get; set; }
        /// <summary>
        /// EkAciklama1 through EkAciklama10 are each capped at 50 characters, and each is checked
        /// on its own regardless of EkAciklamaVarMi.
        /// </summary>
        [StringLength(50, ErrorMessage = "Ek Aciklama 1 en fazla 50 karakter olabilir")]
        public string EkAciklama1 { get; set; }
        [StringLength(50, ErrorMessage = "Ek Aciklama 2 en fazla 50 karakter olabilir")]
        public string EkAciklama2 { get; set; }
        [StringLength(50, ErrorMessage = "Ek Aciklama 3 en fazla 50 karakter olabilir")]
        public string EkAciklama3 { get; set; }
        [StringLength(50, ErrorMessage = "Ek Aciklama 4 en fazla 50 karakter olabilir")]
        public string EkAciklama4 { get; set; }
        [StringLength(50, ErrorMessage = "Ek Aciklama 5 en fazla 50 karakter olabilir")]
        public string EkAciklama5 { get; set; }
        [StringLength(50, ErrorMessage = "Ek Aciklama 6 en fazla 50 karakter olabilir")]
        public string EkAciklama6 { get; set; }
        [StringLength(50, ErrorMessage = "Ek Aciklama 7 en fazla 50 karakter olabilir")]
        public string EkAciklama7 { get; set; }
        [StringLength(50, ErrorMessage = "Ek Aciklama 8 en fazla 50 karakter olabilir")]
        public string EkAciklama8 { get; set; }
        [StringLength(50, ErrorMessage = "Ek Aciklama 9 en fazla 50 karakter olabilir")]
        public string EkAciklama9 { get; set; }
        [StringLength(50, ErrorMessage = "Ek Aciklama 10 en fazla 50 karakter olabilir")]
        public string EkAciklama10 { get; set; }
        /// <summary>
        /// SirketKodu and SubeKodu appear on every settings class in this namespace and carry no
        /// validation here.
        /// </summary>
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public bool SeriTakibiOtoUretilsin { get; set; }
        public bool SeriTakibiSonKullanmaTarihiBosGecilmesin { get; set; }
        public bool SatirBazliVadeGunu { get; set; }
        public bool IrsaliyeFaturadaTutarDegismesin { get; set; }
        public bool CariKartiIskontoMalBazli { get; set; }
        public bool SatirBazliPlasiyerKodu { get; set; }
        public bool SatirBazliProjeKodu { get; set; }
    }
}
