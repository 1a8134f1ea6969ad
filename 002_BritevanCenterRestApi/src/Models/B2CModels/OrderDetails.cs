/*
 * Extends one order with free-text fields: an OrderType of at most 10 characters, sixteen
 * Description slots each capped at 350 characters, an ErpMessage, coupon codes and a platform
 * order id. It has no Guid of its own; OrderGuid identifies the order it belongs to, and Orders
 * reaches it through a single OrderDetails reference rather than a collection.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class OrderDetails
{
    [Required(ErrorMessage = "Sipariş Guid bilgisi boş geçilemez.")]
    public Guid OrderGuid { get; set; }

    [Required(ErrorMessage = "Sipariş türü boş geçilemez.")]
    [StringLength(10, ErrorMessage = "Sipariş türü en fazla 10 karakter olabilir.")]
    public string OrderType { get; set; }

    /// <summary>
    /// The Description slots carry no Required rule, and StringLength only checks non-null text, so
    /// a 351-character value fails while null or empty passes.
    /// </summary>
    [StringLength(350, ErrorMessage = "Açıklama 1 en fazla 350 karakter olabilir.")]
    public string Description1 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 2 en fazla 350 karakter olabilir.")]
    public string Description2 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 3 en fazla 350 karakter olabilir.")]
    public string Description3 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 4 en fazla 350 karakter olabilir.")]
    public string Description4 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 5 en fazla 350 karakter olabilir.")]
    public string Description5 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 6 en fazla 350 karakter olabilir.")]
    public string Description6 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 7 en fazla 350 karakter olabilir.")]
    public string Description7 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 8 en fazla 350 karakter olabilir.")]
    public string Description8 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 9 en fazla 350 karakter olabilir.")]
    public string Description9 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 10 en fazla 350 karakter olabilir.")]
    public string Description10 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 11 en fazla 350 karakter olabilir.")]
    public string Description11 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 12 en fazla 350 karakter olabilir.")]
    public string Description12 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 13 en fazla 350 karakter olabilir.")]
    public string Description13 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 14 en fazla 350 karakter olabilir.")]
    public string Description14 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 15 en fazla 350 karakter olabilir.")]
    public string Description15 { get; set; }

    [StringLength(350, ErrorMessage = "Açıklama 16 en fazla 350 karakter olabilir.")]
    public string Description16 { get; set; }
    /// <summary>
    /// ErpMessage, CouponCodes and PlatformOrderId have no length rule, so validation accepts any
    /// length here; CouponCodes is one string, so several codes share a single field.
    /// </summary>
    public string ErpMessage { get; set; }
    public string CouponCodes { get; set; }
    public string PlatformOrderId { get; set; }
    public virtual Orders Order { get; set; }
}
