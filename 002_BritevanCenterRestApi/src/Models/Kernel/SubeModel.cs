/*
 * Holds a branch's data with the same address, tax and contact fields as SirketModel, plus
 * TicaretSicilNo and MagazaAdi.
 */
namespace Britevan.Center.RestApi.Models.Kernel
{
    public class SubeModel
    {
        /// <summary>
        /// Carries both SubeKodu and SirketKodu, the same pair that HaricTutulacakSubeModel uses to
        /// name a branch.
        /// </summary>
        public int SubeKodu { get; set; }
        public int SirketKodu { get; set; }
        public string SubeAdi { get; set; }
        public string Adres { get; set; }
        public string UlkeKodu { get; set; }
        public string Ilce { get; set; }
        public string Il { get; set; }
        public decimal? TcKimlikNo { get; set; }
        public string VergiDairesi { get; set; }
        public string VergiNumarasi { get; set; }
        public string MersisNo { get; set; }
        public string Telefon { get; set; }
        public string Email { get; set; }
        public string WebSite { get; set; }
        public bool MerkezMi { get; set; }
        public bool Aktif { get; set; }
        public string TicaretSicilNo { get; set; }
        public string MagazaAdi { get; set; }
    }
}
