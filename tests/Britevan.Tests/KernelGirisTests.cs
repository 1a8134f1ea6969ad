/*
 * Exercises the sign-ins under api/kernel that need no password, plus the server's printer list.
 * Each test creates its user with Api.YeniKullanici and then gets a code in one of three ways: a
 * TOTP pin worked out locally from the secret the server stored, an encrypted row written straight
 * into AccessCode, or an identity token from a sign-in service. The Google token comes from a
 * service at BRITEVAN_GOOGLE or a local default; the Apple token is built by hand. It then posts
 * the code and checks Status, Description and the user name behind the token it got back. Mail the
 * server sent is read back with Api.SonEposta.
 */
using Britevan.Backup;
using OtpNet;
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// The sign-ins without a password: one-time codes by e-mail, Google Authenticator, Apple; and the
    /// server's printers.
    /// </summary>
    public class KernelGirisTests
    {
        /// <summary>
        /// Uses the OtpNet defaults: 30-second steps, 6 digits, SHA-1. adimFarki moves the time by
        /// that many steps, so 5 gives a pin for 150 seconds ahead, and the test expects that pin
        /// to be refused.
        /// </summary>
        private static string Pin(string secret, int adimFarki = 0) =>
            new Totp(Base32Encoding.ToBytes(secret)).ComputeTotp(DateTime.UtcNow.AddSeconds(30 * adimFarki));

        /// <summary>
        /// Base64url without padding, the encoding of JWT segments: '+' becomes '-', '/' becomes
        /// '_', and trailing '=' is dropped.
        /// </summary>
        private static string Base64Url(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        [Fact]
        public void GoogleOtp_StoresTheSecretAndMailsTheQr_ThenAPinFromItLogsIn()
        {
            // The address is unique for each run, so the mail read back and the user row belong to
            // this test.
            string eposta = Api.Benzersiz("otp") + "@ornek.com";
            string ad = Api.YeniKullanici(eposta, "Otp.1");

            var kayit = Api.Post("api/kernel/google-otp", new { AppName = "Britevan", Email = eposta });
            // The server stores the secret in plain base32 on the user row, which lets the test
            // compute valid pins.
            string secret = (string)Api.Scalar("SELECT SecretKey FROM Kullanicilar WHERE KullaniciAdi = @p0", ad);
            string posta = Api.SonEposta(eposta);

            Assert.True((bool)kayit["Status"], kayit.ToString());
            // 32 base32 characters of 5 bits each make 160 bits.
            Assert.Matches("^[A-Z2-7]{32}$", secret);
            Assert.Contains("Subject: Britevan - Google Authenticator Setup", posta);
            Assert.Contains("Content-Id: <qrimage>", posta);
            // The mail is quoted-printable, and removing the "=\r\n" soft line breaks joins a
            // secret that was split across lines.
            Assert.Contains(secret, posta.Replace("=\r\n", ""));
            // Asking again for the same address keeps the secret the authenticator already holds.
            Assert.True((bool)Api.Post("api/kernel/google-otp", new { AppName = "Britevan", Email = eposta })["Status"]);

            string yanlis = Pin(secret, 5);
            // Same user and company, but a pin five steps ahead.
            var reddedildi = Api.Post("api/kernel/one-time-access-login", new { SirketKodu = 1, SubeKodu = 1, email = eposta, accessCode = yanlis });
            var giris = Api.Post("api/kernel/one-time-access-login", new { SirketKodu = 1, SubeKodu = 1, email = eposta, accessCode = Pin(secret) });

            Assert.False((bool)reddedildi["Status"]);
            Assert.Equal("Geçersiz erişim kodu.", (string)reddedildi["Description"]);
            Assert.True((bool)giris["Status"], giris.ToString());
            // The token comes from Data.token of the login and resolves back to the same user.
            Assert.Equal(ad, (string)Api.Get($"api/kernel/{giris["Data"]["token"]}/user-information")["Data"]["KullaniciAdi"]);
            // Without a company and branch, the user's own are taken.
            Assert.True((bool)Api.Post("api/kernel/one-time-access-login", new { email = eposta, accessCode = Pin(secret) })["Status"]);
            // A setup mail that can't be sent is reported as such.
            string yazimHatali = Api.Benzersiz("otp") + " x@ornek.com";
            // The address contains a space, but a user is created for it, so the call fails only
            // when sending.
            Api.YeniKullanici(yazimHatali, "Otp.1");
            Assert.Equal("E-posta gönderilemedi.", (string)Api.Post("api/kernel/google-otp", new { AppName = "Britevan", Email = yazimHatali })["Description"]);
        }

        [Fact]
        public void OneTimeAccessCode_RefusesABadAddress_AndEnrolsAKnownUserByMail()
        {
            string eposta = Api.Benzersiz("kod") + "@ornek.com";
            Api.YeniKullanici(eposta, "Kod.1");

            // No '@', so the address check fails before any lookup.
            var gecersiz = Api.Get("api/kernel/one-time-access-code?email=ornek.com");
            // A well-formed address that no user has.
            var bilinmeyen = Api.Get("api/kernel/one-time-access-code?email=" + Api.Benzersiz("yok") + "@ornek.com");
            var gonderildi = Api.Get($"api/kernel/one-time-access-code?email={eposta}&appName=Britevan");

            Assert.Equal("Geçersiz e-posta adresi.", (string)gecersiz["Description"]);
            Assert.False((bool)bilinmeyen["Status"]);
            Assert.True((bool)gonderildi["Status"], gonderildi.ToString());
            Assert.NotNull(Api.SonEposta(eposta));
            // Asking for a code also stores a secret for the user.
            Assert.NotNull(Api.Scalar("SELECT SecretKey FROM Kullanicilar WHERE Email = @p0", eposta));
        }

        [Fact]
        public void OneTimeAccessLogin_TakesAStoredCodeOnce_AndRefusesAnExpiredOne()
        {
            string eposta = Api.Benzersiz("ac") + "@ornek.com";
            string ad = Api.YeniKullanici(eposta, "Ac.1");
            // Email and code are stored encrypted with Crypto. The count at the end looks rows up
            // by the encrypted address, which relies on EncryptString giving the same text for the
            // same input.
            var sifre = new Crypto("SIFRE_CRYPTO_KEY_PLACEHOLDER");
            // This code is valid for five more minutes; the next one expired a minute ago. Both
            // use local time.
            Api.Scalar("INSERT INTO AccessCode (Email, AccessCode, Expire) VALUES (@p0, @p1, @p2)", sifre.EncryptString(eposta), sifre.EncryptString("482913"), DateTime.Now.AddMinutes(5));
            Api.Scalar("INSERT INTO AccessCode (Email, AccessCode, Expire) VALUES (@p0, @p1, @p2)", sifre.EncryptString(eposta), sifre.EncryptString("111111"), DateTime.Now.AddMinutes(-1));

            var giris = Api.Post("api/kernel/one-time-access-login", new { SirketKodu = 1, SubeKodu = 1, email = eposta, accessCode = "482913" });
            // The same code a second time is refused, because a code is taken only once.
            var ikinci = Api.Post("api/kernel/one-time-access-login", new { SirketKodu = 1, SubeKodu = 1, email = eposta, accessCode = "482913" });
            var suresiGecmis = Api.Post("api/kernel/one-time-access-login", new { SirketKodu = 1, SubeKodu = 1, email = eposta, accessCode = "111111" });
            // A fresh code, used without a company and branch.
            Api.Scalar("INSERT INTO AccessCode (Email, AccessCode, Expire) VALUES (@p0, @p1, @p2)", sifre.EncryptString(eposta), sifre.EncryptString("573920"), DateTime.Now.AddMinutes(5));
            var sirketsiz = Api.Post("api/kernel/one-time-access-login", new { email = eposta, accessCode = "573920" });

            Assert.True((bool)giris["Status"], giris.ToString());
            Assert.Equal(ad, (string)giris["Data"]["userInfo"]["KullaniciAdi"]);
            Assert.False((bool)ikinci["Status"]);
            Assert.False((bool)suresiGecmis["Status"]);
            Assert.True((bool)sirketsiz["Status"], sirketsiz.ToString());
            // No rows are left for the address: the used codes are gone, and so is the expired
            // one.
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM AccessCode WHERE Email = @p0", sifre.EncryptString(eposta))));
        }

        [Fact]
        public void GoogleLogin_TakesATokenSignedByTheSignInService_ForTheProgramsAudience()
        {
            string eposta = Api.Benzersiz("google") + "@ornek.com";
            string ad = Api.YeniKullanici(eposta, "Google.1");
            string google = Environment.GetEnvironmentVariable("BRITEVAN_GOOGLE") ?? "http://127.0.0.1:8888/";
            // Asks the sign-in service for an ID token for the given address and audience; .Result
            // blocks until the token arrives.
            Func<string, string, string> idToken = (adres, aud) => Api.Http.GetStringAsync($"{google}token?email={adres}&aud={aud}").Result;

            // Three calls: the right audience for a known user, a foreign audience, and an
            // accepted audience for an unknown user.
            var giris = Api.Post("api/kernel/google-login", new { SirketKodu = 1, SubeKodu = 1, Provider = "GOOGLE", IdToken = idToken(eposta, "GOOGLE_ANDROID_CLIENT_ID_PLACEHOLDER") });
            var baskaUygulama = Api.Post("api/kernel/google-login", new { SirketKodu = 1, SubeKodu = 1, Provider = "GOOGLE", IdToken = idToken(eposta, "baska-uygulama") });
            var bilinmeyen = Api.Post("api/kernel/google-login", new { SirketKodu = 1, SubeKodu = 1, Provider = "GOOGLE", IdToken = idToken("kimse@ornek.com", "GOOGLE_WEB_CLIENT_ID_PLACEHOLDER") });

            Assert.True((bool)giris["Status"], giris.ToString());
            Assert.Equal(ad, (string)giris["Data"]["userInfo"]["KullaniciAdi"]);
            Assert.False((bool)baskaUygulama["Status"]);
            // A second accepted audience, this time with no company or branch given.
            Assert.True((bool)Api.Post("api/kernel/google-login", new { Provider = "GOOGLE", IdToken = idToken(eposta, "GOOGLE_WEB_CLIENT_ID_PLACEHOLDER") })["Status"]);
            // The reason for the refusal is read from the inner exception the server reports.
            Assert.Equal("JWT contains untrusted 'aud' claim.", (string)baskaUygulama["Error"]["InnerException"]["Message"]);
            Assert.False((bool)bilinmeyen["Status"]);
            // An unknown address gets the same message as a wrong user name or password.
            Assert.Equal("Kullanıcı adı veya şifre hatalı.", (string)bilinmeyen["Description"]);
        }

        [Fact]
        public void AppleLogin_TakesTheEmailClaim()
        {
            string eposta = Api.Benzersiz("apple") + "@ornek.com";
            string ad = Api.YeniKullanici(eposta, "Apple.1");
            // The header names alg none, and each token below is header, payload and an empty
            // third segment.
            string baslik = Base64Url("{\"alg\":\"none\"}");

            var giris = Api.Post("api/kernel/apple-login", new { SirketKodu = 1, SubeKodu = 1, IdToken = $"{baslik}.{Base64Url("{\"email\":\"" + eposta + "\"}")}." });
            // A payload that has only a sub claim and no email.
            var epostasiz = Api.Post("api/kernel/apple-login", new { SirketKodu = 1, SubeKodu = 1, IdToken = $"{baslik}.{Base64Url("{\"sub\":\"1\"}")}." });
            var bilinmeyen = Api.Post("api/kernel/apple-login", new { SirketKodu = 1, SubeKodu = 1, IdToken = $"{baslik}.{Base64Url("{\"email\":\"kimse@ornek.com\"}")}." });

            Assert.True((bool)giris["Status"], giris.ToString());
            Assert.Equal(ad, (string)giris["Data"]["userInfo"]["KullaniciAdi"]);
            Assert.Equal("Apple doğrulaması başarısız.", (string)epostasiz["Description"]);
            // The same token without company or branch still signs in.
            Assert.True((bool)Api.Post("api/kernel/apple-login", new { IdToken = $"{baslik}.{Base64Url("{\"email\":\"" + eposta + "\"}")}." })["Status"]);
            Assert.False((bool)bilinmeyen["Status"]);
        }

        [Fact]
        public void Printers_ListsTheServersQueues()
        {
            // Uses a fresh token and expects the server to have a print queue named "PDF".
            var yazicilar = Api.Get($"api/kernel/{Api.Token()}/printers");

            Assert.Contains("PDF", yazicilar["Data"].Values<string>());
        }
    }
}
