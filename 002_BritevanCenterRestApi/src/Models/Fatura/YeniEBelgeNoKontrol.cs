/*
 * A flat result that mixes casing: belgeSeri, belgeNoDegisti, the underscore-prefixed _yeniBelgeNo
 * and eBelge sit beside the mukellef, unvan, alias and type fields of EFaturaMukellefKontrolModel,
 * followed by FaturaNo and GibFaturaNo.
 */
namespace Britevan.Center.RestApi.Models.Fatura;

public class YeniEBelgeNoKontrol
{
    public string belgeSeri { get; set; }
    public bool belgeNoDegisti { get; set; }
    public string _yeniBelgeNo { get; set; }
    public bool eBelge { get; set; }
    public bool mukellef { get; set; }
    public string unvan { get; set; }
    public string alias { get; set; }
    public string type { get; set; }
    public string FaturaNo { get; set; }
    public string GibFaturaNo { get; set; }
}
