/*
 * Saves invoices with the e-document parameters switched on, then checks three results: what lands
 * in FaturaEk, the PDF the controller returns and the UBL file written to disk. Gonder configures
 * the branch through Parametre, creates a customer, a stock card and an invoice, and returns the
 * four FaturaEk values the tests compare. Pdf then fetches the document by its UUID in a separate
 * application domain. The e-document parameters are branch-wide state, so Dispose clears the
 * integrator after every test, and the credentials test restores the password in a finally block.
 * The last test seeds stock movement and serial rows directly and reads them back through
 * FaturaUrunSerileri.
 */
using Britevan.Center.RestApi.Controllers;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// A sales invoice sent through each integrator (the stand-in stubs/EFaturaEntegrator, user
    /// entegrator / entegrator), its result in FaturaEk, and its PDF through FaturaController.EFaturaPDF,
    /// which the program calls in-process; the serial numbers of a document (dbo.FuncSeriDizayn).
    /// </summary>
    public class EFaturaTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test asks Api.Token for
        /// its own token.
        /// </summary>
        private readonly string token = Api.Token();

        /// <summary>
        /// FaturaController.EFaturaPDF of branch 1, called in an AppDomain of its own: it writes under
        /// HttpRuntime.AppDomainAppPath, and outside a web host touching System.Web turns Mono's
        /// configuration of the calling domain to the web's, which lacks the tests' connection string.
        /// </summary>
        private static (bool, string, byte[]) Pdf(Guid uuid, string tip)
        {
            // The new domain takes the current domain's setup information, so it resolves the same
            // assemblies from the same base as the test run.
            var alan = AppDomain.CreateDomain("EFaturaPDF", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // Cagri derives from MarshalByRefObject, so this returns a proxy and the call
                // below runs inside the new domain; only the returned flag, text and bytes come
                // back.
                var cagri = (Cagri)alan.CreateInstanceAndUnwrap(typeof(Cagri).Assembly.FullName, typeof(Cagri).FullName);
                return cagri.Pdf(uuid, tip);
            }
            finally
            {
                // Unloading in finally discards the domain, and whatever the controller changed in
                // it, even when the call throws.
                AppDomain.Unload(alan);
            }
        }

        private sealed class Cagri : MarshalByRefObject
        {
            public (bool, string, byte[]) Pdf(Guid uuid, string tip)
            {
                // A fresh controller for company 1, branch 1; when the result carries no Data, the
                // null-conditional yields a null byte array instead of throwing.
                var pdf = new FaturaController().EFaturaPDF(new SecurityModel { SirketKodu = 1, SubeKodu = 1 }, uuid, tip);
                return (pdf.Status, pdf.Description, pdf.Data?.file);
            }
        }

        /// <summary>
        /// The branch sends no e-documents again, as the other document tests expect.
        /// </summary>
        public void Dispose() => Api.Post($"api/ayarlar/{token}/eFaturaParametreleri/kaydet", new { Entegrator = "" });

        /// <summary>
        /// Turns on both e-invoice and e-archive with series EFA and EAR; the password defaults to
        /// the accepted one, and passing another makes the integrator refuse the login.
        /// </summary>
        private void Parametre(string entegrator, string sifre = "entegrator") =>
            Api.Post($"api/ayarlar/{token}/eFaturaParametreleri/kaydet", new { Entegrator = entegrator, KullaniciAdi = "entegrator", Sifre = sifre, EFatura = true, EArsiv = true, EFaturaSeri = "EFA", EArsivSeri = "EAR" });

        private (string No, Guid Uuid, int Durum, bool EFatura) Gonder(string entegrator, bool mukellef)
        {
            // The parameters are saved first so that the invoice save below already sees the
            // chosen integrator.
            Parametre(entegrator);
            // A random nine-digit number with a trailing zero, so vkn always has ten digits.
            string cari = Api.Benzersiz("C"), vkn = new Random().Next(100000000, 999999999) + "0", stok = Api.Benzersiz("S");
            Api.Scalar("INSERT INTO CariKarti (CariKodu, CariIsim, VergiNumarasi, SirketKodu, SubeKodu) VALUES (@p0, 'e-Fatura Müşterisi', @p1, -1, -1)", cari, vkn);
            // With this row the customer is expected to get an e-invoice numbered in EFA; without
            // it, an e-archive document numbered in EAR.
            if (mukellef)
                Api.Scalar("INSERT INTO EFaturaMukellef (IDENTIFIER, TITLE, ALIAS, TYPE) VALUES (@p0, 'e-Fatura Müşterisi', 'urn:mail:pk@example.com', 'Özel')", vkn);
            Api.Post($"api/stok/{token}/kaydet", new { StokKodu = stok, StokAdi = "Kalem", OlcuBirim1 = "AD" });
            var kayit = Api.Post($"api/fatura/{token}/kaydet", new
            {
                Id = 0, FaturaTip = "SatisFaturasi", FaturaNo = "", CariKodu = cari, Cari = new { CariKodu = cari, VergiNumarasi = vkn }, Tarih = "2026-12-14", Tipi = "Acik", BrutTutar = 0, eFaturaOlusturulsun = true,
                FaturaKalem = new[] { new { Id = 0, StokKodu = stok, Miktar = 3m, NetFiyat = 12.5m, Kdv = 20m, Iskonto1 = 10m, DepoKodu = 1 } },
                FaturaTahsilat = new object[0], FaturaEk = new { }
            });
            Assert.True((bool)kayit["Status"], kayit.ToString());
            int id = (int)kayit["Data"]["Id"];
            // Four separate scalar reads of the one FaturaEk row, each keyed by the saved
            // invoice's Id.
            var ek = (Sonuc: Convert.ToInt32(Api.Scalar("SELECT StatusCode FROM FaturaEk WHERE FaturaId = @p0", id)), Uuid: (Guid)Api.Scalar("SELECT EFaturaUUID FROM FaturaEk WHERE FaturaId = @p0", id),
                No: (string)Api.Scalar("SELECT EFaturaNo FROM FaturaEk WHERE FaturaId = @p0", id), EFatura: (bool)Api.Scalar("SELECT IsEFatura FROM FaturaEk WHERE FaturaId = @p0", id));
            return (ek.No, ek.Uuid, ek.Sonuc, ek.EFatura);
        }

        [Theory]
        [InlineData("eLogo", true)]
        [InlineData("eLogo", false)]
        [InlineData("Hızlı Bilişim", true)]
        [InlineData("Hızlı Bilişim", false)]
        [InlineData("Varsayılan", true)]
        [InlineData("Varsayılan", false)]
        public void Invoice_ReachesTheIntegrator_AndItsPdfHoldsItsNumberAndTotal(string entegrator, bool mukellef)
        {
            var (no, uuid, durum, eFatura) = Gonder(entegrator, mukellef);
            // Status code 0, and IsEFatura equal to mukellef, checked in one comparison.
            Assert.Equal((0, mukellef), (durum, eFatura));
            Assert.StartsWith(mukellef ? "EFA" : "EAR", no);

            var (durumu, aciklama, dosya) = Pdf(uuid, mukellef ? "EFATURA" : "EARSIV");
            Assert.True(durumu, aciklama);
            // The bytes are read as ASCII so the PDF's plain text can be searched; the header and
            // both expected phrases are pure ASCII.
            string metin = Encoding.ASCII.GetString(dosya);
            Assert.StartsWith("%PDF", metin);
            Assert.Contains("Fatura No: " + no, metin);
            // 3 × 12.50 = 37.50, less 10 % = 33.75, plus 20 % VAT of 6.75 gives 40.50.
            Assert.Contains("Toplam: 40.50 TRY", metin);

            // The stored document: e-archive for a customer who is no e-invoice taxpayer; 3 × 12.50 less 10 % is the line's amount and the document's.
            var ubl = System.Xml.Linq.XDocument.Load(System.IO.Path.Combine(Environment.GetEnvironmentVariable("BRITEVAN_EFATURA") ?? ".run/efatura", uuid + ".xml"));
            System.Xml.Linq.XNamespace cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
            Assert.Equal(mukellef ? "TEMELFATURA" : "EARSIVFATURA", (string)ubl.Descendants(cbc + "ProfileID").Single());
            Assert.Equal(new[] { "33.75", "33.75" }, ubl.Descendants(cbc + "LineExtensionAmount").Select(e => e.Value));
        }

        [Theory]
        [InlineData("eLogo", "E-Fatura entegratör giriş bilgileri hatalıdır.")]
        [InlineData("Hızlı Bilişim", "Kullanıcı adı veya şifre hatalı.")]
        [InlineData("Varsayılan", "E-Fatura entegratör giriş bilgileri hatalıdır.")]
        public void WrongIntegratorCredentials_GiveTheCodesError(string entegrator, string hata)
        {
            // The invoice is sent while the password is still accepted, so it exists; the password
            // is changed only afterwards, so any failure comes from the PDF call.
            var (_, uuid, _, _) = Gonder(entegrator, false);
            Parametre(entegrator, "yanlis");
            try
            {
                var (durumu, aciklama, _) = Pdf(uuid, "EARSIV");
                Assert.False(durumu);
                // The message must match exactly; two of the integrators share the same wording.
                Assert.Equal(hata, aciklama);
            }
            finally
            {
                // Puts the accepted password back even when an assertion fails; Dispose then
                // clears the integrator as usual.
                Parametre(entegrator);
            }
        }

        [Fact]
        public void ProductSerials_OfADocument_AreJoinedInTheirOrder()
        {
            // "D13" left-pads the seven-digit random number to thirteen digits, so the number is
            // always "SR" plus 13 digits, 15 characters in all.
            string no = "SR" + new Random().Next(1000000, 9999999).ToString("D13");
            // SCOPE_IDENTITY returns the Id of the movement just inserted, which the serial rows
            // below point to.
            long hareket = Convert.ToInt64(Api.Scalar("INSERT INTO StokHareket (StokKodu, FisNo, FaturaTip, GcKod, Miktar) VALUES ('S', @p0, '1', 'C', 2); SELECT SCOPE_IDENTITY()", no));
            // Two serials of quantity 1 each, together making up the movement's quantity of 2.
            Api.Scalar("INSERT INTO StokSeri (SeriNo, StokHareketId, GCKod, Miktar) VALUES ('A-1', @p0, 'C', 1), ('A-2', @p0, 'C', 1)", hareket);
            // The serials come back joined by a comma and a space, in the order A-1 then A-2.
            Assert.Equal("A-1, A-2", new FaturaController().FaturaUrunSerileri(FaturaTip.SatisFaturasi, no));
            // The same rows give an empty string when asked for under the purchase kind, so the
            // lookup is tied to the document's kind.
            Assert.Equal("", new FaturaController().FaturaUrunSerileri(FaturaTip.AlisFaturasi, no));
        }
    }
}
