/*
 * Link row pairing a CollectionId with a CompanyId. The constructor does nothing, and the
 * Collections navigation is named CollectionGu rather than after its key.
 */
using Britevan.Center.RestApi.Models.B2CModels;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2BCollectionCompany
    {
        public B2BCollectionCompany()
        {

        }

        public long Id { get; set; }
        public long CollectionId { get; set; }

        public long CompanyId { get; set; }



        public virtual Collections CollectionGu { get; set; }
    }
}
