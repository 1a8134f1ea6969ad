/*
 * Defines the B2CKuponResponse record, a status, description and data wrapper used for posts, and
 * three small types that the record holds in lists. Two of those types are Id, Deger and Title
 * entries. The third links a Kupon to a company.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CKuponResponse
    {
        public long Id { get; set; }
        public Guid FirmaGuid { get; set; }
        public int PlatformId { get; set; }
        public int ApiId { get; set; }
        public string KuponKodu { get; set; }
        public string Baslik { get; set; }
        /// <summary>
        /// Byte fields like this one, and the other byte fields below, hold values from 0 to 255
        /// only.
        /// </summary>
        public byte Tipi { get; set; }
        public decimal IndirimDegeri { get; set; }
        public byte GecerlilikTipi { get; set; }
        public byte MinimumGereksinim { get; set; }
        public decimal MinimumGereksinimDegeri { get; set; }
        public byte KullanimLimiti { get; set; }
        public decimal KullanimLimitDegeri { get; set; }
        public byte MusteriUygunlugu { get; set; }
        public DateTime BaslangicTarihi { get; set; }
        /// <summary>
        /// Nullable, unlike BaslangicTarihi, so a record may leave it empty.
        /// </summary>
        public DateTime? BitisTarihi { get; set; }
        public bool Aktif { get; set; }
        public bool OtoKullan { get; set; }
        public int overall_count { get; set; }
        /// <summary>
        /// All three lists are null until assigned, and a null list serializes differently from an
        /// empty one.
        /// </summary>
        public List<B2CKuponGecerlilikTipi> KuponGecerlilikTipi { get; set; }
        public List<B2CKuponMusteriUygunluk> KuponMusteriUygunluk { get; set; }
        public List<B2CKuponCompany> KuponCompany { get; set; }
        public int KullanimAdedi { get; set; }
    }

    public class B2CPostKuponResponse
    {
        public bool status { get; set; }
        public string description { get; set; }
        public object data { get; set; }
    }

    public class B2CKuponGecerlilikTipi
    {
        public long Id { get; set; }
        public string Deger { get; set; }
        public string Title { get; set; }
    }

    public class B2CKuponMusteriUygunluk
    {
        public long Id { get; set; }
        public string Deger { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// Each instance pairs one KuponId with one CompanyId. A Kupon linked to three companies
    /// therefore takes three entries in KuponCompany.
    /// </summary>
    public class B2CKuponCompany
    {
        public long Id { get; set; }
        public long KuponId { get; set; }
        public long CompanyId { get; set; }
    }
}
