/*
 * Drives the cash-desk and expense-slip endpoints end to end: each test writes its seed rows
 * straight into the database through Api.Scalar, calls the api/kasa or api/finans routes with a
 * token, and then reads the tables back to check what the server wrote, changed or removed. xUnit
 * builds a new instance for every test, so the constructor inserts two desks, a customer card and
 * a bank account under fresh codes each time. Hareket builds a cash-movement body for the first
 * desk, and KasaHareketId finds a stored movement by its slip number. Each test posts first, then
 * edits, then deletes, because the edits and deletes look up ids that the posts created.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// Cash desks and their movements, quick collections and payments, cheque and note numbers,
    /// expense slips.
    /// </summary>
    public class KasaFinansTests
    {
        /// <summary>
        /// Taken once per instance and put into every route here except those in the test for a
        /// user without the right.
        /// </summary>
        private readonly string token = Api.Token();
        /// <summary>
        /// kasa carries every movement in these tests, kasa2 only receives the transfer, cari is
        /// the customer and hesap is the bank account; each comes from Api.Benzersiz with its own
        /// prefix.
        /// </summary>
        private readonly string kasa = Api.Benzersiz("K"), kasa2 = Api.Benzersiz("K"), cari = Api.Benzersiz("C"), hesap = Api.Benzersiz("H");

        public KasaFinansTests()
        {
            // Both desks belong to company 1, branch 1, like the bank account below.
            Api.Scalar("INSERT INTO Kasa (KasaKodu, KasaAdi, SirketKodu, SubeKodu) VALUES (@p0, 'Merkez Kasa', 1, 1), (@p1, 'Şube Kasa', 1, 1)", kasa, kasa2);
            Api.Scalar("INSERT INTO CariKarti (CariKodu, CariIsim) VALUES (@p0, 'Kasa Müşterisi')", cari);
            // This account sets no currency columns; the expense test adds a second one with
            // DovizliHesap 1, and the server refuses that one.
            Api.Scalar("INSERT INTO BankaHesap (HesapKodu, Aciklama, BankaKodu, HesSubeKodu, Durum, HesapTipi, SirketKodu, SubeKodu) VALUES (@p0, 'Vadesiz', 'ZB', '001', 1, 0, 1, 1)", hesap);
        }

        /// <summary>
        /// An id of 0 makes a new record for kaydet, and a stored id is sent to duzelt. The tip
        /// letter picks the kind, and kod names the linked customer, bank account or other desk.
        /// For note and cheque movements fisNo carries the note or cheque number, which is how the
        /// server finds the paper. gc defaults to "G" (money in), and callers pass "C" for money
        /// going out.
        /// </summary>
        private object Hareket(int id, string tip, string kod, string fisNo, decimal tutar, string gc = "G") =>
            new { Id = id, KasaKodu = kasa, Tarih = "2026-12-10", FisNo = fisNo, GCKod = gc, Tip = tip, Kod = kod, Tutar = tutar, Aciklama = "hareket" };

        /// <summary>
        /// Assumes that the desk code and slip number together match a single movement.
        /// </summary>
        private int KasaHareketId(string fisNo) => Convert.ToInt32(Api.Scalar("SELECT Id FROM KasaHareket WHERE KasaKodu = @p0 AND FisNo = @p1", kasa, fisNo));

        [Fact]
        public void CashDesks_AreListed_AndEachKindOfMovementChangesItsLinkedRows()
        {
            // The desk must show up within the first 100 listed, or this fails even though the
            // desk exists.
            Assert.Contains(Api.Get($"api/kasa/{token}/liste?page=1&pageSize=100")["Data"], k => (string)k["KasaKodu"] == kasa);
            // For example, 123456789 gives the note number "000000123456789" and the cheque number
            // "000000123456790". The random value keeps runs from reusing a stored number.
            int numara = new Random().Next(100000000, 999999999);
            string senet = numara.ToString("D15"), cek = (numara + 1).ToString("D15");
            // Both papers start with SonDurum 'B', and their amounts equal the movements posted
            // below (500 and 700).
            Api.Scalar("INSERT INTO Senet (SenetNo, VadeTarihi, Tutar, SonDurum, Yeri, SirketKodu, SubeKodu) VALUES (@p0, '2027-01-01', 500, 'B', 'P', 1, 1)", senet);
            Api.Scalar("INSERT INTO Cek (CekNo, VadeTarihi, Tutar, SonDurum, Yeri, SirketKodu, SubeKodu) VALUES (@p0, '2027-01-01', 700, 'B', 'P', 1, 1)", cek);

            // Six kinds, one movement each: customer 100 in, miscellaneous 20 out, note 500 in,
            // cheque 700 in, bank 50 out, transfer 30 out to kasa2.
            foreach (var (odemeTipi, govde) in new[] { ("Cari", Hareket(0, "C", cari, "F1", 100)), ("Muhtelif", Hareket(0, "M", "X", "F2", 20, "C")), ("Senet", Hareket(0, "S", cari, senet, 500)),
                ("Cek", Hareket(0, "E", cari, cek, 700)), ("Banka", Hareket(0, "B", hesap, "F5", 50, "C")), ("Transfer", Hareket(0, "T", kasa2, "F6", 30, "C")) })
            {
                // The kind is named twice: once as odemeTipi in the query and once as the Tip
                // letter in the body.
                var cevap = Api.Post($"api/kasa/hareket/{token}/kaydet?odemeTipi={odemeTipi}", govde);
                // The response is added to the failure message, so a failing run shows which kind
                // failed and what the server answered.
                Assert.True((bool)cevap["Status"], odemeTipi + cevap);
            }
            // A note or cheque number that matches none is refused and leaves no cash row.
            foreach (var (odemeTipi, tip) in new[] { ("Senet", "S"), ("Cek", "E") })
                Assert.False((bool)Api.Post($"api/kasa/hareket/{token}/kaydet?odemeTipi={odemeTipi}", Hareket(0, tip, cari, "YOK" + tip, 1))["Status"], odemeTipi);
            // The slip numbers of the refused movements all start with YOK, so one LIKE covers
            // both.
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM KasaHareket WHERE KasaKodu = @p0 AND FisNo LIKE 'YOK%'", kasa)));
            // The 100 taken from the customer is written as Alacak on a customer movement with
            // HareketTuru 'D'.
            Assert.Equal(100m, Convert.ToDecimal(Api.Scalar("SELECT Alacak FROM CariHareket WHERE CariKodu = @p0 AND HareketTuru = 'D'", cari)));
            // Paying in the note and the cheque moves both of them from 'B' to 'O'.
            Assert.Equal("O", Api.Scalar("SELECT SonDurum FROM Senet WHERE SenetNo = @p0", senet));
            Assert.Equal("O", Api.Scalar("SELECT SonDurum FROM Cek WHERE CekNo = @p0", cek));
            // The 50 that leaves the desk is booked as 'B' on the bank account's side.
            Assert.Equal("B", Api.Scalar("SELECT BorcAlacak FROM BankaHesapHareket WHERE HesapKodu = @p0", hesap));
            // A transfer out of kasa ('C') leaves a mirror movement on kasa2 that comes in ('G').
            Assert.Equal("G", Api.Scalar("SELECT GCKod FROM KasaHareket WHERE KasaKodu = @p0 AND Tip = 'T'", kasa2));

            // Customer movement edited from 100 to 150 and bank movement from 50 to 55, each
            // addressed by the id of its stored slip.
            Assert.True((bool)Api.Put($"api/kasa/hareket/{token}/duzelt?odemeTipi=Cari", Hareket(KasaHareketId("F1"), "C", cari, "F1", 150))["Status"]);
            Assert.True((bool)Api.Put($"api/kasa/hareket/{token}/duzelt?odemeTipi=Banka", Hareket(KasaHareketId("F5"), "B", hesap, "F5", 55, "C"))["Status"]);
            // Editing a cash row also updates the linked customer and bank rows, not only the desk
            // row.
            Assert.Equal(150m, Convert.ToDecimal(Api.Scalar("SELECT Alacak FROM CariHareket WHERE CariKodu = @p0 AND HareketTuru = 'D'", cari)));
            Assert.Equal(55m, Convert.ToDecimal(Api.Scalar("SELECT Tutar FROM BankaHesapHareket WHERE HesapKodu = @p0", hesap)));

            // Each delete names its kind and the id found by slip number; note and cheque are
            // found by their paper numbers.
            foreach (var (odemeTipi, fisNo) in new[] { ("Cari", "F1"), ("Muhtelif", "F2"), ("Senet", senet), ("Cek", cek), ("Banka", "F5"), ("Transfer", "F6") })
                Assert.True((bool)Api.Delete($"api/kasa/hareket/{token}/sil?odemeTipi={odemeTipi}&kayitId={KasaHareketId(fisNo)}")["Status"], odemeTipi);
            // Counting both desks shows that deleting the transfer also removed its mirror row on
            // kasa2.
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM KasaHareket WHERE KasaKodu IN (@p0, @p1)", kasa, kasa2)));
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM CariHareket WHERE CariKodu = @p0", cari)));
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM BankaHesapHareket WHERE HesapKodu = @p0", hesap)));
            // Deleting the note movement puts the note back to 'B'.
            Assert.Equal("B", Api.Scalar("SELECT SonDurum FROM Senet WHERE SenetNo = @p0", senet));
        }

        [Fact]
        public void QuickCollectionAndPayment_FanOutTheirLines_AndDeleteTakesEveryLinkedRow()
        {
            // Same scheme as the first test: a nine-digit random number padded to 15 digits, and
            // the next number for the second paper.
            int numara = new Random().Next(100000000, 999999999);
            string cekNo = numara.ToString("D15"), senetNo = (numara + 1).ToString("D15");
            // Builds an incoming ("G") collection with five lines. ToplamTutar is nakit + 900,
            // where 900 = 200 + 300 + 250 + 150 for the card, bank, cheque and note lines. So
            // nakit 100 gives 1000 and nakit 120 gives 1020. A null fisNo leaves the slip number
            // to the server.
            object Tahsilat(string fisNo, decimal nakit) => new
            {
                GirisCikisKod = "G", FisNo = fisNo, Tarih = "2026-12-11", CariKodu = cari, ToplamTutar = nakit + 900, BelgeNo = "HT",
                Odemes = new object[]
                {
                    new { OdemeTipi = "Nakit", Tutar = nakit, OdemeKodu = kasa },
                    new { OdemeTipi = "Kredi", Tutar = 200, OdemeKodu = hesap },
                    new { OdemeTipi = "Banka", Tutar = 300, OdemeKodu = hesap },
                    new { OdemeTipi = "Cek", Tutar = 250, OdemeKodu = "CEK", Cekler = new[] { new { CekNo = cekNo, VerenKod = cari, GirisTarihi = "2026-12-11", VadeTarihi = "2027-02-01", OdemeTarihi = "2027-02-01", Yeri = "P", Tutar = 250, CekSeri = "A", SonDurum = "B" } } },
                    new { OdemeTipi = "Senet", Tutar = 150, OdemeKodu = "SENET", Senetler = new[] { new { CekNo = senetNo, VerenKod = cari, GirisTarihi = "2026-12-11", VadeTarihi = "2027-03-01", OdemeTarihi = "2027-03-01", Yeri = "P", Tutar = 150, SonDurum = "B" } } },
                }
            };
            // First save: cash 100, total 1000, with no slip number.
            Assert.True((bool)Api.Post($"api/kasa/hizli-tahsilat/{token}/kaydet", Tahsilat(null, 100))["Status"]);
            // Reads back the slip number the server gave. Single needs exactly one incoming
            // collection for this customer, which holds because the customer code is new for each
            // instance.
            string fis = (string)Api.Post($"api/kasa/hizli-tahsilat/{token}/liste?tahsilatTipi=Gelir", new { Search = new[] { new { Column = "CariKodu", Operator = "Equals", Value = cari } } })["Data"].Single()["FisNo"];
            // The payment goes to another customer: own cheques and notes are read by slip number
            // and customer whatever the direction, and both directions number from 1.
            string satici = Api.Benzersiz("C");
            // A separate card receives the payment, so the customer's and the seller's rows can be
            // counted apart.
            Api.Scalar("INSERT INTO CariKarti (CariKodu, CariIsim) VALUES (@p0, 'Satıcı')", satici);
            // An outgoing ("C") payment of 800 = 300 + 500, made with an own cheque and an own
            // note that carry the same numbers as the customer's cheque and note above, but with
            // other amounts.
            var odeme = Api.Post($"api/kasa/hizli-tahsilat/{token}/kaydet", new
            {
                GirisCikisKod = "C", Tarih = "2026-12-11", CariKodu = satici, ToplamTutar = 800,
                Odemes = new object[]
                {
                    new { OdemeTipi = "BorcCek", Tutar = 300, OdemeKodu = "BCEK", BorcCekler = new[] { new { CekNo = cekNo, VerilenKodu = satici, CikisTarihi = "2026-12-11", VadeTarihi = "2027-02-01", OdemeTarihi = "2027-02-01", Yeri = "C", SonDurum = "B", Tutar = 300 } } },
                    new { OdemeTipi = "BorcSenet", Tutar = 500, OdemeKodu = "BSENET", BorcSenetler = new[] { new { SenetNo = senetNo, VerilenKodu = satici, CikisTarihi = "2026-12-11", VadeTarihi = "2027-03-01", OdemeTarihi = "2027-03-01", Yeri = "C", SonDurum = "B", Tutar = 500 } } },
                }
            });
            // The whole response is the failure message.
            Assert.True((bool)odeme["Status"], odeme.ToString());

            // Edits the same slip, changing only the cash line from 100 to 120.
            Assert.True((bool)Api.Put($"api/kasa/hizli-tahsilat/{token}/duzelt", Tahsilat(fis, 120))["Status"]);
            var oku = Api.Get($"api/kasa/hizli-tahsilat/{token}/oku?tahsilatTipi=Gelir&fisNo={fis}")["Data"];
            // 120 + 900.
            Assert.Equal(1020m, (decimal)oku["ToplamTutar"]);
            // Only the descriptions are compared, after sorting on both sides. They show how each
            // OdemeTipi is labelled on read-back; the amounts in the tuples are not checked here,
            // only the sum below.
            Assert.Equal(new[] { ("NAKİT", 120m), ("KREDİ KARTI", 200m), ("BANKA HAVALE/EFT", 300m), ("MÜŞTERİ ÇEKİ", 250m), ("MÜŞTERİ SENETİ", 150m) }.Select(o => o.Item1).OrderBy(o => o),
                oku["Odemes"].Select(o => (string)o["OdemeAciklama"]).OrderBy(o => o));
            Assert.Equal(1020m, oku["Odemes"].Sum(o => (decimal)o["Tutar"]));
            // The payment's slip number is read from HizliTahsilat by direction 'C' and the
            // seller, then read back as Gider.
            var gider = Api.Get($"api/kasa/hizli-tahsilat/{token}/oku?tahsilatTipi=Gider&fisNo={(string)Api.Scalar("SELECT FisNo FROM HizliTahsilat WHERE GirisCikisKod = 'C' AND CariKodu = @p0", satici)}")["Data"];
            // 300 + 500 from the own cheque and note.
            Assert.Equal(800m, gider["Odemes"].Sum(o => (decimal)o["Tutar"]));

            // Deleting needs the direction, the slip number and the customer.
            Assert.True((bool)Api.Delete($"api/kasa/hizli-tahsilat/{token}/sil?tahsilatTipi=Gelir&fisNo={fis}&cariKodu={cari}")["Status"]);
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM HizliTahsilat WHERE GirisCikisKod = 'G' AND CariKodu = @p0", cari)));
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM KasaHareket WHERE KasaKodu = @p0", kasa)));
            // Both the card line and the transfer line went to hesap, so a count of 0 shows both
            // were removed.
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM BankaHesapHareket WHERE HesapKodu = @p0", hesap)));
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM Cek WHERE CekNo = @p0", cekNo)));
            // Customer rows are matched by BelgeNo equal to the collection's slip number.
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM CariHareket WHERE CariKodu = @p0 AND BelgeNo = @p1", cari, fis)));
        }

        [Fact]
        public void NextChequeNoteAndSlipNumbers_FollowTheHighestStored()
        {
            // Above every number the other tests store, and above those of an earlier run.
            int numara = 2000000000 + (int)(DateTime.Now.Ticks / TimeSpan.TicksPerSecond % 100000000);
            // Stores a cheque numbered N, with received slip N and given slip N + 5, and a given
            // note numbered N with given slip N. numara is at most 2,099,999,999, so N + 6 still
            // fits in an int. For example, N = 2000012345 makes the next cheque "000002000012346"
            // and the next given slip "000002000012351".
            Api.Scalar("INSERT INTO Cek (CekNo, AlindiBodroNo, VerildiBodroNo, Tutar, Yeri, SirketKodu, SubeKodu) VALUES (@p0, @p0, @p1, 1, 'P', 1, 1)", numara.ToString("D15"), (numara + 5).ToString("D15"));
            Api.Scalar("INSERT INTO BorcSenet (SenetNo, VerildiBodroNo, Tutar, Yeri, SirketKodu, SubeKodu) VALUES (@p0, @p0, 1, 'C', 1, 1)", numara.ToString("D15"));

            // These routes carry no token. Single requires Data to hold exactly one value, the
            // next number as a string.
            string Sonraki(string yol, string tip) => Api.Get($"api/kasa/cek-senet/{yol}?belgeTipi={tip}")["Data"].Values().Select(v => (string)v).Single();
            Assert.Equal((numara + 1).ToString("D15"), Sonraki("siradaki-cek-senet-numara", "MusteriCek"));
            Assert.Equal((numara + 1).ToString("D15"), Sonraki("siradaki-alindi-bodro-numara", "MusteriCek"));
            Assert.Equal((numara + 6).ToString("D15"), Sonraki("siradaki-verildi-bodro-numara", "MusteriCek"));
            Assert.Equal((numara + 1).ToString("D15"), Sonraki("siradaki-cek-senet-numara", "BorcSenet"));
            Assert.Equal((numara + 1).ToString("D15"), Sonraki("siradaki-verildi-bodro-numara", "BorcSenet"));
        }

        [Fact]
        public void ExpenseSlips_PostEachCreditorAndDebtorKind_AndKeepToThePeriod()
        {
            // The period code starts with "2026-" and is unique per run, so listing by period
            // returns only this test's slips.
            string gider = Api.Benzersiz("G"), donem = Api.Benzersiz("2026-");
            Api.Scalar("INSERT INTO GiderKarti (GiderKodu, GiderIsmi) VALUES (@p0, 'Kira')", gider);
            // Type letters as used here: N is a desk, B a bank account and C a customer. The slip
            // is for month 12 and is dated 2026-12-12 unless a date is passed.
            object Fis(int id, string fisNo, string alacakliTipi, string alacakli, string borcluTipi, string borclu, decimal tutar, string tarih = "2026-12-12") =>
                new { Id = id, GiderDonem = donem, GiderDonemAy = 12, GiderKodu = gider, Tarih = tarih, FisNo = fisNo, AlacakliTipi = alacakliTipi, AlacakliKodu = alacakli, BorcluTipi = borcluTipi, BorcluKodu = borclu, KdvDahilTutar = tutar, Aciklama = "gider" };

            // Three slips that put each kind on each side: desk pays 120 for the customer, bank
            // pays 50 into the desk, customer pays 70 for the bank account.
            foreach (var fis in new[] { Fis(0, "G1", "N", kasa, "C", cari, 120), Fis(0, "G2", "B", hesap, "N", kasa, 50), Fis(0, "G3", "C", cari, "B", hesap, 70) })
            {
                var cevap = Api.Post($"api/finans/{token}/giderFisi/kaydet", fis);
                Assert.True((bool)cevap["Status"], cevap.ToString());
            }
            var liste = Api.Post($"api/finans/{token}/giderFisi/liste?giderDonem={donem}", new { })["Data"];
            Assert.Equal(new[] { "G1", "G2", "G3" }, liste.Select(f => (string)f["FisNo"]).OrderBy(f => f));
            // Debtor codes come back in the listing as the code and the customer's name joined by
            // " | ".
            Assert.Equal(cari + " | Kasa Müşterisi", (string)liste.Single(f => (string)f["FisNo"] == "G1")["BorcluKodu"]);
            Assert.Contains(Api.Get($"api/finans/{token}/giderDonem/oku")["Data"], d => (string)d["GiderDonem"] == donem);
            // The debtor customer gets a Borc of 120, and its OdemeKodu is "GIDER-" plus the slip
            // number.
            Assert.Equal(120m, Convert.ToDecimal(Api.Scalar("SELECT Borc FROM CariHareket WHERE CariKodu = @p0 AND OdemeKodu = 'GIDER-G1'", cari)));
            // As creditor the desk pays out ('C') on G1; as debtor it takes in ('G') on G2.
            Assert.Equal("C", Api.Scalar("SELECT GCKod FROM KasaHareket WHERE KasaKodu = @p0 AND FisNo = 'G1'", kasa));
            Assert.Equal("G", Api.Scalar("SELECT GCKod FROM KasaHareket WHERE KasaKodu = @p0 AND FisNo = 'G2'", kasa));

            int id = (int)liste.Single(f => (string)f["FisNo"] == "G1")["Id"];
            // kaydet with a stored id edits the slip: 120 becomes 130.
            Assert.True((bool)Api.Post($"api/finans/{token}/giderFisi/kaydet", Fis(id, "G1", "N", kasa, "C", cari, 130))["Status"]);
            // Reading a slip is a POST with an empty body.
            Assert.Equal(130m, (decimal)Api.Post($"api/finans/{token}/giderFisi/oku/{id}", new { })["Data"]["KdvDahilTutar"]);
            Assert.Equal(130m, Convert.ToDecimal(Api.Scalar("SELECT Tutar FROM KasaHareket WHERE KasaKodu = @p0 AND FisNo = 'G1'", kasa)));
            int id2 = (int)liste.Single(f => (string)f["FisNo"] == "G2")["Id"];
            // Changing the slip number from G2 to G2B carries through to the desk row, as the next
            // assert shows.
            Assert.True((bool)Api.Post($"api/finans/{token}/giderFisi/kaydet", Fis(id2, "G2B", "B", hesap, "N", kasa, 50))["Status"]);
            Assert.Equal("G2B", Api.Scalar("SELECT FisNo FROM KasaHareket WHERE KasaKodu = @p0 AND FisNo LIKE 'G2%'", kasa));

            // Deleting needs the slip's id, its number and its date.
            Assert.True((bool)Api.Delete($"api/finans/{token}/giderFisi/sil?giderHareketId={id}&fisNo=G1&giderTarih=2026-12-12")["Status"]);
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM KasaHareket WHERE KasaKodu = @p0 AND FisNo = 'G1'", kasa)));
            Assert.Equal(0, Convert.ToInt32(Api.Scalar("SELECT COUNT(*) FROM CariHareket WHERE OdemeKodu = 'GIDER-G1' AND CariKodu = @p0", cari)));

            // A slip dated 2025-12-12 is refused.
            Assert.False((bool)Api.Post($"api/finans/{token}/giderFisi/kaydet", Fis(0, "G4", "N", kasa, "C", cari, 10, "2025-12-12"))["Status"]);
            string dovizli = Api.Benzersiz("H");
            // Same as the first bank account, except that DovizliHesap and DovizTipi are set to 1.
            Api.Scalar("INSERT INTO BankaHesap (HesapKodu, Aciklama, BankaKodu, HesSubeKodu, Durum, HesapTipi, DovizliHesap, DovizTipi, SirketKodu, SubeKodu) VALUES (@p0, 'USD', 'ZB', '001', 1, 0, 1, 1, 1, 1)", dovizli);
            // The foreign-currency account is refused as creditor on a new slip.
            Assert.False((bool)Api.Post($"api/finans/{token}/giderFisi/kaydet", Fis(0, "G5", "B", dovizli, "C", cari, 10))["Status"]);
            int id3 = (int)liste.Single(f => (string)f["FisNo"] == "G3")["Id"];
            // It is refused as debtor on an edit too, and the next assert shows the refused edit
            // left G3's customer credit of 70 in place.
            Assert.False((bool)Api.Post($"api/finans/{token}/giderFisi/kaydet", Fis(id3, "G3", "C", cari, "B", dovizli, 70))["Status"]);
            Assert.Equal(70m, Convert.ToDecimal(Api.Scalar("SELECT Alacak FROM CariHareket WHERE CariKodu = @p0 AND OdemeKodu = 'GIDER-G3'", cari)));
        }

        [Fact]
        public void CashAndExpenses_AreRefusedToAUserWithoutTheRight()
        {
            // Each of the three areas is tried with a token lacking the right named for that area.
            Assert.False((bool)Api.Post($"api/kasa/hareket/{Api.YetkisizToken("Kasa Hareketleri")}/kaydet?odemeTipi=Muhtelif", Hareket(0, "M", "X", "F", 1))["Status"]);
            Assert.False((bool)Api.Post($"api/kasa/hizli-tahsilat/{Api.YetkisizToken("Hızlı Tahsilat")}/liste?tahsilatTipi=Gelir", new { })["Status"]);
            Assert.False((bool)Api.Post($"api/finans/{Api.YetkisizToken("Gider Fişi")}/giderFisi/liste?giderDonem=2026-12", new { })["Status"]);
        }
    }
}
