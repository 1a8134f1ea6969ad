/*
 * Holds five Kdv rate and amount pairs as unvalidated decimals. Nothing here links Kdv1Tutar to
 * Kdv1Oran or any other pair, so the code filling the model must keep each pair consistent.
 */
using System.Web;
namespace Britevan.Center.RestApi.Models.Fatura
{
    public class KdvOranlariModel
    {
        public decimal Kdv1Oran { get; set; }
        public decimal Kdv2Oran { get; set; }
        public decimal Kdv3Oran { get; set; }
        public decimal Kdv4Oran { get; set; }
        public decimal Kdv5Oran { get; set; }
        public decimal Kdv1Tutar { get; set; }
        public decimal Kdv2Tutar { get; set; }
        public decimal Kdv3Tutar { get; set; }
        public decimal Kdv4Tutar { get; set; }
        public decimal Kdv5Tutar { get; set; }
    }
}
