/*
 * Fetches one invoice of FaturaTip 2 from SQL Server as a single flat DataTable whose columns are
 * bound by name. One SELECT joins the invoice header (Fatura), its extra texts (FaturaEk), the
 * account card (CariKarti), the stock movements that form its lines (StokHareket), their stock
 * cards, serial numbers and salesperson. Each column is prefixed with its group, such as FatUst_,
 * Cari_, Kalem_, Stok_ or StokSeri_. Line quantities and prices are converted into the unit chosen
 * on each movement inside the SQL itself. When the account code is the fifteen-zero literal and an
 * account card object is passed in, a second query text replaces the first and takes the main
 * account identity columns from that object instead of the CariKarti table. Both texts run through
 * the same parameter table and the same MsSQLDatabase call.
 */
using Britevan.Center.RestApi.Context;
using Britevan.Center.RestApi.Models;
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Print;
using Britevan.Center.RestApi.Resources;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Caching;
using System.Threading.Tasks;

public partial class DizaynHelper
{
    /// <summary>
    /// Returns the rows of the invoice whose FaturaNo is fisNo and CariKodu is cariKod, limited to
    /// the caller's SirketKodu and SubeKodu. There is one row per StokHareket line because that
    /// join is INNER. An invoice with no movement having BelgeTipi 'F' and Tip 'J', or whose
    /// movements all lack a StokKarti row, gives an empty table. The LEFT JOIN to StokSeri repeats
    /// a line once per serial number, and duplicate FaturaEk or CariKarti rows would multiply rows
    /// too. A sum over Kalem_ columns counts a line once per such row. cariKartiDto is read only in
    /// the fifteen-zero branch below.
    /// </summary>
    public async Task<DataTable> AlisFaturaSource(SecurityModel security, string fisNo, string cariKod, CariModel cariKartiDto = null)
    {
        // A new MsSQLDatabase is built on each call and used only for the single GetDataTable call
        // at the end; the method keeps no reference to it afterwards.
        MsSQLDatabase db = new MsSQLDatabase();
        // Values are keyed by the exact placeholder names, @ included. The default query uses the
        // five keys set just below. The alternative text also needs the seventeen Cari keys added
        // in the branch, so the key set and the query text must change together. Hashtable
        // assignment by key overwrites, so setting the same name twice keeps only the last value.
        System.Collections.Hashtable parameters = new System.Collections.Hashtable();
        // FaturaTip is fixed at 2, so only header rows of that type qualify. The join also matches
        // StokHareket.FaturaTip against Fatura.FaturaTip, so the movement lines are held to the
        // same value without a separate parameter.
        parameters["@FaturaTip"] = 2;
        // fisNo is compared with Fatura.FaturaNo in the WHERE clause and reaches StokHareket.FisNo
        // only through the join. Both tables must store the number in identical form for lines to
        // appear.
        parameters["@FaturaNo"] = fisNo;
        // cariKod filters the header and, through the join, StokHareket.CariKod. The same value
        // also decides the branch below, which compares it with the fifteen-zero literal by exact
        // ordinal string equality.
        parameters["@CariKodu"] = cariKod;
        // security is dereferenced here, so a null security throws NullReferenceException before
        // any SQL is sent.
        parameters["@SirketKodu"] = security.SirketKodu;
        // SirketKodu and SubeKodu restrict only Fatura rows. The joined CariKarti, StokKarti and
        // Plasiyer rows and the CariBakiye subquery are matched by code alone, with no company or
        // branch condition.
        parameters["@SubeKodu"] = security.SubeKodu;
        // Each line is shown in the unit stored in StokHareket.OlcuBirim. A value of 1 selects
        // OlcuBirim2 with Pay1/Payda1, 2 selects OlcuBirim3 with Pay2/Payda2, and any other value
        // keeps OlcuBirim1 and the stored figures. Quantity is multiplied by Pay/Payda and prices
        // are divided by the same ratio, so line totals match, up to rounding, the stored price
        // times the stored quantity. For example, OlcuBirim 1, Miktar 3, Pay1 12, Payda1 1 and
        // NetFiyat 120 give Kalem_Miktar 36, Kalem_NetFiyat 120 / 12 = 10 and Kalem_NetTutar 10 *
        // 36 = 360, which equals 120 * 3. Kalem_Tutar repeats this with BrutFiyat.
        string query = @"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
                                    Fatura.CariKodu AS FatUst_CariKodu,
                                    Fatura.Tarih AS FatUst_Tarih,
                                    Fatura.BrutTutar AS FatUst_BrutTutar,
                                    Fatura.SatirIskontoTutar AS FatUst_SatirIskontoTutar,
                                    Fatura.MalFazlasiIskontoTutar AS FatUst_MalFazlasiIskontoTutar,
                                    Fatura.GenelIskonto1Tutar AS FatUst_GenelIskonto1Tutar,
                                    Fatura.GenelIskonto2Tutar AS FatUst_GenelIskonto2Tutar,
                                    Fatura.GenelIskonto3Tutar AS FatUst_GenelIskonto3Tutar,
                                    Fatura.GenelIskonto1Oran AS FatUst_GenelIskonto1Oran,
                                    Fatura.GenelIskonto2Oran AS FatUst_GenelIskonto2Oran,
                                    Fatura.GenelIskonto3Oran AS FatUst_GenelIskonto3Oran,
                                    Fatura.Kdv AS FatUst_ToplamKdv,
                                    Fatura.Aciklama AS FatUst_Aciklama,
                                    Fatura.OdemeGunu AS FatUst_OdemeGunu,
                                    Fatura.OdemeTarihi AS FatUst_OdemeTarihi,
                                    Fatura.FaturaKalemAdedi AS FatUst_FaturaKalemAdedi,
                                    Fatura.TeslimTarihi AS FatUst_TeslimTarihi,
                                    Fatura.GenelToplam AS FatUst_GenelToplam,
                                    Fatura.PlasiyerKodu AS FatUst_PlasiyerKodu,
                                    Fatura.DovizTip AS FatUst_DovizTip,
                                    Fatura.DovizTutar AS FatUst_DovizTutar,
                                    Fatura.KasaKodu AS FatUst_KasaKodu,
                                    Fatura.ProjeKodu AS FatUst_ProjeKodu,
                                    Fatura.FiyatTarihi AS FatUst_FiyatTarihi,
                                    Fatura.GibFaturaNo AS FatUst_GibFaturaNo,
                                    FaturaEk.EkAciklama1 AS FatUst_EkAciklama1,
                                    FaturaEk.EkAciklama2 AS FatUst_EkAciklama2,
                                    FaturaEk.EkAciklama3 AS FatUst_EkAciklama3,
                                    FaturaEk.EkAciklama4 AS FatUst_EkAciklama4,
                                    FaturaEk.EkAciklama5 AS FatUst_EkAciklama5,
                                    FaturaEk.EkAciklama6 AS FatUst_EkAciklama6,
                                    FaturaEk.EkAciklama7 AS FatUst_EkAciklama7,
                                    FaturaEk.EkAciklama8 AS FatUst_EkAciklama8,
                                    FaturaEk.EkAciklama9 AS FatUst_EkAciklama9,
                                    FaturaEk.EkAciklama10 AS FatUst_EkAciklama10,
                                    CariKarti.CariIsim AS Cari_CariIsim,
                                    CariKarti.CariTelefon AS Cari_CariTelefon,
                                    CariKarti.CariIl AS Cari_CariIl,
                                    CariKarti.CariIlce AS Cari_CariIlce,
                                    CariKarti.UlkeKodu AS Cari_UlkeKodu,
                                    CariKarti.CariTipi AS Cari_CariTipi,
                                    CariKarti.GrupKodu AS Cari_GrupKodu,
                                    CariKarti.Kod1 AS Cari_Kod1,
                                    CariKarti.Kod2 AS Cari_Kod2,
                                    CariKarti.Kod3 AS Cari_Kod3,
                                    CariKarti.Kod4 AS Cari_Kod4,
                                    CariKarti.Kod5 AS Cari_Kod5,
                                    CariKarti.CariAdres AS Cari_CariAdres,
                                    CariKarti.VergiDairesi AS Cari_VergiDairesi,
                                    CariKarti.VergiNumarasi AS Cari_VergiNumarasi,
                                    CariKarti.TcKimlikNo AS Cari_TcKimlikNo,
                                    CariKarti.Faks AS Cari_Faks,
                                    CariKarti.IskontoOrani AS Cari_IskontoOrani,
                                    CariKarti.VadeGunu AS Cari_VadeGunu,
                                    CariKarti.Acik1 AS Cari_Acik1,
                                    CariKarti.Acik2 AS Cari_Acik2,
                                    CariKarti.Acik3 AS Cari_Acik3,
                                    CariKarti.Web AS Cari_Web,
                    case when StokHareket.OlcuBirim = 1 then StokKarti.OlcuBirim2
	     when StokHareket.OlcuBirim = 2 then StokKarti.OlcuBirim3
		 else StokKarti.OlcuBirim1 end as Kalem_OlcuBirimi,
	case when StokHareket.OlcuBirim = 1 then (StokHareket.Miktar * StokKarti.Pay1) / StokKarti.Payda1 
		 when StokHareket.OlcuBirim = 2 then (StokHareket.Miktar * StokKarti.Pay2) / StokKarti.Payda2
		 else  StokHareket.Miktar end AS Kalem_Miktar,

	StokHareket.Tarih AS Kalem_Tarih,

	case when StokHareket.OlcuBirim = 1 then  StokHareket.NetFiyat / (StokKarti.Pay1 / StokKarti.Payda1)
		 when StokHareket.OlcuBirim = 2 then  StokHareket.NetFiyat / (StokKarti.Pay2 / StokKarti.Payda2)
		 else  StokHareket.NetFiyat end AS Kalem_NetFiyat,

	case when StokHareket.OlcuBirim = 1 then StokHareket.BrutFiyat / (StokKarti.Pay1 / StokKarti.Payda1)
		 when StokHareket.OlcuBirim = 2 then StokHareket.BrutFiyat / (StokKarti.Pay2 / StokKarti.Payda2) 
		 else  StokHareket.BrutFiyat end AS Kalem_BrutFiyat,

	(case when StokHareket.OlcuBirim = 1 then StokHareket.NetFiyat / (StokKarti.Pay1 / StokKarti.Payda1)
		 when StokHareket.OlcuBirim = 2 then  StokHareket.NetFiyat / (StokKarti.Pay2 / StokKarti.Payda2)
		 else  StokHareket.NetFiyat end) * (case when StokHareket.OlcuBirim = 1 then (StokHareket.Miktar * StokKarti.Pay1) / StokKarti.Payda1 
		 when StokHareket.OlcuBirim = 2 then (StokHareket.Miktar * StokKarti.Pay2) / StokKarti.Payda2
		 else  StokHareket.Miktar end) AS Kalem_NetTutar,

	(case when StokHareket.OlcuBirim = 1 then StokHareket.BrutFiyat / (StokKarti.Pay1 / StokKarti.Payda1)
		 when StokHareket.OlcuBirim = 2 then  StokHareket.BrutFiyat / (StokKarti.Pay2 / StokKarti.Payda2)
		 else  StokHareket.BrutFiyat end) * (case when StokHareket.OlcuBirim = 1 then (StokHareket.Miktar * StokKarti.Pay1) / StokKarti.Payda1 
		 when StokHareket.OlcuBirim = 2 then (StokHareket.Miktar * StokKarti.Pay2) / StokKarti.Payda2
		 else  StokHareket.Miktar end) AS Kalem_Tutar,
                                    StokHareket.Kdv AS Kalem_Kdv,
                                    StokHareket.Id AS Kalem_Id,
                                    StokHareket.DepoKodu AS Kalem_DepoKodu,
                                    StokHareket.Aciklama AS Kalem_Aciklama,
                                    StokHareket.Iskonto1 AS Kalem_Iskonto1,
                                    StokHareket.Iskonto2 AS Kalem_Iskonto2,
                                    StokHareket.Iskonto3 AS Kalem_Iskonto3,
                                    StokHareket.Iskonto4 AS Kalem_Iskonto4,
                                    StokHareket.Iskonto5 AS Kalem_Iskonto5,
                                    StokHareket.Iskonto6 AS Kalem_Iskonto6,
                                    StokHareket.MalFazlasi AS Kalem_MalFazlasi,
                                    StokHareket.DovizTipi AS Kalem_DovizTipi,
                                    StokHareket.DovizFiyat AS Kalem_DovizFiyat,
                                    StokHareket.DovizKur AS Kalem_DovizKur,
                                    StokHareket.EkALan AS Kalem_EkALan,
                                    StokHareket.EkAlan2 AS Kalem_EkAlan2,
                                    StokHareket.StokKodu AS Kalem_StokKodu,
                                    StokKarti.StokAdi AS Stok_StokAdi,
                                    (case when StokHareket.EkALan IS NULL THEN StokKarti.StokAdi ELSE StokHareket.EkALan END) AS Stok_MalAdi,
                                    StokKarti.GrupKodu AS Stok_GrupKodu,
                                    StokKarti.Kod1 AS Stok_Kod1,
                                    StokKarti.Kod2 AS Stok_Kod2,
                                    StokKarti.Kod3 AS Stok_Kod3,
                                    StokKarti.Kod4 AS Stok_Kod4,
                                    StokKarti.Kod5 AS Stok_Kod5,
                                    StokKarti.OlcuBirim1 AS Stok_OlcuBirim1,
                                    StokKarti.OlcuBirim2 AS Stok_OlcuBirim2,
                                    StokKarti.Pay1 AS Stok_Pay1,
                                    StokKarti.Payda1 AS Stok_Payda1,
                                    StokKarti.OlcuBirim3 AS Stok_OlcuBirim3,
                                    StokKarti.Pay2 AS Stok_Pay2,
                                    StokKarti.Payda2 AS Stok_Payda2,
                                    StokKarti.AzemiStok AS Stok_AzemiStok,
                                    StokKarti.AsgariStok AS Stok_AsgariStok,
                                    StokKarti.SatisFiyat1 AS Stok_SatisFiyat1,
                                    StokKarti.SatisFiyat2 AS Stok_SatisFiyat2,
                                    StokKarti.SatisFiyat3 AS Stok_SatisFiyat3,
                                    StokKarti.SatisFiyat4 AS Stok_SatisFiyat4,
                                    StokKarti.SatisDovizTipi AS Stok_SatisDovizTipi,
                                    StokKarti.SatisDovizFiyat AS Stok_SatisDovizFiyat,
                                    StokKarti.AlisDovizTipi AS Stok_AlisDovizTipi,
                                    StokKarti.AlisDovizFiyat AS Stok_AlisDovizFiyat,
                                    StokKarti.SatisKdvOran AS Stok_SatisKdvOran,
                                    StokKarti.AlisKdvOran AS Stok_AlisKdvOran,
                                    StokKarti.DepoKodu AS Stok_DepoKodu,
                                    StokKarti.Barkod1 AS Stok_Barkod1,
                                    StokKarti.Barkod2 AS Stok_Barkod2,
                                    StokKarti.Barkod3 AS Stok_Barkod3,
                                    StokKarti.AlisFiyat1 AS Stok_AlisFiyat1,
                                    StokKarti.AlisFiyat2 AS Stok_AlisFiyat2,
                                    StokKarti.AlisFiyat3 AS Stok_AlisFiyat3,
                                    StokKarti.AlisFiyat4 AS Stok_AlisFiyat4,
                                    Plasiyer.PlasiyerAciklama AS PlasiyerAciklama,
                                    dbo.FuncRakamToYazi(Fatura.GenelToplam) AS YaziIleGenelToplam,
                                    StokSeri.SeriNo AS StokSeri_SeriNo,
                                    StokSeri.Aciklama1 AS StokSeri_Aciklama1,
                                    StokSeri.Aciklama2 AS StokSeri_Aciklama2,
                                    StokSeri.Aciklama3 AS StokSeri_Aciklama3,
                                    (SELECT SUM(Borc) - SUM(Alacak) FROM CariHareket WHERE CariKodu = Fatura.CariKodu) AS CariBakiye                                
                               FROM Fatura [Fatura] LEFT JOIN FaturaEk [FaturaEk] ON Fatura.Id = FaturaEk.FaturaId
                                    LEFT JOIN
                                    CariKarti [CariKarti] ON (CariKarti.CariKodu = Fatura.CariKodu) 
                                    INNER JOIN
                                    StokHareket [StokHareket] ON ( (StokHareket.FisNo = Fatura.FaturaNo) AND  (StokHareket.FaturaTip = Fatura.FaturaTip) AND
                                                                   (StokHareket.CariKod = Fatura.CariKodu)  AND StokHareket.BelgeTipi = 'F' AND StokHareket.Tip = 'J' ) 
                                    LEFT JOIN
                                    StokSeri [StokSeri] ON (StokSeri.StokHareketId = StokHareket.Id) 
                                    INNER JOIN
                                    StokKarti [StokKarti] ON (StokKarti.StokKodu = StokHareket.StokKodu) 
                                    LEFT JOIN
                                    Plasiyer [Plasiyer] ON (Plasiyer.PlasiyerKodu = Fatura.PlasiyerKodu) 
                              WHERE (Fatura.FaturaTip = @FaturaTip) AND 
                                    (Fatura.FaturaNo = @FaturaNo) AND 
                                    (Fatura.CariKodu = @CariKodu) AND
                                    (Fatura.SirketKodu = @SirketKodu) AND
                                    (Fatura.SubeKodu = @SubeKodu)";
        // The alternative text is chosen only when cariKod is exactly the fifteen-zero literal and
        // cariKartiDto is not null. With the literal but no object, the default text runs. In that
        // case the Cari_ columns come from whatever CariKarti row has that code, or are NULL
        // through the LEFT JOIN when none exists. Any other cariKod ignores cariKartiDto entirely.
        if (cariKod == "000000000000000" && cariKartiDto != null)
        {
            // The cast to object selects the Convert.ToString(object) overload, which returns an
            // empty string for null. A missing property therefore still gives its placeholder a
            // non-null value, and the column reads as empty text rather than NULL.
            parameters["@CariIsim"] = Convert.ToString((object)cariKartiDto.CariIsim);
            parameters["@CariTelefon"] = Convert.ToString((object)cariKartiDto.CariTelefon);
            parameters["@CariIl"] = Convert.ToString((object)cariKartiDto.CariIl);
            parameters["@CariIlce"] = Convert.ToString((object)cariKartiDto.CariIlce);
            parameters["@UlkeKodu"] = Convert.ToString((object)cariKartiDto.UlkeKodu);
            // Every value handed over for Cari_CariIsim through Cari_Faks is a string, whatever
            // type the matching CariKarti columns have in the default query.
            parameters["@CariTipi"] = Convert.ToString((object)cariKartiDto.CariTipi);
            parameters["@GrupKodu"] = Convert.ToString((object)cariKartiDto.GrupKodu);
            parameters["@Kod1"] = Convert.ToString((object)cariKartiDto.Kod1);
            parameters["@Kod2"] = Convert.ToString((object)cariKartiDto.Kod2);
            parameters["@Kod3"] = Convert.ToString((object)cariKartiDto.Kod3);
            parameters["@Kod4"] = Convert.ToString((object)cariKartiDto.Kod4);
            parameters["@Kod5"] = Convert.ToString((object)cariKartiDto.Kod5);
            parameters["@CariAdres"] = Convert.ToString((object)cariKartiDto.CariAdres);
            // The order of these assignments does not matter, since lookup is by key; only the
            // names must match the placeholders in the text below.
            parameters["@VergiDairesi"] = Convert.ToString((object)cariKartiDto.VergiDairesi);
            parameters["@VergiNumarasi"] = Convert.ToString((object)cariKartiDto.VergiNumarasi);
            parameters["@TcKimlikNo"] = Convert.ToString((object)cariKartiDto.TcKimlikNo);
            // Faks is the last of the seventeen overrides. Cari_IskontoOrani, Cari_VadeGunu,
            // Cari_Acik1 to Cari_Acik3 and Cari_Web are not among them and still come from the
            // CariKarti join. For the fifteen-zero code they reflect that table's row, or are NULL
            // if it has none.
            parameters["@Faks"] = Convert.ToString((object)cariKartiDto.Faks);
            // This is the same SELECT as the default text, with the same columns in the same
            // order. The only difference is that Cari_CariIsim through Cari_Faks read the
            // placeholders above; joins, filters, unit conversions and CariBakiye are unchanged.
            // Because the whole string is replaced rather than patched, any change to the default
            // query, such as a new column or join, has to be copied here by hand. Otherwise the
            // result shape will differ depending on cariKod.
            query = @"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
                                    Fatura.CariKodu AS FatUst_CariKodu,
                                    Fatura.Tarih AS FatUst_Tarih,
                                    Fatura.BrutTutar AS FatUst_BrutTutar,
                                    Fatura.SatirIskontoTutar AS FatUst_SatirIskontoTutar,
                                    Fatura.MalFazlasiIskontoTutar AS FatUst_MalFazlasiIskontoTutar,
                                    Fatura.GenelIskonto1Tutar AS FatUst_GenelIskonto1Tutar,
                                    Fatura.GenelIskonto2Tutar AS FatUst_GenelIskonto2Tutar,
                                    Fatura.GenelIskonto3Tutar AS FatUst_GenelIskonto3Tutar,
                                    Fatura.GenelIskonto1Oran AS FatUst_GenelIskonto1Oran,
                                    Fatura.GenelIskonto2Oran AS FatUst_GenelIskonto2Oran,
                                    Fatura.GenelIskonto3Oran AS FatUst_GenelIskonto3Oran,
                                    Fatura.Kdv AS FatUst_ToplamKdv,
                                    Fatura.Aciklama AS FatUst_Aciklama,
                                    Fatura.OdemeGunu AS FatUst_OdemeGunu,
                                    Fatura.OdemeTarihi AS FatUst_OdemeTarihi,
                                    Fatura.FaturaKalemAdedi AS FatUst_FaturaKalemAdedi,
                                    Fatura.TeslimTarihi AS FatUst_TeslimTarihi,
                                    Fatura.GenelToplam AS FatUst_GenelToplam,
                                    Fatura.PlasiyerKodu AS FatUst_PlasiyerKodu,
                                    Fatura.DovizTip AS FatUst_DovizTip,
                                    Fatura.DovizTutar AS FatUst_DovizTutar,
                                    Fatura.KasaKodu AS FatUst_KasaKodu,
                                    Fatura.ProjeKodu AS FatUst_ProjeKodu,
                                    Fatura.FiyatTarihi AS FatUst_FiyatTarihi,
                                    Fatura.GibFaturaNo AS FatUst_GibFaturaNo,
                                    FaturaEk.EkAciklama1 AS FatUst_EkAciklama1,
                                    FaturaEk.EkAciklama2 AS FatUst_EkAciklama2,
                                    FaturaEk.EkAciklama3 AS FatUst_EkAciklama3,
                                    FaturaEk.EkAciklama4 AS FatUst_EkAciklama4,
                                    FaturaEk.EkAciklama5 AS FatUst_EkAciklama5,
                                    FaturaEk.EkAciklama6 AS FatUst_EkAciklama6,
                                    FaturaEk.EkAciklama7 AS FatUst_EkAciklama7,
                                    FaturaEk.EkAciklama8 AS FatUst_EkAciklama8,
                                    FaturaEk.EkAciklama9 AS FatUst_EkAciklama9,
                                    FaturaEk.EkAciklama10 AS FatUst_EkAciklama10,
                                    @CariIsim AS Cari_CariIsim,
                                    @CariTelefon AS Cari_CariTelefon,
                                    @CariIl AS Cari_CariIl,
                                    @CariIlce AS Cari_CariIlce,
                                    @UlkeKodu AS Cari_UlkeKodu,
                                    @CariTipi AS Cari_CariTipi,
                                    @GrupKodu AS Cari_GrupKodu,
                                    @Kod1 AS Cari_Kod1,
                                    @Kod2 AS Cari_Kod2,
                                    @Kod3 AS Cari_Kod3,
                                    @Kod4 AS Cari_Kod4,
                                    @Kod5 AS Cari_Kod5,
                                    @CariAdres AS Cari_CariAdres,
                                    @VergiDairesi AS Cari_VergiDairesi,
                                    @VergiNumarasi AS Cari_VergiNumarasi,
                                    @TcKimlikNo AS Cari_TcKimlikNo,
                                    @Faks AS Cari_Faks,
                                    CariKarti.IskontoOrani AS Cari_IskontoOrani,
                                    CariKarti.VadeGunu AS Cari_VadeGunu,
                                    CariKarti.Acik1 AS Cari_Acik1,
                                    CariKarti.Acik2 AS Cari_Acik2,
                                    CariKarti.Acik3 AS Cari_Acik3,
                                    CariKarti.Web AS Cari_Web,
                         case when StokHareket.OlcuBirim = 1 then StokKarti.OlcuBirim2
	     when StokHareket.OlcuBirim = 2 then StokKarti.OlcuBirim3
		 else StokKarti.OlcuBirim1 end as Kalem_OlcuBirimi,
	case when StokHareket.OlcuBirim = 1 then (StokHareket.Miktar * StokKarti.Pay1) / StokKarti.Payda1 
		 when StokHareket.OlcuBirim = 2 then (StokHareket.Miktar * StokKarti.Pay2) / StokKarti.Payda2
		 else  StokHareket.Miktar end AS Kalem_Miktar,

	StokHareket.Tarih AS Kalem_Tarih,

	case when StokHareket.OlcuBirim = 1 then  StokHareket.NetFiyat / (StokKarti.Pay1 / StokKarti.Payda1)
		 when StokHareket.OlcuBirim = 2 then  StokHareket.NetFiyat / (StokKarti.Pay2 / StokKarti.Payda2)
		 else  StokHareket.NetFiyat end AS Kalem_NetFiyat,

	case when StokHareket.OlcuBirim = 1 then StokHareket.BrutFiyat / (StokKarti.Pay1 / StokKarti.Payda1)
		 when StokHareket.OlcuBirim = 2 then StokHareket.BrutFiyat / (StokKarti.Pay2 / StokKarti.Payda2) 
		 else  StokHareket.BrutFiyat end AS Kalem_BrutFiyat,

	(case when StokHareket.OlcuBirim = 1 then StokHareket.NetFiyat / (StokKarti.Pay1 / StokKarti.Payda1)
		 when StokHareket.OlcuBirim = 2 then  StokHareket.NetFiyat / (StokKarti.Pay2 / StokKarti.Payda2)
		 else  StokHareket.NetFiyat end) * (case when StokHareket.OlcuBirim = 1 then (StokHareket.Miktar * StokKarti.Pay1) / StokKarti.Payda1 
		 when StokHareket.OlcuBirim = 2 then (StokHareket.Miktar * StokKarti.Pay2) / StokKarti.Payda2
		 else  StokHareket.Miktar end) AS Kalem_NetTutar,

	(case when StokHareket.OlcuBirim = 1 then StokHareket.BrutFiyat / (StokKarti.Pay1 / StokKarti.Payda1)
		 when StokHareket.OlcuBirim = 2 then  StokHareket.BrutFiyat / (StokKarti.Pay2 / StokKarti.Payda2)
		 else  StokHareket.BrutFiyat end) * (case when StokHareket.OlcuBirim = 1 then (StokHareket.Miktar * StokKarti.Pay1) / StokKarti.Payda1 
		 when StokHareket.OlcuBirim = 2 then (StokHareket.Miktar * StokKarti.Pay2) / StokKarti.Payda2
		 else  StokHareket.Miktar end) AS Kalem_Tutar,
                                    StokHareket.Kdv AS Kalem_Kdv,
                                    StokHareket.Id AS Kalem_Id,
                                    StokHareket.DepoKodu AS Kalem_DepoKodu,
                                    StokHareket.Aciklama AS Kalem_Aciklama,
                                    StokHareket.Iskonto1 AS Kalem_Iskonto1,
                                    StokHareket.Iskonto2 AS Kalem_Iskonto2,
                                    StokHareket.Iskonto3 AS Kalem_Iskonto3,
                                    StokHareket.Iskonto4 AS Kalem_Iskonto4,
                                    StokHareket.Iskonto5 AS Kalem_Iskonto5,
                                    StokHareket.Iskonto6 AS Kalem_Iskonto6,
                                    StokHareket.MalFazlasi AS Kalem_MalFazlasi,
                                    StokHareket.DovizTipi AS Kalem_DovizTipi,
                                    StokHareket.DovizFiyat AS Kalem_DovizFiyat,
                                    StokHareket.DovizKur AS Kalem_DovizKur,
                                    StokHareket.EkALan AS Kalem_EkALan,
                                    StokHareket.EkAlan2 AS Kalem_EkAlan2,
                                    StokHareket.StokKodu AS Kalem_StokKodu,
                                    StokKarti.StokAdi AS Stok_StokAdi,
                                    (case when StokHareket.EkALan IS NULL THEN StokKarti.StokAdi ELSE StokHareket.EkALan END) AS Stok_MalAdi,
                                    StokKarti.GrupKodu AS Stok_GrupKodu,
                                    StokKarti.Kod1 AS Stok_Kod1,
                                    StokKarti.Kod2 AS Stok_Kod2,
                                    StokKarti.Kod3 AS Stok_Kod3,
                                    StokKarti.Kod4 AS Stok_Kod4,
                                    StokKarti.Kod5 AS Stok_Kod5,
                                    StokKarti.OlcuBirim1 AS Stok_OlcuBirim1,
                                    StokKarti.OlcuBirim2 AS Stok_OlcuBirim2,
                                    StokKarti.Pay1 AS Stok_Pay1,
                                    StokKarti.Payda1 AS Stok_Payda1,
                                    StokKarti.OlcuBirim3 AS Stok_OlcuBirim3,
                                    StokKarti.Pay2 AS Stok_Pay2,
                                    StokKarti.Payda2 AS Stok_Payda2,
                                    StokKarti.AzemiStok AS Stok_AzemiStok,
                                    StokKarti.AsgariStok AS Stok_AsgariStok,
                                    StokKarti.SatisFiyat1 AS Stok_SatisFiyat1,
                                    StokKarti.SatisFiyat2 AS Stok_SatisFiyat2,
                                    StokKarti.SatisFiyat3 AS Stok_SatisFiyat3,
                                    StokKarti.SatisFiyat4 AS Stok_SatisFiyat4,
                                    StokKarti.SatisDovizTipi AS Stok_SatisDovizTipi,
                                    StokKarti.SatisDovizFiyat AS Stok_SatisDovizFiyat,
                                    StokKarti.AlisDovizTipi AS Stok_AlisDovizTipi,
                                    StokKarti.AlisDovizFiyat AS Stok_AlisDovizFiyat,
                                    StokKarti.SatisKdvOran AS Stok_SatisKdvOran,
                                    StokKarti.AlisKdvOran AS Stok_AlisKdvOran,
                                    StokKarti.DepoKodu AS Stok_DepoKodu,
                                    StokKarti.Barkod1 AS Stok_Barkod1,
                                    StokKarti.Barkod2 AS Stok_Barkod2,
                                    StokKarti.Barkod3 AS Stok_Barkod3,
                                    StokKarti.AlisFiyat1 AS Stok_AlisFiyat1,
                                    StokKarti.AlisFiyat2 AS Stok_AlisFiyat2,
                                    StokKarti.AlisFiyat3 AS Stok_AlisFiyat3,
                                    StokKarti.AlisFiyat4 AS Stok_AlisFiyat4,
                                    Plasiyer.PlasiyerAciklama AS PlasiyerAciklama,
                                    dbo.FuncRakamToYazi(Fatura.GenelToplam) AS YaziIleGenelToplam,
                                    StokSeri.SeriNo AS StokSeri_SeriNo,
                                    StokSeri.Aciklama1 AS StokSeri_Aciklama1,
                                    StokSeri.Aciklama2 AS StokSeri_Aciklama2,
                                    StokSeri.Aciklama3 AS StokSeri_Aciklama3,
                                   (SELECT SUM(Borc) - SUM(Alacak) FROM CariHareket WHERE CariKodu = Fatura.CariKodu) AS CariBakiye
                               FROM Fatura [Fatura] LEFT JOIN FaturaEk [FaturaEk] ON Fatura.Id = FaturaEk.FaturaId
                                    LEFT JOIN
                                    CariKarti [CariKarti] ON (CariKarti.CariKodu = Fatura.CariKodu) 
                                    INNER JOIN
                                    StokHareket [StokHareket] ON ( (StokHareket.FisNo = Fatura.FaturaNo) AND  (StokHareket.FaturaTip = Fatura.FaturaTip) AND
                                                                   (StokHareket.CariKod = Fatura.CariKodu) AND StokHareket.BelgeTipi = 'F' AND StokHareket.Tip = 'J' ) 
                                    LEFT JOIN
                                    StokSeri [StokSeri] ON (StokSeri.StokHareketId = StokHareket.Id) 
                                    INNER JOIN
                                    StokKarti [StokKarti] ON (StokKarti.StokKodu = StokHareket.StokKodu) 
                                    LEFT JOIN
                                    Plasiyer [Plasiyer] ON (Plasiyer.PlasiyerKodu = Fatura.PlasiyerKodu) 
                              WHERE (Fatura.FaturaTip = @FaturaTip) AND 
                                    (Fatura.FaturaNo = @FaturaNo) AND 
                                    (Fatura.CariKodu = @CariKodu) AND
                                    (Fatura.SirketKodu = @SirketKodu) AND
                                    (Fatura.SubeKodu = @SubeKodu)";
        }
        // Both texts execute through this one call, with whichever parameter set the branch
        // produced. CariBakiye is a correlated subquery computing SUM(Borc) - SUM(Alacak) over the
        // CariHareket rows filtered by the invoice's CariKodu alone. It is therefore the same on
        // every row of the result, and it is NULL when the account has no movements, since SUM
        // over no rows is NULL. For the fifteen-zero code it aggregates every movement stored
        // under that code.
        var fatura = await db.GetDataTable(query, parameters);
        // The table is returned as loaded, without renaming or reshaping. FatUst_, Cari_,
        // PlasiyerAciklama, YaziIleGenelToplam and CariBakiye values repeat on every row, so they
        // can be read from any row. An empty table means no qualifying invoice with matching lines
        // was found. Stok_MalAdi takes StokHareket.EkALan unless it is NULL and falls back to
        // StokKarti.StokAdi, so an empty but non-null EkALan still wins. YaziIleGenelToplam is the
        // scalar function dbo.FuncRakamToYazi applied to Fatura.GenelToplam.
        return fatura;
    }
}
