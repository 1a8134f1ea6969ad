/*
 * Represents a neighborhood with a ZipCode under a district by DistrictId, holding the contact
 * addresses that refer to it; the constructor starts that set empty.
 */
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class Neighborhood
{
    public Neighborhood()
    {
        ContactAddress = new HashSet<ContactAddress>();
    }

    public int Id { get; set; }

    public int DistrictId { get; set; }

    public string NeighborhoodName { get; set; }

    public string ZipCode { get; set; }

    public virtual District District { get; set; }

    public virtual ICollection<ContactAddress> ContactAddress { get; set; }
}
