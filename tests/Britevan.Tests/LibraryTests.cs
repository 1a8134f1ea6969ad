/*
 * Calls three library pieces directly, not through the API. A Crypto string must round-trip with
 * its own key. NetsisResult must survive a DataContractSerializer round trip with a PageData
 * payload, and Log.LogKaydet must leave an entry that can be found in the Application event log.
 */
using Britevan.Backup;
using Britevan.Netsis.Services;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;

namespace Britevan.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void Crypto_RoundTripsWithItsKey_AndGivesNothingWithAnother()
        {
            string sifreli = new Crypto("anahtar").EncryptString("1|1|5|Yönetici|True");

            Assert.NotEqual("1|1|5|Yönetici|True", sifreli);
            Assert.Equal("1|1|5|Yönetici|True", new Crypto("anahtar").DecryptString(sifreli));
            // A wrong key gives an empty string rather than an exception, and so does text that
            // isn't Base64.
            Assert.Equal("", new Crypto("baska").DecryptString(sifreli));
            Assert.Equal("", new Crypto("anahtar").DecryptString("base64 değil"));
        }

        [Fact]
        public void NetsisResult_TravelsThroughDataContractSerializer()
        {
            var sonuc = new NetsisResult { State = false, Description = "Stok bulunamadı", Code = StateCode.Hata, Data = new PageData { PageSize = 20, PageNumber = 2, Filter = "KOD%" } };
            // PageData is passed as a known type so the serializer can write and read it in Data;
            // IsType below checks that it came back as that type.
            var serializer = new DataContractSerializer(typeof(NetsisResult), new[] { typeof(PageData) });
            var stream = new MemoryStream();

            serializer.WriteObject(stream, sonuc);
            // ReadObject reads from the current position, and WriteObject left it at the end, so
            // the stream must be rewound first.
            stream.Position = 0;
            var okunan = (NetsisResult)serializer.ReadObject(stream);

            Assert.Equal(StateCode.Hata, okunan.Code);
            Assert.Equal("Stok bulunamadı", okunan.Description);
            var sayfa = Assert.IsType<PageData>(okunan.Data);
            Assert.Equal(2, sayfa.PageNumber);
            Assert.Equal("KOD%", sayfa.Filter);
        }

        [Fact]
        public void LogKaydet_WritesAnEntryToTheEventLog()
        {
            // The Guid makes the message unique, so Single below matches this run's entry and no
            // older one.
            string mesaj = "Netsis bağlantısı kurulamadı " + Guid.NewGuid();

            Log.LogKaydet(mesaj, 42, EventLogEntryType.Warning);

            var log = new EventLog("Application");
            var kayit = log.Entries.Cast<EventLogEntry>().Single(e => e.Message == mesaj);
            Assert.Equal("Service.Netsis.Britevan", kayit.Source);
            Assert.Equal(EventLogEntryType.Warning, kayit.EntryType);
        }
    }
}
