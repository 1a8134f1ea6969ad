/*
 * Holds one media entry of a company: Url, Thumbnail, Title and CreateDate, tied to the company
 * through CompanyGuid.
 */
using System;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class Media
{
    public Guid Guid { get; set; }

    public Guid CompanyGuid { get; set; }

    public string Url { get; set; }

    public string Thumbnail { get; set; }

    public string Title { get; set; }

    public DateTime CreateDate { get; set; }

    public virtual Companies CompanyGu { get; set; }
}
