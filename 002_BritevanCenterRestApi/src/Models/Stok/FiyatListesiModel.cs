/*
 * Holds one price-list row with four decimal prices, a DovizTipi string, and the codes that
 * identify the item. The string fields marked NullValueHandling.Ignore are left out of
 * Newtonsoft.Json output when they are null. DovizTipi has no such attribute and follows the
 * serializer's own null handling.
 */
using Newtonsoft.Json;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class FiyatListesiModel
    {
        public enum FiyatListeTipi
        {
            /// <summary>
            /// Satis and Alis are pinned to 0 and 1, so reordering the members does not change
            /// their numeric values.
            /// </summary>
            Satis = 0,
            Alis = 1
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string StokKodu { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string StokAdi { get; set; }
        public string DovizTipi { get; set; }
        /// <summary>
        /// Fiyat1 to Fiyat4 are non-nullable decimals, so an unset price reads as 0 rather than
        /// null.
        /// </summary>
        public decimal Fiyat1 { get; set; }
        public decimal Fiyat2 { get; set; }
        public decimal Fiyat3 { get; set; }
        public decimal Fiyat4 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Barkod1 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string GrupKodu { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Kod1 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Kod2 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Kod3 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Kod4 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Kod5 { get; set; }
    }
}
