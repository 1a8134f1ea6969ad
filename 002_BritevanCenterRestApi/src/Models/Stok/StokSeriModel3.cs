/*
 * Holds one serial row with a decimal balance, three text fields, a nullable SonKullanmaTarihi
 * that stays null when absent, an int Id and two Boolean flags.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class StokSeriModel3
    {
        public string SeriNo { get; set; }
        public decimal Bakiye { get; set; }
        public string Aciklama1 { get; set; }
        public string Aciklama2 { get; set; }
        public string Aciklama3 { get; set; }
        public DateTime? SonKullanmaTarihi { get; set; }
        public int Id { get; set; }
        public Boolean BYedek1 { get; set; }
        public Boolean BYedek2 { get; set; }
    }
}
