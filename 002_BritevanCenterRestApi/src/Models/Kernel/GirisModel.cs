/*
 * Login input where KullaniciAdi and Sifre are Required, so null, empty or whitespace-only values
 * fail validation, while SirketKodu, SubeKodu and Donem may stay null.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class GirisModel
    {
        public int? SirketKodu { get; set; }

        public int? SubeKodu { get; set; }

        public int? Donem { get; set; }

        [Required]
        public string KullaniciAdi { get; set; }

        [Required]
        public string Sifre { get; set; }

        /// <summary>
        /// Both token fields are marked IgnoreApi for the API explorer; as non-nullable values they
        /// default to false and 0 when the body omits them.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public bool TokenExpired { get; set; }

        [ApiExplorerSettings(IgnoreApi = true)]
        public int TokenExpiredDay { get; set; }
    }
}
