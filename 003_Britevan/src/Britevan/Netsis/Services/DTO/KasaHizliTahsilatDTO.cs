/*
 * A header of scalar fields plus a list of HizliTahsilatDTO items, serialized together as one data
 * contract so that the items travel nested inside the header.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class KasaHizliTahsilatDTO
    {
        [DataMember]
        public string GirisCikisKod { get; set; }

        [DataMember]
        public string FisNo { get; set; }

        [DataMember]
        public DateTime Tarih { get; set; }

        [DataMember]
        public string CariKodu { get; set; }

        [DataMember]
        public decimal ToplamTutar { get; set; }

        [DataMember]
        public string PlasiyerKodu { get; set; }

        [DataMember]
        public string ProjeKodu { get; set; }

        [DataMember]
        public string KayitAciklama { get; set; }

        [DataMember]
        public string BelgeNo { get; set; }

        [DataMember]
        public string KasaKodu { get; set; }

        [DataMember]
        public string ReferansKodu { get; set; }

        /// <summary>
        /// Deserializes as null, not as an empty list, when the element is missing from the
        /// message, so callers must check for null before iterating.
        /// </summary>
        [DataMember]
        public List<HizliTahsilatDTO> Tahsilats { get; set; }
    }
}
