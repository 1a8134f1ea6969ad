/*
 * Serves two POST report endpoints that turn a base SQL query into a filtered, sorted and paged
 * result for the client. Each endpoint checks the token and, for non-admin users, the read
 * permission. It then wraps the base query in an outer select whose WHERE clause comes from the
 * request's search items, with the values passed as named parameters in a Hashtable. A one-row
 * probe of the base query supplies a fallback sort column, and a windowed COUNT(*) OVER() on the
 * paged query gives the total for PageInfoDto. Column metadata and rows are serialized with
 * Json.NET into a StandartRaporResponse; the dashboard endpoint first answers with a list of date
 * inputs until the caller sends filter parameters, and it adds per-column sums.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using System.Text.RegularExpressions;
using Britevan.Center.RestApi.Models.Kernel;
using System.Web;
using Britevan.Center.RestApi.Results;
using System.Net.NetworkInformation;
using System.Data;
using Britevan.Center.RestApi.Models.Rapor;
using Newtonsoft.Json;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Cari;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class RaporController : ApiController
    {
        /// <summary>
        /// Accepts only non-empty names made of Unicode letters, digits, underscores and dots, such
        /// as "CariKodu" or "h.Miktar"; a name with a space, bracket, quote or dash returns false.
        /// Both endpoints call it before writing a search column or sort column directly into SQL
        /// text.
        /// </summary>
        private static bool IsSafeIdentifier(string name)
        {
            return !String.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^[\p{L}\p{N}_\.]+$");
        }

        /// <summary>
        /// Runs a query whose SQL text arrives encrypted in req.EventId, applies the request's
        /// paging, sort and search filters on top of it, and returns one page of rows with column
        /// metadata. Any exception, including one from a null request body, ends in the catch and
        /// is returned as an ErrorDataResult instead of being thrown.
        /// </summary>
        [HttpPost, Route("api/rapor/{token}/rehber")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> GenelRehberCalistir(string token, [FromBody] RaporRehberRequest req)
        {
            try
            {
                string errorMessage = "";
                // TokenKontrol signals failure by leaving user null; errorMessage then carries the
                // reason returned to the caller.
                SecurityModel user; Helper.TokenKontrol(token, out errorMessage, out user);
                if (user == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, errorMessage);
                }
                YetkiModel yetki = null;

                // Admins skip the permission lookup. Other users are refused only when a
                // permission record exists and its ReadIslem is false; a null record lets the
                // request continue.
                if (!user.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(user.KullaniciId, "Raporlar");
                    if (yetki != null) { if (!yetki.ReadIslem) { return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok); } }
                }
                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable t = new Hashtable();

                // The key comes from the RehberKey app setting, and the decrypted text becomes the
                // inner query that every later select wraps as a derived table.
                Crypto crypto = new Crypto(System.Configuration.ConfigurationManager.AppSettings["RehberKey"]);
                var sql = crypto.DecryptString(req.EventId);
                

                // A missing filter falls back to page 1, twenty rows, ascending order, no search
                // items and an empty sort column, which is later replaced by the first result
                // column.
                if (req.Filter == null) { req.Filter = new FilterModel { Page = 1, PageSize = 20, Order = FilterModel.OrderBy.ASC, OrderColumn = "", Search = new List<SearchModel> { } }; }

                // Number of rows to skip before the page starts: page 3 with PageSize 20 gives (3
                // - 1) * 20 = 40, so rows 41 to 60 are returned.
                var skip = (req.Filter.Page - 1) * req.Filter.PageSize;

                string sqlWhere = "";
                // Built here from the requested column; it is rebuilt below if that column is
                // empty or fails IsSafeIdentifier.
                string order = $"{req.Filter.OrderColumn} {req.Filter.Order.ToString()}";

                t = new Hashtable();
                t["@Skip"] = skip;
                t["@Take"] = req.Filter.PageSize;
                

                // Each item appends one AND condition to sqlWhere. The column name goes into the
                // SQL text, and the value goes into t under a parameter named after the column. If
                // one column appears twice with operators that share a parameter name, both
                // conditions reference that one parameter and the later value replaces the earlier
                // one.
                foreach (SearchModel item in req.Filter.Search)
                {
                    // Items whose column is null, empty or contains other characters are dropped
                    // without an error.
                    if (!IsSafeIdentifier(item.Column)) continue;
                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            sqlWhere += $" AND {item.Column} {"="} @{item.Column}";
                            t["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            sqlWhere += $" AND {item.Column} {"!="} @{item.Column}";
                            t["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            sqlWhere += $" AND {item.Column} {"<"} @{item.Column}";
                            t["@" + item.Column] = item.Value;
                            break;
                        // Greater-than operators use a _Min suffix so they can sit beside a
                        // less-than filter on the same column: Tarih >= X plus Tarih <= Y yields
                        // @Tarih_Min = X and @Tarih = Y.
                        case SearchModel.FilterOperator.GreaterThan:
                            sqlWhere += $" AND {item.Column} {">"} @{item.Column}_Min";
                            t["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            sqlWhere += $" AND {item.Column} {"<="} @{item.Column}";
                            t["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            sqlWhere += $" AND {item.Column} {">="} @{item.Column}_Min";
                            t["@" + item.Column + "_Min"] = item.Value;
                            break;
                        // Between takes two values: Value goes to @Column and Value2 goes to
                        // @Column2.
                        case SearchModel.FilterOperator.Between:
                            sqlWhere += $" AND ({item.Column} {"between"} @{item.Column} AND @{item.Column}2)";
                            t["@" + item.Column] = item.Value;
                            t["@" + item.Column + "2"] = item.Value2;
                            break;
                        // The value is wrapped in percent signs, so "abc" becomes "%abc%" and
                        // matches that text anywhere in the column.
                        case SearchModel.FilterOperator.Contains:
                            sqlWhere += $" AND {item.Column} {"like"} @{item.Column}";
                            t["@" + item.Column] = "%" + item.Value + "%";
                            break;
                        // IN lists are written into the SQL text, not into t. Value "A,B'C" is
                        // split on commas and each part is quoted with its single quotes doubled,
                        // giving IN ('A','B''C'). A null Value throws here.
                        case SearchModel.FilterOperator.In:
                            sqlWhere += $" AND {item.Column} {"IN"} ({string.Join(",", item.Value.Split(',').Select(s => $"'{s.Replace("'", "''")}'"))})";
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            sqlWhere += $" AND {item.Column} {"NOT IN"} ({string.Join(",", item.Value.Split(',').Select(s => $"'{s.Replace("'", "''")}'"))})";
                            break;
                        // Any other operator, including StartWith and EndWith, which this endpoint
                        // does not list, is treated as equality with the value unchanged.
                        default:
                            sqlWhere += $" AND {item.Column} {"="} @{item.Column}";
                            t["@" + item.Column] = item.Value;
                            break;
                    }
                }
                string responseData = "";

                string responseColumns = "";
                PageInfoDto pageInfo = null;

                // This probe runs the inner query without parameters and keeps at most one row;
                // only its column list is used, to pick a default sort column.
                string sqlExists = $@"select top 1 * from ({sql}) AS TRP1";
                DataTable dtExists = db.GetDataTable(sqlExists);

                // An empty or rejected sort column is replaced by the first column of the inner
                // query, so ORDER BY always names a column, as OFFSET/FETCH requires in SQL
                // Server.
                if (String.IsNullOrEmpty(req.Filter.OrderColumn) || !IsSafeIdentifier(req.Filter.OrderColumn))
                {
                    req.Filter.OrderColumn = dtExists.Columns[0].ColumnName;
                    order = $"{req.Filter.OrderColumn} {req.Filter.Order.ToString()}";
                }

                // COUNT(*) OVER() is evaluated after WHERE but before OFFSET/FETCH, so every
                // returned row carries the number of rows matching all filters, not just the rows
                // on this page.
                sql = $@"select totalCount = COUNT(*) OVER(), * from ({sql}) AS SRP1 WHERE 1 = 1 {sqlWhere} order by {order} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;";

                DataTable dt = db.GetDataTable(sql, t);

                // With no rows on the page there is nothing to read the count from, so the total
                // is 0; a page requested past the end also reports 0.
                var TotalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;

                // Example: 45 matching rows with PageSize 20 give 45 / 20 = 2.25, which rounds up
                // to 3 pages.
                var TotalPage = (int)Math.Ceiling((double)TotalCount / req.Filter.PageSize);

                // PageSize here reports the rows actually returned, so the last page of 45 rows at
                // 20 per page shows 5.
                pageInfo = new PageInfoDto
                {
                    CurrentPage = req.Filter.Page,
                    PageSize = dt.Rows.Count,
                    TotalCount = TotalCount,
                    TotalPage = TotalPage
                };

                // The helper count column is dropped so that it appears in neither the column list
                // nor the data.
                dt.Columns.Remove("totalCount");

                List<object> columns = new List<object>();
                // Each column is described by its name, .NET type name, caption and maximum
                // length, in result order.
                foreach (DataColumn item in dt.Columns) { columns.Add(new { name = item.ColumnName, type = item.DataType.Name , caption = item.Caption, maxlength = item.MaxLength }); }
                responseColumns = JsonConvert.SerializeObject(columns);

                // Data Convert
                responseData = Newtonsoft.Json.JsonConvert.SerializeObject(dt);


                var data = new StandartRaporResponse();
                // Both JSON strings are parsed back into untyped Json.NET objects, so the response
                // carries them as JSON structures and not as quoted strings. The first assignment
                // of data is replaced here.
                data = new StandartRaporResponse { Type = StandartRaporResponse.ReportType.Report.ToString(), Columns = Newtonsoft.Json.JsonConvert.DeserializeObject(responseColumns), Data = Newtonsoft.Json.JsonConvert.DeserializeObject(responseData), };
                return new SuccessDataResult<StandartRaporResponse>(data, pageInfo);

            }
            catch (Exception ex)
            {
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        /// <summary>
        /// Returns invoice line sales with account, salesperson, product, computed prices and
        /// branch for a date range. Called without filter parameters, it returns only a Filter
        /// description of the two date inputs. Called with them, it returns one page of rows plus
        /// per-column sums.
        /// </summary>
        [HttpPost, Route("api/rapor/{token}/dashboard/satislar")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> DashboardSatisRaporu(string token, [FromBody] RaporFilter filter)
        {
            try
            {
                string errorMessage = "";
                SecurityModel user; Helper.TokenKontrol(token, out errorMessage, out user);
                if (user == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, errorMessage);
                }
                YetkiModel yetki = null;

                if (!user.Admin)
                {
                    // Same permission rule as the guide endpoint, but checked against "Dashboard".
                    yetki = Helper.KullaniciYetkiKontrol(user.KullaniciId, "Dashboard");
                    if (yetki != null) { if (!yetki.ReadIslem) { return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok); } }
                }

                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable t = new Hashtable();

                // The inner query joins Fatura headers to their StokHareket lines on type, number,
                // account, company and branch. BirimFiyat is the result of
                // dbo.IskontoDusulmusFiyatHesapla over the line and invoice-level rates,
                // multiplied by (1 + h.Kdv / 100) and rounded to 2 places. Toplam multiplies the
                // unrounded value by Miktar. The query needs @FaturaTip, @Tarih1 and @Tarih2.
                var sql = $@"select 
                                 	f.Tarih,
                                 	f.FaturaNo,
                                    p.PlasiyerAciklama AS Plasiyer,
                                 	f.CariKodu,
                                 	c.CariIsim,
                                    case when c.CariTipi = 'A' then 'Alıcı'
                                         when c.CariTipi = 'S' then 'Satıcı'
                                         when c.CariTipi = 'T' then 'Toptancı'
                                         when c.CariTipi = 'D' then 'Diğer'
                                         when c.CariTipi = 'K' then 'Kefil'
                                         when c.CariTipi = 'M' then 'Müstahsil' else '' end as CariTipi,
                                 	h.StokKodu,
                                 	s.StokAdi,
                                 	h.Miktar,
                                  	round(dbo.IskontoDusulmusFiyatHesapla(h.NetFiyat, h.Iskonto1, h.Iskonto2, h.Iskonto3, h.Iskonto4, h.Iskonto5, h.Iskonto6, f.GenelIskonto1Oran, f.GenelIskonto2Oran, f.GenelIskonto3Oran) * (1 + (h.Kdv / 100)),2) as BirimFiyat,
                                 	h.Miktar * (dbo.IskontoDusulmusFiyatHesapla(h.NetFiyat, h.Iskonto1, h.Iskonto2, h.Iskonto3, h.Iskonto4, h.Iskonto5, h.Iskonto6, f.GenelIskonto1Oran, f.GenelIskonto2Oran, f.GenelIskonto3Oran) * (1 + (h.Kdv / 100))) as Toplam,
                                 	case when Sube.MagazaAdi is not null then Sube.MagazaAdi else Sube.SubeAdi end as SubeAdi
                                 from Fatura f with(nolock)
                                 inner join StokHareket h with(nolock) on f.FaturaTip = h.FaturaTip and f.FaturaNo = h.FisNo and f.CariKodu = h.CariKod and f.SirketKodu = h.SirketKodu and f.SubeKodu = h.SubeKodu
                                 inner join StokKarti s with(nolock) on s.StokKodu = h.StokKodu
                                 inner join Sube with(nolock) on f.SubeKodu = Sube.SubeKodu
                                 left join CariKarti c with(nolock) on f.CariKodu = c.CariKodu
                                 left join Plasiyer p with(nolock) on f.PlasiyerKodu = p.PlasiyerKodu
                                 where f.FaturaTip = @FaturaTip
                                 and f.Tipi IN ('1', '2', '3')
                                 and f.Tarih between @Tarih1 and @Tarih2";

                string responseData = "";
                string responseColumns = "";
                PageInfoDto pageInfo = null;
                List<RaporFilterTypes> filterTypes = new List<RaporFilterTypes> { };

                // A null body yields an empty FilterParameters list, which leads to the
                // Filter-type answer below. A body with Filter set but FilterParameters null
                // throws at the Count check and is returned as an error.
                if (filter == null)
                {
                    filter = new RaporFilter
                    {
                        Filter = new FilterModel { Page = 1, PageSize = 20, Order = FilterModel.OrderBy.ASC, OrderColumn = "", Search = new List<SearchModel>() },
                        FilterParameters = new List<RaporFilterParameters>()
                    };


                }
                else if (filter.Filter == null)
                {
                    filter.Filter = new FilterModel { Page = 1, PageSize = 20, Order = FilterModel.OrderBy.ASC, OrderColumn = "", Search = new List<SearchModel>() };
                }


                var skip = (filter.Filter.Page - 1) * filter.Filter.PageSize;

                string sqlWhere = "";
                string order = $"{filter.Filter.OrderColumn} {filter.Filter.Order.ToString()}";

                t = new Hashtable();
                // A fixed invoice type for this report; Skip and Take come from the paging values.
                t["@FaturaTip"] = "1";
                t["@Skip"] = skip;
                t["@Take"] = filter.Filter.PageSize;

                foreach (SearchModel item in filter.Filter.Search)
                {
                    if (!IsSafeIdentifier(item.Column)) continue;
                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            sqlWhere += $" AND {item.Column} {"="} @{item.Column}";
                            t["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            sqlWhere += $" AND {item.Column} {"!="} @{item.Column}";
                            t["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            sqlWhere += $" AND {item.Column} {"<"} @{item.Column}";
                            t["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            sqlWhere += $" AND {item.Column} {">"} @{item.Column}_Min";
                            t["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            sqlWhere += $" AND {item.Column} {"<="} @{item.Column}";
                            t["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            sqlWhere += $" AND {item.Column} {">="} @{item.Column}_Min";
                            t["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            sqlWhere += $" AND ({item.Column} {"between"} @{item.Column} AND @{item.Column}2)";
                            t["@" + item.Column] = item.Value;
                            t["@" + item.Column + "2"] = item.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            sqlWhere += $" AND {item.Column} {"like"} @{item.Column}";
                            t["@" + item.Column] = "%" + item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            sqlWhere += $" AND {item.Column} {"IN"} ({string.Join(",", item.Value.Split(',').Select(s => $"'{s.Replace("'", "''")}'"))})";
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            sqlWhere += $" AND {item.Column} {"NOT IN"} ({string.Join(",", item.Value.Split(',').Select(s => $"'{s.Replace("'", "''")}'"))})";
                            break;
                        // This endpoint also supports prefix and suffix matching: "abc" becomes
                        // "abc%" for StartWith and "%abc" for EndWith.
                        case SearchModel.FilterOperator.StartWith:
                            sqlWhere += $" AND {item.Column} {"like"} @{item.Column}";
                            t["@" + item.Column] = item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            sqlWhere += $" AND {item.Column} {"like"} @{item.Column}";
                            t["@" + item.Column] = "%" + item.Value;
                            break;
                        default:
                            sqlWhere += $" AND {item.Column} {"="} @{item.Column}";
                            t["@" + item.Column] = item.Value;
                            break;
                    }
                }

                // The presence of any filter parameter is what switches the endpoint from
                // describing its inputs to running the report.
                if (filter.FilterParameters.Count > 0)
                {


                    // Each parameter becomes @Key in t, converted according to its ElementType.
                    // Unknown types are skipped, and a value that fails conversion throws and is
                    // returned as an error. The date range arrives here as Tarih1 and Tarih2,
                    // which the inner query needs.
                    foreach (var item in filter.FilterParameters)
                    {
                        if (item.ElementType == "datetime")
                        {
                            t["@" + item.Key] = Convert.ToDateTime(item.Value);
                        }
                        if (item.ElementType == "text")
                        {
                            t["@" + item.Key] = item.Value;
                        }
                        if (item.ElementType == "combo")
                        {
                            t["@" + item.Key] = item.Value;
                        }
                        if (item.ElementType == "number")
                        {
                            t["@" + item.Key] = Convert.ToDecimal(item.Value);
                        }
                        if (item.ElementType == "int")
                        {
                            t["@" + item.Key] = Convert.ToInt32(item.Value);
                        }
                        if (item.ElementType == "bool")
                        {
                            t["@" + item.Key] = Convert.ToBoolean(item.Value);
                        }

                    }

                    // Unlike the guide endpoint's probe, this one passes t, because the inner
                    // query references @FaturaTip and the date parameters.
                    string sqlExists = $@"select top 1 * from ({sql}) AS TRP1";
                    DataTable dtExists = db.GetDataTable(sqlExists, t);

                    if (String.IsNullOrEmpty(filter.Filter.OrderColumn) || !IsSafeIdentifier(filter.Filter.OrderColumn))
                    {
                        filter.Filter.OrderColumn = dtExists.Columns[0].ColumnName;
                        order = $"{filter.Filter.OrderColumn} {filter.Filter.Order.ToString()}";
                    }


                    // Keeps the unpaged inner query for the column sums below.
                    var sql3 = sql;
                    sql = $@"select totalCount = COUNT(*) OVER(), * from ({sql}) AS SRP1 WHERE 1 = 1 {sqlWhere} order by {order} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;";

                    DataTable dt = db.GetDataTable(sql, t);

                    var TotalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;

                    var TotalPage = (int)Math.Ceiling((double)TotalCount / filter.Filter.PageSize);

                    pageInfo = new PageInfoDto
                    {
                        CurrentPage = filter.Filter.Page,
                        PageSize = dt.Rows.Count,
                        TotalCount = TotalCount,
                        TotalPage = TotalPage
                    };

                    dt.Columns.Remove("totalCount");

                    List<object> columns = new List<object>();
                    foreach (DataColumn item in dt.Columns)
                    {
                        // Columns accepted by Helper.IsNumeric get a total summed over all rows
                        // matching the filters, not just this page; isnull returns 0 when no rows
                        // match. This issues one extra query per such column.
                        if (Helper.IsNumeric(item))
                        {
                            // Reuses sqlExists. The same inner query, sqlWhere and t keep each sum
                            // consistent with the filtered rows.
                            sqlExists = $@"select isnull(sum({item.ColumnName}), 0) from ({sql3}) AS SRP1 WHERE 1 = 1 {sqlWhere}";
                            DataTable dt2 = db.GetDataTable(sqlExists, t);
                            columns.Add(new { name = item.ColumnName, type = item.DataType.Name, caption = item.Caption, maxlength = item.MaxLength, total = dt2.Rows[0][0] });
                        }
                        else
                        {
                            columns.Add(new { name = item.ColumnName, type = item.DataType.Name, caption = item.Caption, maxlength = item.MaxLength });
                        }

                    }
                    responseColumns = JsonConvert.SerializeObject(columns);

                    // Data Convert
                    responseData = Newtonsoft.Json.JsonConvert.SerializeObject(dt);

                }
                else
                {
                    // Describes the inputs the client must send back: two datetime fields keyed
                    // Tarih1 and Tarih2, each defaulting to today's server date as yyyy-MM-dd.
                    filterTypes.Add(new RaporFilterTypes { ElementType = "datetime", Key = "Tarih1", Name = "Tarih1", DefaultValue = $"{DateTime.Now:yyyy-MM-dd}" });
                    filterTypes.Add(new RaporFilterTypes { ElementType = "datetime", Key = "Tarih2", Name = "Tarih2", DefaultValue = $"{DateTime.Now:yyyy-MM-dd}" });
                }

                var data = new StandartRaporResponse();


                // The Filter answer carries no columns or data. Otherwise the report is built from
                // the JSON strings, as in the guide endpoint.
                if (filterTypes.Count > 0 && filter.FilterParameters.Count == 0)
                {
                    data = new StandartRaporResponse { Type = StandartRaporResponse.ReportType.Filter.ToString(), Filter = filterTypes, Columns = null, Data = null };
                }
                else
                {
                    data = new StandartRaporResponse { Type = StandartRaporResponse.ReportType.Report.ToString(), Columns = Newtonsoft.Json.JsonConvert.DeserializeObject(responseColumns), Data = Newtonsoft.Json.JsonConvert.DeserializeObject(responseData), };
                }


                // pageInfo is still null when the Filter answer is returned.
                return new SuccessDataResult<StandartRaporResponse>(data, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }
    }
}
