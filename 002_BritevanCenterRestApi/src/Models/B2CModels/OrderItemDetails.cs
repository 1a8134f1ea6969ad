/*
 * Adds per-item details to an order item: quantities, tax and six discount rates, claim and
 * dispatch data, Gtip and origin codes and platform ids. It has no Guid of its own; OrderItemGuid
 * names the item, which reaches it through its single OrderItemDetails reference. Nullable
 * ItemGuid, ClaimDate and DispatchDate mean unset when null, while the non-nullable numbers and
 * flags default to zero and false.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class OrderItemDetails
{
    [Required(ErrorMessage = "OrderItemGuid alanı boş geçilemez.")]
    public Guid OrderItemGuid { get; set; }
    public Guid? ItemGuid { get; set; }

    /// <summary>
    /// ItemQuantity and ErpQuantity are separate decimals, so they can differ, and decimal allows
    /// fractional amounts such as 2.5.
    /// </summary>
    [Required(ErrorMessage = "Ürün miktarı alanı boş geçilemez.")]
    public decimal ItemQuantity { get; set; }

    [StringLength(50, ErrorMessage = "SKU en fazla 50 karakter olabilir.")]
    public string Sku { get; set; }

    [StringLength(350, ErrorMessage = "Durum metni en fazla 350 karakter olabilir.")]
    public string StatusText { get; set; }

    [Required(ErrorMessage = "Talep türü alanı boş geçilemez.")]
    public int ClaimType { get; set; }
    public DateTime? ClaimDate { get; set; }

    [StringLength(250, ErrorMessage = "Açıklama en fazla 250 karakter olabilir.")]
    public string Explanation { get; set; }

    /// <summary>
    /// Viewed and ViewedErp are plain bools, so a new row starts with both false.
    /// </summary>
    [Required(ErrorMessage = "Görüntülenme bilgisi boş geçilemez.")]
    public bool Viewed { get; set; }

    [Required(ErrorMessage = "ERP görüntülenme bilgisi boş geçilemez.")]
    public bool ViewedErp { get; set; }

    [Required(ErrorMessage = "Vergi oranı boş geçilemez.")]
    public decimal TaxRate { get; set; }

    [Required(ErrorMessage = "ERP ürün miktarı boş geçilemez.")]
    public decimal ErpQuantity { get; set; }

    /// <summary>
    /// The six DiscountRate fields have no Range rule, so any decimal value, negatives included,
    /// passes validation; how they combine is left to the code that reads them.
    /// </summary>
    [Required(ErrorMessage = "Birinci indirim oranı boş geçilemez.")]
    public decimal DiscountRate1 { get; set; }

    [Required(ErrorMessage = "İkinci indirim oranı boş geçilemez.")]
    public decimal DiscountRate2 { get; set; }

    [Required(ErrorMessage = "Üçüncü indirim oranı boş geçilemez.")]
    public decimal DiscountRate3 { get; set; }

    [Required(ErrorMessage = "Dördüncü indirim oranı boş geçilemez.")]
    public decimal DiscountRate4 { get; set; }

    [Required(ErrorMessage = "Beşinci indirim oranı boş geçilemez.")]
    public decimal DiscountRate5 { get; set; }

    [Required(ErrorMessage = "Altıncı indirim oranı boş geçilemez.")]
    public decimal DiscountRate6 { get; set; }

    [StringLength(50, ErrorMessage = "Sevk numarası en fazla 50 karakter olabilir.")]
    public string DispatchNo { get; set; }
    public DateTime? DispatchDate { get; set; }

    [StringLength(50, ErrorMessage = "GTIP kodu en fazla 50 karakter olabilir.")]
    public string Gtip { get; set; }

    [StringLength(50, ErrorMessage = "İstisnai kod en fazla 50 karakter olabilir.")]
    public string ExceptionalCode { get; set; }

    [StringLength(50, ErrorMessage = "Vergi muafiyeti en fazla 50 karakter olabilir.")]
    public string TaxExemption { get; set; }

    [StringLength(50, ErrorMessage = "Menşe kodu en fazla 50 karakter olabilir.")]
    public string OriginCode { get; set; }

    [StringLength(50, ErrorMessage = "Menşe açıklaması en fazla 50 karakter olabilir.")]
    public string OriginDescription { get; set; }

    /// <summary>
    /// PlatformOrderItemId is capped at 50 characters while PlatformItemId has no length rule, so
    /// only the first is checked.
    /// </summary>
    [StringLength(50, ErrorMessage = "Platform sipariş öğesi kimliği en fazla 50 karakter olabilir.")]
    public string PlatformOrderItemId { get; set; }
    public string PlatformItemId { get; set; }

    public virtual OrderItems OrderItemGu { get; set; }
}
