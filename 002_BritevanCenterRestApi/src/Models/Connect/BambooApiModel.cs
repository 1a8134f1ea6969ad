/*
 * Holds connection settings for an external API: a base URL, client credentials, a WalletId, a
 * user token and a merchant code.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Connect
{
    public class BambooApiModel
    {
        public string ApiUrl { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        public int WalletId { get; set; }
        public string UserToken { get; set; }
        public string MerchantCode { get; set; }
    }
}
