/*
 * Defines the data contracts for connection settings, operation results and paging parameters. The
 * DataContract and DataMember attributes let DataContractSerializer handle each type with every
 * marked property. The classes hold no logic and share no state.
 */
using NetOpenX50;
using System.Data.SqlClient;
using System.Data.ProviderBase;
using System.Runtime.Serialization;

namespace Britevan.Netsis.Services
{
    [DataContract]
    public class NetsisConnection
    {
        [DataMember]
        public string Sirket { get; set; }
        [DataMember]
        public int SubeKodu { get; set; }
        [DataMember]
        public string KullaniciAdi { get; set; }
        [DataMember]
        public string Sifre { get; set; }
        [DataMember]
        public bool GenelMuhasebeVarMi { get; set; }
        [DataMember]
        public bool OzelFiyatSistemiVarMi { get; set; }
        [DataMember]
        public string OzelFiyatGrubu { get; set; }
        /// <summary>
        /// Kept as a string rather than a DateTime, so its format is not enforced here.
        /// </summary>
        [DataMember]
        public string SonBaglantiZamani { get; set; }
        [DataMember]
        public bool GenelMuhasebeTekKodMu { get; set; }
        [DataMember]
        public string StandartMuhasebeKodu { get; set; }
        [DataMember]
        public string GenelMuhasebeHesapMaskesi { get; set; }
        [DataMember]
        public bool SadeceBagliSubeStokKart { get; set; }
        [DataMember]
        public bool SadeceBagliSubeCariKart { get; set; }
    }

    /// <summary>
    /// Data is typed as object, so DataContractSerializer can only serialize it when its runtime
    /// type is known to the serializer.
    /// </summary>
    [DataContract]
    public class NetsisResult
    {
        [DataMember]
        public bool State { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public StateCode Code { get; set; }
        [DataMember]
        public object Data { get; set; }
    }

    /// <summary>
    /// No range checks happen here, so a zero or negative PageSize or PageNumber passes through
    /// unchanged.
    /// </summary>
    [DataContract]
    public class PageData
    {
        [DataMember]
        public int PageSize { get; set; }
        [DataMember]
        public int PageNumber { get; set; }
        [DataMember]
        public string PageOrder { get; set; }
        [DataMember]
        public string Filter { get; set; }
    }
}
