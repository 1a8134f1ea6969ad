/*
 * Handles the packing stage of warehouse orders: it adds or replaces the packed quantity and
 * serial rows of one stock item, deletes package content rows and packages, and lists each
 * collected item of an order with its ordered, collected and packed amounts. Every endpoint first
 * resolves the token through Helper.TokenKontrol and stops with its error when no security object
 * comes back. Non-admin users then pass a named permission check, and the request is let through
 * when no permission record is returned. Scanned codes may be barcodes or serial numbers, and
 * StokIslemler turns them into a stock code before any query runs. Database work goes through
 * MsSQLDatabase with Hashtable parameters.
 */
using Britevan.Center.RestApi.Models;
using Britevan.Center.RestApi.Models.Depo;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class DepoController : ApiController
    {

        /// <summary>
        /// Saves the packed amount of one stock item for an order in two stages. It first checks
        /// the amount against the picking movements and the item's serial rules, then either queues
        /// a new SiparisPaketIcerik row with its serial rows or updates the existing row and
        /// rebuilds its serial rows. The queued writes then go to InsertTransaction and
        /// UpdateTransaction.
        /// </summary>
        [HttpPost, Route("api/depo/{token}/paket/{siparisId}/urunlerEkle")]
        [ResponseType(typeof(IResult))]
        public async Task<IResult> SiparisPaketUrunlerEkle(string token, long siparisId, [FromBody] SiparisPaketIcerikModel paket)
        {
            // Any exception below is reduced to the generic failure message, and only ex.Message
            // goes to the console.
            try
            {
                var error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                // The true flag goes to ErrorResult together with the token error text, which
                // keeps token failures apart from the other errors this method returns.
                if (security == null) return new ErrorResult(true, error);

                // Admins skip the permission lookup. Other users need InsertIslem on "Toplama
                // Listesi", and a null permission record lets them through.
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if (!yetki.InsertIslem) return new ErrorResult($"{Resources.Resource.YetkisizIslem}:\n{Resources.Resource.KullaniciDepoSiparisToplamaYetkisiYok}");
                    }
                }

                string seriNo = "";
                // The scanned value is first treated as a barcode. When it matches one, StokKodu
                // is replaced with the real stock code, so the serial lookup below gets either
                // that code or the raw input.
                string barkodToStokKodu = await  StokIslemler.BarkodtanStokKoduBul(paket.StokKodu);
                if (!string.IsNullOrEmpty(barkodToStokKodu))
                {
                    paket.StokKodu = barkodToStokKodu;
                }
                // When the value resolves as a serial number, the raw input is kept as the serial
                // and StokKodu becomes the stock code it belongs to.
                string seriToStokKodu = await StokIslemler.SeridenStokKoduBul(paket.StokKodu);
                if (!string.IsNullOrEmpty(seriToStokKodu))
                {
                    seriNo = paket.StokKodu;
                    paket.StokKodu = seriToStokKodu;
                    // A serial list sent by the client is left as it is. Only when none was sent
                    // does the scanned serial become the single serial row, carrying the whole
                    // requested Miktar.
                    if (paket.Seris == null)
                    {
                        paket.Seris = new List<ToplamaSeri>();
                        paket.Seris.Add(new ToplamaSeri
                        {
                            SeriNo = seriNo,
                            Miktar = paket.Miktar,
                        });
                    }


                }


                // Toplanan miktarı kontrol et
                #region Kontrol

                var kontrolQuery = @"with paket as (
	SELECT StokKodu,
	sp.SiparisTipi,
            ISNULL(SUM(Miktar), 0) as PaketlenenMiktar
        FROM SiparisPaketIcerik spi with(nolock) inner join SiparisPaket sp with(nolock) on spi.PaketId = sp.Id
		where  sp.SiparisId = @SiparisId
    GROUP BY StokKodu, SiparisTipi
)
select 
    sth.StokKodu,
    sk.StokAdi,
    ISNULL(spi.PaketlenenMiktar, 0) as PaketlenenMiktar,
    sth.DepoKodu,
    SUM(sth.SiparisMiktar) as SiparisMiktar,
    SUM(sth.ToplananMiktar) as ToplananMiktar,
    SUM(sth.SiparisMiktar) - SUM(sth.ToplananMiktar) as Fark
from SiparisToplamaHareket sth with(nolock)
left join StokKarti sk with(nolock) on sth.StokKodu = sk.StokKodu
LEFT JOIN paket spi on sth.StokKodu = spi.StokKodu and spi.SiparisTipi = sth.SiparisTipi
where sth.SiparisId = @SiparisId
and sth.StokKodu = @StokKodu
group by sth.StokKodu, sk.StokAdi, spi.PaketlenenMiktar, sth.DepoKodu";

                // The control query checks only the picking movements of this stock code in this
                // order. The paket CTE totals the amount already packed per stock code and order
                // type.
                var db = new MsSQLDatabase();
                var parameters = new Hashtable();
                parameters["@SiparisId"] = siparisId;
                parameters["@StokKodu"] = paket.StokKodu;

                var dt = await db.GetDataTable(kontrolQuery, parameters);

                // An empty result means no picking movement exists for this stock code in this
                // order, so the item is rejected as not belonging to the order.
                if (dt.Rows.Count == 0)
                {
                    return new ErrorResult(Resources.Resource.SiparislerPaketUrunlerEkleÜrünSiparisAitDegil);
                }

                // Only the first row is read. The query also groups by DepoKodu, so an item picked
                // from more than one depot gives one row per depot.
                var rowKontrol = dt.Rows[0];

                // The requested amount may not be more than the collected amount on that row. For
                // example, ToplananMiktar 5 with Miktar 7 gives -2 and the request is rejected,
                // while Miktar 5 gives 0 and passes.
                var fark = Convert.ToDecimal(rowKontrol["ToplananMiktar"]) - paket.Miktar;
                if (fark < 0)
                {
                    return new ErrorResult(Resources.Resource.SiparisPaketUrunlerEkleMiktarAsim);
                }

                // For serial-tracked items the serial amounts must add up exactly to Miktar. With
                // Miktar 3, serials of 1 and 2 pass, while 1 and 1, or no serial list at all,
                // return MiktarSeriUyusmuyor.
                var seriliUrun = await StokIslemler.SeriKontrol(FaturaTip.DepolarArasiTransfer, paket.StokKodu);
                if (seriliUrun)
                {
                    if (paket.Seris == null || paket.Seris.Count == 0) return new ErrorResult(Resources.Resource.MiktarSeriUyusmuyor);
                    var toplamSeriMiktar = paket.Seris.Sum(s => s.Miktar);
                    if (toplamSeriMiktar != paket.Miktar) return new ErrorResult(Resources.Resource.MiktarSeriUyusmuyor);
                }

                #endregion

                #region Ekleme ve Güncelleme İşlemi

                // Writes are only collected into lists here and sent in batches after both
                // branches. The one exception is the serial delete in the update branch, which
                // runs at once.
                db = new MsSQLDatabase();
                var insertList = new List<InsertList>();
                var updateLists = new List<UpdateList>();
                var insertSeriList = new List<InsertList>();
                var updateSeriLists = new List<UpdateList>();

                var paketId = paket.PaketId;
                var stokKodu = paket.StokKodu;
                var miktar = paket.Miktar;
                var parametersForQuery = new Hashtable();
                parametersForQuery["@SiparisId"] = siparisId;
                parametersForQuery["@StokKodu"] = stokKodu;

                // The lookup matches any package of the order that holds this stock code, not only
                // paket.PaketId, so a row that already exists is updated and given the requested
                // PaketId.
                var query = @"select spi.Id, spi.PaketId, spi.Miktar from SiparisPaket sp with(nolock)
                 inner join SiparisPaketIcerik spi with(nolock) on sp.Id = spi.PaketId
                 where SiparisId = @SiparisId
                 and StokKodu = @StokKodu";

                dt = await db.GetDataTable(query, parametersForQuery);
                // No content row yet means an insert. Otherwise the existing row is updated in
                // place.
                if (dt.Rows.Count == 0)
                {

                    // New rows get the KayitTarihi/KayitYapan audit fields, while the update
                    // branch fills DuzeltmeTarihi/DuzeltmeYapan instead.
                    var data = new Hashtable();
                    data["@PaketId"] = paketId;
                    data["@StokKodu"] = stokKodu;
                    data["@Miktar"] = miktar;
                    data["@Aciklama"] = paket.Aciklama;
                    data["@SirketKodu"] = security.SirketKodu;
                    data["@SubeKodu"] = security.SubeKodu;
                    data["@KayitTarihi"] = DateTime.Now;
                    data["@KayitYapan"] = security.KullaniciAdi;

                    insertList.Add(new InsertList
                    {
                        TableName = "SiparisPaketIcerik",
                        Data = data
                    });

                    // A null Seris list counts as empty, so an item without serials inserts only
                    // the content row.
                    foreach (var seri in paket.Seris ?? new List<ToplamaSeri>())
                    {
                        if (seri.Miktar <= 0)
                            continue; // Miktarı 0 veya daha küçük olanları atla
                        data = new Hashtable();
                        data["@SeriNo"] = seri.SeriNo;
                        data["@Aciklama1"] = seri.Aciklama1;
                        data["@Aciklama2"] = seri.Aciklama2;
                        data["@Aciklama3"] = seri.Aciklama3;
                        data["@Miktar"] = seri.Miktar;
                        data["@SonKullanmaTarihi"] = seri.SonKullanmaTarihi;
                        data["@DepoKodu"] = 0;
                        data["@GCKod"] = "G";
                        data["@Tarih"] = DateTime.Now.Date;
                        data["@StokKodu"] = stokKodu;
                        data["@PaketIcerikId"] = null;
                        data["@SirketKodu"] = security.SirketKodu;
                        data["@SubeKodu"] = security.SubeKodu;
                        data["@KayitTarihi"] = DateTime.Now;
                        data["@KayitYapan"] = security.KullaniciAdi;

                        // The content row's Id does not exist until the same batch inserts it, so
                        // PaketIcerikId stays null here. LastRowTable and LastRows tie that key to
                        // the SiparisPaketIcerik table within the batch.
                        var lastRow = new Hashtable();
                        lastRow["@PaketIcerikId"] = null;

                            // Serial rows go into the same insertList right after their content
                            // row, so the whole set goes to a single InsertTransaction call.
                            insertList.Add(new InsertList
                            {
                                TableName = "SiparisPaketIcerikSeri",
                                Data = data,
                                LastRowTable = "SiparisPaketIcerik",
                                LastRows = lastRow
                            });
                    }
                }
                else
                {
                    // When several content rows match, only the first one is updated.
                    var row = dt.Rows[0];
                    var paketIcerikId = Convert.ToInt64(row["Id"]);


                    parameters = new Hashtable();
                    parameters["@PaketIcerikId"] = paketIcerikId;

                    // The serial rows already stored for this content row are deleted right away,
                    // so the loop below rebuilds the whole serial set from the request and does
                    // not append to it.
                    var seriResult = await db.Delete("SiparisPaketIcerikSeri", parameters);

                    var data = new Hashtable();
                    data["@PaketId"] = paketId;
                    data["@StokKodu"] = stokKodu;
                    // The stored amount is replaced, not added to. A row holding 4 that receives
                    // Miktar 6 ends at 6, not 10.
                    data["@Miktar"] = miktar;
                    data["@Aciklama"] = paket.Aciklama;
                    data["@SirketKodu"] = security.SirketKodu;
                    data["@SubeKodu"] = security.SubeKodu;
                    data["@DuzeltmeTarihi"] = DateTime.Now;
                    data["@DuzeltmeYapan"] = security.KullaniciAdi;


                    // The update targets the content row by its Id only. The stock code and order
                    // were already matched by the lookup above.
                    var updateParameters = new Hashtable();
                    updateParameters["@Id"] = paketIcerikId;

                    updateLists.Add(new UpdateList
                    {
                        TableName = "SiparisPaketIcerik",
                        Data = data,
                        Param = updateParameters
                    });

                    // The same filtering as the insert branch applies, so serial rows with zero or
                    // negative amounts are skipped.
                    foreach (var seri in paket.Seris ?? new List<ToplamaSeri>())
                    {
                        if (seri.Miktar <= 0)
                            continue; // Miktarı 0 veya daha küçük olanları atla
                        data = new Hashtable();
                        data["@SeriNo"] = seri.SeriNo;
                        data["@Aciklama1"] = seri.Aciklama1;
                        data["@Aciklama2"] = seri.Aciklama2;
                        data["@Aciklama3"] = seri.Aciklama3;
                        data["@Miktar"] = seri.Miktar;
                        data["@SonKullanmaTarihi"] = seri.SonKullanmaTarihi;
                        data["@DepoKodu"] = 0;
                        data["@GCKod"] = "G";
                        data["@Tarih"] = DateTime.Now.Date;
                        data["@StokKodu"] = stokKodu;
                        // The content row already exists here, so its known Id is written straight
                        // into the serial row and no LastRows link is needed.
                        data["@PaketIcerikId"] = paketIcerikId;
                        data["@SirketKodu"] = security.SirketKodu;
                        data["@SubeKodu"] = security.SubeKodu;
                        data["@KayitTarihi"] = DateTime.Now;
                        data["@KayitYapan"] = security.KullaniciAdi;
                        

                                insertList.Add(new InsertList
                                {
                                    TableName = "SiparisPaketIcerikSeri",
                                    Data = data
                                });

                    }
                    

                }

                #endregion

                // result is overwritten by each batch call. Only the update batch's value decides
                // whether an error is returned.
                int result = 0;

                // In the insert branch this list holds the content row plus its serials. In the
                // update branch it holds only the rebuilt serial rows, so it can be empty when no
                // serials were sent.
                if (insertList.Count > 0)
                {


                    // Insert işlemini yap
                    result = await db.InsertTransaction(security , insertList);
                    Console.WriteLine("Yeni paket içeriği eklendi.");

                }
                // The update batch counts as successful only when it returns exactly 1. Any other
                // value ends the request with the failure message, and by then the inserts above
                // have already been sent.
                if (updateLists.Count > 0)
                {
                    // Update işlemini yap
                    result = await db.UpdateTransaction(updateLists);
                    if (result == 1)
                    {
                        Console.WriteLine("UpdateTransaction başarılı.");
                    }
                    else
                    {
                        Console.WriteLine("UpdateTransaction başarısız.");
                        return new ErrorResult(Resources.Resource.SiparisPaketUrunEkleİslemBasarisiz);
                    }
                }
                else
                {
                    // The insert branch always ends here, because it queues no updates.
                    Console.WriteLine("Güncellenecek öğe yok.");
                }

                if (insertSeriList.Count > 0)
                {


                    // Insert işlemini yap
                    result = await db.InsertTransaction(security , insertSeriList);
                    Console.WriteLine("Yeni seriler eklendi.");

                }
                if (updateSeriLists.Count > 0)
                {
                    // Update işlemini yap
                    result = await db.UpdateTransaction(updateSeriLists);
                    Console.WriteLine("Seriler güncellendi.");
                }
             

                // The success message is returned for both the insert and the update path.
                return new SuccessResult(Resources.Resource.SiparisPaketUrunlerEkleBasarili);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Hata: {ex.Message}");
                // The caller gets only the generic failure message, never the exception text.
                return new ErrorResult(Resources.Resource.SiparisPaketUrunEkleİslemBasarisiz);
            }




        }


        /// <summary>
        ///SiparisPaketIcerik TableName silme
        /// </summary>
        [HttpDelete, Route("api/depo/{token}/paket/icerik/sil")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> PaketIcerikSil(string token, long id)
        {
            // Unlike the add endpoint, failures in this method return the raw exception message to
            // the caller.
            try
            {

                ///Token kontrolu
                var error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null) return new ErrorResult(true, error);

                ///Kullanıcı izin kontr
                if (!security.Admin)
                {
                    // The check uses DeleteIslem on the "Paket Icerik" permission. Admins skip it,
                    // and a missing permission record lets the request through.
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Paket Icerik");
                    if (yetki != null)
                    {
                        if (!yetki.DeleteIslem) return new ErrorResult(Resources.Resource.YetkisizIslem + Resources.Resource.KullaniciDepoSiparisPaketIcerikSilmeYetkisiYok);
                    }
                }

                var db = new MsSQLDatabase();
                var wheres = new Hashtable();
                wheres["@Id"] = id;
                // Only the SiparisPaketIcerik row with this Id is deleted here. Any serial rows
                // linked to it are not deleted by this method.
                var sonuc = await db.Delete("SiparisPaketIcerik", wheres);
                // A positive affected-row count means success. Zero, for example an Id that does
                // not exist, returns the generic deletion error.
                if (sonuc > 0) return new SuccessResult(Resources.Resource.SilmeBasarili);
                return new ErrorResult($"{Resources.Resource.SilmeYapilamadi}: {Resources.Resource.SilmeBeklenmeyenHata}");

            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }


        /// <summary>
        /// SiparisPaket tablename silme
        /// </summary>
        [HttpDelete, Route("api/depo/{token}/paket/sil")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> PaketSil(string token, long id)
        {
            try
            {

                ///Token kontrolu
                var error = "";
                // The token and permission steps are the same as in PaketIcerikSil, including the
                // "Paket Icerik" permission name, and only the missing-permission message differs.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null) return new ErrorResult(true, error);

                ///Kullanıcı izin kontr
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Paket Icerik");
                    if (yetki != null)
                    {
                        if (!yetki.DeleteIslem) return new ErrorResult($"{Resources.Resource.YetkisizIslem}:\n{Resources.Resource.KullaniciDepoSiparisPaketSilmeYetkisiYok}");
                    }
                }

                var db = new MsSQLDatabase();
                var wheres = new Hashtable();
                wheres["@Id"] = id;
                // Only the SiparisPaket row with this Id is deleted. Success again depends on the
                // affected-row count being above zero.
                var sonuc = await db.Delete("SiparisPaket", wheres);
                if (sonuc > 0) return new SuccessResult(Resources.Resource.SilmeBasarili);
                return new ErrorResult($"{Resources.Resource.SilmeYapilamadi}: {Resources.Resource.SilmeBeklenmeyenHata}");

            }
            catch (Exception ex)
            {
                // The exception text goes back to the caller unchanged.
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        ///  Sipariş paketleme detay listesi
        /// </summary>
        [HttpPost, Route("api/depo/{token}/siparis/detay/{siparisId}")]
        [ResponseType(typeof(List<SiparisIcerikModel>))]
        public async Task<IDataResult<List<SiparisIcerikModel>>> SiparisDetay(string token, long siparisId, [FromBody] Models.Genel.FilterModel filters)
        {
            // Lists the collected items of one order in pages, with their packed amounts. Filters
            // and sorting use a fixed set of column names, values are passed as SQL parameters,
            // and the first row's window count gives the paging data.
            try
            {
                var error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null) return new ErrorDataResult<List<SiparisIcerikModel>>(true, error);

                if (!security.Admin)
                {
                    // Reading needs ReadIslem on "Paketleme Detay". Admins skip the check, and a
                    // missing permission record lets the request through.
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Paketleme Detay");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem) return new ErrorDataResult<List<SiparisIcerikModel>>($"{Resources.Resource.YetkisizIslem}{Resources.Resource.KullaniciDepoSiparisPaketDetayGoruntulemeYetkisiYok}");
                    }
                }

                // A request with no body gets the first page of 20 rows, sorted by UrunAdi
                // ascending, with no search terms.
                if (filters == null) filters = new Models.Genel.FilterModel
                {
                    Page = 1,
                    PageSize = 20,
                    Order = Models.Genel.FilterModel.OrderBy.ASC,
                    OrderColumn = "UrunAdi",
                    Search = new List<Models.Genel.SearchModel>()
                };

                // Column names are written straight into the SQL text, so only these names,
                // compared without regard to case, may appear in ORDER BY or WHERE. Search entries
                // with any other column are skipped.
                var izinliKolonlar = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                {
                    "totalCount", "StokKodu", "UrunAdi", "PaketlenenMiktar", "DepoKodu", "SiparisMiktar", "ToplananMiktar", "Fark", "SeriTakibi"
                };

                // The row offset is derived from the page number. For example, Page 3 with
                // PageSize 20 skips 40 rows and fetches rows 41 to 60.
                int skip = (filters.Page - 1) * filters.PageSize;
                // An empty or unknown sort column falls back to UrunAdi rather than failing.
                if (string.IsNullOrEmpty(filters.OrderColumn) || !izinliKolonlar.Contains(filters.OrderColumn))
                {
                    filters.OrderColumn = "UrunAdi";
                }
                string filter = "";

                // The enum name of filters.Order, such as ASC, is placed directly after the column
                // in ORDER BY.
                string orderBy = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                var db = new MsSQLDatabase();
                var parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                parameters["@siparisId"] = siparisId;

                // Builds one parameter per comma-separated value for IN and NOT IN. For example,
                // Column StokKodu with Value "A,B" stores @StokKodu_0 = "A" and @StokKodu_1 = "B"
                // and returns "@StokKodu_0,@StokKodu_1" for the parentheses.
                Func<Models.Genel.SearchModel, string> listeParametreleri = arama => string.Join(",", arama.Value.Split(',').Select((s, i) =>
                {
                    var parametreAdi = "@" + arama.Column + "_" + i;
                    parameters[parametreAdi] = s;
                    return parametreAdi;
                }));

                // Each accepted search term adds an AND clause against the outer query's aliased
                // columns, such as UrunAdi, so filters see the names the client gets back.
                foreach (var search in filters.Search)
                {
                    if (search == null || string.IsNullOrEmpty(search.Column) || !izinliKolonlar.Contains(search.Column)) continue;

                    switch (search.Operator)
                    {
                        case Models.Genel.SearchModel.FilterOperator.Equals:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.DoesNotEqual:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "!=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.LessThan:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.GreaterThan:
                            // GreaterThan and GreaterThanOrEqualTo store their value under a _Min
                            // suffix. The other single-value operators use the plain column name,
                            // so a second term on the same column with one of those operators
                            // overwrites the first one's value.
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">=", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.Between:
                            // Between uses two parameters, @Column for Value and @Column2 for
                            // Value2. For example, Fark between 1 and 5 gives "AND (Fark between
                            // @Fark AND @Fark2)".
                            filter += string.Format(" AND ({0} {1} @{2} AND @{3}2)", search.Column, "between", search.Column, search.Column);
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        // Contains, StartWith and EndWith differ only in where the % wildcards are
                        // put around Value for LIKE.
                        case Models.Genel.SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case Models.Genel.SearchModel.FilterOperator.In:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "IN", listeParametreleri(search));
                            break;
                        case Models.Genel.SearchModel.FilterOperator.NotIn:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", listeParametreleri(search));
                            break;
                        case Models.Genel.SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case Models.Genel.SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        // An operator not listed above is treated as equality.
                        default:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                var inputIsSerial = false;
                string serialNo = "";

                // Code resolution runs only when a term stored its value under exactly @StokKodu.
                // IN, NOT IN and the _Min operators use other parameter names and skip it.
                if (parameters.ContainsKey("@StokKodu"))
                {
                    // As in the add endpoint, a barcode is first replaced with its stock code, and
                    // the result is then checked as a serial number.
                    string barkodToStokKodu = await StokIslemler.BarkodtanStokKoduBul(Convert.ToString(parameters["@StokKodu"]));
                    if (!string.IsNullOrEmpty(barkodToStokKodu))
                    {
                        parameters["@StokKodu"] = barkodToStokKodu;
                    }

                    string seriToStokKodu = await StokIslemler.SeridenStokKoduBul(Convert.ToString(parameters["@StokKodu"]));
                    if (!string.IsNullOrEmpty(seriToStokKodu))
                    {
                        // When the value was a serial, the original input is kept so every
                        // returned row can report it as InputSerialNo with InputIsSerial set.
                        inputIsSerial = true;
                        serialNo = Convert.ToString(parameters["@StokKodu"]);
                        parameters["@StokKodu"] = seriToStokKodu;
                    }
                }


                // The paket CTE totals packed amounts per stock code and order type. The inner
                // query sums ordered and collected amounts per stock code and depot, and HAVING
                // drops items with nothing collected yet. SeriTakibi is 1 only when CikisSeri is
                // 'E'. COUNT(*) OVER() is worked out before OFFSET/FETCH, so every row carries the
                // full match count.
                var query = @"with paket as (
	SELECT StokKodu,
	sp.SiparisTipi,
            ISNULL(SUM(Miktar), 0) as PaketlenenMiktar
        FROM SiparisPaketIcerik spi with(nolock) inner join SiparisPaket sp with(nolock) on spi.PaketId = sp.Id
		where  sp.SiparisId = @siparisId
    GROUP BY StokKodu, SiparisTipi
)
SELECT totalCount = COUNT(*) OVER(), * 
FROM (
    SELECT
        sth.StokKodu,
        sk.StokAdi as UrunAdi,
        isnull(spi.PaketlenenMiktar, 0) as  PaketlenenMiktar,
        sth.DepoKodu,
        isnull(SUM(sth.SiparisMiktar), 0) as SiparisMiktar,
        isnull(SUM(sth.ToplananMiktar), 0) as ToplananMiktar,
        isnull(SUM(sth.SiparisMiktar) - SUM(sth.ToplananMiktar), 0) as Fark,
        case when isnull(sk.CikisSeri, 'H') = 'E' then 1 else 0 end as SeriTakibi
    FROM SiparisToplamaHareket sth with(nolock)
    LEFT JOIN StokKarti sk with(nolock) on sth.StokKodu = sk.StokKodu
    LEFT JOIN paket spi on sth.StokKodu = spi.StokKodu and spi.SiparisTipi = sth.SiparisTipi
    WHERE  sth.SiparisId = @siparisId
    GROUP BY sth.StokKodu, sk.StokAdi, spi.PaketlenenMiktar, sth.DepoKodu, sk.CikisSeri  having isnull(SUM(sth.ToplananMiktar), 0) >  0
) AS RP1 
WHERE 1 = 1 " + filter +
                   @"
ORDER BY 
    " + orderBy +
                   @"
OFFSET 
    @Skip ROWS    
FETCH NEXT 
    @Take ROWS ONLY;";


                var dt = await db.GetDataTable(query, parameters);

                // InputSerialNo and InputIsSerial come from the request, not the row, so they are
                // the same on every returned item.
                var siparisDetay = dt.AsEnumerable().Select(s => new SiparisIcerikModel
                {
                    UrunAdi = Convert.ToString(s["UrunAdi"]),
                    StokKodu = Convert.ToString(s["StokKodu"]),
                    SiparisMiktar = Convert.ToDecimal(s["SiparisMiktar"]),
                    ToplananMiktar = Convert.ToDecimal(s["ToplananMiktar"]),
                    PaketlenenMiktar = Convert.ToDecimal(s["PaketlenenMiktar"]),
                    Fark = Convert.ToDecimal(s["Fark"]),
                    SeriTakibi = Convert.ToBoolean(s["SeriTakibi"]),
                    InputSerialNo = serialNo,
                    InputIsSerial = inputIsSerial,
                }).ToList();


                // The total is taken from the first row's window count. An empty page reports 0
                // even when earlier pages had rows.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // The page count is rounded up. For example, 45 matching rows with PageSize 20
                // gives 2.25, which becomes 3 pages.
                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);

                // PageSize in the result is the number of rows actually returned, which can be
                // less than the requested size on the last page.
                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = siparisDetay.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<SiparisIcerikModel>>(siparisDetay, pageInfo);
            }
            catch (Exception ex)
            {
                // Any failure, including database errors, returns the exception message as an
                // error data result.
                return new ErrorDataResult<List<SiparisIcerikModel>>(ex.Message);
            }
        }
    }
}
