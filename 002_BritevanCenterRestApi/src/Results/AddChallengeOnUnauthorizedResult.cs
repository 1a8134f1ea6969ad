/*
 * Wraps another action result and, after it runs, adds a WWW-Authenticate challenge to a 401
 * response that lacks one for the same scheme. Other status codes pass through untouched.
 */
namespace Britevan.Center.RestApi.Results
{
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web.Http;

    public class AddChallengeOnUnauthorizedResult : IHttpActionResult
    {
        public AddChallengeOnUnauthorizedResult(AuthenticationHeaderValue challenge, IHttpActionResult innerResult)
        {
            this.Challenge = challenge;
            this.InnerResult = innerResult;
        }

        public AuthenticationHeaderValue Challenge { get; private set; }

        public IHttpActionResult InnerResult { get; private set; }

        public async Task<HttpResponseMessage> ExecuteAsync(CancellationToken cancellationToken)
        {
            // The inner result must run first, since the status code is only known from its
            // response.
            HttpResponseMessage response = await this.InnerResult.ExecuteAsync(cancellationToken);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // The scheme match uses string ==, which is case-sensitive: an existing "Basic"
                // header blocks adding a "Basic" challenge, but "basic" does not.
                if (!response.Headers.WwwAuthenticate.Any((h) => h.Scheme == this.Challenge.Scheme))
                {
                    response.Headers.WwwAuthenticate.Add(this.Challenge);
                }
            }

            return response;
        }
    }
}
