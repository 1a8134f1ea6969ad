/*
 * Request and response shapes for one external service: a credentials pair, an order reply, and a
 * message envelope in a plain and a generic form. No naming attributes are set, so properties
 * appear in JSON under the lowercase names written here.
 */
using System.Text.Json.Serialization;


namespace Britevan.Center.RestApi.Models.Ozel
{
    public class CarryPinGetTokenVo
    {
        public string appId { get; set; }
        public string appKey { get; set; }
    }
    public class CarryPinPlaceOrderResponseModel
    {
        public int code { get; set; }
        public string data { get; set; }
        public string message { get; set; }
    }
    public class CarryPinRequestModel
    {
        public string appId { get; set; }
        public string accountId { get; set; }
        public string msg { get; set; }
    }

    public class CarryPinResponseModel
    {
        public string appId { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public string data { get; set; }
        public string accountId { get; set; }
    }
    /// <summary>
    /// Same fields as CarryPinResponseModel, but data is typed T, so the payload can deserialize
    /// straight into an object instead of staying a string.
    /// </summary>
    public class CarryPinResponseModel<T>
    {
        public string appId { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public T data { get; set; }
        public string accountId { get; set; }
    }
}
