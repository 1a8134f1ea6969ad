/*
 * Returns a byte array as a file download. The constructor keeps the bytes, the request and the
 * file name, and ExecuteAsync later builds a 200 response from them, marked as an attachment with
 * that file name.
 */
using Microsoft.CSharp.RuntimeBinder;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
namespace Britevan.Center.RestApi.Libraries
{
    /// <summary>
    /// Kept out of the generated API description.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = true)]
    public class eBookResult : IHttpActionResult
    {
        #region Fields
        private byte[] bookStuff;
        private string PdfFileName;
        private HttpRequestMessage httpRequestMessage;
        /// <summary>
        /// Set only inside ExecuteAsync; each call replaces it with a new response.
        /// </summary>
        private HttpResponseMessage httpResponseMessage;
        #endregion Fields
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="eBookResult" /> class.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="request">
        /// The request.
        /// </param>
        /// <param name="filename">
        /// The filename.
        /// </param>
        public eBookResult(byte[] data, HttpRequestMessage request, string filename)
        {
            bookStuff = data;
            httpRequestMessage = request;
            PdfFileName = filename;
        }
        #endregion Constructors and Destructors
        #region Public Methods and Operators

        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        /// <returns>
        /// The <see cref="Task" />.
        /// </returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public Task<HttpResponseMessage> ExecuteAsync(CancellationToken cancellationToken)
        {

            httpResponseMessage = httpRequestMessage.CreateResponse(HttpStatusCode.OK);
            // ToArray copies the bytes, so later changes to the caller's array do not reach the
            // response; null data throws here.
            httpResponseMessage.Content = new ByteArrayContent(bookStuff.ToArray());
            // Sent as an attachment with a generic binary type whatever the file name, so browsers
            // offer a download instead of displaying it.
            httpResponseMessage.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
            httpResponseMessage.Content.Headers.ContentDisposition.FileName = PdfFileName;
            httpResponseMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
           // Runs synchronously and returns a completed task; the cancellation token is never
           // checked.
           return Task.FromResult(httpResponseMessage);
        }
        #endregion Public Methods and Operators
    }
}
