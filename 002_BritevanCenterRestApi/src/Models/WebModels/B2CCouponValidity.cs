/*
 * Same shape as B2CCouponCustomers: one free-text Deger attached to a coupon by KuponId.
 */
namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CCouponValidity
    {
        public long Id { get; set; }
        public long KuponId { get; set; }
        public string Deger { get; set; }
        public virtual B2CCoupons Kupon { get; set; }
    }
}
