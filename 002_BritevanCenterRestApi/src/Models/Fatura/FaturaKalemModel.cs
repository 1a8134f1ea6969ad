/*
 * Holds one FaturaKalem entry as a plain data object with no logic of its own: every member is an
 * auto-property, and its only rules are DataAnnotations attributes, which take effect only when a
 * validator runs over the object. FaturaModel and FaturaListModel list these objects under
 * FaturaKalem. Each entry can in turn hold its own KalemSeri and KarmaKoli lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Fatura
{
    public class FaturaKalemModel
    {
        [Required(ErrorMessage = "Id boş geçilemez...")]
        public int Id { get; set; }

        /// <summary>
        /// StringLength counts string.Length and lets null through, so Required is the only check
        /// that rejects a missing StokKodu. Required also rejects empty and whitespace-only text. A
        /// 35-character code passes and a 36-character one fails.
        /// </summary>
        [Required(ErrorMessage = "StokKodu boş geçilemez...")]
        [StringLength(35, ErrorMessage = "StokKodu max. 35 karakter olmalıdır.")]
        public string StokKodu { get; set; }

        [StringLength(15, ErrorMessage = "FisNo max. 15 karakter olmalıdır.")]
        public string FisNo { get; set; }

        public decimal Miktar { get; set; }

        /// <summary>
        /// With both MinimumLength and the maximum set to 1, a non-null GCKod must be exactly one
        /// character. "G" passes, while "" and "GC" fail. Null still passes, because StringLength
        /// skips null.
        /// </summary>
        [StringLength(1, MinimumLength = 1, ErrorMessage = "GCKod 1 karakter olmalıdır.")]
        public string GCKod { get; set; }

        public decimal TeslimMiktar { get; set; }
        public string Tip { get; set; }
        public string BelgeTipi { get; set; }
        /// <summary>
        /// Tarih and SiparisTarihi are non-nullable, so if they are never set they hold
        /// DateTime.MinValue. The nullable dates further down stay null instead.
        /// </summary>
        public DateTime Tarih { get; set; }
        public decimal NetFiyat { get; set; }
        public decimal BrutFiyat { get; set; }
        public decimal Kdv { get; set; }
        public short DepoKodu { get; set; }

        [StringLength(500, ErrorMessage = "Aciklama max. 500 karakter olmalıdır.")]
        public string Aciklama { get; set; }

        public decimal Iskonto1 { get; set; }
        public decimal Iskonto2 { get; set; }
        public decimal Iskonto3 { get; set; }
        public decimal Iskonto4 { get; set; }
        public decimal Iskonto5 { get; set; }
        public decimal Iskonto6 { get; set; }
        public decimal MalFazlasi { get; set; }
        public int DovizTipi { get; set; }
        public decimal DovizFiyat { get; set; }
        public decimal DovizKur { get; set; }

        [StringLength(15, ErrorMessage = "CariKod max. 15 karakter olmalıdır.")]
        public string CariKod { get; set; }

        [StringLength(8, ErrorMessage = "PlasiyerKodu max. 8 karakter olmalıdır.")]
        public string PlasiyerKodu { get; set; }

        [StringLength(15, ErrorMessage = "ProjeKodu max. 15 karakter olmalıdır.")]
        public string ProjeKodu { get; set; }

        /// <summary>
        /// Only EkALan carries the 100-character limit. EkAlan near the end differs from it only in
        /// letter case, is a separate property, and has no length rule.
        /// </summary>
        [StringLength(100, ErrorMessage = "EkALan max. 100 karakter olmalıdır.")]
        public string EkALan { get; set; }
        /// <summary>
        /// OlcuBirim is a byte, so it holds 0 to 255. OlcuBirimString near the end is a separate
        /// string, and nothing in this class ties the two together.
        /// </summary>
        public byte OlcuBirim { get; set; }
        public string FaturaTip { get; set; }
        public int GidenDepo { get; set; }

        [StringLength(15, ErrorMessage = "IrsaliyeNo max. 15 karakter olmalıdır.")]
        public string IrsaliyeNo { get; set; }
        
        public DateTime? IrsaliyeTarihi { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public bool Aktarildi { get; set; }
        public int? ErpId { get; set; }
        public bool Onay { get; set; }
        public bool Red { get; set; }

        [StringLength(100, ErrorMessage = "EkAlan2 max. 100 karakter olmalıdır.")]
        public string EkAlan2 { get; set; }

        [StringLength(20, ErrorMessage = "KampanyaKodu max. 20 karakter olmalıdır.")]
        public string KampanyaKodu { get; set; }

        [StringLength(500, ErrorMessage = "VergiMuafiyet max. 500 karakter olmalıdır.")]
        public string VergiMuafiyet { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public int? SiparisHareketId { get; set; }

        [StringLength(20, ErrorMessage = "FiyatKodu max. 20 karakter olmalıdır.")]
        public string FiyatKodu { get; set; }
        public DateTime? TeslimTarihi { get; set; }
        public int? KoliStokId { get; set; }
        public int Puan { get; set; }
        public decimal Maliyet { get; set; }
        public decimal Birim2 { get; set; }
        public decimal Birim3 { get; set; }
        /// <summary>
        /// Both lists stay null unless a caller or deserializer assigns them. Code that walks them
        /// must handle null as well as empty lists.
        /// </summary>
        public List<FaturaKalemSeriModel> KalemSeri { get; set; }
        public List<FaturaKalemKarmaKoliModel> KarmaKoli { get; set; }
        public long? BiletSlotId { get; set; }
        public DateTime? BiletRezervasyonTarihi { get; set; }
        public string Grup { get; set; }
        public string Grup1 { get; set; }
        public string Grup2 { get; set; }
        public string Grup3 { get; set; }
        public string Grup4 { get; set; }
        public string Grup5 { get; set; }
        public int VadeGunu { get; set; }
        public string TevkifatKodu { get; set; }
        public decimal TevkifatOrani { get; set; }
        public decimal TevkifatTutari { get; set; }
        public string SiparisFisNo { get; set; }

        public DateTime SiparisTarihi { get; set; }

        public string StokAdi { get; set; }

        public string EkAlan { get; set; }

        public string OlcuBirimString { get; set; }
    }
}
