/*
 * Two data contracts: SayimDTO carries one record plus an array of SayimSeriDTO entries nested
 * inside it. Each SayimSeriDTO has its own SayimId and StokKodu, with the same names and types as
 * on SayimDTO. Nothing in these classes keeps those values equal, so whoever fills the array
 * decides whether they match.
 */
using System;
using System.Runtime.Serialization;
 
namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class SayimSeriDTO
    {
        [DataMember]
        public int Id { get; set; }
 
        [DataMember]
        public string SeriNo { get; set; }
 
        [DataMember]
        public string StokKodu { get; set; }
 
        [DataMember]
        public int SayimId { get; set; }
 
        [DataMember]
        public DateTime Tarih { get; set; }
 
        [DataMember]
        public string Aciklama1 { get; set; }
 
        [DataMember]
        public string Aciklama2 { get; set; }
 
        [DataMember]
        public string GCKod { get; set; }
 
        [DataMember]
        public decimal Miktar { get; set; }
 
        /// <summary>
        /// DepoKodu is nullable here and on SayimDTO, so null distinguishes an absent value from 0.
        /// </summary>
        [DataMember]
        public int? DepoKodu { get; set; }
 
        [DataMember]
        public string Aciklama3 { get; set; }
 
        [DataMember]
        public DateTime? SonKullanmaTarihi { get; set; }
    }
    [DataContract]
    public class SayimDTO
    {
        [DataMember]
        public int SayimId { get; set; }
 
        [DataMember]
        public string StokKodu { get; set; }
 
        [DataMember]
        public int? DepoKodu { get; set; }
 
        [DataMember]
        public decimal Miktar { get; set; }
 
        [DataMember]
        public string Aciklama { get; set; }
 
        [DataMember]
        public DateTime Tarih { get; set; }
 
        /// <summary>
        /// An array, so deserialization gives null when the element is absent and a fixed-size
        /// array otherwise. Adding entries means building a new array.
        /// </summary>
        [DataMember]
        public SayimSeriDTO[] SayimSeris { get; set; }
 
        [DataMember]
        public string SayimKodu { get; set; }
 
        [DataMember]
        public string SayimAciklama { get; set; }
    }
}
