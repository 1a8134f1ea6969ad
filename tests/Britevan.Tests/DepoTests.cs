/*
 * Tests the warehouse flow from picking through packing to invoice, plus the cargo labels and
 * transfers between depots. Hazirla builds the shared fixture for each run. It creates two stock
 * cards with stock, posts two marketplace orders through the B2C route, looks up their Ids by
 * order number, and writes a picking list with one line per order line. Later steps depend on the
 * earlier ones: picking entries feed the serials that packing and invoicing use, and forced
 * finishing lets a list close while lines are still open. Read-only and rightless tokens check
 * that each writing route refuses them.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// Picking lists, cargo labels, packing, marketplace order to invoice, transfers between depots.
    /// </summary>
    public class DepoTests
    {
        /// <summary>
        /// A read-only request body for the first page of up to 50 rows with no filter, shared by
        /// the listing calls.
        /// </summary>
        private static readonly object TumSayfa = new { Page = 1, PageSize = 50, Search = new object[0] };

        /// <summary>
        /// Two stock cards (the first serial-tracked when asked), a marketplace setting and two orders saved through the
        /// B2C order route (order 1: 2 of the first and 1 of the second card, order 2: 1 of the first), and a picking
        /// list holding their lines. Returns the codes, the order ids and the picking list id.
        /// </summary>
        private static (string Kod1, string Kod2, string Barkod1, long Siparis1, long Siparis2, long Toplama) Hazirla(string token, bool seriTakibi)
        {
            // One fresh code prefixes both stock codes, the barcode, the shop name, the order
            // numbers and the picking list's BelgeNo.
            string kod = Api.Benzersiz("D");
            string kod1 = kod + "A", kod2 = kod + "B", barkod1 = "869" + kod;
            // Only the first card has a barcode, and its CikisSeri is "E" when serial tracking is
            // asked for; the second card is never serial-tracked.
            Api.Scalar("INSERT INTO StokKarti (StokKodu, StokAdi, SatisKdvOran, Barkod1, CikisSeri, Pay1, Payda1, Pay2, Payda2) VALUES (@p0, 'Kalem', 20, @p2, @p3, 1, 1, 1, 1), (@p1, 'Defter', 10, NULL, 'H', 1, 1, 1, 1)", kod1, kod2, barkod1, seriTakibi ? "E" : "H");
            // 20 of the first card and 5 of the second are put in stock for company 1, branch 1.
            Api.Scalar("INSERT INTO StokHareket (Tarih, StokKodu, Miktar, MalFazlasi, GCKod, Onay, SirketKodu, SubeKodu) VALUES ('2026-12-01', @p0, 20, 0, 'G', 1, 1, 1), ('2026-12-01', @p1, 5, 0, 'G', 1, 1, 1)", kod1, kod2);
            // The new setting's Id becomes PlatformApiId on both orders.
            int api = Convert.ToInt32(Api.Scalar("INSERT INTO ConnectApiAyarlari (Tip, PlatformId, DukkanAdi, Aktif, SirketKodu, SubeKodu) VALUES (0, 1, @p0, 1, 1, 1); SELECT SCOPE_IDENTITY()", kod));
            // Siparis builds an order body whose platform order number equals its own order
            // number.
            object Siparis(string no, int toplam, object[] kalemler) => new
            {
                SiparisTarihi = new DateTime(2026, 12, 10), SiparisNo = no, MusteriIsim = "Ayşe Yılmaz", MusteriEmail = no + "@example.com", Toplam = toplam, OdemeTipi = "Havale / EFT",
                SiparisEk = new { Platform = 1, PlatformApiId = api, PlatformSiparisNo = no, PlatformDurum = "Created" },
                SiparisKalems = kalemler,
                TeslimatAdresi = new { AdiSoyadi = "Ayşe Yılmaz", Sehir = "İstanbul", Ilce = "Kadıköy", TamAdres = "Moda Cad. 1", PostaKodu = "34710", Telefon = "5551112233" },
                FaturaAdresi = new { AdiSoyadi = "Ayşe Yılmaz", Sehir = "İstanbul", Ilce = "Kadıköy", TamAdres = "Moda Cad. 1", PostaKodu = "34710", Telefon = "5551112233", VergiDairesi = "Kadıköy", VergiNumarasi = "1234567890" },
            };
            var kayit = Api.Post($"api/b2c/{token}/siparis/kaydet", new[]
            {
                Siparis(kod + "-1", 150, new object[] { new { StokKodu = kod1, UrunAdi = "Kalem", Miktar = 2, Fiyat = 50, Tutar = 100, PlatformSatirId = "1" }, new { StokKodu = kod2, UrunAdi = "Defter", Miktar = 1, Fiyat = 50, Tutar = 50, PlatformSatirId = "2" } }),
                Siparis(kod + "-2", 50, new object[] { new { StokKodu = kod1, UrunAdi = "Kalem", Miktar = 1, Fiyat = 50, Tutar = 50, PlatformSatirId = "3" } }),
            });
            Assert.True((bool)kayit["Status"], kayit.ToString());
            // The save reply is not used for Ids; each order is found again by its SiparisNo.
            long siparis1 = Convert.ToInt64(Api.Scalar("SELECT Id FROM ConnectSiparis WHERE SiparisNo = @p0", kod + "-1"));
            long siparis2 = Convert.ToInt64(Api.Scalar("SELECT Id FROM ConnectSiparis WHERE SiparisNo = @p0", kod + "-2"));
            // The picking list starts with Durum 0, which the list route shows as "Beklemede".
            long toplama = Convert.ToInt64(Api.Scalar("INSERT INTO SiparisToplama (Donem, BelgeNo, Tarih, Durum, SirketKodu, SubeKodu) VALUES (2026, @p0, '2026-12-12', 0, 1, 1); SELECT SCOPE_IDENTITY()", kod));
            // Three lines in depot 1: order 1 has 2 of the first card and 1 of the second, and
            // order 2 has 1 of the first, so the first card totals 3.
            Api.Scalar("INSERT INTO SiparisToplamaHareket (SiparisToplamaId, SiparisId, SiparisTipi, SiparisNo, StokKodu, Aciklama, DepoKodu, SiparisMiktar) VALUES (@p0, @p1, 'I', @p3, @p4, 'Kalem', 1, 2), (@p0, @p1, 'I', @p3, @p5, 'Defter', 1, 1), (@p0, @p2, 'I', @p6, @p4, 'Kalem', 1, 1)",
                toplama, siparis1, siparis2, kod + "-1", kod1, kod2, kod + "-2");
            return (kod1, kod2, barkod1, siparis1, siparis2, toplama);
        }

        /// <summary>
        /// A first-page search body with one Equals filter; the value is sent as a string.
        /// </summary>
        private static object Ara(string kolon, object deger) => new { Page = 1, PageSize = 50, Search = new[] { new { Column = kolon, Operator = "Equals", Value = deger.ToString() } } };

        [Fact]
        public void PickingList_TakesBarcodesAndSerials_RefusesTooMany_AndFinishesWithOpenLinesOnlyWhenForced()
        {
            string token = Api.Token();
            var d = Hazirla(token, true);
            string url = $"api/depo/{token}/toplama";

            // Before any picking, the list created by Hazirla is listed as "Beklemede".
            Assert.Equal("Beklemede", (string)Api.Post($"{url}/liste", Ara("Id", d.Toplama))["Data"].Single()["Durum"]);
            // The stock is named by its barcode; 3 units with 3 serials cover both orders' lines
            // of the first card (2 + 1).
            var giris = Api.Post($"{url}/{d.Toplama}/giris", new { StokKodu = d.Barkod1, ToplananMiktar = 3, Seris = new[] { new { SeriNo = d.Kod1 + "-S1", Miktar = 1 }, new { SeriNo = d.Kod1 + "-S2", Miktar = 1 }, new { SeriNo = d.Kod1 + "-S3", Miktar = 1 } } });
            Assert.True((bool)giris["Status"], giris.ToString());
            // The serials follow the quantities: two on order 1's line, the third on order 2's.
            string seriler = "SELECT COUNT(*) FROM SiparisToplamaHareketSeri S JOIN SiparisToplamaHareket H ON H.Id = S.ToplamaHareketId WHERE H.SiparisId = @p0";
            Assert.Equal((2, 1), (Convert.ToInt32(Api.Scalar(seriler, d.Siparis1)), Convert.ToInt32(Api.Scalar(seriler, d.Siparis2))));
            Assert.Equal(d.Kod1 + "-S3", (string)Api.Scalar(seriler.Replace("COUNT(*)", "S.SeriNo"), d.Siparis2));
            // Only 1 of the second card was ordered, so picking 2 is refused.
            Assert.False((bool)Api.Post($"{url}/{d.Toplama}/giris", new { StokKodu = d.Kod2, ToplananMiktar = 2, Seris = new object[0] })["Status"]);
            // A code that matches no stock card or barcode is refused.
            Assert.False((bool)Api.Post($"{url}/{d.Toplama}/giris", new { StokKodu = "YOK", ToplananMiktar = 1, Seris = new object[0] })["Status"]);
            // A user who may only read the list neither picks nor finishes it.
            string okur = $"api/depo/{Api.YetkisizToken("Toplama Listesi", true)}/toplama";
            Assert.False((bool)Api.Post($"{okur}/{d.Toplama}/giris", new { StokKodu = d.Kod2, ToplananMiktar = 1, Seris = new object[0] })["Status"]);
            Assert.False((bool)Api.Post($"{okur}/bitir/{d.Toplama}?forceFinish=true", new { })["Status"]);

            var detay = Api.Post($"{url}/detay/{d.Toplama}", TumSayfa)["Data"];
            var kalem = detay.Single(k => (string)k["Urun"] == d.Kod1);
            // For the first card, ToplamMiktar 3, ToplananMiktar 3 and KalanMiktar 3 - 3 = 0.
            Assert.Equal(new[] { 3m, 3m, 0m }, new[] { (decimal)kalem["ToplamMiktar"], (decimal)kalem["ToplananMiktar"], (decimal)kalem["KalanMiktar"] });
            Assert.Equal(new[] { d.Kod1 + "-S1", d.Kod1 + "-S2", d.Kod1 + "-S3" }, Api.Post($"{url}/seri?SiparisToplamaId={d.Toplama}", TumSayfa)["Data"].Select(s => (string)s["SeriNo"]).OrderBy(s => s));
            Assert.Single(Api.Post($"{url}/grup/{d.Toplama}", TumSayfa)["Data"]);

            // The second card's line is still unpicked, so finishing without forceFinish fails.
            Assert.False((bool)Api.Post($"{url}/bitir/{d.Toplama}", new { })["Status"]);
            Assert.True((bool)Api.Post($"{url}/bitir/{d.Toplama}?forceFinish=true", new { })["Status"]);
            // After the forced finish the list shows "Toplandı".
            Assert.Equal("Toplandı", (string)Api.Post($"{url}/liste", Ara("Id", d.Toplama))["Data"].Single()["Durum"]);
            // Lines of the stock in two depots: the quantity is checked against both, and each serial takes its line's depot.
            Api.Scalar("UPDATE SiparisToplamaHareket SET DepoKodu = 2 WHERE SiparisId = @p0", d.Siparis2);
            // Picking 3 again is accepted because the quantity is checked against both depots'
            // lines together.
            Assert.True((bool)Api.Post($"{url}/{d.Toplama}/giris", new { StokKodu = d.Kod1, ToplananMiktar = 3, Seris = new[] { new { SeriNo = d.Kod1 + "-S1", Miktar = 1 }, new { SeriNo = d.Kod1 + "-S2", Miktar = 1 }, new { SeriNo = d.Kod1 + "-S3", Miktar = 1 } } })["Status"]);
            // The serial placed on order 2's line records depot 2.
            Assert.Equal(2, Convert.ToInt32(Api.Scalar(seriler.Replace("COUNT(*)", "S.DepoKodu"), d.Siparis2)));

            Assert.False((bool)Api.Post($"api/depo/{Api.YetkisizToken("Toplama Listesi")}/toplama/liste", TumSayfa)["Status"]);
        }

        [Fact]
        public void CargoLabels_PrintOneLabelPerOrderOfThePickingList_WithTheStoredDesign()
        {
            string token = Api.Token();
            // The fixture is built without serial tracking; labels need only the orders.
            var d = Hazirla(token, false);
            string yazici = Api.Benzersiz("Etiket");
            // Both layouts share the same printer name, so every label lands in that printer's
            // folder.
            int dizayn = Convert.ToInt32(Api.Scalar("INSERT INTO Dizayn (DizaynAdi, DizaynTipi, DizaynYolu, YaziciAdi, SirketKodu, SubeKodu) VALUES ('Etiket', 'Kargo Etiketi', 'C:\\Dizayn\\KargoEtiketi.repx', @p0, 1, 1); SELECT SCOPE_IDENTITY()", yazici));
            int ikinci = Convert.ToInt32(Api.Scalar("INSERT INTO Dizayn (DizaynAdi, DizaynTipi, DizaynYolu, YaziciAdi, SirketKodu, SubeKodu) VALUES ('Büyük etiket', 'Kargo Etiketi', 'C:\\Dizayn\\Buyuk.repx', @p0, 1, 1); SELECT SCOPE_IDENTITY()", yazici));

            // Without a choice among several layouts, the layouts come back to choose from.
            var secenekler = Api.Get($"api/depo/{token}/toplama/kargo-etiket-bas/{d.Toplama}")["Data"];
            Assert.Contains(secenekler, s => (int)s["DizaynId"] == dizayn && (string)s["DizaynAdi"] == "Etiket");
            Assert.Contains(secenekler, s => (int)s["DizaynId"] == ikinci && (string)s["DizaynAdi"] == "Büyük etiket");

            // Naming a layout prints with it.
            var bas = Api.Get($"api/depo/{token}/toplama/kargo-etiket-bas/{d.Toplama}?dizaynNo={dizayn}");
            Assert.True((bool)bas["Status"], bas.ToString());
            // Printed files go under the BRITEVAN_SPOOL folder, or .run/spool when it is unset, in
            // a subfolder named after the printer.
            string klasor = Path.Combine(Environment.GetEnvironmentVariable("BRITEVAN_SPOOL") ?? ".run/spool", yazici);
            var etiketler = Directory.GetFiles(klasor, "*.pdf").Select(File.ReadAllText).ToList();
            // The picking list holds two orders, so two label files are written.
            Assert.Equal(2, etiketler.Count);
            // Kod1 minus its last letter is the base code, so base + "-1" and base + "-2" are the
            // order numbers; each appears on exactly one label.
            Assert.Single(etiketler, e => e.Contains(d.Kod1.Substring(0, d.Kod1.Length - 1) + "-1"));
            Assert.Single(etiketler, e => e.Contains(d.Kod1.Substring(0, d.Kod1.Length - 1) + "-2"));
        }

        [Fact]
        public void Packing_AddsPackagesAndLinesWithSerials_AndFinishesOnlyWhenAllIsPacked()
        {
            string token = Api.Token();
            var d = Hazirla(token, true);
            string url = $"api/depo/{token}";
            // Packing starts from a picked list: 2 serials of the first card and 1 of the second
            // for order 1, then a forced finish because order 2 is open.
            Api.Post($"{url}/toplama/{d.Toplama}/giris", new { StokKodu = d.Kod1, ToplananMiktar = 2, Seris = new[] { new { SeriNo = d.Kod1 + "-S1", Miktar = 1 }, new { SeriNo = d.Kod1 + "-S2", Miktar = 1 } } });
            Api.Post($"{url}/toplama/{d.Toplama}/giris", new { StokKodu = d.Kod2, ToplananMiktar = 1, Seris = new object[0] });
            Api.Post($"{url}/toplama/bitir/{d.Toplama}?forceFinish=true", new { });
            // The package is itself a stock card, kod1 + "K".
            Api.Scalar("INSERT INTO StokKarti (StokKodu, StokAdi) VALUES (@p0, 'Koli')", d.Kod1 + "K");

            // Paket/liste filtered by Id finds order 1 in state "Beklemede".
            var liste = Api.Post($"{url}/paket/liste", Ara("Id", d.Siparis1))["Data"].Single();
            Assert.Equal("Beklemede", (string)liste["Durum"]);
            Assert.True((bool)Api.Post($"{url}/paket/{d.Siparis1}/ekle", new { SiparisTipi = "I", PaketStokKodu = d.Kod1 + "K", Aciklama = "Koli 1" })["Status"]);
            Assert.True((bool)Api.Post($"{url}/paket/{d.Siparis1}/ekle", new { SiparisTipi = "I", PaketStokKodu = d.Kod1 + "K", Aciklama = "Koli 2" })["Status"]);
            string okur = $"api/depo/{Api.YetkisizToken("Toplama Listesi", true)}";
            Assert.False((bool)Api.Post($"{okur}/paket/{d.Siparis1}/ekle", new { SiparisTipi = "I", PaketStokKodu = d.Kod1 + "K", Aciklama = "Koli 3" })["Status"]);
            var paketler = Api.Post($"{url}/paket/liste/{d.Siparis1}", TumSayfa)["Data"];
            // The first package is kept for the contents; the second is deleted to exercise
            // removal.
            long paket = (long)paketler.First()["Id"];
            Assert.Equal(2, paketler.Count());
            Assert.True((bool)Api.Delete($"{url}/paket/sil?id={(long)paketler.Last()["Id"]}")["Status"]);

            // Finishing an order with an empty package fails.
            Assert.False((bool)Api.Post($"{url}/paketleme/bitir/{d.Siparis1}", new { })["Status"]);
            // The first card is added by barcode with its two picked serials.
            Assert.True((bool)Api.Post($"{url}/paket/{d.Siparis1}/urunlerEkle", new { PaketId = paket, StokKodu = d.Barkod1, Miktar = 2, Seris = new[] { new { SeriNo = d.Kod1 + "-S1", Miktar = 1 }, new { SeriNo = d.Kod1 + "-S2", Miktar = 1 } } })["Status"]);
            // Order 1 wants only 1 of the second card, so 3 is refused.
            Assert.False((bool)Api.Post($"{url}/paket/{d.Siparis1}/urunlerEkle", new { PaketId = paket, StokKodu = d.Kod2, Miktar = 3, Seris = new object[0] })["Status"]);
            Assert.False((bool)Api.Post($"{okur}/paket/{d.Siparis1}/urunlerEkle", new { PaketId = paket, StokKodu = d.Kod2, Miktar = 1, Seris = new object[0] })["Status"]);
            Assert.True((bool)Api.Post($"{url}/paket/{d.Siparis1}/urunlerEkle", new { PaketId = paket, StokKodu = d.Kod2, Miktar = 1, Seris = new object[0] })["Status"]);

            var icerik = Api.Post($"{url}/paket/detay/{paket}", TumSayfa)["Data"];
            Assert.Equal(new[] { d.Kod1, d.Kod2 }, icerik.Select(i => (string)i["StokKodu"]).OrderBy(k => k));
            long seriIcerik = (long)icerik.Single(i => (string)i["StokKodu"] == d.Kod1)["Id"];
            // The two serials are stored against the first card's content line.
            Assert.Equal(2, Api.Post($"{url}/paket/seri?PaketIcerikId={seriIcerik}", TumSayfa)["Data"].Count());
            // A serial that a package of another order also holds is listed once, with this order's packing.
            long baska = Convert.ToInt64(Api.Scalar("INSERT INTO SiparisPaket (SiparisId, SiparisTipi) VALUES (@p0, 'I'); SELECT SCOPE_IDENTITY()", d.Siparis2));
            Api.Scalar("INSERT INTO SiparisPaketIcerik (PaketId, StokKodu, Miktar) VALUES (@p0, @p1, 1); INSERT INTO SiparisPaketIcerikSeri (PaketIcerikId, SeriNo, StokKodu, Miktar) VALUES (SCOPE_IDENTITY(), @p2, @p1, 1)", baska, d.Kod1, d.Kod1 + "-S1");
            // The serial list for order 1 still has 2 rows, so the shared S1 is not counted twice.
            Assert.Equal(2, Api.Post($"{url}/siparis/seri/liste/{d.Siparis1}?stokKodu={d.Kod1}", TumSayfa)["Data"].Count());
            // Every line of order 1 now has PaketlenenMiktar equal to SiparisMiktar.
            Assert.All(Api.Post($"{url}/siparis/detay/{d.Siparis1}", TumSayfa)["Data"], s => Assert.Equal((decimal)s["SiparisMiktar"], (decimal)s["PaketlenenMiktar"]));

            long ikinci = (long)icerik.Single(i => (string)i["StokKodu"] == d.Kod2)["Id"];
            // Removing the second card's content leaves order 1 short again, so finishing fails
            // until it is added back.
            Assert.True((bool)Api.Delete($"{url}/paket/icerik/sil?id={ikinci}")["Status"]);
            Assert.False((bool)Api.Post($"{url}/paketleme/bitir/{d.Siparis1}", new { })["Status"]);
            Api.Post($"{url}/paket/{d.Siparis1}/urunlerEkle", new { PaketId = paket, StokKodu = d.Kod2, Miktar = 1, Seris = new object[0] });
            Assert.False((bool)Api.Post($"{okur}/paketleme/bitir/{d.Siparis1}", new { })["Status"]);
            Assert.True((bool)Api.Post($"{url}/paketleme/bitir/{d.Siparis1}", new { })["Status"]);
            // Once finished, the order shows "Paketlendi".
            Assert.Equal("Paketlendi", (string)Api.Post($"{url}/paket/liste", Ara("Id", d.Siparis1))["Data"].Single()["Durum"]);

            // The shipping and invoice details come from the addresses saved with the order.
            var adres = Api.Get($"{url}/sevkiyat/teslimat-fatura/bilgi/{d.Siparis1}?siparisTipi=I")["Data"];
            Assert.Equal("Moda Cad. 1", (string)adres["TeslimatBilgisi"]["Adres"]);
            Assert.Equal("1234567890", (string)adres["FaturaBilgisi"]["VergiNumarasi"]);

            Assert.False((bool)Api.Post($"api/depo/{Api.YetkisizToken("Paket Listesi")}/paket/liste/{d.Siparis1}", TumSayfa)["Status"]);
        }

        [Fact]
        public void MarketplaceOrder_IsReadInstructedAndInvoicedOnceThroughFaturaKaydet()
        {
            string token = Api.Token();
            var d = Hazirla(token, true);
            string url = $"api/depo/{token}/siparis";
            // Picking 3 units of the first card with serials fixes which serials belong to order
            // 1, two of them.
            Api.Post($"api/depo/{token}/toplama/{d.Toplama}/giris", new { StokKodu = d.Kod1, ToplananMiktar = 3, Seris = new[] { new { SeriNo = d.Kod1 + "-S1", Miktar = 1 }, new { SeriNo = d.Kod1 + "-S2", Miktar = 1 }, new { SeriNo = d.Kod1 + "-S3", Miktar = 1 } } });
            // Order 2's only line is cancelled in the database; its read shows IptalMiktar 1.
            Api.Scalar("UPDATE ConnectSiparisKalemleri SET IptalMiktar = 1, Durum = 3 WHERE SiparisId = @p0", d.Siparis2);
            Assert.Equal(1, (int)Api.Get($"{url}/{d.Siparis2}")["Data"]["SiparisKalems"].Single()["IptalMiktar"]);

            var siparis = Api.Get($"{url}/{d.Siparis1}")["Data"];
            Assert.Equal(2, siparis["SiparisKalems"].Count());
            // Printing the instruction sets AppTalimat on the order's extra row.
            Assert.True((bool)Api.Get($"{url}/talimat-bas/{d.Siparis1}")["Status"]);
            Assert.True(Convert.ToBoolean(Api.Scalar("SELECT AppTalimat FROM ConnectSiparisEk WHERE SiparisId = @p0", d.Siparis1)));

            var fatura = Api.Get($"{url}/fatura-olustur-bas/{d.Siparis1}");
            Assert.True((bool)fatura["Status"], fatura.ToString());
            // The invoice number is read from the order's extra row, which only matches once
            // Faturalandi is 1.
            string faturaNo = (string)Api.Scalar("SELECT FaturaNo FROM ConnectSiparisEk WHERE SiparisId = @p0 AND Faturalandi = 1", d.Siparis1);
            // GenelToplam equals the order total of 150 (100 + 50).
            Assert.Equal(150m, Convert.ToDecimal(Api.Scalar("SELECT GenelToplam FROM Fatura WHERE FaturaNo = @p0 AND FaturaTip = '1'", faturaNo)));
            // The invoice's customer card carries the customer name in upper case.
            Assert.Equal("AYŞE YILMAZ", (string)Api.Scalar("SELECT C.CariIsim FROM Fatura F JOIN CariKarti C ON C.CariKodu = F.CariKodu WHERE F.FaturaNo = @p0", faturaNo));
            // Stock movements on the invoice total 2 of the first card plus 1 of the second = 3.
            Assert.Equal(3m, Convert.ToDecimal(Api.Scalar("SELECT SUM(Miktar) FROM StokHareket WHERE FisNo = @p0 AND FaturaTip = '1'", faturaNo)));
            // Only the first card is serial-tracked, so its 2 units give 2 serial rows.
            Assert.Equal(2, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM StokSeri S JOIN StokHareket H ON H.Id = S.StokHareketId WHERE H.FisNo = @p0 AND H.FaturaTip = '1'", faturaNo)));
            // A second invoice for the same order is refused.
            Assert.False((bool)Api.Get($"{url}/fatura-olustur-bas/{d.Siparis1}")["Status"]);

            Assert.False((bool)Api.Get($"api/depo/{Api.YetkisizToken("Toplama Listesi")}/siparis/fatura-olustur-bas/{d.Siparis2}")["Status"]);
        }

        [Fact]
        public void Transfers_AreListedByState_AndApprovedRejectedOrDeletedWithTheirOtherSide()
        {
            string token = Api.Token();
            string kod = Api.Benzersiz("T");
            Api.Scalar("INSERT INTO StokKarti (StokKodu, StokAdi) VALUES (@p0, 'Transfer')", kod);
            // Each transfer is a pair of movements with one FisNo: an incoming 'G' row of 2.5 at
            // 12.75 and an outgoing 'C' row of 4, neither approved nor rejected.
            long[] Transfer(string fisNo)
            {
                long gelen = Convert.ToInt64(Api.Scalar("INSERT INTO StokHareket (Tarih, FisNo, StokKodu, Miktar, NetFiyat, GCKod, Tip, FaturaTip, GidenDepo, Onay, Red, Donem, SirketKodu, SubeKodu) VALUES ('2026-12-05', @p0, @p1, 2.5, 12.75, 'G', 'B', '9', 2, 0, 0, 2026, 1, 1); SELECT SCOPE_IDENTITY()", fisNo, kod));
                long giden = Convert.ToInt64(Api.Scalar("INSERT INTO StokHareket (Tarih, FisNo, StokKodu, Miktar, GCKod, Tip, FaturaTip, GidenDepo, Onay, Red, Donem, SirketKodu, SubeKodu) VALUES ('2026-12-05', @p0, @p1, 4, 'C', 'B', '8', 2, 0, 0, 2026, 1, 1); SELECT SCOPE_IDENTITY()", fisNo, kod));
                return new[] { gelen, giden };
            }
            var onay = Transfer(kod + "1");
            var red = Transfer(kod + "2");
            var sil = Transfer(kod + "3");
            string url = $"api/depo/{token}/dat";
            // Liste returns the Ids of the listed rows for this stock code, sorted so they compare
            // with the expected array.
            long[] Liste(string durum) => Api.Post($"{url}/detay?durum={durum}", Ara("StokKodu", kod))["Data"].Select(s => (long)s["Id"]).OrderBy(i => i).ToArray();

            // Pending transfers list only their incoming rows, one per transfer.
            Assert.Equal(new[] { onay[0], red[0], sil[0] }, Liste("BeklemedekiTransferler"));
            var satir = Api.Post($"{url}/detay?durum=BeklemedekiTransferler", Ara("StokKodu", kod))["Data"].First();
            // The decimals 2.5 and 12.75 come back unchanged.
            Assert.Equal((2.5m, 12.75m), ((decimal)satir["Miktar"], (decimal)satir["NetFiyat"]));
            // A user who may only read transfers neither approves nor deletes them.
            string okur = $"api/depo/{Api.YetkisizToken("Depolar arası transfer", true)}/dat";
            Assert.False((bool)Api.Post($"{okur}/islem?id={onay[0]}&datIslem=Onay", new { FisNo = kod + "1", StokKodu = kod })["Status"]);
            Assert.False((bool)Api.Post($"{okur}/islem?id={sil[0]}&datIslem=Sil", new { FisNo = kod + "3", StokKodu = kod })["Status"]);
            // Each action names the incoming row's Id and sends the FisNo and StokKodu that tie it
            // to its outgoing row.
            Assert.True((bool)Api.Post($"{url}/islem?id={onay[0]}&datIslem=Onay", new { FisNo = kod + "1", StokKodu = kod })["Status"]);
            Assert.True((bool)Api.Post($"{url}/islem?id={red[0]}&datIslem=Red", new { FisNo = kod + "2", StokKodu = kod })["Status"]);
            Assert.True((bool)Api.Post($"{url}/islem?id={sil[0]}&datIslem=Sil", new { FisNo = kod + "3", StokKodu = kod })["Status"]);

            Assert.Equal(new[] { onay[0] }, Liste("OnaylanmisTransferler"));
            Assert.Equal(new[] { red[0] }, Liste("ReddedilmisTransferler"));
            // After one approval, one rejection and one deletion, nothing is pending.
            Assert.Empty(Liste("BeklemedekiTransferler"));
            // Approval and rejection also set Onay or Red on the outgoing row.
            Assert.True(Convert.ToBoolean(Api.Scalar("SELECT Onay FROM StokHareket WHERE Id = @p0", onay[1])));
            Assert.True(Convert.ToBoolean(Api.Scalar("SELECT Red FROM StokHareket WHERE Id = @p0", red[1])));
            // Deletion removes both rows of the transfer.
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM StokHareket WHERE FisNo = @p0", kod + "3")));

            // A token with no transfer right cannot even list pending transfers.
            Assert.False((bool)Api.Post($"api/depo/{Api.YetkisizToken("Depolar arası transfer")}/dat/detay?durum=BeklemedekiTransferler", Ara("StokKodu", kod))["Status"]);
        }
    }
}
