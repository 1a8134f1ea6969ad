/*
 * Wraps a single search string as the whole body of a request.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CAkilliAramaRequest
    {
        public string search { get; set; }
    }
}
