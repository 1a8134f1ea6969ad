using System.Runtime.Serialization;

namespace Britevan.Netsis.Services
{
    /// <summary>
    /// NetsisResult.Code: whether the call succeeded or failed.
    /// </summary>
    [DataContract]
    public enum StateCode
    {
        [EnumMember]
        Basarili = 0,
        [EnumMember]
        Hata = 1
    }
}
