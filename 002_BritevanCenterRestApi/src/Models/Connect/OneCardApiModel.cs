/*
 * Holds connection settings for an external API: a URL, a reseller username, a secret key, a user
 * token and a merchant code.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Connect
{
    public class OneCardApiModel
    {
        public string ApiUrl { get; set; }
        public string ResellerUsername { get; set; }
        public string SecretKey { get; set; }
        public string UserToken { get; set; }
        public string MerchantCode { get; set; }
    }
}
