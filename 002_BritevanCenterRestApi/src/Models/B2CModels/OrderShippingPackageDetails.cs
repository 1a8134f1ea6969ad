using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.B2CModels;

/// <summary>
/// Links a package to an order item and records package weights.
/// </summary>
public class OrderShippingPackageDetails
{
    /// <summary>
    /// Eşsiz tanımlayıcı GUID.
    /// </summary>
    [Required(ErrorMessage = "guidRequired")]
    public Guid Guid { get; set; }

    /// <summary>
    /// Paket Guid'ı.
    /// </summary>
    [Required(ErrorMessage = "guidRequired")]
    public Guid PackageGuid { get; set; }

    /// <summary>
    /// Sipariş kalemi Guid'ı.
    /// </summary>
    [Required(ErrorMessage = "guidRequired")]
    public Guid OrderItemGuid { get; set; }

    /// <summary>
    /// PackageWeight and VolumetricWeight are decimals with no unit or range check; zero and
    /// negative values pass.
    /// </summary>
    [Required(ErrorMessage = "discountRate1Required")]
    public decimal PackageWeight { get; set; }

    [Required(ErrorMessage = "discountRate2Required")]
    public decimal VolumetricWeight { get; set; }

    /// <summary>
    /// Sipariş kalemi navigation property.
    /// </summary>
    public virtual OrderItems OrderItemGu { get; set; }

    /// <summary>
    /// Paket navigation property.
    /// </summary>
    public virtual OrderShippingPackage OrderShippingPackageGu { get; set; }
}
