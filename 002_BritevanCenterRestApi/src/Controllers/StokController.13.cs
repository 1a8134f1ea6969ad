/*
 * Serves four Web API endpoints that treat incoming stock movements (StokHareket rows with GCKod
 * 'G') as lots: a paged list of all lots, a paged list for one stock code, a freeze/unfreeze
 * switch that flips the Onay flag, and an aggregate quantity status for one stock code. Every
 * endpoint first resolves the token through Helper.TokenKontrol and, for non-admin users, checks a
 * named permission through Helper.KullaniciYetkiKontrol before it touches the database. The two
 * list endpoints use the same steps: they default the FilterModel, check the order column and
 * search columns with SeriKolonAdiGecerli, and turn each search item into an AND clause whose
 * values go into a Hashtable of SQL parameters, with SeriInParametresi naming the parameters of IN
 * lists. They then run raw T-SQL with OFFSET/FETCH through MsSQLDatabase.GetDataTable and map the
 * rows to SerialBatchModel, taking the page totals from COUNT(*) OVER(). Exceptions are caught and
 * returned as error results rather than thrown.
 */
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Description;
using R = Britevan.Center.RestApi.Resources.Resource;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
        /// <summary>
        /// Lotlar
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/seri/batch")]
        [ResponseType(typeof(List<SerialBatchModel>))]
        public IDataResult<List<SerialBatchModel>> SerialBatches(string token, [FromBody]FilterModel filters)
        {
            // Any exception from this point on is returned as an ErrorDataResult by the catch
            // block at the end. This includes database errors, conversion failures while mapping
            // rows and a null Search list.
            try
            {
                string anaTabloAdi = "";
                SecurityModel Sec;
                // TokenKontrol fills both out values. When Sec comes back null, the text in
                // anaTabloAdi becomes the message of the error result.
                Helper.TokenKontrol(token, out anaTabloAdi, out Sec);

                if (Sec == null)
                {
                    return new ErrorDataResult<List<SerialBatchModel>>(true, anaTabloAdi);
                }

                YetkiModel NesneYetki2 = null;
                // Admins skip the permission lookup. A non-admin is refused only when a permission
                // record exists and its ReadIslem is false, so a null record lets the request
                // through.
                if (!Sec.Admin)
                {
                    NesneYetki2 = Helper.KullaniciYetkiKontrol(Sec.KullaniciId, "Stok Seri Kayıtları");
                    if (NesneYetki2 != null && NesneYetki2.ReadIslem == false)
                    {
                        return new ErrorDataResult<List<SerialBatchModel>>(R.YetkisizIslem + ":\n" + R.SeriGoruntulemeYetkisiYok);
                    }
                }

                if (filters == null)
                {
                    // A missing body becomes page 1 of 20 rows, ordered by OrderDate ascending,
                    // with no search items.
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "OrderDate",
                        Search = new List<SearchModel>()
                    };
                }

                // Rows to skip before the requested page: Page 3 with PageSize 20 gives (3 - 1) *
                // 20 = 40.
                int offset = ((filters.Page - 1) * filters.PageSize);

                // The order column is spliced into the SQL text instead of being passed as a
                // parameter. Any name that is empty or fails the identifier pattern therefore
                // falls back to OrderDate.
                if (string.IsNullOrEmpty(filters.OrderColumn) || !SeriKolonAdiGecerli(filters.OrderColumn))
                {
                    filters.OrderColumn = "OrderDate";
                }

                string whereClause = "";
                // The OrderBy enum value is written into the SQL by its member name, so ASC
                // becomes the T-SQL direction keyword directly.
                string orderingClause = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                MsSQLDatabase database = new MsSQLDatabase();

                Hashtable parameters = new Hashtable();
                // Paging values go in as parameters and are read by the OFFSET @Skip ROWS FETCH
                // NEXT @Take ROWS clause.
                parameters["@Skip"] = offset;
                parameters["@Take"] = filters.PageSize;

                // Each search item adds one clause that is ANDed onto the fixed WHERE 1 = 1, so
                // items narrow the result and never widen it.
                foreach (var item in filters.Search)
                {
                    // A column name that is not a plain identifier is dropped without an error,
                    // and the remaining filters still apply.
                    if (!SeriKolonAdiGecerli(item.Column))
                    {
                        continue;
                    }

                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            // Equals, DoesNotEqual, Contains, StartWith, EndWith and the default
                            // case all use the bare @Column name. If two such items name the same
                            // column, the later value replaces the earlier one in the Hashtable,
                            // while both clauses stay in the SQL.
                            whereClause += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            parameters["@" + item.Column] = item.Value;
                            break;

                        case SearchModel.FilterOperator.DoesNotEqual:
                            whereClause += string.Format(" AND {0} {1} @{2}", item.Column, "!=", item.Column);
                            parameters["@" + item.Column] = item.Value;
                            break;

                        case SearchModel.FilterOperator.LessThan:
                            // The _lt, _Min, _lte and _gte suffixes give each comparison its own
                            // parameter. A range such as OrderDate > x AND OrderDate < y can then
                            // coexist as @OrderDate_Min and @OrderDate_lt.
                            whereClause += string.Format(" AND {0} {1} @{2}_lt", item.Column, "<", item.Column);
                            parameters["@" + item.Column + "_lt"] = item.Value;
                            break;

                        case SearchModel.FilterOperator.GreaterThan:
                            whereClause += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">", item.Column);
                            parameters["@" + item.Column + "_Min"] = item.Value;
                            break;

                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            whereClause += string.Format(" AND {0} {1} @{2}_lte", item.Column, "<=", item.Column);
                            parameters["@" + item.Column + "_lte"] = item.Value;
                            break;

                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            whereClause += string.Format(" AND {0} {1} @{2}_gte", item.Column, ">=", item.Column);
                            parameters["@" + item.Column + "_gte"] = item.Value;
                            break;

                        case SearchModel.FilterOperator.Between:
                            // Value and Value2 become the two bounds: Column Quantity with 10 and
                            // 50 yields (Quantity between @Quantity AND @Quantity2), which
                            // includes both ends.
                            whereClause += string.Format(" AND ({0} {1} @{2} AND @{3}2)", item.Column, "between", item.Column, item.Column);
                            parameters["@" + item.Column] = item.Value;
                            parameters["@" + item.Column + "2"] = item.Value2;
                            break;

                        case SearchModel.FilterOperator.Contains:
                            whereClause += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            // The wildcards are added to the parameter value and not to the SQL
                            // text, so Value "ab" is matched as LIKE '%ab%'.
                            parameters["@" + item.Column] = "%" + item.Value + "%";
                            break;

                        case SearchModel.FilterOperator.In:
                            // Value "A,B,C" on Status becomes Status IN
                            // (@Status_in0,@Status_in1,@Status_in2). Select is lazy, so
                            // SeriInParametresi adds each parameter only when string.Join walks
                            // the sequence, which happens before the SQL runs. A null Value throws
                            // here and ends in the catch block.
                            whereClause += string.Format(" AND {0} {1} ({2})", item.Column, "IN", string.Join(",", item.Value.Split(',').Select((s, i) => SeriInParametresi(parameters, item.Column, "_in", i, s))));
                            break;

                        case SearchModel.FilterOperator.NotIn:
                            whereClause += string.Format(" AND {0} {1} ({2})", item.Column, "NOT IN", string.Join(",", item.Value.Split(',').Select((s, i) => SeriInParametresi(parameters, item.Column, "_notin", i, s))));
                            break;

                        case SearchModel.FilterOperator.StartWith:
                            whereClause += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            parameters["@" + item.Column] = item.Value + "%";
                            break;

                        case SearchModel.FilterOperator.EndWith:
                            whereClause += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            parameters["@" + item.Column] = "%" + item.Value;
                            break;

                        // Any operator not listed above is treated as equality.
                        default:
                            whereClause += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            parameters["@" + item.Column] = item.Value;
                            break;
                    }
                }

                // The inner query RP1 builds one row per incoming movement, and the appended WHERE
                // and ORDER BY act on RP1. Filter columns must therefore be RP1 columns such as
                // ProductName, Quantity, Redeemed or OrderDate. Redeemed sums the Miktar of
                // outgoing (GCKod 'C') StokSeri rows whose serial numbers belong to this movement.
                // For example, a movement of 100 with 30 redeemed shows Avaible 70. Onay = 1 maps
                // to Enabled and anything else to Frozen, and this list fills Sequence with the
                // fixed text 'Sequence'.
                string sql = @"select totalCount = COUNT(*) OVER(),
	 [Sequence]
	,[Status]
	,[ProductName]
	,[Quantity]
	,[Quantity]-[Redeemed] as Avaible
	,[Redeemed]
	,[OrderDate]
    ,[Id]
    ,[ProductCode]
from 
(
select 
     StokHareket.Id
	,'Sequence' as [Sequence]
	,case when StokHareket.Onay = 1 then 'Enabled' else 'Frozen' end [Status]
,StokKarti.StokKodu as ProductCode	
,StokKarti.StokAdi as ProductName
	,StokHareket.Miktar as Quantity
	,StokHareket.Tarih as OrderDate
	,(
		select 
			ISNULL(SUM(Miktar), 0) as Redeemed 
		from StokSeri with(nolock) 
		where GCKod = 'C'
		and SeriNo IN (
			select 
				SeriNo
			from StokSeri with(nolock) 
			where StokHareketId = StokHareket.Id
		)
	 ) as Redeemed 
from StokHareket with(nolock)
inner join StokKarti with(nolock) on StokHareket.StokKodu = StokKarti.StokKodu
where StokHareket.GCKod = 'G'
) AS RP1 WHERE 1 = 1 " + whereClause + @"
order by " + orderingClause + @"
OFFSET     @Skip ROWS    
FETCH NEXT @Take ROWS ONLY;";

                // GetDataTable receives the finished SQL text together with the Hashtable whose
                // keys match the @ names written into it.
                var dtData = database.GetDataTable(sql, parameters);
                // Columns are read by the aliases of the outer SELECT, so renaming an alias in the
                // SQL requires the same change here.
                var items = dtData.AsEnumerable().Select(s => new SerialBatchModel
                {
                    Id = Convert.ToInt64(s["Id"]),
                    ProductCode = Convert.ToString(s["ProductCode"]),
                    Sequence = Convert.ToString(s["Sequence"]),
                    Status = Convert.ToString(s["Status"]),
                    ProductName = Convert.ToString(s["ProductName"]),
                    Quantity = Convert.ToInt32(s["Quantity"]),
                    Avaible = Convert.ToInt32(s["Avaible"]),
                    Redeemed = Convert.ToInt32(s["Redeemed"]),
                    OrderDate = Convert.ToDateTime(s["OrderDate"]),
                }).ToList();

                // COUNT(*) OVER() is evaluated before OFFSET/FETCH, so every returned row carries
                // the total number of filtered rows. A page with no rows, including one past the
                // end, reports 0.
                int totalCount = dtData.Rows.Count > 0 ? Convert.ToInt32(dtData.Rows[0]["totalCount"]) : 0;
                // 45 matching rows with PageSize 20 give ceiling(2.25) = 3 pages.
                int totalPage = (int)Math.Ceiling((double)totalCount / (double)filters.PageSize);

                // PageSize reports how many rows this page actually holds, not the size that was
                // requested. For example, the last page of 45 rows at 20 per page reports 5.
                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = items.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<SerialBatchModel>>(items, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<SerialBatchModel>>(ex);
            }
        }

        /// <summary>
        /// Stok Koduna Göre Lotlar
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/seri/batch/product/{stokKodu}")]
        [ResponseType(typeof(List<SerialBatchModel>))]
        public IDataResult<List<SerialBatchModel>> SerialBatchesByProduct(string token, string stokKodu, [FromBody]FilterModel filters)
        {
            // Follows the same steps as SerialBatches, with the results limited to the stock code
            // from the route.
            try
            {
                string anaTabloAdi = "";
                SecurityModel Sec;
                Helper.TokenKontrol(token, out anaTabloAdi, out Sec);

                if (Sec == null)
                {
                    return new ErrorDataResult<List<SerialBatchModel>>(true, anaTabloAdi);
                }

                YetkiModel NesneYetki2 = null;
                if (!Sec.Admin)
                {
                    // Uses the same read permission as the unfiltered lot list.
                    NesneYetki2 = Helper.KullaniciYetkiKontrol(Sec.KullaniciId, "Stok Seri Kayıtları");
                    if (NesneYetki2 != null && NesneYetki2.ReadIslem == false)
                    {
                        return new ErrorDataResult<List<SerialBatchModel>>(R.YetkisizIslem + ":\n" + R.SeriGoruntulemeYetkisiYok);
                    }
                }

                Dictionary<string, string[]> hataMesajlari = new Dictionary<string, string[]>();
                // An unknown stock code is rejected before any query runs, with the message keyed
                // under StokKarti.StokKodu.
                if (!StokIslemler.StokKoduKontrol(stokKodu))
                {
                    hataMesajlari.Add("StokKarti.StokKodu", new string[] { R.StokKoduBulunamadi });
                    return new ErrorDataResult<List<SerialBatchModel>>(hataMesajlari, R.Hata);
                }

                if (filters == null)
                {
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "OrderDate",
                        Search = new List<SearchModel>()
                    };
                }

                // Example: Page 2 with PageSize 50 skips 50 rows.
                int offset = ((filters.Page - 1) * filters.PageSize);

                if (string.IsNullOrEmpty(filters.OrderColumn) || !SeriKolonAdiGecerli(filters.OrderColumn))
                {
                    filters.OrderColumn = "OrderDate";
                }

                string whereClause = "";
                string orderingClause = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                MsSQLDatabase database = new MsSQLDatabase();

                Hashtable parameters = new Hashtable();
                // The route's stock code travels as a parameter and is used by the fixed condition
                // inside RP1, separate from the user's search clauses.
                parameters["@StokKodu"] = stokKodu;
                parameters["@Skip"] = offset;
                parameters["@Take"] = filters.PageSize;

                // The clause building below matches the one in SerialBatches, so a change to one
                // list usually belongs in both.
                foreach (var item in filters.Search)
                {
                    if (!SeriKolonAdiGecerli(item.Column))
                    {
                        continue;
                    }

                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            whereClause += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            parameters["@" + item.Column] = item.Value;
                            break;

                        case SearchModel.FilterOperator.DoesNotEqual:
                            whereClause += string.Format(" AND {0} {1} @{2}", item.Column, "!=", item.Column);
                            parameters["@" + item.Column] = item.Value;
                            break;

                        case SearchModel.FilterOperator.LessThan:
                            whereClause += string.Format(" AND {0} {1} @{2}_lt", item.Column, "<", item.Column);
                            parameters["@" + item.Column + "_lt"] = item.Value;
                            break;

                        case SearchModel.FilterOperator.GreaterThan:
                            whereClause += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">", item.Column);
                            parameters["@" + item.Column + "_Min"] = item.Value;
                            break;

                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            whereClause += string.Format(" AND {0} {1} @{2}_lte", item.Column, "<=", item.Column);
                            parameters["@" + item.Column + "_lte"] = item.Value;
                            break;

                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            whereClause += string.Format(" AND {0} {1} @{2}_gte", item.Column, ">=", item.Column);
                            parameters["@" + item.Column + "_gte"] = item.Value;
                            break;

                        case SearchModel.FilterOperator.Between:
                            whereClause += string.Format(" AND ({0} {1} @{2} AND @{3}2)", item.Column, "between", item.Column, item.Column);
                            parameters["@" + item.Column] = item.Value;
                            parameters["@" + item.Column + "2"] = item.Value2;
                            break;

                        case SearchModel.FilterOperator.Contains:
                            whereClause += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            parameters["@" + item.Column] = "%" + item.Value + "%";
                            break;

                        case SearchModel.FilterOperator.In:
                            whereClause += string.Format(" AND {0} {1} ({2})", item.Column, "IN", string.Join(",", item.Value.Split(',').Select((s, i) => SeriInParametresi(parameters, item.Column, "_in", i, s))));
                            break;

                        case SearchModel.FilterOperator.NotIn:
                            whereClause += string.Format(" AND {0} {1} ({2})", item.Column, "NOT IN", string.Join(",", item.Value.Split(',').Select((s, i) => SeriInParametresi(parameters, item.Column, "_notin", i, s))));
                            break;

                        case SearchModel.FilterOperator.StartWith:
                            whereClause += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            parameters["@" + item.Column] = item.Value + "%";
                            break;

                        case SearchModel.FilterOperator.EndWith:
                            whereClause += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            parameters["@" + item.Column] = "%" + item.Value;
                            break;

                        default:
                            whereClause += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            parameters["@" + item.Column] = item.Value;
                            break;
                    }
                }

                // Differs from the unfiltered list: Sequence comes from StokHareket.FisNo,
                // ProductCode and ProductName are not selected, the computed column is named
                // Available, and the movements are limited to @StokKodu.
                string sql = @"select totalCount = COUNT(*) OVER(),
	 [Sequence]
	,OrderDate
	,[Status]
	,Quantity
	,Quantity - Redeemed as [Available]
	,Redeemed
    ,Id
from 
(
select 
     StokHareket.Id
	,StokHareket.FisNo as [Sequence]
	,StokHareket.Tarih as OrderDate
	,case when StokHareket.Onay = 1 then 'Enabled' else 'Frozen' end [Status]	
	,StokHareket.Miktar as Quantity	
	,(
		select 
			ISNULL(SUM(Miktar), 0) as Redeemed 
		from StokSeri with(nolock) 
		where GCKod = 'C'
		and SeriNo IN (
			select 
				SeriNo
			from StokSeri with(nolock) 
			where StokHareketId = StokHareket.Id
		)
	 ) as Redeemed 
from StokHareket with(nolock)
inner join StokKarti with(nolock) on StokHareket.StokKodu = StokKarti.StokKodu
where StokHareket.GCKod = 'G' AND StokHareket.StokKodu = @StokKodu
) AS RP1 WHERE 1 = 1 " + whereClause + @"
order by " + orderingClause + @"
OFFSET     @Skip ROWS    
FETCH NEXT @Take ROWS ONLY;";

                // The parameter table passed here holds @StokKodu, @Skip, @Take and any search
                // parameters.
                var dtData = database.GetDataTable(sql, parameters);
                // ProductCode is copied from the route argument because the query does not return
                // it, and ProductName is left unset. The FisNo-based Sequence is passed through
                // Helper.ToSifrele before it is returned, and the SQL column Available fills the
                // model's Avaible property.
                var items = dtData.AsEnumerable().Select(s => new SerialBatchModel
                {
                    Id = Convert.ToInt64(s["Id"]),
                    ProductCode = stokKodu,
                    Sequence = Helper.ToSifrele(Convert.ToString(s["Sequence"])),
                    Status = Convert.ToString(s["Status"]),
                    Quantity = Convert.ToInt32(s["Quantity"]),
                    Avaible = Convert.ToInt32(s["Available"]),
                    Redeemed = Convert.ToInt32(s["Redeemed"]),
                    OrderDate = Convert.ToDateTime(s["OrderDate"]),
                }).ToList();

                // Each row carries the filtered total from COUNT(*) OVER(), and an empty page
                // gives 0.
                int totalCount = dtData.Rows.Count > 0 ? Convert.ToInt32(dtData.Rows[0]["totalCount"]) : 0;
                // Example: 7 rows at PageSize 5 give ceiling(1.4) = 2 pages.
                int totalPage = (int)Math.Ceiling((double)totalCount / (double)filters.PageSize);

                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = items.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<SerialBatchModel>>(items, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<SerialBatchModel>>(ex);
            }
        }

        /// <summary>
        /// Lotu dondur veya aktif et
        /// </summary>
        [HttpGet]
        [Route("api/stok/{token}/seri/batch/{id}/{isFreeze}")]
        [ResponseType(typeof(List<SerialBatchModel>))]
        public IResult SerialBatchesFreezeOrUnFreeze(string token, long id, bool isFreeze)
        {
            // Exceptions, including those from the update itself, are returned as an ErrorResult.
            try
            {
                string anaTabloAdi = "";
                SecurityModel Sec;
                Helper.TokenKontrol(token, out anaTabloAdi, out Sec);

                if (Sec == null)
                {
                    return new ErrorResult(true, anaTabloAdi);
                }

                YetkiModel NesneYetki2 = null;
                if (!Sec.Admin)
                {
                    // Changing a lot is checked against the stock movement permission and its
                    // InsertIslem flag, not the read permission used by the lot lists.
                    NesneYetki2 = Helper.KullaniciYetkiKontrol(Sec.KullaniciId, "Stok Hareketleri");
                    if (NesneYetki2 != null && NesneYetki2.InsertIslem == false)
                    {
                        return new ErrorResult(R.YetkisizIslem + ":\n" + R.StokHareketKaydetmeYetkisiYok);
                    }
                }

                MsSQLDatabase database = new MsSQLDatabase();

                Hashtable where = new Hashtable();
                where["@Id"] = id;

                Hashtable values = new Hashtable();
                // Onay holds the inverse of isFreeze: a request with isFreeze true stores Onay
                // false, which the list queries show as Frozen. A request with isFreeze false
                // stores true, which they show as Enabled.
                values["@Onay"] = !isFreeze;

                // The row is chosen only by Id, and Onay is the only column written.
                database.Update("StokHareket", values, where);

                // Success is returned after the Update call without checking whether a row with
                // that Id was found.
                return new SuccessResult();
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Stok Lot Durumu
        /// </summary>
        [HttpGet]
        [Route("api/stok/{token}/seri/batch/inventory-status")]
        [ResponseType(typeof(SerialsInventoryStatusModel))]
        public IDataResult<SerialsInventoryStatusModel> SerialsInventoryStatus(string token, string stokKodu)
        {
            // stokKodu is not part of the route template, so Web API binds it from the query
            // string.
            try
            {
                string anaTabloAdi = "";
                SecurityModel Sec;
                Helper.TokenKontrol(token, out anaTabloAdi, out Sec);

                if (Sec == null)
                {
                    return new ErrorDataResult<SerialsInventoryStatusModel>(true, anaTabloAdi);
                }

                YetkiModel NesneYetki2 = null;
                if (!Sec.Admin)
                {
                    NesneYetki2 = Helper.KullaniciYetkiKontrol(Sec.KullaniciId, "Stok Seri Kayıtları");
                    if (NesneYetki2 != null && NesneYetki2.ReadIslem == false)
                    {
                        return new ErrorDataResult<SerialsInventoryStatusModel>(R.YetkisizIslem + ":\n" + R.SeriGoruntulemeYetkisiYok);
                    }
                }

                Dictionary<string, string[]> hataMesajlari = new Dictionary<string, string[]>();
                // An unknown stock code returns a validation error before any totals are computed.
                if (!StokIslemler.StokKoduKontrol(stokKodu))
                {
                    hataMesajlari.Add("StokKarti.StokKodu", new string[] { R.StokKoduBulunamadi });
                    return new ErrorDataResult<SerialsInventoryStatusModel>(hataMesajlari, R.Hata);
                }

                // Each incoming movement puts its Miktar into Quantity when Onay is 1 or into
                // Frozen when Onay is 0, while Redeemed is counted for both. Example: an enabled
                // movement of 100 with 30 redeemed plus a frozen movement of 50 give Available 70,
                // Redeemed 30, Frozen 50 and Total 150. Expired is always the literal 0.
                string sql = @"select 
	 sum(Quantity) - sum(Redeemed) as Available	
	,sum(Redeemed) Redeemed
	,sum(Frozen) as Frozen
	,0 as Expired
	,sum(Quantity) + sum(Frozen) Total
from (
select
	 case when StokHareket.Onay = 1 then StokHareket.Miktar else 0 end as Quantity	
	,case when StokHareket.Onay = 0 then StokHareket.Miktar else 0 end as Frozen	
	,(
		select 
			ISNULL(SUM(Miktar), 0) as Redeemed 
		from StokSeri with(nolock) 
		where GCKod = 'C'
		and SeriNo IN (
			select 
				SeriNo
			from StokSeri with(nolock) 
			where StokHareketId = StokHareket.Id
		)
	 ) as Redeemed 
from StokHareket with(nolock)
inner join StokKarti with(nolock) on StokHareket.StokKodu = StokKarti.StokKodu
where StokHareket.GCKod = 'G' AND StokHareket.StokKodu = @StokKodu
) AS RP1";

                // A model created with defaults is returned unchanged if the query gives back no
                // row.
                var item = new SerialsInventoryStatusModel();

                MsSQLDatabase database = new MsSQLDatabase();

                Hashtable parameters = new Hashtable();
                parameters["@StokKodu"] = stokKodu;

                // The query aggregates without GROUP BY, so it returns a single row even when the
                // stock code has no movements.
                var dtData = database.GetDataTable(sql, parameters);

                if (dtData.Rows.Count > 0)
                {
                    var dr = dtData.Rows[0];
                    // With no matching movements every SUM is NULL, so these checks turn DBNull
                    // into 0 instead of letting Convert.ToInt32 throw.
                    item.Available = dr["Available"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Available"]);
                    item.Redeemed = dr["Redeemed"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Redeemed"]);
                    item.Frozen = dr["Frozen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Frozen"]);
                    // Expired needs no DBNull check because the SQL always selects the constant 0
                    // for it.
                    item.Expired = Convert.ToInt32(dr["Expired"]);
                    item.Total = dr["Total"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Total"]);
                }

                return new SuccessDataResult<SerialsInventoryStatusModel>(item);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<SerialsInventoryStatusModel>(ex);
            }
        }

        /// <summary>
        /// Accepts only names that start with a letter or underscore and continue with letters,
        /// digits or underscores. For example, "OrderDate" passes, while "Order Date" or "Id;x"
        /// fail. Both list endpoints rely on this because column names are written into the SQL
        /// text.
        /// </summary>
        private static bool SeriKolonAdiGecerli(string kolon)
        {
            return !string.IsNullOrEmpty(kolon) && Regex.IsMatch(kolon, "^[A-Za-z_][A-Za-z0-9_]*$");
        }

        private static string SeriInParametresi(Hashtable parameters, string kolon, string ek, int index, string deger)
        {
            string ad = "@" + kolon + ek + index;
            parameters[ad] = deger;
            return ad;
        }
    }
}
