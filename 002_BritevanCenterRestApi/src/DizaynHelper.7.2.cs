/*
 * Reads restaurant bill and stock card data from SQL Server and returns each result as a
 * DataTable. One query returns a whole bill line by line, and two overloads return stock card rows
 * with their description and user-defined fields. Every method creates its own MsSQLDatabase and
 * fills a Hashtable of named parameters. It then passes the SQL text and that table to
 * GetDataTable and returns the result unchanged. No state is shared between methods, so they can
 * be called in any order, and all tables are read with NOLOCK hints.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Britevan.Center.RestApi
{
    public partial class DizaynHelper
    {

        /// <summary>
        /// Returns one row per bill line, with the bill header, table, table group, stock card and
        /// optional variation columns repeated on each row. Because the line, table, group and
        /// stock joins are inner joins, a bill with no lines returns an empty table. A line whose
        /// stock code has no StokKarti row is dropped, and so is a bill whose table has no group
        /// row. Lines marked Silindi = 1 are still returned, flagged by Kalem_IptalDurum.
        /// </summary>
        public DataTable AdisyonHesapSource(long adisyonId)
        {
            var sqlBase = new MsSQLDatabase();

            Hashtable XSet2 = new Hashtable();

            // The key includes the @ sign and must match the @AdisyonId placeholder in the WHERE
            // clause exactly.
            XSet2["@AdisyonId"] = adisyonId;

            // Column aliases carry prefixes (Ust_, Kalem_, Masa_, StokSabit_, Varyasyon_) so that
            // same-named columns such as Id, Tarih and KayitYapan from different tables stay
            // distinct. Renaming an alias renames the DataTable column. Kalem_Tutar is Miktar *
            // Fiyat with no discount applied, e.g. 2 × 12.50 = 25.00. OdenenTutar sums only
            // payments with Silindi = 0, and ISNULL turns "no payments" into 0. KalanTutar
            // subtracts that sum from IndirimliTutar: with IndirimliTutar 150 and live payments of
            // 100 and 30 plus a deleted 20, OdenenTutar is 130 and KalanTutar is 20. The variation
            // join is a LEFT JOIN, so lines without a VaryasyonId keep their row with null
            // Varyasyon_ columns.
            var sql2 = @"SELECT [dbo].[RestoranAdisyon].[Id] AS Ust_Id
      ,[dbo].[RestoranAdisyon].[MasaId] AS Ust_MasaId
      ,[dbo].[RestoranAdisyon].[AdisyonNo] AS Ust_AdisyonNo
      ,[dbo].[RestoranAdisyon].[SonSiparisZamani] AS Ust_SonSiparisZamani
      ,[dbo].[RestoranAdisyon].[Tarih] AS Ust_Tarih
      ,[dbo].[RestoranAdisyon].[Faturalandi] AS Ust_Faturalandi
      ,[dbo].[RestoranAdisyon].[Kapatildi] AS Ust_Kapatildi
      ,[dbo].[RestoranAdisyon].[Kilitli] AS Ust_Kilitli
      ,[dbo].[RestoranAdisyon].[ToplamTutar] AS Ust_ToplamTutar
      ,[dbo].[RestoranAdisyon].[CariKodu] AS Ust_CariKodu
      ,[dbo].[RestoranAdisyon].[AdisyonNotu] AS Ust_AdisyonNotu
      ,[dbo].[RestoranAdisyon].[KayitYapan] AS Ust_KayitYapan
      ,[dbo].[RestoranAdisyon].[KayitTarihi] AS Ust_KayitTarihi
      ,[dbo].[RestoranAdisyon].[DuzeltmeYapan] AS Ust_DuzeltmeYapan
      ,[dbo].[RestoranAdisyon].[DuzeltmeTarihi] AS Ust_DuzeltmeTarihi
      ,[dbo].[RestoranAdisyon].[IndirimliTutar] AS Ust_IndirimliTutar
      ,[dbo].[RestoranAdisyon].[Iskonto] AS Ust_Iskonto
	  , dbo.RestoranAdisyonHareket.Id AS Kalem_Id,
	    dbo.RestoranAdisyonHareket.AdisyonId AS Kalem_AdisyonId ,
	    dbo.RestoranAdisyonHareket.StokKodu AS Kalem_StokKodu ,		
	    dbo.RestoranAdisyonHareket.Miktar AS Kalem_Miktar ,
	    dbo.RestoranAdisyonHareket.Tarih AS Kalem_Tarih ,
	    dbo.RestoranAdisyonHareket.SonSiparisZamani AS Kalem_SonSiparisZamani ,
	    dbo.RestoranAdisyonHareket.Fiyat AS Kalem_Fiyat ,
		dbo.RestoranAdisyonHareket.Miktar * dbo.RestoranAdisyonHareket.Fiyat AS Kalem_Tutar ,
	    dbo.RestoranAdisyonHareket.Kdv AS Kalem_Kdv ,
	    dbo.RestoranAdisyonHareket.DepoKodu AS Kalem_DepoKodu,
	    dbo.RestoranAdisyonHareket.Iskonto1 AS Kalem_Iskonto1,
	    dbo.RestoranAdisyonHareket.Iskonto2 AS Kalem_Iskonto2,
	    dbo.RestoranAdisyonHareket.Iskonto3 AS Kalem_Iskonto3,
	    dbo.RestoranAdisyonHareket.Iskonto4 AS Kalem_Iskonto4,
	    dbo.RestoranAdisyonHareket.Iskonto5 AS Kalem_Iskonto5,
	    dbo.RestoranAdisyonHareket.Iskonto6 AS Kalem_Iskonto6,
	    dbo.RestoranAdisyonHareket.MalFazlasi AS Kalem_MalFazlasi ,
	    dbo.RestoranAdisyonHareket.OlcuBirim AS Kalem_OlcuBirim ,
	    dbo.RestoranAdisyonHareket.KayitTarihi AS Kalem_KayitTarihi ,
	    dbo.RestoranAdisyonHareket.KayitYapan AS Kalem_KayitYapan,
	    dbo.RestoranAdisyonHareket.DuzeltmeTarihi AS Kalem_DuzeltmeTarihi ,
	    dbo.RestoranAdisyonHareket.DuzeltmeYapan AS Kalem_DuzeltmeYapan,
        dbo.RestoranAdisyonHareket.Silindi AS Kalem_Silindi,
        (case when dbo.RestoranAdisyonHareket.Silindi = 1 THEN '**İptal**' ELSE '' END) as Kalem_IptalDurum,
		dbo.RestoranMasa.Id AS Masa_Id ,
	    dbo.RestoranMasa.MasaGrupId AS Masa_MasaGrupId ,
        dbo.RestoranMasaGruplari.MasaGrupAdi AS Masa_GrupAdi,
	    dbo.RestoranMasa.MasaAdi AS Masa_MasaAdi ,
	    dbo.RestoranMasa.KayitYapan AS Masa_KayitYapan ,
	    dbo.RestoranMasa.KayitTarihi AS Masa_KayitTarihi ,
	    dbo.RestoranMasa.DuzeltmeYapan AS Masa_DuzeltmeYapan,
	    dbo.RestoranMasa.DuzeltmeTarihi AS Masa_DuzeltmeTarihi,
		 dbo.StokKarti.PluNo AS StokSabit_PluNo ,
		        dbo.StokKarti.StokKodu AS StokSabit_StokKodu ,
		        dbo.StokKarti.StokAdi AS StokSabit_StokAdi ,
		        dbo.StokKarti.GrupKodu AS StokSabit_GrupKodu ,
		        dbo.StokKarti.Kod1 AS StokSabit_Kod1,
		        dbo.StokKarti.Kod2 AS StokSabit_Kod2 ,
		        dbo.StokKarti.Kod3 AS StokSabit_Kod3 ,
		        dbo.StokKarti.Kod4 AS StokSabit_Kod4 ,
		        dbo.StokKarti.Kod5 AS StokSabit_Kod5 ,
		        dbo.StokKarti.OlcuBirim1 AS StokSabit_OlcuBirim1 ,
		        dbo.StokKarti.OlcuBirim2 AS StokSabit_OlcuBirim2 ,
		        dbo.StokKarti.Pay1  AS StokSabit_Pay1 ,
		        dbo.StokKarti.Payda1   AS StokSabit_Payda1,
		        dbo.StokKarti.OlcuBirim3  AS StokSabit_OlcuBirim3  ,
		        dbo.StokKarti.Pay2 AS StokSabit_Pay2,
		        dbo.StokKarti.Payda2 AS StokSabit_Payda2 ,
		        dbo.StokKarti.AzemiStok AS StokSabit_AzemiStok,
		        dbo.StokKarti.AsgariStok AS StokSabit_AsgariStok ,
		        dbo.StokKarti.SatisFiyat1 AS StokSabit_SatisFiyat1 ,
		        dbo.StokKarti.SatisFiyat2 AS StokSabit_SatisFiyat2 ,
		        dbo.StokKarti.SatisFiyat3 AS StokSabit_SatisFiyat3 ,
		        dbo.StokKarti.SatisFiyat4 AS StokSabit_SatisFiyat4 ,
		        dbo.StokKarti.SatisDovizTipi AS StokSabit_SatisDovizTipi ,
		        dbo.StokKarti.SatisDovizFiyat AS StokSabit_SatisDovizFiyat ,
		        dbo.StokKarti.AlisDovizTipi AS StokSabit_AlisDovizTipi ,
		        dbo.StokKarti.AlisDovizFiyat AS StokSabit_AlisDovizFiyat,
		        dbo.StokKarti.SatisKdvOran AS StokSabit_SatisKdvOran ,
		        dbo.StokKarti.AlisKdvOran AS StokSabit_AlisKdvOran,
		        dbo.StokKarti.DepoKodu AS StokSabit_DepoKodu ,
		        dbo.StokKarti.Barkod1 AS StokSabit_Barkod1,
		        dbo.StokKarti.Barkod2 AS StokSabit_Barkod2,
		        dbo.StokKarti.Barkod3 AS StokSabit_Barkod3,
		        dbo.StokKarti.AlisFiyat1 AS StokSabit_AlisFiyat1,
		        dbo.StokKarti.AlisFiyat2 AS StokSabit_AlisFiyat2,
		        dbo.StokKarti.AlisFiyat3 AS StokSabit_AlisFiyat3,
		        dbo.StokKarti.AlisFiyat4 AS StokSabit_AlisFiyat4,
				dbo.RestoranUrunVaryasyon.Id AS Varyasyon_Id,
				dbo.RestoranUrunVaryasyon.StokKodu AS Varyasyon_StokKodu ,
				dbo.RestoranUrunVaryasyon.VaryasyonAdi AS Varyasyon_Adi ,
				dbo.RestoranUrunVaryasyon.Carpan AS Varyasyon_Carpan,
                ISNULL((SELECT SUM(Tutar) FROM dbo.RestoranAdisyonTahsilat WHERE AdisyonId = [dbo].[RestoranAdisyon].Id AND Silindi = 0), 0) AS OdenenTutar,
            [dbo].[RestoranAdisyon].[IndirimliTutar] - ISNULL((SELECT SUM(Tutar) FROM dbo.RestoranAdisyonTahsilat WHERE AdisyonId = [dbo].[RestoranAdisyon].Id AND Silindi = 0), 0) AS KalanTutar
  FROM [dbo].[RestoranAdisyon] WITH(NOLOCK)
  INNER JOIN dbo.RestoranAdisyonHareket WITH(NOLOCK) ON dbo.RestoranAdisyon.Id = dbo.RestoranAdisyonHareket.AdisyonId
  INNER JOIN dbo.RestoranMasa WITH(NOLOCK) ON dbo.RestoranAdisyon.MasaId = dbo.RestoranMasa.Id
  INNER JOIN dbo.RestoranMasaGruplari WITH(NOLOCK) ON dbo.RestoranMasaGruplari.Id = dbo.RestoranMasa.MasaGrupId
  INNER JOIN dbo.StokKarti WITH(NOLOCK) ON dbo.RestoranAdisyonHareket.StokKodu = dbo.StokKarti.StokKodu
  LEFT JOIN dbo.RestoranUrunVaryasyon WITH(NOLOCK) ON dbo.RestoranAdisyonHareket.VaryasyonId = dbo.RestoranUrunVaryasyon.Id
  WHERE dbo.RestoranAdisyon.Id = @AdisyonId";

            // The same payment subquery is evaluated for OdenenTutar and KalanTutar, so both
            // columns carry identical values on every line row of the bill.
            DataTable masaDetayTable = sqlBase.GetDataTable(sql2, XSet2);
            return masaDetayTable;
        }

        /// <summary>
        /// Looks up stock cards by PLU number and returns every StokKarti column plus the group and
        /// report code descriptions and the user-defined fields from StokKartiEk. All extra tables
        /// are LEFT JOINed, so a card with no StokKartiEk row or with unmatched codes still
        /// returns, with nulls in those columns. If no card has the PLU, the table is empty. If
        /// several share it, each appears.
        /// </summary>
        public DataTable StokBarkodBasimi(int pluNo)
        {
            var sqlBase = new MsSQLDatabase();
            Hashtable XSet2 = new Hashtable();

            string sql2 = @"SELECT 
                                StokKarti.*,
                                StokGrupKodu.GrupAciklama AS GrupKoduAciklama,
                                StokRaporKod1.GrupAciklama AS Kod1Aciklama,
                                StokRaporKod2.GrupAciklama AS Kod2Aciklama,
                                StokRaporKod3.GrupAciklama AS Kod3Aciklama,
                                StokRaporKod4.GrupAciklama AS Kod4Aciklama,
                                StokRaporKod5.GrupAciklama AS Kod5Aciklama,
                                StokKartiEk.KullaniciTanimliAlfaSaha1,
								StokKartiEk.KullaniciTanimliAlfaSaha2,
								StokKartiEk.KullaniciTanimliAlfaSaha3,
								StokKartiEk.KullaniciTanimliAlfaSaha4,
								StokKartiEk.KullaniciTanimliAlfaSaha5,
								StokKartiEk.KullaniciTanimliAlfaSaha6,
								StokKartiEk.KullaniciTanimliAlfaSaha7,
								StokKartiEk.KullaniciTanimliAlfaSaha8,
								StokKartiEk.KullaniciTanimliAlfaSaha9,
								StokKartiEk.KullaniciTanimliNumericSaha1,
								StokKartiEk.KullaniciTanimliNumericSaha2,
								StokKartiEk.KullaniciTanimliNumericSaha3,
								StokKartiEk.KullaniciTanimliNumericSaha4,
								StokKartiEk.KullaniciTanimliNumericSaha5,
								StokKartiEk.KullaniciTanimliNumericSaha6,
								StokKartiEk.KullaniciTanimliNumericSaha7,
								StokKartiEk.KullaniciTanimliNumericSaha8,
								StokKartiEk.KullaniciTanimliNumericSaha9
                             FROM StokKarti WITH(NOLOCK)
                             LEFT JOIN StokKartiEk WITH(NOLOCK) ON StokKarti.StokKodu = StokKartiEk.StokKodu
                             LEFT JOIN StokGrupKodu WITH(NOLOCK) ON StokKarti.GrupKodu = StokGrupKodu.GrupKodu
                             LEFT JOIN StokRaporKod1 WITH(NOLOCK) ON StokKarti.Kod1 = StokRaporKod1.GrupKodu
                             LEFT JOIN StokRaporKod2 WITH(NOLOCK) ON StokKarti.Kod2 = StokRaporKod2.GrupKodu
                             LEFT JOIN StokRaporKod3 WITH(NOLOCK) ON StokKarti.Kod3 = StokRaporKod3.GrupKodu
                             LEFT JOIN StokRaporKod4 WITH(NOLOCK) ON StokKarti.Kod4 = StokRaporKod4.GrupKodu
                             LEFT JOIN StokRaporKod5 WITH(NOLOCK) ON StokKarti.Kod5 = StokRaporKod5.GrupKodu
                             WHERE StokKarti.PluNo = @PluNo";

            // Adding the parameter after the SQL text is built is fine, because the Hashtable is
            // only read when GetDataTable runs.
            XSet2["@PluNo"] = pluNo;

            DataTable masaDetayTable = sqlBase.GetDataTable(sql2, XSet2);

            return masaDetayTable;
        }

        /// <summary>
        /// Same SELECT as the PLU overload, but it filters by a list of stock codes through an IN
        /// clause. It returns at most one row per matching StokKarti row, however often a code
        /// appears in the list.
        /// </summary>
        public DataTable StokBarkodBasimi(List<string> StokKods)
        {
            // Builds one placeholder name per code by position. For ["A","B","C"] this gives
            // @StokKodu0, @StokKodu1 and @StokKodu2, which are joined into
            // "@StokKodu0,@StokKodu1,@StokKodu2". Only these generated names go into the SQL text,
            // while the codes themselves travel as parameter values. A null list makes Select
            // throw ArgumentNullException. An empty list leaves the IN list empty, so callers need
            // to pass at least one code.
            List<string> stokParametreleri = StokKods.Select((s, i) => "@StokKodu" + i).ToList();

            string StokListesi = string.Join(",", stokParametreleri);
            
            var sqlBase = new MsSQLDatabase();

            Hashtable XSet2 = new Hashtable();

            // Pairs name i with code i. This holds because stokParametreleri was built from
            // StokKods in the same order and with the same count. Duplicate codes each get their
            // own parameter.
            for (int i = 0; i < StokKods.Count; i++)
            {
                XSet2[stokParametreleri[i]] = StokKods[i];
            }

            // The statement's only concatenated text is the placeholder list. A very long code
            // list can exceed SQL Server's limit of 2100 parameters per request.
            string sql2 = @"SELECT 
                                StokKarti.*,
                                StokGrupKodu.GrupAciklama AS GrupKoduAciklama,
                                StokRaporKod1.GrupAciklama AS Kod1Aciklama,
                                StokRaporKod2.GrupAciklama AS Kod2Aciklama,
                                StokRaporKod3.GrupAciklama AS Kod3Aciklama,
                                StokRaporKod4.GrupAciklama AS Kod4Aciklama,
                                StokRaporKod5.GrupAciklama AS Kod5Aciklama,
                                StokKartiEk.KullaniciTanimliAlfaSaha1,
								StokKartiEk.KullaniciTanimliAlfaSaha2,
								StokKartiEk.KullaniciTanimliAlfaSaha3,
								StokKartiEk.KullaniciTanimliAlfaSaha4,
								StokKartiEk.KullaniciTanimliAlfaSaha5,
								StokKartiEk.KullaniciTanimliAlfaSaha6,
								StokKartiEk.KullaniciTanimliAlfaSaha7,
								StokKartiEk.KullaniciTanimliAlfaSaha8,
								StokKartiEk.KullaniciTanimliAlfaSaha9,
								StokKartiEk.KullaniciTanimliNumericSaha1,
								StokKartiEk.KullaniciTanimliNumericSaha2,
								StokKartiEk.KullaniciTanimliNumericSaha3,
								StokKartiEk.KullaniciTanimliNumericSaha4,
								StokKartiEk.KullaniciTanimliNumericSaha5,
								StokKartiEk.KullaniciTanimliNumericSaha6,
								StokKartiEk.KullaniciTanimliNumericSaha7,
								StokKartiEk.KullaniciTanimliNumericSaha8,
								StokKartiEk.KullaniciTanimliNumericSaha9
                             FROM StokKarti WITH(NOLOCK)
                             LEFT JOIN StokKartiEk WITH(NOLOCK) ON StokKarti.StokKodu = StokKartiEk.StokKodu
                             LEFT JOIN StokGrupKodu WITH(NOLOCK) ON StokKarti.GrupKodu = StokGrupKodu.GrupKodu
                             LEFT JOIN StokRaporKod1 WITH(NOLOCK) ON StokKarti.Kod1 = StokRaporKod1.GrupKodu
                             LEFT JOIN StokRaporKod2 WITH(NOLOCK) ON StokKarti.Kod2 = StokRaporKod2.GrupKodu
                             LEFT JOIN StokRaporKod3 WITH(NOLOCK) ON StokKarti.Kod3 = StokRaporKod3.GrupKodu
                             LEFT JOIN StokRaporKod4 WITH(NOLOCK) ON StokKarti.Kod4 = StokRaporKod4.GrupKodu
                             LEFT JOIN StokRaporKod5 WITH(NOLOCK) ON StokKarti.Kod5 = StokRaporKod5.GrupKodu
                             WHERE StokKarti.StokKodu IN ("+StokListesi+")";

            // Duplicate matches from the LEFT JOINed code tables would repeat a stock card row
            // here, exactly as in the PLU overload.
            DataTable masaDetayTable = sqlBase.GetDataTable(sql2, XSet2);

            return masaDetayTable;
        }
    }
}
