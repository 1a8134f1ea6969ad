/*
 * Carries the paging window, search text, attribute filter, optional ordering and flags of a
 * product list query.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CProductListRequest
    {
        public Guid FirmaGuid { get; set; }
        public int PlatformId { get; set; }
        public int ApiId { get; set; }
        public int KoleksiyonId { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public string Search { get; set; }
        public B2CProductFilterModel Filter { get; set; }
        /// <summary>
        /// Nullable, so null means the request carries no Sirala value.
        /// </summary>
        public Sirala? Order { get; set; }
        public string HandleUrl { get; set; }

        /// <summary>
        /// The initializer sets 0, which is also the default for an int.
        /// </summary>
        public int QuantityStatus { get; set; } = 0;
        public int BosGetir { get; set; }
        public bool newCache { get; set; }
        public bool ResimNotNull { get; set; }
        public long? companyId { get; set; }
    }

}
