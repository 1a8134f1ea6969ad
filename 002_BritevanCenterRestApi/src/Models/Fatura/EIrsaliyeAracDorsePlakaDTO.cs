/*
 * Holds an Id and a PlakaNumarasi string. Sil is "X" unless the caller sets it.
 */
namespace Britevan.Center.RestApi.Models.Fatura
{
    public class EIrsaliyeAracDorsePlakaDTO
    {
        public int Id { get; set; }
        public string PlakaNumarasi { get; set; }
        public string Sil { get; set; } = "X";
    }
}
