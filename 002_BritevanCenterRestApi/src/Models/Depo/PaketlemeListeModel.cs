/*
 * One row in a list of orders, holding both a text Durum and an int DurumTip. TotalCount is a
 * field on each row rather than on a separate wrapper object.
 */
using System;

namespace Britevan.Center.RestApi.Models.Depo
{
    public class PaketlemeListeModel
    {
        public string Platform { get; set; }
        public long ToplananSiparisId { get; set; }
        public DateTime SiparisTarihi { get; set; }
        public string SiparisNo { get; set; }
        public string MusteriIsmi { get; set; }
        public string Durum { get; set; }
        public int TotalCount { get; set; }
        public int DurumTip { get; set; }
        public string SiparisTipi { get; set; }
        public string Aciklama { get; set; }

    }
}
