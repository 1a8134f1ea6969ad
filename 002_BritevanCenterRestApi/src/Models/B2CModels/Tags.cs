/*
 * Names one tag of a company and lists the product links that use it.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable enable

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

public partial class Tags
{
    public Tags()
    {
        this.ProductTags = new HashSet<ProductTags>();
    }

    public long Id { get; set; }
    public string? TagName { get; set; }
    /// <summary>
    /// A failed check reports the key companyGuidRequired. As a non-nullable Guid, this property
    /// never holds null.
    /// </summary>
    [Required(ErrorMessage = "companyGuidRequired")]
    public System.Guid CompanyGuid { get; set; }

    public virtual Companies? CompanyGu { get; set; }
    public virtual ICollection<ProductTags>? ProductTags { get; set; }
}
