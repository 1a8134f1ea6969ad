/*
 * Request and response shapes for slot lookup. The request names a date and a StokKodu, and each
 * response row gives one slot's time window, its capacity and an Available flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Bilet
{
    public class RezervasyonSlotRequest
    {
        [Required(ErrorMessage = "Tarih boş geçilemez...")]
        public DateTime Tarih { get; set; }

        [Required(ErrorMessage = "Stok Kodu boş geçilemez...")]
        public string StokKodu { get; set; }
    }

    public class RezervasyonSlotResponse
    {
        public long Id { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int Capacity { get; set; }
        public bool Available { get; set; }
    }
}
