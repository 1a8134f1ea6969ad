/*
 * Carries a required CariKodu of up to 15 characters and an optional date range; nothing here
 * checks that BaslangicTarihi comes before BitisTarihi.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
namespace Britevan.Center.RestApi.Models.Fatura
{
    public class IrsaliyeToFaturaModel
    { 
        [Required(ErrorMessage = "Cari Kodu boş geçilemez...")]

        [StringLength(15, ErrorMessage = "Cari kodu max. 15 karakter olmalıdır.")]
        public string CariKodu { get; set; }
        public DateTime? BaslangicTarihi { get; set; }
        public DateTime? BitisTarihi { get; set; }
    }
}
