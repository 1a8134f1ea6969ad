/*
 * Holds the shipping address of an order with the same fields as OrderBilling, but only the two
 * Guids are Required, so null strings pass and only lengths are checked.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class OrderShipping
{
    [Required(ErrorMessage = "guidRequired")]
    public Guid Guid { get; set; }

    [Required(ErrorMessage = "orderGuidRequired")]
    public Guid OrderGuid { get; set; }

    [StringLength(500, ErrorMessage = "string500")]
    public string? Address { get; set; }

    [StringLength(50, ErrorMessage = "string50")]
    public string? City { get; set; }

    [StringLength(50, ErrorMessage = "string50")]
    public string? District { get; set; }

    [StringLength(200, ErrorMessage = "string200")]
    public string? FullName { get; set; }

    /// <summary>
    /// Telephone has only a 15-character cap with no digit pattern, unlike OrderBilling.
    /// </summary>
    [StringLength(15, ErrorMessage = "string15")]
    public string? Telephone { get; set; }

    [StringLength(20, ErrorMessage = "string20")]
    public string? PostalCode { get; set; }

    public virtual Orders OrderGu { get; set; }
}
