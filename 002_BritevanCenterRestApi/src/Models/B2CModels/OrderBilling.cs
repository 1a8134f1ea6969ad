/*
 * Holds the billing address of an order, with DataAnnotations rules whose Turkish ErrorMessage
 * texts are returned as written when a rule fails. All six strings are Required, and Required
 * rejects null, empty and whitespace-only text before any length rule matters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class OrderBilling
{
    [Required(ErrorMessage = "Guid boş geçilemez.")]
    public Guid Guid { get; set; }

    [Required(ErrorMessage = "Sipariş Guid bilgisi boş geçilemez.")]
    public Guid OrderGuid { get; set; }

    [Required(ErrorMessage = "Adres boş geçilemez.")]
    [StringLength(500, ErrorMessage = "Adres en fazla 500 karakter olabilir.")]
    public string Address { get; set; }
    [Required(ErrorMessage = "Şehir bilgisi boş geçilemez.")]
    [StringLength(50, ErrorMessage = "Şehir bilgisi en fazla 50 karakter olabilir.")]
    public string? City { get; set; }
    [Required(ErrorMessage = "İlçe bilgisi boş geçilemez.")]
    [StringLength(50, ErrorMessage = "İlçe bilgisi en fazla 50 karakter olabilir.")]
    public string? District { get; set; }
    [Required(ErrorMessage = "Tam isim boş geçilemez.")]
    [StringLength(200, ErrorMessage = "Tam isim en fazla 200 karakter olabilir.")]
    public string? FullName { get; set; }
    /// <summary>
    /// Both rules apply: the pattern allows an optional leading plus and 10 to 15 digits, but
    /// StringLength caps the whole text at 15, so a plus with 12 digits (13 characters) passes
    /// while a plus with 15 digits (16 characters) fails the length rule.
    /// </summary>
    [Required(ErrorMessage = "Telefon numarası boş geçilemez.")]
    [StringLength(15, ErrorMessage = "Telefon numarası en fazla 15 karakter olabilir.")]
    [RegularExpression(@"^\+?[0-9]{10,15}$", ErrorMessage = "Telefon numarası geçerli bir formatta olmalıdır.")]
    public string? Telephone { get; set; }
    [Required(ErrorMessage = "Posta kodu boş geçilemez.")]
    [StringLength(20, ErrorMessage = "Posta kodu en fazla 20 karakter olabilir.")]
    public string? PostalCode { get; set; }

    /// <summary>
    /// ContactId is a nullable long, so a billing row can exist with no contact linked.
    /// </summary>
    public long? ContactId { get; set; }

    public virtual Orders Order { get; set; }
}
