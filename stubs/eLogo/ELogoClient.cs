// Stand-in for the generated SOAP client of the eLogo e-invoice integrator (namespace
// eLogoTestService), which no registry serves: a WCF client with the operations the program calls,
// talking SOAP to the integrator stand-in at the address Helper.GetELogoMethods gives it.
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Britevan.Center.RestApi.eLogoTestService
{
    public enum GetDocumentType { EINVOICE, EARCHIVE }

    public enum DocumentDataType { PDF, XML }

    [DataContract]
    public class BinaryData
    {
        [DataMember] public byte[] Value { get; set; }
    }

    [DataContract]
    public class DocumentType
    {
        [DataMember] public string fileName { get; set; }
        [DataMember] public BinaryData binaryData { get; set; }
    }

    [DataContract]
    public class SendResult
    {
        [DataMember] public int StatusCode { get; set; }
        [DataMember] public string StatusDescription { get; set; }
    }

    [ServiceContract(Namespace = "urn:britevan:elogo")]
    public interface IELogoService
    {
        /// <summary>The session ticket for the user, "" when the login is refused.</summary>
        [OperationContract] string Login(string kullaniciAdi, string sifre);

        /// <summary>The document as a zip holding "&lt;fileName without .zip&gt;.pdf".</summary>
        [OperationContract] DocumentType getDocumentData(string sessionID, string uuid, GetDocumentType documentType, DocumentDataType dataType);

        [OperationContract] bool getEArchiveInvoicePdfData(string sessionID, string uuid, bool secenek1, bool secenek2, out byte[] pdf);

        /// <summary>Sends a UBL-TR invoice (an e-archive invoice when eArsiv); StatusCode 0 is accepted.</summary>
        [OperationContract] SendResult sendInvoice(string sessionID, string uuid, bool eArsiv, byte[] ubl);
    }

    public class ELogoClient : ClientBase<IELogoService>, IELogoService
    {
        public ELogoClient(Binding binding, EndpointAddress address) : base(binding, address) { }

        public string Login(string kullaniciAdi, string sifre) => Channel.Login(kullaniciAdi, sifre);

        public DocumentType getDocumentData(string sessionID, string uuid, GetDocumentType documentType, DocumentDataType dataType) =>
            Channel.getDocumentData(sessionID, uuid, documentType, dataType);

        public bool getEArchiveInvoicePdfData(string sessionID, string uuid, bool secenek1, bool secenek2, out byte[] pdf) =>
            Channel.getEArchiveInvoicePdfData(sessionID, uuid, secenek1, secenek2, out pdf);

        public SendResult sendInvoice(string sessionID, string uuid, bool eArsiv, byte[] ubl) => Channel.sendInvoice(sessionID, uuid, eArsiv, ubl);
    }
}
