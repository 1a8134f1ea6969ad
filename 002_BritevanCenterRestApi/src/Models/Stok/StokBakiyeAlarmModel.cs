/*
 * Pairs a product's SKU, name, brand and region with two ints, MinimumStock and Stock; the class
 * itself compares nothing.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class StokBakiyeAlarmModel
    {
        public string SKU { get; set; }
        public string ProductName { get; set; }
        public string Brand { get; set; }
        public string Region { get; set; }
        public int MinimumStock { get; set; }
        public int Stock { get; set; }
    }


}
