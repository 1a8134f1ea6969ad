/*
 * Carries a LicenceKey and DeviceCode pair with no validation attributes.
 */
namespace Britevan.Center.RestApi.Models.Team
{
    public class AktivasyonModel
    {
        public string LicenceKey { get; set; }
        public string DeviceCode { get; set; }
    }
}
