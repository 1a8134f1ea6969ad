/*
 * Carries a batch of stock updates in data, each pairing a stock code with an integer quantity.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

using System.Collections.Generic;

#nullable enable

public partial class UpdateStockRequest
{
    public List<UpdateStockItem> data { get; set; }
}

public partial class UpdateStockItem
{
    public string StockCode { get; set; }
    public int Quantity { get; set; }
}
