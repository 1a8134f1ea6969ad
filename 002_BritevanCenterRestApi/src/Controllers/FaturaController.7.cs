using Britevan.Center.Logic;
using Britevan.Center.Models;
using Britevan.Center.RestApi.Models;
using System.Web;
using System.Web.Http;
using Britevan.Center.RestApi.Libraries;
using Ubl = Ubl21.Data.Document;
using Britevan.Center.RestApi.Libraries.Fatura.Invoice;
using System.Net.Http;
using System.Net.Http.Headers;
using Britevan.Center.RestApi.Libraries.Fatura.Despatchadvice;
using static Britevan.Center.RestApi.Models.DbModel;
using Newtonsoft.Json;
using Britevan.Center.RestApi.Libraries.Fatura.eArchiveInvoice;
using Britevan.Center.RestApi.Libraries.Fatura.eArchiveCreditInvoice;
using Britevan.Center.RestApi.Libraries.Fatura.eInvoiceCancel;
using Britevan.Center.RestApi.Libraries.GibService.eInvoiceCancel;
using Britevan.Center.RestApi.Libraries.Fatura;
using System.Data.SqlClient;
using static Britevan.Center.Logic.CountryController;
using Britevan.Center.RestApi.Libraries.GibService.eDespatchwaybill;
using GibService;
using Britevan.Center.RestApi.Libraries.Fatura.ECommercialInvoice;
using Britevan.Center.RestApi.Libraries.Fatura.ProducerReceipt;
using Britevan.Center.RestApi.Libraries.Fatura.SelfEmployement;
using Google.Authenticator;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class FaturaController : ApiController
    {
    }
}
