/*
 * Has the same shape as the Apple request plus a Provider string; nothing is validated, so a null
 * IdToken binds without error.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class ExternalAuthForGoogle
    {
        public int? SirketKodu { get; set; }
        public int? SubeKodu { get; set; }
        public int? Donem { get; set; }
        public string Provider { get; set; }
        public string IdToken { get; set; }
    }
}
