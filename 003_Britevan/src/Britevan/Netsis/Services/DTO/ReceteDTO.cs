/*
 * Two data contracts: ReceteDTO is a header whose ReceteBilsens list carries ReceteBilesenDTO
 * items that are serialized nested inside it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
 
namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class ReceteBilesenDTO
    {
        [DataMember]
        public string MamulKodu { get; set; }
 
        [DataMember]
        public string HammaddeKodu { get; set; }
 
        [DataMember]
        public decimal Miktar { get; set; }
 
        [DataMember]
        public int OlcuBirim { get; set; }
 
        /// <summary>
        /// StokMaliyet and MiktarSabitle are typed as string, unlike the bool flags on ReceteDTO.
        /// </summary>
        [DataMember]
        public string StokMaliyet { get; set; }
 
        [DataMember]
        public string MiktarSabitle { get; set; }
 
        /// <summary>
        /// The wire name is exactly OpersayonNo, because the attribute gives no Name.
        /// </summary>
        [DataMember]
        public int OpersayonNo { get; set; }
 
        [DataMember]
        public string Aciklama { get; set; }
    }
    [DataContract]
    public class ReceteDTO
    {
        [DataMember]
        public string StokKodu { get; set; }
 
        [DataMember]
        public bool MamulMu { get; set; }
 
        [DataMember]
        public bool BilesenMi { get; set; }
 
        [DataMember]
        public bool OtoRecete { get; set; }
 
        [DataMember]
        public decimal FormulToplami { get; set; }
 
        [DataMember]
        public int OlcuBirim { get; set; }
 
        /// <summary>
        /// Null rather than empty when absent. Each item repeats MamulKodu instead of referring
        /// back to this header, and nothing here keeps the two equal.
        /// </summary>
        [DataMember]
        public List<ReceteBilesenDTO> ReceteBilsens { get; set; }
    }
}
