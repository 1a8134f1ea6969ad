/*
 * Serves three token-checked POST endpoints over picking records: one sums a record's lines per
 * stock group, one pages through the serial numbers stored for its lines, and one records a
 * collected quantity for a stock and rebuilds that stock's serial rows. Each method starts with
 * the same two checks: Helper.TokenKontrol, then, for non-admin users, the "Toplama Listesi"
 * permission record. Queries go through a new MsSQLDatabase with values bound from a Hashtable of
 * named parameters. Any exception is caught and its message is returned as an error result, so
 * callers always receive a result object.
 */
using Britevan.Center.RestApi.Models.Depo;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using System.Data;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Models.Cari;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class DepoController : ApiController
    {
        /// <summary>
        /// Groups the lines of one picking record by the stock card's group code and reports, per
        /// group, whether picking has started and whether it has finished. All groups come back in
        /// one list, sorted by description inside the query, and no page information is attached to
        /// the result.
        /// </summary>
        [HttpPost]
        [Route("api/depo/{token}/toplama/grup/{siparisToplamaId}")]
        [ResponseType(typeof(List<StokGrupKodModel>))]
        public async Task<IDataResult<List<StokGrupKodModel>>> ListSiparisToplamaGrup(string token, string siparisToplamaId,  [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                // TokenKontrol returns both an error text and a security object. A null security
                // means the token was not accepted, and its error text is returned with the true
                // flag.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<StokGrupKodModel>>(true, error);
                }

                // Admins skip the permission lookup. For other users, only a permission record
                // whose ReadIslem is false blocks the call. When no record comes back, the request
                // goes on.
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<StokGrupKodModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciDepoSiparisToplamaYetkisiYok);
                        }
                    }
                }
                // A missing body becomes the first page of 20, ascending by GrupKodu, with an
                // empty search list, so the loop below has nothing to walk.
                if (filters == null) filters = new FilterModel
                {
                    Page = 1,
                    PageSize = 20,
                    Order = FilterModel.OrderBy.ASC,
                    OrderColumn = "GrupKodu",
                    Search = new List<SearchModel>()
                };
                int skip = (filters.Page - 1) * filters.PageSize;

                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "GrupKodu";
                }

                string filter = "";
                string orderBy = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@siparisToplamaId"] = siparisToplamaId;

                foreach (var search in filters.Search)
                {
                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "!=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">=", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            filter += string.Format(" AND ({0} {1} @{2} AND @{3}2)", search.Column, "between", search.Column, search.Column);
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "IN", string.Join(",", search.Value.Split(',').Select(s => string.Format("'{0}'", s))));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", string.Join(",", search.Value.Split(',').Select(s => string.Format("'{0}'", s))));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        default:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                // The inner join keeps only records that have lines. The left joins keep lines
                // without a stock card or group: a null code becomes 'YOK' and a missing group
                // description gets the fixed text. Example: ordered 10 and 5, collected 4 and 5
                // gives KalanMiktar 6 and ToplananMiktar 9. ISNULL turns null sums into zero.
                string query = @"select 
	 isnull(sk.GrupKodu, 'YOK') as GrupKodu
	,isnull(sg.GrupAciklama, 'Grup Belitrilmemiş') as GrupAciklama
	,isnull(sum(sth.SiparisMiktar), 0) - isnull(sum(sth.ToplananMiktar), 0)  AS KalanMiktar
    ,isnull(sum(sth.ToplananMiktar), 0) ToplananMiktar
from  SiparisToplama st with(nolock) 
INNER JOIN SiparisToplamaHareket sth WITH(nolock) ON st.Id = sth.SiparisToplamaId
LEFT JOIN StokKarti sk WITH(nolock) ON sth.StokKodu = sk.StokKodu 
left join StokGrupKodu sg with(nolock) on sk.GrupKodu = sg.GrupKodu
WHERE SiparisToplamaId = @siparisToplamaId
group by sk.GrupKodu
	,sg.GrupAciklama
order by GrupAciklama asc";
                var dt = await db.GetDataTable(query, parameters);
                // Aktif is true when nothing is left (KalanMiktar ≤ 0). Durum is 0 when nothing
                // was collected, 2 when something was collected and nothing is left, and 1
                // otherwise. Examples: collected 9 with 6 left gives 1; collected 15 with 0 left
                // gives 2; collected 0 with 15 left gives 0, even though a group with 0 ordered
                // and 0 collected is still Aktif.
                var SiparisToplamaDetay = dt.AsEnumerable()
                    .Select(s => new StokGrupKodModel()
                    {
                        GrupKodu = Convert.ToString(s["GrupKodu"]),
                        GrupAciklama = Convert.ToString(s["GrupAciklama"]),
                        Aktif = Convert.ToDecimal(s["KalanMiktar"]) <= 0,
                        Durum = Convert.ToDecimal(s["ToplananMiktar"]) == 0 ? 0 : (Convert.ToDecimal(s["ToplananMiktar"]) > 0 && Convert.ToDecimal(s["KalanMiktar"]) <= 0 ? 2 : 1)
                    }).ToList();
                return new SuccessDataResult<List<StokGrupKodModel>>(SiparisToplamaDetay);

            }
            catch (Exception ex)
            {
                // Database failures and conversion failures during mapping both end here as an
                // error result carrying the exception message.
                return new ErrorDataResult<List<StokGrupKodModel>>(ex.Message);
            }
        }

        /// <summary>
        /// Pages through serial rows of one picking record, summed per serial number, stock and
        /// expiry date. SiparisToplamaId is not in the route template, so Web API binds it from the
        /// query string.
        /// </summary>
        [HttpPost]
        [Route("api/depo/{token}/toplama/seri")]
        [ResponseType(typeof(List<ToplamaSeri>))]
        public async Task<IDataResult<List<ToplamaSeri>>> ListSiparisToplamaSeri(string token, long SiparisToplamaId, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<ToplamaSeri>>(true, error);
                }

                // Same permission rule as the group list: only an existing record with ReadIslem
                // false stops a non-admin.
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<ToplamaSeri>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciDepoSiparisToplamaYetkisiYok);
                        }
                    }
                }
                // The default sort column, SonKullanmaTarihi, is one of the GROUP BY columns, so
                // the default ORDER BY is valid after grouping. A caller's sort column must
                // likewise be a grouped column or an aggregate alias such as Miktar; otherwise SQL
                // Server rejects the query and the catch returns its message.
                if (filters == null) filters = new FilterModel
                {
                    Page = 1,
                    PageSize = 20,
                    Order = FilterModel.OrderBy.ASC,
                    OrderColumn = "SonKullanmaTarihi",
                    Search = new List<SearchModel>()
                };
                // The number of rows before the requested page: page 1 skips 0, and page 3 with
                // size 20 skips 40. This value is bound to @Skip for OFFSET.
                int skip = (filters.Page - 1) * filters.PageSize;

                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "SonKullanmaTarihi";
                }

                // Column names go into the SQL text itself, not into parameters. So the sort
                // column is accepted only when made of ASCII letters, digits and underscores;
                // anything else, even a space, ends the call with an error result.
                if (!Regex.IsMatch(filters.OrderColumn, @"^[A-Za-z0-9_]+$"))
                {
                    return new ErrorDataResult<List<ToplamaSeri>>("Geçersiz sıralama kolonu!");
                }

                string filter = "";
                // The direction is the enum member's name, giving for example "SonKullanmaTarihi
                // ASC".
                string orderBy = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                parameters["@SiparisToplamaId"] = SiparisToplamaId;

                // When the user carries a PlasiyerKodu, rows are limited to lines with that code.
                // Every piece of the filter string starts with " AND" because it is appended after
                // a fixed WHERE condition.
                if (!string.IsNullOrEmpty(security.PlasiyerKodu))
                {
                    parameters["@PlasiyerKodu"] = security.PlasiyerKodu;
                    filter += " AND PlasiyerKodu = @PlasiyerKodu";
                }

                foreach (var search in filters.Search)
                {
                    // Each search column must pass the same character rule as the sort column, and
                    // an empty column also fails. The first bad column stops the whole request
                    // before any query runs.
                    if (string.IsNullOrEmpty(search.Column) || !Regex.IsMatch(search.Column, @"^[A-Za-z0-9_]+$"))
                    {
                        return new ErrorDataResult<List<ToplamaSeri>>("Geçersiz filtre kolonu!");
                    }

                    switch (search.Operator)
                    {
                        // Comparison operators bind Value to a parameter named after the column,
                        // e.g. Miktar gives "Miktar = @Miktar".
                        case SearchModel.FilterOperator.Equals:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "!=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        // Greater-than forms add a "_Min" suffix, so one column can carry both a
                        // lower and an upper bound, e.g. Miktar > @Miktar_Min AND Miktar <
                        // @Miktar.
                        case SearchModel.FilterOperator.GreaterThan:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">=", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        // Between binds Value and Value2 to @Col and @Col2, and SQL BETWEEN
                        // includes both ends.
                        case SearchModel.FilterOperator.Between:
                            filter += string.Format(" AND ({0} {1} @{2} AND @{3}2)", search.Column, "between", search.Column, search.Column);
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        // Contains, StartWith and EndWith put the % wildcards into the bound
                        // value, not into the SQL text.
                        case SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        // Value is split on commas and each part is bound as its own parameter,
                        // e.g. StokKodu "A,B" gives "StokKodu IN (@StokKodu_in0,@StokKodu_in1)".
                        // Parts are not trimmed, so "A, B" binds " B". NotIn uses the "_nin"
                        // suffix, so both forms can appear on one column.
                        case SearchModel.FilterOperator.In:
                            {
                                var inValues = search.Value.Split(',');
                                var inNames = inValues.Select((v, n) => "@" + search.Column + "_in" + n).ToList();
                                for (int i = 0; i < inValues.Length; i++) parameters[inNames[i]] = inValues[i];
                                filter += string.Format(" AND {0} {1} ({2})", search.Column, "IN", string.Join(",", inNames));
                            }
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            {
                                var notInValues = search.Value.Split(',');
                                var notInNames = notInValues.Select((v, n) => "@" + search.Column + "_nin" + n).ToList();
                                for (int i = 0; i < notInValues.Length; i++) parameters[notInNames[i]] = notInValues[i];
                                filter += string.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", string.Join(",", notInNames));
                            }
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        // Any other operator value is treated as equality.
                        default:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                // The inner select joins each serial row to its picking line to expose
                // PlasiyerKodu and SiparisToplamaId, so filters can name only columns of RP1.
                // Filters apply before grouping. Rows are then grouped per SeriNo, StokKodu and
                // SonKullanmaTarihi with Miktar summed. COUNT(*) OVER() runs after grouping and
                // before OFFSET/FETCH, so every row carries the total number of groups.
                string query = @"SELECT 
	totalCount = COUNT(*) OVER(),
	SeriNo,
	StokKodu,
	SUM(Miktar) as Miktar
FROM (
select 
sths.Id,
sths.SeriNo,
sths.StokKodu,
sths.ToplamaHareketId,
sths.Tarih,
sths.Aciklama1,
sths.Aciklama2,
sths.Miktar,
sths.GCKod,
sths.SonKullanmaTarihi,
sths.Aktarildi,
sths.DepoKodu,
sth.PlasiyerKodu,
sth.SiparisToplamaId 
from SiparisToplamaHareketSeri sths 
left join SiparisToplamaHareket sth with(nolock) on sths.ToplamaHareketId = sth.Id 
where ToplamaHareketId IN (select Id from SiparisToplamaHareket with(nolock) 
)) AS RP1 WHERE 
    1 = 1 AND SiparisToplamaId = @SiparisToplamaId " + filter + @"
group by SeriNo, StokKodu, SonKullanmaTarihi
ORDER BY 
    " + orderBy + @"
OFFSET 
    @Skip ROWS    
FETCH NEXT 
    @Take ROWS ONLY;";
                var dtSeri = await db.GetDataTable(query, parameters);
                // Each row becomes a ToplamaSeri holding the serial number, its summed quantity
                // and the group total repeated from the query.
                var Seris = dtSeri.AsEnumerable()
                    .Select(s => new ToplamaSeri
                    {
                        SeriNo = Convert.ToString(s["SeriNo"]),
                        Miktar = Convert.ToDecimal(s["Miktar"]),
                        totalCount = Convert.ToInt32(s["totalCount"])
                    }).ToList();
                // The total is read from the first row, so an empty page, including one past the
                // end, reports 0 even when earlier pages had rows.
                int totalCount = dtSeri.Rows.Count > 0 ? Convert.ToInt32(dtSeri.Rows[0]["totalCount"]) : 0;
                // Rounds up to whole pages: 45 groups at page size 20 gives ceil(2.25) = 3 pages.
                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                // PageSize reports the rows actually returned, not the requested size. With 45
                // groups at size 20, the last page shows 5.
                var pageInfo = new PageInfoDto()
                {
                    CurrentPage = filters.Page,
                    PageSize = Seris.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };
                return new SuccessDataResult<List<ToplamaSeri>>(Seris, pageInfo);

            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<ToplamaSeri>>(ex.Message);
            }
        }

        /// <summary>
        /// Records a collected quantity for one stock of a picking record and spreads it over that
        /// stock's lines. ToplananMiktar in the body acts as the new total for the stock, not an
        /// increment, because each line's ToplananMiktar is overwritten below.
        /// </summary>
        [HttpPost]
        [Route("api/depo/{token}/toplama/{siparisToplamaId}/giris")]
        public async Task<IResult> SiparisToplama(string token, long siparisToplamaId, [FromBody] SiparisToplamaKalemModel req)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                // This endpoint writes, so UpdateIslem decides here, again only when a permission
                // record exists.
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if (yetki.UpdateIslem == false)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem + Resources.Resource.KullaniciDepoSiparisToplamaYetkisiYok);
                        }
                    }
                }

                // The sent value may be a barcode. When the lookup returns a stock code, that code
                // replaces req.StokKodu for every later query and insert; otherwise the value is
                // used as sent.
                var barkodToStokKodu = await StokIslemler.BarkodtanStokKoduBul(req.StokKodu);
                if (!string.IsNullOrEmpty(barkodToStokKodu))
                {
                    req.StokKodu = barkodToStokKodu;
                }

                // Sums per stock and depot. With lines in several depots there is one row per
                // depot; the ordered quantities of all of them are added up below.
                string kontrolQuery = @"select 
        	 sth.StokKodu
        	,sk.StokAdi
        	,sth.DepoKodu
        	,sum(sth.SiparisMiktar) as SiparisMiktar
        	,sum(sth.ToplananMiktar) as ToplananMiktar
            ,sum(sth.SiparisMiktar) - sum(sth.ToplananMiktar) as Fark
        from SiparisToplamaHareket sth with(nolock)
        left join StokKarti sk with(nolock) on sth.StokKodu = sk.StokKodu
        where SiparisToplamaId = @SiparisToplamaId
        and sth.StokKodu = @StokKodu
        group by sth.StokKodu
        	,sk.StokAdi
        	,sth.DepoKodu";
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@SiparisToplamaId"] = siparisToplamaId;
                parameters["@StokKodu"] = req.StokKodu;
                var dt = await db.GetDataTable(kontrolQuery, parameters);
                // No rows means the stock has no line in this picking record, and nothing is
                // written.
                if (dt.Rows.Count == 0)
                {
                    return new ErrorResult("Girdiğiniz ürün bu listeye ait değildir!!!");
                }

                long toplamaId = siparisToplamaId;
                // Example: lines in two depots ordering 10 and 8 give siparisMiktar 18.
                decimal siparisMiktar = dt.AsEnumerable().Sum(r => Convert.ToDecimal(r["SiparisMiktar"]));
                string stokKodu = req.StokKodu;
                decimal toplananMiktar = req.ToplananMiktar;

                // Checked before any write. Equal quantities pass; with 18 ordered, sending 19
                // fails. A negative quantity passes this check.
                if (siparisMiktar < toplananMiktar)
                {
                    return new ErrorResult("Toplanan miktar, sipariş miktarından büyük olamaz!...");
                }
                // Every line of the stock is loaded again, one row per line. There is no ORDER BY,
                // so which line is filled first follows the order the database returns.
                string query = @"select * from SiparisToplamaHareket with(nolock) where SiparisToplamaId = @SiparisToplamaId and StokKodu = @StokKodu";
                db = new MsSQLDatabase();
                parameters = new Hashtable();
                parameters["@SiparisToplamaId"] = toplamaId;
                parameters["@StokKodu"] = stokKodu;
                dt = await db.GetDataTable(query, parameters);

                // Each line gets its own insert and update lists, so its writes go out in separate
                // calls from the other lines' writes.
                foreach (DataRow dr in dt.Rows)
                {
                    List<InsertList> insertLists = new List<InsertList>();
                    List<UpdateList> updateLists = new List<UpdateList>();

                    long hareketId = Convert.ToInt64(dr["Id"]);
                    decimal dbSiparisMiktar = Convert.ToDecimal(dr["SiparisMiktar"]);
                    decimal dbToplamaMiktar = Convert.ToDecimal(dr["ToplananMiktar"]);

                    // A line whose ordered quantity is more than what remains gets the rest;
                    // otherwise it is filled to its ordered quantity. Example: 15 collected over
                    // lines of 10 and 8. The first line gets 10; then 5 − 8 < 0, so the second
                    // gets 5. Once the remainder reaches 0, later lines get 0.
                    decimal fark = toplananMiktar - dbSiparisMiktar;
                    if (fark < 0)
                    {
                        fark = toplananMiktar;
                    }
                    else
                    {
                        fark = dbSiparisMiktar;
                    }
                    // Only a negative request quantity reaches this: -3 against a line of 10 gives
                    // -3, which is stored as 0.
                    if (fark < 0)
                    {
                        fark = 0;
                    }

                    // Queues the overwrite of the line's ToplananMiktar with its share, plus the
                    // correction time and user. It runs after this line's serial inserts.
                    parameters = new Hashtable();
                    parameters["@Id"] = hareketId;
                    Hashtable data = new Hashtable();
                    data["@ToplananMiktar"] = fark;
                    data["@ToplamaTarihi"] = DateTime.Now;
                    data["@DuzeltmeTarihi"] = DateTime.Now;
                    data["@DuzeltmeYapan"] = security.KullaniciAdi;
                    updateLists.Add(new UpdateList()
                    {
                        TableName = "SiparisToplamaHareket",
                        Data = data,
                        Param = parameters
                    });

                    // The line's existing serial rows are deleted at once, outside the queued
                    // lists. This runs for every line, so a line whose share is 0 ends up with no
                    // serial rows.
                    parameters = new Hashtable();
                    parameters["@ToplamaHareketId"] = hareketId;
                    var seriResult = await db.Delete("SiparisToplamaHareketSeri", parameters);

                    if (fark > 0)
                    {
                        decimal kalanPay = fark;
                        // req.Seris is shared by all lines, and its quantities are reduced as they
                        // are used. A null list throws here, after this line's delete has already
                        // run, and the catch returns the message.
                        foreach (var seri in req.Seris)
                        {
                            // Skips serials used up on earlier lines and any sent with zero or
                            // negative quantity.
                            if (seri.Miktar <= 0) continue;
                            data = new Hashtable();
                            data["@SeriNo"] = seri.SeriNo;
                            data["@Aciklama1"] = seri.Aciklama1;
                            data["@Aciklama2"] = seri.Aciklama2;
                            data["@Aciklama3"] = seri.Aciklama3;
                            // One serial row never holds more than what is left of this line's share.
                            decimal seriMiktar = seri.Miktar > kalanPay ? kalanPay : seri.Miktar;
                            data["@Miktar"] = seriMiktar;
                            data["@SonKullanmaTarihi"] = seri.SonKullanmaTarihi;
                            // The depot comes from the line, so each serial row belongs to the
                            // depot of the line it was split onto.
                            data["@DepoKodu"] = Convert.ToInt32(dr["DepoKodu"]);
                            data["@GCKod"] = "G";
                            // Tarih keeps only the date, while KayitTarihi keeps the full time.
                            data["@Tarih"] = DateTime.Now.Date;
                            data["@StokKodu"] = stokKodu;
                            data["@ToplamaHareketId"] = hareketId;
                            data["@SirketKodu"] = security.SirketKodu;
                            data["@SubeKodu"] = security.SubeKodu;
                            data["@KayitTarihi"] = DateTime.Now;
                            data["@KayitYapan"] = security.KullaniciAdi;
                            insertLists.Add(new InsertList()
                            {
                                TableName = "SiparisToplamaHareketSeri",
                                Data = data,
                            });
                            // The serial's remaining quantity carries over to the next line, and
                            // the line's share shrinks by what was stored. For example, serial 12
                            // on a line with share 10 stores 10, keeps 2 and stops. The next line
                            // then starts with that 2. Serials of 1 on a line with share 2 store
                            // the first two here and leave the third to the next line.
                            seri.Miktar = seri.Miktar - seriMiktar;
                            kalanPay = kalanPay - seriMiktar;
                            if (kalanPay <= 0)
                            {
                                break;
                            }
                        }
                    }

                    // This line's inserts are sent before its update.
                    int dbResult = 0;
                    if (insertLists.Count > 0)
                    {
                        dbResult = await db.InsertTransaction(security, insertLists);
                    }

                    if (updateLists.Count > 0)
                    {
                        dbResult = await db.UpdateTransaction(updateLists);
                    }

                    // Lowers what remains for the next lines, e.g. 15 becomes 5 after a line with
                    // share 10.
                    toplananMiktar = toplananMiktar - fark;
                }

                // Success comes after all lines are processed. Serial quantity left over after the
                // last line is not stored and not reported.
                return new SuccessResult();
            }
            catch (Exception ex)
            {
                // Any exception, including from the delete, insert or update calls, returns its
                // message as an error result.
                return new ErrorResult(ex.Message);
            }
        }
    }
}
