/*
 * A data contract for one StokHareketDTO record, with its StokSeriDTO entries nested in StokSeris
 * so that they are serialized within the same message. Amounts are decimal and codes are strings.
 * Among the dates, only IrsaliyeTarihi is nullable. Property names are the wire names, written in
 * alphabetical order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
 
namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class StokHareketDTO
    {
        [DataMember]
        public int Id { get; set; }
 
        [DataMember]
        public string StokKodu { get; set; }
 
        [DataMember]
        public string FisNo { get; set; }
 
        [DataMember]
        public decimal Miktar { get; set; }
 
        [DataMember]
        public string GCKod { get; set; }
 
        [DataMember]
        public string Tip { get; set; }
 
        [DataMember]
        public string BelgeTipi { get; set; }
 
        [DataMember]
        public DateTime Tarih { get; set; }
 
        [DataMember]
        public decimal NetFiyat { get; set; }
 
        [DataMember]
        public decimal BrutFiyat { get; set; }
 
        [DataMember]
        public decimal Kdv { get; set; }
 
        /// <summary>
        /// DepoKodu and GidenDepo are non-nullable ints, so an omitted value arrives as 0, unlike
        /// the nullable DepoKodu on StokSeriDTO.
        /// </summary>
        [DataMember]
        public int DepoKodu { get; set; }
 
        [DataMember]
        public string Aciklama { get; set; }

        /// <summary>
        /// Iskonto1 to Iskonto6 are six separate decimal members rather than a collection, and each
        /// defaults to 0 when omitted.
        /// </summary>
        [DataMember]
        public decimal Iskonto1 { get; set; }

        [DataMember]
        public decimal Iskonto2 { get; set; }

        [DataMember]
        public decimal Iskonto3 { get; set; }

        [DataMember]
        public decimal Iskonto4 { get; set; }

        [DataMember]
        public decimal Iskonto5 { get; set; }

        [DataMember]
        public decimal Iskonto6 { get; set; }
 
        [DataMember]
        public decimal MalFazlasi { get; set; }
 
        [DataMember]
        public int DovizTipi { get; set; }
 
        [DataMember]
        public decimal DovizFiyat { get; set; }
 
        [DataMember]
        public decimal DovizKur { get; set; }
 
        [DataMember]
        public string CariKod { get; set; }
 
        [DataMember]
        public string PlasiyerKodu { get; set; }
 
        [DataMember]
        public string ProjeKodu { get; set; }
 
        /// <summary>
        /// The wire name is EkALan with exactly that casing, since [DataMember] gives no Name.
        /// </summary>
        [DataMember]
        public string EkALan { get; set; }
 
        [DataMember]
        public int OlcuBirim { get; set; }
 
        [DataMember]
        public string FaturaTip { get; set; }
 
        [DataMember]
        public int GidenDepo { get; set; }
 
        [DataMember]
        public string IrsaliyeNo { get; set; }
 
        [DataMember]
        public DateTime? IrsaliyeTarihi { get; set; }
 
        [DataMember]
        public int ErpId { get; set; }
 
        [DataMember]
        public bool Onay { get; set; }
 
        [DataMember]
        public bool Red { get; set; }
 
        /// <summary>
        /// Each StokSeriDTO has its own StokHareketId and StokKodu, which nothing here keeps equal
        /// to Id and StokKodu on this record. The list is null when absent.
        /// </summary>
        [DataMember]
        public List<StokSeriDTO> StokSeris { get; set; }
 
        [DataMember]
        public string SeriTakibi { get; set; }
    }
}
