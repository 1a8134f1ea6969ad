/*
 * Joins one product Guid to one category id, with its own Id and references to both related
 * objects.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

public partial class ProductCategories
{
    public long Id { get; set; }
    public long CategoryId { get; set; }
    public System.Guid ProductGuid { get; set; }

    public virtual Categories Category { get; set; }
    public virtual Products ProductGu { get; set; }
}
