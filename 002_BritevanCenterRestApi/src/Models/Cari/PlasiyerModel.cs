/*
 * Input model for one Plasiyer record. PlasiyerKodu and PlasiyerAciklama must be non-empty and
 * within 8 and 50 characters. KasaKodu may be null but is capped at 8, and Aktif is not validated.
 */
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Cari
{
    public class PlasiyerModel
    {
        [Required(ErrorMessage = "Plasiyer Kodu boş geçilemez...")]
        [StringLength(8, ErrorMessage = "Plasiyer kodu max. 8 karakter olmalıdır.")]
        public string PlasiyerKodu { get; set; }  
        
        [Required(ErrorMessage = "Plasiyer Açıklama boş geçilemez...")]
        [StringLength(50, ErrorMessage = "Plasiyer Açıklama max. 50 karakter olmalıdır.")]
        public string PlasiyerAciklama { get; set; }
        
        [StringLength(8, ErrorMessage = "Kasa kodu max. 8 karakter olmalıdır.")]
        public string KasaKodu { get; set; }
        public bool Aktif { get; set; }

    }
}
