/*
 * Holds one row with Kod, Urun, an int Miktar, a LisansKodu and two non-nullable dates that
 * default to DateTime.MinValue when unset.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.Team
{
    public class MusteriLicanceModel
    {
        public string Kod { get; set; }
        public string Urun { get; set; }
        public int Miktar { get; set; }
        public string LisansKodu { get; set; }
        public DateTime BaslangicTarihi { get; set; }
        public DateTime GuncellemeBitisTarihi { get; set; }
    }
}
