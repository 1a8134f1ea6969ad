using Britevan.Center.RestApi.Models;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Models.Ayarlar;
using System.Web.Http;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Models.Utilities;
using Britevan.Center.Database;
using Britevan.Center.Extensions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.Office.Interop.Excel;
using IExcel = Microsoft.Office.Interop.Excel;
using Newtonsoft.Json.Linq;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Parameters;
using DevExpress.Pdf;
using DevExpress.Printing;
using System.Drawing.Printing;
using Britevan.Center.RestApi.Common.Utilities;
using Britevan.Center.RestApi.Models.Bilshop;
using Britevan.Center.RestApi.Models.Sync;
using Britevan.Center.RestApi.Common;
using Newtonsoft.Json;
using Britevan.Center.RestApi.Models.Common;
using Britevan.Center.RestApi.Models.Siparis;
using System.Net.Http;
using Britevan.Center.Sms;
using Britevan.Center.RestApi.Common.Common;
using Britevan.Center.RestApi.Models.Kullanici;
using Britevan.Center.RestApi.Controllers.SmsControllerHelper;
using Newtonsoft.Json.Converters;
using UblSharp;
using UblSharp.UnqualifiedDataTypes;
using UblSharp.CommonAggregateComponents;
using UblSharp.XmlDSig;
using rawprint;
using UblSharp.CommonBasicComponents;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
    }

}
