/*
 * Carries a required GrupKodu, an optional Kod1, a bounded discount and an Aktif flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class TopluStokCariEslestirModel
    {
        [Required(ErrorMessage = "GrupKodu boş geçilemez...")]
        public string GrupKodu { get; set; }
        public string Kod1 { get; set; }
        /// <summary>
        /// Bounds are inclusive, so 0 passes and -0.01 fails; the long literals make the check run
        /// on doubles.
        /// </summary>
        [Range(0, 999999999999999999, ErrorMessage = "0 ile 999999999999999999 arasında olmalıdır.")]
        public decimal Iskonto { get; set; }
        public Boolean Aktif { get; set; }
    }
}
