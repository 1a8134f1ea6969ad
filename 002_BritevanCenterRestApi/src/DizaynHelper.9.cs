/*
 * Reads one HizliTahsilat voucher, picked by voucher number together with the caller's company and
 * branch codes, and returns it as a flat DataTable in which every row repeats the voucher header
 * and the customer card beside one payment line. HizliTediyeMakbuzSource serves vouchers whose
 * GirisCikisKod is 'C' and gathers their payment lines from six sources, while
 * CekAlindiBordroSource serves 'G' vouchers and lists the customer cheques attached to them. Both
 * methods follow the same path: a new MsSQLDatabase, a Hashtable of three named parameters, one
 * raw SQL string, and an awaited GetDataTable call. They share no state and can be called in any
 * order.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Britevan.Center.RestApi.Models.Kernel;
using Newtonsoft.Json.Linq;
using Britevan.Center.RestApi.Models.Common;
using Britevan.Center.RestApi.Models.Core;
using Britevan.Center.RestApi.Models.Sales;
using Britevan.Center.RestApi.Models.Finance;
using Hangfire;
using System.Web.WebPages;
using System.Data;
using System.Web.UI;
using System.Runtime.ConstrainedExecution;
using ZXing;
using QRCoder;
using System.Net.Mail;
using MimeKit;
using MailKit.Net.Smtp;
using MailKit;

public partial class DizaynHelper
{
    /// <summary>
    /// Each of the six UNION ALL branches reads the same voucher and customer, LEFT JOINs one
    /// payment source and stamps a fixed OdemeTipi label, so the result holds one row per matching
    /// payment line. Example: a voucher settled with 300 in cash and 700 by bank transfer yields
    /// two rows, 'NAKİT' with Tutar 300 and 'BANKA HAVALE/EFT' with Tutar 700, while the four
    /// cheque and note branches find no match and are dropped by the outer Tutar &gt; 0 filter.
    /// </summary>
    public async Task<DataTable> HizliTediyeMakbuzSource(SecurityModel security, string fisNo)
    {
        // A new database helper is created on every call, so nothing is carried over between
        // calls. The query reads every table WITH(NOLOCK), which in SQL Server can return rows
        // from transactions that have not yet committed.
        MsSQLDatabase db = new MsSQLDatabase();
        // Keys carry the @ prefix and must match the placeholder names in the SQL text exactly;
        // the same three names are reused by every UNION ALL branch, so renaming one means editing
        // all six WHERE clauses.
        Hashtable parameters = new Hashtable();

        // The voucher number goes in as a parameter value rather than being spliced into the SQL
        // text.
        parameters["@FisNo"] = fisNo;
        // SirketKodu and SubeKodu filter the HizliTahsilat row; each payment join also compares
        // its own company and branch with the voucher's, which keeps payment lines that share the
        // voucher number but belong to another branch out of the result.
        parameters["@SirketKodu"] = security.SirketKodu;
        // Company and branch come from the caller's security model, so a voucher number that
        // exists only under another company or branch returns no rows.
        parameters["@SubeKodu"] = security.SubeKodu;

        // The outer select wraps the union so that one WHERE Tutar > 0 applies to every branch: a
        // LEFT JOIN that found nothing leaves Tutar NULL, and NULL > 0 is not true, so empty
        // payment sources disappear along with zero or negative amounts. Because the filter keeps
        // GirisCikisKod = 'C', the CASE in the bank join always resolves to BorcAlacak 'A'. The
        // cash and bank branches fill every CekSenet_ column with NULL so all branches have the
        // same column count for UNION ALL, and the first branch's aliases name the result columns.
        string query = """
            select * from (SELECT 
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
            WHERE GirisCikisKod = 'C' 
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
            WHERE GirisCikisKod = 'C' 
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
            	'MÜŞTERİ ÇEKİ CİRO' AS OdemeTipi,
            	Cek.Tutar,
            	Cek.VerildiBodroNo AS OdemeKodu,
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
            LEFT JOIN Cek  WITH(NOLOCK) ON Cek.VerildiHizliTahsilatNo = ht.FisNo and Cek.SirketKodu = ht.SirketKodu and Cek.SubeKodu = ht.SubeKodu and Cek.VerilenKod = ht.CariKodu
            --LEFT JOIN Senet  WITH(NOLOCK) ON Senet.HizliTahsilatFisNo = ht.FisNo and Senet.SirketKodu = ht.SirketKodu and Senet.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu
            WHERE GirisCikisKod = 'C' 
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
            	'MÜŞTERİ SENETİ CİRO' AS OdemeTipi,
            	Senet.Tutar,
            	Senet.VerildiBodroNo AS OdemeKodu,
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
            LEFT JOIN Senet  WITH(NOLOCK) ON Senet.VerildiHizliTahsilatNo = ht.FisNo and Senet.SirketKodu = ht.SirketKodu and Senet.SubeKodu = ht.SubeKodu and Senet.VerilenKod = ht.CariKodu
            WHERE GirisCikisKod = 'C' 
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
            	'BORÇ ÇEKİ CİRO' AS OdemeTipi,
            	Cek.Tutar,
            	Cek.VerildiBodroNo AS OdemeKodu,
            	Cek.VadeTarihi AS CekSenet_VadeTarihi,
            	NULL AS CekSenet_AsilBorclu,
            	'A' AS CekSenet_AsilCiro,
            	Cek.SeriNo AS CekSenet_Seri,
            	Cek.Yeri AS CekSenet_Il,
            	Cek.CekBanka AS CekSenet_Ilce,
            	NULL AS CekSenet_Sube,
            	Cek.Iban AS CekSenet_Iban,
            	Cek.Aciklama1 AS CekSenet_Aciklama1,
            	Cek.Aciklama2 AS CekSenet_Aciklama2,
            	Cek.Aciklama3 AS CekSenet_Aciklama3
            FROM HizliTahsilat ht WITH(NOLOCK)
            INNER JOIN CariKarti c WITH(NOLOCK) ON ht.CariKodu = c.CariKodu
            --LEFT JOIN KasaHareket kh WITH(NOLOCK) ON kh.Tip = 'H' AND kh.GCKod = ht.GirisCikisKod AND kh.FisNo = ht.FisNo AND kh.SirketKodu = ht.SirketKodu AND kh.SubeKodu = ht.SubeKodu
            --LEFT JOIN BankaHesapHareket bh WITH(NOLOCK) ON bh.BelgeNo = ht.FisNo AND bh.HareketTipi = 0 AND bh.HareketTuru = 1 AND bh.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh.SirketKodu = ht.SirketKodu and bh.SubeKodu = ht.SubeKodu
            --LEFT JOIN BankaHesapHareket bh2 WITH(NOLOCK) ON bh2.BelgeNo = ht.FisNo AND bh2.HareketTipi = 1 AND bh2.HareketTuru = 1 AND bh2.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh2.SirketKodu = ht.SirketKodu and bh2.SubeKodu = ht.SubeKodu
            LEFT JOIN BorcCek Cek  WITH(NOLOCK) ON Cek.HizliTahsilatFisNo = ht.FisNo and Cek.SirketKodu = ht.SirketKodu and Cek.SubeKodu = ht.SubeKodu and Cek.VerilenKodu = ht.CariKodu
            --LEFT JOIN Senet  WITH(NOLOCK) ON Senet.HizliTahsilatFisNo = ht.FisNo and Senet.SirketKodu = ht.SirketKodu and Senet.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu
            WHERE GirisCikisKod = 'C' 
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
            	'BORÇ SENETİ CİRO' AS OdemeTipi,
            	Senet.Tutar,
            	Senet.VerildiBodroNo AS OdemeKodu,
            	Senet.VadeTarihi AS CekSenet_VadeTarihi,
            	NULL AS CekSenet_AsilBorclu,
            	'A' AS CekSenet_AsilCiro,
            	Senet.SenetNo AS CekSenet_Seri,
            	Senet.Yeri AS CekSenet_Il,
            	Senet.SenetYeri AS CekSenet_Ilce,
            	NULL AS CekSenet_Sube,
            	Senet.SenetYeri AS CekSenet_Iban,
            	Senet.Aciklama1 AS CekSenet_Aciklama1,
            	Senet.Aciklama2 AS CekSenet_Aciklama2,
            	Senet.Aciklama3 AS CekSenet_Aciklama3
            FROM HizliTahsilat ht WITH(NOLOCK)
            INNER JOIN CariKarti c WITH(NOLOCK) ON ht.CariKodu = c.CariKodu
            --LEFT JOIN KasaHareket kh WITH(NOLOCK) ON kh.Tip = 'H' AND kh.GCKod = ht.GirisCikisKod AND kh.FisNo = ht.FisNo AND kh.SirketKodu = ht.SirketKodu AND kh.SubeKodu = ht.SubeKodu
            --LEFT JOIN BankaHesapHareket bh WITH(NOLOCK) ON bh.BelgeNo = ht.FisNo AND bh.HareketTipi = 0 AND bh.HareketTuru = 1 AND bh.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh.SirketKodu = ht.SirketKodu and bh.SubeKodu = ht.SubeKodu
            --LEFT JOIN BankaHesapHareket bh2 WITH(NOLOCK) ON bh2.BelgeNo = ht.FisNo AND bh2.HareketTipi = 1 AND bh2.HareketTuru = 1 AND bh2.BorcAlacak = case when ht.GirisCikisKod = 'G' then 'B' else 'A' end and bh2.SirketKodu = ht.SirketKodu and bh2.SubeKodu = ht.SubeKodu
            --LEFT JOIN BorcCek Cek  WITH(NOLOCK) ON Cek.HizliTahsilatFisNo = ht.FisNo and Cek.SirketKodu = ht.SirketKodu and Cek.SubeKodu = ht.SubeKodu and Cek.VerilenKodu = ht.CariKodu
            LEFT JOIN BorcSenet Senet WITH(NOLOCK) ON Senet.HizliTahsilatFisNo = ht.FisNo and Senet.SirketKodu = ht.SirketKodu and Senet.SubeKodu = ht.SubeKodu and Senet.VerilenKodu = ht.CariKodu
            WHERE GirisCikisKod = 'C' 
            AND ht.FisNo = @FisNo
            AND ht.SirketKodu = @SirketKodu 
            AND ht.SubeKodu = @SubeKodu) AS AA WHERE Tutar > 0
            """;

        // CariBakiye in each row comes from a correlated subquery, SUM(Borc) - SUM(Alacak) over
        // the customer's CariHareket rows with no company or branch condition; for Borc 1000 and
        // Alacak 400 it is 600, and a customer with no movements gets 0 through ISNULL. No ORDER
        // BY is given, so the order of payment rows is not guaranteed, and a source with several
        // matching records, such as two endorsed cheques, contributes one row each.
        var dt = await db.GetDataTable(query, parameters);

        // The table is returned as produced, with header and customer columns repeated on each
        // payment row, so summing ToplamTutar across rows counts it once per row. In the two BORÇ
        // branches the cheque and note columns carry other fields, such as Cek.Yeri under
        // CekSenet_Il, Cek.CekBanka under CekSenet_Ilce and a literal 'A' under CekSenet_AsilCiro,
        // so those columns have to be read according to OdemeTipi.
        return dt;
    }

    /// <summary>
    /// Lists the customer cheques recorded on a 'G' voucher, one row per cheque, joined through
    /// HizliTahsilatFisNo and VerenKod rather than the Verildi columns used by the other method.
    /// Each row carries ToplamTutar, the sum of all those cheques, and YaziIleToplam, the value
    /// returned by dbo.FuncRakamToYazi for that sum. Example: cheques of 1500 and 2500 give two
    /// rows, each with ToplamTutar 4000.
    /// </summary>
    public async Task<DataTable> CekAlindiBordroSource(SecurityModel security, string fisNo)
    {
        // As above, a fresh helper per call keeps this method independent of
        // HizliTediyeMakbuzSource.
        MsSQLDatabase db = new MsSQLDatabase();
        // Same three parameter names as the other method; here each appears once, in the single
        // WHERE clause of this query.
        var parameters = new Hashtable();

        parameters["@FisNo"] = fisNo;
        parameters["@SirketKodu"] = security.SirketKodu;
        // Company and branch narrow the voucher; the cheque join and the ToplamTutar subquery
        // repeat the company and branch match against the voucher row, so cheques from another
        // branch that share the voucher number are neither listed nor counted.
        parameters["@SubeKodu"] = security.SubeKodu;


        // ToplamTutar here is not the voucher's own ht.ToplamTutar but a correlated subquery over
        // Cek using the same conditions as the LEFT JOIN, so it matches the listed cheques except
        // that it also counts rows the outer Tutar > 0 filter removes, such as a zero amount.
        // Placing FuncRakamToYazi in the outer select means it runs only for rows that survive
        // that filter. A voucher with no cheques leaves Tutar NULL from the LEFT JOIN and returns
        // an empty table. Unlike the joins, that subquery carries no NOLOCK hint.
        string query = """
            select *, dbo.FuncRakamToYazi(ToplamTutar) AS YaziIleToplam  from (
            SELECT 
            	ht.FisNo,
            	ht.Tarih,
            	ht.PlasiyerKodu,
            	ht.ProjeKodu,
            	ht.KayitAciklama,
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
                Cek.CekNo AS CekSenetNo,
            	Cek.AlindiBodroNo,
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
            	Cek.Aciklama3 AS CekSenet_Aciklama3,
                (select SUM(Tutar) from Cek WHERE Cek.HizliTahsilatFisNo = ht.FisNo and Cek.SirketKodu = ht.SirketKodu and Cek.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu) AS ToplamTutar
            FROM HizliTahsilat ht WITH(NOLOCK)
            INNER JOIN CariKarti c WITH(NOLOCK) ON ht.CariKodu = c.CariKodu
            LEFT JOIN Cek  WITH(NOLOCK) ON Cek.HizliTahsilatFisNo = ht.FisNo and Cek.SirketKodu = ht.SirketKodu and Cek.SubeKodu = ht.SubeKodu and Cek.VerenKod = ht.CariKodu
            WHERE GirisCikisKod = 'G' 
            AND ht.FisNo = @FisNo
            AND ht.SirketKodu = @SirketKodu 
            AND ht.SubeKodu = @SubeKodu) AS AA WHERE Tutar > 0
            """;

        // Rows come back in no guaranteed order, since the query has no ORDER BY; CariBakiye is
        // computed per customer exactly as in HizliTediyeMakbuzSource.
        var dt = await db.GetDataTable(query, parameters);

        // Returned unchanged; every row repeats the voucher header, the customer columns and the
        // same ToplamTutar and YaziIleToplam values.
        return dt;
    }
}
