/*
 * Tests the third-party API settings, marketplace payouts, B2C orders, B2C products and the place
 * lists. SiparisleriKaydet posts a batch of two orders under a fresh customer code. Tests that
 * need orders call it first and then narrow every listing to that code, so orders left by other
 * runs or tests do not count. Rows the routes cannot create, such as products, variants, stock
 * movements and another company's settings, are planted with SQL through Api.Scalar. TumSayfa
 * serves as the body whenever a whole first page with no filter is wanted.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// Third-party API settings (Connect), marketplace payouts, and the B2C catalogue, orders and places.
    /// </summary>
    public class ConnectB2CTests
    {
        /// <summary>
        /// A read-only request body for the first page of up to 50 rows with an empty Search array;
        /// it is shared by several tests.
        /// </summary>
        private static readonly object TumSayfa = new { Page = 1, PageSize = 50, Search = new object[0] };

        /// <summary>
        /// Two orders of one customer saved through the B2C order route: the first (two lines, paid on
        /// 2026-12-20) nets 150 - 15 - 10 - 5 = 120, the second has no payment date.
        /// </summary>
        private static string SiparisleriKaydet(string token)
        {
            // The customer code doubles as the prefix of both order numbers, so listings can
            // filter the orders by SiparisNo StartWith or by cariKodu.
            string cari = Api.Benzersiz("C");
            var siparisler = new object[]
            {
                new
                {
                    // The order-level Komisyon 15 equals the two line commissions, 10 + 5, and the
                    // line coupon discounts total 5.
                    SiparisTarihi = new DateTime(2026, 12, 10, 10, 0, 0), SiparisNo = cari + "-1", MusteriIsim = "Ayşe Yılmaz", Toplam = 150, OdemeTipi = "Kredi Kartı",
                    SiparisEk = new { Platform = 1, PlatformApiId = 1, PlatformSiparisNo = cari + "-TY", PlatformDurum = "Created", CariKodu = cari, Komisyon = 15, KargoUcretiSatici = 10, OdemeTarihi = new DateTime(2026, 12, 20) },
                    SiparisKalems = new[]
                    {
                        new { StokKodu = "S1", UrunAdi = "Kalem", Miktar = 2, Fiyat = 50, Tutar = 100, PlatformSatirId = "L1", Komisyon = 10, KuponIndirimi = 5 },
                        new { StokKodu = "S2", UrunAdi = "Defter", Miktar = 1, Fiyat = 50, Tutar = 50, PlatformSatirId = "L2", Komisyon = 5, KuponIndirimi = 0 },
                    },
                    TeslimatAdresi = new { AdiSoyadi = "Ayşe Yılmaz", Sehir = "İstanbul", TamAdres = "Moda Cad. 1" },
                    FaturaAdresi = new { AdiSoyadi = "Ayşe Yılmaz", Sehir = "İstanbul", VergiNumarasi = "1234567890" },
                },
                new
                {
                    SiparisTarihi = new DateTime(2026, 12, 11, 10, 0, 0), SiparisNo = cari + "-2", MusteriIsim = "Ali Demir", Toplam = 80,
                    SiparisEk = new { Platform = 1, PlatformApiId = 1, PlatformSiparisNo = cari + "-TY2", CariKodu = cari, Komisyon = 8 },
                    SiparisKalems = new[] { new { StokKodu = "S1", UrunAdi = "Kalem", Miktar = 1, Fiyat = 80, Tutar = 80, PlatformSatirId = "L9" } },
                    TeslimatAdresi = new { AdiSoyadi = "Ali Demir" },
                    FaturaAdresi = new { AdiSoyadi = "Ali Demir" },
                },
            };
            // Both orders go in one array, so a single call saves the whole batch.
            var kayit = Api.Post($"api/b2c/{token}/siparis/kaydet", siparisler);
            // Assert.True here makes the helper throw when the save is refused, which one test
            // relies on.
            Assert.True((bool)kayit["Status"], kayit.ToString());
            return cari;
        }

        [Fact]
        public void ThirdPartyApiSettings_AreSavedReadEditedDeleted_AndAnotherCompanysSettingIsRefused()
        {
            string token = Api.Token();
            string dukkan = Api.Benzersiz("PayThem");
            // Every settings route hangs under this path, with the token as a segment.
            string url = $"api/connect/{token}/thirt-party";
            var bilgi = new { PaythemApi = new { ApiUrl = "http://127.0.0.1:9/", PublicKey = "pk", PrivateKey = "sk", EndPoint = 2 } };
            // ApiInfo is an object keyed by integration name; only its PaythemApi member is filled
            // here.
            Assert.True((bool)Api.Post(url + "/kaydet", new { PlatformId = 908, DukkanAdi = dukkan, Aktif = true, ApiInfo = bilgi })["Status"]);

            var liste = Api.Post(url + "/liste", new { PageSize = 50, Search = new[] { new { Column = "DukkanAdi", Operator = "Equals", Value = dukkan } } });
            int id = (int)liste["Data"].Single()["Id"];
            // Reading by Id returns the whole ApiInfo, including the private key that was saved.
            var oku = Api.Get($"{url}/oku/{id}")["Data"]["ApiInfo"];
            Assert.Equal("sk", (string)oku["PaythemApi"]["PrivateKey"]);
            Assert.Equal(2, (int)oku["PaythemApi"]["EndPoint"]);
            // CarryPin was never sent, so it comes back as a JSON null rather than being absent.
            Assert.Equal(JTokenType.Null, oku["CarryPin"].Type);

            // The edit sends only a CarryPin member in ApiInfo and sets Aktif to false; both
            // changes appear on the next read.
            Assert.True((bool)Api.Put(url + "/duzelt", new { Id = id, PlatformId = 901, DukkanAdi = dukkan, Aktif = false, ApiInfo = new { CarryPin = new { AppId = "a1" } } })["Status"]);
            var duzeltilen = Api.Get($"{url}/oku/{id}")["Data"];
            Assert.Equal("a1", (string)duzeltilen["ApiInfo"]["CarryPin"]["AppId"]);
            Assert.False((bool)duzeltilen["Aktif"]);

            // The planted row belongs to SirketKodu 2; SCOPE_IDENTITY() returns a decimal, hence
            // Convert.ToInt32.
            int baska = Convert.ToInt32(Api.Scalar("INSERT INTO ConnectApiAyarlari (Tip, PlatformId, DukkanAdi, Aktif, SirketKodu, SubeKodu) VALUES (3, 904, 'başka', 1, 2, 1); SELECT SCOPE_IDENTITY()"));
            // The listing omits the other company's setting even with no search filter.
            Assert.DoesNotContain(Api.Post(url + "/liste", TumSayfa)["Data"], a => (int)a["Id"] == baska);
            Assert.False((bool)Api.Get($"{url}/oku/{baska}")["Status"]);
            Assert.False((bool)Api.Put(url + "/duzelt", new { Id = baska, PlatformId = 904, DukkanAdi = "benim" })["Status"]);
            Assert.False((bool)Api.Delete($"{url}/sil?apiId={baska}")["Status"]);
            // Reading the row by SQL shows the refused edit left DukkanAdi unchanged.
            Assert.Equal("başka", (string)Api.Scalar("SELECT DukkanAdi FROM ConnectApiAyarlari WHERE Id = @p0", baska));

            Assert.True((bool)Api.Delete($"{url}/sil?apiId={id}")["Status"]);
            // Once deleted, a read of the same Id answers Status false.
            Assert.False((bool)Api.Get($"{url}/oku/{id}")["Status"]);
            Assert.False((bool)Api.Post($"api/connect/{Api.YetkisizToken("Connect Api Ayarları")}/thirt-party/liste", TumSayfa)["Status"]);
        }

        [Fact]
        public void MarketplacePayouts_SumEachPaymentDateOnce_AndListTheOrdersOfADate()
        {
            string token = Api.Token();
            // Only the first order of this batch has a payment date, so the dated payout list has
            // one row for 2026-12-20.
            string cari = SiparisleriKaydet(token);
            string url = $"api/marketplace/{token}";

            // faturalandi=false with odemeTarihiBos=false asks for uninvoiced orders that have a
            // payment date; the row sums this customer's orders on that date.
            var odemeler = Api.Post($"{url}/merchant-payments?cariKodu={cari}&faturalandi=false&odemeTarihiBos=false", TumSayfa)["Data"];
            Assert.Equal(new DateTime(2026, 12, 20), (DateTime)odemeler.Single()["OdemeTarihi"]);
            Assert.Equal(120m, (decimal)odemeler.Single()["TahminiTutar"]);
            // A search on the payment date adds the customer's own undated orders (80 - 8), not another customer's.
            SiparisleriKaydet(token);
            var gunun = Api.Post($"{url}/merchant-payments?cariKodu={cari}&faturalandi=false&odemeTarihiBos=false", new { Page = 1, PageSize = 50, Search = new[] { new { Column = "OdemeTarihi", Operator = "Equals", Value = "2026-12-20" } } })["Data"];
            // The undated second order nets 80 - 8 = 72, next to the dated 120, sorted ascending.
            Assert.Equal(new[] { 72m, 120m }, gunun.Select(o => (decimal)o["TahminiTutar"]).OrderBy(t => t));

            // Adding odemeTarihi limits the order list to orders paid on that day.
            var tarihli = Api.Post($"{url}/order-list?cariKodu={cari}&faturalandi=false&odemeTarihi=2026-12-20", TumSayfa)["Data"].Single();
            Assert.Equal(cari + "-1", (string)tarihli["SiparisNo"]);
            // KuponIndirimi is the sum of the line coupons, 5 + 0 = 5.
            Assert.Equal(5m, (decimal)tarihli["KuponIndirimi"]);
            Assert.Equal(120m, (decimal)tarihli["NetTutar"]);
            // Without odemeTarihi only the undated order of this customer is returned.
            var tarihsiz = Api.Post($"{url}/order-list?cariKodu={cari}&faturalandi=false", TumSayfa)["Data"].Single();
            // A search on a column the joined tables share is given with its table.
            var kimlikle = new { Page = 1, PageSize = 50, Search = new[] { new { Column = "cs.Id", Operator = "Equals", Value = (string)tarihli["Id"] } } };
            // Searching by the qualified column cs.Id finds the dated order again, which a bare Id
            // could not name.
            Assert.Equal(cari + "-1", (string)Api.Post($"{url}/order-list?cariKodu={cari}&faturalandi=false&odemeTarihi=2026-12-20", kimlikle)["Data"].Single()["SiparisNo"]);
            Assert.Equal(72m, (decimal)tarihsiz["NetTutar"]);

            // The detail route returns the order's lines with their own commission and coupon
            // values.
            var kalemler = Api.Get($"{url}/order-detail/{(long)tarihli["Id"]}")["Data"];
            // Line commissions are 10 and 5, compared in descending order.
            Assert.Equal(new[] { 10m, 5m }, kalemler.Select(k => (decimal)k["Komisyon"]).OrderByDescending(k => k));
            Assert.Equal(5m, kalemler.Sum(k => (decimal)k["KuponIndirimi"]));

            Assert.False((bool)Api.Post($"api/marketplace/{Api.YetkisizToken("Connect Siparişler")}/order-list?cariKodu={cari}&faturalandi=false", TumSayfa)["Status"]);
        }

        [Fact]
        public void B2COrders_AreSavedOnceListedByStatusReadAndMovedToAnotherStatus()
        {
            string token = Api.Token();
            // Two batches are saved: the second uses a new customer code, so only the first batch
            // matches the StartWith cari search.
            string cari = SiparisleriKaydet(token);
            SiparisleriKaydet(token);
            string url = $"api/b2c/{token}/siparis";
            var ara = new { Page = 1, PageSize = 50, OrderColumn = "SiparisNo", Search = new[] { new { Column = "SiparisNo", Operator = "StartWith", Value = cari } } };

            // Both orders are dated 10 and 11 December, inside the range, and start in status New.
            var liste = Api.Post($"{url}/liste?status=New&startDate=2026-12-01&endDate=2026-12-31", ara);
            Assert.Equal(new[] { cari + "-1", cari + "-2" }, liste["Data"].Select(s => (string)s["SiparisNo"]));
            // Ordering by SiparisNo makes the first row the "-1" order.
            long id = (long)liste["Data"].First()["Id"];

            // The S1 line is marked cancelled in the database; the detail still returns both lines
            // and shows IptalMiktar 1 on S1.
            Api.Scalar("UPDATE ConnectSiparisKalemleri SET IptalMiktar = 1, Durum = 3 WHERE SiparisId = @p0 AND StokKodu = 'S1'", id);
            var detay = Api.Get($"{url}/detay?orderId={id}")["Data"];
            Assert.Equal(2, detay["SiparisKalems"].Count());
            Assert.Equal(1, (int)detay["SiparisKalems"].Single(k => (string)k["StokKodu"] == "S1")["IptalMiktar"]);
            Assert.Equal("Moda Cad. 1", (string)detay["TeslimatAdresi"]["TamAdres"]);
            Assert.Equal("1234567890", (string)detay["FaturaAdresi"]["VergiNumarasi"]);
            // The payment date given in SiparisEk comes back in the detail.
            Assert.Equal(new DateTime(2026, 12, 20), (DateTime)detay["SiparisEk"]["OdemeTarihi"]);

            // The customer-address route gives the order's addresses as the detail does; an unknown order none.
            var adres = Api.Get($"firma/x/musteri-adres/{id}?token={token}")["Data"];
            Assert.True((bool)adres["status"]);
            Assert.Equal(("Moda Cad. 1", "1234567890"), ((string)adres["data"]["TeslimatAdresi"]["TamAdres"], (string)adres["data"]["FaturaAdresi"]["VergiNumarasi"]));
            // An order Id of -1 exists nowhere, so the route answers Status false.
            Assert.False((bool)Api.Get($"firma/x/musteri-adres/-1?token={token}")["Status"]);

            // The batch mixes a real Id with -1; the call still succeeds overall and names -1 in
            // Description.
            var durum = Api.Post($"{url}/durum/degistir?status=Shipped", new[] { id, -1L });
            Assert.True((bool)durum["Status"]);
            Assert.Contains("-1", (string)durum["Description"]);
            // Only the moved order is Shipped; the "-2" order is still New.
            Assert.Equal(new[] { cari + "-1" }, Api.Post($"{url}/liste?status=Shipped&startDate=2026-12-01&endDate=2026-12-31", ara)["Data"].Select(s => (string)s["SiparisNo"]));
            Assert.Equal(new[] { cari + "-2" }, Api.Post($"{url}/liste?status=New&startDate=2026-12-01&endDate=2026-12-31", ara)["Data"].Select(s => (string)s["SiparisNo"]));

            Assert.False((bool)Api.Post($"api/b2c/{Api.YetkisizToken("Stok Kart")}/siparis/liste?status=All&startDate=2026-12-01&endDate=2026-12-31", ara)["Status"]);

            // A batch whose first order is not saved (its order row is gone) is not reported as saved, though the next one is.
            Api.Scalar("DELETE FROM ConnectSiparis WHERE Id = @p0", id);
            // The first entry repeats that platform order number with no date or order number; the
            // second is a new order "-3".
            var yarim = Api.Post($"api/b2c/{token}/siparis/kaydet", new object[]
            {
                new { MusteriIsim = "Ayşe Yılmaz", SiparisEk = new { Platform = 1, PlatformSiparisNo = cari + "-TY" }, SiparisKalems = new object[0] },
                new { SiparisTarihi = new DateTime(2026, 12, 12), SiparisNo = cari + "-3", SiparisEk = new { Platform = 1, PlatformApiId = 1, PlatformSiparisNo = cari + "-TY3", CariKodu = cari }, SiparisKalems = new object[0], TeslimatAdresi = new { }, FaturaAdresi = new { } },
            });
            // The batch reports Status false although its second order is saved.
            Assert.False((bool)yarim["Status"]);
            // The All listing shows "-2" and the new "-3"; "-1" is gone with its deleted row.
            Assert.Equal(new[] { cari + "-2", cari + "-3" }, Api.Post($"{url}/liste?status=All&startDate=2026-12-01&endDate=2026-12-31", ara)["Data"].Select(s => (string)s["SiparisNo"]));

            // A user who may only read the picking list neither saves orders nor moves them.
            string okur = Api.YetkisizToken("Toplama Listesi", true);
            // The read-only user's save is refused, so the Assert.True inside SiparisleriKaydet
            // throws TrueException.
            Assert.Throws<Xunit.Sdk.TrueException>(() => SiparisleriKaydet(okur));
            Assert.False((bool)Api.Post($"api/b2c/{okur}/siparis/durum/degistir?status=New", new[] { id })["Status"]);
        }

        [Fact]
        public void B2CProducts_AreListedWithStockAndShops_AndReadWithOptionsTagsAndVariants()
        {
            string token = Api.Token();
            string kod = Api.Benzersiz("TS");
            // SCOPE_IDENTITY() returns the new product Id as a decimal, converted to long.
            long urun = Convert.ToInt64(Api.Scalar("INSERT INTO ConnectUrunler (StokKodu, UrunAdi, KategoriId, MarkaId, Cinsiyet, ListeFiyati, SatisFiyati, Desi, Aktif, Secenekli) VALUES (@p0, 'Tişört', 0, 0, 'Kadın', 200, 150, 1, 1, 1); SELECT SCOPE_IDENTITY()", kod));
            // UrunId is set to the row's own Id right after insert.
            Api.Scalar("UPDATE ConnectUrunler SET UrunId = Id WHERE Id = @p0", urun);
            // Two variants, "-K" and "-M", belong to the product; only "-K" gets a stock card and
            // movements below.
            Api.Scalar("INSERT INTO ConnectUrunVaryasyonlar (UrunId, VaryasyonKodu, VaryasyonAdi, SatisFiyati, Sira) VALUES (@p0, @p1, 'Kırmızı', 150, 0), (@p0, @p2, 'Mavi', 155, 0)", urun, kod + "-K", kod + "-M");
            Api.Scalar("INSERT INTO StokKarti (StokKodu, StokAdi, SatisKdvOran) VALUES (@p0, 'Kırmızı', 10)", kod + "-K");
            // 10 units in ('G') and 3 out ('C') leave a balance of 10 - 3 = 7, which shows as the
            // list's Miktar and the "-K" option's Bakiye.
            Api.Scalar("INSERT INTO StokHareket (Tarih, StokKodu, Miktar, MalFazlasi, GCKod, Onay, SirketKodu, SubeKodu) VALUES ('2026-12-01', @p0, 10, 0, 'G', 1, 0, 0), ('2026-12-02', @p0, 3, 0, 'C', 1, 0, 0)", kod + "-K");
            // Images are inserted with Sira 2 before Sira 1; the detail returns them sorted as
            // a.png, b.png.
            Api.Scalar("INSERT INTO ConnectUrunEtiketler (UrunId, Etiket) VALUES (@p0, 'yaz'), (@p0, 'pamuk'); INSERT INTO ConnectUrunResimler (UrunId, Sira, Resim) VALUES (@p0, 2, 'b.png'), (@p0, 1, 'a.png'); INSERT INTO ConnectUrunAciklama (UrunId, Aciklama) VALUES (@p0, 'Pamuklu')", urun);
            // The shop setting's name is the product code, so the Yayin text below ends with kod.
            int dukkan = Convert.ToInt32(Api.Scalar("INSERT INTO ConnectApiAyarlari (Tip, PlatformId, DukkanAdi, Aktif, SirketKodu, SubeKodu) VALUES (0, 4, @p0, 1, 1, 1); SELECT SCOPE_IDENTITY()", kod));
            // The platform row keys on the shop setting's Id and holds its own sale price of 149,
            // not the product's 150.
            Api.Scalar("INSERT INTO ConnectUrunPlatform (UrunId, Platform, Yayin, ListeFiyati, SatisFiyati) VALUES (@p0, @p1, 1, 200, 149)", urun, dukkan);
            // One attribute per variant is copied from ConnectUrunVaryasyonlar, named Renk with
            // the variant's name as value.
            Api.Scalar("INSERT INTO ConnectUrunAttributes (UrunId, VaryasyonId, Platform, KategoriId, Name, Value) SELECT UrunId, Id, 1, 0, 'Renk', VaryasyonAdi FROM ConnectUrunVaryasyonlar WHERE UrunId = @p0", urun);

            // PageSize 1 still reports TotalCount 1, since only this product's code starts with
            // kod.
            var liste = Api.Post($"api/b2c/{token}/urun/liste", new { Page = 1, PageSize = 1, Search = new[] { new { Column = "UrunKodu", Operator = "StartWith", Value = kod } } });
            var satir = liste["Data"].Single();
            Assert.Equal(1, (int)liste["PageInfo"]["TotalCount"]);
            Assert.Equal(7m, (decimal)satir["Miktar"]);
            Assert.Equal("n11:" + kod, (string)satir["Yayin"]);
            Assert.Equal(",yaz ,pamuk", (string)satir["Etiketler"]);

            var detay = Api.Get($"api/b2c/{token}/urun/detay?urunId={urun}")["Data"];
            Assert.Equal(new[] { "a.png", "b.png" }, detay["Resims"].Select(r => (string)r["Resim"]));
            Assert.Equal(new[] { "yaz", "pamuk" }, detay["Etikets"].Select(e => (string)e));
            Assert.Equal("Pamuklu", (string)detay["Aciklama"]);
            // The "-M" variant has no stock card or movements, so its Bakiye is 0.
            Assert.Equal(new[] { 7, 0 }, detay["Secenekler"].Select(s => (int)s["Bakiye"]));
            // KdvOrani comes from the "-K" stock card's SatisKdvOran of 10.
            Assert.Equal(10, (int)detay["Secenekler"].First()["KdvOrani"]);
            Assert.Equal(new[] { "Kırmızı", "Mavi" }, detay["Secenekler"].Select(s => (string)s["PlatformAttributes"].Single()["Value"]));
            // The product's Barkod is its stock code and each option's Barkod is its variant code.
            Assert.Equal(new[] { kod, kod + "-K", kod + "-M" }, new[] { (string)detay["Barkod"] }.Concat(detay["Secenekler"].Select(s => (string)s["Barkod"])));
            Assert.Equal(149m, (decimal)detay["Platforms"].Single()["SatisFiyati"]);

            Assert.False((bool)Api.Get($"api/b2c/{Api.YetkisizToken("Stok Kart")}/urun/detay?urunId={urun}")["Status"]);
        }

        [Fact]
        public void Places_AreListedByTheirParent()
        {
            string token = Api.Token();
            string sehir = Api.Benzersiz("Şehir");
            // The place rows form a chain: each insert stores the parent's new Id, so each list
            // can be searched by its parent column.
            int sehirId = Convert.ToInt32(Api.Scalar("INSERT INTO Sehir (UlkeKodu, Sehir, PlakaNo) VALUES ('TR', @p0, 34); SELECT SCOPE_IDENTITY()", sehir));
            int ilceId = Convert.ToInt32(Api.Scalar("INSERT INTO Ilce (SehirId, Ilce) VALUES (@p0, 'Kadıköy'); SELECT SCOPE_IDENTITY()", sehirId));
            int semtId = Convert.ToInt32(Api.Scalar("INSERT INTO Semt (IlceId, Semt) VALUES (@p0, 'Moda'); SELECT SCOPE_IDENTITY()", ilceId));
            Api.Scalar("INSERT INTO MahalleKoy (SemtId, MahalleKoy, PostaKodu) VALUES (@p0, 'Caferağa', 34710)", semtId);
            // Ara turns the value into a string, since Search values are sent as text.
            object Ara(string kolon, object deger) => new { Page = 1, PageSize = 50, Search = new[] { new { Column = kolon, Operator = "Equals", Value = deger.ToString() } } };

            Assert.Equal(34, (int)Api.Post($"api/b2c/{token}/sehir/liste", Ara("Sehir", sehir))["Data"].Single()["PlakaNo"]);
            Assert.Equal("Kadıköy", (string)Api.Post($"api/b2c/{token}/ilce/liste", Ara("SehirId", sehirId))["Data"].Single()["Ilce"]);
            Assert.Equal("Moda", (string)Api.Post($"api/b2c/{token}/semt/liste", Ara("IlceId", ilceId))["Data"].Single()["Semt"]);
            // PostaKodu was stored as the number 34710 and is read back as an int.
            Assert.Equal(34710, (int)Api.Post($"api/b2c/{token}/mahalle-koy/liste", Ara("SemtId", semtId))["Data"].Single()["PostaKodu"]);
            Assert.False((bool)Api.Post($"api/b2c/{Api.YetkisizToken("Stok kodları")}/sehir/liste", Ara("Sehir", sehir))["Status"]);
        }
    }
}
