/*
 * One product row in a picking detail. ToplamMiktar, ToplananMiktar and KalanMiktar are separate
 * decimals, so nothing here keeps KalanMiktar equal to the difference; for 10 and 4, the value 6
 * must be set by whoever fills the row. InputIsSerial and InputSerialNo sit beside the Seris list,
 * which starts null.
 */
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Models.Depo
{
    public class SiparisToplamaDetayModel
    {
        public string FileNo { get; set; }
        public string UrunAdi { get; set; }
        public string Urun { get; set; }
        public decimal ToplamMiktar { get; set; }
        public decimal ToplananMiktar { get; set; }
        public decimal KalanMiktar { get; set; }
        public int Durum { get; set; }
        public string DepoKodu { get; set; }
        public string PlasiyerKodu { get; set; }
        public int SiparisToplamaHareketId { get; set; }
        public int SiparisToplamaId { get; set; }
        public int totalCount { get; set; }
        public bool SeriTakibi { get; set; }
        public string Resim { get; set; }
        public decimal StokBakiye { get; set; }
        public bool InputIsSerial { get; set; }
        public string InputSerialNo { get; set; }
        public List<ToplamaSeri> Seris { get; set; }
    }
}
