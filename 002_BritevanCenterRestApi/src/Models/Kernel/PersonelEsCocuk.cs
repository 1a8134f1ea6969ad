/*
 * Record validated by DataAnnotations with an Id, a required CariKodu of at most 15 characters,
 * optional length-capped text fields and nullable audit dates.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class PersonelEsCocuk
    {
        [Required(ErrorMessage = "Id boş geçilemez...")]
        public int Id { get; set; }

        /// <summary>
        /// Required fails on null, empty or whitespace text; the cap is the same 15 characters used
        /// for CariKodu in PersonelModel and PersonelEvrakModel.
        /// </summary>
        [Required(ErrorMessage = "Cari Kodu boş geçilemez...")]
        [StringLength(15, ErrorMessage = "Cari Kodu max. 15 karakter olmalıdır.")]
        public string CariKodu { get; set; }

        [StringLength(50, ErrorMessage = "Adı Soyadı max. 50 karakter olmalıdır.")]
        public string AdiSoyadi { get; set; }

        public DateTime? DogumTarihi { get; set; }

        /// <summary>
        /// Ten characters at most here, while PersonelModel.Telefon allows 11, so an 11-character
        /// value fails in this record only.
        /// </summary>
        [StringLength(10, ErrorMessage = "Telefon numarası max. 10 karakter olmalıdır.")]
        public string Telefon { get; set; }

        [StringLength(11, ErrorMessage = "T.C. Kimlik Numarası max. 11 karakter olmalıdır.")]
        public string TcKimlikNo { get; set; }

        /// <summary>
        /// Any single character passes, and null or "" pass too since the attribute sets no
        /// minimum.
        /// </summary>
        [StringLength(1, ErrorMessage = "Cinsiyet max. 1 karakter olmalıdır.")]
        public string Cinsiyet { get; set; }

        [StringLength(350, ErrorMessage = "Açıklama max. 350 karakter olmalıdır.")]
        public string Aciklama { get; set; }

        [StringLength(50, ErrorMessage = "Kayıt Yapan max. 50 karakter olmalıdır.")]
        public string KayitYapan { get; set; }

        public DateTime? KayitTarihi { get; set; }

        [StringLength(50, ErrorMessage = "Düzeltme Yapan max. 50 karakter olmalıdır.")]
        public string DuzeltmeYapan { get; set; }

        public DateTime? DuzeltmeTarihi { get; set; }
    }
}
