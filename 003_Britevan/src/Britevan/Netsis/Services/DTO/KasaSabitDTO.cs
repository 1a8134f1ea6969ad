/*
 * Four data-contract fields. SonDevirTarihi is a non-nullable DateTime, so an omitted value
 * arrives as DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;
 
namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class KasaSabitDTO
    {
        [DataMember]
        public string KasaKodu { get; set; }
 
        [DataMember]
        public string KasaAdi { get; set; }
 
        [DataMember]
        public decimal SonDevirTutari { get; set; }
 
        [DataMember]
        public DateTime SonDevirTarihi { get; set; }
    }
}
