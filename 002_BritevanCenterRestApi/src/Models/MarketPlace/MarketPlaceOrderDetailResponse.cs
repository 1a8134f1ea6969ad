/*
 * One order line: ResimLink, UrunAdi and IlanLinki as text plus decimal Miktar, Fiyat, Tutar,
 * Iskonto, Komisyon and KuponIndirimi; nothing here computes Tutar from the others.
 */
namespace Britevan.Center.RestApi.Models.MarketPlace
{
    public class MarketPlaceOrderDetailResponse
    {
        public string ResimLink { get; set; }

        public string UrunAdi { get; set; }

        public decimal Miktar { get; set; }

        public decimal Fiyat { get; set; }

        public decimal Tutar { get; set; }

        public decimal Iskonto { get; set; }

        public decimal Komisyon { get; set; }

        public string IlanLinki { get; set; }

        public decimal KuponIndirimi { get; set; }
    }
}
