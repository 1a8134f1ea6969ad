/*
 * Holds the input that pairs a StokKodu with a CariKodu, along with a decimal Fiyat, an integer
 * Limit and an Aktif flag.
 */
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class StokCariEslestirModel
    {
        [Required(ErrorMessage = "Stok Kodu boş geçilemez...")]
        [StringLength(35, ErrorMessage = "Stok kodu max. 35 karakter olmalıdır.")]
        public string StokKodu { get; set; }

        /// <summary>
        /// Both codes are required and are checked against a 35-character limit.
        /// </summary>
        [Required(ErrorMessage = "Cari Kodu boş geçilemez...")]
        [StringLength(35, ErrorMessage = "Cari kodu max. 15 karakter olmalıdır.")]
        public string CariKodu { get; set; }
        public decimal Fiyat { get; set; }
        public int Limit { get; set; }
        public bool Aktif { get; set; }
    }
}
