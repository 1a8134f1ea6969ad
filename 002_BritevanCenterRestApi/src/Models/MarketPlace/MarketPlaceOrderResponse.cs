/*
 * Order summary with a long Id, SiparisNo, decimal amounts, PlatformDurum text and three dates.
 */
using System;

namespace Britevan.Center.RestApi.Models.MarketPlace
{
    public class MarketPlaceOrderResponse
    {
        public long Id { get; set; }

        public string SiparisNo { get; set; }

        /// <summary>
        /// SiparisTarihi is not nullable, so an unset value is DateTime.MinValue, while
        /// TeslimTarihi and OdemeTarihi stay null when unknown.
        /// </summary>
        public DateTime SiparisTarihi { get; set; }

        public DateTime? TeslimTarihi { get; set; }

        public decimal Toplam { get; set; }

        public decimal Komisyon { get; set; }

        public decimal KargoUcretiSatici { get; set; }

        public decimal KuponIndirimi { get; set; }

        public decimal NetTutar { get; set; }

        public string PlatformDurum { get; set; }

        public DateTime? OdemeTarihi { get; set; }
    }
}
