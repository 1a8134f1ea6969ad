/*
 * Carries five strings for one product entry: SKU, merchant, product name, brand and region; none
 * is validated.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class NotifyWhenStockArrivesModel
    {
        public string SKU { get; set; }
        public string Merchant { get; set; }
        public string ProductName { get; set; }
        public string Brand { get; set; }
        public string Region { get; set; }
    }
}
