/*
 * Link row pairing a BannerId with a CompanyId, plus a virtual Banners navigation property; it has
 * no logic.
 */
using Britevan.Center.RestApi.Models.B2CModels;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2BBannersCompany
    {
        public long Id { get; set; }

        public long BannerId { get; set; }

        public long CompanyId { get; set; }

        public virtual Banners Banners { get; set; }
    }
}
