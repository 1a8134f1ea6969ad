/*
 * Stock item record with its validation rules: StokKodu is required, text fields have maximum
 * lengths, the four Pay and Payda values must lie in a range, and several fields start with
 * defaults. StringLength only caps length and accepts null, so each capped field is optional
 * unless it is also Required. Defaults come from property initializers, so a JSON body that omits
 * a field keeps the default instead of the type's zero value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class StokModel
    {
        /// <summary>
        /// PluNo is marked as the key; as an int it binds as 0 when omitted.
        /// </summary>
        [Key]
        public int PluNo { get; set; }

        /// <summary>
        /// A null, empty or whitespace-only StokKodu fails Required, and a 36-character one fails
        /// StringLength.
        /// </summary>
        [Required(ErrorMessage = "Stok Kodu boş geçilemez...")]
        [StringLength(35, ErrorMessage = "Stok kodu max. 35 karakter olmalıdır.")]
        public string StokKodu { get; set; }

        [StringLength(100, ErrorMessage = "Stok Adı max. 100 karakter olmalıdır.")]
        public string StokAdi { get; set; }

        [StringLength(8, ErrorMessage = "Grup Kodu max. 8 karakter olmalıdır.")]
        public string GrupKodu { get; set; }

        [StringLength(8, ErrorMessage = "Kod1 max. 8 karakter olmalıdır.")]
        public string Kod1 { get; set; }

        [StringLength(8, ErrorMessage = "Kod2 max. 8 karakter olmalıdır.")]
        public string Kod2 { get; set; }

        [StringLength(8, ErrorMessage = "Kod3 max. 8 karakter olmalıdır.")]
        public string Kod3 { get; set; }

        [StringLength(8, ErrorMessage = "Kod4 max. 8 karakter olmalıdır.")]
        public string Kod4 { get; set; }

        [StringLength(8, ErrorMessage = "Kod5 max. 8 karakter olmalıdır.")]
        public string Kod5 { get; set; }

        /// <summary>
        /// Each OlcuBirim field allows at most 2 characters, so any 3-character value fails.
        /// </summary>
        [StringLength(2, ErrorMessage = "OlcuBirim1 max. 2 karakter olmalıdır.")]
        public string OlcuBirim1 { get; set; }

        [StringLength(2, ErrorMessage = "OlcuBirim2 max. 2 karakter olmalıdır.")]
        public string OlcuBirim2 { get; set; }

        [StringLength(2, ErrorMessage = "OlcuBirim3 max. 2 karakter olmalıdır.")]
        public string OlcuBirim3 { get; set; }

        /// <summary>
        /// A Range with an int lower bound and a long upper bound resolves to the double overload,
        /// so the decimal is compared as a double. The default of 1 passes; 0 and 0.5 fail, 2.5
        /// passes, and anything above 999999999999999999 fails.
        /// </summary>
        [Range(1, 999999999999999999, ErrorMessage = "Pay1 1 ile 999999999999999999 arasında olmalıdır.")]
        public decimal Pay1 { get; set; } = 1;

        /// <summary>
        /// Payda1 follows the same range, so a validated value is never zero or negative.
        /// </summary>
        [Range(1, 999999999999999999, ErrorMessage = "Payda1 1 ile 999999999999999999 arasında olmalıdır.")]
        public decimal Payda1 { get; set; } = 1;

        [Range(1, 999999999999999999, ErrorMessage = "Pay2 1 ile 999999999999999999 arasında olmalıdır.")]
        public decimal Pay2 { get; set; } = 1;

        [Range(1, 999999999999999999, ErrorMessage = "Payda2 1 ile 999999999999999999 arasında olmalıdır.")]
        public decimal Payda2 { get; set; } = 1;

        /// <summary>
        /// No range applies to the stock limits, prices or KDV rates below, so negative values bind
        /// and validate.
        /// </summary>
        public decimal AzemiStok { get; set; }

        public decimal AsgariStok { get; set; }

        public decimal SatisFiyat1 { get; set; }

        public decimal SatisFiyat2 { get; set; }

        public decimal SatisFiyat3 { get; set; }

        public decimal SatisFiyat4 { get; set; }

        /// <summary>
        /// SatisDovizTipi and AlisDovizTipi are bytes, so JSON values outside 0 to 255 fail during
        /// deserialization rather than validation.
        /// </summary>
        public byte SatisDovizTipi { get; set; }

        public decimal SatisDovizFiyat { get; set; }

        public byte AlisDovizTipi { get; set; }

        public decimal AlisDovizFiyat { get; set; }

        public decimal SatisKdvOran { get; set; }

        public decimal AlisKdvOran { get; set; }

        /// <summary>
        /// DepoKodu is a nullable short, so an omitted value stays null and numbers outside -32768
        /// to 32767 fail to bind.
        /// </summary>
        public short? DepoKodu { get; set; }

        public string Barkod1 { get; set; }

        public string Barkod2 { get; set; }

        public string Barkod3 { get; set; }

        public decimal AlisFiyat1 { get; set; }

        public decimal AlisFiyat2 { get; set; }

        public decimal AlisFiyat3 { get; set; }

        public decimal AlisFiyat4 { get; set; }

        public bool Tartili { get; set; }

        /// <summary>
        /// KayitTarihi and DuzeltmeTarihi are nullable, so an omitted date stays null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? KayitTarihi { get; set; }

        public string KayitYapan { get; set; }

        public DateTime? DuzeltmeTarihi { get; set; }

        public string DuzeltmeYapan { get; set; }

        public bool Aktarildi { get; set; }

        public bool YazarkasaAktarildi { get; set; }

        public int? Sira { get; set; }

        public bool BiletMi { get; set; }

        /// <summary>
        /// RiskAdedi and RiskSuresi are ints with no limits.
        /// </summary>
        public int RiskAdedi { get; set; }

        public int RiskSuresi { get; set; }

        public decimal EksiBakiyeKisit { get; set; }

        [StringLength(35, ErrorMessage = "Uretici kodu max. 35 karakter olmalıdır.")]
        public string UreticiKodu { get; set; }

        /// <summary>
        /// The four seri fields and BiletTipi hold one character each and start as "H" or "N"; a
        /// longer string such as "HH" fails StringLength.
        /// </summary>
        [StringLength(1, ErrorMessage = "GirisSeri max. 1 karakter olmalıdır.")]
        public string GirisSeri { get; set; } = "H";

        [StringLength(1, ErrorMessage = "CikisSeri max. 1 karakter olmalıdır.")]
        public string CikisSeri { get; set; } = "H";

        [StringLength(1, ErrorMessage = "SeriBakiye max. 1 karakter olmalıdır.")]
        public string SeriBakiye { get; set; } = "H";

        [StringLength(1, ErrorMessage = "SeriMiktar max. 1 karakter olmalıdır.")]
        public string SeriMiktar { get; set; } = "H";

        [StringLength(1, ErrorMessage = "BiletTipi max. 1 karakter olmalıdır.")]
        public string BiletTipi { get; set; } = "N";

        /// <summary>
        /// BiletGecisCarpan starts at 1 instead of 0.
        /// </summary>
        public int BiletGecisCarpan { get; set; } = 1;

        public int YazarkasaDepartman { get; set; }

        public decimal ToptanSatisKdvOrani { get; set; }

        public decimal ToptanAlisKdvOrani { get; set; }

        public bool KarmaKoli { get; set; }

        public int Puan { get; set; }

        /// <summary>
        /// Each of the nine KullaniciTanimliAlfaSaha fields allows up to 250 characters.
        /// </summary>
        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha1 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha1 { get; set; }

        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha2 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha2 { get; set; }

        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha3 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha3 { get; set; }

        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha4 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha4 { get; set; }

        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha5 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha5 { get; set; }

        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha6 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha6 { get; set; }

        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha7 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha7 { get; set; }

        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha8 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha8 { get; set; }

        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha9 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha9 { get; set; }

        /// <summary>
        /// The numeric counterparts are doubles with no limits, unlike the decimal amounts above.
        /// </summary>
        public double KullaniciTanimliNumericSaha1 { get; set; }

        public double KullaniciTanimliNumericSaha2 { get; set; }

        public double KullaniciTanimliNumericSaha3 { get; set; }

        public double KullaniciTanimliNumericSaha4 { get; set; }

        public double KullaniciTanimliNumericSaha5 { get; set; }

        public double KullaniciTanimliNumericSaha6 { get; set; }

        public double KullaniciTanimliNumericSaha7 { get; set; }

        public double KullaniciTanimliNumericSaha8 { get; set; }

        public double KullaniciTanimliNumericSaha9 { get; set; }

        /// <summary>
        /// GTIP allows up to 50 characters and Mensei up to 5.
        /// </summary>
        [StringLength(50, ErrorMessage = "GTIP max. 50 karakter olmalıdır.")]
        public string GTIP { get; set; }

        [StringLength(5, ErrorMessage = "Mensei max. 5 karakter olmalıdır.")]
        public string Mensei { get; set; }

        public int VadeGunu { get; set; }

        public decimal Bakiye { get; set; }

        /// <summary>
        /// Tipi starts as "S" and, like the seri flags, holds at most one character.
        /// </summary>
        [StringLength(1, ErrorMessage = "Tipi max. 1 karakter olmalıdır.")]
        public string Tipi { get; set; } = "S";

        /// <summary>
        /// SirketKodu and SubeKodu start at -1, so a body that omits them carries -1, not 0.
        /// </summary>
        public int SirketKodu { get; set; } = -1;

        public int SubeKodu { get; set; } = -1;

        /// <summary>
        /// Aktif starts as true, and only an explicit false turns it off.
        /// </summary>
        public bool Aktif { get; set; } = true;
    }
}
