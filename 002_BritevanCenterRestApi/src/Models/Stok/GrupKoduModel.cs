/*
 * Holds a group code and its description under length rules, plus defaults set at construction:
 * Aktif starts true, and SirketKodu and SubeKodu start at -1.
 */
using Britevan.Center.RestApi.Models.Genel;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class GrupKoduModel
    {
        [Required(ErrorMessage = "Grup Kodu boş geçilemez...")]
        [StringLength(8, ErrorMessage = "Grup kodu max. 8 karakter olmalıdır.")]
        public string GrupKodu { get; set; }

        [StringLength(50, ErrorMessage = "Grup Açıklama max. 50 karakter olmalıdır.")]
        public string GrupAciklama { get; set; }

        public bool Aktif { get; set; } = true;
        /// <summary>
        /// The -1 defaults stay when a request omits SirketKodu or SubeKodu.
        /// </summary>
        public int SirketKodu { get; set; } = -1;
        public int SubeKodu { get; set; } = -1;
        /// <summary>
        /// No initializer, so this list is null unless the request supplies one.
        /// </summary>
        public List<HaricTutulacakSubeModel> HaricTutulacakSubes { get; set; }
    }
}
