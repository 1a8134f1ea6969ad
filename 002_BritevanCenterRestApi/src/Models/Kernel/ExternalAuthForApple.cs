/*
 * Holds an identity token plus optional SirketKodu, SubeKodu and Donem, each of which stays null
 * when the sender leaves it out.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class ExternalAuthForApple
    {
        public int? SirketKodu { get; set; }
        public int? SubeKodu { get; set; }
        public int? Donem { get; set; }
        public string IdToken { get; set; }
    }
}
