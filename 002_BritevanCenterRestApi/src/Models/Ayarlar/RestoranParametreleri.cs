/*
 * Settings model of bool switches, a string and one int duration for one SirketKodu and SubeKodu,
 * with no validation attributes.
 */
namespace Britevan.Center.RestApi.Models.Ayarlar
{
    public class RestoranParametreleri
    {
        public int Id { get; set; }
        public bool RestoranUygulamasiMi { get; set; }
        /// <summary>
        /// A plain string with no validation attribute, so any value, including null, binds.
        /// </summary>
        public string AdisyonSilmeSifresi { get; set; }
        public bool MasaTiklanincaSifreSor { get; set; }
        public bool TerminalOturumunuOtomatikKapat { get; set; }
        /// <summary>
        /// An int with no range check; its unit is not stated here.
        /// </summary>
        public int TerminalOturumKapanmaSuresi { get; set; }
        public bool MasaDegistirme { get; set; }
        public bool MasaBirlestirme { get; set; }
        public bool MasaBolme { get; set; }
        public bool AdisyonSilme { get; set; }
        public bool Ikram { get; set; }
        public bool FiyatDegistirme { get; set; }
        public bool Iskonto { get; set; }
        public bool KalemSil { get; set; }
        public bool Indirim { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
    }
}
