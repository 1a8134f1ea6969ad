/*
 * Takes an email and an access code, with optional SirketKodu, SubeKodu and Donem; the lowercase
 * email and accessCode must both be non-empty.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class OneTimeAccessModel
    {
        public int? SirketKodu { get; set; }

        public int? SubeKodu { get; set; }

        public int? Donem { get; set; }

        [Required]
        public string email { get; set; }

        [Required]
        public string accessCode { get; set; }
    }
}
