/*
 * Links a GpcId to a CategoryId for one company, with navigation references to the company, the
 * category and a Google category.
 */
using System;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class GpcMatchCategories
{
    public Guid Guid { get; set; }
    public long GpcId { get; set; }
    public long CategoryId { get; set; }
    public Guid CompanyGuid { get; set; }
    public virtual Companies CompanyGu { get; set; }
    public virtual Categories Category { get; set; }
    public virtual GoogleCategories GoogleCategory { get; set; }
}
