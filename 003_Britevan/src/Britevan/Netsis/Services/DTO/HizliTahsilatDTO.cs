using System.Runtime.Serialization;

namespace Britevan.Netsis.Services.DTO
{
    /// <summary>
    /// One collection line of KasaHizliTahsilatDTO.Tahsilats; nothing reads its fields yet.
    /// </summary>
    [DataContract]
    public class HizliTahsilatDTO
    {
    }
}
