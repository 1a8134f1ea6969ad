/*
 * Defines one named price column of a company, with an order position and an UpdateColumn flag.
 * Its PriceList entries hold this column's values for each stock item.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;
using System.Collections.Generic;

public partial class PriceColumns
{
    public PriceColumns()
    {
        this.PriceList = new HashSet<PriceList>();
    }

    public System.Guid Guid { get; set; }
    public System.Guid CompanyGuid { get; set; }
    public int OrderColumn { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }
    public bool UpdateColumn { get; set; }

    public virtual ICollection<PriceList> PriceList { get; set; }
    public virtual Companies CompaniesGu { get; set; }
}
