/*
 * Models a shipment-tracking reply: a status flag, a description and a list of
 * ShippingDeliveryDetail rows, each holding its own list of ShippingDeliveryItemDetail entries.
 * Neither list is created by these classes, so each stays null until assigned and readers should
 * check before iterating.
 */
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class KargoShippingDetailResponse
{
    public bool status { get; set; }
    public string description { get; set; }
    public List<ShippingDeliveryDetail> data { get; set; }
}

public class ShippingDeliveryDetail
{
    public string KargoAnahtari { get; set; }
    public string FaturaNo { get; set; }
    /// <summary>
    /// KargoTalepNumarasi is a long, so values above the int range, such as 3000000000, fit without
    /// overflow.
    /// </summary>
    public long KargoTalepNumarasi { get; set; }
    /// <summary>
    /// KargoDurumKodu is an int here but a string on ShippingDeliveryItemDetail, so comparing the
    /// two needs a conversion, for example int.Parse on the item value.
    /// </summary>
    public int KargoDurumKodu { get; set; }
    public string KargoDurumAciklamasi { get; set; }
    public string KargoDurumStatus { get; set; }
    public List<ShippingDeliveryItemDetail> KargoItemDetay { get; set; }
}

public class ShippingDeliveryItemDetail
{
    public string VarisAktarmaBirimi { get; set; }
    public string VarisAktarmaBirimKodu { get; set; }
    public string VarisBirimKodu { get; set; }
    public string VarisBirimi { get; set; }
    public string KargoDurumu { get; set; }
    public string KargoDurumKodu { get; set; }
    public string KargoAnahtari { get; set; }
    public string KargoAciklama { get; set; }
    public string KargoAciklamaKodu { get; set; }
    public string KargoTipi { get; set; }
    public string KargoTipiAciklama { get; set; }
    public string TeslimEdenGorevli { get; set; }
    public string TeslimTarihi { get; set; }
    public string TeslimZamani { get; set; }
    public string TeslimTipi { get; set; }
    public string TeslimEdenSube { get; set; }
    public string CikisAktarmaBirimi { get; set; }
    public string CikisSubesi { get; set; }
    public string KargoGonderiNumarasi { get; set; }
    public string BelgeNumarasi { get; set; }
    public string BelgeTipi { get; set; }
    public string AlimTipi { get; set; }
    public string Urun { get; set; }
    public string AliciMusteriAdresi { get; set; }
    public string MusteriKodu { get; set; }
    public string MusteriAdi { get; set; }
    public string TeslimAlanBilgisi { get; set; }
    public string GonderenAdresi { get; set; }
    public string GonderenKodu { get; set; }
    public string GonderenAdi { get; set; }
    /// <summary>
    /// Every member of ShippingDeliveryItemDetail is a string, so KargoAdedi, ToplamDesi and
    /// ToplamKg must be parsed before arithmetic.
    /// </summary>
    public string KargoAdedi { get; set; }
    public string ToplamDesi { get; set; }
    public string ToplamKg { get; set; }
}
