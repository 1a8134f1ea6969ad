/*
 * Holds connection settings for an external API: a URL, a client secret, a secret key, a WalletId,
 * a user token and a merchant code.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Connect
{
    public class VananamApiModel
    {
        public string ApiUrl { get; set; }
        public string ClientSecret { get; set; }
        public string SecretKey { get; set; }
        public int WalletId { get; set; }
        public string UserToken { get; set; }
        public string MerchantCode { get; set; }
    }
}
