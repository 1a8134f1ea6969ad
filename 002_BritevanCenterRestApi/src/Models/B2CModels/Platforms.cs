/*
 * Describes one platform by an integer Id. It has a title, description, three icon links, invoice
 * name, link and active flag, and holds the API info, B2C item and B2C mobile API info entries
 * tied to it.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System.Collections.Generic;
using Britevan.Center.RestApi.Models.WebModels;

public partial class Platforms
{
    public Platforms()
    {
        // All three collections start empty, not null, so callers can add to them without a null
        // check.
        this.PlatformApiInfo = new HashSet<PlatformApiInfo>();
        this.B2CPlatformItems = new HashSet<B2CPlatformItems>();
        this.B2CMobileApiInfo = new HashSet<B2CMobileApiInfo>();
    }

    public int Id { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string IconLink { get; set; }
    public string SmallIconLink { get; set; }
    public string BigIconLink { get; set; }
    public bool Active { get; set; }
    public string InvoiceName { get; set; }
    public string Link { get; set; }

    public virtual ICollection<PlatformApiInfo> PlatformApiInfo { get; set; }
    public virtual ICollection<B2CPlatformItems> B2CPlatformItems { get; set; }
    public virtual ICollection<B2CMobileApiInfo> B2CMobileApiInfo { get; set; }
}
