/*
 * Defines two plain data holders: CariRiskModel carries a cari's risk settings and
 * CariToplamBilgiModel carries its totals, and CariModel refers to one of each through
 * CariRiskBilgisi and CariTotal. Only CariKodu and GrupKodu carry validation attributes, so the
 * flags and decimal amounts accept any value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
namespace Britevan.Center.RestApi.Models.Cari
{
    public class CariRiskModel
    {
        [Required(ErrorMessage = "Cari Kodu boş geçilemez...")]

        [StringLength(15, ErrorMessage = "Cari kodu max. 15 karakter olmalıdır.")]
        public string CariKodu { get; set; }


        /// <summary>
        /// Grup Kodudur.
        /// Carilerin haraketlerinin raporda toplu bir şekilde görünmesi için kullanılabilir.
        /// </summary>
        [StringLength(8, ErrorMessage = "Grup Kodu max. 8 karakter olmalıdır.")]
        public string GrupKodu { get; set; }
        /// <summary>
        /// Unset bool flags read false and unset decimals read 0, so a risk record built without
        /// these values has every check off and every limit and rate at zero.
        /// </summary>
        public bool SiparisRiskKontrol { get; set; }
        public bool IrsaliyeRiskKontrol { get; set; }
        public bool FaturaRiskKontrol { get; set; }
        public decimal RiskLimiti { get; set; }
        public decimal Teminati { get; set; }
        public decimal CariHareketBakiyeRiskOrani { get; set; }
        public decimal TeminatRiskOrani { get; set; }
        public decimal SenetAsilRiskOrani { get; set; }
        public decimal SenetCiroRiskOrani { get; set; }
        public decimal CekAsilRiskOrani { get; set; }
        public decimal CekCiroRiskOrani { get; set; }
        public decimal SiparisRiskOrani { get; set; }
        public decimal IrsaliyeRiskOrani { get; set; }

        public string KayitYapan { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
    }

    public class CariToplamBilgiModel
    {
        public bool SiparisKontrol { get; set; }
        public bool IrsaliyeKontrol { get; set; }
        public bool FaturaKontrol { get; set; }

        public decimal ToplamBorc { get; set; }
        public decimal ToplamAlacak { get; set; }
        public decimal Bakiye { get; set; }

        public decimal Teminati { get; set; }

        public decimal SenetAsil { get; set; }
        public decimal SenetCiro { get; set; }
        public decimal CekAsil { get; set; }
        public decimal CekCiro { get; set; }
        public decimal Siparis { get; set; }
        public decimal Irsaliye { get; set; }

        /// <summary>
        /// ToplamRisk, like Bakiye, is a plain stored value that nothing here computes from the
        /// other totals, so whoever fills the model must keep them consistent.
        /// </summary>
        public decimal ToplamRisk { get; set; }
    }
}
