/*
 * Holds one record with an Int64 [Key] Id, a required BaslangicTarihi, and an optional BitisTarihi
 * that stays null until set, plus decimal NakitFark and KrediKartiFark amounts.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Vardiya
{
    public class VardiyaModel
    {
        [Key]
        public Int64 Id { get; set; }
        [StringLength(50, ErrorMessage = "Açıklama max. 50 karakter olmalıdır.")]
        public string Aciklama { get; set; }
        /// <summary>
        /// BaslangicTarihi is non-nullable, so an omitted value binds as DateTime.MinValue and
        /// still passes Required.
        /// </summary>
        [Required(ErrorMessage = "Başlangıç Tarihi boş geçilemez...")]
        public DateTime BaslangicTarihi { get; set; }
        public DateTime? BitisTarihi { get; set; }
        public Int32 SirketKodu { get; set; }
        public Int32 SubeKodu { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public decimal NakitFark { get; set; }
        public decimal KrediKartiFark { get; set; }
    }
}
