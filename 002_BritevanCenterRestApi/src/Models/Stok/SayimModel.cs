/*
 * Holds one count record with a [Key] SayimId, the validated StokKodu, Miktar, Tarih and text
 * fields, and optional values that stay null until set. These optional values include DepoKodu,
 * ErpSayimId and the KayitTarihi and DuzeltmeTarihi dates.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class SayimModel
    {
        [Key]
        public int SayimId { get; set; }

        [Required(ErrorMessage = "Stok Kodu boş geçilemez...")]
        [StringLength(35, ErrorMessage = "Stok kodu max. 35 karakter olmalıdır.")]
        public string StokKodu { get; set; }
        public Int16? DepoKodu { get; set; }

        /// <summary>
        /// Miktar and Tarih are non-nullable, so Required passes when they are omitted: Miktar
        /// binds as 0 and Tarih as DateTime.MinValue.
        /// </summary>
        [Required(ErrorMessage = "Miktar boş geçilemez...")]
        public decimal Miktar { get; set; }

        [StringLength(35, ErrorMessage = "Açıklama max. 35 karakter olmalıdır.")]
        public string Aciklama { get; set; }

        [Required(ErrorMessage = "Tarih boş geçilemez...")]
        public DateTime Tarih { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public bool Aktarildi { get; set; }
        /// <summary>
        /// ErpSayimId stays null until set, while SirketKodu and SubeKodu default to 0.
        /// </summary>
        public int? ErpSayimId { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public string HucreKodu { get; set; }
        public decimal MaliyetFiyat { get; set; }

        /// <summary>
        /// SayimKodu and SayimAciklama have length limits only, and a null value passes
        /// StringLength.
        /// </summary>
        [StringLength(15, ErrorMessage = "Sayım Kodu max. 15 karakter olmalıdır.")]
        public string SayimKodu { get; set; }

        [StringLength(100, ErrorMessage = "Sayım Açıklama max. 100 karakter olmalıdır.")]
        public string SayimAciklama { get; set; }
    }
}
