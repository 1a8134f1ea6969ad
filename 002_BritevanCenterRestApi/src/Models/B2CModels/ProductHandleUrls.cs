/*
 * Holds the handle URL, title and SEO description of one product on one platform API. It pairs a
 * product Guid with an ApiId.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;

public partial class ProductHandleUrls
{
    public System.Guid Guid { get; set; }
    public System.Guid ProductGuid { get; set; }
    public long ApiId { get; set; }
    public string HandleUrl { get; set; }
    public string Title { get; set; }
    public string SeoDescription { get; set; }

    public virtual PlatformApiInfo Api { get; set; }
    public virtual Products ProductGu { get; set; }
}
