/*
 * Parameters for a report PDF, all kept as strings, including the codes and the BaslamaTarihi and
 * BitisTarihi dates; nothing here parses or validates them, so any text or null binds.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Rapor
{
    public class RaporPDFParameters
    {
        public string RaporId { get; set; }
        public string SirketKodu { get; set; }
        public string SubeKodu { get; set; }
        public string PlasiyerKodu { get; set; }
        public string CariKodu { get; set; }
        public string StokKodu { get; set; }
        public string DepoKodu { get; set; }
        public string BaslamaTarihi { get; set; }
        public string BitisTarihi { get; set; }
        public string BelgeTip { get; set; }
        public string BelgeNo { get; set; }
    }
}
