/*
 * Holds connection settings for an external API with a key pair, login strings, an integer
 * EndPoint, a user token and a merchant code.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Connect
{
    public class PaythemApiModel
    {
        public string ApiUrl { get; set; }
        public string PublicKey { get; set; }
        public string PrivateKey { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int EndPoint { get; set; }
        public string UserToken { get; set; }
        public string MerchantCode { get; set; }
    }
}
