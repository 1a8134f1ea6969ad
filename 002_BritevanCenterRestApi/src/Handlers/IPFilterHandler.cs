/*
 * Web API message handler that, when switched on in configuration, lets a request through only if
 * the client IP is in AllowedIPs or the Referer host matches an AllowedDomains entry. Any other
 * request gets 403 and never reaches the rest of the pipeline. The lists and the switch are read
 * once, when the handler is constructed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Britevan.Center.RestApi.Handlers
{
    public class IPFilterHandler : DelegatingHandler
    {
        private readonly HashSet<string> allowedIPs;
        private readonly HashSet<string> allowedDomains;
        private readonly bool isFilterEnabled;

        /// <summary>
        /// The AllowedIPs and AllowedDomains settings must both exist, even if empty, because Split
        /// is called on them directly; entries are comma-separated and not trimmed. The filter is
        /// on only when EnableIPDomainFilter parses as true, and a missing or unparsable value
        /// leaves it off.
        /// </summary>
        public IPFilterHandler()
        {
            allowedIPs = new HashSet<string>(
                ConfigurationManager.AppSettings["AllowedIPs"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            allowedDomains = new HashSet<string>(
                ConfigurationManager.AppSettings["AllowedDomains"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            isFilterEnabled = bool.TryParse(ConfigurationManager.AppSettings["EnableIPDomainFilter"], out var enabled) && enabled;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (isFilterEnabled)
            {
                // The address comes from HttpContext.Current, so this needs System.Web hosting; IP
                // matching is an exact, case-sensitive string lookup.
                string ip = HttpContext.Current.Request.UserHostAddress;
                string domain = request.Headers.Referrer?.Host;

                bool isIpAllowed = allowedIPs.Contains(ip);
                bool isDomainAllowed = domain != null && allowedDomains.Any(allowedDomain => IsDomainMatch(domain, allowedDomain));

                if (!isIpAllowed && !isDomainAllowed)
                {
                    return new HttpResponseMessage(HttpStatusCode.Forbidden)
                    {
                        Content = new StringContent("Access is denied.")
                    };
                }
            }
            return await base.SendAsync(request, cancellationToken);
        }

        private static bool IsDomainMatch(string host, string allowedDomain)
        {
            // Leading dots are dropped, so .example.com and example.com match the same hosts:
            // example.com itself and subdomains such as api.example.com, but not badexample.com.
            // An entry made only of dots matches nothing.
            string suffix = allowedDomain.TrimStart('.');
            if (suffix.Length == 0)
            {
                return false;
            }
            return host.Equals(suffix, StringComparison.OrdinalIgnoreCase)
                || host.EndsWith("." + suffix, StringComparison.OrdinalIgnoreCase);
        }
    }
}
