/*
 * Describes a Lisans request with a generic Module property, nested enums for the request kind and
 * app, and PridetecModule as one concrete module set.
 */
namespace Britevan.Center.RestApi.Models.Team
{
    /// <summary>
    /// T is the module set for the chosen App; PridetecModule is one such set.
    /// </summary>
    public class NewLisanceModel<T>
    {
        /// <summary>
        /// Yeni is the first member and so the default: an unset LisansTip reads as Yeni.
        /// </summary>
        public enum LisansTipEnum
        {
            Yeni,
            Yukselt
        }
        /// <summary>
        /// Nested in a generic class, this enum is a separate type for each T, so values from two
        /// different T do not convert; Pridetec is the default.
        /// </summary>
        public enum AppEnum
        {
            Pridetec,
            PridetecPro,
            Tija
        }

        public LisansTipEnum LisansTip { get; set; }
        public AppEnum App { get; set; }
        public T Module { get; set; }
        public string MusteriKodu { get; set; }
        public string LisansNumber { get; set; }
    }

    public class PridetecModule
    {
        public bool HizliSatis { get; set; }
        public bool MobilApp { get; set; }
        public bool EFaturaEArsiv { get; set; }
        public bool PosEntegrasyon { get; set; }
        public bool TaksitliSatis { get; set; }
        public bool WebServis { get; set; }
        public bool Restoran { get; set; }
        public bool OzelApp { get; set; }
        public bool Connect { get; set; }
        public bool Akaryakit { get; set; }
        /// <summary>
        /// The ten flags start false and KullaniciSayisi starts at 0 when omitted.
        /// </summary>
        public int KullaniciSayisi { get; set; }
    }
}
