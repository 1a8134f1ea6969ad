/*
 * Flattens one invoice of type 1 into a table with one row for each stock line, so a consumer can
 * bind the invoice header, customer, line, stock, serial-number and sales-rep fields by column
 * name. A single SQL query joins these tables and prefixes every column alias by group, such as
 * FatUst_, Cari_, Kalem_ and Stok_. The caller's five KDV rates and amounts are written into the
 * select list as constants, so every row carries them. When the customer code equals a fixed
 * literal and a CariModel is supplied, a second query takes the customer identity columns from
 * that model through parameters. One awaited GetDataTable call does all the database work.
 */
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using System.Data;
using System.Threading.Tasks;

/// <summary>
/// Has no fields, so instances are interchangeable and keep no state between calls.
/// </summary>
public class DizaynHelper
{
    /// <summary>
    /// Returns the rows for the type-1 invoice identified by fisNo, cariKod and the caller's
    /// company and branch. Both security and kdvOranDto are dereferenced before any database call,
    /// so a null for either throws NullReferenceException from this method. cariKartiDto is
    /// optional and is read only when cariKod matches the fixed literal tested below. fisNo and
    /// cariKod are used only as filter parameters.
    /// </summary>
    public async Task<DataTable> SatisFaturaSource(SecurityModel security, string fisNo, string cariKod, KdvOranlariModel kdvOranDto, CariModel cariKartiDto = null)
    {
        // A new MsSQLDatabase is created on every call and used once, for the awaited query at the
        // end.
        MsSQLDatabase db = new MsSQLDatabase();

        // The filter values, and in the override branch the customer fields, are sent as
        // parameters. The KDV rates and amounts from kdvOranDto are instead concatenated into the
        // SQL text as numeric literals. Each value's ToString() has its commas replaced by dots
        // because a culture that formats 18.5 as 18,5 would otherwise give SQL a comma, which it
        // reads as a column separator. After the replacement the text 18.5 becomes a constant
        // column on every row.
        System.Collections.Hashtable parameters = new System.Collections.Hashtable();

        // This is fixed at 1, so only invoices with FaturaTip 1 are returned. The StokHareket join
        // matches StokHareket.FaturaTip to the invoice's FaturaTip, so only lines stored with that
        // same type are picked up.
        parameters["@FaturaTip"] = 1;
        // fisNo is compared with Fatura.FaturaNo. Stock lines are then tied to the invoice by
        // StokHareket.FisNo matching that same number, so lines filed under another number are
        // left out even if they belong to the same customer.
        parameters["@FaturaNo"] = fisNo;
        // cariKod filters Fatura.CariKodu and is also matched by StokHareket.CariKod in the line
        // join. The CariKarti left join and the CariBakiye subquery use the invoice's CariKodu,
        // which equals this value.
        parameters["@CariKodu"] = cariKod;
        // SirketKodu and SubeKodu limit the match to the caller's company and branch, so the same
        // invoice number and customer code in another company or branch returns nothing. These two
        // filters apply to Fatura only; the joined tables are matched by codes and ids.
        parameters["@SirketKodu"] = security.SirketKodu;
        parameters["@SubeKodu"] = security.SubeKodu;

        // The query returns one row per stock line. StokHareket and StokKarti are inner-joined, so
        // a line without the matching FisNo, FaturaTip and CariKod, with a BelgeTipi other than
        // 'F' or a Tip other than 'J', or with a stock code missing from StokKarti, yields no row.
        // An invoice with no qualifying lines yields an empty table. FaturaEk, CariKarti, StokSeri
        // and Plasiyer are left-joined, so their columns are NULL when absent. A line with several
        // StokSeri rows repeats once per serial. Header columns repeat on every row. NOLOCK reads
        // can see uncommitted rows.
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
                                    Fatura.TevkifatTutar AS FatUst_TevkifatTutar,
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
                                    case when CariKarti.SatisFiyatAlani = 1 then StokKarti.SatisFiyat2
                                         when CariKarti.SatisFiyatAlani = 2 then StokKarti.SatisFiyat3
                                         when CariKarti.SatisFiyatAlani = 3 then StokKarti.SatisFiyat4
                                         else StokKarti.SatisFiyat1 end AS Cari_Fiyat,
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
                                    dbo.FuncSeriDizayn(Fatura.FaturaNo, Fatura.FaturaTip) AS GenelSeri,
                                    StokSeri.SeriNo AS StokSeri_SeriNo,
                                    StokSeri.Aciklama1 AS StokSeri_Aciklama1,
                                    StokSeri.Aciklama2 AS StokSeri_Aciklama2,
                                    StokSeri.Aciklama3 AS StokSeri_Aciklama3,
                                    (SELECT SUM(Borc) - SUM(Alacak) FROM CariHareket WITH(NOLOCK)  WHERE CariKodu = Fatura.CariKodu) AS CariBakiye,
                                    " + kdvOranDto.Kdv1Oran.ToString().Replace(",", ".") + @" AS FatUst_Kdv1Oran,
                                    " + kdvOranDto.Kdv2Oran.ToString().Replace(",", ".") + @" AS FatUst_Kdv2Oran,
                                    " + kdvOranDto.Kdv3Oran.ToString().Replace(",", ".") + @" AS FatUst_Kdv3Oran,
                                    " + kdvOranDto.Kdv4Oran.ToString().Replace(",", ".") + @" AS FatUst_Kdv4Oran,
                                    " + kdvOranDto.Kdv5Oran.ToString().Replace(",", ".") + @" AS FatUst_Kdv5Oran,
                                    " + kdvOranDto.Kdv1Tutar.ToString().Replace(",", ".") + @" AS FatUst_Kdv1Tutar,
                                    " + kdvOranDto.Kdv2Tutar.ToString().Replace(",", ".") + @" AS FatUst_Kdv2Tutar,
                                    " + kdvOranDto.Kdv3Tutar.ToString().Replace(",", ".") + @" AS FatUst_Kdv3Tutar,
                                    " + kdvOranDto.Kdv4Tutar.ToString().Replace(",", ".") + @" AS FatUst_Kdv4Tutar,
                                    " + kdvOranDto.Kdv5Tutar.ToString().Replace(",", ".") + @" AS FatUst_Kdv5Tutar,
                                    substring((Select ' | '+T1.Aciklama + ':' + CAST((convert(decimal(18,2), T1.Tutar)) as nvarchar(50))  AS [text()] From dbo.Tahsilat T1 Where T1.FaturaId = Fatura.Id For XML PATH ('')), 2, 1000) [OdemeTipi]
                               FROM Fatura [Fatura] WITH(NOLOCK) LEFT JOIN FaturaEk [FaturaEk] WITH(NOLOCK) ON Fatura.Id = FaturaEk.FaturaId
                                    LEFT JOIN
                                    CariKarti [CariKarti] WITH(NOLOCK) ON (CariKarti.CariKodu = Fatura.CariKodu) 
                                    INNER JOIN
                                    StokHareket [StokHareket] WITH(NOLOCK) ON ( (StokHareket.FisNo = Fatura.FaturaNo) AND (StokHareket.FaturaTip = Fatura.FaturaTip) AND
                                                                   (StokHareket.CariKod = Fatura.CariKodu)  AND StokHareket.BelgeTipi = 'F' AND StokHareket.Tip = 'J' ) 
                                    LEFT JOIN
                                    StokSeri [StokSeri] WITH(NOLOCK) ON (StokSeri.StokHareketId = StokHareket.Id) 
                                    INNER JOIN
                                    StokKarti [StokKarti] WITH(NOLOCK) ON (StokKarti.StokKodu = StokHareket.StokKodu) 
                                    LEFT JOIN
                                    Plasiyer [Plasiyer] WITH(NOLOCK) ON (Plasiyer.PlasiyerKodu = Fatura.PlasiyerKodu) 
                              WHERE (Fatura.FaturaTip = @FaturaTip) AND 
                                    (Fatura.FaturaNo = @FaturaNo) AND 
                                    (Fatura.CariKodu = @CariKodu) AND
                                    (Fatura.SirketKodu = @SirketKodu) AND
                                    (Fatura.SubeKodu = @SubeKodu)";

        // The override query runs only when both conditions hold. cariKod must equal this literal
        // exactly, and C# string equality is ordinal, so padding or a different length fails. A
        // CariModel must also be supplied; without it the base query runs, even for this code. The
        // replacement keeps every alias and the FROM/WHERE logic of the base query and swaps only
        // the seventeen identity columns Cari_CariIsim through Cari_Faks. A consumer therefore
        // sees the same column set either way, and a change to one query string needs the same
        // change in the other.
        if (cariKod == "000000000000000" && cariKartiDto != null)
        {
            // Appending string.Empty turns a null string property into an empty string, because C#
            // concatenation treats null as empty. Each override parameter therefore has a value,
            // and its column comes back as an empty string rather than NULL. A non-string property
            // would be converted through its ToString().
            parameters["@Cari_CariIsim"] = cariKartiDto.CariIsim + string.Empty;
            parameters["@Cari_CariTelefon"] = cariKartiDto.CariTelefon + string.Empty;
            parameters["@Cari_CariIl"] = cariKartiDto.CariIl + string.Empty;
            parameters["@Cari_CariIlce"] = cariKartiDto.CariIlce + string.Empty;
            parameters["@Cari_UlkeKodu"] = cariKartiDto.UlkeKodu + string.Empty;
            parameters["@Cari_CariTipi"] = cariKartiDto.CariTipi + string.Empty;
            parameters["@Cari_GrupKodu"] = cariKartiDto.GrupKodu + string.Empty;
            parameters["@Cari_Kod1"] = cariKartiDto.Kod1 + string.Empty;
            parameters["@Cari_Kod2"] = cariKartiDto.Kod2 + string.Empty;
            parameters["@Cari_Kod3"] = cariKartiDto.Kod3 + string.Empty;
            parameters["@Cari_Kod4"] = cariKartiDto.Kod4 + string.Empty;
            parameters["@Cari_Kod5"] = cariKartiDto.Kod5 + string.Empty;
            parameters["@Cari_CariAdres"] = cariKartiDto.CariAdres + string.Empty;
            parameters["@Cari_VergiDairesi"] = cariKartiDto.VergiDairesi + string.Empty;
            parameters["@Cari_VergiNumarasi"] = cariKartiDto.VergiNumarasi + string.Empty;
            parameters["@Cari_TcKimlikNo"] = cariKartiDto.TcKimlikNo + string.Empty;
            // Only these seventeen fields are overridden. Cari_IskontoOrani, Cari_VadeGunu,
            // Cari_Acik1 to Cari_Acik3, Cari_Web and the SatisFiyatAlani choice behind Cari_Fiyat
            // still come from the CariKarti row joined on the invoice's customer code. Those
            // columns are NULL if no card has that code.
            parameters["@Cari_Faks"] = cariKartiDto.Faks + string.Empty;

            // Both query variants restate each line in the unit stored in StokHareket.OlcuBirim. A
            // value of 1 uses OlcuBirim2 with Pay1/Payda1, 2 uses OlcuBirim3 with Pay2/Payda2, and
            // anything else keeps OlcuBirim1 unchanged. Quantity is multiplied by Pay/Payda and
            // prices are divided by the same ratio, so totals are preserved. For example, Miktar
            // 24, Pay1 1, Payda1 12 and NetFiyat 10 give Kalem_Miktar 2, Kalem_NetFiyat 120 and
            // Kalem_NetTutar 240, which equals 24 × 10. Kalem_Tutar does the same with BrutFiyat.
            // Cari_Fiyat picks SatisFiyat2 to SatisFiyat4 for SatisFiyatAlani 1 to 3, and
            // SatisFiyat1 otherwise.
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
                                    Fatura.TevkifatTutar AS FatUst_TevkifatTutar,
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
                                    @Cari_CariIsim AS Cari_CariIsim,
                                    @Cari_CariTelefon AS Cari_CariTelefon,
                                    @Cari_CariIl AS Cari_CariIl,
                                    @Cari_CariIlce AS Cari_CariIlce,
                                    @Cari_UlkeKodu AS Cari_UlkeKodu,
                                    @Cari_CariTipi AS Cari_CariTipi,
                                    @Cari_GrupKodu AS Cari_GrupKodu,
                                    @Cari_Kod1 AS Cari_Kod1,
                                    @Cari_Kod2 AS Cari_Kod2,
                                    @Cari_Kod3 AS Cari_Kod3,
                                    @Cari_Kod4 AS Cari_Kod4,
                                    @Cari_Kod5 AS Cari_Kod5,
                                    @Cari_CariAdres AS Cari_CariAdres,
                                    @Cari_VergiDairesi AS Cari_VergiDairesi,
                                    @Cari_VergiNumarasi AS Cari_VergiNumarasi,
                                    @Cari_TcKimlikNo AS Cari_TcKimlikNo,
                                    @Cari_Faks AS Cari_Faks,
                                    CariKarti.IskontoOrani AS Cari_IskontoOrani,
                                    CariKarti.VadeGunu AS Cari_VadeGunu,
                                    CariKarti.Acik1 AS Cari_Acik1,
                                    CariKarti.Acik2 AS Cari_Acik2,
                                    CariKarti.Acik3 AS Cari_Acik3,
                                    CariKarti.Web AS Cari_Web,
                                    case when CariKarti.SatisFiyatAlani = 1 then StokKarti.SatisFiyat2
                                         when CariKarti.SatisFiyatAlani = 2 then StokKarti.SatisFiyat3
                                         when CariKarti.SatisFiyatAlani = 3 then StokKarti.SatisFiyat4
                                         else StokKarti.SatisFiyat1 end AS Cari_Fiyat,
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
                                    dbo.FuncSeriDizayn(Fatura.FaturaNo, Fatura.FaturaTip) AS GenelSeri,
                                    StokSeri.SeriNo AS StokSeri_SeriNo,
                                    StokSeri.Aciklama1 AS StokSeri_Aciklama1,
                                    StokSeri.Aciklama2 AS StokSeri_Aciklama2,
                                    StokSeri.Aciklama3 AS StokSeri_Aciklama3,
                                    (SELECT SUM(Borc) - SUM(Alacak) FROM CariHareket WITH(NOLOCK) WHERE CariKodu = Fatura.CariKodu) AS CariBakiye,
                                    " + kdvOranDto.Kdv1Oran.ToString().Replace(",", ".") + @" AS FatUst_Kdv1Oran,
                                    " + kdvOranDto.Kdv2Oran.ToString().Replace(",", ".") + @" AS FatUst_Kdv2Oran,
                                    " + kdvOranDto.Kdv3Oran.ToString().Replace(",", ".") + @" AS FatUst_Kdv3Oran,
                                    " + kdvOranDto.Kdv4Oran.ToString().Replace(",", ".") + @" AS FatUst_Kdv4Oran,
                                    " + kdvOranDto.Kdv5Oran.ToString().Replace(",", ".") + @" AS FatUst_Kdv5Oran,
                                    " + kdvOranDto.Kdv1Tutar.ToString().Replace(",", ".") + @" AS FatUst_Kdv1Tutar,
                                    " + kdvOranDto.Kdv2Tutar.ToString().Replace(",", ".") + @" AS FatUst_Kdv2Tutar,
                                    " + kdvOranDto.Kdv3Tutar.ToString().Replace(",", ".") + @" AS FatUst_Kdv3Tutar,
                                    " + kdvOranDto.Kdv4Tutar.ToString().Replace(",", ".") + @" AS FatUst_Kdv4Tutar,
                                    " + kdvOranDto.Kdv5Tutar.ToString().Replace(",", ".") + @" AS FatUst_Kdv5Tutar,
                                    substring((Select ' | '+T1.Aciklama + ':' + CAST((convert(decimal(18,2), T1.Tutar)) as nvarchar(50))  AS [text()] From dbo.Tahsilat T1 Where T1.FaturaId = Fatura.Id For XML PATH ('')), 2, 1000) [OdemeTipi]
                               FROM Fatura [Fatura] WITH(NOLOCK) LEFT JOIN FaturaEk [FaturaEk] WITH(NOLOCK) ON Fatura.Id = FaturaEk.FaturaId
                                    LEFT JOIN
                                    CariKarti [CariKarti] WITH(NOLOCK) ON (CariKarti.CariKodu = Fatura.CariKodu) 
                                    INNER JOIN
                                    StokHareket [StokHareket] WITH(NOLOCK) ON ( (StokHareket.FisNo = Fatura.FaturaNo) AND  (StokHareket.FaturaTip = Fatura.FaturaTip) AND
                                                                   (StokHareket.CariKod = Fatura.CariKodu) AND StokHareket.BelgeTipi = 'F' AND StokHareket.Tip = 'J' ) 
                                    LEFT JOIN
                                    StokSeri [StokSeri] WITH(NOLOCK) ON (StokSeri.StokHareketId = StokHareket.Id) 
                                    INNER JOIN
                                    StokKarti [StokKarti] WITH(NOLOCK) ON (StokKarti.StokKodu = StokHareket.StokKodu) 
                                    LEFT JOIN
                                    Plasiyer [Plasiyer] WITH(NOLOCK) ON (Plasiyer.PlasiyerKodu = Fatura.PlasiyerKodu) 
                              WHERE (Fatura.FaturaTip = @FaturaTip) AND 
                                    (Fatura.FaturaNo = @FaturaNo) AND 
                                    (Fatura.CariKodu = @CariKodu) AND
                                    (Fatura.SirketKodu = @SirketKodu) AND
                                    (Fatura.SubeKodu = @SubeKodu)";
        }

        // The chosen query runs with the whole parameter table, which holds no @Cari_ keys in the
        // base case. CariBakiye is SUM(Borc) − SUM(Alacak) over every CariHareket row with the
        // invoice's customer code, and NULL when there are none. OdemeTipi joins the invoice's
        // Tahsilat rows as ' | Aciklama:Tutar' through FOR XML PATH, which XML-escapes characters
        // such as &. SUBSTRING from position 2 drops the leading space and caps the text at 1000
        // characters. For example, payments A 10 and B 5.5 give '| A:10.00 | B:5.50'. With no
        // payments the value is NULL.
        DataTable fatura = await db.GetDataTable(query, parameters);

        // The table is returned as GetDataTable produced it, so callers must handle zero rows when
        // nothing matches the filters or joins. Stok_MalAdi uses the line's EkALan and falls back
        // to the stock card's StokAdi only when EkALan is NULL. An empty EkALan is kept as it is.
        return fatura;
    }
}
