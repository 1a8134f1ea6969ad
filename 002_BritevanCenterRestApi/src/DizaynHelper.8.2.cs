/*
 * Builds the flat data table that feeds a printed document for one invoice-type record. A single
 * SQL query joins the header, its extra-description row, the account card, every line movement
 * with its stock card and serial rows, and the salesperson, returning one row per line or per
 * serial row. Header, account and Kdv columns repeat on every row, so a report can group on the
 * FatUst_ and Cari_ columns and detail on the Kalem_ and Stok_ columns. Kdv rates and amounts come
 * precomputed from the caller and are spliced into the SELECT as constant columns. When the
 * account code is the fifteen-zero string and an account model is passed, a second query of the
 * same shape takes the name, address and tax columns from that model through parameters.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections;
using System.Data;
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using DevExpress.Data.Filtering;

namespace Britevan.Center.RestApi
{
    public partial class DizaynHelper
    {
        /// <summary>
        /// Returns the rows of the record that matches type 3, fisNo and cariKod. An unknown number
        /// or account, or a header with no line rows, gives an empty table, because StokHareket and
        /// StokKarti are inner-joined. The FaturaEk, CariKarti, StokSeri and Plasiyer joins are
        /// LEFT joins, so a missing row there only leaves its columns NULL. kdvOranDto must not be
        /// null, since its ten properties are read while either query text is built. cariKartiDto
        /// is read only in the fifteen-zero branch and is ignored for any other account code.
        /// </summary>
        public DataTable SatisIrsaliyeSource(SecurityModel security, string fisNo, string cariKod, KdvOranlariModel kdvOranDto, CariModel cariKartiDto = null)
        {
            // A new database helper is created on each call. Its only use is at the end, where it
            // runs whichever query text was chosen together with the parameter table.
            MsSQLDatabase dbo = new MsSQLDatabase();
            // Holds the named parameters the query text refers to, and the keys must match the
            // @names in the SQL exactly. Hashtable.Add throws ArgumentException on a repeated key,
            // so each name is added only once across both branches.
            Hashtable ht = new Hashtable();
            // The type is fixed at 3. The same parameter filters Fatura in the WHERE clause, and
            // through StokHareket.FaturaTip = Fatura.FaturaTip in the join it also filters the
            // line rows.
            ht.Add("@FaturaTip", 3);
            // fisNo is compared with Fatura.FaturaNo, and through the join with StokHareket.FisNo,
            // so line rows must carry the same number as the header to appear.
            ht.Add("@FaturaNo", fisNo);
            // cariKod serves both as a query parameter and, below, in the comparison with the
            // fifteen-zero literal that picks the query text. The join on StokHareket.CariKod
            // excludes line rows that share the number but belong to another account.
            ht.Add("@CariKodu", cariKod);

            // Default query, used unless the fifteen-zero case applies. OlcuBirim 1 or 2 picks the
            // second or third unit and scales by Pay/Payda. Any other value keeps the base unit.
            // Example: OlcuBirim 1, Miktar 2, Pay1 12, Payda1 1 gives Kalem_Miktar 24, and a
            // NetFiyat of 120 becomes 120 / (12 / 1) = 10. Kalem_NetTutar is then 10 * 24 = 240,
            // the same as 120 * 2. The ten Kdv values are written into the text, not passed as
            // parameters. Their ToString() follows the current culture, so the Replace turns 18,5
            // into 18.5, which SQL Server reads as a number.
            string sqlStr = @"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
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

            // Switches to the alternative query only when the code equals the fifteen-zero string
            // exactly (ordinal comparison) and a model is supplied. A code with padding or a
            // different length keeps the default query. If the code matches but cariKartiDto is
            // null, the default query runs, and the Cari_ columns come from the account card row,
            // or are NULL when none exists.
            if (cariKod == "000000000000000" && cariKartiDto != null)
            {
                // Each value is concatenated onto an empty string. A null property therefore
                // becomes "" and a non-string property becomes its ToString() text. Every one of
                // these parameters holds a string, so the report gets blanks rather than NULLs for
                // missing model values.
                ht.Add("@CariIsim", "" + cariKartiDto.CariIsim);
                // Each key here must match an @name in the alternative query text below. A
                // misspelt key leaves that name unbound when the query runs.
                ht.Add("@CariTelefon", "" + cariKartiDto.CariTelefon);
                ht.Add("@CariIl", "" + cariKartiDto.CariIl);
                ht.Add("@CariIlce", "" + cariKartiDto.CariIlce);
                ht.Add("@UlkeKodu", "" + cariKartiDto.UlkeKodu);
                // Because of the concatenation, the CariTipi parameter value is a string whatever
                // type the model property has. Cari_CariTipi therefore carries that text in this
                // branch.
                ht.Add("@CariTipi", "" + cariKartiDto.CariTipi);
                ht.Add("@GrupKodu", "" + cariKartiDto.GrupKodu);
                ht.Add("@Kod1", "" + cariKartiDto.Kod1);
                // Kod1 to Kod5 come from the model here. The Stok_Kod columns are unaffected and
                // still come from StokKarti for each line.
                ht.Add("@Kod2", "" + cariKartiDto.Kod2);
                ht.Add("@Kod3", "" + cariKartiDto.Kod3);
                ht.Add("@Kod4", "" + cariKartiDto.Kod4);
                ht.Add("@Kod5", "" + cariKartiDto.Kod5);
                // Address, VergiDairesi, VergiNumarasi and TcKimlikNo all come from the model in
                // this branch. The account card is still joined, but these columns are not read
                // from it.
                ht.Add("@CariAdres", "" + cariKartiDto.CariAdres);
                ht.Add("@VergiDairesi", "" + cariKartiDto.VergiDairesi);
                ht.Add("@VergiNumarasi", "" + cariKartiDto.VergiNumarasi);
                ht.Add("@TcKimlikNo", "" + cariKartiDto.TcKimlikNo);
                // Exactly seventeen names are parameterised. IskontoOrani, VadeGunu, Acik1 to
                // Acik3, Web and the SatisFiyatAlani behind Cari_Fiyat still come from the joined
                // CariKarti row. Cari_Fiyat maps SatisFiyatAlani 1, 2 or 3 to SatisFiyat2, 3 or 4,
                // and anything else to SatisFiyat1. That fallback includes NULL, so when no card
                // matches the code, those columns are NULL and Cari_Fiyat uses SatisFiyat1.
                ht.Add("@Faks", "" + cariKartiDto.Faks);

                // Same SELECT, FROM and WHERE as the default query except for the seventeen Cari_
                // columns, which select the parameters added above. Any change to joins, unit
                // arithmetic or aliases must be made in both texts, or the two paths hand the
                // report different shapes. In both, CariBakiye is SUM(Borc) - SUM(Alacak) over all
                // CariHareket rows of the header's account, repeated on every row and NULL when
                // there are none. The StokSeri LEFT JOIN repeats a line once per serial row.
                sqlStr = @"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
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
            // Both branches end here with the same parameter table. In the default branch the
            // seventeen Cari_ parameters are absent, which matches a query text that never
            // references them.
            DataTable tbl = dbo.GetDataTable(sqlStr, ht);
            // The table is returned as built, with columns named by the query aliases, so report
            // bindings depend on those spellings, including Kalem_EkALan. Stok_MalAdi holds EkALan
            // when it is not NULL, including when it is an empty string, and StokAdi otherwise.
            return tbl;
        }
    }
}
