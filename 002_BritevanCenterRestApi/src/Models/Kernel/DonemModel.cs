/*
 * Carries a Donem value, its Kilit flag, and the SirketKodu and SubeKodu it belongs to, with no
 * validation attributes.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class DonemModel
    {
        public int Donem { get; set; }

        public bool Kilit { get; set; }

        public int SirketKodu { get; set; }

        public int SubeKodu { get; set; }
    }
}
