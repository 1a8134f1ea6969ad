/*
 * Holds one product detail row with an int Miktar, NetFiyat and BrutFiyat, one Iskonto1 decimal,
 * two non-nullable dates and an int Donem; nothing here derives one price from the other.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.Team
{
    public class MusteriUrunDetayModel
    {
        public string StokAdi { get; set; }
        public int Miktar { get; set; }
        public decimal NetFiyat { get; set; }
        public decimal BrutFiyat { get; set; }
        public decimal Iskonto1 { get; set; }
        public DateTime KayitTarihi { get; set; }
        public DateTime DuzeltmeTarihi { get; set; }
        public int Donem { get; set; }
    }
}
