/*
 * Pairs one stock code with its decimal picked quantity and an optional ToplamaSeri list that
 * starts null.
 */
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Models.Depo
{
    public class SiparisToplamaKalemModel
    {
        public string StokKodu { get; set; }
        public decimal ToplananMiktar { get; set; }
        public List<ToplamaSeri> Seris { get; set; }
    }
}
