/*
 * Produces a 401 response carrying a caller-given reason phrase and the request it answers. It
 * sets no WWW-Authenticate header; wrapping it in AddChallengeOnUnauthorizedResult adds one.
 */
namespace Britevan.Center.RestApi.Results
{
    using System.Net;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web.Http;

    public class AuthenticationFailureResult : IHttpActionResult
    {
        public AuthenticationFailureResult(string reasonPhrase, HttpRequestMessage request)
        {
            this.ReasonPhrase = reasonPhrase;
            this.Request = request;
        }

        public string ReasonPhrase { get; private set; }

        public HttpRequestMessage Request { get; private set; }

        public Task<HttpResponseMessage> ExecuteAsync(CancellationToken cancellationToken)
        {
            // Builds the response synchronously and returns an already completed task; the
            // cancellation token is never consulted.
            return Task.FromResult(Execute());
        }

        private HttpResponseMessage Execute()
        {
            var response = new HttpResponseMessage(HttpStatusCode.Unauthorized);
            // Sets RequestMessage so the response refers back to the request it answers.
            response.RequestMessage = this.Request;
            response.ReasonPhrase = this.ReasonPhrase;
            return response;
        }
    }
}
