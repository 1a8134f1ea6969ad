/*
 * Holds a company's identity, address, tax and contact data, keyed by the int SirketKodu.
 */
namespace Britevan.Center.RestApi.Models.Kernel
{
    public class SirketModel
    {
        public int SirketKodu { get; set; }
        public string FirmaAdi { get; set; }
        public string Adres { get; set; }
        public string UlkeKodu { get; set; }
        public string Ilce { get; set; }
        public string Il { get; set; }
        /// <summary>
        /// A nullable decimal, so leading zeros are not kept and an absent value is null rather
        /// than 0.
        /// </summary>
        public decimal? TcKimlikNo { get; set; }
        public string VergiDairesi { get; set; }
        public string VergiNumarasi { get; set; }
        public string MersisNo { get; set; }
        public string Telefon { get; set; }
        public string Email { get; set; }
        public string WebSite { get; set; }
        /// <summary>
        /// MerkezMi and Aktif default to false when not set.
        /// </summary>
        public bool MerkezMi { get; set; }
        public bool Aktif { get; set; }
    }
}
