/*
 * Holds the filters and paging window of a banner search. Aktif and CompanyId are nullable, so a
 * caller can leave either one unset.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CBannerSearchRequest
    {
        public Guid FirmaGuid { get; set; }
        public int PlatformId { get; set; }
        public int ApiId { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public int Tip { get; set; }
        public bool? Aktif { get; set; }
        public long? CompanyId { get; set; }
    }
}
