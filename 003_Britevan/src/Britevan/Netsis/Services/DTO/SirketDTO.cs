/*
 * SirketDTO nests a list of SubeDTO records, each pairing an int SubeKodu with a SubeAdi string.
 * Subes is null when it is absent from the message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class SubeDTO
    {
        [DataMember]
        public int SubeKodu { get; set; }

        [DataMember]
        public string SubeAdi { get; set; }
    }

    [DataContract]
    public class SirketDTO
    {
        [DataMember]
        public string SirketAdi { get; set; }

        [DataMember]
        public List<SubeDTO> Subes { get; set; }
    }
}
