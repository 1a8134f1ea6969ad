/*
 * Builds the data for three printed documents. Each method runs one parameterized SQL Server query
 * and returns the resulting DataTable. Each method creates its own MsSQLDatabase and Hashtable,
 * fills the Hashtable with the "@"-prefixed names that the query text references, then awaits
 * GetDataTable. No state is kept between calls and the calls need no order. The service document
 * query gives one row per item, the cash slip query one row per cash movement, and the receipt
 * query one row per payment line drawn from five sources.
 */
using System.Collections;
using System.Data;
using System.Threading.Tasks;

public partial class DizaynHelper
{
    /// <summary>
    /// Returns the service document with its customer and items flattened into one table. A
    /// document with three items yields three rows, and each row repeats the same header and
    /// customer columns. Both joins are INNER, so a document with no items, or whose CariKodu has
    /// no matching CariKarti row, yields no rows at all.
    /// </summary>
    public async Task<DataTable> ServisBelgesiSource(long servisId)
    {
        // A new MsSQLDatabase is made on every call; the three methods share no field or
        // connection object.
        MsSQLDatabase db = new MsSQLDatabase();
        Hashtable parameters = new Hashtable();
        // The key must match the @ServisId placeholder in the query text exactly, "@" included.
        // The id goes in as a parameter value rather than being spliced into the SQL text.
        parameters["@ServisId"] = servisId;

        // Aliases carry Belge_, Kalem_ and Cari_ prefixes according to their source table. Without
        // them, the document's Durumu and TeslimTarihi columns and the item's columns of the same
        // name would come back under identical names. The with(nolock) hints let the read go ahead
        // without waiting on locks held by other transactions, so rows still being written can
        // appear.
        string query = @"SELECT s.[ServisId] AS Belge_ServisId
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
        // The method resumes only after the query has produced the whole table; nothing is
        // filtered or reshaped afterwards.
        DataTable dt = await db.GetDataTable(query, parameters);

        return dt;
    }

    /// <summary>
    /// Returns the single cash movement picked by its Id, together with its customer, its sales rep
    /// and the customer's running balance. The stored one-letter codes are turned into display
    /// labels.
    /// </summary>
    public async Task<DataTable> KasaFisiSource(int kasaId)
    {
        MsSQLDatabase db = new MsSQLDatabase();
        Hashtable parameters = new Hashtable();
        // The int id is bound to @Id, which the query compares against KasaHareket.Id.
        parameters["@Id"] = kasaId;

        // FisTipi has only two outcomes: GCKod 'G' gives 'Tahsilat', and every other value, NULL
        // included, gives 'Tediye'. OdemeTipi maps seven Tip letters, such as 'E' to 'Çek', and
        // falls back to an empty string for any other letter. Both joins are LEFT, so a movement
        // whose Kod matches no customer still comes back, with NULL customer columns and a balance
        // of 0. CariBakiye is SUM(Borc) minus SUM(Alacak): 1500 of debit and 400 of credit give
        // 1100. With no rows the subtraction is NULL, and ISNULL turns it into 0.
        string query = @"select 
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
        DataTable dt = await db.GetDataTable(query, parameters);

        return dt;
    }

    /// <summary>
    /// Returns the payment lines of one HizliTahsilat document, limited to the company and branch
    /// in the caller's security model. The same FisNo under another company or branch is therefore
    /// not picked up. A null security argument throws NullReferenceException when its codes are
    /// read.
    /// </summary>
    public async Task<DataTable> HizliTahsilatMakbuzSource(Britevan.Center.RestApi.Models.Kernel.SecurityModel security, string fisNo)
    {
        MsSQLDatabase db = new MsSQLDatabase();
        Hashtable parameters = new Hashtable();
        parameters["@FisNo"] = fisNo;
        // SirketKodu and SubeKodu are matched against the header and again in every payment join.
        // A payment row from another company or branch therefore never attaches to this document.
        parameters["@SirketKodu"] = security.SirketKodu;
        parameters["@SubeKodu"] = security.SubeKodu;

        // Five UNION ALL branches read the same header and customer, and each adds one payment
        // source with a fixed OdemeTipi label. 'NAKİT' comes from KasaHareket rows of Tip 'H'.
        // 'KREDİ KARTI' comes from BankaHesapHareket rows with HareketTipi 0, and 'BANKA
        // HAVALE/EFT' from those with HareketTipi 1. The last two branches take Cek and Senet rows
        // tied to the same FisNo and customer. Only these two fill the CekSenet_ columns; the
        // others pad them with NULL so that every branch has the column count and order that UNION
        // ALL needs. Every branch keeps only GirisCikisKod 'G', so the BorcAlacak CASE resolves to
        // 'B'.
        string query = @"select * from (SELECT 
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

        // Each branch uses LEFT JOIN, so a branch with no matching payment still yields a row,
        // with NULL Tutar. The outer WHERE Tutar > 0 drops those rows, and rows with a zero amount
        // as well. A document paid 500 in cash and 300 by card gets one row each from the cash and
        // card branches, and the other three branches are dropped, leaving two rows. Two checks
        // would give two check rows.
        DataTable dt = await db.GetDataTable(query, parameters);

        // Every returned row repeats the header fields, the customer fields and CariBakiye.
        // Summing Tutar across the rows gives the total of the positive payment lines. ToplamTutar
        // is one header value repeated on each row, so adding it up would count it once per row.
        return dt;
    }


}
