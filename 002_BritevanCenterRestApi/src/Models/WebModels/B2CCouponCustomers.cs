/*
 * Row attaching one free-text Deger to a B2CCoupons record through KuponId; callers decide how
 * Deger is read.
 */
namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CCouponCustomers
    {
        public long Id { get; set; }
        public long KuponId { get; set; }
        public string Deger { get; set; }
        public virtual B2CCoupons Kupon { get; set; }
    }
}
