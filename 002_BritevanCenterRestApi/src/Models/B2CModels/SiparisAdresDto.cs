using Britevan.Center.RestApi.Models.Connect;

namespace Britevan.Center.RestApi.Models.B2CModels
{
    /// <summary>
    /// The order addresses of SiparisDetay: the same rows as the channel order's addresses.
    /// </summary>
    public class SiparisTeslimatAdresDto : ConnectSiparisTeslimatAdresDto
    {
    }

    public class SiparisFaturaAdresDto : ConnectSiparisFaturaAdresDto
    {
    }
}
