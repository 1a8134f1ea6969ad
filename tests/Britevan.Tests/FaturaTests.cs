/*
 * Tests the invoice API end to end against a running service and its database: each test posts
 * documents built by Belge to the fatura endpoints through the Api helper, then checks the result
 * both through the read endpoint and by querying tables directly with Api.Scalar. xUnit makes a
 * new instance for each test, so the constructor runs before every test and inserts a fresh
 * customer, two stock cards, a cash box and a POS account under unique codes. Tests that assert on
 * cash or bank movements rely on those per-instance codes to see only their own rows. Document
 * numbers come from No, padded to a fixed width of 15 characters.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// Invoices, dispatch notes, orders and transfers: next numbers, create, read, list, edit, delete.
    /// </summary>
    public class FaturaTests
    {
        /// <summary>
        /// Api.Token is called once per test instance, and every fatura and stok path embeds it.
        /// </summary>
        private readonly string token = Api.Token();
        /// <summary>
        /// The cash box code is cut to its first 8 characters, so Api.Benzersiz must return at
        /// least 8 or Substring throws; stok is a base code that gets K, D or V appended for each
        /// card.
        /// </summary>
        private readonly string cari = Api.Benzersiz("C"), stok = Api.Benzersiz("S"), kasa = Api.Benzersiz("K").Substring(0, 8), pos = Api.Benzersiz("P");

        public FaturaTests()
        {
            // The customer goes straight into the table with company and branch -1; its name is
            // asserted on read-back, so changing it here breaks
            // EachKind_IsSavedWithItsLinesAndTotals_AndReadBack.
            Api.Scalar("INSERT INTO CariKarti (CariKodu, CariIsim, VergiNumarasi, SirketKodu, SubeKodu) VALUES (@p0, 'Fatura Müşterisi', '1234567890', -1, -1)", cari);
            Api.Post($"api/stok/{token}/kaydet", new { StokKodu = stok + "K", StokAdi = "Kalem", OlcuBirim1 = "AD" });
            Api.Post($"api/stok/{token}/kaydet", new { StokKodu = stok + "D", StokAdi = "Defter", OlcuBirim1 = "AD" });
            // The cash box uses company 1 and branch 1; its code is both the document's KasaKodu
            // and the filter for the KasaHareket assertions.
            Api.Scalar("INSERT INTO Kasa (KasaKodu, KasaAdi, SirketKodu, SubeKodu) VALUES (@p0, 'Merkez', 1, 1)", kasa);
            // The POS account code is later sent as SozlesmeKodu of the card payment, and that
            // payment is then looked up in BankaHesapHareket under this code.
            Api.Scalar("INSERT INTO BankaHesap (HesapKodu, Aciklama, HesapTipi, Durum, Kilit, SirketKodu, SubeKodu) VALUES (@p0, 'Pos', 14, 1, 0, 1, 1)", pos);
        }

        /// <summary>
        /// 10 pens at 5 with 10 % off, 4 notebooks at 25 with one free; 10 % general discount:
        /// lines 45 + 75 = 120, general discount 12, VAT 45*0.9*20 % + 75*0.9*10 % = 14.85, total 122.85.
        /// </summary>
        private JObject Belge(string tip, string no, string tipi = "Acik", object tahsilat = null, int? siparisHareketId = null) => JObject.FromObject(new
        {
            Id = 0, FaturaTip = tip, FaturaNo = no, CariKodu = cari, Tarih = "2026-12-14", Tipi = tipi, BrutTutar = 0, GenelIskonto1Oran = 10, KasaKodu = kasa,
            FaturaKalem = new[]
            {
                new { Id = 0, StokKodu = stok + "K", Miktar = 10m, NetFiyat = 5m, Kdv = 20m, Iskonto1 = 10m, MalFazlasi = 0m, DepoKodu = 1, GidenDepo = 2, SiparisHareketId = siparisHareketId },
                new { Id = 0, StokKodu = stok + "D", Miktar = 4m, NetFiyat = 25m, Kdv = 10m, Iskonto1 = 0m, MalFazlasi = 1m, DepoKodu = 1, GidenDepo = 2, SiparisHareketId = (int?)null },
            },
            FaturaTahsilat = tahsilat ?? new object[0],
            FaturaEk = new { }
        });

        private JObject Oku(string tip, string no) => Api.Get($"api/fatura/{token}/oku?faturaTip={tip}&belgeNo={no}&cariKodu={cari}");

        /// <summary>
        /// Left-pads the number so that series plus digits make 15 characters, e.g. No("T", 1234)
        /// gives "T00000000001234"; a series longer than 15 makes PadLeft throw.
        /// </summary>
        private static string No(string seri, int sayi) => seri + sayi.ToString().PadLeft(15 - seri.Length, '0');

        [Fact]
        public void NextNumbers_FollowTheHighestOfTheSeries_ForEachKind()
        {
            // Next excludes its upper bound, so the series runs from "N10" to "N98".
            string seri = "N" + new Random().Next(10, 99);
            // Both kinds share the series yet each counts on its own: after the invoice N..1 is
            // saved, the order kind must still start at 1.
            foreach (string tip in new[] { "SatisFaturasi", "MusteriSiparisi" })
            {
                Assert.Equal(No(seri, 1), (string)Api.Get($"api/fatura/yeni-numara?faturaTipi={tip}&seri={seri}")["Data"]);
                Assert.True((bool)Api.Post($"api/fatura/{token}/kaydet", Belge(tip, No(seri, 1)))["Status"]);
                Assert.Equal(No(seri, 2), (string)Api.Get($"api/fatura/yeni-numara?faturaTipi={tip}&seri={seri}")["Data"]);
            }
            // E-invoice numbers take a different shape, series, current year and an 8-digit
            // counter, and start at 1 even though a regular invoice already exists in this series.
            Assert.Equal(seri + DateTime.Now.Year + "00000001", (string)Api.Get($"api/fatura/yeni-numara-efatura?faturaTipi=SatisFaturasi&seri={seri}")["Data"]);
        }

        /// <summary>
        /// Each row pairs a document kind with the table its lines land in: orders in
        /// SiparisHareket, every other kind in StokHareket.
        /// </summary>
        [Theory]
        [InlineData("SatisFaturasi", "StokHareket")]
        [InlineData("AlisFaturasi", "StokHareket")]
        [InlineData("SatisIrsaliyesi", "StokHareket")]
        [InlineData("AlisIrsaliyesi", "StokHareket")]
        [InlineData("MusteriSiparisi", "SiparisHareket")]
        [InlineData("SaticiSiparisi", "SiparisHareket")]
        [InlineData("DepolarArasiTransfer", "StokHareket")]
        public void EachKind_IsSavedWithItsLinesAndTotals_AndReadBack(string tip, string satirTablosu)
        {
            string no = No("T", new Random().Next(1000, 1000000));
            var kayit = Api.Post($"api/fatura/{token}/kaydet", Belge(tip, no));
            // The whole response is the failure message, so a refusal shows the server's reason.
            Assert.True((bool)kayit["Status"], kayit.ToString());

            var belge = Oku(tip, no)["Data"];
            // BrutTutar is sent as 0, so every total here is computed by the server; net lines are
            // gross 150 less the 5 pen discount less 25 for the one free notebook.
            Assert.Equal((120m, 12m, 14.85m, 122.85m), ((decimal)belge["BrutTutar"] - (decimal)belge["SatirIskontoTutar"] - (decimal)belge["MalFazlasiIskontoTutar"], (decimal)belge["GenelIskonto1Tutar"], (decimal)belge["Kdv"], (decimal)belge["GenelToplam"]));
            // Sorted before comparing because no line order is assumed on read-back.
            Assert.Equal(new[] { 10m, 4m }, belge["FaturaKalem"].Select(k => (decimal)k["Miktar"]).OrderByDescending(m => m));
            Assert.Equal("Fatura Müşterisi", (string)belge["Cari"]["CariIsim"]);
            // At least two rather than exactly two, because a transfer also writes incoming rows.
            Assert.True(Convert.ToInt32(Api.Scalar($"SELECT COUNT(*) FROM {satirTablosu} WHERE FisNo = @p0", no)) >= 2);
        }

        [Fact]
        public void ClosedInvoice_PostsItsCashAndCardPayments_AndAnOpenOneTheCustomersDebt()
        {
            string kapali = No("K", new Random().Next(1000, 1000000)), acik = No("A", new Random().Next(1000, 1000000));
            // 50 cash plus 72.85 card equals the 122.85 total; the card payment has no cash box
            // and is posted to the POS account instead.
            var odemeler = new[] { new { Id = 0, SozlesmeKodu = "NAKİT", Tutar = 50m, KasaKodu = kasa }, new { Id = 0, SozlesmeKodu = pos, Tutar = 72.85m, KasaKodu = (string)null } };
            // Cash alone falls short of the total, so the save is refused, and the same number is
            // then saved successfully.
            Assert.False((bool)Api.Post($"api/fatura/{token}/kaydet", Belge("SatisFaturasi", kapali, "Kapali", new[] { odemeler[0] }))["Status"]);
            Assert.True((bool)Api.Post($"api/fatura/{token}/kaydet", Belge("SatisFaturasi", kapali, "Kapali", odemeler))["Status"]);
            Assert.Equal(50m, Convert.ToDecimal(Api.Scalar("SELECT Tutar FROM KasaHareket WHERE KasaKodu = @p0", kasa)));
            Assert.Equal(72.85m, Convert.ToDecimal(Api.Scalar("SELECT Tutar FROM BankaHesapHareket WHERE HesapKodu = @p0", pos)));
            Assert.Equal(2, Oku("SatisFaturasi", kapali)["Data"]["FaturaTahsilat"].Count());

            // The open kind carries no payments, so the whole total is written as a debt row of
            // type 'B' on the customer account.
            Assert.True((bool)Api.Post($"api/fatura/{token}/kaydet", Belge("SatisFaturasi", acik))["Status"]);
            Assert.Equal(122.85m, Convert.ToDecimal(Api.Scalar("SELECT Borc FROM CariHareket WHERE CariKodu = @p0 AND BelgeNo = @p1 AND HareketTuru = 'B'", cari, acik)));

            // A line sent with VAT 0 is stored at the card's rate (18 %): the totals and the debt carry it.
            string sifir = No("V", new Random().Next(1000, 1000000));
            Api.Post($"api/stok/{token}/kaydet", new { StokKodu = stok + "V", StokAdi = "Silgi", OlcuBirim1 = "AD", SatisKdvOran = 18 });
            var belge = Belge("SatisFaturasi", sifir);
            // The single eraser line has no discount or free goods: 10 × 10 = 100.
            belge["FaturaKalem"] = JArray.FromObject(new[] { new { Id = 0, StokKodu = stok + "V", Miktar = 10m, NetFiyat = 10m, Kdv = 0m, DepoKodu = 1 } });
            // With the general discount off, 100 plus 18 % gives the expected 118.
            belge["GenelIskonto1Oran"] = 0;
            Assert.True((bool)Api.Post($"api/fatura/{token}/kaydet", belge)["Status"]);
            Assert.Equal((18m, 118m), ((decimal)Oku("SatisFaturasi", sifir)["Data"]["FaturaKalem"].Single()["Kdv"], (decimal)Oku("SatisFaturasi", sifir)["Data"]["GenelToplam"]));
            Assert.Equal(118m, Convert.ToDecimal(Api.Scalar("SELECT Borc FROM CariHareket WHERE CariKodu = @p0 AND BelgeNo = @p1 AND HareketTuru = 'B'", cari, sifir)));
        }

        [Fact]
        public void RiskyCustomer_AndMissingRequiredNote_AreRefused()
        {
            // A risk limit of 10 sits far below the 122.85 total, so the save must fail with the
            // risk description.
            Api.Scalar("INSERT INTO CariRiskBilgisi (CariKodu, FaturaRiskKontrol, RiskLimiti) VALUES (@p0, 1, 10)", cari);
            var riskli = Api.Post($"api/fatura/{token}/kaydet", Belge("SatisFaturasi", No("R", new Random().Next(1000, 1000000))));
            Assert.Equal("Müşteri Risk", (string)riskli["Description"]);
            // The risk row is removed so the only reason left for the next refusal is the missing
            // note.
            Api.Scalar("DELETE FROM CariRiskBilgisi WHERE CariKodu = @p0", cari);

            // This setting belongs to company 1 and branch 1 and is shared by every test, so the
            // finally block resets it even if the assertion fails.
            Api.Scalar("UPDATE SatisParametreleri SET ZorunluAcik1 = 1 WHERE SirketKodu = 1 AND SubeKodu = 1");
            try
            {
                // Belge sends FaturaEk as an empty object and no note fields, which the
                // required-note setting must reject.
                Assert.False((bool)Api.Post($"api/fatura/{token}/kaydet", Belge("SatisFaturasi", No("Z", new Random().Next(1000, 1000000))))["Status"]);
            }
            finally
            {
                Api.Scalar("UPDATE SatisParametreleri SET ZorunluAcik1 = 0 WHERE SirketKodu = 1 AND SubeKodu = 1");
            }
        }

        [Fact]
        public void List_PagesAndFilters_WithAndWithoutDetail()
        {
            // The two ranges do not overlap, so no2 is numerically larger, and because both are
            // padded to equal length it also sorts after no1 as a string.
            string no1 = No("L", new Random().Next(1000, 500000)), no2 = No("L", new Random().Next(500000, 1000000));
            Api.Post($"api/fatura/{token}/kaydet", Belge("AlisFaturasi", no1));
            Api.Post($"api/fatura/{token}/kaydet", Belge("AlisFaturasi", no2));
            // With page size 1, descending by number and filtered to this customer, the one
            // returned row is no2 while TotalCount still counts both.
            var filtre = new { PageSize = 1, OrderColumn = "FaturaNo", Order = "DESC", Search = new[] { new { Column = "CariKodu", Operator = "Equals", Value = cari } } };
            var liste = Api.Post($"api/fatura/{token}/liste?faturaTip=AlisFaturasi&detail=false", filtre);
            Assert.Equal(2, (int)liste["PageInfo"]["TotalCount"]);
            Assert.Equal(no2, (string)liste["Data"].Single()["FaturaNo"]);
            // Both bounds are inclusive, so the range from no1 to no2 must find both documents.
            var aralik = new { PageSize = 10, OrderColumn = "FaturaNo", Search = new[] { new { Column = "CariKodu", Operator = "Equals", Value = cari }, new { Column = "FaturaNo", Operator = "GreaterThanOrEqualTo", Value = no1 }, new { Column = "FaturaNo", Operator = "LessThanOrEqualTo", Value = no2 } } };
            Assert.Equal(2, (int)Api.Post($"api/fatura/{token}/liste?faturaTip=AlisFaturasi&detail=false", aralik)["PageInfo"]["TotalCount"]);
            // detail=true includes the lines, so the pen stock code shows up in the response.
            var detay = Api.Post($"api/fatura/{token}/liste?faturaTip=AlisFaturasi&detail=true", filtre);
            Assert.Contains(no2, detay.ToString());
            Assert.Contains(stok + "K", detay.ToString());
        }

        [Fact]
        public void Edit_ChangesLinesAndPayments_AndDeleteTakesEveryLinkedRow()
        {
            string no = No("E", new Random().Next(1000, 1000000));
            // The cash payment covers the full original total.
            var odemeler = new[] { new { Id = 0, SozlesmeKodu = "NAKİT", Tutar = 122.85m, KasaKodu = kasa } };
            Assert.True((bool)Api.Post($"api/fatura/{token}/kaydet", Belge("SatisFaturasi", no, "Kapali", odemeler))["Status"]);

            var belge = (JObject)Oku("SatisFaturasi", no)["Data"];
            // Only the pen line is kept; the notebook line is dropped.
            belge["FaturaKalem"] = new JArray(belge["FaturaKalem"].First(k => (string)k["StokKodu"] == stok + "K"));
            // 20 pens at 5 less 10 % is 90, less the general 10 % is 81, plus 20 % VAT is 97.2,
            // the new total.
            belge["FaturaKalem"][0]["Miktar"] = 20;
            // Payments that don't add up to the total are refused before the dropped line's stock row goes.
            belge["FaturaTahsilat"][0]["Tutar"] = 1m;
            Assert.False((bool)Api.Put($"api/fatura/{token}/duzelt", belge)["Status"]);
            // The refused edit must leave both original stock rows in place, including the dropped
            // notebook's.
            Assert.Equal(2, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM StokHareket WHERE FisNo = @p0", no)));
            // The payment now matches 97.2, so the edit is accepted.
            belge["FaturaTahsilat"][0]["Tutar"] = 97.2m;
            var duzelt = Api.Put($"api/fatura/{token}/duzelt", belge);
            Assert.True((bool)duzelt["Status"], duzelt.ToString());

            belge = (JObject)Oku("SatisFaturasi", no)["Data"];
            Assert.Equal(97.2m, (decimal)belge["GenelToplam"]);
            Assert.Equal(20m, (decimal)belge["FaturaKalem"].Single()["Miktar"]);
            // The existing cash movement is rewritten to the new amount rather than added to.
            Assert.Equal(97.2m, Convert.ToDecimal(Api.Scalar("SELECT Tutar FROM KasaHareket WHERE KasaKodu = @p0", kasa)));

            // Delete sends the whole read-back document as its body.
            Assert.True((bool)Api.Send(System.Net.Http.HttpMethod.Delete, $"api/fatura/{token}/sil", belge)["Status"]);
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM Fatura WHERE FaturaNo = @p0", no)));
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM StokHareket WHERE FisNo = @p0", no)));
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM KasaHareket WHERE KasaKodu = @p0", kasa)));
            // The receipt row is matched by amount and this instance's cash box.
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM Tahsilat WHERE Tutar = 97.2 AND KasaKodu = @p0", kasa)));

            // A transfer between depots of this branch takes its incoming rows with it.
            string transfer = No("D", new Random().Next(1000, 1000000));
            // The transfer moves both lines from depot 2 to depot 1.
            Assert.True((bool)Api.Post($"api/fatura/{token}/kaydet", Belge("DepolarArasiTransfer", transfer))["Status"]);
            Assert.True((bool)Api.Send(System.Net.Http.HttpMethod.Delete, $"api/fatura/{token}/sil", Oku("DepolarArasiTransfer", transfer)["Data"])["Status"]);
            // Zero rows means both outgoing and incoming movements were removed.
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM StokHareket WHERE FisNo = @p0", transfer)));
        }

        [Fact]
        public void DeletingADispatchNoteOfAnOrder_PutsTheOrdersDeliveredQuantityBack()
        {
            string siparis = No("O", new Random().Next(1000, 1000000)), irsaliye = No("I", new Random().Next(1000, 1000000));
            Assert.True((bool)Api.Post($"api/fatura/{token}/kaydet", Belge("MusteriSiparisi", siparis))["Status"]);
            // Id of the order's pen line, which the dispatch note's pen line then points to
            // through SiparisHareketId.
            int satir = Convert.ToInt32(Api.Scalar("SELECT Id FROM SiparisHareket WHERE FisNo = @p0 AND StokKodu = @p1", siparis, stok + "K"));
            Assert.True((bool)Api.Post($"api/fatura/{token}/kaydet", Belge("SatisIrsaliyesi", irsaliye, siparisHareketId: satir))["Status"]);
            // The delivered quantity is set directly to 10, so the check depends only on delete
            // subtracting the note's 10 pens, not on what saving the note did.
            Api.Scalar("UPDATE SiparisHareket SET TeslimMiktar = 10 WHERE Id = @p0", satir);

            Assert.True((bool)Api.Send(System.Net.Http.HttpMethod.Delete, $"api/fatura/{token}/sil", Oku("SatisIrsaliyesi", irsaliye)["Data"])["Status"]);
            Assert.Equal(0m, Convert.ToDecimal(Api.Scalar("SELECT TeslimMiktar FROM SiparisHareket WHERE Id = @p0", satir)));
        }

        [Fact]
        public void Documents_AreRefusedToAUserWithoutTheRight()
        {
            // Each call uses a token lacking one right and lists a kind guarded by it; the
            // closed-order lists fall under the order rights.
            Assert.False((bool)Api.Post($"api/fatura/{Api.YetkisizToken("Satış Faturası")}/liste?faturaTip=SatisFaturasi", new { })["Status"]);
            Assert.False((bool)Api.Post($"api/fatura/{Api.YetkisizToken("Müşteri Siparişi")}/liste?faturaTip=KapatilmisMusteriSiparisi", new { })["Status"]);
            Assert.False((bool)Api.Post($"api/fatura/{Api.YetkisizToken("Satıcı Siparişi")}/liste?faturaTip=KapatilmisSaticiSiparisi", new { })["Status"]);
        }
    }
}
