/*
 * Holds connection settings for an external API as strings, including login, device, hash and
 * secret key fields.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Connect
{
    public class JokerApiModel
    {
        public string ApiUrl { get; set; }
        /// <summary>
        /// Starts as the string "1" rather than null, so a serialized instance carries that value
        /// unless something overwrites it.
        /// </summary>
        public string LangId { get; set; } = "1";
        public string DeviceId { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string SecurityCode { get; set; }
        public string Phone { get; set; }
        public string HashKey { get; set; }
        public string SecretKey { get; set; }
        public string SecretIV { get; set; }
        public string UserToken { get; set; }
        public string MerchantCode { get; set; }
    }
}
