/*
 * Carries a status flag, a description string and an untyped data payload.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CBannerResponse
    {
        public bool status { get; set; }
        public string description { get; set; }
        public object data { get; set; }
    }
}
