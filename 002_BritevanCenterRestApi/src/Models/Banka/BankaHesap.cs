/*
 * Defines BankaHesapHareket and SanalPosAyarlariDTO. BankaHesapHareket is one movement row with
 * dates, a one-character BorcAlacak flag, amounts, audit fields and a nested hesapModel.
 * SanalPosAyarlariDTO is a set of string settings tied to a HesapKodu, with a Test flag.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.Banka
{
    public class BankaHesapHareket
    {
        public int Id { get; set; }
        public int? ReferansNo { get; set; }
        public string HesapKodu { get; set; }
        public DateTime Tarih { get; set; }
        public DateTime VadeTarihi { get; set; }
        /// <summary>
        /// A single char, so its default is '\0' when unset.
        /// </summary>
        public char BorcAlacak { get; set; }
        public string ProjeKodu { get; set; }
        public string PlasiyerKodu { get; set; }
        public decimal Tutar { get; set; }
        public string DovizTipi { get; set; }
        public decimal DovizTutar { get; set; }
        public string Aciklama { get; set; }
        public string BelgeNo { get; set; }
        public int HareketTipi { get; set; }
        public int HareketTuru { get; set; }
        public string KarsiHesapKodu { get; set; }
        public decimal IslemMasrafi { get; set; }
        /// <summary>
        /// Nullable, so either audit date may be absent, while Tarih and VadeTarihi always hold a
        /// value.
        /// </summary>
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public decimal Bakiye { get; set; }
        public int Donem { get; set; }
        public Guid? MuhasebeEntegreKey { get; set; }
        public decimal Borc { get; set; }
        public decimal Alacak { get; set; }
        public string Sube { get; set; }
        /// <summary>
        /// Null until assigned, because this row does not create it.
        /// </summary>
        public BankaHesapModel hesapModel { get; set; }
    }


    public class SanalPosAyarlariDTO
    {
        public string HesapKodu { get; set; }
        public string TerminalId { get; set; }
        public string SecretKey { get; set; }
        public string MerchantId { get; set; }
        public string Sifre { get; set; }
        public string Bolum { get; set; } 
        public bool Test { get; set; } 
        /// <summary>
        /// Held as a single string, so the code that reads it decides its format.
        /// </summary>
        public string TaksitOranlari { get; set; }  
    }
}
