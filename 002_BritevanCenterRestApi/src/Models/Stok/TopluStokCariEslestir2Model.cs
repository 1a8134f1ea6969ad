/*
 * Carries arrays of stock codes and cari codes with one discount, one price and flags shared by
 * all of them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class TopluStokCariEslestir2Model
    {
        /// <summary>
        /// Required rejects a null array but accepts an empty one.
        /// </summary>
        [Required(ErrorMessage = "StokKods boş geçilemez...")]
        public string[] StokKods { get; set; }
        [Required(ErrorMessage = "CariKods boş geçilemez...")]
        public string[] CariKods { get; set; }
    /// <summary>
    /// The long literals select RangeAttribute's double overload, so Iskonto is compared as a
    /// double; negatives fail.
    /// </summary>
    [Range(0, 999999999999999999, ErrorMessage = "0 ile 999999999999999999 arasında olmalıdır.")]
        public decimal Iskonto { get; set; }
        public decimal Fiyat { get; set; }
        public Boolean FiyatBazli { get; set; } = false;
        public Boolean Aktif { get; set; }
    }
}
