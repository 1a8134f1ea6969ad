/*
 * A header record with document number, date, period, salesperson, project, company, branch and
 * depot codes, plus audit fields and a string Durum. Unlike the decimal quantities in the other
 * Depo models, SiparisMiktar and ToplananMiktar here are int, so a fractional amount cannot be
 * held in them.
 */
using System;

namespace Britevan.Center.RestApi.Models.Depo
{
    public class SiparisToplamaHareketModel
    {
        public long Id { get; set; }
        public int Donem { get; set; }
        public string BelgeNo { get; set; }
        public DateTime Tarih { get; set; }
        public string PlasiyerKodu { get; set; }
        public string PlasiyerAdi { get; set; }
        public string ProjeKodu { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public string Durum { get; set; }
        public int DepoKodu { get; set; }
        public int SiparisMiktar { get; set; }
        public int ToplananMiktar { get; set; }
        public string Aciklama { get; set; }
    }
}
