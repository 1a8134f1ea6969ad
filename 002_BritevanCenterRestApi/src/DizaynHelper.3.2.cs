/*
 * Fetches every line of one stored document with FaturaTip 8, found by document number and account
 * code within the caller's company and branch, as a single flat DataTable. The method fills a
 * Hashtable whose keys match the @ placeholders in one SQL statement, hands both to
 * MsSQLDatabase.GetDataTable and returns the result unchanged. Each result row is one StokHareket
 * line with Tip 'B', shown next to the document header, the account card, the stock card, the
 * salesperson, the recording user and the name of the warehouse in GidenDepo. No state is kept
 * between calls, and no other call has to come first.
 */
using System.Collections;
using System.Data;
using Britevan.Center.RestApi.Models.Kernel;

namespace Britevan.Center.RestApi
{
    public partial class DizaynHelper
    {
        /// <summary>
        /// fisNo and cariKod must both match exactly, because the WHERE clause compares them with
        /// =, while security supplies the company and branch filter. security is dereferenced
        /// without a null check, so passing null throws NullReferenceException before any query is
        /// built or run.
        /// </summary>
        public DataTable DepolarArasiTransferSource(SecurityModel security,string fisNo,string cariKod)
        {
            // A new data-access object is created on each call, so the method holds no connection
            // or result between calls.
            MsSQLDatabase dataAccess =new MsSQLDatabase() ;
            // Every key carries the @ prefix and pairs one for one with a placeholder of the same
            // name in Sql; renaming only one side of a pair breaks that link.
            Hashtable Params = new Hashtable();

            // Fixed at 8, so only documents stored with this type are read; the join on FaturaTip
            // also limits StokHareket lines to that type.
            Params["@FaturaTip"] = 8;
            // fisNo is checked against Fatura.FaturaNo in WHERE and, through the join, against
            // StokHareket.FisNo, so only lines filed under that document number are returned.
            Params["@FaturaNo"] = fisNo;
            // cariKod is checked against Fatura.CariKodu and, through the join, against
            // StokHareket.CariKod, so lines with the same number recorded under another account
            // are left out.
            Params["@CariKodu"] = cariKod;
            // The company filter follows whatever security model the caller passes in, not a
            // separate argument, so two companies holding the same fisNo and cariKod never mix.
            Params["@SirketKodu"] = security.SirketKodu;
            // SubeKodu narrows the match within the company; it and SirketKodu are both compared
            // on Fatura in WHERE and again on StokHareket in the join.
            Params["@SubeKodu"] = security.SubeKodu;

            // Kalem_ quantities and prices are restated in the unit picked by
            // StokHareket.OlcuBirim: 1 uses OlcuBirim2 with Pay1/Payda1, 2 uses OlcuBirim3 with
            // Pay2/Payda2, and any other value keeps the stored figures with OlcuBirim1. Quantity
            // is multiplied by the ratio and price divided by it, so totals keep their value:
            // Miktar 10, NetFiyat 24, Pay1 12 and Payda1 1 give Kalem_Miktar 120, Kalem_NetFiyat 2
            // and Kalem_NetTutar 240, which equals 10 × 24. Kalem_Tutar does the same with
            // BrutFiyat. Stok_MalAdi takes EkALan when it is set and StokAdi when it is NULL.
            string Sql = @"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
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
                                    Fatura.KayitYapan AS FatUst_KayitYapan,
                                    Fatura.KayitTarihi AS FatUst_KayitTarihi,                                 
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
                                    dbo.FuncRakamToYazi(Fatura.GenelToplam) AS YaziIleGenelToplam,
                                    dbo.FuncSeriDizayn(Fatura.FaturaNo, Fatura.FaturaTip) AS GenelSeri,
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
                                    StokHareket.GidenDepo AS Kalem_GidenDepo,
                                    StokDepo.DepoAdi AS Kalem_GidenDepoAdi,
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
                                    Kullanicilar.AdiSoyadi AS Kullanici_AdiSoyadi
                               FROM Fatura [Fatura]  WITH(NOLOCK)  LEFT JOIN FaturaEk [FaturaEk] WITH(NOLOCK) ON Fatura.Id = FaturaEk.FaturaId
                                    LEFT JOIN
                                    CariKarti [CariKarti]  WITH(NOLOCK) ON (CariKarti.CariKodu = Fatura.CariKodu) 
                                    INNER JOIN
                                    StokHareket [StokHareket]  WITH(NOLOCK) ON ( (StokHareket.FisNo = Fatura.FaturaNo) AND  (StokHareket.FaturaTip = Fatura.FaturaTip) AND
                                                                   (StokHareket.CariKod = Fatura.CariKodu) AND
                                                                   (StokHareket.SirketKodu = Fatura.SirketKodu) AND (StokHareket.SubeKodu = Fatura.SubeKodu) ) 
                                    INNER JOIN
                                    StokKarti [StokKarti]  WITH(NOLOCK) ON (StokKarti.StokKodu = StokHareket.StokKodu) 
                                    LEFT JOIN
                                    Plasiyer [Plasiyer]   WITH(NOLOCK) ON (Plasiyer.PlasiyerKodu = Fatura.PlasiyerKodu) 
                                    LEFT JOIN StokDepo  WITH(NOLOCK) ON StokDepo.DepoKodu = StokHareket.GidenDepo
                                    LEFT JOIN Kullanicilar WITH(NOLOCK) ON Fatura.KayitYapan = Kullanicilar.KullaniciAdi
                              WHERE (Fatura.FaturaTip = @FaturaTip) AND 
                                    (Fatura.FaturaNo = @FaturaNo) AND 
                                    (Fatura.CariKodu = @CariKodu) AND StokHareket.Tip = 'B'  AND
                                    (Fatura.SirketKodu = @SirketKodu) AND
                                    (Fatura.SubeKodu = @SubeKodu)";


            // Because of the two INNER JOINs, each row stands for one StokHareket line of type 'B'
            // that has a matching StokKarti, and a document without such lines yields no rows. The
            // LEFT JOINs to FaturaEk, CariKarti, Plasiyer, StokDepo and Kullanicilar never drop a
            // row and leave their columns NULL when no match exists. The FatUst_ header columns
            // repeat on every line. WITH(NOLOCK) lets the read go ahead without waiting on locks,
            // so rows not yet committed can show up in the result.
            DataTable DT = dataAccess.GetDataTable(Sql, Params);
            // The table goes back exactly as GetDataTable built it, and its column names come from
            // the AS aliases in Sql, so renaming an alias changes the names that callers must look
            // up.
            return DT;
        }
    }
}
