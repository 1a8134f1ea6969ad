/*
 * Holds one KasaHareketDTO record for the data-contract serializers. Every property has
 * [DataMember] with no Name or Order, so each property name is its wire name, and
 * DataContractSerializer writes the members in alphabetical order. Renaming a property therefore
 * changes the contract that existing clients exchange.
 */
using System;
using System.Runtime.Serialization;
 
namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class KasaHareketDTO
    {
        [DataMember]
        public int Id { get; set; }
 
        [DataMember]
        public string KasaKodu { get; set; }
 
        [DataMember]
        public DateTime Tarih { get; set; }
 
        [DataMember]
        public string FisNo { get; set; }
 
        [DataMember]
        public string GCKod { get; set; }
 
        [DataMember]
        public string Tip { get; set; }

        [DataMember]
        public string Aciklama { get; set; }
 
        [DataMember]
        public decimal Tutar { get; set; }
 
        [DataMember]
        public string Kod { get; set; }
 
        [DataMember]
        public string PlasiyerKodu { get; set; }
 
        /// <summary>
        /// Tarih and Zaman are non-nullable, so a message that omits either one deserializes it as
        /// DateTime.MinValue. KayitTarihi and DuzeltmeTarihi, by contrast, come through as null.
        /// </summary>
        [DataMember]
        public DateTime Zaman { get; set; }
 
        [DataMember]
        public string ProjeKodu { get; set; }
 
        [DataMember]
        public string EntegreKey { get; set; }
 
        [DataMember]
        public DateTime? KayitTarihi { get; set; }
 
        [DataMember]
        public string KayitYapan { get; set; }
 
        [DataMember]
        public DateTime? DuzeltmeTarihi { get; set; }
 
        [DataMember]
        public string DuzeltmeYapan { get; set; }
 
        [DataMember]
        public bool Aktarildi { get; set; }
 
        [DataMember]
        public decimal KdvOran { get; set; }

        [DataMember]
        public string ReferansKodu { get; set; }
    }
}
