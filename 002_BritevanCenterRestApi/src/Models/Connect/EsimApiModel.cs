/*
 * Holds connection settings for an external API: a base URL, a client id and secret, a terminal
 * id, a user token and a merchant code.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Connect
{
    public class EsimApiModel
    {
        public string ApiUrl { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string TerminalId { get; set; }
        public string UserToken { get; set; }
        public string MerchantCode { get; set; }
    }
}
