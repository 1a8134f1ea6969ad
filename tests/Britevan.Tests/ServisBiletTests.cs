/*
 * Integration tests that call the service-status, service-list and ticket-slot endpoints over HTTP
 * through the Api helper, and seed rows straight into the database with Api.Scalar where the test
 * needs data that no endpoint creates. Each test gets its own token from Api.Token and builds its
 * codes with Api.Benzersiz. Results are read from the JSON envelope's Status, Data and PageInfo
 * fields. The last test uses tokens from Api.YetkisizToken, named by a right, and expects Status
 * false.
 */
using System;
using System.Linq;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// Service statuses and the service list; reservation slots of tickets.
    /// </summary>
    public class ServisBiletTests
    {
        [Fact]
        public void ServiceStatuses_AreSavedEditedDeleted_AndANameTakenInAnyCaseIsRefused()
        {
            string token = Api.Token();
            string durum = Api.Benzersiz("durum");
            Assert.True((bool)Api.Post($"api/servis/{token}/durum/kaydet", new { Durum = durum, Gorunurluk = true })["Status"]);
            // The second save sends the same name in upper case and is expected to fail, so the
            // duplicate check on Durum ignores case; the response text is the assert message.
            var tekrar = Api.Post($"api/servis/{token}/durum/kaydet", new { Durum = durum.ToUpperInvariant(), Gorunurluk = true });
            Assert.False((bool)tekrar["Status"], tekrar.ToString());

            // An Equals search on the exact new name, reused by each list call below, so Single()
            // can only match the row this test made.
            var ara = new { Search = new[] { new { Column = "Durum", Operator = "Equals", Value = durum } } };
            int id = (int)Api.Post($"api/servis/{token}/durum/liste", ara)["Data"].Single()["Id"];
            Assert.True((bool)Api.Put($"api/servis/{token}/durum/duzelt", new { Id = id, Durum = durum, Gorunurluk = false })["Status"]);
            Assert.False((bool)Api.Post($"api/servis/{token}/durum/liste", ara)["Data"].Single()["Gorunurluk"]);
            Assert.True((bool)Api.Delete($"api/servis/{token}/durum/sil?id={id}")["Status"]);
            Assert.Empty(Api.Post($"api/servis/{token}/durum/liste", ara)["Data"]);
        }

        [Fact]
        public void ServiceList_HoldsTheDocumentsOfAStatus()
        {
            string token = Api.Token();
            string cari = Api.Benzersiz("C");
            // A random status from 1000 to 99999, stored as text in Durumu; the third document
            // gets durum + 1 so the list for durum must leave it out.
            int durum = new Random().Next(1000, 100000);
            Api.Scalar("INSERT INTO CariKarti (CariKodu, CariIsim) VALUES (@p0, 'Servis Müşterisi')", cari);
            foreach (var (belge, durumu) in new[] { ("SRV1", durum), ("SRV2", durum), ("SRV3", durum + 1) })
                Api.Scalar("INSERT INTO ServisBelgeleri (SirketKodu, SubeKodu, Donem, BelgeNo, Tarih, Durumu, CariKodu) VALUES (1, 1, 2026, @p0, '2026-12-01', @p1, @p2)", belge, durumu.ToString(), cari);
            // Adds one item line for each of the three documents of this customer through INSERT
            // ... SELECT.
            Api.Scalar("INSERT INTO ServisBelgeKalemleri (ServisId, UrunModeli) SELECT ServisId, 'X100' FROM ServisBelgeleri WHERE CariKodu = @p0", cari);

            var liste = Api.Post($"api/servis/{token}/liste?durumId={durum}", new { OrderColumn = "S.BelgeNo" });
            Assert.True((bool)liste["Status"], liste.ToString());
            // Three documents were seeded, but only SRV1 and SRV2 carry durum, so the total is 2.
            Assert.Equal(2, (int)liste["PageInfo"]["TotalCount"]);
            Assert.All(liste["Data"], s => Assert.Equal(durum.ToString(), (string)s["Durum"]));
            // Ordered by S.BelgeNo, SRV1 comes first, and its KayitTarihi is the document's Tarih
            // of 2026-12-01.
            Assert.Equal(new DateTime(2026, 12, 1), (DateTime)liste["Data"].First()["KayitTarihi"]);
            // Without an order column the documents come in their own order.
            Assert.Equal(2, (int)Api.Post($"api/servis/{token}/liste?durumId={durum}", new { })["PageInfo"]["TotalCount"]);
            // A search on a table-qualified column of the joined query.
            Assert.Equal(1, (int)Api.Post($"api/servis/{token}/liste?durumId={durum}", new { Search = new[] { new { Column = "S.BelgeNo", Operator = "Equals", Value = "SRV1" } } })["PageInfo"]["TotalCount"]);
        }

        [Fact]
        public void ReservationSlots_ShowWhatIsLeftOfEachSlot()
        {
            string token = Api.Token();
            string stok = Api.Benzersiz("TUR");
            DateTime gun = DateTime.Today.AddDays(10);
            // SCOPE_IDENTITY returns a SQL numeric, so the scalar goes through Convert.ToInt64
            // before it is used as the settings id.
            long ayar = Convert.ToInt64(Api.Scalar("INSERT INTO RezervasyonAyar (StokKodu) VALUES (@p0); SELECT SCOPE_IDENTITY()", stok));
            // Slot times sit on 2000-01-01; the test expects slots on the asked day, so only their
            // time of day counts: 10:00 with capacity 5 and 14:00 with capacity 2.
            Api.Scalar("INSERT INTO RezervasyonAyarDetay (RezervasyonAyarId, BaslangicZaman, BitisZaman, Kapasite) VALUES (@p0, '2000-01-01 10:00', '2000-01-01 11:00', 5), (@p0, '2000-01-01 14:00', '2000-01-01 15:00', 2)", ayar);
            // Tickets for the asked day: 3 active at 10:00, 2 active at 14:00, and 4 inactive at
            // 14:00.
            Api.Scalar("INSERT INTO Bilet (StokKodu, BaslangicTarihi, Adet, Aktif) VALUES (@p0, @p1, 3, 1), (@p0, @p2, 2, 1), (@p0, @p2, 4, 0)", stok, gun.AddHours(10), gun.AddHours(14));

            var slotlar = Api.Post($"api/bilet/{token}/slots", new { Tarih = gun, StokKodu = stok })["Data"];
            // Capacity is what is left: 5 - 3 = 2 at 10:00, and 2 - 2 = 0 at 14:00, where the
            // inactive 4 are not taken off. Available is true only for the slot with room left.
            Assert.Equal(new[] { 2, 0 }, slotlar.Select(s => (int)s["Capacity"]));
            Assert.Equal(new[] { true, false }, slotlar.Select(s => (bool)s["Available"]));
            // The slot's 14:00 time is put on the asked day.
            Assert.Equal(gun.AddHours(14), (DateTime)slotlar.Last()["StartTime"]);
        }

        [Fact]
        public void ServiceAndTickets_AreRefusedToAUserWithoutTheRight()
        {
            Assert.False((bool)Api.Post($"api/servis/{Api.YetkisizToken("Servis Listesi")}/durum/liste", new { })["Status"]);
            Assert.False((bool)Api.Post($"api/bilet/{Api.YetkisizToken("Biletler")}/slots", new { Tarih = DateTime.Today, StokKodu = "X" })["Status"]);
        }
    }
}
