/*
 * A package header linked to an order through a long SiparisId, with period, date, order type
 * string, package stock code, stock name and codes. References must use the lowercase class name
 * exactly.
 */
using System;

namespace Britevan.Center.RestApi.Models.Depo
{
    public class paketGetir
    {
        public long Id { get; set; }
        public int Donem { get; set; }
        public DateTime Tarih { get; set; }
        public string SiparisTipi { get; set; }
        public long SiparisId { get; set; }
        public string PaketStokKodu { get; set; }
        public string StokAdi { get; set; }
        public string Aciklama { get; set; }
        public string PlasiyerKodu { get; set; }
        public string ProjeKodu { get; set; }
    }
}
