/*
 * Row linking KuponId to an OrderGuid and a ContactId, with navigations to B2CCoupons and Orders;
 * ContactId is a long here but a nullable int in B2CCarts.
 */
using System;
using Britevan.Center.RestApi.Models.B2CModels;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CCouponUsage
    {
        public long Id { get; set; }
        public Guid OrderGuid { get; set; }
        public long ContactId { get; set; }
        public long KuponId { get; set; }
        public virtual B2CCoupons Kupon { get; set; }
        public virtual Orders Order { get; set; }
    }
}
