/*
 * One dated rate row for a currency keyed by DovizIsimId, with buy and sell decimals for both the
 * Doviz and Eff pairs. DovizIsim carries the name next to the id.
 */
using System;

namespace Britevan.Center.RestApi.Models.Doviz
{
    public class DovizKurModel
    {
        public DateTime Tarih { get; set; }
        public int DovizIsimId { get; set; }
        public decimal DovizAlis { get; set; }
        public decimal DovizSatis { get; set; }
        public decimal EffAlis { get; set; }
        public decimal EffSatis { get; set; }
        public int ErpId { get; set; }

        public string DovizIsim { get; set; }
    }
}
