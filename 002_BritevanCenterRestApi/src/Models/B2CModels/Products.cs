/*
 * Models a company's product: its codes and titles, currency and prices, quantity, sale window,
 * brand, VAT rate, six report codes, maker and unit details, and last modification time. It holds
 * one ProductDetails object and collections of category, Google category, handle URL, image, stock
 * item, tag and collection links. Each StockItems entry carries its own codes, prices and quantity
 * beside the product-level ones.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;
using System.Collections.Generic;

public partial class Products
{
    public Products()
    {
        // Five of the seven collections start empty here; ProductTags and ProductCollections are
        // not set and stay null until assigned.
        this.ProductCategories = new HashSet<ProductCategories>();
        this.GoogleProductCategories = new HashSet<GoogleProductCategories>();
        this.ProductHandleUrls = new HashSet<ProductHandleUrls>();
        this.ProductImages = new HashSet<ProductImages>();
        this.StockItems = new HashSet<StockItems>();
    }

    /// <summary>
    /// The lower-case id sits beside Guid. The other classes here that point to a product, such as
    /// ProductCategories and StockItems, use its Guid.
    /// </summary>
    public long id { get; set; }
    public System.Guid Guid { get; set; }
    public System.Guid CompanyGuid { get; set; }
    public string ProductCode { get; set; }
    public string Title { get; set; }
    public string SubTitle { get; set; }
    public int CurrencyType { get; set; }
    public decimal CurrencyAmount { get; set; }
    public decimal Price { get; set; }
    public decimal SalePrice { get; set; }
    public decimal Quantity { get; set; }
    public System.DateTime SaleStartDate { get; set; }
    /// <summary>
    /// SaleEndDate may be null while SaleStartDate always holds a value.
    /// </summary>
    public Nullable<System.DateTime> SaleEndDate { get; set; }
    public Nullable<int> BrandId { get; set; }
    public bool Active { get; set; }
    public decimal VateRate { get; set; }
    public string ReportCode1 { get; set; }
    public string ReportCode2 { get; set; }
    public string ReportCode3 { get; set; }
    public string ReportCode4 { get; set; }
    public string ReportCode5 { get; set; }
    public string ReportCode6 { get; set; }
    public string ManufacturerCode { get; set; }
    public string UnitCode { get; set; }
    public string Gender { get; set; }
    public string Manufacturer { get; set; }
    public Nullable<decimal> ItemCost { get; set; }
    public Nullable<int> CountryOfOriginId { get; set; }
    public Nullable<bool> IsPhysical { get; set; }
    /// <summary>
    /// BrandName is stored as text beside BrandId and the Brand reference; nothing here keeps the
    /// three in step.
    /// </summary>
    public string BrandName { get; set; }
    public Nullable<long> DefaultCategoryId { get; set; }
    public Nullable<System.DateTime> LastModified { get; set; }

    public virtual Brands Brand { get; set; }
    public virtual Companies CompanyGu { get; set; }
    public virtual ProductDetails ProductDetails { get; set; }
    public virtual ICollection<ProductCategories> ProductCategories { get; set; }
    public virtual ICollection<GoogleProductCategories> GoogleProductCategories { get; set; }
    public virtual ICollection<ProductHandleUrls> ProductHandleUrls { get; set; }
    public virtual ICollection<ProductImages> ProductImages { get; set; }
    public virtual ICollection<StockItems> StockItems { get; set; }
    public virtual ICollection<ProductTags> ProductTags { get; set; }
    public virtual ICollection<ProductCollections> ProductCollections { get; set; }
}
