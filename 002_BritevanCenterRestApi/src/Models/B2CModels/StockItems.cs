/*
 * Models one stock item of a product, tied to it by ProductGuid. It holds seller, ERP, barcode,
 * MPN, OEM and HS codes, prices, quantity, size and weight figures, Desi, stock-watch flags and an
 * optional cargo price. It carries both a Guid and a database-generated Id. Its platform settings,
 * match codes, attributes and price values point to it by the item's Guid, and it also holds
 * images.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

public partial class StockItems
{
    public StockItems()
    {
        // All five collections start empty, not null, so entries can be added straight away.
        this.PlatformItemSettings = new HashSet<PlatformItemSettings>();
        this.PlatformMatchCodes = new HashSet<PlatformMatchCodes>();
        this.StockItemAttributes = new HashSet<StockItemAttributes>();
        this.StockItemImages = new HashSet<StockItemImages>();
        this.PriceList = new HashSet<PriceList>();
    }

    public System.Guid Guid { get; set; }
    public System.Guid ProductGuid { get; set; }
    public string SellerStockCode { get; set; }
    public string ErpCode { get; set; }
    public string Barcode { get; set; }
    public decimal CurrencyAmount { get; set; }
    public decimal Price { get; set; }
    public decimal SalePrice { get; set; }
    public decimal Quantity { get; set; }
    public string Mpn { get; set; }
    public decimal Desi { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public int Length { get; set; }
    public int Weight { get; set; }
    public string OemCode { get; set; }
    public int Order { get; set; }
    public Nullable<decimal> PriceComparison { get; set; }
    public string HsCode { get; set; }
    public Nullable<bool> WatchStockAmount { get; set; }
    public Nullable<bool> ContinueSellingWithNoStock { get; set; }
    public bool Active { get; set; }
    /// <summary>
    /// Marked as a database-generated identity, so the store assigns Id on insert; Guid carries no
    /// such mark.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }
    public Nullable<decimal> CargoPrice { get; set; }

    public virtual Products ProductGu { get; set; }
    public virtual ICollection<PlatformItemSettings> PlatformItemSettings { get; set; }
    public virtual ICollection<PlatformMatchCodes> PlatformMatchCodes { get; set; }
    public virtual ICollection<StockItemAttributes> StockItemAttributes { get; set; }
    public virtual ICollection<StockItemImages> StockItemImages { get; set; }
    public virtual ICollection<PriceList> PriceList { get; set; }
}
