/*
 * Represents an order of a company: buyer email, order and API ids, payment, status, amounts,
 * discount rates, cargo and billing flags, with navigation to details, billing and shipping
 * addresses, items, invoices, rebate forms, packages and coupon usage. Items, billing and shipping
 * rows point back by OrderGuid, and a single OrderDetails record shares that id. ErrorMessage
 * values are short codes like string50, returned as written when a rule fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Britevan.Center.RestApi.Models.WebModels;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class Orders
{
    /// <summary>
    /// Five collections start empty here; Invoices and OrderShippingPackage are not created, so
    /// they stay null until assigned or loaded and need a check before use.
    /// </summary>
    public Orders()
    {
        OrderBilling = new HashSet<OrderBilling>();
        OrderItems = new HashSet<OrderItems>();
        OrderShipping = new HashSet<OrderShipping>();
        B2COrderRebateForms = new HashSet<B2COrderRebateForms>();
        B2CCouponUsage = new HashSet<B2CCouponUsage>();
    }

    [Required(ErrorMessage = "guidRequired")]
    public Guid Guid { get; set; }

    [Required(ErrorMessage = "companyGuidRequired")]
    public Guid CompanyGuid { get; set; }

    /// <summary>
    /// Required rejects null or blank email, EmailAddress rejects text that does not look like an
    /// address, and StringLength caps it at 100, so a 101-character address fails even if well
    /// formed.
    /// </summary>
    [EmailAddress(ErrorMessage = "eMailValidation")]
    [StringLength(100, ErrorMessage = "string100")]
    [Required(ErrorMessage = "buyerEmailRequired")]
    public string BuyerEmail { get; set; }

    [Required(ErrorMessage = "orderIdRequired")]
    public long OrderId { get; set; }

    [StringLength(50, ErrorMessage = "string50")]
    public string OrderNo { get; set; }

    [Required(ErrorMessage = "apiIdRequired")]
    public long ApiId { get; set; }

    [Required(ErrorMessage = "paymentTypeRequired")]
    public int PaymentType { get; set; }

    [StringLength(50, ErrorMessage = "string50")]
    public string PaymentMethod { get; set; }

    [Required(ErrorMessage = "orderStatusRequired")]
    public int OrderStatus { get; set; }

    [Required(ErrorMessage = "createDateRequired")]
    public DateTime CreateDate { get; set; }

    [Required(ErrorMessage = "totalAmountRequired")]
    public decimal TotalAmount { get; set; }

    /// <summary>
    /// CargoPrice has no Required rule unlike the other amounts, but as a non-nullable decimal it
    /// still defaults to 0.
    /// </summary>
    public decimal CargoPrice { get; set; }

    [Required(ErrorMessage = "totalDiscountAmountRequired")]
    public decimal TotalDiscountAmount { get; set; }

    [Required(ErrorMessage = "shippingTotalRequired")]
    public decimal ShippingTotal { get; set; }

    [StringLength(350, ErrorMessage = "string350")]
    public string OrderNote { get; set; }

    [Required(ErrorMessage = "sendErpRequired")]
    public bool SendErp { get; set; }

    [Required(ErrorMessage = "sendCargoRequired")]
    public bool SendCargo { get; set; }

    [Required(ErrorMessage = "giftPackRequired")]
    public bool GiftPack { get; set; }
    public string GiftPackNote { get; set; }

    [Required(ErrorMessage = "totalDiscountRate1Required")]
    public decimal TotalDiscountRate1 { get; set; }

    [Required(ErrorMessage = "totalDiscountRate2Required")]
    public decimal TotalDiscountRate2 { get; set; }

    [Required(ErrorMessage = "totalDiscountRate3Required")]
    public decimal TotalDiscountRate3 { get; set; }
    /// <summary>
    /// These nullable fields use null for not set, which differs from 0 or an empty code; CodAmount
    /// null and CodAmount 0 are distinct states.
    /// </summary>
    public string? CargoCode { get; set; }
    public int? ShippingCompany { get; set; }
    public long? PlatformId { get; set; }
    public decimal? CodAmount { get; set; }
    /// <summary>
    /// The three billing flags are plain bools, so a new order starts with all of them false.
    /// </summary>
    public bool CreatedBilling { get; set; }
    public bool PrintBilling { get; set; }
    public bool MailBilling { get; set; }

    [StringLength(50, ErrorMessage = "string50")]
    public string? DekontNo { get; set; }
    public string OrderStatusDescription { get; set; }

    public virtual Companies CompanyGu { get; set; }

    public virtual OrderDetails OrderDetails { get; set; }

    public virtual ICollection<OrderBilling> OrderBilling { get; set; }

    public virtual ICollection<OrderItems> OrderItems { get; set; }

    public virtual ICollection<Invoices> Invoices { get; set; }

    public virtual ICollection<B2COrderRebateForms> B2COrderRebateForms { get; set; }

    public virtual ICollection<OrderShipping> OrderShipping { get; set; }

    public virtual ICollection<OrderShippingPackage> OrderShippingPackage { get; set; }

    public virtual ICollection<B2CCouponUsage> B2CCouponUsage { get; set; }
}
