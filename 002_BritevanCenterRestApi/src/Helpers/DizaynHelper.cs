/*
 * Reads one invoice of type 3 and all of its stock movement lines from SQL Server and returns them
 * as a single flat DataTable, one row per joined line. Column prefixes show where each value comes
 * from: FatUst_ for the invoice header and its extra notes, Cari_ for the customer, Kalem_ for the
 * movement line, Stok_ for the stock card and StokSeri_ for serial records. Quantities and prices
 * of each line are converted in SQL from the unit recorded on the movement to the card's first
 * unit. The per-rate tax figures do not come from the database but from the caller's
 * KdvOranlariModel, written into the query as constant columns. When the customer code equals one
 * fixed code and customer details are passed in, a second copy of the query takes the customer's
 * identity columns from those details instead of the customer card.
 */
using Britevan.Center.RestApi.Database;
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Dizayn;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Urun;
using Hangfire;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Britevan.Center.RestApi.Helpers
{
    public partial class DizaynHelper
    {
        /// <summary>
        /// Builds a parameter table and one of two SQL texts, then awaits GetDataTable and returns
        /// its table unchanged. kdvOranDto must not be null, because all ten of its rate and amount
        /// members are read while the query string is built, before any branch. cariKartiDto is
        /// optional and is used only in the branch where cariKod matches the fixed code; otherwise
        /// it is ignored. Because the header, customer and stock columns are repeated on every row,
        /// a consumer can read header data from any single row and iterate the rows for the lines.
        /// </summary>
        public async Task<DataTable> SatisIrsaliyeSource(SecurityModel security, string fisNo, string cariKod, KdvOranlariModel kdvOranDto, CariModel cariKartiDto = null)
        {
            // A new database helper is created on each call; nothing is kept between calls, so
            // concurrent calls do not share state here.
            MsSQLDatabase db = new MsSQLDatabase();

            // The Hashtable maps SQL parameter names, including the @ sign, to values, and the
            // same table is passed to GetDataTable whichever query is chosen. The customer
            // override parameters are added to it only inside the branch below, so the first query
            // never refers to them.
            Hashtable parameters = new Hashtable();
            // Both queries filter Fatura.FaturaTip on this value, and the StokHareket join also
            // requires StokHareket.FaturaTip to equal the invoice's type, so only movement lines
            // of type 3 are picked up.
            parameters["@FaturaTip"] = 3;
            // fisNo is matched against Fatura.FaturaNo in the WHERE clause and, through the join,
            // against StokHareket.FisNo, so the lines must carry the same number as the header.
            parameters["@FaturaNo"] = fisNo;
            // cariKod is matched against Fatura.CariKodu and, through the join, against
            // StokHareket.CariKod; the same invoice number under a different customer code yields
            // no rows.
            parameters["@CariKodu"] = cariKod;

            // Row shape: INNER JOINs to StokHareket and StokKarti drop an invoice with no matching
            // lines entirely (empty table) and drop any line whose stock code has no card; LEFT
            // JOINs to FaturaEk, CariKarti, StokSeri and Plasiyer keep rows with NULL columns when
            // nothing matches, and repeat a line once per matching serial record. Unit conversion,
            // for OlcuBirim 1, Pay1 12, Payda1 1, Miktar 10, NetFiyat 24: Kalem_Miktar = 10*12/1 =
            // 120, Kalem_NetFiyat = 24/(12/1) = 2, Kalem_NetTutar = 2*120 = 240, equal to the
            // unconverted 24*10; any other OlcuBirim keeps raw values. CariBakiye sums Borc minus
            // Alacak over all CariHareket rows of the customer. Tax values are turned into text
            // with ToString, and a comma becomes a dot so that SQL reads 18,5 as 18.5.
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
                                    StokSeri.SeriNo AS StokSeri_SeriNo,
                                    StokSeri.Aciklama1 AS StokSeri_Aciklama1,
                                    StokSeri.Aciklama2 AS StokSeri_Aciklama2,
                                    StokSeri.Aciklama3 AS StokSeri_Aciklama3,
                                    (SELECT SUM(Borc) - SUM(Alacak) FROM CariHareket WHERE CariKodu = Fatura.CariKodu) AS CariBakiye,
                                    " + kdvOranDto.Kdv1Oran.ToString().Replace(',', '.') + @" AS FatUst_Kdv1Oran,
                                    " + kdvOranDto.Kdv2Oran.ToString().Replace(',', '.') + @" AS FatUst_Kdv2Oran,
                                    " + kdvOranDto.Kdv3Oran.ToString().Replace(',', '.') + @" AS FatUst_Kdv3Oran,
                                    " + kdvOranDto.Kdv4Oran.ToString().Replace(',', '.') + @" AS FatUst_Kdv4Oran,
                                    " + kdvOranDto.Kdv5Oran.ToString().Replace(',', '.') + @" AS FatUst_Kdv5Oran,
                                    " + kdvOranDto.Kdv1Tutar.ToString().Replace(',', '.') + @" AS FatUst_Kdv1Tutar,
                                    " + kdvOranDto.Kdv2Tutar.ToString().Replace(',', '.') + @" AS FatUst_Kdv2Tutar,
                                    " + kdvOranDto.Kdv3Tutar.ToString().Replace(',', '.') + @" AS FatUst_Kdv3Tutar,
                                    " + kdvOranDto.Kdv4Tutar.ToString().Replace(',', '.') + @" AS FatUst_Kdv4Tutar,
                                    " + kdvOranDto.Kdv5Tutar.ToString().Replace(',', '.') + @" AS FatUst_Kdv5Tutar                                
                               FROM Fatura [Fatura] LEFT JOIN FaturaEk [FaturaEk] ON Fatura.Id = FaturaEk.FaturaId
                                    LEFT JOIN
                                    CariKarti [CariKarti] ON (CariKarti.CariKodu = Fatura.CariKodu) 
                                    INNER JOIN
                                    StokHareket [StokHareket] ON ( (StokHareket.FisNo = Fatura.FaturaNo) AND  (StokHareket.FaturaTip = Fatura.FaturaTip) AND
                                                                   (StokHareket.CariKod = Fatura.CariKodu)  AND StokHareket.BelgeTipi = 'F' AND StokHareket.Tip = 'H' ) 
                                    LEFT JOIN
                                    StokSeri [StokSeri] ON (StokSeri.StokHareketId = StokHareket.Id) 
                                    INNER JOIN
                                    StokKarti [StokKarti] ON (StokKarti.StokKodu = StokHareket.StokKodu) 
                                    LEFT JOIN
                                    Plasiyer [Plasiyer] ON (Plasiyer.PlasiyerKodu = Fatura.PlasiyerKodu) 
                              WHERE (Fatura.FaturaTip = @FaturaTip) AND 
                                    (Fatura.FaturaNo = @FaturaNo) AND 
                                    (Fatura.CariKodu = @CariKodu)";

            // The override applies only when both conditions hold: cariKod equals this exact
            // string (an ordinal comparison, so a null cariKod does not match) and a details
            // object was supplied. If the code matches but cariKartiDto is null, the first query
            // runs and the customer columns still come from the CariKarti join.
            if (cariKod == "000000000000000" && cariKartiDto != null)
            {
                // Each override value passes through Convert.ToString and then falls back to an
                // empty string if the result is null, so every parameter named in the second query
                // has a value and the selected column holds text rather than NULL.
                parameters["@CariIsim"] = Convert.ToString(cariKartiDto.CariIsim) ?? string.Empty;
                // Phone, province and district override Cari_CariTelefon, Cari_CariIl and
                // Cari_CariIlce; since they are passed as parameters, whatever text the caller
                // supplies is bound as a value and not spliced into the SQL.
                parameters["@CariTelefon"] = Convert.ToString(cariKartiDto.CariTelefon) ?? string.Empty;
                parameters["@CariIl"] = Convert.ToString(cariKartiDto.CariIl) ?? string.Empty;
                parameters["@CariIlce"] = Convert.ToString(cariKartiDto.CariIlce) ?? string.Empty;
                // UlkeKodu and CariTipi are also bound as text here, so in the override query
                // Cari_UlkeKodu and Cari_CariTipi are text columns even if the card stores them
                // with another type.
                parameters["@UlkeKodu"] = Convert.ToString(cariKartiDto.UlkeKodu) ?? string.Empty;
                parameters["@CariTipi"] = Convert.ToString(cariKartiDto.CariTipi) ?? string.Empty;
                // GrupKodu and Kod1 to Kod5 replace the customer's group and classification codes
                // in the output; consumers that group or filter on these columns see the supplied
                // values, not the card's.
                parameters["@GrupKodu"] = Convert.ToString(cariKartiDto.GrupKodu) ?? string.Empty;
                parameters["@Kod1"] = Convert.ToString(cariKartiDto.Kod1) ?? string.Empty;
                parameters["@Kod2"] = Convert.ToString(cariKartiDto.Kod2) ?? string.Empty;
                parameters["@Kod3"] = Convert.ToString(cariKartiDto.Kod3) ?? string.Empty;
                parameters["@Kod4"] = Convert.ToString(cariKartiDto.Kod4) ?? string.Empty;
                parameters["@Kod5"] = Convert.ToString(cariKartiDto.Kod5) ?? string.Empty;
                // The address, tax office, tax number and identity number parameters that follow
                // feed the Cari_ columns a printed document typically shows for the buyer, so they
                // must be filled in cariKartiDto for this path.
                parameters["@CariAdres"] = Convert.ToString(cariKartiDto.CariAdres) ?? string.Empty;
                parameters["@VergiDairesi"] = Convert.ToString(cariKartiDto.VergiDairesi) ?? string.Empty;
                parameters["@VergiNumarasi"] = Convert.ToString(cariKartiDto.VergiNumarasi) ?? string.Empty;
                parameters["@TcKimlikNo"] = Convert.ToString(cariKartiDto.TcKimlikNo) ?? string.Empty;
                // Faks is the last overridden column; Cari_IskontoOrani, Cari_VadeGunu, Cari_Acik1
                // to Cari_Acik3 and Cari_Web are not overridden and still come from the CariKarti
                // join, as does SatisFiyatAlani, which picks Cari_Fiyat.
                parameters["@Faks"] = Convert.ToString(cariKartiDto.Faks) ?? string.Empty;

                // Same SELECT, joins and WHERE clause as the first query, differing only in that
                // Cari_CariIsim through Cari_Faks are parameters; a change to one query has to be
                // copied to the other, or the columns returned will depend on the customer code.
                // Cari_Fiyat uses SatisFiyatAlani 1, 2 and 3 for SatisFiyat2, 3 and 4, and any
                // other value, including NULL when no card matches, falls to SatisFiyat1.
                // Stok_MalAdi shows StokHareket.EkALan, or the card's StokAdi when EkALan is NULL.
                // The tax constants are built exactly as in the first query.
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
                                    StokSeri.SeriNo AS StokSeri_SeriNo,
                                    StokSeri.Aciklama1 AS StokSeri_Aciklama1,
                                    StokSeri.Aciklama2 AS StokSeri_Aciklama2,
                                    StokSeri.Aciklama3 AS StokSeri_Aciklama3,
                                    (SELECT SUM(Borc) - SUM(Alacak) FROM CariHareket WHERE CariKodu = Fatura.CariKodu) AS CariBakiye,
                                    " + kdvOranDto.Kdv1Oran.ToString().Replace(',', '.') + @" AS FatUst_Kdv1Oran,
                                    " + kdvOranDto.Kdv2Oran.ToString().Replace(',', '.') + @" AS FatUst_Kdv2Oran,
                                    " + kdvOranDto.Kdv3Oran.ToString().Replace(',', '.') + @" AS FatUst_Kdv3Oran,
                                    " + kdvOranDto.Kdv4Oran.ToString().Replace(',', '.') + @" AS FatUst_Kdv4Oran,
                                    " + kdvOranDto.Kdv5Oran.ToString().Replace(',', '.') + @" AS FatUst_Kdv5Oran,
                                    " + kdvOranDto.Kdv1Tutar.ToString().Replace(',', '.') + @" AS FatUst_Kdv1Tutar,
                                    " + kdvOranDto.Kdv2Tutar.ToString().Replace(',', '.') + @" AS FatUst_Kdv2Tutar,
                                    " + kdvOranDto.Kdv3Tutar.ToString().Replace(',', '.') + @" AS FatUst_Kdv3Tutar,
                                    " + kdvOranDto.Kdv4Tutar.ToString().Replace(',', '.') + @" AS FatUst_Kdv4Tutar,
                                    " + kdvOranDto.Kdv5Tutar.ToString().Replace(',', '.') + @" AS FatUst_Kdv5Tutar  
                               FROM Fatura [Fatura] LEFT JOIN FaturaEk [FaturaEk] ON Fatura.Id = FaturaEk.FaturaId
                                    LEFT JOIN
                                    CariKarti [CariKarti] ON (CariKarti.CariKodu = Fatura.CariKodu) 
                                    INNER JOIN
                                    StokHareket [StokHareket] ON ( (StokHareket.FisNo = Fatura.FaturaNo) AND  (StokHareket.FaturaTip = Fatura.FaturaTip) AND
                                                                   (StokHareket.CariKod = Fatura.CariKodu) AND StokHareket.BelgeTipi = 'F' AND StokHareket.Tip = 'H' ) 
                                    LEFT JOIN
                                    StokSeri [StokSeri] ON (StokSeri.StokHareketId = StokHareket.Id) 
                                    INNER JOIN
                                    StokKarti [StokKarti] ON (StokKarti.StokKodu = StokHareket.StokKodu) 
                                    LEFT JOIN
                                    Plasiyer [Plasiyer] ON (Plasiyer.PlasiyerKodu = Fatura.PlasiyerKodu) 
                              WHERE (Fatura.FaturaTip = @FaturaTip) AND 
                                    (Fatura.FaturaNo = @FaturaNo) AND 
                                    (Fatura.CariKodu = @CariKodu)";
            }

            // The chosen query text and the shared Hashtable are handed to GetDataTable together,
            // so every @ name used by the chosen query must be present as a key.
            DataTable fatura = await db.GetDataTable(query, parameters);

            // The table is returned as GetDataTable produced it, without sorting, deduplicating or
            // adding columns, so row order and any rows repeated by the serial join reach the
            // caller unchanged.
            return fatura;
        }
    }
}
