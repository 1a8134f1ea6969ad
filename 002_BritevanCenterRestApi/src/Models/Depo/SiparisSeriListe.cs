/*
 * One serial-number row for an order, with ordered, picked, packed and serial quantities side by
 * side as decimals. The lowercase totalCount repeats on every row, and SonKullanmaTarihi is
 * nullable.
 */
using System;

namespace Britevan.Center.RestApi.Models.Depo
{
    public class SiparisSeriListe
    {
        public int SeriId { get; set; }
        public string SeriNo { get; set; }
        public string SiparisNo { get; set; }
        public decimal SiparisMiktar { get; set; }
        public decimal ToplananMiktar { get; set; }
        public decimal PaketlenenSeriMiktar { get; set; }
        public decimal SeriMiktar { get; set; }
        public int totalCount { get; set; }

        public DateTime? SonKullanmaTarihi { get; set; }
    }
}
