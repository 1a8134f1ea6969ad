/*
 * Integration tests for the stock endpoints: cards, depots, group and report codes, special price
 * lists, Excel export, image upload, counts, serial lots, product-customer matching and recipes.
 * Each test calls the API over HTTP with the class's token and stock code, seeds tables directly
 * with Api.Scalar where needed, and checks the JSON envelope. Derived codes such as stok + "2" or
 * stok + "M" keep a test's extra cards apart from its main one. The export and image tests use
 * Api.Http directly, because they read a binary file or send multipart content.
 */
using Britevan.Backup;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// Stock cards, depots, group and report codes, price lists, Excel export, images, counts,
    /// serial lots, product-customer matching and recipes.
    /// </summary>
    public class StokTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets a fresh token and
        /// its own stock code.
        /// </summary>
        private readonly string token = Api.Token();
        private readonly string stok = Api.Benzersiz("S");

        /// <summary>
        /// The barcode is the code plus "B", which lets the read test look a card up by barcode.
        /// </summary>
        private object Kart(string kod, string ad, decimal fiyat) => new { StokKodu = kod, StokAdi = ad, OlcuBirim1 = "AD", OlcuBirim2 = "KL", SatisFiyat1 = fiyat, Barkod1 = kod + "B" };

        [Fact]
        public void StockCards_AreSavedReadListedEditedDeleted_AndADuplicateCodeIsRefused()
        {
            Assert.True((bool)Api.Post($"api/stok/{token}/kaydet", Kart(stok, "Kurşun kalem", 10))["Status"]);
            // A second save with the same StokKodu is refused, whatever the other fields hold.
            Assert.False((bool)Api.Post($"api/stok/{token}/kaydet", Kart(stok, "Başka", 1))["Status"]);
            Api.Post($"api/stok/{token}/kaydet", Kart(stok + "2", "Defter", 25));
            // Excluded for branch 2 only: still listed and read in branch 1.
            Api.Scalar("INSERT INTO SubeStokHaricTutulacak (StokKodu, SirketKodu, SubeKodu) VALUES (@p0, 1, 2)", stok);

            // PageSize 1 with ascending StokAdi: TotalCount reports both matching cards, while the
            // single row returned is "Defter", which sorts before "Kurşun kalem".
            var liste = Api.Post($"api/stok/{token}/liste", new { PageSize = 1, OrderColumn = "StokAdi", Order = "ASC", Search = new[] { new { Column = "StokKodu", Operator = "StartWith", Value = stok } } });
            Assert.Equal(2, (int)liste["PageInfo"]["TotalCount"]);
            Assert.Equal("Defter", (string)liste["Data"].Single()["StokAdi"]);
            // The oku endpoint is given the barcode and returns the card's StokKodu.
            Assert.Equal(stok, (string)Api.Get($"api/stok/{token}/oku?stokKodu={stok}B")["Data"]["StokKodu"]);

            Assert.True((bool)Api.Put($"api/stok/{token}/duzelt", Kart(stok, "Kurşun kalem 2B", 12))["Status"]);
            Assert.Equal(12m, (decimal)Api.Get($"api/stok/{token}/oku?stokKodu={stok}")["Data"]["SatisFiyat1"]);
            Assert.True((bool)Api.Delete($"api/stok/{token}/sil?stokKodu={stok}")["Status"]);
            // After the delete, only stok + "2" still starts with this code.
            Assert.Equal(1, (int)Api.Post($"api/stok/{token}/liste", new { Search = new[] { new { Column = "StokKodu", Operator = "StartWith", Value = stok } } })["PageInfo"]["TotalCount"]);
        }

        [Fact]
        public void Depots_OfTheBranch_AreListedAndRead()
        {
            // A random smallint code from 1000 to 29999, so depo + 1 still fits; depo belongs to
            // branch 1 and depo + 1 to branch 2.
            short depo = (short)new Random().Next(1000, 30000);
            Api.Scalar("INSERT INTO StokDepo (DepoKodu, DepoAdi, SirketKodu, SubeKodu) VALUES (@p0, 'Ana Depo', 1, 1), (@p1, 'Başka Şube', 1, 2)", depo, depo + 1);
            var depolar = Api.Post($"api/stok/{token}/depo/liste", new { PageSize = 100 })["Data"];
            Assert.Contains(depolar, d => (int)d["DepoKodu"] == depo);
            // The listing shows the branch 1 depot and leaves out the branch 2 one.
            Assert.DoesNotContain(depolar, d => (int)d["DepoKodu"] == depo + 1);
            Assert.Equal("Ana Depo", (string)Api.Get($"api/stok/{token}/depo/oku?depoKodu={depo}")["Data"]["DepoAdi"]);
        }

        [Theory]
        [InlineData("grupkodu")]
        [InlineData("raporkod1")]
        [InlineData("raporkod2")]
        [InlineData("raporkod3")]
        [InlineData("raporkod4")]
        [InlineData("raporkod5")]
        public void GroupAndReportCodes_AreSavedEditedDeleted_AndThoseExcludedForTheBranchAreHidden(string kod)
        {
            // The theory runs once for each code kind, on the same URL pattern, with both codes
            // cut to their first eight characters.
            string grup = Api.Benzersiz("G").Substring(0, 8), haric = Api.Benzersiz("H").Substring(0, 8);
            Assert.True((bool)Api.Post($"api/stok/{token}/{kod}/kaydet", new { GrupKodu = grup, GrupAciklama = "Kırtasiye", Aktif = true })["Status"]);
            // Saving the same GrupKodu again is refused.
            Assert.False((bool)Api.Post($"api/stok/{token}/{kod}/kaydet", new { GrupKodu = grup, GrupAciklama = "İkinci kez", Aktif = true })["Status"]);
            // This code is saved with an exclusion for company 1, branch 1, and the list below
            // must not show it.
            Assert.True((bool)Api.Post($"api/stok/{token}/{kod}/kaydet", new { GrupKodu = haric, GrupAciklama = "Gıda", Aktif = true, HaricTutulacakSubes = new[] { new { SirketKodu = 1, SubeKodu = 1 } } })["Status"]);
            Assert.True((bool)Api.Put($"api/stok/{token}/{kod}/duzelt", new { GrupKodu = grup, GrupAciklama = "Kırtasiye ürünleri", Aktif = true })["Status"]);

            var liste = Api.Post($"api/stok/{token}/{kod}/liste", new { PageSize = 100 })["Data"];
            Assert.Equal("Kırtasiye ürünleri", (string)liste.Single(g => (string)g["GrupKodu"] == grup)["GrupAciklama"]);
            Assert.DoesNotContain(liste, g => (string)g["GrupKodu"] == haric);
            Assert.True((bool)Api.Delete($"api/stok/{token}/{kod}/sil?grupKodu={grup}")["Status"]);
            // After the delete the edited code is gone from the list.
            Assert.DoesNotContain(Api.Post($"api/stok/{token}/{kod}/liste", new { PageSize = 100 })["Data"], g => (string)g["GrupKodu"] == grup);
        }

        [Fact]
        public void SpecialPriceList_ShowsOnlyALiveListOfTheKindAsked()
        {
            Api.Post($"api/stok/{token}/kaydet", Kart(stok, "Silgi", 5));
            string canli = Api.Benzersiz("F"), eski = Api.Benzersiz("F");
            // Two sales ('S') lists for company 1, branch 1: canli runs to 2099-12-31, while eski
            // ended on 2021-01-01.
            Api.Scalar("INSERT INTO FiyatListesiTanim (Kodu, Aktif, ListeTipi, BaslangicTarihi, BitisTarihi, SirketKodu, SubeKodu) VALUES (@p0, 1, 'S', '2020-01-01', '2099-12-31', 1, 1), (@p1, 1, 'S', '2020-01-01', '2021-01-01', 1, 1)", canli, eski);
            Api.Scalar("INSERT INTO FiyatListesi (FiyatKodu, StokKodu, DovizTipi, Fiyat1) VALUES (@p0, @p2, '0', 4.5), (@p1, @p2, '0', 3)", canli, eski, stok);
            // The exclusion is for branch 2 only, so canli is still expected to show below.
            Api.Scalar("INSERT INTO SubeFiyatHaricTutulacak (FiyatKodu, SirketKodu, SubeKodu) VALUES (@p0, 1, 2)", canli);

            // Satis matches the 'S' list and returns its 4.5 price; Alis returns nothing for the
            // same code; the expired list returns nothing.
            Assert.Equal(4.5m, (decimal)Api.Post($"api/stok/{token}/fiyat/ozel?listeTipi=Satis&fiyatKodu={canli}", new { })["Data"].Single()["Fiyat1"]);
            Assert.Empty(Api.Post($"api/stok/{token}/fiyat/ozel?listeTipi=Alis&fiyatKodu={canli}", new { })["Data"]);
            Assert.Empty(Api.Post($"api/stok/{token}/fiyat/ozel?listeTipi=Satis&fiyatKodu={eski}", new { })["Data"]);
        }

        [Fact]
        public void ExcelExport_HoldsTheListedCards()
        {
            Api.Post($"api/stok/{token}/kaydet", Kart(stok, "Cetvel", 7));
            // Posts an export for this card, checks the xlsx content type, opens the workbook as a
            // zip and returns the first worksheet XML as text. A null column list exports the
            // model's own columns, with headers such as StokKodu.
            string Sayfa(object[] kolonlar)
            {
                var istek = new { exportList = 0, filters = new { Search = new[] { new { Column = "StokKodu", Operator = "Equals", Value = stok } } }, columns = kolonlar };
                var cevap = Api.Http.PostAsync($"api/stok/{token}/export/excel", new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(istek), System.Text.Encoding.UTF8, "application/json")).Result;
                Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", cevap.Content.Headers.ContentType.MediaType);
                using (var zip = new ZipArchive(new MemoryStream(cevap.Content.ReadAsByteArrayAsync().Result)))
                    return new StreamReader(zip.Entries.First(e => e.FullName.StartsWith("xl/worksheets/")).Open()).ReadToEnd();
            }
            string sayfa = Sayfa(null);
            // Cell text sits between '>' and '<', and the asserts expect values written in the
            // sheet XML itself.
            Assert.Contains(">StokKodu<", sayfa);
            Assert.Contains(">" + stok + "<", sayfa);
            Assert.Contains(">Cetvel<", sayfa);

            // Columns asked in another order than the model's: each row's cells follow them, as the header does.
            sayfa = Sayfa(new object[] { new { FieldName = "StokAdi", Caption = "Ad" }, new { FieldName = "StokKodu", Caption = "Kod" } });
            // With Ad before Kod in the request, the header and the row cells both follow that
            // order.
            Assert.True(sayfa.IndexOf(">Ad<") < sayfa.IndexOf(">Kod<"));
            Assert.True(sayfa.IndexOf(">Cetvel<") < sayfa.IndexOf(">" + stok + "<"));
        }

        [Fact]
        public void Images_AreStoredUnderUploads_ListedWithTheirAddress_AndTheirRowDeleted()
        {
            Api.Post($"api/stok/{token}/kaydet", Kart(stok, "Kalemlik", 30));
            // Two files in one multipart form, sent under the part names "on" and "arka".
            var form = new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 1, 2, 3 }), "on", "on.png" }, { new ByteArrayContent(new byte[] { 4, 5 }), "arka", "arka.png" } };
            // The multipart call goes through Api.Http, so Status is checked in the raw JSON text.
            Assert.Contains("\"Status\":true", Api.Http.PostAsync($"api/stok/{token}/resim/kaydet?stokKodu={stok}", form).Result.Content.ReadAsStringAsync().Result);

            var resimler = Api.Get($"api/stok/{token}/resim/oku?stokKodu={stok}")["Data"];
            var on = resimler.Single(r => (string)r["ResimAdi"] == "on.png");
            // The first image of the upload is marked as the default.
            Assert.True((bool)on["Varsayilan"]);
            // ResimYolu is a file path that the test process can read, and it holds the uploaded
            // bytes.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes((string)on["ResimYolu"]));
            // SitePath is built from the host, the uploads folder, the stock code and the file
            // name, and the server serves the file at that address.
            Assert.Equal($"http://127.0.0.1:8080/uploads/{stok}/on.png", (string)on["SitePath"]);
            Assert.Equal(new byte[] { 1, 2, 3 }, Api.Http.GetByteArrayAsync((string)on["SitePath"]).Result);

            Assert.True((bool)Api.Delete($"api/stok/{token}/resim/sil?id={on["Id"]}")["Status"]);
            Assert.Equal("arka.png", (string)Api.Get($"api/stok/{token}/resim/oku?stokKodu={stok}")["Data"].Single()["ResimAdi"]);
            // A later upload is numbered after the product's images and leaves the default alone.
            var ek = new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 6 }), "yan", "yan.png" } };
            Assert.Contains("\"Status\":true", Api.Http.PostAsync($"api/stok/{token}/resim/kaydet?stokKodu={stok}", ek).Result.Content.ReadAsStringAsync().Result);
            var yan = Api.Get($"api/stok/{token}/resim/oku?stokKodu={stok}")["Data"].Single(r => (string)r["ResimAdi"] == "yan.png");
            // Only arka.png is left, yet the new image gets Sira 3, not 2, so the number is not
            // the count of remaining images plus one.
            Assert.Equal((3, false), ((int)yan["Sira"], (bool)yan["Varsayilan"]));
        }

        [Fact]
        public void Counts_TakeTheNextCode_AndACodeIsUsedOnce()
        {
            // A series of "S" plus three digits, with no counts yet.
            string seri = "S" + new Random().Next(100, 1000);
            // A series with no counts gives the series plus an 11-digit number, 00000000001.
            Assert.Equal(seri + "00000000001", (string)Api.Get($"api/stok/{token}/sayim/yeni-sayim-kodu?seri={seri}")["Data"]);
            // Code 5 is used, skipping the suggested 1.
            string kod = seri + "00000000005";
            var satirlar = new[] { new { SayimKodu = kod, StokKodu = stok, DepoKodu = 1, Miktar = 5, Tarih = "2026-12-14" }, new { SayimKodu = kod, StokKodu = stok + "2", DepoKodu = 1, Miktar = 3, Tarih = "2026-12-14" } };
            Assert.True((bool)Api.Post($"api/stok/{token}/sayim/kaydet", satirlar)["Status"]);
            Assert.Equal(2, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM Sayim WHERE SayimKodu = @p0", kod)));
            // The next suggestion is 6, one past the highest code used, not 2.
            Assert.Equal(seri + "00000000006", (string)Api.Get($"api/stok/{token}/sayim/yeni-sayim-kodu?seri={seri}")["Data"]);
            // Saving lines with a code already in Sayim is refused.
            Assert.False((bool)Api.Post($"api/stok/{token}/sayim/kaydet", satirlar)["Status"]);
            // Lines without a count code, which the parameters don't ask for, are stored all the same.
            Assert.True((bool)Api.Post($"api/stok/{token}/sayim/kaydet", new[] { new { StokKodu = stok, DepoKodu = 1, Miktar = 2, Tarih = "2026-12-15" } })["Status"]);
            Assert.Equal(1, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM Sayim WHERE SayimKodu IS NULL AND StokKodu = @p0", stok)));
        }

        [Fact]
        public void SerialLots_CountWhatWasRedeemed_FreezeAndUnfreeze_AndStoredCodesAreChecked()
        {
            Api.Post($"api/stok/{token}/kaydet", Kart(stok, "Hediye çeki", 100));
            string cari = Api.Benzersiz("C");
            Api.Scalar("INSERT INTO CariKarti (CariKodu, CariIsim) VALUES (@p0, 'Mağaza')", cari);
            // Serial numbers are stored encrypted with this Crypto; check-codes is sent the plain
            // codes and is expected to find them.
            var crypto = new Crypto("test");
            string fis = Api.Benzersiz("LOT");
            // A lot movement ('G') of 3 units with its own FisNo, then a sale ('C') of 1 unit to
            // the customer.
            long lot = Convert.ToInt64(Api.Scalar("INSERT INTO StokHareket (StokKodu, GcKod, Miktar, Onay, Tarih, FisNo) VALUES (@p0, 'G', 3, 1, '2026-12-01', @p1); SELECT SCOPE_IDENTITY()", stok, fis));
            long satis = Convert.ToInt64(Api.Scalar("INSERT INTO StokHareket (StokKodu, GcKod, Miktar, Onay, Tarih, CariKod) VALUES (@p0, 'C', 1, 1, '2026-12-05', @p1); SELECT SCOPE_IDENTITY()", stok, cari));
            // Three serials on the lot: A1 and A2 run to 2099, while A3 expired in 2020.
            foreach (var (kod, skt) in new[] { ("A1", "2099-01-01"), ("A2", "2099-01-01"), ("A3", "2020-01-01") })
                Api.Scalar("INSERT INTO StokSeri (SeriNo, GCKod, Miktar, StokHareketId, Tarih, StokKodu, SonKullanmaTarihi) VALUES (@p0, 'G', 1, @p1, '2026-12-01', @p2, @p3)", crypto.EncryptString(stok + kod), lot, stok, skt);
            // A1 also has a 'C' row on the sale movement, which makes it the one redeemed serial.
            Api.Scalar("INSERT INTO StokSeri (SeriNo, GCKod, Miktar, StokHareketId, Tarih, StokKodu) VALUES (@p0, 'C', 1, @p1, '2026-12-05', @p2)", crypto.EncryptString(stok + "A1"), satis, stok);

            var ara = new { Search = new[] { new { Column = "ProductCode", Operator = "Equals", Value = stok } } };
            var parti = Api.Post($"api/stok/{token}/seri/batch", ara)["Data"].Single();
            // Quantity 3 from the lot, Redeemed 1 from A1's sale row, and Avaible 3 - 1 = 2.
            Assert.Equal((3, 1, 2, "Enabled"), ((int)parti["Quantity"], (int)parti["Redeemed"], (int)parti["Avaible"], (string)parti["Status"]));
            string sira = (string)Api.Post($"api/stok/{token}/seri/batch/product/{stok}", new { })["Data"].Single()["Sequence"];
            // Sequence is not the plain FisNo, but it is valid Base64.
            Assert.NotEqual(fis, sira);
            Assert.NotEmpty(Convert.FromBase64String(sira));

            // The last path segment true freezes the lot, and false unfreezes it.
            Assert.True((bool)Api.Get($"api/stok/{token}/seri/batch/{lot}/true")["Status"]);
            Assert.Equal("Frozen", (string)Api.Post($"api/stok/{token}/seri/batch", ara)["Data"].Single()["Status"]);
            var durum = Api.Get($"api/stok/{token}/seri/batch/inventory-status?stokKodu={stok}")["Data"];
            // Frozen counts the whole lot quantity of 3, and Redeemed still counts A1.
            Assert.Equal((3, 1), ((int)durum["Frozen"], (int)durum["Redeemed"]));
            Api.Get($"api/stok/{token}/seri/batch/{lot}/false");
            Assert.Equal("Enabled", (string)Api.Post($"api/stok/{token}/seri/batch", ara)["Data"].Single()["Status"]);

            // Results come back in the order sent. "YOK" is not found, and A3 is found but expired
            // because of its 2020 date.
            var kodlar = Api.Post($"api/stok/{token}/seri/check-codes", new[] { stok + "A1", stok + "A2", "YOK", stok + "A3" })["Data"];
            Assert.Equal(new[] { true, true, false, true }, kodlar.Select(k => (bool)k["Found"]));
            Assert.Equal(new[] { false, false, false, true }, kodlar.Select(k => (bool)k["Expired"]));
            // A1's merchant and pull date come from the sale movement's customer and date; A2 has
            // no sale, so its PullDate is null.
            Assert.Equal("Mağaza", (string)kodlar[0]["MerchantName"]);
            Assert.Equal(new DateTime(2026, 12, 5), (DateTime)kodlar[0]["PullDate"]);
            Assert.Equal(JTokenType.Null, kodlar[1]["PullDate"].Type);
        }

        [Fact]
        public void ProductCustomerMatching_IsSavedEdited_AndListedWithWhatIsLeft()
        {
            Api.Post($"api/stok/{token}/kaydet", Kart(stok, "Kupon", 50));
            string cari = Api.Benzersiz("C");
            Api.Scalar("INSERT INTO CariKarti (CariKodu, CariIsim) VALUES (@p0, 'Bayi')", cari);
            Assert.True((bool)Api.Post($"api/stok/{token}/cari-eslestir/kaydet", new { StokKodu = stok, CariKodu = cari, Fiyat = 9, Limit = 100, Aktif = true })["Status"]);
            // A second matching for the same product and customer is refused.
            Assert.False((bool)Api.Post($"api/stok/{token}/cari-eslestir/kaydet", new { StokKodu = stok, CariKodu = cari, Fiyat = 7, Limit = 10, Aktif = true })["Status"]);
            // The edit changes the price to 8 and the limit to 40.
            Assert.True((bool)Api.Put($"api/stok/{token}/cari-eslestir/duzelt", new { StokKodu = stok, CariKodu = cari, Fiyat = 8, Limit = 40, Aktif = true })["Status"]);
            long satis = Convert.ToInt64(Api.Scalar("INSERT INTO StokHareket (StokKodu, GcKod, Miktar, Onay, Tarih, CariKod) VALUES (@p0, 'C', 4, 1, '2026-12-05', @p1); SELECT SCOPE_IDENTITY()", stok, cari));
            // A sale of 4 units of this product to the customer, with a serial row on it.
            Api.Scalar("INSERT INTO StokSeri (SeriNo, GCKod, Miktar, StokHareketId, StokKodu) VALUES ('x', 'C', 4, @p0, @p1)", satis, stok);
            Api.Post($"api/stok/{token}/kaydet", Kart(stok + "G", "Başka kupon", 20));
            // Two units of another product sold to the same customer, which must not count toward
            // this matching.
            long baska = Convert.ToInt64(Api.Scalar("INSERT INTO StokHareket (StokKodu, GcKod, Miktar, Onay, Tarih, CariKod) VALUES (@p0, 'C', 2, 1, '2026-12-05', @p1); SELECT SCOPE_IDENTITY()", stok + "G", cari));
            Api.Scalar("INSERT INTO StokSeri (SeriNo, GCKod, Miktar, StokHareketId, StokKodu) VALUES (@p0, 'C', 2, @p1, @p2)", Api.Benzersiz("y"), baska, stok + "G");

            var eslesme = Api.Post($"api/stok/{token}/cari-eslestir/liste?stokKodu={stok}", new { })["Data"].Single();
            Assert.Equal((8m, 40), ((decimal)eslesme["Fiyat"], (int)eslesme["Limit"]));
            // Alinan counts only this product's 4 units, and Kalan is 40 - 4 = 36.
            Assert.Equal((4, 36), ((int)eslesme["Alinan"], (int)eslesme["Kalan"]));
            // The invited list for the customer shows the same matching, with Redeemed equal to
            // Alinan.
            var davet = Api.Post($"api/stok/{token}/cari-eslestir/invited/liste?cariKodu={cari}", new { })["Data"].Single();
            Assert.Equal((stok, "Kupon", 8m, 40), ((string)davet["ProductCode"], (string)davet["ProductName"], (decimal)davet["Price"], (int)davet["Limit"]));
            Assert.Equal((int)eslesme["Alinan"], (int)davet["Redeemed"]);
        }

        [Fact]
        public void Recipes_AreSavedReadListedEditedAndDeleted_ComponentByComponent()
        {
            string mamul = stok + "M", un = stok + "U", seker = stok + "S";
            // Three cards with KG as unit 1 and GR as unit 2.
            foreach (var (kod, ad) in new[] { (mamul, "Kek"), (un, "Un"), (seker, "Şeker") })
                Api.Post($"api/stok/{token}/kaydet", new { StokKodu = kod, StokAdi = ad, OlcuBirim1 = "KG", OlcuBirim2 = "GR" });
            // OlcuBirim "0" and "1" pick unit 1 or unit 2 of the raw material's card: Un reads
            // back as KG and Şeker as GR.
            var recete = new { Id = 0, StokKodu = mamul, MamulMu = true, FormulToplami = 2, Bilesens = new[] { new { Id = 0, HammaddeKodu = un, Miktar = 1.5m, OlcuBirim = "0" }, new { Id = 0, HammaddeKodu = seker, Miktar = 0.5m, OlcuBirim = "1" } } };
            Assert.True((bool)Api.Post($"api/stok/{token}/recete/kaydet", recete)["Status"]);

            var bilesenler = Api.Post($"api/stok/{token}/recete/oku?mamulKodu={mamul}", new { })["Data"];
            Assert.Equal(new[] { ("Un", "KG"), ("Şeker", "GR") }, bilesenler.Select(b => ((string)b["HammaddeAdi"], (string)b["OlcuBirim"])));
            // The Equals search on StokKodu gives this recipe's header, whose Id is used to edit
            // and delete it.
            var baslik = Api.Post($"api/stok/{token}/recete/liste", new { PageSize = 100, Search = new[] { new { Column = "StokKodu", Operator = "Equals", Value = mamul } } })["Data"].Single();
            // The table-qualified name filters the same column, and a null search list filters nothing.
            Assert.Equal((int)baslik["Id"], (int)Api.Post($"api/stok/{token}/recete/liste", new { PageSize = 100, Search = new[] { new { Column = "Recete.StokKodu", Operator = "Equals", Value = mamul } } })["Data"].Single()["Id"]);
            Assert.Contains(Api.Post($"api/stok/{token}/recete/liste", new { PageSize = 100, Search = (object)null })["Data"], r => (string)r["StokKodu"] == mamul);

            int seker_id = (int)bilesenler.Last()["Id"];
            // Components with their existing Id are updated, and the one with Id 0 is added. Un
            // goes to 2, and a second Şeker line is added with unit "0".
            var duzelt = new { Id = (int)baslik["Id"], StokKodu = mamul, MamulMu = true, FormulToplami = 3, Bilesens = new object[] { new { Id = (int)bilesenler.First()["Id"], HammaddeKodu = un, Miktar = 2m, OlcuBirim = "0" }, new { Id = seker_id, HammaddeKodu = seker, Miktar = 0.5m, OlcuBirim = "1" }, new { Id = 0, HammaddeKodu = seker, Miktar = 0.5m, OlcuBirim = "0" } } };
            Assert.True((bool)Api.Put($"api/stok/{token}/recete/duzelt", duzelt)["Status"]);
            // Quantities are sorted before comparing, because the test does not rely on the order
            // they are returned in.
            Assert.Equal(new[] { 0.5m, 0.5m, 2m }, Api.Post($"api/stok/{token}/recete/oku?mamulKodu={mamul}", new { })["Data"].Select(b => (decimal)b["Miktar"]).OrderBy(m => m));

            // Deleting one component by its Id leaves the other two.
            Assert.True((bool)Api.Delete($"api/stok/{token}/recete/sil/bilesen/{seker_id}")["Status"]);
            Assert.Equal(2, Api.Post($"api/stok/{token}/recete/oku?mamulKodu={mamul}", new { })["Data"].Count());
            // Deleting the header by its Id also leaves no ReceteBilesen rows for the product, as
            // the last assert checks.
            Assert.True((bool)Api.Delete($"api/stok/{token}/recete/sil/{baslik["Id"]}")["Status"]);
            Assert.DoesNotContain(Api.Post($"api/stok/{token}/recete/liste", new { PageSize = 100 })["Data"], r => (string)r["StokKodu"] == mamul);
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM ReceteBilesen WHERE MamulKodu = @p0", mamul)));
        }

        [Fact]
        public void Stock_IsRefusedToAUserWithoutTheRight()
        {
            // Each token lacks only the right it is named by: stock cards, report code 3 and
            // recipes.
            Assert.False((bool)Api.Post($"api/stok/{Api.YetkisizToken("Stok Kart")}/liste", new { })["Status"]);
            Assert.False((bool)Api.Post($"api/stok/{Api.YetkisizToken("Stok kod-3")}/raporkod3/liste", new { })["Status"]);
            Assert.False((bool)Api.Post($"api/stok/{Api.YetkisizToken("Reçete")}/recete/liste", new { })["Status"]);
        }
    }
}
