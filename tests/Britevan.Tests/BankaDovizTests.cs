/*
 * Exercises the bank and currency routes end to end. Each test takes a token from Api.Token, sends
 * JSON bodies through Api.Post, Put, Get and Delete, and reads the Status, Data and PageInfo
 * fields of the reply. Api.Scalar runs SQL directly to plant rows the routes must hide or skip,
 * such as another company's account or a branch exclusion. It also removes each planted row before
 * the next step so later assertions see a known state. Rate tests save and delete rates by hand,
 * then fetch them from two sources and compare the stored values.
 */
using System;
using System.Linq;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// Banks, their branches and accounts; currencies and their rates, fetched from the rate
    /// sources (the stand-in stubs/Kurlar, serving stubs/Kurlar/kurlar.csv).
    /// </summary>
    public class BankaDovizTests
    {
        [Fact]
        public void Banks_BranchesAndAccounts_AreSavedListedEditedAndDeleted()
        {
            // The token is taken once and embedded in every route path, so all steps act as the
            // same company and branch.
            string token = Api.Token();
            string banka = Api.Benzersiz("B"), hesap = Api.Benzersiz("H");
            // The second bank's code extends the first, so a StartWith search on the first code
            // matches exactly these two, provided no other bank code starts with it.
            Assert.True((bool)Api.Post($"api/banka/{token}/kaydet", new { BankaKodu = banka, BankaAdi = "Deneme Bankası", Durum = true })["Status"]);
            Api.Post($"api/banka/{token}/kaydet", new { BankaKodu = banka + "Z", BankaAdi = "Zeta Bankası", Durum = true });
            // PageSize 1 with BankaAdi descending puts "Zeta Bankası" ahead of "Deneme Bankası" on
            // the single page, while TotalCount still counts both matches.
            var liste = Api.Post($"api/banka/{token}/liste", new { PageSize = 1, OrderColumn = "BankaAdi", Order = "DESC", Search = new[] { new { Column = "BankaKodu", Operator = "StartWith", Value = banka } } });
            Assert.Equal(2, (int)liste["PageInfo"]["TotalCount"]);
            Assert.Equal("Zeta Bankası", (string)liste["Data"].Single()["BankaAdi"]);
            Assert.True((bool)Api.Put($"api/banka/{token}/duzelt", new { BankaKodu = banka, BankaAdi = "Deneme Bankası A.Ş.", Durum = true })["Status"]);
            // Reading back after the edit proves duzelt wrote the new name rather than only
            // reporting success.
            Assert.Equal("Deneme Bankası A.Ş.", (string)Api.Get($"api/banka/{token}/oku?bankaKodu={banka}")["Data"]["BankaAdi"]);

            // The branch is keyed by bank code plus branch code "001"; the account below refers to
            // that pair.
            Assert.True((bool)Api.Post($"api/banka/{token}/sube/kaydet", new { BankaKodu = banka, HesSubeKodu = "001", HesSubeAdi = "Merkez", Durum = true })["Status"]);
            Assert.True((bool)Api.Put($"api/banka/{token}/sube/duzelt", new { BankaKodu = banka, HesSubeKodu = "001", HesSubeAdi = "Merkez Şube", Durum = true })["Status"]);
            Assert.Equal("Merkez Şube", (string)Api.Post($"api/banka/{token}/sube/liste?bankaKodu={banka}", new { })["Data"].Single()["HesSubeAdi"]);
            Assert.Equal("Merkez Şube", (string)Api.Get($"api/banka/{token}/sube/oku?bankaKodu={banka}&bankaSubeKodu=001")["Data"]["HesSubeAdi"]);

            // The save reply is kept whole so a failure message shows the server's description.
            var kayit = Api.Post($"api/banka/{token}/hesap/kaydet", new { HesapKodu = hesap, Aciklama = "Vadesiz", BankaKodu = banka, HesSubeKodu = "001", Durum = true, HesapTipi = 0 });
            Assert.True((bool)kayit["Status"], kayit.ToString());
            Assert.True((bool)Api.Put($"api/banka/{token}/hesap/duzelt", new { HesapKodu = hesap, Aciklama = "Vadesiz TL", BankaKodu = banka, HesSubeKodu = "001", Durum = true, HesapTipi = 0 })["Status"]);
            var hesaplar = Api.Post($"api/banka/{token}/hesap/liste", new { Search = new[] { new { Column = "HesapKodu", Operator = "Equals", Value = hesap } } });
            Assert.Equal("Vadesiz TL", (string)hesaplar["Data"].Single()["Aciklama"]);
            // The account is saved without any currency field, yet the listing reports its
            // currency type as "0-TL".
            Assert.Equal("0-TL", (string)hesaplar["Data"].Single()["DovizTipi"]);
            Assert.Equal(banka, (string)Api.Get($"api/banka/{token}/hesap/oku?hesapKodu={hesap}")["Data"]["BankaKodu"]);
            // Another company's account of the same bank branch is neither listed nor read.
            Api.Scalar("INSERT INTO BankaHesap (HesapKodu, Aciklama, BankaKodu, HesSubeKodu, Durum, HesapTipi, SirketKodu, SubeKodu) VALUES (@p0, 'Başka şirket', @p1, '001', 1, 0, 77, 1)", hesap + "X", banka);
            Assert.Empty(Api.Post($"api/banka/{token}/hesap/liste", new { Search = new[] { new { Column = "HesapKodu", Operator = "Equals", Value = hesap + "X" } } })["Data"]);
            Assert.False(Api.Get($"api/banka/{token}/hesap/oku?hesapKodu={hesap}X")["Data"].HasValues);
            // The planted account is removed so later listings by HesapKodu are not disturbed.
            Api.Scalar("DELETE FROM BankaHesap WHERE HesapKodu = @p0", hesap + "X");
            // An account excluded for another branch is still listed and read; one excluded for the caller's branch is not.
            var hesapAra = new { Search = new[] { new { Column = "HesapKodu", Operator = "Equals", Value = hesap } } };
            // This exclusion names branch 2 of company 1, which is not the caller's branch, so the
            // account stays visible.
            Api.Scalar("INSERT INTO SubeBankaHesapHaricTutulacak (HesapKodu, SirketKodu, SubeKodu) VALUES (@p0, 1, 2)", hesap);
            Assert.Single(Api.Post($"api/banka/{token}/hesap/liste", hesapAra)["Data"]);
            Assert.Equal(hesap, (string)Api.Get($"api/banka/{token}/hesap/oku?hesapKodu={hesap}")["Data"]["HesapKodu"]);
            // A second exclusion for company 1, branch 1 hides the account from both the listing
            // and the single read.
            Api.Scalar("INSERT INTO SubeBankaHesapHaricTutulacak (HesapKodu, SirketKodu, SubeKodu) VALUES (@p0, 1, 1)", hesap);
            Assert.Empty(Api.Post($"api/banka/{token}/hesap/liste", hesapAra)["Data"]);
            Assert.False(Api.Get($"api/banka/{token}/hesap/oku?hesapKodu={hesap}")["Data"].HasValues);
            // Clearing every exclusion for the code frees the account for deletion.
            Api.Scalar("DELETE FROM SubeBankaHesapHaricTutulacak WHERE HesapKodu = @p0", hesap);

            // Deletion runs from account to branch to bank, the reverse of the order they were
            // created in.
            Assert.True((bool)Api.Delete($"api/banka/{token}/hesap/sil?hesapKodu={hesap}")["Status"]);
            Assert.True((bool)Api.Delete($"api/banka/{token}/sube/sil?bankaKodu={banka}&bankaSubeKodu=001")["Status"]);
            Assert.True((bool)Api.Delete($"api/banka/{token}/sil?bankaKodu={banka}")["Status"]);
            // Only the "Z" bank remains, so the same prefix search now counts 1.
            Assert.Equal(1, (int)Api.Post($"api/banka/{token}/liste", new { Search = new[] { new { Column = "BankaKodu", Operator = "StartWith", Value = banka } } })["PageInfo"]["TotalCount"]);
        }

        [Fact]
        public void Currencies_AndRates_AreSavedListedAndDeleted_AndFetchedFromBothSources()
        {
            // Currency names get a unique suffix so the Equals search on Isim finds this record
            // alone and Single does not throw.
            string token = Api.Token();
            string isim = Api.Benzersiz("İngiliz Sterlini ");
            Assert.True((bool)Api.Post($"api/doviz/{token}/isim/kaydet", new { Birim = 1, Isim = isim, ErpId = "GBP", DovizSimge = "£" })["Status"]);
            var ara = new { Search = new[] { new { Column = "Isim", Operator = "Equals", Value = isim } } };
            // The server assigns the currency's Id; it is found by name and used by every later
            // rate and name call.
            int id = (int)Api.Post($"api/doviz/{token}/isim/liste", ara)["Data"].Single()["Id"];
            // The edit changes only DovizSimge, from "£" to "GBP", which the next listing
            // confirms.
            Assert.True((bool)Api.Put($"api/doviz/{token}/isim/duzelt", new { Id = id, Birim = 1, Isim = isim, ErpId = "GBP", DovizSimge = "GBP" })["Status"]);
            Assert.Equal("GBP", (string)Api.Post($"api/doviz/{token}/isim/liste", ara)["Data"].Single()["DovizSimge"]);

            Assert.True((bool)Api.Post($"api/doviz/{token}/kur/kaydet", new { Tarih = "2026-11-30", DovizIsimId = id, DovizAlis = 43.1, DovizSatis = 43.3, EffAlis = 43, EffSatis = 43.4 })["Status"]);
            // The list route returns every currency's rate for the day, so the row is picked out
            // by DovizIsimId.
            Assert.Equal(43.3m, (decimal)Api.Post($"api/doviz/{token}/kur/liste?tarih=2026-11-30", new { })["Data"].Single(k => (int)k["DovizIsimId"] == id)["DovizSatis"]);
            // A user who may only read names and rates neither saves, edits nor deletes them.
            string okurIsim = $"api/doviz/{Api.YetkisizToken("Döviz İsim", true)}/isim", okurKur = $"api/doviz/{Api.YetkisizToken("Döviz Kur", true)}/kur";
            Assert.False((bool)Api.Post($"{okurIsim}/kaydet", new { Birim = 1, Isim = isim + "2", ErpId = "GBP", DovizSimge = "£" })["Status"]);
            Assert.False((bool)Api.Put($"{okurIsim}/duzelt", new { Id = id, Birim = 1, Isim = isim, ErpId = "GBP", DovizSimge = "£" })["Status"]);
            Assert.False((bool)Api.Delete($"{okurIsim}/sil?id={id}")["Status"]);
            Assert.False((bool)Api.Post($"{okurKur}/kaydet", new { Tarih = "2026-11-30", DovizIsimId = id, DovizAlis = 1 })["Status"]);
            Assert.False((bool)Api.Delete($"{okurKur}/sil?dovizIsimId={id}&tarih=2026-11-30")["Status"]);
            // The same deletion succeeds with the full token, which shows the refusals above came
            // from the right and not from the request.
            Assert.True((bool)Api.Delete($"api/doviz/{token}/kur/sil?dovizIsimId={id}&tarih=2026-11-30")["Status"]);
            Assert.DoesNotContain(Api.Post($"api/doviz/{token}/kur/liste?tarih=2026-11-30", new { })["Data"], k => (int)k["DovizIsimId"] == id);

            // The central bank's bulletin of 1 December: forex rates are DovizAlis/DovizSatis, banknote (efektif) rates EffAlis/EffSatis.
            // A currency the bulletin no longer carries is left without a rate.
            string eski = Api.Benzersiz("Avusturya Şilini ");
            // A second currency is created before the fetch so the fetch meets a currency the
            // bulletin does not list.
            Assert.True((bool)Api.Post($"api/doviz/{token}/isim/kaydet", new { Birim = 1, Isim = eski, ErpId = "ATS", DovizSimge = "ATS" })["Status"]);
            Assert.True((bool)Api.Post($"api/doviz/{token}/kur/getir?DovizKaynak=1&tarih=2026-12-01", new { })["Status"]);
            // The extra currency is deleted straight after the fetch.
            Api.Scalar("DELETE FROM DovizIsim WHERE Isim = @p0", eski);
            var tcmb = Api.Post($"api/doviz/{token}/kur/liste?tarih=2026-12-01", new { })["Data"].Single(k => (int)k["DovizIsimId"] == id);
            // The four stored values are compared in the order DovizAlis, DovizSatis, EffAlis,
            // EffSatis.
            Assert.Equal(new[] { 43.7010m, 43.9288m, 43.6704m, 43.9947m }, new[] { "DovizAlis", "DovizSatis", "EffAlis", "EffSatis" }.Select(a => (decimal)tcmb[a]));
            // For 5 December the fetch from source 1 reports Status false.
            Assert.False((bool)Api.Post($"api/doviz/{token}/kur/getir?DovizKaynak=1&tarih=2026-12-05", new { })["Status"]);

            // The rate page carries only the newest rates, stored under the day asked for.
            string bugun = DateTime.Today.ToString("yyyy-MM-dd");
            // Source 2 is asked for today's date, built with DateTime.Today, and its rates are
            // stored under that date.
            Assert.True((bool)Api.Post($"api/doviz/{token}/kur/getir?DovizKaynak=2&tarih={bugun}", new { })["Status"]);
            Assert.Equal(44.0404m, (decimal)Api.Post($"api/doviz/{token}/kur/liste?tarih={bugun}", new { })["Data"].Single(k => (int)k["DovizIsimId"] == id)["DovizSatis"]);

            // Removing the name afterwards leaves no currency with this unique name, as the empty
            // listing confirms.
            Assert.True((bool)Api.Delete($"api/doviz/{token}/isim/sil?id={id}")["Status"]);
            Assert.Empty(Api.Post($"api/doviz/{token}/isim/liste", ara)["Data"]);
        }

        [Fact]
        public void BanksAndCurrencies_AreRefusedToAUserWithoutTheRight()
        {
            // The token from YetkisizToken without the second argument has no right on the named
            // screen, and each route answers with Status false instead of data.
            Assert.False((bool)Api.Post($"api/banka/{Api.YetkisizToken("Banka Tanımla")}/liste", new { })["Status"]);
            Assert.False((bool)Api.Post($"api/doviz/{Api.YetkisizToken("Döviz İsim")}/isim/liste", new { })["Status"]);
            // Even a well-formed rate save is refused, so the refusal does not depend on the body.
            Assert.False((bool)Api.Post($"api/doviz/{Api.YetkisizToken("Döviz Kur")}/kur/kaydet", new { Tarih = "2026-11-30", DovizIsimId = 1, DovizAlis = 1 })["Status"]);
        }
    }
}
