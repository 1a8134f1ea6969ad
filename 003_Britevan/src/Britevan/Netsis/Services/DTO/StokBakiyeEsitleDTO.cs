/*
 * A two-field data contract. SonAktarimZaman is non-nullable and arrives as DateTime.MinValue if
 * omitted.
 */
using System;
using System.Runtime.Serialization;
 
namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class StokBakiyeEsitleDTO
    {
        [DataMember]
        public DateTime SonAktarimZaman { get; set; }
 
        [DataMember]
        public string StokKodu { get; set; }
    }
}
