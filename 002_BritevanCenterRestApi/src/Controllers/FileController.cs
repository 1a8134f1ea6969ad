/*
 * Defines an API controller with no actions; compiler warning CS1591 is switched off for the rest
 * of the file.
 */
#pragma warning disable CS1591

namespace Britevan.Center.RestApi.Controllers
{
    using System.Net.Http;
    using System.Web.Http;
    using System.Web.Http.Description;
    using System.Web.Mvc;
    using Models;
    using Britevan.Center.RestApi.Libraries;
    using Newtonsoft.Json;
    using System.IO.Compression;
    using System.Drawing.Printing;
    using Google.Authenticator;



    public class FileController : ApiController
    {
    }
}
