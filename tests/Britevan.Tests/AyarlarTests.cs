/*
 * Exercises the settings routes of the running program. Each test takes an admin token, saves
 * through a kaydet route and reads back through the matching oku or liste route, then checks with
 * Api.Scalar what the API does not show, such as row counts or column nullability. All tests share
 * one database and the company 1, branch 1 rows, so values that must not collide come from
 * Api.Benzersiz. Xlsx builds a small workbook in memory for the Excel header route.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// Settings: parameter groups, e-document series, units and notes, free parameters, lookups,
    /// the database browser and the Excel header, through the started program.
    /// </summary>
    public class AyarlarTests
    {
        /// <summary>
        /// Each row names the route segment, the table it saves to and one field. The field is
        /// saved twice, and afterwards exactly one row must exist for company 1, branch 1, so the
        /// second save has to update that row and not add another.
        /// </summary>
        [Theory]
        [InlineData("genelParametreler", "GenelParametreler", "SmtpSunucu")]
        [InlineData("satisParametreleri", "SatisParametreleri", "FaturaSeri")]
        [InlineData("satisParametreleri", "SatisParametreleri", "SeriTakibiOtoUretilsin")]
        [InlineData("satisParametreleri", "SatisParametreleri", "SatisFiyatAltLimit")]
        [InlineData("satisParametreleri", "SatisParametreleri", "HizliSatisKurusIskontoBarem")]
        [InlineData("alisParametreleri", "AlisParametreleri", "EkAciklama1")]
        [InlineData("eFaturaParametreleri", "EFaturaParametreleri", "Entegrator")]
        [InlineData("eFaturaParametreleri", "EFaturaParametreleri", "KurBilgisi")]
        [InlineData("magazaParametreleri", "MagazacilikParametreler", "MagazacilikVarMi")]
        [InlineData("restoranParametreleri", "RestoranParametreleri", "AdisyonSilmeSifresi")]
        [InlineData("uretimParametreleri", "UretimParametreleri", "MamulAltKirilimBaslik")]
        [InlineData("biletParametreleri", "BiletParametreleri", "BiletSatisGrupKodu")]
        [InlineData("musteriEkrani", "MusteriEkrani", "KayanYazi")]
        [InlineData("muhasebeParametreleri", "MuhasebeParametreleri", "MusteriHesabi")]
        [InlineData("yazarkasaParametreleri", "YazarkasaParametreleri", "IpAdres")]
        public void ParameterGroup_IsReadBackAsSaved_AndASecondSaveUpdatesTheRow(string grup, string tablo, string alan)
        {
            string token = Api.Token();
            // A flag (as the read gives it, or named ..Mi) is saved false then true, a number 5 then 6, a text two new values.
            var tip = (Api.Get($"api/ayarlar/{token}/{grup}/oku")["Data"] as JObject)?[alan]?.Type;
            foreach (string ek in new[] { "a", "b" })
            {
                // A flag gets false on "a" and true on "b". An integer gets 5 then 6, a float gets
                // 5m then 6m, and anything else gets Benzersiz(ek), for example "a1b2c3d4e".
                JToken deger = tip == JTokenType.Boolean || alan.EndsWith("Mi") ? ek == "b" : tip == JTokenType.Integer ? (ek == "a" ? 5 : 6) : tip == JTokenType.Float ? (ek == "a" ? 5m : 6m) : (JToken)Api.Benzersiz(ek);
                var govde = new JObject { [alan] = deger, ["Guid"] = Guid.NewGuid(), ["Kdvs"] = new JArray(), ["IadeKdvs"] = new JArray() };
                var kayit = Api.Post($"api/ayarlar/{token}/{grup}/kaydet", govde);
                Assert.True((bool)kayit["Status"], kayit.ToString());

                var oku = Api.Get($"api/ayarlar/{token}/{grup}/oku");
                Assert.True((bool)oku["Status"], oku.ToString());
                // JTokens are compared by value (xunit would compare them as collections of their children).
                Assert.True(JToken.DeepEquals(govde[alan], oku["Data"][alan]), $"{alan}: {govde[alan]} saved, {oku["Data"][alan]} read");
            }
            // The table name is put into the SQL text from the InlineData, not bound as a
            // parameter.
            Assert.Equal(1, Convert.ToInt32(Api.Scalar($"SELECT COUNT(*) FROM {tablo} WHERE SirketKodu = 1 AND SubeKodu = 1")));
        }

        [Fact]
        public void AccountingParameters_ReplaceTheirVatRows_AndProductionFieldsAreKeptByName()
        {
            string token = Api.Token();
            var kdv = new { KdvTipi = "K", KdvOrani = 20, HesaplananKdvHesabi = "391.20", IndirilecekKdvHesabi = "191.20" };
            // The same VAT row is sent twice in this first save.
            Api.Post($"api/ayarlar/{token}/muhasebeParametreleri/kaydet", new { Kdvs = new[] { kdv, kdv }, IadeKdvs = new object[0] });
            // The second save sends one VAT row and one return-VAT row. The Single checks below
            // can only pass if a save replaces the earlier rows instead of appending to them.
            Api.Post($"api/ayarlar/{token}/muhasebeParametreleri/kaydet", new { Kdvs = new[] { kdv }, IadeKdvs = new[] { new { KdvTipi = "I", KdvOrani = 10, HesaplananKdvHesabi = "391.10", IndirilecekKdvHesabi = "191.10" } } });
            var muhasebe = Api.Get($"api/ayarlar/{token}/muhasebeParametreleri/oku")["Data"];
            Assert.Equal("391.20", (string)muhasebe["Kdvs"].Single()["HesaplananKdvHesabi"]);
            Assert.Equal(10m, (decimal)muhasebe["IadeKdvs"].Single()["KdvOrani"]);

            var kayit = Api.Post($"api/ayarlar/{token}/uretimParametreleri/kaydet", new { KullaniciTanimliSahaVarMi = true, KullaniciSahaFields = new[] { new { Caption = "Renk kodu", DataType = "Text", Sira = 1, Nullable = true } } });
            Assert.True((bool)kayit["Status"], kayit.ToString());
            // The caption "Renk kodu" is expected to be turned into the field name "RenkKodu".
            Assert.Equal("RenkKodu", (string)Api.Get($"api/ayarlar/{token}/uretimParametreleri/oku")["Data"]["KullaniciSahaFields"].Single()["FieldName"]);
            // A field saved with Nullable true must give a nullable RenkKodu column in UretimEk.
            Assert.Equal("YES", Api.Scalar("SELECT IS_NULLABLE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'UretimEk' AND COLUMN_NAME = 'RenkKodu'"));
            // Saved again as required, the existing field's column is changed to match.
            Assert.True((bool)Api.Post($"api/ayarlar/{token}/uretimParametreleri/kaydet", new { KullaniciTanimliSahaVarMi = true, KullaniciSahaFields = new[] { new { Caption = "Renk kodu", DataType = "Text", Sira = 1, Nullable = false } } })["Status"]);
            // The same caption saved with Nullable false must switch the existing column to NOT
            // NULL, not add a second field.
            Assert.Equal("NO", Api.Scalar("SELECT IS_NULLABLE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'UretimEk' AND COLUMN_NAME = 'RenkKodu'"));
        }

        [Fact]
        public void DocumentSeries_AndFreeParameters_AreSavedUpdatedAndDeleted()
        {
            string token = Api.Token();
            // Id 0 creates a new series, and Tip 1 is expected to list under eBelgeTip=EArsiv.
            Assert.True((bool)Api.Post($"api/ayarlar/{token}/eBelgeSerileri/kaydet", new { Id = 0, Seri = "EAR", Aciklama = "E-arşiv", Tip = 1 })["Status"]);
            // Single needs exactly one EAR row. The rename to EAS below leaves none behind for the
            // next run.
            var seri = Api.Get($"api/ayarlar/{token}/eBelgeSerileri/oku?eBelgeTip=EArsiv")["Data"].Single(s => (string)s["Seri"] == "EAR");
            // Sending the existing Id renames that series in place.
            Api.Post($"api/ayarlar/{token}/eBelgeSerileri/kaydet", new { Id = (int)seri["Id"], Seri = "EAS", Aciklama = "E-arşiv", Tip = 1 });
            Assert.Equal("EAS", (string)Api.Get($"api/ayarlar/{token}/eBelgeSerileri/oku?eBelgeTip=EArsiv")["Data"].Single(s => (int)s["Id"] == (int)seri["Id"])["Seri"]);

            string anahtar = Api.Benzersiz("tema");
            Api.Post($"api/ayarlar/{token}/ozelParametreler/kaydet", new { GrupKodu = "Genel", Anahtar = anahtar, Deger = "Koyu" });
            // The same group and key saved again must replace the value. Single on the read checks
            // that no second row appeared.
            Api.Post($"api/ayarlar/{token}/ozelParametreler/kaydet", new { GrupKodu = "Genel", Anahtar = anahtar, Deger = "Açık" });
            Assert.Equal("Açık", (string)Api.Get($"api/ayarlar/{token}/ozelParametreleri/oku")["Data"].Single(p => (string)p["Anahtar"] == anahtar)["Deger"]);
            Assert.True((bool)Api.Delete($"api/ayarlar/{token}/ozelparametre/sil?grupKodu=Genel&anahtar={anahtar}")["Status"]);
            // The fallback covers a reply with no Data property once the last free parameter is
            // gone.
            Assert.DoesNotContain(Api.Get($"api/ayarlar/{token}/ozelParametreleri/oku")["Data"] ?? new JArray(), p => (string)p["Anahtar"] == anahtar);
        }

        [Fact]
        public void EInvoiceUnits_AndDocumentNotes_AreListedWhenSaved_AndGoneWhenDeleted()
        {
            string token = Api.Token();
            string birim = Api.Benzersiz("B");
            Api.Post($"api/ayarlar/{token}/efatura/olcubirimi/kaydet", new { CenterOlcuBirim = birim, EFaturaOlcuBirim = "C62" });
            var liste = Api.Post($"api/ayarlar/{token}/efatura/olcubirimi/liste", new { })["Data"];
            Assert.Equal("C62", (string)liste.Single(b => (string)b["CenterOlcuBirim"] == birim)["EFaturaOlcuBirim"]);
            Assert.True((bool)Api.Delete($"api/ayarlar/{token}/efatura/olcubirimi/sil?olcuBirim={birim}")["Status"]);
            // After deletion the unit must be missing from the list.
            Assert.DoesNotContain(Api.Post($"api/ayarlar/{token}/efatura/olcubirimi/liste", new { })["Data"], b => (string)b["CenterOlcuBirim"] == birim);

            // Each of the three document types uses the same routes, differing only by the type
            // segment.
            foreach (string tip in new[] { "EFatura", "EArsiv", "EIrsaliye" })
            {
                string not = Api.Benzersiz(tip);
                Assert.True((bool)Api.Post($"api/ayarlar/{token}/{tip}/aciklama/kaydet", new { Id = 0, Aciklama = not })["Status"]);
                var kayit = Api.Post($"api/ayarlar/{token}/{tip}/aciklama/liste", new { })["Data"].Single(a => (string)a["Aciklama"] == not);
                Assert.True((bool)Api.Delete($"api/ayarlar/{token}/{tip}/aciklama/sil?id={kayit["Id"]}")["Status"]);
                Assert.DoesNotContain(Api.Post($"api/ayarlar/{token}/{tip}/aciklama/liste", new { })["Data"], a => (string)a["Aciklama"] == not);
            }
        }

        [Fact]
        public void Lookups_PageAndFilterTheirTables()
        {
            string token = Api.Token();
            // An empty prefix leaves eight hex characters, which become a suffix shared by every
            // row of this run.
            string ek = Api.Benzersiz("");
            foreach (string isim in new[] { "Deniz", "Derya", "Ali" })
                Api.Scalar("INSERT INTO CariKarti (CariKodu, CariIsim, CariTelefon) VALUES (@p0, @p1, '5550000')", isim + ek, isim + " " + ek);
            Api.Scalar("INSERT INTO StokKarti (StokKodu, StokAdi, OlcuBirim1) VALUES (@p0, 'Kalem', 'ADET')", "S" + ek);
            Api.Scalar("INSERT INTO Plasiyer (PlasiyerKodu, PlasiyerAciklama) VALUES (@p0, 'Saha')", "P" + ek);
            Api.Scalar("INSERT INTO HesapPlani (HesapKodu, HesapAdi) VALUES (@p0, 'Alıcılar')", "120" + ek);

            // "de" at the start of CariIsim matches Deniz and Derya, and the EndWith filter on ek
            // limits the result to this run's rows, giving a TotalCount of 2. With PageSize 1 and
            // descending order, Derya ("r" after "n") is the only row returned.
            var cari = Api.Post($"api/ayarlar/{token}/Cari", new { Page = 1, PageSize = 1, Order = "DESC", Search = new[] { new { Column = "CariIsim", Operator = "StartWith", Value = "de" }, new { Column = "CariKodu", Operator = "EndWith", Value = ek } } });
            Assert.Equal(2, (int)cari["PageInfo"]["TotalCount"]);
            Assert.Equal("Derya" + ek, (string)cari["Data"].Single()["CariKodu"]);

            // Each lookup is filtered by equality on its key. The Sube case uses branch "1", which
            // the program's own rows use.
            foreach (var (rehber, kolon, deger) in new[] { ("Stok", "StokKodu", "S" + ek), ("Plasiyer", "PlasiyerKodu", "P" + ek), ("HesapPlani", "HesapKodu", "120" + ek), ("Sube", "SubeKodu", "1") })
            {
                var cevap = Api.Post($"api/ayarlar/{token}/{rehber}", new { Search = new[] { new { Column = kolon, Operator = "Equals", Value = deger } } });
                Assert.All(cevap["Data"], r => Assert.Equal(deger, (string)r[kolon]));
                // Assert.All passes on an empty list, so this check is what proves the filter
                // found the row.
                Assert.NotEmpty(cevap["Data"]);
            }
        }

        [Fact]
        public void DatabaseBrowser_ListsTablesAndColumns_AndExcelHeaderIsRead()
        {
            string token = Api.Token();
            // This route returns a bare JSON array instead of the Status envelope, so it is read
            // through Api.Http directly.
            var tablolar = JArray.Parse(Api.Http.GetStringAsync($"api/ayarlar/{token}/db/tablo/getir").Result);
            Assert.Contains("GenelParametreler", tablolar.Select(t => (string)t));
            var kolonlar = JArray.Parse(Api.Http.GetStringAsync($"api/ayarlar/{token}/db/kolon/getir/OzelParametreler").Result);
            // The names are sorted before comparing, so column order does not matter.
            Assert.Equal(new[] { "Anahtar", "Deger", "GrupKodu" }, kolonlar.Select(k => (string)k["COLUMN_NAME"]).OrderBy(k => k));
            // Only the first column, in the order returned, has its type checked.
            Assert.Equal("nvarchar", (string)kolonlar.First()["DATA_TYPE"]);

            // The workbook is posted as the multipart field "file" under the name fiyatlar.xlsx.
            var form = new MultipartFormDataContent { { new ByteArrayContent(Xlsx("StokKodu", "Fiyat")), "file", "fiyatlar.xlsx" } };
            var cevap = Api.Http.PostAsync($"api/ayarlar/{token}/excel/kolonlar", form).Result.Content.ReadAsStringAsync().Result;
            // The headers must come back in cell order: A1 first, then B1.
            Assert.Equal(new[] { "StokKodu", "Fiyat" }, JArray.Parse(cevap).Select(k => (string)k));
        }

        [Fact]
        public void SettingsAreRefused_ToAUserWithoutTheRight()
        {
            // This user has no rights at all on the Ayarlar module.
            string token = Api.YetkisizToken("Ayarlar");
            Assert.False((bool)Api.Get($"api/ayarlar/{token}/genelParametreler/oku")["Status"]);
            Assert.False((bool)Api.Post($"api/ayarlar/{token}/genelParametreler/kaydet", new { SmtpSunucu = "x" })["Status"]);
            // The lookup is refused even with an empty body.
            Assert.False((bool)Api.Post($"api/ayarlar/{token}/Cari", new { })["Status"]);
        }

        /// <summary>
        /// A workbook whose first sheet's first row holds the given texts (shared strings, as Excel writes them).
        /// </summary>
        private static byte[] Xlsx(params string[] baslik)
        {
            // A shared prefix for the package and spreadsheet namespaces.
            const string ns = "http://schemas.openxmlformats.org/";
            // These six parts hold the content types, the package and workbook relationships, one
            // sheet and the shared strings.
            var parcalar = new[]
            {
                ("[Content_Types].xml", $"<Types xmlns=\"{ns}package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/><Override PartName=\"/xl/sharedStrings.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml\"/></Types>"),
                ("_rels/.rels", $"<Relationships xmlns=\"{ns}package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"{ns}officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>"),
                ("xl/workbook.xml", $"<workbook xmlns=\"{ns}spreadsheetml/2006/main\" xmlns:r=\"{ns}officeDocument/2006/relationships\"><sheets><sheet name=\"S\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>"),
                ("xl/_rels/workbook.xml.rels", $"<Relationships xmlns=\"{ns}package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"{ns}officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/><Relationship Id=\"rId2\" Type=\"{ns}officeDocument/2006/relationships/sharedStrings\" Target=\"sharedStrings.xml\"/></Relationships>"),
                ("xl/sharedStrings.xml", $"<sst xmlns=\"{ns}spreadsheetml/2006/main\">" + string.Concat(baslik.Select(b => $"<si><t>{b}</t></si>")) + "</sst>"),
                ("xl/worksheets/sheet1.xml", $"<worksheet xmlns=\"{ns}spreadsheetml/2006/main\"><sheetData><row r=\"1\">" + string.Concat(baslik.Select((b, i) => $"<c r=\"{(char)('A' + i)}1\" t=\"s\"><v>{i}</v></c>")) + "</row></sheetData></worksheet>"),
            };
            var bellek = new MemoryStream();
            // leaveOpen is true so the stream can still be read once the archive is disposed.
            // Disposing the archive writes the zip directory, so ToArray must come after this
            // block.
            using (var zip = new ZipArchive(bellek, ZipArchiveMode.Create, true))
                foreach (var (ad, xml) in parcalar)
                    using (var yazar = new StreamWriter(zip.CreateEntry(ad).Open(), new UTF8Encoding(false)))
                        yazar.Write(xml);
            return bellek.ToArray();
        }
    }
}
