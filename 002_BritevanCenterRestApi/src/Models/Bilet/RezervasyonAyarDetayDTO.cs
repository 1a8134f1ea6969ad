/*
 * Carries one dated time window with a capacity, linked to its parent setting through
 * RezervasyonAyarId.
 */
using System;

namespace Britevan.Center.RestApi.Models.Bilet
{
    public class RezervasyonAyarDetayDTO
    {
        public long Id { get; set; }
        public long RezervasyonAyarId { get; set; }
        public DateTime Tarih { get; set; }
        public DateTime BaslangicZaman { get; set; }
        public DateTime BitisZaman { get; set; }
        public int Kapasite { get; set; }
    }
}
