/*
 * Pairs a nullable OdemeTarihi with a decimal TahminiTutar that defaults to 0.
 */
using System;

namespace Britevan.Center.RestApi.Models.MarketPlace
{
    public class MerchantPaymentResponse
    {
        public DateTime? OdemeTarihi { get; set; }

        public decimal TahminiTutar { get; set; }
    }
}
