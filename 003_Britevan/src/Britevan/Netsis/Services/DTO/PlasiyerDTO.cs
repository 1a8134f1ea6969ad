/*
 * A two-string data contract. Either property deserializes as null when its element is missing.
 */
using System.Runtime.Serialization;
 
namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class PlasiyerDTO
    {
        [DataMember]
        public string PlasiyerKodu { get; set; }
 
        [DataMember]
        public string PlasiyerAciklama { get; set; }
    }
}
