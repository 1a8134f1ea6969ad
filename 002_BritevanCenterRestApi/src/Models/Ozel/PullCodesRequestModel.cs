/*
 * Takes Merchant, Sku and an int Quantity with no range check, so zero or negative counts bind.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Ozel
{
    public class PullCodesRequestModel
    {
        public string Merchant { get; set; }
        public string Sku { get; set; }
        public int Quantity { get; set; }
    }
}
