/*
 * Helpers that let the tests reach the running program over HTTP and its database over SQL. Every
 * HTTP call goes through one shared HttpClient, sends any body as JSON, blocks until the reply
 * arrives and parses that reply as a JSON object. Token logs in through create-token.
 * YeniKullanici builds on Token to save a fresh user, and YetkisizToken builds on YeniKullanici,
 * adding a rights row straight through Scalar before it logs in as that user. Benzersiz supplies
 * the random suffixes that keep names from clashing across tests and runs.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace Britevan.Tests
{
    /// <summary>
    /// Requests to the started program, and direct SQL to its database (the SQL Server stand-in)
    /// for the rows a test needs and the program has no route for.
    /// </summary>
    internal static class Api
    {
        /// <summary>
        /// The base address ends in a slash, so relative urls such as "api/..." are appended to it
        /// rather than replacing its last segment.
        /// </summary>
        internal static readonly HttpClient Http = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("BRITEVAN_URL") ?? "http://127.0.0.1:8080/") };

        private static readonly string Baglanti = Environment.GetEnvironmentVariable("BRITEVAN_DB") ?? "Data Source=127.0.0.1,1433;Initial Catalog=BritevanCenter;User ID=britevan;Password=britevan;Encrypt=False";

        internal static JObject Get(string url) => Send(new HttpRequestMessage(HttpMethod.Get, url));

        internal static JObject Post(string url, object body) => Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = Json(body) });

        internal static JObject Put(string url, object body) => Send(new HttpRequestMessage(HttpMethod.Put, url) { Content = Json(body) });

        internal static JObject Delete(string url) => Send(new HttpRequestMessage(HttpMethod.Delete, url));

        internal static JObject Send(HttpMethod method, string url, object body) => Send(new HttpRequestMessage(method, url) { Content = Json(body) });

        private static StringContent Json(object body) => new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

        /// <summary>
        /// The HTTP status is not checked and whatever body comes back is parsed. A test therefore
        /// reads success from the reply's Status field, and a reply that is not a JSON object
        /// throws from JObject.Parse.
        /// </summary>
        private static JObject Send(HttpRequestMessage request)
        {
            var response = Http.SendAsync(request).Result;
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        internal static string Token(string kullaniciAdi = "admin", string sifre = "Yonetici.2026")
        {
            var cevap = Post("api/kernel/create-token", new { KullaniciAdi = kullaniciAdi, Sifre = sifre });
            // When Data holds no token, the whole reply becomes the exception message, so a
            // refused login shows its reason.
            return (string)cevap["Data"]["token"] ?? throw new InvalidOperationException(cevap.ToString());
        }

        internal static object Scalar(string sql, params object[] degerler)
        {
            using (var baglanti = new SqlConnection(Baglanti))
            using (var komut = new SqlCommand(sql, baglanti))
            {
                for (int i = 0; i < degerler.Length; i++)
                {
                    komut.Parameters.AddWithValue("@p" + i, degerler[i]);
                }
                baglanti.Open();
                return komut.ExecuteScalar();
            }
        }

        /// <summary>
        /// The newest message the SMTP stand-in stored for this address (BRITEVAN_MAIL names its folder).
        /// </summary>
        internal static string SonEposta(string adres)
        {
            string klasor = Environment.GetEnvironmentVariable("BRITEVAN_MAIL") ?? ".run/mail";
            // Files are taken in descending name order. The first whose text holds "To: " plus the
            // address is returned, or null when none matches.
            return Directory.GetFiles(klasor, "*.eml").OrderByDescending(f => f).Select(File.ReadAllText)
                .FirstOrDefault(m => m.Contains("To: " + adres));
        }

        /// <summary>
        /// A user of company 1, branch 1 saved through the program; returns its user name.
        /// </summary>
        internal static string YeniKullanici(string eposta, string sifre)
        {
            // The name is "k" plus eight hex digits, for example "k3f9a1c2b".
            string ad = Benzersiz("k");
            var cevap = Post($"api/kernel/{Token()}/kullanici/kaydet", new { Id = 0, KullaniciAdi = ad, AdiSoyadi = "Deneme Kullanıcı", Sifre = sifre, Aktif = true, Email = eposta });
            if (!(bool)cevap["Status"]) throw new InvalidOperationException(cevap.ToString());
            return ad;
        }

        /// <summary>
        /// The token of a new user whose own rights on the module allow nothing, or only reading.
        /// </summary>
        internal static string YetkisizToken(string modul, bool okur = false)
        {
            string ad = YeniKullanici(Benzersiz("y") + "@example.com", "Y.1");
            // The user is joined by name (@p0) and the module by its Child value (@p1). Only
            // ReadIslem takes okur (@p2), and every other right is 0. If no Modul row has that
            // Child, nothing is inserted.
            Scalar("INSERT INTO KullaniciYetki (KullaniciId, ModulId, ReadIslem, InsertIslem, UpdateIslem, DeleteIslem) SELECT K.Id, M.Id, @p2, 0, 0, 0 FROM Kullanicilar K, Modul M WHERE K.KullaniciAdi = @p0 AND M.Child = @p1", ad, modul, okur);
            return Token(ad, "Y.1");
        }

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, of which the first 8 are kept, so
        /// Benzersiz("") yields just eight hex characters.
        /// </summary>
        internal static string Benzersiz(string onEk) => onEk + Guid.NewGuid().ToString("N").Substring(0, 8);
    }
}
