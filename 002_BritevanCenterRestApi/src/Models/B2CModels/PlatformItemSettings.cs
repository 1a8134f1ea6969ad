/*
 * Holds per-platform sale settings for one stock item, tied to an item Guid and an ApiId: price
 * and discount values, fixed and pre-order amounts, preparing and production days, cargo price,
 * and sale and active flags.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;

public partial class PlatformItemSettings
{
    public System.Guid Guid { get; set; }
    public System.Guid ItemGuid { get; set; }
    public long ApiId { get; set; }
    /// <summary>
    /// Price and the discount fields are nullable, so an unset value stays distinct from zero.
    /// </summary>
    public Nullable<decimal> Price { get; set; }
    public Nullable<decimal> DiscountPrice { get; set; }
    public Nullable<int> DiscountType { get; set; }
    public Nullable<decimal> DiscountValue { get; set; }
    public Nullable<int> FixedAmount { get; set; }
    public bool SaleStatus { get; set; }
    public short PreparingDay { get; set; }
    public short ProductionDay { get; set; }
    public Nullable<int> PreOrderAmount { get; set; }
    public Nullable<int> PreOrderDay { get; set; }
    public decimal CargoPrice { get; set; }
    public bool Active { get; set; }

    public virtual PlatformApiInfo Api { get; set; }
    public virtual StockItems ItemGu { get; set; }
}
