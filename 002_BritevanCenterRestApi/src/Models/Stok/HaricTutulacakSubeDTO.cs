/*
 * Pairs an int SirketKodu with an int SubeKodu; both are 0 when omitted.
 */
namespace Britevan.Center.RestApi.Models.Stok
{
    public class HaricTutulacakSubeDTO
    {
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
    }
}
