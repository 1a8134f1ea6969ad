/*
 * Represents one line of an order: product codes and name, pricing and discount amounts, status,
 * dates and cargo tracking data, linked to its order by OrderGuid. It owns a single
 * OrderItemDetails record plus sets of attributes, rebate forms and shipping package details. Its
 * ErrorMessage values are short codes such as guidRequired or string50, and DataAnnotations
 * returns such text as written when a rule fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class OrderItems
{
    /// <summary>
    /// Only the attribute and package-detail sets are created here; B2COrderRebateForms stays null
    /// until assigned or loaded, so check it before adding.
    /// </summary>
    public OrderItems()
    {
        OrderItemAttributes = new HashSet<OrderItemAttributes>();
        OrderShippingPackageDetails = new HashSet<OrderShippingPackageDetails>();
    }

    [Required(ErrorMessage = "guidRequired")]
    public Guid Guid { get; set; }

    [Required(ErrorMessage = "orderGuidRequired")]
    public Guid OrderGuid { get; set; }
    public DateTime? ApprovedDate { get; set; }

    [StringLength(50, ErrorMessage = "string50")]
    public string ProductCode { get; set; }

    [StringLength(350, ErrorMessage = "string350")]
    public string ProductName { get; set; }

    [StringLength(50, ErrorMessage = "string50")]
    public string SellerStockCode { get; set; }

    [Required(ErrorMessage = "commissionRequired")]
    public decimal Commission { get; set; }

    [Required(ErrorMessage = "deliveryFeeTypeRequired")]
    public int DeliveryFeeType { get; set; }


    [Required(ErrorMessage = "dueAmountRequired")]
    public decimal DueAmount { get; set; }

    [Required(ErrorMessage = "installmentChargeWithVATRequired")]
    public decimal InstallmentChargeWithVat { get; set; }

    [Required(ErrorMessage = "mallDiscountRequired")]
    public decimal MallDiscount { get; set; }

    [Required(ErrorMessage = "priceRequired")]
    public decimal Price { get; set; }

    /// <summary>
    /// Quantity is an int here while OrderItemDetails.ItemQuantity is a decimal, so a detail
    /// quantity like 1.5 has no exact int counterpart.
    /// </summary>
    [Required(ErrorMessage = "quantityRequired")]
    public int Quantity { get; set; }

    [StringLength(350, ErrorMessage = "string350")]
    public string RejectReason { get; set; }

    [Required(ErrorMessage = "sellerCouponDiscountRequired")]
    public decimal SellerCouponDiscount { get; set; }

    [Required(ErrorMessage = "sellerDiscountRequired")]
    public decimal SellerDiscount { get; set; }

    [Required(ErrorMessage = "sellerInvoiceAmountRequired")]
    public decimal SellerInvoiceAmount { get; set; }

    [StringLength(50, ErrorMessage = "string50")]
    public string ShipmenCompanyCampainNumber { get; set; }
    public DateTime? ShippingDate { get; set; }

    [Required(ErrorMessage = "itemStatusRequired")]
    public int ItemStatus { get; set; }

    [Required(ErrorMessage = "totalMallDiscountPriceRequired")]
    public decimal TotalMallDiscountPrice { get; set; }

    public long? Id { get; set; }

    /// <summary>
    /// ItemId is marked as generated by the database on insert, so its value comes from the
    /// database when the row is saved; Id is a separate nullable long.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long ItemId { get; set; }

    public DateTime? DueDate { get; set; }

    public string? CargoCode { get; set; }

    public string? TrackingCode { get; set; }

    public string? TrackingUrl { get; set; }

    /// <summary>
    /// SendCargo here is per item and separate from Orders.SendCargo, so the two flags can hold
    /// different values.
    /// </summary>
    public bool SendCargo { get; set; }

    public bool SendCargoTracking { get; set; }

    public virtual Orders OrderGu { get; set; }

    public virtual OrderItemDetails OrderItemDetails { get; set; }

    public virtual ICollection<OrderItemAttributes> OrderItemAttributes { get; set; }

    public virtual ICollection<B2COrderRebateForms> B2COrderRebateForms { get; set; }

    public virtual ICollection<OrderShippingPackageDetails> OrderShippingPackageDetails { get; set; }
}
