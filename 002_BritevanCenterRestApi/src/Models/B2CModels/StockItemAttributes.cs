/*
 * Stores one name and value attribute of a stock item, with a flag and a type for custom
 * attributes, an optional character limit, an order number and a font color string.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;

public partial class StockItemAttributes
{
    public long Id { get; set; }
    public System.Guid ItemGuid { get; set; }
    public string AttrName { get; set; }
    public string AttrValue { get; set; }
    public bool CustomAttribute { get; set; }
    public Nullable<int> MaxCharacters { get; set; }
    public int AttributeOrder { get; set; }
    public int CustomType { get; set; }
    public string CustomFontColor { get; set; }

    public virtual StockItems ItemGu { get; set; }
}
