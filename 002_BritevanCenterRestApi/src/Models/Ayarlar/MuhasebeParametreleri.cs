/*
 * Settings model for one SirketKodu and SubeKodu: bool switches paired with string account codes
 * on two parallel sides, plus four lists of KDV rows. It holds data only, no property is
 * validated, and the lists stay null until set.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Ayarlar
{
    public class MuhasebeParametreleri
    {
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public bool OnMuhasebeEntegre { get; set; }
        public bool SatisFaturaEntegre { get; set; }
        public bool AlisFaturaEntegre { get; set; }
        public bool DatEntegre { get; set; }
        public bool FaturaMiktarEntegre { get; set; }
        /// <summary>
        /// An int day count with no bounds; zero or negative values are not rejected here.
        /// </summary>
        public int TarihAralikGun { get; set; }
        public bool SatisFaturaIskontoEntegre { get; set; }
        public string SatisSatirIskontoHesabi { get; set; }
        public string SatisMalFazlasiIskontoHesabi { get; set; }
        public string SatisGenelIskontoHesabi { get; set; }
        public string SatisEkMaliyet12Hesabi { get; set; }
        public string SatisEkMaliyet3Hesabi { get; set; }
        public string SatisOtvHesabi { get; set; }
        public string SatisIadeOtvHesabi { get; set; }
        public string SatisOtvTevkifatHesabi { get; set; }
        public string SatisIadeOtvTevkifatHesabi { get; set; }
        public bool AlisFaturaIskontoEntegre { get; set; }
        public string AlisSatirIskontoHesabi { get; set; }
        public string AlisMalFazlasiIskontoHesabi { get; set; }
        public string AlisGenelIskontoHesabi { get; set; }
        public string AlisEkMaliyet12Hesabi { get; set; }
        public string AlisEkMaliyet3Hesabi { get; set; }
        public string AlisOtvHesabi { get; set; }
        public string AlisIadeOtvHesabi { get; set; }
        public string AlisOtvTevkifatHesabi { get; set; }
        public string AlisIadeOtvTevkifatHesabi { get; set; }
        public string YuvarlamaFarkHesabi { get; set; }
        /// <summary>
        /// A decimal with no range check; nothing in this class uses it.
        /// </summary>
        public decimal AktarimYuvarlamaBazi { get; set; }
        /// <summary>
        /// Each Detayli flag sits next to its account-code string, and nothing here ties the two
        /// together, so the string keeps its value whatever the flag says.
        /// </summary>
        public bool MalAlisHesabiDetayli { get; set; }
        public string MalAlisHesabi { get; set; }
        public string SatistanIadeHesabi { get; set; }
        public bool MalSatisHesabiDetayli { get; set; }
        public string MalSatisHesabi { get; set; }
        public string AlistanIadeHesabi { get; set; }
        public bool MusteriHesabiDetayli { get; set; }
        public string MusteriHesabi { get; set; }
        public bool SaticiHesabiDetayli { get; set; }
        public string SaticiHesabi { get; set; }
        public bool MusteriSenetleriEntegre { get; set; }
        public string MusteriSenetleriHesabi { get; set; }
        public bool BorcSenetleriEntegre { get; set; }
        public string BorcSenetleriHesabi { get; set; }
        public bool MusteriCekleriEntegre { get; set; }
        public string MusteriCekleriHesabi { get; set; }
        public bool BorcCekleriEntegre { get; set; }
        public string BorcCekleriHesabi { get; set; }
        /// <summary>
        /// SeciliProjeKodlari is a single string, not a list; no separator is defined in this
        /// class.
        /// </summary>
        public bool SadeceMuhasebelesmemisler { get; set; }
        public bool ProjeKodunaGoreFiltre { get; set; }
        public string SeciliProjeKodlari { get; set; }
        /// <summary>
        /// Kdvs and IadeKdvs use the full row type, while _kdvOrans and _iadeKdvOrans use the
        /// rate-keyed DTO; the two pairs are independent and nothing here keeps them in step.
        /// </summary>
        public List<MuhasebeKdvParametreleri> Kdvs { get; set; }
        public List<MuhasebeKdvParametreleri> IadeKdvs { get; set; }
        public  List<MuhasebeKdvParametreDTO> _kdvOrans { get; set; }
        public  List<MuhasebeKdvParametreDTO> _iadeKdvOrans { get; set; }
    }
}
