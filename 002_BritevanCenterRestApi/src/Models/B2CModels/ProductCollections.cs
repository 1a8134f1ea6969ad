/*
 * Joins one product Guid to one collection id, with its own Id and references to both related
 * objects.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

public partial class ProductCollections
{
    public long Id { get; set; }
    public long CollectionId { get; set; }
    public System.Guid ProductGuid { get; set; }

    public virtual Collections Collection { get; set; }
    public virtual Products ProductGu { get; set; }
}
