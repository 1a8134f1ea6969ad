/*
 * SKU entry with float face value and price ranges, a skuPrice and its currency; nothing here
 * enforces min at or below max.
 */
namespace Britevan.Center.RestApi.Models.Ozel
{
   
    public class Sku
    {
        public float maxFaceValue { get; set; }
        public float maxPrice { get; set; }

        public float minFaceValue { get; set; }
        public float minPrice { get; set; }
        public string skuId { get; set; }
        public string skuName { get; set; }
        public float skuPrice { get; set; }
        public string skuPriceCurrency { get; set; }
    }
}
