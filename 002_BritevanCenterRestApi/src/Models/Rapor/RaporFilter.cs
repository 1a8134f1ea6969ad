/*
 * Pairs a FilterModel with report parameters; the list starts empty, so an omitted
 * FilterParameters stays an empty list rather than null.
 */
using Britevan.Center.RestApi.Models.Genel;
using System.Collections.Generic;
using System.Web;

namespace Britevan.Center.RestApi.Models.Rapor
{
    public class RaporFilter
    {
        public FilterModel Filter { get; set; }

        public List<RaporFilterParameters> FilterParameters { get; set; } = new List<RaporFilterParameters>();
    }
}
