/*
 * Names one town within a city by integer ids and holds the contact addresses and districts linked
 * to it. Both collections start empty, not null.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System.Collections.Generic;

public partial class Town
{
    public Town()
    {
        this.ContactAddress = new HashSet<ContactAddress>();
        this.District = new HashSet<District>();
    }

    public int Id { get; set; }
    public int CityId { get; set; }
    public string TownName { get; set; }

    public virtual City City { get; set; }
    public virtual ICollection<ContactAddress> ContactAddress { get; set; }
    public virtual ICollection<District> District { get; set; }
}
