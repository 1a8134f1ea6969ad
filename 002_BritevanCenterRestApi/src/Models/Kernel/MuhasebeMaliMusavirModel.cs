/*
 * Record validated by DataAnnotations: only SirketKodu is marked required, and every string field
 * is optional but capped, from 10 characters for VergiSicilNo, Telefon and Faks up to 350 for
 * Adres.
 */
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class MuhasebeMaliMusavirModel
    {

        /// <summary>
        /// As an int, SirketKodu is never null, so an omitted value becomes 0 and passes Required.
        /// </summary>
        [Required(ErrorMessage = "Şirket Kodu boş geçilemez.")]
        public int SirketKodu { get; set; }


        [StringLength(50, ErrorMessage = "Adı max. 50 karakter olmalıdır.")]
        public string Adi { get; set; }

        [StringLength(50, ErrorMessage = "Soyadı max. 50 karakter olmalıdır.")]
        public string Soyadi { get; set; }


        [StringLength(350, ErrorMessage = "Adres max. 350 karakter olmalıdır.")]
        public string Adres { get; set; }

        /// <summary>
        /// StringLength lets null through and only counts characters: a 10-character value passes,
        /// an 11-character one fails, and no digit format is checked.
        /// </summary>
        [StringLength(10, ErrorMessage = "Vergi Sicil No max. 10 karakter olmalıdır.")]
        public string VergiSicilNo { get; set; }

        [StringLength(11, ErrorMessage = "T.C. Kimlik No max. 11 karakter olmalıdır.")]
        public string TcKimlikNo { get; set; }

        [StringLength(10, ErrorMessage = "Telefon numarası max. 10 karakter olmalıdır.")]
        public string Telefon { get; set; }

        [StringLength(10, ErrorMessage = "Faks numarası max. 10 karakter olmalıdır.")]
        public string Faks { get; set; }

        /// <summary>
        /// Only length is checked here; nothing tests the address format.
        /// </summary>
        [StringLength(100, ErrorMessage = "E-posta max. 100 karakter olmalıdır.")]
        public string EPosta { get; set; }

        [StringLength(50, ErrorMessage = "Kullanıcı Kodu max. 50 karakter olmalıdır.")]
        public string KullaniciKodu { get; set; }

        [StringLength(20, ErrorMessage = "Ticaret Sicil No max. 20 karakter olmalıdır.")]
        public string TicaretSicilNo { get; set; }
    }
}
