/*
 * Holds an Id with Tckn, Adi and Soyadi strings. Sil starts as "X" on construction.
 */
namespace Britevan.Center.RestApi.Models.Fatura
{
    public class EIrsaliyeSoforDTO
    {
        public int Id { get; set; }
        public string Tckn { get; set; }
        public string Adi { get; set; }
        public string Soyadi { get; set; }
        public string Sil { get; set; } = "X";
    }
}
