/*
 * Newtonsoft.Json shapes for a card service's REST API: a token reply, a balance, a product list,
 * a product order request, and paged order lists or a single order with its cards. JsonProperty
 * maps the JSON names, including snake_case keys, onto properties. Classes without those
 * attributes rely on Newtonsoft's default name matching, which falls back to a case-insensitive
 * match when reading.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Britevan.Center.RestApi.Models.Ozel
{
    /// <summary>
    /// Paged list: data holds one page of orders, links holds the page URLs and meta holds the page
    /// numbers and counts.
    /// </summary>
    public class HksGetAllOrdersResponse
    {
        [JsonProperty("data")]
        public List<OrderData> data { get; set; }

        [JsonProperty("links")]
        public  Links links { get; set; }

        [JsonProperty("meta")]
        public Meta meta { get; set; }
    }

    public class OrderDetailResponse
    {
        [JsonProperty("data")]
        public OrderData data { get; set; }
    }

    public class OrderData
    {
        [JsonProperty("orderId")]
        public string orderId { get; set; }

        [JsonProperty("orderStatus")]
        public int orderStatus { get; set; }

        [JsonProperty("orderStatusText")]
        public string orderStatusText { get; set; }

        /// <summary>
        /// orderDate arrives as an object, not a string: date is parsed on its own, and
        /// timezone_type and timezone are only carried, never applied to it here.
        /// </summary>
        [JsonProperty("orderDate")]
        public OrderDate orderDate { get; set; }

        /// <summary>
        /// grossAmount stays text as sent, for example "10.50", so callers must parse it into a
        /// number themselves.
        /// </summary>
        [JsonProperty("grossAmount")]
        public string grossAmount { get; set; }

        [JsonProperty("currency")]
        public string currency { get; set; }

        [JsonProperty("cards")]
        public List<Card> cards { get; set; }
    }

    public class OrderDate
    {
        [JsonProperty("date")]
        public DateTime date { get; set; }

        [JsonProperty("timezone_type")]
        public int timezone_type { get; set; }

        [JsonProperty("timezone")]
        public string timezone { get; set; }
    }

   
    public class Links
    {
        [JsonProperty("first")]
        public string first { get; set; }

        [JsonProperty("last")]
        public string last { get; set; }

        [JsonProperty("prev")]
        public string prev { get; set; }

        [JsonProperty("next")]
        public string  next { get; set; }
    }
    public class Meta
    {
        [JsonProperty("current_page")]
        public int current_page { get; set; }

        [JsonProperty("from")]
        public int from { get; set; }

        [JsonProperty("last_page")]
        public int last_page { get; set; }

        [JsonProperty("path")]
        public string path { get; set; }

        [JsonProperty("per_page")]
        public int per_page { get; set; }

        [JsonProperty("to")]
        public int to { get; set; }

        [JsonProperty("total")]
        public int total { get; set; }
    }

    public class Card
    {
        [JsonProperty("productId")]
        public string productId { get; set; }

        [JsonProperty("name")]
        public string name { get; set; }

        [JsonProperty("url")]
        public string url { get; set; }

        /// <summary>
        /// Card fields are strings, so leading zeros survive: a pin sent as "0123" keeps four
        /// characters, where an int would become 123.
        /// </summary>
        [JsonProperty("number")]
        public string number { get; set; }

        [JsonProperty("cvv")]
        public string cvv { get; set; }

        [JsonProperty("pin")]
        public string pin { get; set; }

        [JsonProperty("expiration")]
        public string expiration { get; set; }
    }




    /// <summary>
    /// No JsonProperty here: data, USD and SAR match their JSON keys by name, and a missing
    /// currency key leaves its value at 0.
    /// </summary>
    public class HksGetBalanceResponse
    {
        
        public HksGetBalanceData data { get; set; }

        public class HksGetBalanceData
        {
            public decimal USD { get; set; }
            public decimal SAR { get; set; }
        }
    }

    public class HksProductsRequest
    {
        [JsonProperty("products")]
        public ProductsRequest[] products { get; set; }
    }

    public class ProductsRequest
    {
        [JsonProperty("productId")]
        public int productId { get; set; }

        [JsonProperty("quantity")]
        public int quantity { get; set; }

        /// <summary>
        /// All three fields are int, so a request can only send whole numbers for amount.
        /// </summary>
        [JsonProperty("amount")]
        public int amount { get; set; }
    }









    public class HksTokenResponse
    {
        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// code and msg carry no JsonProperty; code starts at 0 from its initializer and keeps that
        /// value when the reply has no code key.
        /// </summary>
        public int code { get; set; } = 0;
        public string msg { get; set; }

     
    }





   

    public class ProductResponse
    {
        [JsonProperty("data")]
        public List<Product> Data { get; set; }
       
    }
    public class Product
    {
        [JsonProperty("productId")]
        public int ProductId { get; set; }

        [JsonProperty("productName")]
        public string ProductName { get; set; }

        [JsonProperty("productGroup")]
        public string ProductGroup { get; set; }

        [JsonProperty("productGroupRegion")]
        public string ProductGroupRegion { get; set; }

        [JsonProperty("productFullName")]
        public string ProductFullName { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// BasePrice and SalePrice are int, so prices are whole numbers in this model.
        /// </summary>
        [JsonProperty("basePrice")]
        public int BasePrice { get; set; }

        [JsonProperty("salePrice")]
        public int SalePrice { get; set; }
    }

}
