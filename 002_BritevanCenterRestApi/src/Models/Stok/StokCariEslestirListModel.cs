/*
 * Holds one list row that pairs CariKodu and CariAdi with a Fiyat, an Aktif flag, and integer
 * Limit, Alinan and Kalan values.
 */
namespace Britevan.Center.RestApi.Models.Stok
{
    public class StokCariEslestirListModel
    {
        public string CariKodu { get; set; }
        public string CariAdi { get; set; }
        public decimal Fiyat { get; set; }
        public int Limit { get; set; }
        public int Alinan { get; set; }
        public int Kalan { get; set; }
        public bool Aktif { get; set; }
    }
}
