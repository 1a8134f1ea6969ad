/*
 * Flat row in which most numeric fields are nullable and list-like values such as Etiketler and
 * SecenekKodlari are held as single strings rather than collections.
 */
namespace Britevan.Center.RestApi.Models.B2CModels
{
    public class UrunlerModel
    {
        public int Id { get; set; }
        public string UrunKodu { get; set; }
        public string UrunAdi { get; set; }
        public int? KategoriId { get; set; }
        public int? MarkaId { get; set; }
        /// <summary>
        /// Nullable decimals read null rather than 0 when missing, so callers must coalesce them
        /// before doing arithmetic.
        /// </summary>
        public decimal? Miktar { get; set; }
        public decimal? ListeFiyati { get; set; }
        public decimal? SatisFiyati { get; set; }
        public string Resim1 { get; set; }
        public string HandleUrl { get; set; }
        public decimal? Desi { get; set; }
        public bool Aktif { get; set; }
        public int? SecenekSayisi { get; set; }
        public string Cinsiyet { get; set; }
        public string Yayin { get; set; }
        public string MarkaAdi { get; set; }
        public string KategoriAdi { get; set; }
        public string Etiketler { get; set; }
        public string SecenekKodlari { get; set; }
        /// <summary>
        /// Non-nullable and repeated on every row, so it reads 0 on a row built without it.
        /// </summary>
        public int TotalCount { get; set; }
    }
}
