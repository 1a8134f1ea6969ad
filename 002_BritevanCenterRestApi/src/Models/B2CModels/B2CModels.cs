/*
 * Defines plain location and order records with no behaviour. The location records link by integer
 * ids: IlceModel.SehirId matches a SehirModel.Id, SemtModel.IlceId matches an IlceModel.Id, and
 * MahalleKoy.SemtId matches a SemtModel.Id. SiparisDetay joins one order to a SiparisEkDto, a list
 * of line DTOs and two address DTOs. None of these references is given a starting value, so each
 * stays null until assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModels
{
    public class IlceModel
    {
        public int Id { get; set; }
        public int SehirId { get; set; }
        public string Ilce { get; set; }
    }
    public class MahalleKoy
    {
        public int Id { get; set; }
        public int SemtId { get; set; }
        /// <summary>
        /// PostaKodu is an int, so any leading zero in source text is lost: 01000 reads back as
        /// 1000.
        /// </summary>
        public int PostaKodu { get; set; }
        public string Mahalle { get; set; }
    }
    public class SehirModel
    {
        public int Id { get; set; }
        public string UlkeKodu { get; set; }
        public string Sehir { get; set; }
        /// <summary>
        /// PlakaNo and TelefonKodu are strings, so leading zeros survive, unlike PostaKodu.
        /// </summary>
        public string PlakaNo { get; set; }
        public string TelefonKodu { get; set; }
    }
    public class SemtModel
    {
        public int Id { get; set; }
        public int IlceId { get; set; }
        public string Semt { get; set; }
    }
    public class SiparisDetay
    {
        public long Id { get; set; }
        public DateTime SiparisTarihi { get; set; }
        public string SiparisNo { get; set; }
        public string MusteriIsim { get; set; }
        public string MusteriEmail { get; set; }
        public string VergiNumarasi { get; set; }
        public string TcKimlikNo { get; set; }
        public decimal ToplamIskonto { get; set; }
        public decimal Toplam { get; set; }
        public string ParaBirimi { get; set; }
        /// <summary>
        /// TeslimTarihi is nullable, while SiparisTarihi always holds a DateTime. Durum is a plain
        /// int, with no range checked here.
        /// </summary>
        public DateTime? TeslimTarihi { get; set; }
        public bool TicariFatura { get; set; }
        public int Durum { get; set; }
        public string OdemeTipi { get; set; }
        public SiparisEkDto SiparisEk { get; set; }
        public List<SiparisKalemleriDto> SiparisKalems { get; set; }
        public SiparisFaturaAdresDto FaturaAdresi { get; set; }
        public SiparisTeslimatAdresDto TeslimatAdresi { get; set; }
    }

    public class SiparisEkDto
    {
        public long SiparisId { get; set; }
        public int Platform { get; set; }
        public int PlatformApiId { get; set; }
        public string PlatformSiparisNo { get; set; }
        public string PlatformDurum { get; set; }
        public string KargoTakipKodu { get; set; }
        public string KargoTakipLinki { get; set; }
        public string KargoGonderiKodu { get; set; }
        public string KargoAdi { get; set; }
        public string FaturaLinki { get; set; }
        public bool Hediye { get; set; }
        public string Aciklama { get; set; }
        public int? KargoApiId { get; set; }
        public string KargoStatus { get; set; }
        public bool Faturalandi { get; set; }
        public string FaturaNo { get; set; }
        public string FaturaAciklama { get; set; }
        /// <summary>
        /// The four cargo decimals and Komisyon are non-nullable, so a missing value reads as 0.
        /// KargoApiId and OdemeTarihi are the only nullable members.
        /// </summary>
        public decimal KargoUcreti { get; set; }
        public bool Aktarildi { get; set; }
        public string ErpBelgeNo { get; set; }
        public string ErpHataMesaj { get; set; }
        public string PaymentInfo { get; set; }
        public string CouponCodes { get; set; }
        public string CariKodu { get; set; }
        public decimal Komisyon { get; set; }
        public string KargoOdemeTipi { get; set; }
        public decimal KargoUcretiSatici { get; set; }
        public decimal KargoUcretiSaticiIndirim { get; set; }
        public decimal KargoUcretiAliciIndirim { get; set; }
        public DateTime? OdemeTarihi { get; set; }
    }
}
