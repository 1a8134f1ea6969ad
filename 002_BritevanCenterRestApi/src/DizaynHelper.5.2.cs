/*
 * Loads the rows behind a ticket printout for one sales invoice as a single flat DataTable, one
 * row per matching stock movement line, with invoice header, extra invoice fields, current
 * account, stock card, serial, salesperson and ticket columns side by side. The method builds a
 * Hashtable of named parameters and picks one of two SQL texts that differ only in where seventeen
 * Cari_ columns come from. The second text is used only when the account code equals one fixed
 * value and an account model is supplied. The chosen text and parameters go to
 * MsSQLDatabase.GetDataTable, and the table comes back unchanged. No state is kept between calls,
 * because the database helper and parameter table are created fresh on each call.
 */
using System;
using System.Data;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Kernel;
using System.Collections;



namespace Britevan.Center.RestApi
{
    public partial class DizaynHelper
    {
        /// <summary>
        /// Returns the joined invoice and ticket rows for invoice fisNo of account cariKod, limited
        /// to the ticket whose BiletGuid equals biletGuid. cariKartiDto is optional and is read
        /// only when cariKod equals the fixed code tested below. Otherwise the account columns come
        /// from the CariKarti table. The result has one row per stock movement line that passes
        /// every inner join and filter, repeated once per StokSeri row attached to that line. If
        /// nothing matches, for example an unknown GUID or an invoice with no ticket-flagged stock,
        /// the table has zero rows rather than failing.
        /// </summary>
        public DataTable GirisBiletiSource(Models.Kernel.SecurityModel security, Guid biletGuid, String fisNo, string cariKod, CariModel cariKartiDto = null)
        {
            // A new database helper is created for each call, so no connection or state from an
            // earlier call carries over.
            MsSQLDatabase db = new MsSQLDatabase();
            // The keys carry the same "@" prefix as the placeholders in the SQL text. A key that
            // is missing here, or spelled differently, leaves its placeholder without a value.
            Hashtable parameters = new Hashtable();
            // The invoice type is fixed at 1 for both queries. Invoices of any other type never
            // match, even if their number and account code agree.
            parameters["@FaturaTip"] = 1;
            // fisNo is compared with Fatura.FaturaNo. Through the joins it also has to equal
            // StokHareket.FisNo and Bilet.BelgeNo, so all three tables must hold the same number
            // for a row to appear.
            parameters["@FaturaNo"] = fisNo;
            // cariKod filters Fatura.CariKodu in both queries and also links StokHareket.CariKod.
            // Even when the account columns come from cariKartiDto, the invoice itself must still
            // be stored under this code.
            parameters["@CariKodu"] = cariKod;
            // The GUID is applied in the WHERE clause to the inner-joined Bilet table. Only
            // invoice lines whose stock code matches that ticket's StokKodu survive. Lines for
            // other stock codes on the same invoice drop out.
            parameters["@BiletGuid"] = biletGuid;


            // Default query. Every account column comes from CariKarti through a LEFT JOIN, so an
            // invoice without a matching account row still returns rows with null Cari_ values.
            // StokHareket, StokKarti and Bilet are inner joins, and StokKarti.BiletMi must be 1,
            // so lines on stock cards without that flag are excluded. Line totals are computed in
            // SQL: NetFiyat 12.5 with Miktar 4 gives Kalem_NetTutar 50, and BrutFiyat 20 with
            // Miktar 3 gives Kalem_Tutar 60. Each table is read WITH(NOLOCK), which in SQL Server
            // reads without shared locks and can include uncommitted changes.
            String sql = @"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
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
                                    StokHareket.Miktar AS Kalem_Miktar,
                                    StokHareket.Tarih AS Kalem_Tarih,
                                    StokHareket.NetFiyat AS Kalem_NetFiyat,
                                    StokHareket.BrutFiyat AS Kalem_BrutFiyat,
                                    StokHareket.NetFiyat * StokHareket.Miktar AS Kalem_NetTutar,
                                    StokHareket.BrutFiyat * StokHareket.Miktar AS Kalem_Tutar,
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
                                    Fatura.KayitYapan,
                                    Fatura.KayitTarihi,
                                    Bilet.*                             
                               FROM Fatura [Fatura] WITH(NOLOCK) LEFT JOIN FaturaEk [FaturaEk] WITH(NOLOCK) ON Fatura.Id = FaturaEk.FaturaId
                                    LEFT JOIN
                                    CariKarti [CariKarti] WITH(NOLOCK) ON (CariKarti.CariKodu = Fatura.CariKodu) 
                                    INNER JOIN
                                    StokHareket [StokHareket] WITH(NOLOCK) ON ( (StokHareket.FisNo = Fatura.FaturaNo) AND 
                                                                   (StokHareket.CariKod = Fatura.CariKodu)  AND StokHareket.BelgeTipi = 'F' AND StokHareket.Tip = 'J') 
                                    LEFT JOIN
                                    StokSeri [StokSeri] WITH(NOLOCK) ON (StokSeri.StokHareketId = StokHareket.Id) 
                                    INNER JOIN
                                    StokKarti [StokKarti] WITH(NOLOCK) ON (StokKarti.StokKodu = StokHareket.StokKodu) 
                                    LEFT JOIN
                                    Plasiyer [Plasiyer] WITH(NOLOCK) ON (Plasiyer.PlasiyerKodu = Fatura.PlasiyerKodu) 
                                    INNER JOIN 
                                    Bilet WITH(NOLOCK) ON (Fatura.FaturaNo = Bilet.BelgeNo) AND (Bilet.StokKodu = StokHareket.StokKodu)
                              WHERE (Fatura.FaturaTip = @FaturaTip) AND 
                                    (Fatura.FaturaNo = @FaturaNo) AND 
                                    (Fatura.CariKodu = @CariKodu) AND
                                    (StokKarti.BiletMi = 1) AND 
                                    (Bilet.BiletGuid = @BiletGuid)";

            // Both conditions must hold: cariKod must be exactly this fifteen-character string,
            // compared by ordinal equality, and a model must be passed. With the matching code but
            // a null model, or any other code, the default query above runs unchanged and reads
            // the account columns from CariKarti. A null cariKod also fails the comparison and
            // keeps the default query. The extra parameters are added only inside this branch,
            // which matches the fact that only the replacement SQL refers to them.
            if (cariKod == "000000000000000" && cariKartiDto != null)
            {
                // Concatenating with an empty string turns a null property into "" and a
                // non-string value into its text form. Each @Cari_ parameter therefore holds a
                // string, never null. An account name that is null on the model shows as an empty
                // Cari_CariIsim column, not a database null.
                parameters["@Cari_CariIsim"] = "" + cariKartiDto.CariIsim;
                parameters["@Cari_CariTelefon"] = "" + cariKartiDto.CariTelefon;
                parameters["@Cari_CariIl"] = "" + cariKartiDto.CariIl;
                parameters["@Cari_CariIlce"] = "" + cariKartiDto.CariIlce;
                parameters["@Cari_UlkeKodu"] = "" + cariKartiDto.UlkeKodu;
                // CariTipi goes through the same concatenation, so whatever its type on the model,
                // the query receives its text form.
                parameters["@Cari_CariTipi"] = "" + cariKartiDto.CariTipi;
                parameters["@Cari_GrupKodu"] = "" + cariKartiDto.GrupKodu;
                // Kod1 to Kod5 are copied one by one. Each needs its own key, because the
                // replacement SQL names every placeholder separately.
                parameters["@Cari_Kod1"] = "" + cariKartiDto.Kod1;
                parameters["@Cari_Kod2"] = "" + cariKartiDto.Kod2;
                parameters["@Cari_Kod3"] = "" + cariKartiDto.Kod3;
                parameters["@Cari_Kod4"] = "" + cariKartiDto.Kod4;
                parameters["@Cari_Kod5"] = "" + cariKartiDto.Kod5;
                // The address, tax office, tax number, identity number and fax below follow the
                // same rule: a null on the model becomes an empty string in the result.
                parameters["@Cari_CariAdres"] = "" + cariKartiDto.CariAdres;
                parameters["@Cari_VergiDairesi"] = "" + cariKartiDto.VergiDairesi;
                parameters["@Cari_VergiNumarasi"] = "" + cariKartiDto.VergiNumarasi;
                parameters["@Cari_TcKimlikNo"] = "" + cariKartiDto.TcKimlikNo;
                // Faks is the last of the seventeen values taken from the model. IskontoOrani,
                // VadeGunu, Acik1 to Acik3 and Web have no parameter, so they still come from the
                // CariKarti join.
                parameters["@Cari_Faks"] = "" + cariKartiDto.Faks;

                // Replacement query. It keeps the same column aliases in the same order as the
                // default one, so callers get an identically shaped table. The only change is that
                // Cari_CariIsim through Cari_Faks are selected from the @Cari_ parameters, so
                // every row carries the same model values. The remaining Cari_ columns still come
                // from the LEFT JOIN on CariKarti and are null when that table has no row for
                // cariKod. Joins, the BiletMi filter and the GUID filter are unchanged, so any
                // edit to one query's filters has to be repeated here to keep both paths returning
                // the same rows.
                sql = @"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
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
                                    StokHareket.Miktar AS Kalem_Miktar,
                                    StokHareket.Tarih AS Kalem_Tarih,
                                    StokHareket.NetFiyat AS Kalem_NetFiyat,
                                    StokHareket.BrutFiyat AS Kalem_BrutFiyat,
                                    StokHareket.NetFiyat * StokHareket.Miktar AS Kalem_NetTutar,
                                    StokHareket.BrutFiyat * StokHareket.Miktar AS Kalem_Tutar,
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
                                    Fatura.KayitYapan,
                                    Fatura.KayitTarihi,
                                    Bilet.*
                               FROM Fatura [Fatura] WITH(NOLOCK) LEFT JOIN FaturaEk [FaturaEk] WITH(NOLOCK) ON Fatura.Id = FaturaEk.FaturaId
                                    LEFT JOIN
                                    CariKarti [CariKarti] WITH(NOLOCK) ON (CariKarti.CariKodu = Fatura.CariKodu) 
                                    INNER JOIN
                                    StokHareket [StokHareket] WITH(NOLOCK) ON ( (StokHareket.FisNo = Fatura.FaturaNo) AND 
                                                                   (StokHareket.CariKod = Fatura.CariKodu) AND StokHareket.BelgeTipi = 'F' AND StokHareket.Tip = 'J' ) 
                                    LEFT JOIN
                                    StokSeri [StokSeri] WITH(NOLOCK) ON (StokSeri.StokHareketId = StokHareket.Id) 
                                    INNER JOIN
                                    StokKarti [StokKarti] WITH(NOLOCK) ON (StokKarti.StokKodu = StokHareket.StokKodu) 
                                    LEFT JOIN
                                    Plasiyer [Plasiyer] WITH(NOLOCK) ON (Plasiyer.PlasiyerKodu = Fatura.PlasiyerKodu) 
                                    INNER JOIN 
                                    Bilet WITH(NOLOCK) ON (Fatura.FaturaNo = Bilet.BelgeNo) AND (Bilet.StokKodu = StokHareket.StokKodu)
                              WHERE (Fatura.FaturaTip = @FaturaTip) AND 
                                    (Fatura.FaturaNo = @FaturaNo) AND 
                                    (Fatura.CariKodu = @CariKodu) AND
                                    (StokKarti.BiletMi = 1) AND 
                                    (Bilet.BiletGuid = @BiletGuid)";
            }


            // Whichever SQL text the branch left in sql runs with the same parameter table. In the
            // default path the table holds the four base keys. In the model path it holds those
            // four plus the seventeen @Cari_ keys, one for each placeholder in the replacement
            // text.
            DataTable result = db.GetDataTable(sql, parameters);
            // The table is returned as GetDataTable produced it. Column names are the aliases from
            // the query plus every column of Bilet, and no rows are added, removed or reordered
            // here.
            return result;
        }
    }
}
