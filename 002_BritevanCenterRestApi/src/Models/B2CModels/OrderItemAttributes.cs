/*
 * Stores one name/value attribute pair for an order item, linked through OrderItemGuid; OrderItems
 * holds a set of these.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class OrderItemAttributes
{

    [Required(ErrorMessage = "Guid alanı boş geçilemez.")]
    public Guid Guid { get; set; }

    [Required(ErrorMessage = "Sipariş öğesi Guid bilgisi boş geçilemez.")]
    public Guid OrderItemGuid { get; set; }

    /// <summary>
    /// Name and value are optional but each is capped at 50 characters; a 51-character value fails
    /// validation.
    /// </summary>
    [StringLength(50, ErrorMessage = "Attribute adı en fazla 50 karakter olabilir.")]
    public string AttrName { get; set; }

    [StringLength(50, ErrorMessage = "Attribute değeri en fazla 50 karakter olabilir.")]
    public string AttrValue { get; set; }

    public virtual OrderItems OrderItemGu { get; set; }


}
