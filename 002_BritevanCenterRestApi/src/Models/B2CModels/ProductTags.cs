/*
 * Joins one product Guid to one tag id, with its own Id and references to the Tags and Products
 * objects.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

public partial class ProductTags
{
    public long Id { get; set; }
    public long TagId { get; set; }
    public System.Guid ProductGuid { get; set; }

    public virtual Tags Tag { get; set; }
    public virtual Products ProductGu { get; set; }
}
