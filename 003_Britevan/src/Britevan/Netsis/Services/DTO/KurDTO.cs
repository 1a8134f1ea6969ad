/*
 * Three ints and a string as a data contract. Missing int members deserialize as 0, so 0 cannot be
 * told apart from absent.
 */
using System.Runtime.Serialization;
 
namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class KurDTO
    {
        [DataMember]
        public int Sira { get; set; }
 
        [DataMember]
        public int Birim { get; set; }
 
        [DataMember]
        public string Isim { get; set; }
 
        [DataMember]
        public int NetsisSira { get; set; }
    }
}
