/*
 * Flat read model for one bank account row, carrying the bank and branch names next to their
 * codes. Unlike BankaHesapModel, HesapTipi and DovizTipi are strings here, and no member has a
 * validation attribute.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Banka
{
    public class BankaHesapListeModel
    {
        public string HesapKodu { get; set; }
        public string Aciklama { get; set; }
        public string BankaKodu { get; set; }
        public string BankaAdi { get; set; }

        public string HesSubeKodu { get; set; }
        public string HesSubeAdi { get; set; }

        public string BankaHesapNo { get; set; }
        public string HesapTipi { get; set; }
        public bool Durum { get; set; }
        public bool Kilit { get; set; }
        public bool DovizliHesap { get; set; }
        public string DovizTipi { get; set; }
        public string Iban { get; set; }
        public string YazarkasaBankId { get; set; }

    }
}
