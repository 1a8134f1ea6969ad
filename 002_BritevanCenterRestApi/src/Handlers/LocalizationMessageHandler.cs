using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Britevan.Center.RestApi.Handlers
{
    /// <summary>
    /// Takes the request's first Accept-Language as the UI culture, so Resources.Resource answers
    /// in that language where it has one (Turkish otherwise).
    /// </summary>
    public class LocalizationMessageHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var dil = request.Headers.AcceptLanguage.OrderByDescending(l => l.Quality ?? 1).FirstOrDefault();
            if (dil != null)
            {
                try
                {
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(dil.Value);
                }
                catch (CultureNotFoundException)
                {
                }
            }
            return base.SendAsync(request, cancellationToken);
        }
    }
}
