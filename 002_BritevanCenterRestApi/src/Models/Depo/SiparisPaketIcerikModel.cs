/*
 * One item in a package: a stock code with a decimal Miktar, audit fields, display fields and an
 * optional list of ToplamaSeri. KayitTarihi is non-nullable, while DuzeltmeTarihi is nullable and
 * stays null when unset.
 */
using System;
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Models.Depo
{
    public class SiparisPaketIcerikModel
    {
        public int Id { get; set; }
        public int PaketId { get; set; }
        public string StokKodu { get; set; }
        public string PlasiyerKodu { get; set; }
        public decimal Miktar { get; set; }
        public string Aciklama { get; set; }
        public DateTime KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public string UrunAdi { get; set; }
        public string Resim { get; set; }
        /// <summary>
        /// Starts null, and since SeriTakibi is a separate flag, this class does not keep the list
        /// and the flag in step.
        /// </summary>
        public List<ToplamaSeri> Seris { get; set; }
        public bool SeriTakibi { get; set; }
    }


}
