/*
 * Represents one movement in a kasa identified by KasaKodu: a date, GCKod, Tip, a positive amount
 * and optional currency data. It also has audit, company and branch fields marked IgnoreApi.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Models.Kasa
{
    public class KasaHareketleriModel
    {
        /// <summary>
        /// Required on an int is always met, and an omitted Id binds as 0.
        /// </summary>
        [Required]
        public int Id { get; set; }
        [Required(ErrorMessage = "Kasa Kodu boş geçilemez...")]
        public string KasaKodu { get; set; }
        [Required]
        public DateTime Tarih { get; set; }
        public string FisNo { get; set; }
        /// <summary>
        /// GCKod and Tip are free strings. Any non-blank text passes, because no allowed set is
        /// checked here.
        /// </summary>
        [Required(ErrorMessage = "GCKod boş geçilemez...")]
        public string GCKod { get; set; }
        [Required(ErrorMessage = "Tip boş geçilemez...")]
        public string Tip { get; set; }
        public string Aciklama { get; set; }
        /// <summary>
        /// Must be at least 0.01, so 0 and negative amounts fail and a validated Tutar is always
        /// positive.
        /// </summary>
        [Required]
        [Range(0.01, double.MaxValue, ErrorMessage = "Tutar 0'dan büyük olmalıdır.")]
        public decimal Tutar { get; set; }
        public string Kod { get; set; }               
        public string PlasiyerKodu { get; set; }
        /// <summary>
        /// Non-nullable, so if nothing sets it, Zaman stays DateTime.MinValue.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public DateTime Zaman { get; set; }
        public string ProjeKodu { get; set; }
        [ApiExplorerSettings(IgnoreApi = true)]
        public string EntegreKey { get; set; }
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
        /// <summary>
        /// No validation links DovizTip and DovizTutar to Tutar; both default to 0.
        /// </summary>
        public int DovizTip { get; set; }
        public decimal DovizTutar { get; set; }
        public bool SubelerArasiTransfer { get; set; }
    }
}
