/*
 * Shapes for the JSON of a gift card product and order service: balance, pages of product types,
 * an availability check, order lists, a placed order with its line items, and the order request
 * body. Amounts are float, binary approximations with about seven significant digits. Fields typed
 * object accept any JSON value and hold whatever the serializer builds for it.
 */
using System;

namespace Britevan.Center.RestApi.Models.Ozel
{
    public class DigitalinceptionModel
    {

    }
    public class DigitalinceptionMyBalance
    {
        public DigitalinceptionBalance balance { get; set; }
    }
    public class DigitalinceptionBalance
    {
        /// <summary>
        /// Float example: 123456.78 is stored as 123456.78125, so keep that rounding in mind when
        /// comparing or summing these amounts.
        /// </summary>
        public float amount { get; set; }
        public string currency { get; set; }
    }
    /// <summary>
    /// One page of product types: total, page and pageSize describe the paging, and
    /// myProductTypeItems holds the items.
    /// </summary>
    public class DigitalinceptionMyProductTypes
    {
        public int total { get; set; }
        public int page { get; set; }
        public int pageSize { get; set; }
        public DigitalinceptionMyproducttypeitem[] myProductTypeItems { get; set; }
    }

    public class DigitalinceptionMyproducttypeitem
    {
        public string productId { get; set; }
        public string productName { get; set; }
        public string productType { get; set; }
        public string usageInstructions { get; set; }
        public DigitalinceptionValue value { get; set; }
        /// <summary>
        /// countries and brand stay untyped: a JToken under Newtonsoft.Json or a JsonElement under
        /// System.Text.Json.
        /// </summary>
        public object[] countries { get; set; }
        public object brand { get; set; }
    }

    public class DigitalinceptionValue
    {
        public float amount { get; set; }
        public string currency { get; set; }
    }
    public class DigitalinceptionAvailabilityCheck
    {
        public bool productExists { get; set; }
    }
    public class DigitalinceptionOrders
    {
        public int total { get; set; }
        public int page { get; set; }
        public int pageSize { get; set; }
        public DigitalinceptionOrder[] orders { get; set; }
    }

    /// <summary>
    /// Order as listed: partnerOrderDate is object while orderDate is a DateTime, which reads as
    /// DateTime.MinValue when the key is absent.
    /// </summary>
    public class DigitalinceptionOrder
    {
        public string orderId { get; set; }
        public string partnerOrderNumber { get; set; }
        public string partnerOrderPart { get; set; }
        public string partnerCustomerId { get; set; }
        public string status { get; set; }
        public object partnerOrderDate { get; set; }
        public DateTime orderDate { get; set; }
        public DigitalinceptionPartnerorderdetails partnerOrderDetails { get; set; }
        public DigitalinceptionTotalvalue totalValue { get; set; }
    }

    public class DigitalinceptionPartnerorderdetails
    {
        public string my { get; set; }
    }

    public class DigitalinceptionTotalvalue
    {
        public float amount { get; set; }
        public string currency { get; set; }
    }
    /// <summary>
    /// Result of placing an order; unlike DigitalinceptionOrder it carries orderLineItems with the
    /// issued giftCardCode and giftCardPin values, and most partner fields are object.
    /// </summary>
    public class DigitalinceptionPostOrder
    {
        public string orderId { get; set; }
        public string partnerOrderNumber { get; set; }
        public object partnerOrderPart { get; set; }
        public object partnerCustomerId { get; set; }
        public string status { get; set; }
        public object partnerOrderDate { get; set; }
        public DateTime orderDate { get; set; }
        public object partnerOrderDetails { get; set; }
        public DigitalinceptionOrderlineitem[] orderLineItems { get; set; }
    }
    public class DigitalinceptionOrderlineitem
    {
        public string orderPositionId { get; set; }
        public string orderLineItemId { get; set; }
        public object partnerOrderItemId { get; set; }
        public object partnerSKU { get; set; }
        public string productType { get; set; }
        public string giftCardId { get; set; }
        public string giftCardCode { get; set; }
        public string giftCardPin { get; set; }
        public float productValue { get; set; }
        public string productCurrency { get; set; }
        /// <summary>
        /// expirationDate and linkClaim are object, so no date format is imposed on them.
        /// </summary>
        public object expirationDate { get; set; }
        public object linkClaim { get; set; }
        public string usageInstructions { get; set; }
        public string details { get; set; }
        public string productDescription { get; set; }
    }
    /// <summary>
    /// Body sent to create an order: partner fields left null are written as JSON null unless the
    /// serializer is set to skip nulls.
    /// </summary>
    public class DigitalinceptionOrderRequest
    {
        public string partnerOrderNumber { get; set; }
        public object partnerOrderPart { get; set; }
        public object partnerCustomerId { get; set; }
        public object partnerOrderDate { get; set; }
        public object partnerOrderDetails { get; set; }
        public DigitalinceptionOrderitem[] orderItems { get; set; }
    }

    public class DigitalinceptionOrderitem
    {
        public string partnerOrderItemId { get; set; }
        public string productType { get; set; }
        /// <summary>
        /// Nullable here, unlike productValue in DigitalinceptionOrderlineitem, so a request item
        /// can carry no value; totalItemQuantity defaults to 0.
        /// </summary>
        public float? productValue { get; set; }
        public string partnerSKU { get; set; }
        public int totalItemQuantity { get; set; }
    }
}
