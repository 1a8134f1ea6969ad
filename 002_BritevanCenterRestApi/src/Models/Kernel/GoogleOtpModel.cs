/*
 * Pairs a SecretKey string with a QrCodeUrl string, with no validation attributes.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class GoogleOtpModel
    {
        public string SecretKey { get; set; }

        public string QrCodeUrl { get; set; }
    }
}
