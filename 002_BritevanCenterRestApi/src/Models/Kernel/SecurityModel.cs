/*
 * User context record with Donem, company and branch codes, identity and assigned codes, and an
 * Admin flag. Sifre is dropped from serialized JSON when null. DepoKodu is an int? here, wider
 * than the short? in KullanicilarModel, so any value from there fits.
 */
using Newtonsoft.Json;
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class SecurityModel
    {
        public int Donem { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public int KullaniciId { get; set; }
        public string KullaniciAdi { get; set; }
        public string Email { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Sifre { get; set; }
        public string AdiSoyadi { get; set; }
        public string CariKodu { get; set; }
        public string PlasiyerKodu { get; set; }
        public string ProjeKodu { get; set; }
        public string KasaKodu { get; set; }
        public int? DepoKodu { get; set; }
        public bool Admin { get; set; }
    }
}
