/*
 * Carries a SirketKodu and a SubeKodu as one pair of ints.
 */
namespace Britevan.Center.RestApi.Models.Kernel
{
    public class KullaniciDahilEdilecekSubeler
    {
        public int SirketKodu { get; set; }

        public int SubeKodu { get; set; }
    }
}
