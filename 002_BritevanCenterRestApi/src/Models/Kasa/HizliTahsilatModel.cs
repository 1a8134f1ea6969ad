/*
 * Carries a whole HizliTahsilat entry: header fields such as GirisCikisKod, Tarih, CariKodu and
 * ToplamTutar, plus the Odemes list of HizliSatisOdemeListModel entries. FisNo, the audit fields,
 * SirketKodu, SubeKodu and Aktarildi are marked to be left out of the API description.
 */
using Britevan.Center.RestApi.Models.Kasa;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Models.Kasa
{
    public class HizliTahsilatModel
    {
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, so "  " fails with this
        /// message.
        /// </summary>
        [Required(ErrorMessage = "GirisCikisKod boş geçilemez...")]
        public string GirisCikisKod { get; set; }
        [ApiExplorerSettings(IgnoreApi = true)]
        public string FisNo { get; set; }
        /// <summary>
        /// Tarih is a non-nullable DateTime, so Required always passes, and an omitted date binds
        /// as DateTime.MinValue.
        /// </summary>
        [Required]
        public DateTime Tarih { get; set; }
        [Required]
        public string CariKodu { get; set; }
        public string CariIsim { get; set; }
        /// <summary>
        /// Only the header total is range-checked. Nothing here compares it with the sum of the
        /// Odemes amounts.
        /// </summary>
        [Required]
        [Range(0.01, double.MaxValue, ErrorMessage = "Tutar 0'dan büyük olmalıdır.")]
        public decimal ToplamTutar { get; set; }
        public string PlasiyerKodu { get; set; }
        public string ProjeKodu { get; set; }
        [ApiExplorerSettings(IgnoreApi = true)]
        public DateTime? KayitTarihi { get; set; }
        [ApiExplorerSettings(IgnoreApi = true)]
        public string KayitYapan { get; set; }
        [ApiExplorerSettings(IgnoreApi = true)]
        public DateTime? DuzeltmeTarihi { get; set; }
        [ApiExplorerSettings(IgnoreApi = true)]
        public string DuzeltmeYapan { get; set; }
        public string KayitAciklama { get; set; }
        public string BelgeNo { get; set; }
        [ApiExplorerSettings(IgnoreApi = true)]
        public int SirketKodu { get; set; }
        [ApiExplorerSettings(IgnoreApi = true)]
        public int SubeKodu { get; set; }
        [ApiExplorerSettings(IgnoreApi = true)]
        public bool Aktarildi { get; set; }
        /// <summary>
        /// No initializer, so this is null when omitted.
        /// </summary>
        public List<HizliSatisOdemeListModel> Odemes { get; set; }
        public string ExtraAlfaNumeric1 { get; set; }
        public string ExtraAlfaNumeric2 { get; set; }
        /// <summary>
        /// These are float, unlike the decimal amounts elsewhere, so a value such as 0.1 is stored
        /// approximately.
        /// </summary>
        public float ExtraNumeric1 { get; set; }
        public float ExtraNumeric2 { get; set; }
    }
}
