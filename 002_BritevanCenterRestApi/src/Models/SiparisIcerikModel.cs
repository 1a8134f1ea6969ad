/*
 * Describes one order line with product name, stock code, three decimal quantities, a Fark value
 * and serial-tracking inputs. Nothing here computes Fark from the quantities, so callers set it
 * like any other property.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models
{
    public class SiparisIcerikModel
    {
        public Int32 Id { get; set; }
        public string UrunAdi { get; set; }
        public string StokKodu { get; set; }
        public decimal SiparisMiktar { get; set; }
        public decimal ToplananMiktar { get; set; }
        public decimal PaketlenenMiktar { get; set; }
        public decimal Fark { get; set; }
        public bool SeriTakibi { get; set; }
        public string InputSerialNo { get; set; }
        public bool InputIsSerial { get; set; }


    }
}
