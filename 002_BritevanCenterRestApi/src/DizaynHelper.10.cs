/*
 * Reads print-design settings and the data records that designs print, all from SQL Server through
 * MsSQLDatabase. The three Source methods each run one parameterised query keyed by a record id
 * and return the raw DataTable. DizaynYolu and both DizaynOku overloads first turn a DizaynTipi
 * value into a Turkish label, which must equal the text stored in the Dizayn table's DizaynTipi
 * column. They then filter that table by the company and branch codes carried in the
 * SecurityModel. Each method builds its own MsSQLDatabase and nothing is shared between calls. The
 * three label switches are separate copies, so a new enum member or a changed label needs the same
 * edit in all three.
 */
using Britevan.Center.RestApi.Models.Kernel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

public class DizaynHelper
{
    /// <summary>
    /// Design kinds known to the lookups; only their labels reach the database, never their numeric
    /// values, so reordering members does not change what is queried.
    /// </summary>
    public enum DizaynTipi
    {
        SatisFaturasi,
        AlisFaturasi,
        DepolarArasiTransfer,
        Bilet,
        BiletUyeKart,
        AdisyonHesapFisi,
        AdisyonSiparisFisi,
        StokBarkodBasimi,
        SatisIrsaliye,
        AlisIrsaliye,
        BiletSozlesme,
        MusteriSiparisi,
        SaticiSiparisi,
        AdisyonTahsilatFisi,
        EFatura,
        EArsiv,
        EArsivInternet,
        EIrsaliye,
        AcikHesapSozlesme,
        ServisBelgesi,
        KasaFisi,
        HizliTahsilatMakbuz,
        HizliTediyeMakbuz,
        CekAlindiBodro,
        CekVerildiBodro,
        SenetAlindiBodro,
        SenetVerildiBodro,
        PersonelIzinBelgesi,
        PersonelZimmetBelgesi,
        KargoEtiketi
    }
    /// <summary>
    /// Joins one leave movement row to its leave-balance record, then to the personnel record and
    /// the account card sharing that CariKodu. Because every join is inner, an unknown id or any
    /// missing link yields an empty table rather than a row with null columns.
    /// </summary>
    public async Task<DataTable> PersonelIzinBelgesiSource(int hareketId)
    {
        MsSQLDatabase db = new MsSQLDatabase();
        Hashtable parameters = new Hashtable();
        // Keys carry the @ prefix and must match the placeholder names in the query text exactly.
        parameters["@Id"] = hareketId;
        // with(nolock) lets the read proceed without waiting on locks, at the cost of possibly
        // seeing uncommitted rows. The personnel note is aliased to PersonelOzlukAciklama so it
        // cannot collide with a same-named column that h.* might bring in.
        string query = @"select 
	h.*,
	i.Donem,
	i.Devir,
	i.Hakedis,
	i.Kullanilan,
	i.Kalan,
	p.Resim,
	p.IseGirisTarihi,
	p.DogumTarihi,
	p.DogumYeri,
	p.Cinsiyet,
	p.MedeniDurum,
	p.TahsilDurum,
	p.Aciklama as PersonelOzlukAciklama,
	c.CariKodu,
	c.CariIsim,
	c.CariTelefon,
	c.CariIl,
	c.CariIlce,
	c.UlkeKodu,
	c.CariAdres,
	c.TcKimlikNo,
	c.Email,
	c.PostaKodu
from PersonelIzinHareket h with(nolock)
inner join PersonelIzin i with(nolock) on h.PersonelIzinId = i.Id
inner join Personel p with(nolock) on i.CariKodu = p.CariKodu
inner join CariKarti c with(nolock) on p.CariKodu = c.CariKodu
where h.Id = @Id";
        DataTable izinHareket = await db.GetDataTable(query, parameters);
        return izinHareket;
    }
    /// <summary>
    /// Returns the single assignment row with this Id, or an empty table when none exists.
    /// </summary>
    public async Task<DataTable> PersonelZimmetBelgesiSource(int hareketId)
    {
        MsSQLDatabase db = new MsSQLDatabase();
        Hashtable parameters = new Hashtable();
        parameters["@Id"] = hareketId;
        string query = @"select * from PersonelZimmet with(nolock) where Id = @Id";
        DataTable zimmet = await db.GetDataTable(query, parameters);
        return zimmet;
    }

    /// <summary>
    /// Flattens an online order into one table. Header columns repeat on every row, and the Order_,
    /// Line_, Shipment_ and Invoice_ prefixes let a design tell the groups apart. There is one row
    /// per combination of extra-data row, line, delivery address and invoice address. For example,
    /// 3 lines with one row in each other table give 3 rows, while two delivery addresses would
    /// double that to 6. An order lacking lines, either address or its extra row returns no rows
    /// because all joins are inner.
    /// </summary>
    public async Task<DataTable> EticaretSiparisSource(long orderId)
    {
        MsSQLDatabase db = new MsSQLDatabase();
        Hashtable parameters = new Hashtable();
        // The id is a long here, unlike the int ids of the other sources.
        parameters["@Id"] = orderId;
        string query = @"SELECT o.[Id] Order_Id
      ,e.[Platform] Order_Platform
      ,e.[PlatformApiId] Order_ApiId
      ,o.[SiparisTarihi] Order_OrderDate
      ,o.[SiparisNo] Order_OrderNumber
      ,e.[PlatformDurum] Order_PlatformStatus
      ,o.[MusteriIsim] Order_CustomerFirsName
      ,o.[MusteriEmail] Order_CustomerEmail
      ,e.[KargoTakipKodu] Order_CargoTrackingNumber
      ,e.[KargoTakipLinki] Order_CargoTrackingLink
      ,e.[KargoGonderiKodu] Order_CargoSenderNumber
      ,e.[KargoAdi] Order_CargoProviderName
      ,o.[VergiNumarasi] Order_TaxNumber
      ,o.[TcKimlikNo] Order_TcIdentityNumber
      ,o.[ToplamIskonto] Order_TotalDiscount
      ,o.[Toplam] Order_Total
      ,o.[ParaBirimi] Order_CurrencyCode
      ,o.[TeslimTarihi] Order_AgreedDeliveryDate
      ,e.[FaturaLinki] Order_InvoiceLink
      ,o.[TicariFatura] Order_Commercial
      ,o.[Durum] Order_Status
      ,o.[OdemeTipi] Order_PaymentType
	  ,l.[Id] Line_Id
      ,l.[SiparisId] Line_OrderId
      ,l.[UrunKodu] Line_ProductCode
      ,l.[StokKodu] Line_StockCode
      ,l.[Barkod] Line_Barcode
      ,l.[UrunAdi] Line_ProductName
      ,l.[Miktar] Line_Quantity
      ,l.[Fiyat] Line_Price
      ,l.[Tutar] Line_Amount
      ,l.[Iskonto] Line_Discount
      ,l.[ParaBirimi] Line_CurrencyCode
      ,l.[Kdv] Line_Vat
      ,l.[PlatformStatus] Line_PlatformStatus
      ,l.[Durum] Line_Status
      ,l.[PlatformSatirId] Line_PlatformLineId
      ,l.[IptalTarihi] Line_CancelDate
      ,l.[IptalEden] Line_CanceledBy
      ,l.[IptalSebebi] Line_CancelReasonCode
      ,l.[IptalMiktar] Line_CancelQuantity
	  ,s.[Id] Shipment_Id
      ,s.[SiparisId] Shipment_OrderId
      ,s.[Adi] Shipment_FirstName
      ,s.[Soyadi] Shipment_LastName
      ,s.[Firma] Shipment_Company
      ,s.[Adres1] Shipment_Address1
      ,s.[Adres2] Shipment_Address2
      ,s.[Sehir] Shipment_City
      ,s.[Ilce] Shipment_District
      ,s.[PostaKodu] Shipment_PostalCode
      ,s.[UlkeKodu] Shipment_CountryCode
      ,s.[Mahalle] Shipment_Neighborhood
      ,s.[Telefon] Shipment_Phone
      ,s.[AdiSoyadi] Shipment_FullName
      ,s.[TamAdres] Shipment_FullAddress
	  ,i.[Id] Invoice_Id
      ,i.[SiparisId] Invoice_OrderId
      ,i.[Adi] Invoice_FirstName
      ,i.[Soyadi] Invoice_LastName
      ,i.[Firma] Invoice_Company
      ,i.[Adres1] Invoice_Address1
      ,i.[Adres2] Invoice_Address2
      ,i.[Sehir] Invoice_City
      ,i.[Ilce] Invoice_District
      ,i.[PostaKodu] Invoice_PostalCode
      ,i.[UlkeKodu] Invoice_CountryCode
      ,i.[Mahalle] Invoice_Neighborhood
      ,i.[Telefon] Invoice_Phone
      ,i.[AdiSoyadi] Invoice_FullName
      ,i.[TamAdres] Invoice_FullAddress
  FROM [dbo].[ConnectSiparis] o with(nolock)
  inner join [dbo].[ConnectSiparisEk] e with(nolock) on o.Id = e.SiparisId
  inner join [dbo].[ConnectSiparisKalemleri] l with(nolock) on o.Id = l.SiparisId
  inner join [dbo].[ConnectSiparisTeslimatAdres] s with(nolock) on o.Id = s.SiparisId
  inner join [dbo].[ConnectSiparisFaturaAdres] i with(nolock) on o.Id = i.SiparisId
  where o.Id = @Id";
        DataTable siparis = await db.GetDataTable(query, parameters);
        return siparis;
    }
    /// <summary>
    /// Returns the stored file path of a design of the given type for the caller's company and
    /// branch, or an empty string when none matches.
    /// </summary>
    public async Task<string> DizaynYolu(SecurityModel security, DizaynTipi dizaynTipi)
    {
        // Stays empty unless a matching row is found, which lets callers test for an empty result
        // instead of catching an error.
        string yol = "";
        string dizayn = "";
        // Maps the enum to the label text held in Dizayn.DizaynTipi; for example SatisFaturasi
        // becomes "Satış Faturası". A value with no case leaves dizayn as the empty string it
        // started as.
        switch (dizaynTipi)
        {
            case DizaynTipi.SatisFaturasi:
                dizayn = "Satış Faturası";
                break;
            case DizaynTipi.AlisFaturasi:
                dizayn = "Alış Faturası";
                break;
            case DizaynTipi.DepolarArasiTransfer:
                dizayn = "Depolar Arası Transfer";
                break;
            case DizaynTipi.Bilet:
                dizayn = "Bilet";
                break;
            case DizaynTipi.BiletUyeKart:
                dizayn = "Bilet Üye Kartı";
                break;
            case DizaynTipi.AdisyonHesapFisi:
                dizayn = "Adisyon Hesap Fişi";
                break;
            case DizaynTipi.AdisyonSiparisFisi:
                dizayn = "Adisyon Sipariş Fişi";
                break;
            case DizaynTipi.StokBarkodBasimi:
                dizayn = "Stok Barkod Basımı";
                break;
            case DizaynTipi.SatisIrsaliye:
                dizayn = "Satış İrsaliyesi";
                break;
            case DizaynTipi.AlisIrsaliye:
                dizayn = "Alış İrsaliyesi";
                break;
            case DizaynTipi.BiletSozlesme:
                dizayn = "Bilet Sözleşme";
                break;
            case DizaynTipi.MusteriSiparisi:
                dizayn = "Müşteri Siparişi";
                break;
            case DizaynTipi.SaticiSiparisi:
                dizayn = "Satıcı Siparişi";
                break;
            case DizaynTipi.AdisyonTahsilatFisi:
                dizayn = "Adisyon Tahsilat Fişi";
                break;
            case DizaynTipi.EFatura:
                dizayn = "E-Fatura";
                break;
            case DizaynTipi.EArsiv:
                dizayn = "E-Arşiv Fatura";
                break;
            case DizaynTipi.EArsivInternet:
                dizayn = "E-Arşiv İnternet";
                break;
            case DizaynTipi.AcikHesapSozlesme:
                dizayn = "Açık Hesap Sözleşme";
                break;
            case DizaynTipi.ServisBelgesi:
                dizayn = "Servis Belgesi";
                break;
            case DizaynTipi.KasaFisi:
                dizayn = "Kasa Fişi";
                break;
            case DizaynTipi.HizliTahsilatMakbuz:
                dizayn = "Hızlı Tahsilat Fişi";
                break;
            case DizaynTipi.HizliTediyeMakbuz:
                dizayn = "Hızlı Tediye Fişi";
                break;
            case DizaynTipi.CekAlindiBodro:
                dizayn = "Çek Alındı Bodro";
                break;
            case DizaynTipi.CekVerildiBodro:
                dizayn = "Çek Verildi Bodro";
                break;
            case DizaynTipi.SenetAlindiBodro:
                dizayn = "Senet Alındı Bodro";
                break;
            case DizaynTipi.SenetVerildiBodro:
                dizayn = "Senet Verildi Bodro";
                break;
            case DizaynTipi.EIrsaliye:
                dizayn = "E-İrsaliye";
                break;
            case DizaynTipi.PersonelIzinBelgesi:
                dizayn = "Personel İzin Belgesi";
                break;
            case DizaynTipi.PersonelZimmetBelgesi:
                dizayn = "Personel Zimmet Belgesi";
                break;
            case DizaynTipi.KargoEtiketi:
                dizayn = "Kargo Etiketi";
                break;
        }

        MsSQLDatabase db = new MsSQLDatabase();
        Hashtable parameters = new Hashtable();
        parameters["@DizaynTipi"] = dizayn;
        parameters["@SirketKodu"] = security.SirketKodu;
        parameters["@SubeKodu"] = security.SubeKodu;
        // Selects only the columns needed here; the filter narrows by type, company and branch
        // together.
        string query = "SELECT Id, DizaynAdi, DizaynTipi, Aciklama, DizaynYolu FROM Dizayn WITH(NOLOCK) WHERE DizaynTipi = @DizaynTipi AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
        DataTable dizayns = await db.GetDataTable(query, parameters);
        // There is no ORDER BY, so when several designs share a type the row taken is whichever
        // the server returns first.
        if (dizayns.Rows.Count > 0)
        {
            DataRow dr = dizayns.Rows[0];
            // Convert.ToString turns a database null into an empty string, so a design with no
            // path also yields an empty result.
            yol = Convert.ToString(dr["DizaynYolu"]);
        }
        return yol;
    }

    /// <summary>
    /// Lists every design of the given type for the caller's company and branch, converting each
    /// row into a DizaynDTO.
    /// </summary>
    public async Task<List<DizaynDTO>> DizaynOku(SecurityModel security, DizaynTipi dizaynTipi)
    {
        List<DizaynDTO> dizayns = new List<DizaynDTO>();
        // Any exception is swallowed. The caller then gets the designs converted before the
        // failure, which is an empty list if the query itself failed.
        try
        {
            string dizaynTip = "";
            switch (dizaynTipi)
            {
                case DizaynTipi.SatisFaturasi:
                    dizaynTip = "Satış Faturası";
                    break;
                case DizaynTipi.AlisFaturasi:
                    dizaynTip = "Alış Faturası";
                    break;
                case DizaynTipi.DepolarArasiTransfer:
                    dizaynTip = "Depolar Arası Transfer";
                    break;
                case DizaynTipi.Bilet:
                    dizaynTip = "Bilet";
                    break;
                case DizaynTipi.BiletUyeKart:
                    dizaynTip = "Bilet Üye Kartı";
                    break;
                case DizaynTipi.AdisyonHesapFisi:
                    dizaynTip = "Adisyon Hesap Fişi";
                    break;
                case DizaynTipi.AdisyonSiparisFisi:
                    dizaynTip = "Adisyon Sipariş Fişi";
                    break;
                case DizaynTipi.StokBarkodBasimi:
                    dizaynTip = "Stok Barkod Basımı";
                    break;
                case DizaynTipi.SatisIrsaliye:
                    dizaynTip = "Satış İrsaliyesi";
                    break;
                case DizaynTipi.AlisIrsaliye:
                    dizaynTip = "Alış İrsaliyesi";
                    break;
                case DizaynTipi.BiletSozlesme:
                    dizaynTip = "Bilet Sözleşme";
                    break;
                case DizaynTipi.MusteriSiparisi:
                    dizaynTip = "Müşteri Siparişi";
                    break;
                case DizaynTipi.SaticiSiparisi:
                    dizaynTip = "Satıcı Siparişi";
                    break;
                case DizaynTipi.AdisyonTahsilatFisi:
                    dizaynTip = "Adisyon Tahsilat Fişi";
                    break;
                case DizaynTipi.EFatura:
                    dizaynTip = "E-Fatura";
                    break;
                case DizaynTipi.EArsiv:
                    dizaynTip = "E-Arşiv Fatura";
                    break;
                case DizaynTipi.EArsivInternet:
                    dizaynTip = "E-Arşiv İnternet";
                    break;
                case DizaynTipi.AcikHesapSozlesme:
                    dizaynTip = "Açık Hesap Sözleşme";
                    break;
                case DizaynTipi.ServisBelgesi:
                    dizaynTip = "Servis Belgesi";
                    break;
                case DizaynTipi.KasaFisi:
                    dizaynTip = "Kasa Fişi";
                    break;
                case DizaynTipi.HizliTahsilatMakbuz:
                    dizaynTip = "Hızlı Tahsilat Fişi";
                    break;
                case DizaynTipi.HizliTediyeMakbuz:
                    dizaynTip = "Hızlı Tediye Fişi";
                    break;
                case DizaynTipi.CekAlindiBodro:
                    dizaynTip = "Çek Alındı Bodro";
                    break;
                case DizaynTipi.CekVerildiBodro:
                    dizaynTip = "Çek Verildi Bodro";
                    break;
                case DizaynTipi.SenetAlindiBodro:
                    dizaynTip = "Senet Alındı Bodro";
                    break;
                case DizaynTipi.SenetVerildiBodro:
                    dizaynTip = "Senet Verildi Bodro";
                    break;
                case DizaynTipi.EIrsaliye:
                    dizaynTip = "E-İrsaliye";
                    break;
                case DizaynTipi.PersonelIzinBelgesi:
                    dizaynTip = "Personel İzin Belgesi";
                    break;
                case DizaynTipi.PersonelZimmetBelgesi:
                    dizaynTip = "Personel Zimmet Belgesi";
                    break;
                case DizaynTipi.KargoEtiketi:
                    dizaynTip = "Kargo Etiketi";
                    break;
            }

            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@DizaynTipi"] = dizaynTip;
            parameters["@SirketKodu"] = security.SirketKodu;
            parameters["@SubeKodu"] = security.SubeKodu;
            // Uses SELECT * because the loop reads every column that DizaynDTO carries, not just
            // the path.
            string query = "SELECT * FROM Dizayn WITH(NOLOCK) WHERE DizaynTipi = @DizaynTipi AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
            DataTable dizaynsData = await db.GetDataTable(query, parameters);
            // Rows are converted in the order the server returns them, and no sorting is applied.
            foreach (DataRow dr in dizaynsData.Rows)
            {
                DizaynDTO dizayn = new DizaynDTO();
                dizayn.Id = Convert.ToInt32(dr["Id"]);
                dizayn.DizaynAdi = Convert.ToString(dr["DizaynAdi"]);
                dizayn.DizaynTipi = Convert.ToString(dr["DizaynTipi"]);
                dizayn.Aciklama = Convert.ToString(dr["Aciklama"]);
                dizayn.Dizayn = Convert.ToString(dr["Dizayn"]);
                dizayn.DizaynYolu = Convert.ToString(dr["DizaynYolu"]);
                dizayn.YaziciAdi = Convert.ToString(dr["YaziciAdi"]);
                // Convert.ToBoolean throws on a database null, so a null in either flag column
                // ends the loop at that row via the catch.
                dizayn.BaskiOnizleme = Convert.ToBoolean(dr["BaskiOnizleme"]);
                dizayn.EntegratorDizayn = Convert.ToBoolean(dr["EntegratorDizayn"]);
                // The value goes through a string before Int16.Parse. A null column becomes "" and
                // throws a FormatException, and anything outside -32768 to 32767 throws an
                // OverflowException. For example, a stored 2 becomes "2" and then 2.
                dizayn.KopyaSayisi = Int16.Parse(Convert.ToString(dr["KopyaSayisi"]));
                dizayns.Add(dizayn);
            }
        }
        catch (Exception)
        {
        }
        return dizayns;
    }
    /// <summary>
    /// Same lookup narrowed by design name as well. It returns a fresh DizaynDTO with default
    /// values (Id 0, null strings, false flags, zero copies) when nothing matches. Callers must
    /// check for that rather than for null.
    /// </summary>
    public async Task<DizaynDTO> DizaynOku(SecurityModel security, DizaynTipi dizaynTipi, string dizaynAdi)
    {
        DizaynDTO dizayn = new DizaynDTO();
        // Exceptions are swallowed here too. If a conversion fails partway, the fields assigned
        // before it keep their values and the rest stay at their defaults.
        try
        {
            string dizaynTip = "";
            switch (dizaynTipi)
            {
                case DizaynTipi.SatisFaturasi:
                    dizaynTip = "Satış Faturası";
                    break;
                case DizaynTipi.AlisFaturasi:
                    dizaynTip = "Alış Faturası";
                    break;
                case DizaynTipi.DepolarArasiTransfer:
                    dizaynTip = "Depolar Arası Transfer";
                    break;
                case DizaynTipi.Bilet:
                    dizaynTip = "Bilet";
                    break;
                case DizaynTipi.BiletUyeKart:
                    dizaynTip = "Bilet Üye Kartı";
                    break;
                case DizaynTipi.AdisyonHesapFisi:
                    dizaynTip = "Adisyon Hesap Fişi";
                    break;
                case DizaynTipi.AdisyonSiparisFisi:
                    dizaynTip = "Adisyon Sipariş Fişi";
                    break;
                case DizaynTipi.StokBarkodBasimi:
                    dizaynTip = "Stok Barkod Basımı";
                    break;
                case DizaynTipi.SatisIrsaliye:
                    dizaynTip = "Satış İrsaliyesi";
                    break;
                case DizaynTipi.AlisIrsaliye:
                    dizaynTip = "Alış İrsaliyesi";
                    break;
                case DizaynTipi.BiletSozlesme:
                    dizaynTip = "Bilet Sözleşme";
                    break;
                case DizaynTipi.MusteriSiparisi:
                    dizaynTip = "Müşteri Siparişi";
                    break;
                case DizaynTipi.SaticiSiparisi:
                    dizaynTip = "Satıcı Siparişi";
                    break;
                case DizaynTipi.AdisyonTahsilatFisi:
                    dizaynTip = "Adisyon Tahsilat Fişi";
                    break;
                case DizaynTipi.EFatura:
                    dizaynTip = "E-Fatura";
                    break;
                case DizaynTipi.EArsiv:
                    dizaynTip = "E-Arşiv Fatura";
                    break;
                case DizaynTipi.EArsivInternet:
                    dizaynTip = "E-Arşiv İnternet";
                    break;
                case DizaynTipi.AcikHesapSozlesme:
                    dizaynTip = "Açık Hesap Sözleşme";
                    break;
                case DizaynTipi.ServisBelgesi:
                    dizaynTip = "Servis Belgesi";
                    break;
                case DizaynTipi.KasaFisi:
                    dizaynTip = "Kasa Fişi";
                    break;
                case DizaynTipi.HizliTahsilatMakbuz:
                    dizaynTip = "Hızlı Tahsilat Fişi";
                    break;
                case DizaynTipi.HizliTediyeMakbuz:
                    dizaynTip = "Hızlı Tediye Fişi";
                    break;
                case DizaynTipi.CekAlindiBodro:
                    dizaynTip = "Çek Alındı Bodro";
                    break;
                case DizaynTipi.CekVerildiBodro:
                    dizaynTip = "Çek Verildi Bodro";
                    break;
                case DizaynTipi.SenetAlindiBodro:
                    dizaynTip = "Senet Alındı Bodro";
                    break;
                case DizaynTipi.SenetVerildiBodro:
                    dizaynTip = "Senet Verildi Bodro";
                    break;
                case DizaynTipi.EIrsaliye:
                    dizaynTip = "E-İrsaliye";
                    break;
                case DizaynTipi.PersonelIzinBelgesi:
                    dizaynTip = "Personel İzin Belgesi";
                    break;
                case DizaynTipi.PersonelZimmetBelgesi:
                    dizaynTip = "Personel Zimmet Belgesi";
                    break;
                case DizaynTipi.KargoEtiketi:
                    dizaynTip = "Kargo Etiketi";
                    break;
            }

            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@DizaynTipi"] = dizaynTip;
            // The name is passed as a parameter, so the match is done by the database's comparison
            // rules rather than in C#.
            parameters["@DizaynAdi"] = dizaynAdi;
            parameters["@SirketKodu"] = security.SirketKodu;
            parameters["@SubeKodu"] = security.SubeKodu;
            string query = "SELECT * FROM Dizayn WITH(NOLOCK) WHERE DizaynTipi = @DizaynTipi AND DizaynAdi = @DizaynAdi AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
            DataTable dizayns = await db.GetDataTable(query, parameters);
            // Only the first row is used; if names repeat within a type, company and branch, which
            // one is returned is not fixed.
            if (dizayns.Rows.Count > 0)
            {
                DataRow dr = dizayns.Rows[0];
                dizayn.Id = Convert.ToInt32(dr["Id"]);
                dizayn.DizaynAdi = Convert.ToString(dr["DizaynAdi"]);
                dizayn.DizaynTipi = Convert.ToString(dr["DizaynTipi"]);
                dizayn.Aciklama = Convert.ToString(dr["Aciklama"]);
                dizayn.Dizayn = Convert.ToString(dr["Dizayn"]);
                dizayn.DizaynYolu = Convert.ToString(dr["DizaynYolu"]);
                dizayn.YaziciAdi = Convert.ToString(dr["YaziciAdi"]);
                dizayn.BaskiOnizleme = Convert.ToBoolean(dr["BaskiOnizleme"]);
                dizayn.EntegratorDizayn = Convert.ToBoolean(dr["EntegratorDizayn"]);
                dizayn.KopyaSayisi = Int16.Parse(Convert.ToString(dr["KopyaSayisi"]));
            }
        }
        catch (Exception)
        {
        }
        return dizayn;
    }
}

/// <summary>
/// Holds one row of the Dizayn table as read by both DizaynOku overloads, with column names kept as
/// property names.
/// </summary>
public class DizaynDTO
{
    public int Id { get; set; }
    public string DizaynAdi { get; set; }
    public string DizaynTipi { get; set; }
    public string Aciklama { get; set; }
    public string Dizayn { get; set; }
    public string DizaynYolu { get; set; }
    public string YaziciAdi { get; set; }
    /// <summary>
    /// Filled with Convert.ToBoolean, so the column must hold a bit or boolean-convertible value
    /// for the row to load.
    /// </summary>
    public bool BaskiOnizleme { get; set; }
    public bool EntegratorDizayn { get; set; }
    /// <summary>
    /// Int16 limits the stored copy count to values that Int16.Parse accepts.
    /// </summary>
    public Int16 KopyaSayisi { get; set; }
}
