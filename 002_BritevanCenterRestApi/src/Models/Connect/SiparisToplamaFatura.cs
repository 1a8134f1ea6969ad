/*
 * Pairs a stock code with its ordered and picked quantities, both decimal so fractional amounts
 * fit.
 */
namespace Britevan.Center.RestApi.Models.Connect
{
    public class SiparisToplamaFatura
    {
        public string StokKodu { get; set; }
        public decimal SiparisMiktar { get; set; }
        public decimal ToplananMiktar { get; set; }
    }
}
