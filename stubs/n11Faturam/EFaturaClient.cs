// Stand-in for the generated SOAP client of the default e-invoice integrator (namespace
// n11FaturamTestService), which no registry serves: a WCF client with the operations the program
// calls, talking SOAP to the integrator stand-in at the address Helper.GetEFaturaMethods gives it.
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Britevan.Center.RestApi.n11FaturamTestService
{
    /// <summary>ServiceResult 0 is success; ReturnValue holds the document.</summary>
    [DataContract]
    public class InvoiceInfoResult
    {
        [DataMember] public int ServiceResult { get; set; }
        [DataMember] public string ServiceResultDescription { get; set; }
        [DataMember] public byte[] ReturnValue { get; set; }
    }

    [ServiceContract(Namespace = "urn:britevan:efatura")]
    public interface IEFaturaService
    {
        /// <summary>The session ticket for the user, "" when the login is refused.</summary>
        [OperationContract] string Login(string kullaniciAdi, string sifre);

        [OperationContract] InvoiceInfoResult GetInvoicePDF(string ticket, string uuid);

        [OperationContract] InvoiceInfoResult GetEArchiveInvoice(string ticket, string value, string valueType, string format);

        /// <summary>Sends a UBL-TR invoice (an e-archive invoice when eArsiv).</summary>
        [OperationContract] InvoiceInfoResult SendInvoice(string ticket, string uuid, bool eArsiv, byte[] ubl);
    }

    public class EFaturaClient : ClientBase<IEFaturaService>, IEFaturaService
    {
        public EFaturaClient(Binding binding, EndpointAddress address) : base(binding, address) { }

        public string Login(string kullaniciAdi, string sifre) => Channel.Login(kullaniciAdi, sifre);

        public InvoiceInfoResult GetInvoicePDF(string ticket, string uuid) => Channel.GetInvoicePDF(ticket, uuid);

        public InvoiceInfoResult GetEArchiveInvoice(string ticket, string value, string valueType, string format) =>
            Channel.GetEArchiveInvoice(ticket, value, valueType, format);

        public InvoiceInfoResult SendInvoice(string ticket, string uuid, bool eArsiv, byte[] ubl) => Channel.SendInvoice(ticket, uuid, eArsiv, ubl);
    }
}
