/*
 * Pairs a stock item Guid with a Code under one ApiId, and references the related PlatformApiInfo
 * and StockItems objects.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;

public partial class PlatformMatchCodes
{
    public System.Guid Guid { get; set; }
    public long ApiId { get; set; }
    public string Code { get; set; }
    public System.Guid ItemGuid { get; set; }

    public virtual PlatformApiInfo Api { get; set; }
    public virtual StockItems ItemGu { get; set; }
}
