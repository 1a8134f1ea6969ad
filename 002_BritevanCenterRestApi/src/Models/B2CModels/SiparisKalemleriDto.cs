/*
 * Property bag for one record with no logic, tied to its parent by SiparisId. Tutar, Iskonto, Kdv,
 * Komisyon and KuponIndirimi are stored independently, so nothing here keeps Tutar equal to Miktar
 * times Fiyat.
 */
using System;

namespace Britevan.Center.RestApi.Models.B2CModels
{
    public class SiparisKalemleriDto
    {
        public long Id { get; set; }
        public long SiparisId { get; set; }
        public string ResimLink { get; set; }
        public string UrunKodu { get; set; }
        public string StokKodu { get; set; }
        public string Barkod { get; set; }
        public string UrunAdi { get; set; }
        public int Miktar { get; set; }
        public decimal Fiyat { get; set; }
        public decimal Tutar { get; set; }
        public decimal Iskonto { get; set; }
        public string ParaBirimi { get; set; }
        public decimal Kdv { get; set; }
        public int Durum { get; set; }
        public string PlatformSatirId { get; set; }
        /// <summary>
        /// IptalTarihi and IptalMiktar are nullable, so an unset value reads null rather than a
        /// default date or 0, unlike the non-nullable amounts above, which read 0 when unset.
        /// </summary>
        public DateTime? IptalTarihi { get; set; }
        public string IptalEden { get; set; }
        public string IptalSebebi { get; set; }
        public int? IptalMiktar { get; set; }
        public string PlatformStatus { get; set; }
        public string PaketNo { get; set; }
        public decimal Komisyon { get; set; }
        public string IlanLinki { get; set; }
        public decimal KuponIndirimi { get; set; }
    }
}
