/*
 * Link row attaching a CompanyId to one B2CCoupons record through KuponId and the Kupon
 * navigation.
 */
namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CCouponCompanies
    {
        public long Id { get; set; }
        public long KuponId { get; set; }
        public long CompanyId { get; set; }
        public virtual B2CCoupons Kupon { get; set; }
    }
}
