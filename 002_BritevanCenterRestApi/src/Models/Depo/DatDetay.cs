/*
 * Flat record carrying one StokKodu with its Miktar and NetFiyat, document and depot fields, and
 * the flags Aktarildi, Onay and Red. Onay and Red are separate booleans, so this type itself does
 * not stop both from being true. Tarih is non-nullable and reads DateTime.MinValue when unset.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Britevan.Center.RestApi.Models.Depo;

public class DatDetay
{
    public int Id { get; set; }
    public string GelenSube { get; set; }
    public DateTime Tarih { get; set; }
    public string FisNo { get; set; }
    public string StokKodu { get; set; }
    public string StokAdi { get; set; }
    public decimal Miktar { get; set; }
    public string GCKod { get; set; }
    public string Tip { get; set; }
    public string BelgeTipi { get; set; }
    public decimal NetFiyat { get; set; }
    public string Aciklama { get; set; }
    public string FaturaTip { get; set; }
    public string GidenDepo { get; set; }
    public bool Aktarildi { get; set; }
    public int ErpId { get; set; }
    public bool Onay { get; set; }
    public bool Red { get; set; }
}
