/*
 * Takes AppName and Email strings, and neither is validated here.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class GoogleOtpSetupModel
    {
        public string AppName { get; set; }

        public string Email { get; set; }
    }
}
