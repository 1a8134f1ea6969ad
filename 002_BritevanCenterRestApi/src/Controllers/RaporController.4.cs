/*
 * Serves two dashboard report endpoints. Each turns a token and an optional RaporFilter into a
 * paged report or, on a first call, into a description of the inputs the report needs. Each
 * endpoint validates the token and checks the Dashboard read permission for non-admin users. It
 * then fills in default paging and translates the client's search conditions into a WHERE fragment
 * plus a Hashtable of parameters. Finally it wraps a fixed report query in an outer query that
 * filters, orders and pages it, adding column sums. IsValidColumnName guards every column name
 * written into SQL text, and InParameterList expands comma lists into numbered parameters in the
 * shared Hashtable.
 */
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Rapor;
using Britevan.Center.RestApi.Results;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class RaporController : ApiController
    {
        #region Dashboard
        /// <summary>
        /// Returns invoice lines with FaturaTip bound to "2", dated between the Tarih1 and Tarih2
        /// inputs, each with a tax-inclusive discounted unit price and line total. The caller first
        /// receives the two date inputs as a form, then sends them back in FilterParameters to run
        /// the report.
        /// </summary>
        [HttpPost]
        [Route("api/rapor/{token}/dashboard/alislar")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> DashboardAlisRaporu(string token, [FromBody]RaporFilter filter)
        {
            try
            {
                // TokenKontrol reports its outcome only through the out values: a null kullanici
                // means the token was rejected, and message carries the text returned to the
                // caller.
                string message = "";
                SecurityModel kullanici;
                Helper.TokenKontrol(token, out message, out kullanici);
                if (kullanici == null)
                    return new ErrorDataResult<StandartRaporResponse>(true, message);

                YetkiModel yetki = null;
                // Admins skip the permission lookup. For other users a null permission record lets
                // the request through; only a record whose ReadIslem is false stops it.
                if (kullanici.Admin == false)
                {
                    yetki = Helper.KullaniciYetkiKontrol(kullanici.KullaniciId, "Dashboard");
                    if (yetki != null)
                        if (yetki.ReadIslem == false)
                            return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                }
                // This one database object serves the column probe, the paged query and every
                // column sum below.
                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable param = new Hashtable();
                // The discount function takes the line's six discounts and the invoice's three
                // general discount rates. BirimFiyat multiplies its result by (1 + Kdv / 100) and
                // rounds to 2 places, while Toplam multiplies Miktar by the unrounded value, so
                // Toplam can differ slightly from Miktar × BirimFiyat. MagazaAdi is shown when
                // present, otherwise SubeAdi, and the between on Tarih includes both ends.
                string raporSQL = @"select 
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

                // Both stay empty unless the report runs; they then hold the column metadata and
                // the rows as JSON text.
                var jsonData = "";
                var jsonColumn = "";
                // Stays null on the filter-form response, so paging information only accompanies
                // report data.
                PageInfoDto pageInfo = null;

                // Filled only when no FilterParameters arrive; its entries become the form
                // returned to the caller.
                List<RaporFilterTypes> filterTypes = new List<RaporFilterTypes>();
                string selectSql = raporSQL;

                #region filter items
                // A missing body gets page 1 of 20 rows, ascending, with no search conditions and
                // no FilterParameters, which leads to the filter-form response. A body whose
                // FilterParameters is null reaches the Count check below with null and ends in the
                // catch block's error result.
                if (filter == null)
                    filter = new RaporFilter()
                    {
                        Filter = new FilterModel()
                        {
                            Page = 1,
                            PageSize = 20,
                            Order = FilterModel.OrderBy.ASC,
                            OrderColumn = "",
                            Search = new List<SearchModel>()
                        },
                        FilterParameters = new List<RaporFilterParameters>()
                    };
                else
                {
                    // Only Filter is defaulted here; a Filter that arrives with a null Search
                    // fails in the loop below and comes back through the catch block.
                    if (filter.Filter == null)
                        filter.Filter = new FilterModel()
                        {
                            Page = 1,
                            PageSize = 20,
                            Order = FilterModel.OrderBy.ASC,
                            OrderColumn = "",
                            Search = new List<SearchModel>()
                        };
                }
                // Rows to skip for the requested page: page 3 with PageSize 20 gives (3 - 1) × 20
                // = 40, so rows 41 to 60 are fetched.
                int skip = (filter.Filter.Page - 1) * filter.Filter.PageSize;
                string where = "";
                // Initial ORDER BY text, such as "Tarih ASC"; it is rebuilt below when OrderColumn
                // is empty or fails IsValidColumnName.
                string orderList = $"{filter.Filter.OrderColumn} {filter.Filter.Order.ToString()}";
                param = new Hashtable();
                // Binds @FaturaTip in the base query. FilterParameters are written later, so an
                // entry with Key FaturaTip would replace this value.
                param["@FaturaTip"] = "2";
                // @Skip and @Take feed the OFFSET and FETCH NEXT clauses of the paged query.
                param["@Skip"] = skip;
                param["@Take"] = filter.Filter.PageSize;
                // A column name is written into the SQL text, so each one must pass
                // IsValidColumnName; a name that fails is skipped silently. Values always travel
                // as parameters named after the column and the condition's position, such as
                // @Tarih_Search0.
                int searchIndex = 0;
                // Each condition is ANDed onto where, which is applied to the outer query over the
                // base result, so a column must be a name from the base query's select list, such
                // as CariKodu or Toplam, not a table-qualified one.
                foreach (var item in filter.Filter.Search)
                {
                    if (!IsValidColumnName(item.Column))
                        continue;
                    // searchIndex grows only for accepted conditions, so two conditions on Tarih
                    // get @Tarih_Search0 and @Tarih_Search1 and keep separate values.
                    string p = $"@{item.Column}_Search{searchIndex++}";
                    switch (item.Operator)
                    {
                        // The six comparison cases differ only in the operator written; each binds
                        // Value unchanged to p.
                        case SearchModel.FilterOperator.Equals:
                            where += $" AND {item.Column} {"="} {p}";
                            param[p] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            where += $" AND {item.Column} {"!="} {p}";
                            param[p] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            where += $" AND {item.Column} {"<"} {p}";
                            param[p] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            where += $" AND {item.Column} {">"} {p}";
                            param[p] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            where += $" AND {item.Column} {"<="} {p}";
                            param[p] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            where += $" AND {item.Column} {">="} {p}";
                            param[p] = item.Value;
                            break;
                        // Between needs both Value and Value2. They bind to @Col_SearchN and
                        // @Col_SearchN_2, for example @Tarih_Search0 and @Tarih_Search0_2.
                        case SearchModel.FilterOperator.Between:
                            where += $" AND ({item.Column} {"between"} {p} AND {p}_2)";
                            param[p] = item.Value;
                            param[p + "_2"] = item.Value2;
                            break;
                        // Contains, StartWith and EndWith all use LIKE and differ only in where %
                        // is added: Value "ab" becomes "%ab%", "ab%" or "%ab".
                        case SearchModel.FilterOperator.Contains:
                            where += $" AND {item.Column} {"like"} {p}";
                            param[p] = "%" + item.Value + "%";
                            break;
                        // Value is a comma-separated list that expands to one parameter per item,
                        // for example @Kod_Search0_In0,@Kod_Search0_In1.
                        case SearchModel.FilterOperator.In:
                            where += $" AND {item.Column} {"IN"} ({InParameterList(p.Substring(1), "In", item.Value, param)})";
                            break;
                        // The prefix goes into each generated name, for example
                        // @Kod_Search1_NotIn0.
                        case SearchModel.FilterOperator.NotIn:
                            where += $" AND {item.Column} {"NOT IN"} ({InParameterList(p.Substring(1), "NotIn", item.Value, param)})";
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            where += $" AND {item.Column} {"like"} {p}";
                            param[p] = item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            where += $" AND {item.Column} {"like"} {p}";
                            param[p] = "%" + item.Value;
                            break;
                        // Any other operator value is treated as Equals.
                        default:
                            where += $" AND {item.Column} {"="} {p}";
                            param[p] = item.Value;
                            break;
                    }
                }
                #endregion
                #region before report
                // A nonempty FilterParameters list means the caller has filled in the form, so the
                // report runs; an empty list skips every query and returns the form instead.
                if (filter.FilterParameters.Count > 0)
                {
                    foreach (var item in filter.FilterParameters)
                    {
                        // Each entry becomes @Key, converted by its ElementType. Types outside
                        // these six are not bound, and a value that fails conversion throws into
                        // the catch block. The base query reads the keys Tarih1 and Tarih2.
                        if (item.ElementType == "datetime")
                            param["@" + item.Key] = Convert.ToDateTime(item.Value);
                        if (item.ElementType == "text")
                            param["@" + item.Key] = item.Value;
                        if (item.ElementType == "combo")
                            param["@" + item.Key] = item.Value;
                        if (item.ElementType == "number")
                            param["@" + item.Key] = Convert.ToDecimal(item.Value);
                        if (item.ElementType == "int")
                            param["@" + item.Key] = Convert.ToInt32(item.Value);
                        if (item.ElementType == "bool")
                            param["@" + item.Key] = Convert.ToBoolean(item.Value);
                    }

                    // Runs the base query for at most one row only to learn its column names; the
                    // row itself is not used.
                    string sqlColumn = $"select top 1 * from ({selectSql}) AS TRP1";
                    DataTable dtColumn = db.GetDataTable(sqlColumn, param);

                    // When no usable sort column was sent, the first column of the probe result is
                    // used. A name that passes the check but is not in the result goes into ORDER
                    // BY as is; SQL Server then rejects the query and the catch block returns the
                    // error.
                    if (string.IsNullOrEmpty(filter.Filter.OrderColumn) || !IsValidColumnName(filter.Filter.OrderColumn))
                    {
                        filter.Filter.OrderColumn = dtColumn.Columns[0].ColumnName;
                        orderList = $"{filter.Filter.OrderColumn} {filter.Filter.Order.ToString()}";
                    }

                    // Keeps the unpaged base query so the column sums below cover every filtered
                    // row, not just the current page.
                    string sumSql = selectSql;
                    // COUNT(*) OVER() is evaluated after WHERE but before OFFSET/FETCH, so every
                    // returned row carries the total number of filtered rows. OFFSET needs an
                    // ORDER BY, which is why a sort column is always settled first.
                    selectSql = $"select totalCount = COUNT(*) OVER(), * from ({selectSql}) AS SRP1 WHERE 1 = 1 {where} order by {orderList} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;";
                    DataTable dt = db.GetDataTable(selectSql, param);

                    // An empty page has no row to read totalCount from, so it counts as 0. This
                    // also happens when Page points past the last page even though matches exist.
                    var totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                    // For example, 45 matches with PageSize 20 give ceil(2.25) = 3 pages.
                    var totalPage = (int)Math.Ceiling((double)totalCount / filter.Filter.PageSize);
                    // PageSize here reports the rows actually returned, such as 5 on the last of
                    // those three pages, not the requested size.
                    pageInfo = new PageInfoDto
                    {
                        CurrentPage = filter.Filter.Page,
                        PageSize = dt.Rows.Count,
                        TotalCount = totalCount,
                        TotalPage = totalPage
                    };

                    //Sayı kolonları topla
                    dt.Columns.Remove("totalCount");
                    List<object> columnList = new List<object>();
                    foreach (DataColumn item in dt.Columns)
                    {
                        // One extra query runs per numeric column. Each applies the same where and
                        // parameters to the unpaged query, so sum is the total across all pages;
                        // isnull turns a sum over no rows into 0.
                        if (Helper.IsNumeric(item))
                        {
                            string sqlSum = $"select isnull(sum({item.ColumnName}), 0) from ({sumSql}) AS SRP1 WHERE 1 = 1 {where}";
                            DataTable dtSum = db.GetDataTable(sqlSum, param);
                            // The anonymous property names become the JSON keys sent to the
                            // client, spelled as written here.
                            columnList.Add(new { columnName = item.ColumnName, columnType = item.DataType.Name, descriptor = item.Caption, lenght = item.MaxLength, sum = dtSum.Rows[0][0] });
                        }
                        else
                        {
                            columnList.Add(new { columnName = item.ColumnName, columnType = item.DataType.Name, descriptor = item.Caption, lenght = item.MaxLength });
                        }
                    }
                    // Both are serialized here and parsed back into objects when the response is
                    // built.
                    jsonColumn = JsonConvert.SerializeObject(columnList);
                    jsonData = JsonConvert.SerializeObject(dt);
                }
                else
                {
                    // Without FilterParameters the caller gets two date inputs, Tarih1 and Tarih2,
                    // both defaulting to the server's current date as yyyy-MM-dd. Their keys match
                    // @Tarih1 and @Tarih2 in the base query.
                    filterTypes.Add(new RaporFilterTypes
                    {
                        ElementType = "datetime",
                        Key = "Tarih1",
                        Name = "Tarih1",
                        DefaultValue = string.Format("{0:yyyy-MM-dd}", DateTime.Now)
                    });
                    filterTypes.Add(new RaporFilterTypes
                    {
                        ElementType = "datetime",
                        Key = "Tarih2",
                        Name = "Tarih2",
                        DefaultValue = string.Format("{0:yyyy-MM-dd}", DateTime.Now)
                    });
                }

                #endregion
                StandartRaporResponse resultData = new StandartRaporResponse();
                // filterTypes is only filled when FilterParameters is empty, so this picks the
                // Filter response exactly on a parameterless call.
                if (filterTypes.Count > 0 && filter.FilterParameters.Count == 0)
                {
                    resultData = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Filter.ToString(),
                        Filter = filterTypes,
                        Columns = null,
                        Data = null
                    };
                }
                else
                {
                    // Deserializing to object turns the JSON text into Newtonsoft JSON tokens, so
                    // Columns and Data go out as nested JSON rather than as quoted strings.
                    resultData = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Report.ToString(),
                        Columns = JsonConvert.DeserializeObject<object>(jsonColumn),
                        Data = JsonConvert.DeserializeObject<object>(jsonData)
                    };
                }
                // pageInfo is null for the Filter response.
                return new SuccessDataResult<StandartRaporResponse>(resultData, pageInfo);
            }
            catch (Exception ex)
            {
                // Any exception, including SQL and conversion failures, comes back as an error
                // result instead of propagating.
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        /// <summary>
        /// Lists accounts whose summed Alacak minus Borc over all their movements is above zero,
        /// with the largest aged amount due on or before the setTarih input. The request flow
        /// matches DashboardAlisRaporu, but here search parameters are named after the column
        /// itself.
        /// </summary>
        [HttpPost]
        [Route("api/rapor/{token}/dashboard/borclar")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> DashboardBorcRaporu(string token, [FromBody]RaporFilter filter)
        {
            try
            {
                string message = "";
                SecurityModel kullanici;
                Helper.TokenKontrol(token, out message, out kullanici);
                if (kullanici == null)
                    return new ErrorDataResult<StandartRaporResponse>(true, message);

                YetkiModel yetki = null;
                // Admins skip the permission lookup; for other users only a record whose ReadIslem
                // is false stops the request.
                if (kullanici.Admin == false)
                {
                    yetki = Helper.KullaniciYetkiKontrol(kullanici.KullaniciId, "Dashboard");
                    if (yetki != null)
                        if (yetki.ReadIslem == false)
                            return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                }
                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable param = new Hashtable();
                // Grouping per account makes ToplamBorc the account's total of Alacak − Borc, and
                // HAVING keeps only positive totals. OdenmesiGereken takes the largest TUTAR that
                // tblFuncAlacakYaslandirma returns for the account with VADE_TARIHI on or before
                // @setTarih, or 0 when there is none.
                string raporSQL = @"select 
                                	c.CariKodu,
                                	c.CariIsim,
                                	c.CariTelefon,
                                	c.CariIl,
                                	case when c.CariTipi = 'A' then 'Alıcı'
                                         when c.CariTipi = 'S' then 'Satıcı'
                                         when c.CariTipi = 'T' then 'Toptancı'
                                         when c.CariTipi = 'D' then 'Diğer'
                                         when c.CariTipi = 'K' then 'Kefil'
                                         when c.CariTipi = 'M' then 'Müstahsil' else '' end as CariTipi,
                                    sum(h.Alacak - h.Borc) as ToplamBorc,
                                	ISNULL((
                                		select 
                                			max(TUTAR)
                                		from dbo.tblFuncAlacakYaslandirma(c.CariKodu)
                                		where VADE_TARIHI <= @setTarih
                                	), 0) AS OdenmesiGereken
                                from CariKarti c with(nolock)
                                inner join CariHareket h with(nolock) on c.CariKodu = h.CariKodu
                                group by c.CariKodu,
                                c.CariIsim,
                                c.CariTelefon,
                                c.CariIl,
                                c.CariTipi
                                having sum(h.Alacak - h.Borc) > 0";

                var jsonData = "";
                var jsonColumn = "";
                PageInfoDto pageInfo = null;

                List<RaporFilterTypes> filterTypes = new List<RaporFilterTypes>();
                string selectSql = raporSQL;

                #region filter items
                if (filter == null)
                    filter = new RaporFilter()
                    {
                        Filter = new FilterModel()
                        {
                            Page = 1,
                            PageSize = 20,
                            Order = FilterModel.OrderBy.ASC,
                            OrderColumn = "",
                            Search = new List<SearchModel>()
                        },
                        FilterParameters = new List<RaporFilterParameters>()
                    };
                else
                {
                    if (filter.Filter == null)
                        filter.Filter = new FilterModel()
                        {
                            Page = 1,
                            PageSize = 20,
                            Order = FilterModel.OrderBy.ASC,
                            OrderColumn = "",
                            Search = new List<SearchModel>()
                        };
                }
                int skip = (filter.Filter.Page - 1) * filter.Filter.PageSize;
                string where = "";
                string orderList = $"{filter.Filter.OrderColumn} {filter.Filter.Order.ToString()}";
                param = new Hashtable();
                // No @FaturaTip here; the only base-query parameter is @setTarih, which arrives
                // through FilterParameters.
                param["@Skip"] = skip;
                param["@Take"] = filter.Filter.PageSize;
                // Parameter names come from the column alone, not from its position, so two
                // conditions that produce the same name share one parameter, and the later value
                // is bound to both.
                foreach (var item in filter.Filter.Search)
                {
                    if (!IsValidColumnName(item.Column))
                        continue;
                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            where += $" AND {item.Column} {"="} @{item.Column}";
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            where += $" AND {item.Column} {"!="} @{item.Column}";
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            where += $" AND {item.Column} {"<"} @{item.Column}";
                            param["@" + item.Column] = item.Value;
                            break;
                        // GreaterThan and GreaterThanOrEqualTo use an _Min suffix. A lower and an
                        // upper bound on one column, such as ToplamBorc > 100 and ToplamBorc <
                        // 500, therefore bind to @ToplamBorc_Min and @ToplamBorc separately.
                        case SearchModel.FilterOperator.GreaterThan:
                            where += $" AND {item.Column} {">"} @{item.Column}_Min";
                            param["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            where += $" AND {item.Column} {"<="} @{item.Column}";
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            where += $" AND {item.Column} {">="} @{item.Column}_Min";
                            param["@" + item.Column + "_Min"] = item.Value;
                            break;
                        // Bounds go to @Col and @Col2, for example @ToplamBorc and @ToplamBorc2.
                        case SearchModel.FilterOperator.Between:
                            where += $" AND ({item.Column} {"between"} @{item.Column} AND @{item.Column}2)";
                            param["@" + item.Column] = item.Value;
                            param["@" + item.Column + "2"] = item.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            where += $" AND {item.Column} {"like"} @{item.Column}";
                            param["@" + item.Column] = "%" + item.Value + "%";
                            break;
                        // The bare column name is passed, giving names such as @CariIl_In0 and
                        // @CariIl_In1.
                        case SearchModel.FilterOperator.In:
                            where += $" AND {item.Column} {"IN"} ({InParameterList(item.Column, "In", item.Value, param)})";
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            where += $" AND {item.Column} {"NOT IN"} ({InParameterList(item.Column, "NotIn", item.Value, param)})";
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            where += $" AND {item.Column} {"like"} @{item.Column}";
                            param["@" + item.Column] = item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            where += $" AND {item.Column} {"like"} @{item.Column}";
                            param["@" + item.Column] = "%" + item.Value;
                            break;
                        default:
                            where += $" AND {item.Column} {"="} @{item.Column}";
                            param["@" + item.Column] = item.Value;
                            break;
                    }
                }
                #endregion
                #region before report
                // FilterParameters are bound after the search loop, so an entry whose Key equals a
                // search parameter name replaces that value.
                if (filter.FilterParameters.Count > 0)
                {
                    foreach (var item in filter.FilterParameters)
                    {
                        if (item.ElementType == "datetime")
                            param["@" + item.Key] = Convert.ToDateTime(item.Value);
                        if (item.ElementType == "text")
                            param["@" + item.Key] = item.Value;
                        if (item.ElementType == "combo")
                            param["@" + item.Key] = item.Value;
                        if (item.ElementType == "number")
                            param["@" + item.Key] = Convert.ToDecimal(item.Value);
                        if (item.ElementType == "int")
                            param["@" + item.Key] = Convert.ToInt32(item.Value);
                        if (item.ElementType == "bool")
                            param["@" + item.Key] = Convert.ToBoolean(item.Value);
                    }

                    string sqlColumn = $"select top 1 * from ({selectSql}) AS TRP1";
                    DataTable dtColumn = db.GetDataTable(sqlColumn, param);

                    // When no usable sort column was sent, the first probe column is used, which
                    // is CariKodu in this query.
                    if (string.IsNullOrEmpty(filter.Filter.OrderColumn) || !IsValidColumnName(filter.Filter.OrderColumn))
                    {
                        filter.Filter.OrderColumn = dtColumn.Columns[0].ColumnName;
                        orderList = $"{filter.Filter.OrderColumn} {filter.Filter.Order.ToString()}";
                    }

                    string sumSql = selectSql;
                    // The HAVING filter and grouping stay inside the derived table, so search
                    // conditions and paging act on per-account totals.
                    selectSql = $"select totalCount = COUNT(*) OVER(), * from ({selectSql}) AS SRP1 WHERE 1 = 1 {where} order by {orderList} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;";
                    DataTable dt = db.GetDataTable(selectSql, param);

                    var totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                    var totalPage = (int)Math.Ceiling((double)totalCount / filter.Filter.PageSize);
                    pageInfo = new PageInfoDto
                    {
                        CurrentPage = filter.Filter.Page,
                        PageSize = dt.Rows.Count,
                        TotalCount = totalCount,
                        TotalPage = totalPage
                    };

                    //Sayı kolonları topla
                    dt.Columns.Remove("totalCount");
                    List<object> columnList = new List<object>();
                    foreach (DataColumn item in dt.Columns)
                    {
                        if (Helper.IsNumeric(item))
                        {
                            string sqlSum = $"select isnull(sum({item.ColumnName}), 0) from ({sumSql}) AS SRP1 WHERE 1 = 1 {where}";
                            DataTable dtSum = db.GetDataTable(sqlSum, param);
                            columnList.Add(new { columnName = item.ColumnName, columnType = item.DataType.Name, descriptor = item.Caption, lenght = item.MaxLength, sum = dtSum.Rows[0][0] });
                        }
                        else
                        {
                            columnList.Add(new { columnName = item.ColumnName, columnType = item.DataType.Name, descriptor = item.Caption, lenght = item.MaxLength });
                        }
                    }
                    jsonColumn = JsonConvert.SerializeObject(columnList);
                    jsonData = JsonConvert.SerializeObject(dt);
                }
                else
                {
                    // The one input offered is the due-date cutoff. Key setTarih binds to
                    // @setTarih in the base query, it is labelled VadeTarihi, and it defaults to
                    // today.
                    filterTypes.Add(new RaporFilterTypes
                    {
                        ElementType = "datetime",
                        Key = "setTarih",
                        Name = "VadeTarihi",
                        DefaultValue = string.Format("{0:yyyy-MM-dd}", DateTime.Now)
                    });
                }
                #endregion
                StandartRaporResponse resultData = new StandartRaporResponse();
                if (filterTypes.Count > 0 && filter.FilterParameters.Count == 0)
                {
                    resultData = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Filter.ToString(),
                        Filter = filterTypes,
                        Columns = null,
                        Data = null
                    };
                }
                else
                {
                    resultData = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Report.ToString(),
                        Columns = JsonConvert.DeserializeObject<object>(jsonColumn),
                        Data = JsonConvert.DeserializeObject<object>(jsonData)
                    };
                }
                return new SuccessDataResult<StandartRaporResponse>(resultData, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        #endregion

        /// <summary>
        /// Accepts only a nonempty run of word characters (letters, digits, underscore). Spaces,
        /// dots, brackets, quotes and operators are rejected, and null returns false. Both
        /// endpoints call it before writing a search column or the order column into SQL text.
        /// </summary>
        private static bool IsValidColumnName(string column)
        {
            return column != null && Regex.IsMatch(column, @"^\w+$");
        }

        private static string InParameterList(string column, string prefix, string value, Hashtable param)
        {
            // Splits on every comma without trimming, so "A, B" binds "A" and " B". An empty Value
            // still yields one parameter holding "", and a null Value throws.
            var values = value.Split(',');
            var names = new List<string>();
            for (int i = 0; i < values.Length; i++)
            {
                // For example, column Kod_Search0 with prefix In and value "X,Y" adds
                // @Kod_Search0_In0 = "X" and @Kod_Search0_In1 = "Y" to the caller's param table.
                string name = $"@{column}_{prefix}{i}";
                param[name] = values[i];
                names.Add(name);
            }
            // Returns the names joined by commas for the caller to place inside IN (...).
            return String.Join(",", names);
        }
    }
}
