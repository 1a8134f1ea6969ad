/*
 * Flat property bag keyed by a long Id, with no logic, so every field holds exactly what the
 * caller assigns.
 */
using System;

namespace Britevan.Center.RestApi.Models.B2CModels
{
    public class SiparisModel
    {
        public long Id { get; set; }
        /// <summary>
        /// A raw byte array, so comparing two instances with == compares references, not contents;
        /// use a sequence comparison to match values.
        /// </summary>
        public byte[] SatisKanali { get; set; }
        public string Magaza { get; set; }
        public string SiparisNo { get; set; }
        public string PlatformSiparisNo { get; set; }
        /// <summary>
        /// Non-nullable, so a record built without it carries DateTime.MinValue, whereas
        /// TeslimTarihi stays null until set.
        /// </summary>
        public DateTime SiparisTarihi { get; set; }
        public string MusteriIsim { get; set; }
        public string MusteriEmail { get; set; }
        public decimal Tutar { get; set; }
        public string OdemeTipi { get; set; }
        public DateTime? TeslimTarihi { get; set; }
        public string PlatformDurum { get; set; }
        public int Durum { get; set; }
        /// <summary>
        /// Faturalandi and FaturaNo, like Aktarildi and ErpBelgeNo, are independent fields; nothing
        /// here forces the number to be present when the flag is true.
        /// </summary>
        public bool Faturalandi { get; set; }
        public string FaturaNo { get; set; }
        public string KargoAdi { get; set; }
        public string KargoTakipKodu { get; set; }
        public string KargoTakipLinki { get; set; }
        public string KargoStatus { get; set; }
        public bool Aktarildi { get; set; }
        public string ErpBelgeNo { get; set; }
        public string ErpHataMesaj { get; set; }
        public string CouponCodes { get; set; }
        public int? KargoApiId { get; set; }
        public string KargoGonderiKodu { get; set; }
        public string Aciklama { get; set; }
    }

}
