/*
 * A data contract for one StokSeriDTO entry, nested in StokHareketDTO.StokSeris. It has the same
 * members as SayimSeriDTO except that StokHareketId takes the place of SayimId.
 */
using System;
using System.Runtime.Serialization;
 
namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class StokSeriDTO
    {
        [DataMember]
        public int Id { get; set; }
 
        [DataMember]
        public string SeriNo { get; set; }
 
        [DataMember]
        public string StokKodu { get; set; }

        [DataMember]
        public int StokHareketId { get; set; }
 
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
        /// DepoKodu and SonKullanmaTarihi are nullable. Tarih is not, so it arrives as
        /// DateTime.MinValue if omitted.
        /// </summary>
        [DataMember]
        public int? DepoKodu { get; set; }
 
        [DataMember]
        public string Aciklama3 { get; set; }
 
        [DataMember]
        public DateTime? SonKullanmaTarihi { get; set; }
    }
}
