/*
 * Carries a batch of price updates in data, each pairing a stock code with a list price and a sale
 * price.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

using System.Collections.Generic;

public partial class UpdatePriceRequest
{
    public List<UpdatePriceItem> data { get; set; }
}

public partial class UpdatePriceItem
{
    public string StockCode { get; set; }
    public decimal ListPrice { get; set; }
    public decimal SalePrice { get; set; }
}
