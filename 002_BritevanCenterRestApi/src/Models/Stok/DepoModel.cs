/*
 * Holds one DepoKodu and DepoAdi pair, with the DepoKilit and EksiBakiye flags, under
 * data-annotation rules. The remaining fields carry ApiExplorerSettings(IgnoreApi = true).
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class DepoModel
    {
        /// <summary>
        /// DepoKodu is a non-nullable Int16, so an omitted value binds as 0 and still satisfies
        /// Required.
        /// </summary>
        [Required(ErrorMessage = "Depo Kodu boş geçilemez...")]
        public Int16 DepoKodu { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only names; StringLength then caps the
        /// length at 150 characters.
        /// </summary>
        [Required(ErrorMessage = "Depo Adı boş geçilemez...")]
        [StringLength(150, ErrorMessage = "Depo Adı max. 150 karakter olmalıdır.")]
        public string DepoAdi { get; set; }
        public bool DepoKilit { get; set; }
        public bool EksiBakiye { get; set; }

        [ApiExplorerSettings(IgnoreApi = true)]
        public DateTime? KayitTarihi { get; set; }

        [ApiExplorerSettings(IgnoreApi = true)]
        public string KayitYapan { get; set; }

        [ApiExplorerSettings(IgnoreApi = true)]
        public DateTime? DuzeltmeTarihi { get; set; }

        [ApiExplorerSettings(IgnoreApi = true)]
        public string DuzeltmeYapan { get; set; }

        [ApiExplorerSettings(IgnoreApi = true)]
        public bool Aktarildi { get; set; }

        [ApiExplorerSettings(IgnoreApi = true)]
        public int SirketKodu { get; set; }

        [ApiExplorerSettings(IgnoreApi = true)]
        public int SubeKodu { get; set; }
    }
}
