/*
 * Validates a group code record through data annotations.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Cari
{
    public class CariGrupKodModel
    {
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, and StringLength then caps the
        /// length. For example, "ABCDEFGHI" has nine characters and fails.
        /// </summary>
        [Required(ErrorMessage = "Grup Kodu boş geçilemez...")]
        [StringLength(8, ErrorMessage = "Grup kodu max. 8 karakter olmalıdır.")]
        public string GrupKodu { get; set; }

        [StringLength(50, ErrorMessage = "Grup Açıklama max. 50 karakter olmalıdır.")]
        public string GrupAciklama { get; set; }

        public bool Aktif { get; set; }
        public int Durum { get; set; }
    }
}
