/*
 * Runs the report endpoints under api/rapor against data seeded by Hazirla: user-defined SQL
 * reports stored in KullaniciRaporlari, the dashboard figures, a PDF report, and the customer and
 * stock movement reports. Istek builds a request from a paging filter with at most one Equals
 * search, plus filter parameters made by Parametre. Rapor posts that request, checks Status and a
 * Data of Type "Report", and returns Data. Each test calls Hazirla for its own codes, so the
 * numbers it checks come from that seed alone. Several tests add rows after the first reports and
 * then check how later reports change.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// User reports stored in KullaniciRaporlari, the dashboards, and the customer and stock reports.
    /// </summary>
    public class RaporTests
    {
        /// <summary>
        /// ElementType is the filter kind the report declares, here "datetime", "text", "combo" or
        /// "bool", and Key is the filter's name.
        /// </summary>
        private static object Parametre(string tip, string anahtar, string deger) => new { ElementType = tip, Key = anahtar, Value = deger };

        /// <summary>
        /// A null column gives an empty Search, and only one Equals search can be built. The
        /// parameters go in as FilterParameters.
        /// </summary>
        private static object Istek(string kolon, string deger, params object[] parametreler) => new
        {
            Filter = new { Page = 1, PageSize = 50, Search = kolon == null ? new object[0] : new object[] { new { Column = kolon, Operator = "Equals", Value = deger } } },
            FilterParameters = parametreler,
        };

        /// <summary>
        /// A customer with a sale of 100 (due 2026-11-30) and 50 (due 2026-12-31) and a collection of 120; a
        /// stock card sold 3 at 10 (10 % line and 10 % general discount, 20 % VAT) and bought 10 at 8.
        /// </summary>
        private static (string Cari, string Stok, string Satis, string Alis) Hazirla()
        {
            // All four codes derive from one value: stock, sale and purchase add "S", "F" and "A"
            // to the customer code.
            string cari = Api.Benzersiz("R"), stok = cari + "S", satis = cari + "F", alis = cari + "A";
            Api.Scalar("INSERT INTO CariKarti (CariKodu, CariIsim, CariTipi, SirketKodu, SubeKodu) VALUES (@p0, 'Rapor Müşterisi', 'A', 1, 1)", cari);
            // Debits of 100 (B1, due 2026-11-30) and 50 (B2, due 2026-12-31), and a credit of 120
            // (T1) with no due date.
            Api.Scalar("INSERT INTO CariHareket (CariKodu, Tarih, VadeTarihi, BelgeNo, Aciklama, Borc, Alacak, SirketKodu, SubeKodu) VALUES (@p0, '2026-11-01', '2026-11-30', 'B1', 'FATURAMIZ', 100, 0, 1, 1), (@p0, '2026-12-01', '2026-12-31', 'B2', 'FATURAMIZ', 50, 0, 1, 1), (@p0, '2026-12-05', NULL, 'T1', 'TAHSİLAT', 0, 120, 1, 1)", cari);
            Api.Scalar("INSERT INTO StokKarti (StokKodu, StokAdi, Tipi) VALUES (@p0, 'Rapor Kalemi', 'S')", stok);
            // The sale (FaturaTip '1') carries the 10 % general discount; the purchase (FaturaTip
            // '2') has none.
            Api.Scalar("INSERT INTO Fatura (FaturaNo, FaturaTip, CariKodu, Tarih, Tipi, SirketKodu, SubeKodu, GenelIskonto1Oran, GenelIskonto2Oran, GenelIskonto3Oran, Donem) VALUES (@p0, '1', @p2, '2026-12-03', 2, 1, 1, 10, 0, 0, 2026), (@p1, '2', @p2, '2026-12-04', 2, 1, 1, 0, 0, 0, 2026)", satis, alis, cari);
            // The sale goes out ('C'), 3 at 10 with a 10 % line discount; the purchase comes in
            // ('G'), 10 at 8. Both carry 20 % VAT.
            Api.Scalar("INSERT INTO StokHareket (Tarih, FisNo, StokKodu, CariKod, Miktar, MalFazlasi, GCKod, Tip, FaturaTip, NetFiyat, Iskonto1, Kdv, Onay, SirketKodu, SubeKodu, DepoKodu) VALUES ('2026-12-03', @p0, @p2, @p3, 3, 0, 'C', 'J', '1', 10, 10, 20, 1, 1, 1, 1), ('2026-12-04', @p1, @p2, @p3, 10, 0, 'G', 'J', '2', 8, 0, 20, 1, 1, 1, 1)", satis, alis, stok, cari);
            return (cari, stok, satis, alis);
        }

        private static JToken Rapor(string yol, object istek)
        {
            var cevap = Api.Post($"api/rapor/{Api.Token()}/{yol}", istek);
            Assert.True((bool)cevap["Status"], cevap.ToString());
            // A Data of Type "Report" is a result; without parameters a report answers with its
            // filter list instead.
            Assert.Equal("Report", (string)cevap["Data"]["Type"]);
            return cevap["Data"];
        }

        [Fact]
        public void UserReports_AreListedRunWithTheirFiltersAndLookups_AndGivenAsXml()
        {
            string token = Api.Token();
            var d = Hazirla();
            string ad = Api.Benzersiz("Rapor");
            // Each '?Name' placeholder is a value the server fills from the parameter with that
            // key. The two comment blocks describe the lookup for @CariKodu and the combo values
            // for @Tur. The filters come back as datetime, text and combo in declaration order.
            string sorgu = "declare @BaslangicTarihi datetime = '?BaslangicTarihi';\n"
                + "declare @CariKodu varchar(35) = '?CariKodu';\n"
                + "declare @Tur varchar(10) = '?Tur';\n"
                + "/* Key: @CariKodu; Tip: rehber; RehberSorgu: select CariKodu, CariIsim from CariKarti; */\n"
                + "/* Key: @Tur; Tip: combo; Values: Borc,Alacak; */\n"
                + "select h.BelgeNo, h.Tarih, case when @Tur = 'Borc' then h.Borc else h.Alacak end as Tutar\n"
                + "from CariHareket h\n"
                + "where h.Tarih >= @BaslangicTarihi and h.CariKodu = @CariKodu\n"
                + "order by h.Tarih";
            // SCOPE_IDENTITY returns the new Id. This report has no company or branch.
            int rapor = Convert.ToInt32(Api.Scalar("INSERT INTO KullaniciRaporlari (RaporAdi, Aktif, RaporQuery) VALUES (@p0, 1, @p1); SELECT SCOPE_IDENTITY()", ad, sorgu));
            // A threshold of 60 keeps B1 (100) and drops B2 (50). The literal 'Esik < Borc' checks
            // that the XML escapes '<'.
            int xml = Convert.ToInt32(Api.Scalar("INSERT INTO KullaniciRaporlari (RaporAdi, Aktif, RaporQuery, SirketKodu, SubeKodu) VALUES (@p0, 1, @p1, 1, 1); SELECT SCOPE_IDENTITY()", ad + " Xml",
                "declare @Esik decimal(18, 2) = 60\n--!<--sorgu-->\nselect BelgeNo, Borc, 'Esik < Borc' as Aciklama from CariHareket where Borc > @Esik and CariKodu = '" + d.Cari + "'"));
            // This report is inactive and owned by 'admin'; the next is active but owned by
            // 'baskasi', and the listing leaves it out.
            int pasif = Convert.ToInt32(Api.Scalar("INSERT INTO KullaniciRaporlari (RaporAdi, Aktif, RaporQuery, KullaniciKodu) VALUES (@p0, 0, 'select 1 as X', 'admin'); SELECT SCOPE_IDENTITY()", ad + " Pasif"));
            Api.Scalar("INSERT INTO KullaniciRaporlari (RaporAdi, Aktif, RaporQuery, KullaniciKodu) VALUES (@p0, 1, 'select 1 as X', 'baskasi')", ad + " Gizli");

            var liste = Api.Get($"api/rapor/{token}/liste?search={ad}")["Data"];
            // Ids are sorted, so the order the list comes back in doesn't matter.
            Assert.Equal(new[] { rapor, xml, pasif }, liste.Select(r => (int)r["Id"]).OrderBy(i => i));
            Assert.Equal(new[] { pasif }, Api.Get($"api/rapor/{token}/liste?search={ad}&aktif=false")["Data"].Select(r => (int)r["Id"]));

            // Running without parameters returns the filter list rather than rows.
            var filtreler = Api.Post($"api/rapor/{token}/calistir/{rapor}", Istek(null, null))["Data"]["Filter"];
            Assert.Equal(new[] { "datetime", "text", "combo" }, filtreler.Select(f => (string)f["ElementType"]));
            Assert.Equal(new[] { "Borc", "Alacak" }, filtreler.Last()["Values"].Select(v => (string)v));
            // The lookup is addressed by the EventId of the second filter (CariKodu), with its own
            // search and paging.
            var rehber = Api.Post($"api/rapor/{token}/rehber", new { EventId = (string)filtreler[1]["EventId"], Filter = new { Page = 1, PageSize = 50, Search = new[] { new { Column = "CariKodu", Operator = "Equals", Value = d.Cari } } } });
            Assert.Equal("Rapor Müşterisi", (string)rehber["Data"]["Data"].Single()["CariIsim"]);

            // From 2026-11-15, so B1 (dated 2026-11-01) is left out. B2 and T1 remain in date
            // order, and with Tur 'Borc' the Tutar total is 50 + 0 = 50.
            var sonuc = Rapor($"calistir/{rapor}", Istek(null, null, Parametre("datetime", "BaslangicTarihi", "2026-11-15"), Parametre("text", "CariKodu", d.Cari), Parametre("combo", "Tur", "Borc")));
            Assert.Equal(new[] { "B2", "T1" }, sonuc["Data"].Select(s => (string)s["BelgeNo"]));
            Assert.Equal(50m, (decimal)sonuc["Columns"].Single(c => (string)c["Name"] == "Tutar")["Total"]);

            // The XML is read as a raw string, not as a JSON envelope.
            string belge = Api.Http.GetStringAsync($"api/rapor/{token}/xml/{xml}").Result;
            Assert.Contains("<BelgeNo>B1</BelgeNo>", belge);
            Assert.Contains("<Aciklama>Esik &lt; Borc</Aciklama>", belge);
            Assert.DoesNotContain("B2", belge);
            // The inactive report's XML has no X element, so its query did not run.
            Assert.DoesNotContain("<X>", Api.Http.GetStringAsync($"api/rapor/{token}/xml/{pasif}").Result);

            Assert.False((bool)Api.Post($"api/rapor/{Api.YetkisizToken("Raporlar")}/calistir/{rapor}", Istek(null, null))["Status"]);
        }

        /// <summary>
        /// The dashboards join Sube on the branch code alone, so another company's branch 1 repeats their rows: the
        /// figures are read from the first.
        /// </summary>
        [Fact]
        public void Dashboards_ComputeSalesAgingMovementsBalancesStockAndCash_FromStoredDocuments()
        {
            var d = Hazirla();
            var tarihler = new[] { Parametre("datetime", "Tarih1", "2026-12-01"), Parametre("datetime", "Tarih2", "2026-12-31") };
            // Without parameters the sales dashboard asks for Tarih1 and Tarih2.
            Assert.Equal(new[] { "Tarih1", "Tarih2" }, Api.Post($"api/rapor/{Api.Token()}/dashboard/satislar", Istek(null, null))["Data"]["Filter"].Select(f => (string)f["Key"]));

            // 10 less 10 % on the line and 10 % on the invoice, plus 20 % VAT: 9.72 a piece, 29.16 for three.
            var satis = Rapor("dashboard/satislar", Istek("FaturaNo", d.Satis, tarihler))["Data"].First();
            Assert.Equal(new[] { 9.72m, 29.16m }, new[] { (decimal)satis["BirimFiyat"], (decimal)satis["Toplam"] });
            // 10 at 8 is 80, and 80 plus 20 % VAT is 96.
            Assert.Equal(96m, (decimal)Rapor("dashboard/alislar", Istek("FaturaNo", d.Alis, tarihler))["Data"].First()["Toplam"]);

            // 150 of sales less 120 collected: the 100 is closed, 30 of the 50 due 2026-12-31 is open.
            var vade = Parametre("datetime", "setTarih", "2026-12-31");
            // Receivables as of 2026-12-31.
            Assert.Equal(30m, (decimal)Rapor("dashboard/alacaklar", Istek("CariKodu", d.Cari, vade))["Data"].Single()["ToplamAlacak"]);
            var acik = Rapor("dashboard/alacaklar/cari-detay", Istek(null, null, Parametre("text", "CariKodu", d.Cari), vade))["Data"].Single();
            Assert.Equal(new[] { 50m, 30m }, new[] { (decimal)acik["BelgeTutar"], (decimal)acik["Kalan"] });
            // As of 2026-12-15 the 50 is not yet due and the 100 is closed, so no open document is
            // listed.
            Assert.Empty(Rapor("dashboard/alacaklar/cari-detay", Istek(null, null, Parametre("text", "CariKodu", d.Cari), Parametre("datetime", "setTarih", "2026-12-15")))["Data"]);
            // The customer owes and is owed nothing, so there are no payables.
            Assert.Empty(Rapor("dashboard/borclar", Istek("CariKodu", d.Cari, vade))["Data"]);

            var hareketler = Rapor("dashboard/hareket/cari", Istek(null, null, Parametre("text", "CariKodu", d.Cari)))["Data"];
            // Distinct and sorting are applied because rows can repeat.
            Assert.Equal(new[] { "B1", "B2", "T1" }, hareketler.Select(h => (string)h["FisNo"]).Distinct().OrderBy(b => b));
            // The collection's row shows a balance of -120.
            Assert.Equal(-120m, (decimal)hareketler.First(h => (string)h["FisNo"] == "T1")["Bakiye"]);
            // Document detail for the sale invoice, found by customer, document number and
            // description, gives the quantity of 3.
            Assert.Equal(3m, (decimal)Rapor("dashboard/hareket/belge-detay", Istek(null, null, Parametre("text", "CariKodu", d.Cari), Parametre("text", "BelgeNo", d.Satis), Parametre("text", "Aciklama", "FATURAMIZ")))["Data"].Single()["Miktar"]);
            var bakiye = Rapor("dashboard/genel-bakiye/cari", Istek("CariKodu", d.Cari))["Data"].First();
            // 150 of sales less 120 collected leaves 30 under receivables.
            Assert.Equal(("Alacaklar", 30m), ((string)bakiye["Tip"], (decimal)bakiye["Bakiye"]));
            var stok = Rapor("dashboard/stoklar", Istek("Kod", d.Stok))["Data"].First();
            // 10 in less 3 out leaves 7, at a unit price of 8, so 56 at purchase price.
            Assert.Equal(new[] { 7m, 8m, 56m }, new[] { (decimal)stok["Miktar"], (decimal)stok["BirimFiyat"], (decimal)stok["ToplamAlis"] });
            // A second item bought 3 at 40: every row's VAT-included total comes back in one column.
            Api.Scalar("INSERT INTO StokKarti (StokKodu, StokAdi, Tipi) VALUES (@p0, 'Rapor Kalemi 2', 'S')", d.Stok + "2");
            Api.Scalar("INSERT INTO StokHareket (Tarih, FisNo, StokKodu, CariKod, Miktar, MalFazlasi, GCKod, Tip, FaturaTip, NetFiyat, Iskonto1, Kdv, Onay, SirketKodu, SubeKodu, DepoKodu) VALUES ('2026-12-04', @p0, @p1, @p2, 3, 0, 'G', 'J', '2', 40, 0, 20, 1, 1, 1, 1)", d.Alis, d.Stok + "2", d.Cari);
            // The In operator takes a comma-separated list of codes.
            var stoklar = Rapor("dashboard/stoklar", new { Filter = new { Page = 1, PageSize = 50, Search = new[] { new { Column = "Kod", Operator = "In", Value = d.Stok + "," + d.Stok + "2" } } } })["Data"];
            // 56 plus 20 % is 67.2, and 3 × 40 = 120 plus 20 % is 144. Grouping by code and taking
            // the first row of each copes with repeated rows.
            Assert.Equal(new[] { 67.2m, 144m }, stoklar.GroupBy(s => (string)s["Kod"]).OrderBy(g => g.Key).Select(g => (decimal)g.First()["ToplamAlisKdvli"]));

            // The first eight characters of the customer code are reused as the desk code.
            string kasa = d.Cari.Substring(0, 8);
            Api.Scalar("INSERT INTO Kasa (KasaKodu, KasaAdi, DovizTipi, SirketKodu, SubeKodu) VALUES (@p0, 'Rapor Kasası', 0, 1, 1)", kasa);
            // 40 in on 2026-11-20, before the range; 100 in on 2026-12-02; 30 out on 2026-12-03.
            Api.Scalar("INSERT INTO KasaHareket (KasaKodu, Tarih, Donem, GCKod, Tip, Tutar, FisNo, Aciklama, SirketKodu, SubeKodu) VALUES (@p0, '2026-11-20', 2026, 'G', 'C', 40, 'KF1', 'Devir', 1, 1), (@p0, '2026-12-02', 2026, 'G', 'C', 100, 'KF2', 'Tahsilat', 1, 1), (@p0, '2026-12-03', 2026, 'C', 'M', 30, 'KF3', 'Masraf', 1, 1)", kasa);
            var durum = Api.Get($"api/rapor/{Api.Token()}/kasa-durum-bilgisi?date1=2026-12-01&date2=2026-12-31")["Data"]["Data"].Single(k => (string)k["KasaKodu"] == kasa);
            // In the range 100 came in and 30 went out. The total 40 + 100 - 30 = 110 includes the
            // earlier 40.
            Assert.Equal(new[] { 100m, 30m, 110m }, new[] { (decimal)durum["Gelen"], (decimal)durum["Giden"], (decimal)durum["KasaTotal"] });
            // Outgoing movements come back negative, and the list is compared in the order it
            // comes back.
            Assert.Equal(new[] { -30m, 100m }, Api.Get($"api/rapor/{Api.Token()}/kasa-hareket-bilgisi?date1=2026-12-01&date2=2026-12-31&kasaKodu={kasa}")["Data"]["Data"].Select(h => (decimal)h["Tutar"]));

            Assert.False((bool)Api.Post($"api/rapor/{Api.YetkisizToken("Dashboard")}/dashboard/satislar", Istek("FaturaNo", d.Satis, tarihler))["Status"]);
        }

        [Fact]
        public void ReportPdf_DrawsTheDocumentAndItsLinesThatTheProcedureReturns_WithTheLayoutItNames()
        {
            var d = Hazirla();
            // RaporId 7, with '-' or 0 for the codes that aren't used. BelgeTip 1 and BelgeNo
            // select the sale invoice.
            string yol = $"api/rapor/{Api.Token()}/RaporPDF?RaporId=7&SirketKodu=1&SubeKodu=1&PlasiyerKodu=-&CariKodu={d.Cari}&StokKodu=-&DepoKodu=0&BaslamaTarihi=2026-12-01&BitisTarihi=2026-12-31&BelgeTip=1&BelgeNo={d.Satis}";
            var cevap = JObject.Parse(Api.Http.GetStringAsync(yol).Result);
            Assert.True((bool)cevap["status"], cevap.ToString());
            // printFile is base64; ASCII decoding is enough to look for the PDF header and the
            // text runs.
            string pdf = System.Text.Encoding.ASCII.GetString(Convert.FromBase64String((string)cevap["printFile"]));
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("(Rapor7)", pdf);
            // One text line per invoice line: number, stock code, name, quantity and price, with
            // four decimals.
            Assert.Contains($"    {d.Satis} | {d.Stok} | Rapor Kalemi | 3.0000 | 10.0000", pdf);
            // Every parameter is passed on as it is; one left out is one the procedure doesn't get.
            Assert.False((bool)JObject.Parse(Api.Http.GetStringAsync(yol.Replace("&BelgeNo=", "&Yok=")).Result)["status"]);
        }

        [Fact]
        public void CustomerAndStockReports_CarryTheOpeningBalanceAndARunningBalance()
        {
            var d = Hazirla();
            // The account range runs from this customer to this customer, across all account
            // types, from 2026-11-15 to 2026-12-31.
            var aralik = new[] { Parametre("text", "CariKodu1", d.Cari), Parametre("text", "CariKodu2", d.Cari), Parametre("combo", "CariTip", "Hepsi"), Parametre("datetime", "Tarih1", "2026-11-15"), Parametre("datetime", "Tarih2", "2026-12-31") };

            var borcAlacak = Rapor("cari-raporlar/cari-borc-alacak-raporu", Istek(null, null, aralik));
            var satir = borcAlacak["Data"].Single();
            // The opening balance before 15.11.2026 is B1's 100. In the range there are debits of
            // 50 and credits of 120, so 100 + 50 - 120 = 30. The column name carries the start
            // date as dd.MM.yyyy.
            Assert.Equal(new[] { 100m, 50m, 120m, 30m }, new[] { (decimal)satir["DevirBakiye < 15.11.2026"], (decimal)satir["Borc"], (decimal)satir["Alacak"], (decimal)satir["BorcBakiye"] });
            // The Alacak column's footer holds the 120 of the range.
            Assert.Equal(120m, (decimal)borcAlacak["Columns"].Single(c => (string)c["Name"] == "Alacak")["Footer"]);
            // With zero balances included, the account range still keeps to its accounts.
            Assert.Single(Rapor("cari-raporlar/cari-borc-alacak-raporu", Istek(null, null, aralik.Concat(new[] { Parametre("bool", "SifirBakiyelilerDahilEdilsin", "true") }).ToArray()))["Data"]);
            // A sales-rep range keeps the movements of that sales rep: the 50 of December.
            Api.Scalar("UPDATE CariHareket SET PlasiyerKodu = 'PL1' WHERE CariKodu = @p0 AND BelgeNo = 'B2'", d.Cari);
            var plasiyer = Rapor("cari-raporlar/cari-borc-alacak-raporu", Istek(null, null, aralik.Concat(new[] { Parametre("text", "PlasiyerKodu1", "PL1"), Parametre("text", "PlasiyerKodu2", "PL1") }).ToArray()))["Data"].Single();
            // B1 has no sales rep, so the opening balance is 0.
            Assert.Equal(new[] { 0m, 50m, 0m }, new[] { (decimal)plasiyer["DevirBakiye < 15.11.2026"], (decimal)plasiyer["Borc"], (decimal)plasiyer["Alacak"] });
            // The group lookups that the reports' filters offer read their own tables: the codes the caller's
            // branch sees, less one excluded for it.
            string g = Api.Benzersiz("G");
            // C1 is for all companies and branches (-1), C2 for branch 1, and C3 for branch 1 but
            // excluded for it.
            Api.Scalar("INSERT INTO CariGrupKodu (GrupKodu, GrupAciklama, SirketKodu, SubeKodu) VALUES (@p0, 'Genel', -1, -1), (@p1, 'Şube', 1, 1), (@p2, 'Hariç', 1, 1); INSERT INTO SubeCariGrupKoduHaricTutulacak (GrupKodu, SirketKodu, SubeKodu) VALUES (@p2, 1, 1)", g + "C1", g + "C2", g + "C3");
            // S1 is for all, and S2 belongs to branch 1 but is excluded for it.
            Api.Scalar("INSERT INTO StokGrupKodu (GrupKodu, GrupAciklama, SirketKodu, SubeKodu) VALUES (@p0, 'Genel', -1, -1), (@p1, 'Hariç', 1, 1); INSERT INTO SubeStokGrupKoduHaricTutulacak (GrupKodu, SirketKodu, SubeKodu) VALUES (@p1, 1, 1)", g + "S1", g + "S2");
            // Runs the report without parameters to get its GrupKodu filter, then queries that
            // filter's lookup for the codes containing g.
            JToken Rehber(string rapor)
            {
                var grup = Api.Post($"api/rapor/{Api.Token()}/{rapor}", Istek(null, null))["Data"]["Filter"].Single(f => (string)f["Key"] == "GrupKodu");
                return Rapor("rehber", new { EventId = (string)grup["EventId"], Filter = new { Page = 1, PageSize = 50, Search = new[] { new { Column = "GrupKodu", Operator = "Contains", Value = g } } } });
            }
            var cariGruplar = Rehber("cari-raporlar/cari-borc-alacak-raporu");
            // Lookup columns use the key "name" in lower case, unlike the report columns' "Name".
            Assert.Equal(new[] { "GrupKodu", "GrupAciklama" }, cariGruplar["Columns"].Select(c => (string)c["name"]));
            Assert.Equal(new[] { g + "C1", g + "C2" }, cariGruplar["Data"].Select(r => (string)r["GrupKodu"]));
            Assert.Equal(new[] { g + "S1" }, Rehber("stok-raporlar/stok-hareket-raporu")["Data"].Select(r => (string)r["GrupKodu"]));

            var hareket = Rapor("cari-raporlar/cari-hareket-raporu", Istek(null, null, aralik))["Data"];
            Assert.Equal(new[] { "DEVİR", "FATURAMIZ", "TAHSİLAT" }, hareket.Select(h => (string)h["Aciklama"]));
            // The opening balance is 100; the invoice adds 50, giving 150; the collection of 120
            // leaves 30.
            Assert.Equal(new[] { 100m, 150m, 30m }, hareket.Select(h => (decimal)h["Bakiye"]));

            var stok = Rapor("stok-raporlar/stok-hareket-raporu", Istek(null, null, Parametre("text", "StokKodu", d.Stok), Parametre("datetime", "Tarih1", "2026-12-01"), Parametre("datetime", "Tarih2", "2026-12-31")))["Data"];
            // There are no stock movements before December, so no opening row appears: the sale
            // leaves -3, and the purchase brings it to 7.
            Assert.Equal(new[] { -3m, 7m }, stok.Select(h => (decimal)h["Bakiye"]));
            // Openings in two depots, free goods before and inside the range: each opening row shows its own
            // depot, free goods count in every balance, and a balance range keeps the rows whose balance lies in it.
            Api.Scalar("INSERT INTO StokHareket (Tarih, StokKodu, Miktar, MalFazlasi, GCKod, Onay, SirketKodu, SubeKodu, DepoKodu) VALUES ('2026-11-20', @p0, 4, 1, 'G', 1, 1, 1, 1), ('2026-11-21', @p0, 2, 0, 'G', 1, 1, 1, 2), ('2026-12-10', @p0, 1, 1, 'G', 1, 1, 1, 1)", d.Stok);
            var stokParametreleri = new[] { Parametre("text", "StokKodu", d.Stok), Parametre("datetime", "Tarih1", "2026-12-01"), Parametre("datetime", "Tarih2", "2026-12-31") };
            stok = Rapor("stok-raporlar/stok-hareket-raporu", Istek(null, null, stokParametreleri))["Data"];
            // One opening row per depot: depot 1 with 4 + 1 = 5 and depot 2 with 2.
            Assert.Equal(new[] { 2m, 5m }, stok.Where(h => (string)h["Aciklama"] == "DEVİR").Select(h => (decimal)h["Bakiye"]).OrderBy(b => b));
            // Starting from the total opening of 7: the sale leaves 4, the purchase brings 14, and
            // the 1 + 1 free on 2026-12-10 brings 16.
            Assert.Equal(new[] { 4m, 14m, 16m }, stok.Where(h => (string)h["Aciklama"] != "DEVİR").Select(h => (decimal)h["Bakiye"]));
            var aralik10 = stokParametreleri.Concat(new[] { Parametre("text", "Bakiye1", "10"), Parametre("text", "Bakiye2", "20") }).ToArray();
            // A balance range of 10 to 20 drops the row at 4.
            Assert.Equal(new[] { 14m, 16m }, Rapor("stok-raporlar/stok-hareket-raporu", Istek(null, null, aralik10))["Data"].Select(h => (decimal)h["Bakiye"]));

            // Checked against the right named for the customer movement report.
            Assert.False((bool)Api.Post($"api/rapor/{Api.YetkisizToken("Cari Hareket Raporu")}/cari-raporlar/cari-hareket-raporu", Istek(null, null, aralik))["Status"]);
        }
    }
}
