/*
 * Settings model of bools, int counts and strings for one SirketKodu and SubeKodu, plus a Guid;
 * there are no validation attributes, so every field takes any value.
 */
using System;

namespace Britevan.Center.RestApi.Models.Ayarlar
{
    public class BiletParametreleri
    {
        public int Id { get; set; }
        public bool BiletUygulamasiVarMi { get; set; }
        public bool BiletSatisNoktasindaKantinSatisiVarMi { get; set; }
        public string BiletSatisGrupKodu { get; set; }
        public int NormalBiletGecerlilikSuresi { get; set; }
        public int AbonmanBiletGunlukGecerlilikAdedi { get; set; }
        public bool KisiBazindaBiletBasimi { get; set; }
        public bool InternetBiletSatisiVarMi { get; set; }
        public int InternetBiletGecerlilikSuresi { get; set; }
        public int InternetBiletSorgulamaSuresi { get; set; }
        /// <summary>
        /// A plain string; nothing here checks its format.
        /// </summary>
        public string InternetBiletApiLinki { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        /// <summary>
        /// Guid is a non-nullable struct, so it is Guid.Empty when not supplied.
        /// </summary>
        public Guid Guid { get; set; }
        public bool OtoCariHesapKarti { get; set; }
        public string OtoCariHesapKodSeri { get; set; }
    }
}
