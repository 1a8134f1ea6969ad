/*
 * Three report data sources, each building one fixed SQL query, binding its inputs as named
 * parameters in a Hashtable, and returning whatever table MsSQLDatabase.GetDataTable produces. The
 * methods share no state and can be called in any order. Each call creates its own database
 * object. Column aliases carry prefixes such as Belge_, Kalem_, Cari_ and CekSenet_, so a report
 * bound to the table can tell apart fields that have the same name in different source tables. The
 * quick collection query is scoped by the company and branch codes taken from the caller's
 * SecurityModel.
 */
namespace Britevan.Center.RestApi {
	using System.Collections;
	using Britevan.Center.RestApi.Models.Kernel;
	using System.Data;
	/// <summary>
	/// Report Designer Helper Class
	/// </summary>
	public partial class DizaynHelper {

		#region ServisBelgesi Source

		/// <summary>
		/// Retrieves the source data table for the service document based on the specified service ID.
		/// </summary>
		/// <param name="servisId">The ID of the service.</param>
		/// <returns>The data table containing the service document source data.</returns>
		public DataTable ServisBelgesiSource( long servisId ) {
			// A fresh database object per call, so nothing carries over between calls or between
			// the three methods.
			MsSQLDatabase _veriTabaniNesnesi = new MsSQLDatabase();
			Hashtable _parametreler          = new Hashtable();
			// The key includes the @ prefix so it matches the @ServisId placeholder in the query
			// text exactly. The id travels as a parameter instead of being spliced into the SQL
			// string.
			_parametreler[ "@ServisId" ] = servisId;
			// Both joins are INNER, so a document whose CariKodu has no customer card, or which
			// has no line items, yields an empty table. Otherwise there is one row per line item,
			// with the header and customer columns repeated on each; a document with 3 items gives
			// 3 rows. The Belge_ and Kalem_ prefixes keep the header and item versions of Durumu
			// and TeslimTarihi apart.
			string _query = @"SELECT s.[ServisId] AS Belge_ServisId
      ,s.[BelgeNo] AS Belge_BelgeNo
      ,s.[Tarih] AS Belge_Tarih
      ,s.[CariKodu] AS Belge_CariKodu	  
      ,s.[Durumu] AS Belge_Durumu
      ,s.[TeslimTarihi] AS Belge_TeslimTarihi     
      ,s.[KayitYapan] AS Belge_KayitYapan
      ,s.[KayitTarihi] AS Belge_KayitTarihi 
	  ,k.[ServisKalemId] AS Kalem_KalemId      
      ,k.[KilitKodu] AS Kalem_KilitKodu
      ,k.[UrunModeli] AS Kalem_UrunModeli
      ,k.[MemoryKartSifresi] AS Kalem_MemoryKartSifresi
      ,k.[BataryaSeriNo] AS Kalem_BataryaSeriNo
      ,k.[Imei] AS Kalem_Imei
      ,k.[UrunSeriNo] AS Kalem_UrunSeriNo
      ,k.[CihazlaTeslimEdilenParcalar] AS Kalem_CihazlaTeslimEdilenParcalar
      ,k.[GarantiHariciBirakilanDurum] AS Kalem_GarantiHariciBirakilanDurum
      ,k.[CihazArizaBilgisi] AS Kalem_CihazArizaBilgisi
      ,k.[Diger] AS Kalem_Diger
      ,k.[Durumu] AS Kalem_Durumu
      ,k.[TeslimTarihi] AS Kalem_TeslimTarihi
	  ,c.[CariIsim] AS Cari_CariIsim
	  ,c.[Acik1] AS Cari_Acik1
	  ,c.[Acik2] AS Cari_Acik2
	  ,c.[Acik3] AS Cari_Acik3
	  ,c.[CariAdres] AS Cari_CariAdres
	  ,c.[CariIl] AS Cari_CariIl
	  ,c.[CariIlce] AS Cari_CariIlce
	  ,c.[CariTelefon] AS Cari_CariTelefon
	  ,c.[Email] AS Cari_Email
	  ,c.[Faks] AS Cari_Faks
	  ,c.[TcKimlikNo] AS Cari_TcKimlikNo
	  ,c.[VergiDairesi] AS Cari_VergiDairesi
	  ,c.[VergiNumarasi] AS Cari_VergiNumarasi	  
  FROM [dbo].[ServisBelgeleri] s with(nolock)
  INNER JOIN [dbo].[CariKarti] c with(nolock) on s.CariKodu = c.CariKodu
  INNER JOIN [dbo].[ServisBelgeKalemleri] k  with(nolock) on s.ServisId = k.ServisId
                            WHERE s.ServisId = @ServisId";

			// The table is returned as built by GetDataTable; this method adds no row-count check,
			// so callers must handle zero rows themselves.
			DataTable _dt = _veriTabaniNesnesi.GetDataTable(_query, _parametreler);
			return _dt;
		}
		#endregion

		#region KasaFisi Source
		/// <summary>
		/// Retrieves the source data table for the cash slip with the specified cash ID.
		/// </summary>
		/// <param name="kasaId">The ID of the cash slip.</param>
		/// <returns>The data table containing the cash slip source data.</returns>
		public DataTable KasaFisiSource( int kasaId ) {
			// Same pattern as the service document source: a new database object and a parameter
			// table for a single-row lookup.
			MsSQLDatabase _veriTabaniNesnesi = new MsSQLDatabase();
			Hashtable _parametreler 		 = new  Hashtable();
			// kasaId is an int, unlike servisId, and is matched against KasaHareket.Id.
			_parametreler[ "@Id" ] = kasaId;
			// FisTipi maps GCKod 'G' to Tahsilat and every other value, NULL included, to Tediye.
			// OdemeTipi maps the seven listed Tip letters to labels; any other letter gives an
			// empty string. Both joins are LEFT, so a movement with no matching customer or
			// Plasiyer row still comes back, with those columns NULL. CariBakiye is the customer's
			// total Borc minus total Alacak. For Borc rows of 500 and 200 and an Alacak row of
			// 300, it is 700 - 300 = 400. ISNULL turns a NULL result, such as a customer with no
			// CariHareket rows, into 0.
			string _query = @"select 
                            case when KasaHareket.GCKod = 'G' THEN 'Tahsilat' ELSE 'Tediye' end as FisTipi,
                        	case when KasaHareket.Tip = 'M'THEN 'Muhtelif'
                        		 when KasaHareket.Tip = 'E' THEN 'Çek'
                        		 when KasaHareket.Tip = 'S' THEN 'Senet'
                        		 when KasaHareket.Tip = 'T' THEN 'Kasa Transfer'
                        		 when KasaHareket.Tip = 'B' THEN 'Banka'
                        		 when KasaHareket.Tip = 'C' THEN 'Cari'
                        		 when KasaHareket.Tip = 'F' THEN 'Fatura' else '' end AS OdemeTipi,
                        	KasaHareket.Tarih,
                        	KasaHareket.Zaman,
                        	KasaHareket.FisNo,
                        	KasaHareket.Tutar,
                        	dbo.FuncRakamToYazi(KasaHareket.Tutar) AS YaziIleToplam,
                        	KasaHareket.Kod,
                        	KasaHareket.KayitTarihi,
                        	KasaHareket.KayitYapan,
                        	KasaHareket.DuzeltmeTarihi,
                        	KasaHareket.DuzeltmeYapan,
                        	KasaHareket.PlasiyerKodu,
                        	Plasiyer.PlasiyerAciklama,
                        	CariKarti.CariKodu,
                        	CariKarti.CariIsim,
                        	CariKarti.CariAdres,
                        	CariKarti.CariIl,
                        	CariKarti.CariIlce,
                        	CariKarti.CariTelefon,
                        	CariKarti.Email,
                        	CariKarti.Faks,
                        	CariKarti.TcKimlikNo,
                        	CariKarti.VergiDairesi,
                        	CariKarti.VergiNumarasi,
                        	ISNULL((SELECT SUM(Borc) - SUM(Alacak) FROM CariHareket WITH(NOLOCK) WHERE CariKodu = CariKarti.CariKodu), 0) AS CariBakiye 
                        from KasaHareket WITH(NOLOCK)
                        LEFT JOIN CariKarti WITH(NOLOCK) ON KasaHareket.Kod = CariKarti.CariKodu
                        LEFT JOIN Plasiyer WITH(NOLOCK) ON KasaHareket.PlasiyerKodu = Plasiyer.PlasiyerKodu
                        WHERE KasaHareket.Id = @Id";
						
			// At most the rows matching the given Id are returned; an unknown Id gives an empty
			// table rather than an error.
			DataTable _dt = _veriTabaniNesnesi.GetDataTable(_query, _parametreler);
			return _dt;
		}
		#endregion

		#region HizliTahsilatMakbuz Source
		/// <summary>
		/// Retrieves the source data table for the quick collection receipt with the specified slip number.
		/// </summary>
		/// <param name="security">The security model.</param>
		/// <param name="fisNo">The slip number of the quick collection receipt.</param>
		/// <returns>The data table containing the quick collection receipt source data.</returns>
		public DataTable HizliTahsilatMakbuzSource(SecurityModel security, string fisNo ) {
			// One parameter table holds the slip number and the caller's company and branch codes,
			// all of which every branch of the union uses.
			MsSQLDatabase _veriTabaniNesnesi = new MsSQLDatabase();
			Hashtable _parametreler 		 = new  Hashtable();
			// The slip number alone does not identify a receipt here; every branch also filters on
			// SirketKodu and SubeKodu, so the same FisNo in another branch of the company is never
			// picked up.
			_parametreler[ "@FisNo" ] 		 = fisNo;
			// security is dereferenced directly, so a null SecurityModel throws a
			// NullReferenceException before any query runs.
			_parametreler[ "@SirketKodu" ] 	 = security.SirketKodu;
			_parametreler[ "@SubeKodu" ] 	 = security.SubeKodu;
			string _query = @"select * from (SELECT 
	ht.FisNo,
	ht.Tarih,
	ht.PlasiyerKodu,
	ht.ProjeKodu,
	ht.KayitAciklama,
	ht.ToplamTutar,
    ISNULL((SELECT SUM(Borc) - SUM(Alacak) FROM CariHareket WITH(NOLOCK) WHERE CariKodu = c.CariKodu), 0) AS CariBakiye,
	c.CariKodu AS Cari_CariKodu,
	c.CariIsim AS Cari_CariIsim,
	c.CariAdres AS Cari_CariAdres,
	c.CariIl AS Cari_CariIl,
	c.CariIlce AS Cari_CariIlce,
	c.CariTelefon AS Cari_CariTelefon,
	c.Email AS Cari_CariEmail,
	c.Faks AS Cari_Faks,
	c.TcKimlikNo AS Cari_TcKimlikNo,
	c.VergiDairesi AS Cari_VergiDairesi,
	c.VergiNumarasi AS Cari_VergiNumarasi,
	'NAKİT' AS OdemeTipi,
	kh.Tutar,
	kh.KasaKodu AS OdemeKodu,
	NULL AS CekSenet_VadeTarihi,
	NULL AS CekSenet_AsilBorclu,
	NULL AS CekSenet_AsilCiro,
	NULL AS CekSenet_Seri,
	NULL AS CekSenet_Il,
	NULL AS CekSenet_Ilce,
	NULL AS CekSenet_Sube,
	NULL AS CekSenet_Iban,
	NULL AS CekSenet_Aciklama1,
	NULL AS CekSenet_Aciklama2,
	NULL AS CekSenet_Aciklama3
FROM HizliTahsilat ht WITH(NOLOCK)
INNER JOIN CariKarti c WITH(NOLOCK) ON ht.CariKodu = c.CariKodu
LEFT JOIN KasaHareket kh WITH(NOLOCK) ON kh.Tip = 'H' AND kh.GCKod = ht.GirisCikisKod AND kh.FisNo = ht.FisNo AND kh.SirketKodu = ht.SirketKodu AND kh.SubeKodu = ht.SubeKodu
--LEFT JOIN BankaHesapHareket bh WITH(NOLOCK) ON bh.BelgeNo = ht.FisNo AND bh.HareketTipi = 0 AND bh.HareketTuru = 1 AND bh.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh.SirketKodu = ht.SirketKodu and bh.SubeKodu = ht.SubeKodu
--LEFT JOIN BankaHesapHareket bh2 WITH(NOLOCK) ON bh2.BelgeNo = ht.FisNo AND bh2.HareketTipi = 1 AND bh2.HareketTuru = 1 AND bh2.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh2.SirketKodu = ht.SirketKodu and bh2.SubeKodu = ht.SubeKodu
--LEFT JOIN Cek  WITH(NOLOCK) ON Cek.HizliTahsilatFisNo = ht.FisNo and Cek.SirketKodu = ht.SirketKodu and Cek.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu
--LEFT JOIN Senet  WITH(NOLOCK) ON Senet.HizliTahsilatFisNo = ht.FisNo and Senet.SirketKodu = ht.SirketKodu and Senet.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu
WHERE GirisCikisKod = 'G' 
AND ht.FisNo = @FisNo
AND ht.SirketKodu = @SirketKodu 
AND ht.SubeKodu = @SubeKodu
UNION ALL
SELECT 
	ht.FisNo,
	ht.Tarih,
	ht.PlasiyerKodu,
	ht.ProjeKodu,
	ht.KayitAciklama,
	ht.ToplamTutar,
 ISNULL((SELECT SUM(Borc) - SUM(Alacak) FROM CariHareket WITH(NOLOCK) WHERE CariKodu = c.CariKodu), 0) AS CariBakiye,
	c.CariKodu AS Cari_CariKodu,
	c.CariIsim AS Cari_CariIsim,
	c.CariAdres AS Cari_CariAdres,
	c.CariIl AS Cari_CariIl,
	c.CariIlce AS Cari_CariIlce,
	c.CariTelefon AS Cari_CariTelefon,
	c.Email AS Cari_CariEmail,
	c.Faks AS Cari_Faks,
	c.TcKimlikNo AS Cari_TcKimlikNo,
	c.VergiDairesi AS Cari_VergiDairesi,
	c.VergiNumarasi AS Cari_VergiNumarasi,
	'KREDİ KARTI' AS OdemeTipi,
	bh.Tutar,
	bh.HesapKodu AS OdemeKodu,
	NULL AS CekSenet_VadeTarihi,
	NULL AS CekSenet_AsilBorclu,
	NULL AS CekSenet_AsilCiro,
	NULL AS CekSenet_Seri,
	NULL AS CekSenet_Il,
	NULL AS CekSenet_Ilce,
	NULL AS CekSenet_Sube,
	NULL AS CekSenet_Iban,
	NULL AS CekSenet_Aciklama1,
	NULL AS CekSenet_Aciklama2,
	NULL AS CekSenet_Aciklama3
FROM HizliTahsilat ht WITH(NOLOCK)
INNER JOIN CariKarti c WITH(NOLOCK) ON ht.CariKodu = c.CariKodu
--LEFT JOIN KasaHareket kh WITH(NOLOCK) ON kh.Tip = 'H' AND kh.GCKod = ht.GirisCikisKod AND kh.FisNo = ht.FisNo AND kh.SirketKodu = ht.SirketKodu AND kh.SubeKodu = ht.SubeKodu
LEFT JOIN BankaHesapHareket bh WITH(NOLOCK) ON bh.BelgeNo = ht.FisNo AND bh.HareketTipi = 0 AND bh.HareketTuru = 1 AND bh.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh.SirketKodu = ht.SirketKodu and bh.SubeKodu = ht.SubeKodu
--LEFT JOIN BankaHesapHareket bh2 WITH(NOLOCK) ON bh2.BelgeNo = ht.FisNo AND bh2.HareketTipi = 1 AND bh2.HareketTuru = 1 AND bh2.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh2.SirketKodu = ht.SirketKodu and bh2.SubeKodu = ht.SubeKodu
--LEFT JOIN Cek  WITH(NOLOCK) ON Cek.HizliTahsilatFisNo = ht.FisNo and Cek.SirketKodu = ht.SirketKodu and Cek.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu
--LEFT JOIN Senet  WITH(NOLOCK) ON Senet.HizliTahsilatFisNo = ht.FisNo and Senet.SirketKodu = ht.SirketKodu and Senet.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu
WHERE GirisCikisKod = 'G' 
AND ht.FisNo = @FisNo
AND ht.SirketKodu = @SirketKodu 
AND ht.SubeKodu = @SubeKodu
UNION ALL
SELECT 
	ht.FisNo,
	ht.Tarih,
	ht.PlasiyerKodu,
	ht.ProjeKodu,
	ht.KayitAciklama,
	ht.ToplamTutar,
 ISNULL((SELECT SUM(Borc) - SUM(Alacak) FROM CariHareket WITH(NOLOCK) WHERE CariKodu = c.CariKodu), 0) AS CariBakiye,
	c.CariKodu AS Cari_CariKodu,
	c.CariIsim AS Cari_CariIsim,
	c.CariAdres AS Cari_CariAdres,
	c.CariIl AS Cari_CariIl,
	c.CariIlce AS Cari_CariIlce,
	c.CariTelefon AS Cari_CariTelefon,
	c.Email AS Cari_CariEmail,
	c.Faks AS Cari_Faks,
	c.TcKimlikNo AS Cari_TcKimlikNo,
	c.VergiDairesi AS Cari_VergiDairesi,
	c.VergiNumarasi AS Cari_VergiNumarasi,
	'BANKA HAVALE/EFT' AS OdemeTipi,
	bh2.Tutar,
	bh2.HesapKodu AS OdemeKodu,
	NULL AS CekSenet_VadeTarihi,
	NULL AS CekSenet_AsilBorclu,
	NULL AS CekSenet_AsilCiro,
	NULL AS CekSenet_Seri,
	NULL AS CekSenet_Il,
	NULL AS CekSenet_Ilce,
	NULL AS CekSenet_Sube,
	NULL AS CekSenet_Iban,
	NULL AS CekSenet_Aciklama1,
	NULL AS CekSenet_Aciklama2,
	NULL AS CekSenet_Aciklama3
FROM HizliTahsilat ht WITH(NOLOCK)
INNER JOIN CariKarti c WITH(NOLOCK) ON ht.CariKodu = c.CariKodu
--LEFT JOIN KasaHareket kh WITH(NOLOCK) ON kh.Tip = 'H' AND kh.GCKod = ht.GirisCikisKod AND kh.FisNo = ht.FisNo AND kh.SirketKodu = ht.SirketKodu AND kh.SubeKodu = ht.SubeKodu
--LEFT JOIN BankaHesapHareket bh WITH(NOLOCK) ON bh.BelgeNo = ht.FisNo AND bh.HareketTipi = 0 AND bh.HareketTuru = 1 AND bh.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh.SirketKodu = ht.SirketKodu and bh.SubeKodu = ht.SubeKodu
LEFT JOIN BankaHesapHareket bh2 WITH(NOLOCK) ON bh2.BelgeNo = ht.FisNo AND bh2.HareketTipi = 1 AND bh2.HareketTuru = 1 AND bh2.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh2.SirketKodu = ht.SirketKodu and bh2.SubeKodu = ht.SubeKodu
--LEFT JOIN Cek  WITH(NOLOCK) ON Cek.HizliTahsilatFisNo = ht.FisNo and Cek.SirketKodu = ht.SirketKodu and Cek.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu
--LEFT JOIN Senet  WITH(NOLOCK) ON Senet.HizliTahsilatFisNo = ht.FisNo and Senet.SirketKodu = ht.SirketKodu and Senet.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu
WHERE GirisCikisKod = 'G' 
AND ht.FisNo = @FisNo
AND ht.SirketKodu = @SirketKodu 
AND ht.SubeKodu = @SubeKodu
UNION ALL
SELECT 
	ht.FisNo,
	ht.Tarih,
	ht.PlasiyerKodu,
	ht.ProjeKodu,
	ht.KayitAciklama,
	ht.ToplamTutar,
 ISNULL((SELECT SUM(Borc) - SUM(Alacak) FROM CariHareket WITH(NOLOCK) WHERE CariKodu = c.CariKodu), 0) AS CariBakiye,
	c.CariKodu AS Cari_CariKodu,
	c.CariIsim AS Cari_CariIsim,
	c.CariAdres AS Cari_CariAdres,
	c.CariIl AS Cari_CariIl,
	c.CariIlce AS Cari_CariIlce,
	c.CariTelefon AS Cari_CariTelefon,
	c.Email AS Cari_CariEmail,
	c.Faks AS Cari_Faks,
	c.TcKimlikNo AS Cari_TcKimlikNo,
	c.VergiDairesi AS Cari_VergiDairesi,
	c.VergiNumarasi AS Cari_VergiNumarasi,
	'MÜŞTERİ ÇEKİ' AS OdemeTipi,
	Cek.Tutar,
	Cek.AlindiBodroNo AS OdemeKodu,
	Cek.VadeTarihi AS CekSenet_VadeTarihi,
	Cek.AsilBorclu AS CekSenet_AsilBorclu,
	Cek.AsilCiro AS CekSenet_AsilCiro,
	Cek.CekSeri AS CekSenet_Seri,
	Cek.CekIl AS CekSenet_Il,
	Cek.CekIlce AS CekSenet_Ilce,
	Cek.CekSube AS CekSenet_Sube,
	Cek.Iban AS CekSenet_Iban,
	Cek.Aciklama1 AS CekSenet_Aciklama1,
	Cek.Aciklama2 AS CekSenet_Aciklama2,
	Cek.Aciklama3 AS CekSenet_Aciklama3
FROM HizliTahsilat ht WITH(NOLOCK)
INNER JOIN CariKarti c WITH(NOLOCK) ON ht.CariKodu = c.CariKodu
--LEFT JOIN KasaHareket kh WITH(NOLOCK) ON kh.Tip = 'H' AND kh.GCKod = ht.GirisCikisKod AND kh.FisNo = ht.FisNo AND kh.SirketKodu = ht.SirketKodu AND kh.SubeKodu = ht.SubeKodu
--LEFT JOIN BankaHesapHareket bh WITH(NOLOCK) ON bh.BelgeNo = ht.FisNo AND bh.HareketTipi = 0 AND bh.HareketTuru = 1 AND bh.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh.SirketKodu = ht.SirketKodu and bh.SubeKodu = ht.SubeKodu
--LEFT JOIN BankaHesapHareket bh2 WITH(NOLOCK) ON bh2.BelgeNo = ht.FisNo AND bh2.HareketTipi = 1 AND bh2.HareketTuru = 1 AND bh2.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh2.SirketKodu = ht.SirketKodu and bh2.SubeKodu = ht.SubeKodu
LEFT JOIN Cek  WITH(NOLOCK) ON Cek.HizliTahsilatFisNo = ht.FisNo and Cek.SirketKodu = ht.SirketKodu and Cek.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu
--LEFT JOIN Senet  WITH(NOLOCK) ON Senet.HizliTahsilatFisNo = ht.FisNo and Senet.SirketKodu = ht.SirketKodu and Senet.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu
WHERE GirisCikisKod = 'G' 
AND ht.FisNo = @FisNo
AND ht.SirketKodu = @SirketKodu 
AND ht.SubeKodu = @SubeKodu
UNION ALL
SELECT 
	ht.FisNo,
	ht.Tarih,
	ht.PlasiyerKodu,
	ht.ProjeKodu,
	ht.KayitAciklama,
	ht.ToplamTutar,
 ISNULL((SELECT SUM(Borc) - SUM(Alacak) FROM CariHareket WITH(NOLOCK) WHERE CariKodu = c.CariKodu), 0) AS CariBakiye,
	c.CariKodu AS Cari_CariKodu,
	c.CariIsim AS Cari_CariIsim,
	c.CariAdres AS Cari_CariAdres,
	c.CariIl AS Cari_CariIl,
	c.CariIlce AS Cari_CariIlce,
	c.CariTelefon AS Cari_CariTelefon,
	c.Email AS Cari_CariEmail,
	c.Faks AS Cari_Faks,
	c.TcKimlikNo AS Cari_TcKimlikNo,
	c.VergiDairesi AS Cari_VergiDairesi,
	c.VergiNumarasi AS Cari_VergiNumarasi,
	'MÜŞTERİ SENETİ' AS OdemeTipi,
	Senet.Tutar,
	Senet.AlindiBodroNo AS OdemeKodu,
	Senet.VadeTarihi AS CekSenet_VadeTarihi,
	Senet.AsilBorclu AS CekSenet_AsilBorclu,
	Senet.AsilCiro AS CekSenet_AsilCiro,
	Senet.SenetSeri AS CekSenet_Seri,
	Senet.SenetIl AS CekSenet_Il,
	Senet.SenetIlce AS CekSenet_Ilce,
	Senet.SenetSube AS CekSenet_Sube,
	Senet.Iban AS CekSenet_Iban,
	Senet.Aciklama1 AS CekSenet_Aciklama1,
	Senet.Aciklama2 AS CekSenet_Aciklama2,
	Senet.Aciklama3 AS CekSenet_Aciklama3
FROM HizliTahsilat ht WITH(NOLOCK)
INNER JOIN CariKarti c WITH(NOLOCK) ON ht.CariKodu = c.CariKodu
--LEFT JOIN KasaHareket kh WITH(NOLOCK) ON kh.Tip = 'H' AND kh.GCKod = ht.GirisCikisKod AND kh.FisNo = ht.FisNo AND kh.SirketKodu = ht.SirketKodu AND kh.SubeKodu = ht.SubeKodu
--LEFT JOIN BankaHesapHareket bh WITH(NOLOCK) ON bh.BelgeNo = ht.FisNo AND bh.HareketTipi = 0 AND bh.HareketTuru = 1 AND bh.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh.SirketKodu = ht.SirketKodu and bh.SubeKodu = ht.SubeKodu
--LEFT JOIN BankaHesapHareket bh2 WITH(NOLOCK) ON bh2.BelgeNo = ht.FisNo AND bh2.HareketTipi = 1 AND bh2.HareketTuru = 1 AND bh2.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh2.SirketKodu = ht.SirketKodu and bh2.SubeKodu = ht.SubeKodu
--LEFT JOIN Cek  WITH(NOLOCK) ON Cek.HizliTahsilatFisNo = ht.FisNo and Cek.SirketKodu = ht.SirketKodu and Cek.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu
LEFT JOIN Senet  WITH(NOLOCK) ON Senet.HizliTahsilatFisNo = ht.FisNo and Senet.SirketKodu = ht.SirketKodu and Senet.SubeKodu = ht.SubeKodu and Senet.VerenKod = ht.CariKodu
WHERE GirisCikisKod = 'G' 
AND ht.FisNo = @FisNo
AND ht.SirketKodu = @SirketKodu 
AND ht.SubeKodu = @SubeKodu) AS AA WHERE Tutar > 0";
						
			// An empty table here means no payment row with a positive amount was found for that
			// slip in the caller's company and branch. A missing slip and a slip whose payments
			// all fail to join look the same.
			DataTable _dt = _veriTabaniNesnesi.GetDataTable(_query, _parametreler);
			// Rows come back in no guaranteed order, since the query has no ORDER BY over the
			// union.
			return _dt;
		}
		#endregion

	}
}
