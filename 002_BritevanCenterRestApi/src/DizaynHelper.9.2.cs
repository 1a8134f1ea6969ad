/*
 * Builds DataTables for the DizaynHelper partial class by running fixed SQL Server queries through
 * MsSQLDatabase.GetDataTable, with a Hashtable of "@"-prefixed parameters. AlisIrsaliyeSource
 * returns one row per line record of a single Fatura row, picked by type code, number and
 * CariKodu. Each row flattens the header, FaturaEk, CariKarti, StokKarti, Plasiyer and StokSeri
 * columns next to the line, under prefixes such as FatUst_, Cari_, Kalem_ and Stok_. For one
 * specific cariKod value, when a CariModel is passed, it swaps in a query whose main Cari_ columns
 * come from that model instead of the CariKarti join. AdisyonTahsilatSource returns the
 * RestoranAdisyonTahsilat rows of one AdisyonId whose Silindi column is 0. Each call builds its
 * own MsSQLDatabase and parameter table, so the methods share no state and need no call order.
 */
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Kernel;
using System.Collections;
using System.Data;

namespace Britevan.Center.RestApi
{
    public partial class DizaynHelper
    {
        /// <summary>
        /// Returns a flat table that pairs the header of one Fatura row with each of its
        /// StokHareket line rows, repeating the header and customer columns on every row. A row
        /// comes back only when all three keys match: the fixed FaturaTip, fisNo as FaturaNo, and
        /// cariKod as CariKodu. cariKartiDto is read only in the branch below; when it is null, the
        /// CariKarti join supplies every Cari_ column. Kalem_Tutar is built the same way as
        /// Kalem_NetTutar, but from BrutFiyat instead of NetFiyat.
        /// </summary>
        public DataTable AlisIrsaliyeSource(SecurityModel security, string fisNo, string cariKod, CariModel cariKartiDto = null)
        {
            // A fresh MsSQLDatabase per call; nothing is kept between calls.
            MsSQLDatabase database = new MsSQLDatabase();
            // Keys carry the "@" prefix so they match the placeholders written in the SQL text,
            // and a key renamed here must be renamed in every query variant that uses it.
            Hashtable parameters = new Hashtable();
            // The type code is fixed, so only Fatura rows stored with FaturaTip 4 are found.
            // Through the join condition StokHareket.FaturaTip = Fatura.FaturaTip, the same value
            // also restricts which line rows qualify.
            parameters["@FaturaTip"] = 4;
            // fisNo is compared with Fatura.FaturaNo and, through the join, with
            // StokHareket.FisNo, so both tables must hold the same number text for lines to
            // appear.
            parameters["@FaturaNo"] = fisNo;
            // cariKod is also matched against StokHareket.CariKod through the join, so the line
            // rows must carry the same customer code as the header.
            parameters["@CariKodu"] = cariKod;
            // FaturaEk, CariKarti, StokSeri and Plasiyer are LEFT joins, so a missing row there
            // only leaves its columns NULL. StokHareket and StokKarti are INNER joins. A line
            // needs BelgeTipi 'F', Tip 'H', matching FisNo, FaturaTip and CariKod, and a StokKarti
            // row for its StokKodu, or it is dropped; a header with no such line yields no rows at
            // all. Every StokSeri row of a line, and every FaturaEk row of the header, multiplies
            // the rows, so a line with three serial rows appears three times.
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
            // The override applies only when cariKod equals this exact literal and a model was
            // passed; any other code, or a null model, keeps the first query and takes every Cari_
            // column from CariKarti. The WHERE clause still filters on @CariKodu, so the Fatura
            // row must be stored under this same code for any row to come back.
            if (cariKod == "000000000000000" && cariKartiDto != null)
            {
                // Each model value goes in as its own query parameter rather than being spliced
                // into the SQL text. The string concatenation turns every property, whatever its
                // type, into a string, so no entry added here is null. Seventeen columns are
                // covered, from Cari_CariIsim through Cari_Faks.
                parameters["@Cari_CariIsim"] = "" + cariKartiDto.CariIsim;
                parameters["@Cari_CariTelefon"] = "" + cariKartiDto.CariTelefon;
                parameters["@Cari_CariIl"] = "" + cariKartiDto.CariIl;
                parameters["@Cari_CariIlce"] = "" + cariKartiDto.CariIlce;
                parameters["@Cari_UlkeKodu"] = "" + cariKartiDto.UlkeKodu;
                parameters["@Cari_CariTipi"] = "" + cariKartiDto.CariTipi;
                parameters["@Cari_GrupKodu"] = "" + cariKartiDto.GrupKodu;
                parameters["@Cari_Kod1"] = "" + cariKartiDto.Kod1;
                parameters["@Cari_Kod2"] = "" + cariKartiDto.Kod2;
                parameters["@Cari_Kod3"] = "" + cariKartiDto.Kod3;
                parameters["@Cari_Kod4"] = "" + cariKartiDto.Kod4;
                parameters["@Cari_Kod5"] = "" + cariKartiDto.Kod5;
                parameters["@Cari_CariAdres"] = "" + cariKartiDto.CariAdres;
                parameters["@Cari_VergiDairesi"] = "" + cariKartiDto.VergiDairesi;
                parameters["@Cari_VergiNumarasi"] = "" + cariKartiDto.VergiNumarasi;
                parameters["@Cari_TcKimlikNo"] = "" + cariKartiDto.TcKimlikNo;
                // Cari_IskontoOrani, Cari_VadeGunu, Cari_Acik1 to Cari_Acik3 and Cari_Web get no
                // parameter. The replacement query still reads them from the CariKarti join, so
                // they are NULL whenever no CariKarti row has this code.
                parameters["@Cari_Faks"] = "" + cariKartiDto.Faks;
                // Same text as the first query, except that the seventeen columns from
                // Cari_CariIsim to Cari_Faks select the @Cari_ parameters, so every returned row
                // repeats the model's values. Joins, the WHERE clause and all FatUst_, Kalem_,
                // Stok_ and StokSeri_ columns are unchanged. An edit to one query has to be made
                // in the other too, or the two branches return different column sets.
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

            // Whichever query text was chosen runs here with the same parameter table; in the
            // first variant the @Cari_ entries are neither added nor referenced. Both variants
            // express each line in its chosen unit. OlcuBirim 1 uses OlcuBirim2 with Pay1/Payda1,
            // OlcuBirim 2 uses OlcuBirim3 with Pay2/Payda2, and any other value keeps OlcuBirim1
            // and the stored figures. For OlcuBirim 1, Miktar 10, Pay1 12, Payda1 1 and NetFiyat
            // 24: Kalem_Miktar is 120, Kalem_NetFiyat is 24 / 12 = 2, and Kalem_NetTutar is 2 ×
            // 120 = 240, the same as 24 × 10.
            DataTable dt = database.GetDataTable(query, parameters);
            // Returns the table from GetDataTable as it came. Among its derived columns,
            // Stok_MalAdi takes the line's EkALan and falls back to StokAdi only when EkALan is
            // NULL. YaziIleGenelToplam is whatever dbo.FuncRakamToYazi returns for GenelToplam.
            // CariBakiye is SUM(Borc) minus SUM(Alacak) over every CariHareket row with the
            // header's CariKodu, for example 1500 − 400 = 1100; with no such rows both sums are
            // NULL, and so is the balance.
            return dt;
        }

        /// <summary>
        /// Returns the RestoranAdisyonTahsilat rows that belong to one AdisyonId, leaving out every
        /// row whose Silindi column is not 0.
        /// </summary>
        public DataTable AdisyonTahsilatSource(long adisyonId)
        {
            // A fresh MsSQLDatabase per call, as in the method above; nothing is shared between
            // calls.
            MsSQLDatabase database = new MsSQLDatabase();
            // Holds the single parameter; the key keeps the "@" prefix used in the SQL text.
            Hashtable parameters = new Hashtable();
            // The id is stored as a long and matched by the @AdisyonId placeholder, so renaming
            // the key means renaming the placeholder as well.
            parameters["@AdisyonId"] = adisyonId;
            // SELECT * means the returned columns follow the current table definition, so callers
            // that read columns by name depend on that schema. WITH(NOLOCK) reads without taking
            // shared locks: the query does not wait behind writers, and rows written by
            // transactions not yet committed can be included.
            string query = @"select * from RestoranAdisyonTahsilat WITH(NOLOCK) WHERE AdisyonId = @AdisyonId AND Silindi = 0";
            // Runs the query with the one parameter; the table holds as many rows as there are
            // matching records.
            DataTable dt = database.GetDataTable(query, parameters);
            // Hands the table back without further filtering or reshaping.
            return dt;
        }
    }
}
