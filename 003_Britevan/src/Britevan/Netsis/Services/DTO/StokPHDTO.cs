/*
 * A data contract whose five numeric properties are double rather than decimal like the amounts in
 * StokHareketDTO, so combining the two needs an explicit cast. DepoKodu is a non-nullable int that
 * defaults to 0.
 */
using System.Runtime.Serialization;
 
namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class StokPHDTO
    {
        [DataMember]
        public string StokKodu { get; set; }
 
        [DataMember]
        public int DepoKodu { get; set; }
 
        [DataMember]
        public double SonGirisBrutFiyat { get; set; }
 
        [DataMember]
        public double SonGirisNetFiyat { get; set; }
 
        [DataMember]
        public double ToplamGirisMiktar { get; set; }
 
        [DataMember]
        public double ToplamCikisMiktar { get; set; }
 
        [DataMember]
        public double BakiyeMiktar { get; set; }
    }
}
