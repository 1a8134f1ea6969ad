/*
 * A data contract whose two date properties are nullable, so null means no date was sent. Aktif is
 * a plain bool that defaults to false when omitted.
 */
using System;
using System.Runtime.Serialization;
 
namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class ProjeDTO
    {
        [DataMember]
        public string ProjeKodu { get; set; }
 
        [DataMember]
        public string ProjeAciklama { get; set; }
 
        [DataMember]
        public string Sorumlu { get; set; }
 
        [DataMember]
        public string Durum { get; set; }
 
        [DataMember]
        public bool Aktif { get; set; }
 
        [DataMember]
        public DateTime? BaslamaTarihi { get; set; }
 
        [DataMember]
        public DateTime? BitisTarihi { get; set; }
    }
}
