/*
 * Describes one movement record that is validated through data annotations. Required marks the
 * mandatory fields and StringLength caps the code strings. The remaining fields are amounts, audit
 * stamps and plain int and bool fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Cari
{
    public class CariHareketModel
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "Tarih boş geçilemez...")]
        public DateTime Tarih { get; set; }

        [Required(ErrorMessage = "Vade Tarihi boş geçilemez...")]
        public DateTime VadeTarihi { get; set; }

        /// <summary>
        /// Required and StringLength work together here: a null, empty or whitespace value fails
        /// the first, and 16 or more characters fails the second.
        /// </summary>
        [Required(ErrorMessage = "Belge No boş geçilemez...")]
        [StringLength(15, ErrorMessage = "Belge No max. 15 karakter olmalıdır.")]
        public string BelgeNo { get; set; }

        /// <summary>
        /// StringLength accepts null, so Aciklama and the other capped strings that are not
        /// required may be left out.
        /// </summary>
        [StringLength(250, ErrorMessage = "Açıklama max. 250 karakter olmalıdır.")]
        public string Aciklama { get; set; }

        public decimal Borc { get; set; }
        public decimal Alacak { get; set; }
        public decimal Bakiye { get; set; }

        [Required(ErrorMessage = "Doviz Turu boş geçilemez...")]
        public byte DovizTuru { get; set; }

        [Required(ErrorMessage = "Doviz Tutar boş geçilemez...")]
        public decimal DovizTutar { get; set; }

        /// <summary>
        /// At most one character, and an empty string passes.
        /// </summary>
        [StringLength(1, ErrorMessage = "Hareket Turu max. 1 karakter olmalıdır.")]
        public string HareketTuru { get; set; }

        /// <summary>
        /// Unlike HareketTuru, this string has no length cap.
        /// </summary>
        public string DovizTur { get; set; }

        [StringLength(8, ErrorMessage = "Plasiyer Kodu max. 8 karakter olmalıdır.")]
        public string PlasiyerKodu { get; set; }

        [StringLength(15, ErrorMessage = "Proje Kodu max. 15 karakter olmalıdır.")]
        public string ProjeKodu { get; set; }

        [StringLength(30, ErrorMessage = "Ödeme Kodu max. 30 karakter olmalıdır.")]
        public string OdemeKodu { get; set; }

        /// <summary>
        /// The nullable audit dates may stay absent, and KayitYapan and DuzeltmeYapan are uncapped
        /// strings.
        /// </summary>
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }

        public bool Aktarildi { get; set; }

        public int SirketKodu { get; set; }

        public int SubeKodu { get; set; }

        public int Puan { get; set; }

        public int Donem { get; set; }
    }
}
