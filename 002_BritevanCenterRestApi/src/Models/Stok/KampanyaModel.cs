/*
 * Describes one campaign as a flat record plus six child restriction types. KampanyaModel carries
 * dates, flags, optional quantity and amount bounds, result values, five-slot product and cari
 * code sets and audit fields. Each child row points back through an int KampanyaId matching the
 * campaign's Int32 Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class KampanyaModel
    {
        public Int32 Id { get; set; }
        public string KampanyaKodu { get; set; }
        public string KampanyaAciklama { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so a campaign bound without them gets DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime BaslangicTarihi { get; set; }
        public DateTime BitisTarihi { get; set; }
        public Boolean Aktif { get; set; }
        /// <summary>
        /// Miktar1 and Miktar2 are nullable and paired with the MiktarAralik flag; Tutar1, Tutar2
        /// and TutarAralik follow the same shape. Null means no value was given, distinct from 0.
        /// </summary>
        public decimal? Miktar1 { get; set; }
        public decimal? Miktar2 { get; set; }
        public Boolean MiktarAralik { get; set; }
        public decimal? Tutar1 { get; set; }
        public decimal? Tutar2 { get; set; }
        public Boolean TutarAralik { get; set; }
        public Boolean DigerKampUygEtkiEtmesin { get; set; }
        public Boolean BuKampUzerineBaskaKampUygulanmasin { get; set; }
        public string KampanyaSonucu { get; set; }
        public decimal? Miktar { get; set; }
        public decimal? SabitFiyat { get; set; }
        public decimal? IskontoOrani { get; set; }
        public decimal? IskontoTutari { get; set; }
        public int? UrunTipi { get; set; }
        public int? MaksimumMiktar { get; set; }
        public Boolean UrunKisitAyniBedelsiz { get; set; }
        public Boolean SecilenUrunlerHaricBirakilsin { get; set; }
        public Boolean SecilenMusterilerHaricBirakilsin { get; set; }
        public Boolean SecilenMagazalarHaricBirakilsin { get; set; }
        public Boolean SecilenAvantajKoduHaricBirakilsin { get; set; }
        public string UrunGrupKodu { get; set; }
        /// <summary>
        /// UrunKod1 to UrunKod5, like the CariKod and SonucUrunKod slots, are parallel strings;
        /// unused slots stay null.
        /// </summary>
        public string UrunKod1 { get; set; }
        public string UrunKod2 { get; set; }
        public string UrunKod3 { get; set; }
        public string UrunKod4 { get; set; }
        public string UrunKod5 { get; set; }
        public string CariGrupKodu { get; set; }
        public string CariKod1 { get; set; }
        public string CariKod2 { get; set; }
        public string CariKod3 { get; set; }
        public string CariKod4 { get; set; }
        public string CariKod5 { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string SonucUrunGrupKodu { get; set; }
        public string SonucUrunKod1 { get; set; }
        public string SonucUrunKod2 { get; set; }
        public string SonucUrunKod3 { get; set; }
        public string SonucUrunKod4 { get; set; }
        public string SonucUrunKod5 { get; set; }
        /// <summary>
        /// The only nullable Boolean among the flags, so it can be true, false or unset.
        /// </summary>
        public Boolean? KisitMiktar { get; set; }
        public string KampanyaRaporKodu { get; set; }
        public Boolean SadeceUyelereOzel { get; set; }
        public Boolean KisitTumUrunTamKapsam { get; set; }
        /// <summary>
        /// Each child is one object rather than a list, so at most one instance of each restriction
        /// type travels with the campaign; all stay null unless assigned.
        /// </summary>
        public KampanyaAvantajKisit kampanyaAvantajKisit { get; set; }
        public KampanyaMagazaKisit kampanyaMagazaKisit { get; set; }
        public KampanyaMusteriKisit kampanyaMusteriKisit { get; set; }
        public KampanyaSonucAvantajKod kampanyaSonucAvantajKod { get; set; }
        public KampanyaSonucUrunler kampanyaSonucUrunler { get; set; }
        public KampanyaUrunKisit kampanyaUrunKisit { get; set; }

    }

    public class KampanyaSonucUrunler
    {
        public Int32 Id { get; set; }
        public int KampanyaId { get; set; }
        public string StokKodu { get; set; }
    }

    /// <summary>
    /// Same shape as KampanyaAvantajKisit without KullanimAdedi; Kullanildi is false when omitted.
    /// </summary>
    public class KampanyaSonucAvantajKod
    {
        public Int32 Id { get; set; }
        public int KampanyaId { get; set; }
        public string AvantajKodu { get; set; }
        public Boolean Kullanildi { get; set; }
    }

    public class KampanyaMusteriKisit
    {
        public Int32 Id { get; set; }
        public int KampanyaId { get; set; }
        public string CariKodu { get; set; }
    }

    /// <summary>
    /// The nullable KullanimAdedi keeps a missing count distinct from zero.
    /// </summary>
    public class KampanyaAvantajKisit
    {
        public Int32 Id { get; set; }
        public int KampanyaId { get; set; }
        public string AvantajKodu { get; set; }
        public Boolean Kullanildi { get; set; }
        public int? KullanimAdedi { get; set; }
    }
    /// <summary>
    /// SubeKodu is a string here, unlike the int SubeKodu in HaricTutulacakSubeDTO.
    /// </summary>
    public class KampanyaMagazaKisit
    {
        public Int32 Id { get; set; }
        public int KampanyaId { get; set; }
        public string SubeKodu { get; set; }
    }

    public class KampanyaUrunKisit
    {
        public Int32 Id { get; set; }
        public int KampanyaId { get; set; }
        public string StokKodu { get; set; }
    }
}
