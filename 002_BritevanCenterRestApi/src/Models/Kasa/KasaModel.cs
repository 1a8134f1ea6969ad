/*
 * Defines a kasa record: a code of at most 8 characters, a name of at most 50, the last carry-over
 * amount and date, and currency settings. It also has audit, company and branch fields marked
 * IgnoreApi.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Models.Kasa
{
    public class KasaModel
    {
        /// <summary>
        /// StringLength counts characters, so an 8-character code passes and a 9-character one
        /// fails. StringLength lets null through, but Required stops it.
        /// </summary>
        [Required(ErrorMessage = "Kasa Kodu boş geçilemez...")]
        [StringLength(8, ErrorMessage = "Kasa kodu max. 8 karakter olmalıdır.")]
        public string KasaKodu { get; set; }
        [Required(ErrorMessage = "Kasa Adı boş geçilemez...")]
        [StringLength(50, ErrorMessage = "Kasa adı max. 50 karakter olmalıdır.")]
        public string KasaAdi { get; set; }
        public decimal SonDevirTutari { get; set; }
        public DateTime? SonDevirTarihi { get; set; }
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
        public bool PuanKasasi { get; set; }
        /// <summary>
        /// DovizliKasa is not tied to DovizTipi or DovizDegerTipi here, so a record can have
        /// DovizliKasa false and a non-zero DovizTipi.
        /// </summary>
        public bool DovizliKasa { get; set; }
        public int DovizTipi { get; set; }
        public int DovizDegerTipi { get; set; }
        public decimal DovizDevirTutari { get; set; }
    }
}
