/*
 * Small settings model of four bools keyed by Id, SirketKodu and SubeKodu; bools that are not
 * supplied bind as false.
 */
namespace Britevan.Center.RestApi.Models.Ayarlar
{
    public class MagazacilikParametreler
    {
        public int Id { get; set; }
        public bool MagazacilikVarMi { get; set; }
        public bool TeshirVarMi { get; set; }
        public bool SeriZorunluMu { get; set; }
        public bool BakiyeDussunMu { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
    }
}
