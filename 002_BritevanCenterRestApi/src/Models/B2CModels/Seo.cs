/*
 * Holds a handle URL and title for one item of a given integer Type, with optional longer text in
 * SeoDetails.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

public partial class Seo
{
    public Seo()
    {
    }

    public System.Guid Guid { get; set; }
    public System.Guid ItemGuid { get; set; }
    public int Type { get; set; }
    public string HandleUrl { get; set; }
    public string Title { get; set; }

    public virtual SeoDetails SeoDetails { get; set; }
}
