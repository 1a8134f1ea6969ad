/*
 * Pairs a Center unit-of-measure code with an e-invoice unit code, plus a Sil string.
 */
namespace Britevan.Center.RestApi.Models.Fatura
{
    public class EFaturaOlcuBirimi
    {
        public string CenterOlcuBirim { get; set; }
        public string EFaturaOlcuBirim { get; set; }
        public string Sil { get; set; }

    }
}
