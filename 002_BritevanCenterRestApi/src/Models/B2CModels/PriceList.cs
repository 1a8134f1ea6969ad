/*
 * Holds a stock item's Value and WaitValue in one price column. It has no Id field of its own
 * beyond the two Guids.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;

public partial class PriceList
{
    public System.Guid StockItemGuid { get; set; }
    public System.Guid PriceColumnGuid { get; set; }
    public decimal Value { get; set; }
    public decimal WaitValue { get; set; }

    public virtual PriceColumns PriceColumnGu { get; set; }
    public virtual StockItems StockItemGu { get; set; }
}
