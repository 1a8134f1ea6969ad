using Britevan.Center.RestApi.Models;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Models.Ayarlar;
using System.Web.Http;
using Britevan.Center.RestApi.Results;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Newtonsoft.Json.Linq;
using System.Drawing.Printing;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Converters;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
    }

}
