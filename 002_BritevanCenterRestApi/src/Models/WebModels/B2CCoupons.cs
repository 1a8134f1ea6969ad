/*
 * Coupon header with byte codes, amounts, dates and flags that owns four child sets:
 * B2CCouponCustomers, B2CCouponValidity, B2CCouponUsage and B2CCouponCompanies. Each child points
 * back through KuponId and a Kupon navigation.
 */
using System;
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CCoupons
    {
        /// <summary>
        /// Starts all four sets empty. None of the four child classes overrides Equals, so each set
        /// de-duplicates by reference: adding one B2CCouponUsage instance twice keeps one, while
        /// two separate instances with equal Ids keep both.
        /// </summary>
        public B2CCoupons()
        {
            KuponMusteriUygunluk = new HashSet<B2CCouponCustomers>();
            KuponGecerlilikTipi = new HashSet<B2CCouponValidity>();
            KuponKullanim = new HashSet<B2CCouponUsage>();
            KuponCompany = new HashSet<B2CCouponCompanies>();
        }
        public long Id { get; set; }
        public Guid FirmaGuid { get; set; }
        public int PlatformId { get; set; }
        public int ApiId { get; set; }
        public string KuponKodu { get; set; }
        public string Baslik { get; set; }
        /// <summary>
        /// Tipi, GecerlilikTipi, MinimumGereksinim, KullanimLimiti and MusteriUygunlugu are byte
        /// codes limited to 0 through 255; this class gives them no meaning.
        /// </summary>
        public byte Tipi { get; set; }
        public decimal IndirimDegeri { get; set; }
        public byte GecerlilikTipi { get; set; }
        public byte MinimumGereksinim { get; set; }
        public byte KullanimLimiti { get; set; }
        public decimal KullanimLimitDegeri { get; set; }
        public byte MusteriUygunlugu { get; set; }
        /// <summary>
        /// BaslangicTarihi reads DateTime.MinValue if never set, while BitisTarihi is nullable, so
        /// null stores an open end.
        /// </summary>
        public DateTime BaslangicTarihi { get; set; }
        public DateTime? BitisTarihi { get; set; }
        public bool Aktif { get; set; }
        public decimal MinimumGereksinimDegeri { get; set; }
        public bool OtoKullan { get; set; }

        public virtual ICollection<B2CCouponCustomers> KuponMusteriUygunluk { get; set; }
        public virtual ICollection<B2CCouponValidity> KuponGecerlilikTipi { get; set; }
        public virtual ICollection<B2CCouponUsage> KuponKullanim { get; set; }
        public virtual ICollection<B2CCouponCompanies> KuponCompany { get; set; }
    }
}
