using Newtonsoft.Json.Linq;
using Xunit;

namespace Britevan.Tests
{
    /// <summary>
    /// The licence service stays in force: no licence exists in a new installation.
    /// </summary>
    public class TeamTests
    {
        [Fact]
        public void Licence_AnUnknownKeyIsNotActivated_AndHasNoInfo()
        {
            var aktivasyon = Api.Post("api/team/licence/activation", new { LicenceKey = "BILINMEYEN-ANAHTAR", DeviceCode = "cihaz-1" });
            var bilgi = Api.Get("api/team/licence/info?licenceNumber=BILINMEYEN-ANAHTAR");

            Assert.False((bool)aktivasyon["Status"]);
            Assert.StartsWith("Lisans bulunamadı!", (string)aktivasyon["Description"]);
            Assert.False((bool)bilgi["Status"]);
            Assert.Equal(JTokenType.Null, bilgi["Data"].Type);
        }
    }
}
