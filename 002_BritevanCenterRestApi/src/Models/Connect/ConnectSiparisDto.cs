/*
 * Describes an order and its platform data. ConnectSiparisDto holds the header, one
 * ConnectSiparisEkDto with platform, cargo, invoice and transfer details, a list of
 * ConnectSiparisKalemleriDto lines, and separate invoice and delivery address objects. The header
 * Id, ConnectSiparisEkDto.SiparisId and each line's SiparisId are all long, so they can hold the
 * same order key. Durum and Platform are plain ints rather than ConnectEnums types.
 */
using System;

namespace Britevan.Center.RestApi.Models.Connect
{
    public class ConnectSiparisDto
    {
        public long Id { get; set; }
        public DateTime SiparisTarihi { get; set; }
        public string SiparisNo { get; set; }
        public string MusteriIsim { get; set; }
        public string MusteriEmail { get; set; }
        public string VergiNumarasi { get; set; }
        public string TcKimlikNo { get; set; }
        public decimal ToplamIskonto { get; set; }
        /// <summary>
        /// The initializer equals the decimal default, so Toplam starts at 0 either way, while
        /// SiparisEk, SiparisKalems and both address objects have no initializer and start null.
        /// </summary>
        public decimal Toplam { get; set; } = 0;
        public string ParaBirimi { get; set; }
        /// <summary>
        /// Unlike SiparisTarihi, this is nullable, so an unset value stays null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? TeslimTarihi { get; set; }
        public bool TicariFatura { get; set; }
        public int Durum { get; set; }
        public string OdemeTipi { get; set; }
        public ConnectSiparisEkDto SiparisEk { get; set; }
        /// <summary>
        /// The List type is written fully qualified because the file imports only System.
        /// </summary>
        public System.Collections.Generic.List<ConnectSiparisKalemleriDto> SiparisKalems { get; set; }
        public ConnectSiparisFaturaAdresDto FaturaAdresi { get; set; }
        public ConnectSiparisTeslimatAdresDto TeslimatAdresi { get; set; }
    }

    public class ConnectSiparisEkDto
    {
        /// <summary>
        /// A long, matching ConnectSiparisDto.Id, which is the key of the parent order.
        /// </summary>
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
        /// <summary>
        /// Nullable, so an unset value stays null instead of becoming 0.
        /// </summary>
        public int? KargoApiId { get; set; }
        public string KargoStatus { get; set; }
        public bool Faturalandi { get; set; }
        public string FaturaNo { get; set; }
        public string FaturaAciklama { get; set; }
        /// <summary>
        /// A non-nullable decimal, so it reads 0 when never set.
        /// </summary>
        public decimal KargoUcreti { get; set; }
        public bool Aktarildi { get; set; }
        public string ErpBelgeNo { get; set; }
        public string ErpHataMesaj { get; set; }
        public string PaymentInfo { get; set; } // n11 dukkan kodu,  diğer pazaryerleri payment id, amazon mechantid, hepsiburadada allData içinde
        public string CouponCodes { get; set; }
    }

    public class ConnectSiparisKalemleriDto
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
        /// <summary>
        /// The initializer equals the decimal default, and Tutar is stored beside Fiyat and Miktar
        /// with nothing here computing it from them.
        /// </summary>
        public decimal Iskonto { get; set; } = 0;
        public string ParaBirimi { get; set; }
        public decimal Kdv { get; set; }
        public int Durum { get; set; }
        public string PlatformSatirId { get; set; }
        /// <summary>
        /// The four cancellation fields are nullable or reference types, so a line can leave all of
        /// them null.
        /// </summary>
        public DateTime? IptalTarihi { get; set; }
        public string IptalEden { get; set; }
        public string IptalSebebi { get; set; }
        public int? IptalMiktar { get; set; }

        public string PlatformStatus { get; set; }
        public string PaketNo { get; set; }
    }
}
