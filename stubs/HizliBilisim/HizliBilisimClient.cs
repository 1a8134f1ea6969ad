// Stand-in for the generated SOAP client of the Hızlı Bilişim e-invoice integrator (namespace
// HizliBilisimTestService, whose two enums the first commit holds), which no registry serves: a WCF
// client with the operation the program calls, talking SOAP to the integrator stand-in at the
// address Helper.GetHizliBilisimMethods gives it. The user name and password travel as HTTP headers
// (username, password), which the caller adds to each call.
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Britevan.Center.RestApi.HizliBilisimTestService
{
    [DataContract]
    public class DocumentFileResult
    {
        [DataMember] public bool IsSucceeded { get; set; }
        [DataMember] public byte[] DocumentFile { get; set; }
        [DataMember] public string Message { get; set; }
    }

    [ServiceContract(Namespace = "urn:britevan:hizlibilisim")]
    public interface IHizliBilisimService
    {
        /// <summary>belgeTuru 2: e-invoice, 3: e-archive invoice.</summary>
        [OperationContract] DocumentFileResult GetDocumentFile(int belgeTuru, string uuid, string format, bool secenek);

        /// <summary>Sends a UBL-TR document of belgeTuru (2, 3 as above).</summary>
        [OperationContract] DocumentFileResult SendDocument(int belgeTuru, string uuid, byte[] ubl);
    }

    public class HizliBilisimClient : ClientBase<IHizliBilisimService>, IHizliBilisimService
    {
        public HizliBilisimClient(Binding binding, EndpointAddress address) : base(binding, address) { }

        public DocumentFileResult GetDocumentFile(int belgeTuru, string uuid, string format, bool secenek) =>
            Channel.GetDocumentFile(belgeTuru, uuid, format, secenek);

        public DocumentFileResult SendDocument(int belgeTuru, string uuid, byte[] ubl) => Channel.SendDocument(belgeTuru, uuid, ubl);
    }
}
