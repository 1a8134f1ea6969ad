/*
 * Tests the token-free company, branch and period lists, token creation and refresh, and user
 * administration with a password change. Also covers authorities from a user group against the
 * user's own. The tests rely on seeded rows: company 1 with branch 1, one period 2026, and an
 * admin account with a known password. Rows the tests add get random or unique codes so that they
 * stay apart from the seed and from one another.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xunit;

namespace Britevan.Tests
{
    public class KernelTests
    {
        [Fact]
        public void CompanyBranchAndPeriodLists_ComeFromTheDatabase()
        {
            // These lookups need no token. Company 1 and branch 1 must each appear once, and the
            // period list for them holds exactly one row.
            var sirket = Api.Get("api/kernel/sirket-listesi")["Data"].Single(s => (int)s["SirketKodu"] == 1);
            var sube = Api.Get("api/kernel/sube-listesi?sirketKodu=1")["Data"].Single(s => (int)s["SubeKodu"] == 1);
            var donem = Api.Get("api/kernel/donem-listesi?sirketKodu=1&subeKodu=1")["Data"].Single();

            Assert.Equal("Merkez Şirket", (string)sirket["FirmaAdi"]);
            Assert.True((bool)sirket["Aktif"]);
            Assert.Equal("Merkez Şube", (string)sube["SubeAdi"]);
            Assert.Equal(2026, (int)donem["Donem"]);
            Assert.False((bool)donem["Kilit"]);
        }

        [Fact]
        public void CreateToken_LogsTheAdministratorIn_AndTheTokenCarriesTheUser()
        {
            var cevap = Api.Post("api/kernel/create-token", new { SirketKodu = 1, SubeKodu = 1, Donem = 2026, KullaniciAdi = "admin", Sifre = "Yonetici.2026" });
            string token = (string)cevap["Data"]["token"];

            Assert.True((bool)cevap["Status"], cevap.ToString());
            // The user info comes back with Sifre null, so the password never leaves the server.
            Assert.Null(cevap["Data"]["userInfo"]["Sifre"]);
            var bilgi = Api.Get($"api/kernel/{token}/user-information")["Data"];
            Assert.Equal("admin", (string)bilgi["KullaniciAdi"]);
            // The token carries the user's Admin flag and the period chosen at login.
            Assert.True((bool)bilgi["Admin"]);
            Assert.Equal(2026, (int)bilgi["Donem"]);
        }

        [Fact]
        public void CreateToken_RefusesAWrongPassword_AnInactiveCompany_AndAMissingPeriod()
        {
            // pasif lies in 100–1099 and donemsiz in 1100–2099, so the two never collide: 42 gives
            // 142 and 1142.
            int pasif = 100 + new Random().Next(1000), donemsiz = pasif + 1000;
            Api.Scalar("INSERT INTO Sirket (SirketKodu, FirmaAdi, Aktif) VALUES (@p0, N'Pasif', 0)", pasif);
            // Active company and branch, but no period row.
            Api.Scalar("INSERT INTO Sirket (SirketKodu, FirmaAdi, Aktif) VALUES (@p0, N'Dönemsiz', 1); INSERT INTO Sube (SirketKodu, SubeKodu, SubeAdi, Aktif) VALUES (@p0, 1, N'Şube', 1)", donemsiz);

            // Differs from the real password only in the case of its first letter, and sends no
            // company; a ValidateError still comes back.
            var yanlis = Api.Post("api/kernel/create-token", new { KullaniciAdi = "admin", Sifre = "yonetici.2026" });
            var pasifSirket = Api.Post("api/kernel/create-token", new { SirketKodu = pasif, SubeKodu = 1, KullaniciAdi = "admin", Sifre = "Yonetici.2026" });
            var donemYok = Api.Post("api/kernel/create-token", new { SirketKodu = donemsiz, SubeKodu = 1, Donem = 2026, KullaniciAdi = "admin", Sifre = "Yonetici.2026" });

            Assert.False((bool)yanlis["Status"]);
            Assert.NotNull(yanlis["ValidateError"]);
            Assert.False((bool)pasifSirket["Status"]);
            // First is the first property of ValidateError, its First is that property's array,
            // and Values lists the messages in it.
            Assert.Contains("Şirket bulunamadı.", pasifSirket["ValidateError"].First.First.Values<string>());
            Assert.False((bool)donemYok["Status"]);
            Assert.Contains("Dönem bulunamadı.", donemYok["ValidateError"].First.First.Values<string>());
        }

        [Fact]
        public void Refresh_IssuesAOneDayToken()
        {
            var cevap = Api.Get($"api/kernel/{Api.Token()}/refresh");

            Assert.True((bool)cevap["Status"], cevap.ToString());
            var bitis = (DateTime)cevap["Data"]["tokenExpire"];
            // The expiry must fall between 23 hours and one day plus a minute from now.
            Assert.InRange(bitis, DateTime.Now.AddHours(23), DateTime.Now.AddDays(1).AddMinutes(1));
            Assert.True((bool)Api.Get($"api/kernel/{cevap["Data"]["token"]}/user-information")["Status"]);
        }

        [Fact]
        public void UserAdmin_SavesListsUpdatesAndDeletesAUser_AndTheUserChangesItsPassword()
        {
            string token = Api.Token();
            string ad = Api.Benzersiz("kul"), eposta = ad + "@ornek.com";

            var kayit = Api.Post($"api/kernel/{token}/kullanici/kaydet", new { Id = 0, KullaniciAdi = ad, AdiSoyadi = "Ayşe Yılmaz", Sifre = "Ilk.Sifre1", Aktif = true, Email = eposta });
            // A different name with the same e-mail address is refused, so addresses must be
            // unique.
            var ayniEposta = Api.Post($"api/kernel/{token}/kullanici/kaydet", new { Id = 0, KullaniciAdi = ad + "x", AdiSoyadi = "Başka", Sifre = "x", Aktif = true, Email = eposta });
            var liste = Api.Post($"api/kernel/{token}/kullanici/liste", new { Page = 1, PageSize = 5, OrderColumn = "KullaniciAdi", Order = "DESC", Search = new[] { new { Column = "KullaniciAdi", Operator = "Contains", Value = ad } } });

            Assert.True((bool)kayit["Status"], kayit.ToString());
            Assert.False((bool)ayniEposta["Status"]);
            var kullanici = liste["Data"].Single();
            Assert.Equal("Ayşe Yılmaz", (string)kullanici["AdiSoyadi"]);
            Assert.Equal(1, (int)liste["PageInfo"]["TotalCount"]);
            int id = (int)kullanici["Id"];
            // Sorted by Id ascending with one row per page, the first row is admin. TotalPage is
            // at least 2 because the new user also exists.
            var ilkSayfa = Api.Post($"api/kernel/{token}/kullanici/liste", new { Page = 1, PageSize = 1, OrderColumn = "Id", Order = "ASC" });
            Assert.Equal("admin", (string)ilkSayfa["Data"].Single()["KullaniciAdi"]);
            Assert.True((int)ilkSayfa["PageInfo"]["TotalPage"] >= 2);

            string kullaniciToken = Api.Token(ad, "Ilk.Sifre1");
            // Takes the old password and the new one twice.
            var degisti = Api.Post($"api/kernel/{kullaniciToken}/change-password", new { OldPassword = "Ilk.Sifre1", NewPassword = "Yeni.Sifre2", ReNewPassword = "Yeni.Sifre2" });
            Assert.True((bool)degisti["Status"], degisti.ToString());
            // After the change the old password no longer logs in, and the new one does.
            Assert.False((bool)Api.Post("api/kernel/create-token", new { KullaniciAdi = ad, Sifre = "Ilk.Sifre1" })["Status"]);
            Assert.Equal(ad, (string)Api.Get($"api/kernel/{Api.Token(ad, "Yeni.Sifre2")}/user-information")["Data"]["KullaniciAdi"]);

            var duzelt = Api.Put($"api/kernel/{token}/kullanici/duzelt", new { Id = id, KullaniciAdi = ad, AdiSoyadi = "Ayşe Kaya", Sifre = "-", Aktif = true, Email = eposta });
            Assert.True((bool)duzelt["Status"], duzelt.ToString());
            Assert.Equal("Ayşe Kaya", (string)Api.Post($"api/kernel/{token}/kullanici/liste", new { Search = new[] { new { Column = "Id", Operator = "Equals", Value = id.ToString() } } })["Data"].Single()["AdiSoyadi"]);

            var sil = Api.Delete($"api/kernel/{token}/kullanici/sil?id={id}");
            Assert.True((bool)sil["Status"], sil.ToString());
            // A search by the deleted Id returns no rows.
            Assert.Empty(Api.Post($"api/kernel/{token}/kullanici/liste", new { Search = new[] { new { Column = "Id", Operator = "Equals", Value = id.ToString() } } })["Data"]);
        }

        [Fact]
        public void UserAuthority_ComesFromTheGroup_OrFromTheUser_AndReadOffRefusesTheUserList()
        {
            string token = Api.Token();
            string grupAd = Api.Benzersiz("grp"), kendiAd = Api.Benzersiz("knd");
            int grup = new Random().Next(1000, 100000);
            Api.Post($"api/kernel/{token}/kullanici/kaydet", new { Id = 0, KullaniciAdi = grupAd, AdiSoyadi = "Grup Kullanıcısı", Sifre = "G.1", Aktif = true, Grup = grup });
            Api.Post($"api/kernel/{token}/kullanici/kaydet", new { Id = 0, KullaniciAdi = kendiAd, AdiSoyadi = "Kendi Yetkili", Sifre = "K.1", Aktif = true });
            // The module is found by its Child name, so both authority rows point at the user-list
            // module.
            int modul = Convert.ToInt32(Api.Scalar("SELECT Id FROM Modul WHERE Child = @p0", "Kullanıcı İşlemleri"));
            int kendiId = Convert.ToInt32(Api.Scalar("SELECT Id FROM Kullanicilar WHERE KullaniciAdi = @p0", kendiAd));
            // The group grants read and insert only. The second user, who has no group, gets
            // delete alone as its own right.
            Api.Scalar("INSERT INTO KullaniciGrupYetki (GrupId, ModulId, ReadIslem, InsertIslem, UpdateIslem, DeleteIslem) VALUES (@p0, @p1, 1, 1, 0, 0)", grup, modul);
            Api.Scalar("INSERT INTO KullaniciYetki (KullaniciId, ModulId, ReadIslem, InsertIslem, UpdateIslem, DeleteIslem) VALUES (@p0, @p1, 0, 0, 0, 1)", kendiId, modul);

            string grupToken = Api.Token(grupAd, "G.1"), kendiToken = Api.Token(kendiAd, "K.1");
            // Single holds because each user has exactly one authority row, for this module.
            var grupYetki = Api.Get($"api/kernel/{grupToken}/user-authority")["Data"].Single();
            var kendiYetki = Api.Get($"api/kernel/{kendiToken}/user-authority")["Data"].Single();

            Assert.Equal("Kullanıcı İşlemleri", (string)grupYetki["Child"]);
            Assert.True((bool)grupYetki["ReadIslem"]);
            Assert.False((bool)grupYetki["DeleteIslem"]);
            Assert.False((bool)kendiYetki["ReadIslem"]);
            Assert.True((bool)kendiYetki["DeleteIslem"]);
            // Read access lets the group user list users. The user with only its own delete right
            // is refused with Yetkisiz işlem.
            Assert.True((bool)Api.Post($"api/kernel/{grupToken}/kullanici/liste", new { })["Status"]);
            var reddedildi = Api.Post($"api/kernel/{kendiToken}/kullanici/liste", new { });
            Assert.False((bool)reddedildi["Status"]);
            Assert.Equal("Yetkisiz işlem", (string)reddedildi["Description"]);
        }
    }
}
