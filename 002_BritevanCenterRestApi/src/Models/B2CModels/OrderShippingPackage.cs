/*
 * Names one shipping package of an order, linked by OrderGuid, with a single
 * OrderShippingPackageDetails record joining it to an order item and its weights.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class OrderShippingPackage
{
    public Guid Guid { get; set; }

    public Guid OrderGuid { get; set; }

    public string PackageName { get; set; }

    public virtual Orders OrderGu { get; set; }

    public virtual OrderShippingPackageDetails OrderShippingPackageDetails { get; set; }
}
