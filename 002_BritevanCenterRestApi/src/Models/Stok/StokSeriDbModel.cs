/*
 * Serial-number row with no validation attributes. StokHareketId, KayitTarihi, DuzeltmeTarihi and
 * SonKullanmaTarihi are nullable, while Tarih, Miktar and DepoKodu always hold a value. DepoKodu
 * is a short here but a short? in StokModel, so a null from there cannot be copied in without
 * choosing a default.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class StokSeriDbModel
    {
        public int Id { get; set; }

        public string SeriNo { get; set; }

        public string StokKodu { get; set; }

        public int? StokHareketId { get; set; }

        public DateTime Tarih { get; set; }

        public string Aciklama1 { get; set; }

        public string Aciklama2 { get; set; }

        public string GCKod { get; set; }

        public decimal Miktar { get; set; }

        public short DepoKodu { get; set; }

        public string Aciklama3 { get; set; }

        public DateTime? KayitTarihi { get; set; }

        public string KayitYapan { get; set; }

        public DateTime? DuzeltmeTarihi { get; set; }

        public string DuzeltmeYapan { get; set; }

        public bool Aktarildi { get; set; }

        public int SirketKodu { get; set; }

        public int SubeKodu { get; set; }

        public DateTime? SonKullanmaTarihi { get; set; }
    }
}
