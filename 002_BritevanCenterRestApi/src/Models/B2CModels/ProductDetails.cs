/*
 * Holds extra details for one product: a description, preparing and production days, and a
 * nullable SaleStatus. Producer, status, production date and designer are plain strings, with no
 * link to ProductDesigners.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;

public partial class ProductDetails
{
    public System.Guid ProductGuid { get; set; }
    public string Description { get; set; }
    public short PreparingDay { get; set; }
    public short ProductionDay { get; set; }
    public Nullable<bool> SaleStatus { get; set; }
    public string Producer { get; set; }
    public string ProductStatus { get; set; }
    public string ProductionDate { get; set; }
    public string ProductDesigner { get; set; }

    public virtual Products ProductGu { get; set; }
}
