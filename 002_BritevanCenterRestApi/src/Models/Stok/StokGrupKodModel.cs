/*
 * Holds a group code and its description under the same length rules as GrupKoduModel. Here Aktif
 * defaults to false and the integer Durum to 0.
 */
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class StokGrupKodModel
    {
        [Required(ErrorMessage = "Grup Kodu boş geçilemez...")]
        [StringLength(8, ErrorMessage = "Grup kodu max. 8 karakter olmalıdır.")]
        public string GrupKodu { get; set; }

        [StringLength(50, ErrorMessage = "Grup Açıklama max. 50 karakter olmalıdır.")]
        public string GrupAciklama { get; set; }
        public bool Aktif { get; set; }
        public int Durum { get; set; }
    }
}
