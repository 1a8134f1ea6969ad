/*
 * Holds the description text for one Seo entry, identified by SeoGuid.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

public partial class SeoDetails
{
    public System.Guid SeoGuid { get; set; }
    public string Description { get; set; }

    public virtual Seo SeoGu { get; set; }
}
