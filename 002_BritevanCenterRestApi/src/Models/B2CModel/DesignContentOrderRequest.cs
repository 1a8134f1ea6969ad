/*
 * Pairs an Id with an OrderNo value.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class DesignContentOrderRequest
    {
        public long Id { get; set; }
        public int OrderNo { get; set; }
    }
}
