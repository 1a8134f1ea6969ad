/*
 * Stock row: codes as text, decimal AsgariStok, AzemiStok, AlisFiyat1 and Bakiye, and DovizTipi as
 * an int code.
 */
namespace Britevan.Center.RestApi.Models.Ozel
{
    public class GiftcardOtoStockModel
    {
        public string StokKodu { get; set; }
        public string UreticiKodu { get; set; }
        public decimal AsgariStok { get; set; }
        public decimal AzemiStok { get; set; }
        public decimal AlisFiyat1 { get; set; }
        public decimal Bakiye { get; set; }
        public int DovizTipi { get; set; }

    }
}
