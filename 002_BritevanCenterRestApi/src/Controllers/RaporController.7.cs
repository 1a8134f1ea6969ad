/*
 * Two report endpoints share one paging and filtering recipe. Each authenticates the token, checks
 * read permission for non-admins, and turns the caller's search list into an AND-joined WHERE
 * fragment with named parameters. It then wraps the report SQL in a derived table that adds
 * COUNT(*) OVER() and OFFSET/FETCH paging, and builds page info from the first row's count.
 * DashboardCariHareketRaporu runs a fixed account-movement query and returns JSON rows plus a
 * column schema with totals, or a filter description when no filter parameters are sent.
 * KullaniciRaporXml loads a stored report's SQL by id, splits it at a marker line into a preamble
 * and a query, and returns page info and rows as XML. GecerliKolonAdi guards every column name
 * pasted into SQL text, and InParametreleriEkle expands comma lists into numbered parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Rapor;
using Britevan.Center.RestApi.Results;
using Newtonsoft.Json;

namespace Britevan.Center.RestApi.Controllers
{

    public partial class RaporController : ApiController
    {
        /// <summary>
        /// Returns one page of movement rows for the account code supplied through
        /// FilterParameters, filtered and sorted by the caller's Filter. Every failure, including
        /// SQL and conversion errors, comes back as an ErrorDataResult from the catch.
        /// </summary>
        [HttpPost]
        [Route("api/rapor/{token}/dashboard/hareket/cari")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> DashboardCariHareketRaporu(string token, [FromBody] RaporFilter filter)
        {
            try
            {
                string guidToken = "";
                SecurityModel securityModel;
                // TokenKontrol leaves securityModel null for a token it rejects, and guidToken is
                // then passed into the error result.
                Helper.TokenKontrol(token, out guidToken, out securityModel);

                if (securityModel == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, guidToken);
                }

                YetkiModel yetki = null;
                // Admins skip the check. For other users a missing permission record (null) lets
                // the request through, and only a record without ReadIslem blocks it.
                if (!securityModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Dashboard");

                    if (yetki != null && !yetki.ReadIslem)
                    {
                        return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                    }
                }

                MsSQLDatabase dbConnection = new MsSQLDatabase();
                Hashtable parameter = new Hashtable();

                // @CariKodu is bound only from FilterParameters, which is why this query runs only
                // when those are present. The aliases here (Tip, FisNo, DovizTuru, Sube) are the
                // names search and sort columns must use, because filtering applies to this query
                // later as derived table SRP1.
                string baseQuery = @"SELECT
                                    CariHareket.Id,
                                    Tarih,
                                    HareketTuru AS Tip,
                                    BelgeNo AS FisNo,
                                    Aciklama,
                                    VadeTarihi,
                                    Borc,
                                    Alacak,
                                    Bakiye,
                                    CariHareket.Puan,
                                    CONVERT(nvarchar(5), DovizTuru) + '-' + case when DovizTuru = 0 then 'TL' else DovizIsim.Isim end AS DovizTuru,
                                    DovizTutar,
                                    PlasiyerKodu,
                                    ProjeKodu,
                                    OdemeKodu,
                                    HareketTuru,
                                    CariHareket.SirketKodu,
                                    CariHareket.SubeKodu,
                                    Sirket.FirmaAdi + ' - ' + Sube.SubeAdi AS Sube
                                 FROM CariHareket WITH(NOLOCK)
                                    INNER JOIN Sirket WITH(NOLOCK) ON CariHareket.SirketKodu = Sirket.SirketKodu
                                    INNER JOIN Sube WITH(NOLOCK) ON CariHareket.SubeKodu = Sube.SubeKodu
                                    LEFT JOIN DovizIsim WITH(NOLOCK) ON CariHareket.DovizTuru = DovizIsim.Id
                                 WHERE CariKodu = @CariKodu";

                string data = "";
                string columns = "";
                PageInfoDto pageInfo = null;
                List<RaporFilterTypes> filters = new List<RaporFilterTypes>();
                string query = baseQuery;

                // A missing filter gets page 1 of 20 rows, ascending, with no search. Its
                // FilterParameters list is empty, so the response becomes the filter description.
                if (filter == null)
                {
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
                }
                else if (filter.Filter == null)
                {
                    filter.Filter = new FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "",
                        Search = new List<SearchModel>()
                    };
                }

                // Example: Page 3 with PageSize 20 gives skip 40, so rows 41 to 60 are fetched. A
                // Page below 1 gives a negative offset, which SQL Server rejects, ending in the
                // catch.
                int skip = (filter.Filter.Page - 1) * filter.Filter.PageSize;
                string where = "";
                // Order is an enum, so its name (for example ASC) becomes the sort direction.
                // OrderColumn is replaced further down when it is empty or not a plain identifier.
                string filterSort = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());

                // Every value that reaches SQL goes through this table, while column names are
                // written into the SQL text itself.
                parameter = new Hashtable();
                parameter["@Skip"] = skip;
                parameter["@Take"] = filter.Filter.PageSize;

                foreach (SearchModel item in filter.Filter.Search)
                {
                    // Any column name made of anything other than letters, digits and underscores
                    // is dropped silently, together with its condition.
                    if (!GecerliKolonAdi(item.Column))
                        continue;

                    // Each case appends " AND column op @name" and binds the value under that
                    // name. Greater-than forms use a _Min suffix, so Kod > x and Kod < y bind
                    // separate names. Two conditions of the same kind on one column share a name,
                    // and the later value is used for both.
                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            where += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            parameter["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            where += string.Format(" AND {0} {1} @{2}", item.Column, "!=", item.Column);
                            parameter["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            where += string.Format(" AND {0} {1} @{2}", item.Column, "<", item.Column);
                            parameter["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            where += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">", item.Column);
                            parameter["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            where += string.Format(" AND {0} {1} @{2}", item.Column, "<=", item.Column);
                            parameter["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            where += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">=", item.Column);
                            parameter["@" + item.Column + "_Min"] = item.Value;
                            break;
                        // Between binds Value and Value2 as @Col and @Col2, giving for example
                        // "Tarih between @Tarih AND @Tarih2".
                        case SearchModel.FilterOperator.Between:
                            where += string.Format(" AND ({0} {1} @{2} AND @{3}2)", item.Column, "between", item.Column, item.Column);
                            parameter["@" + item.Column] = item.Value;
                            parameter["@" + item.Column + "2"] = item.Value2;
                            break;
                        // Contains, StartWith and EndWith wrap Value in % wildcards for LIKE. Any
                        // % or _ already in Value keeps its LIKE meaning.
                        case SearchModel.FilterOperator.Contains:
                            where += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            parameter["@" + item.Column] = "%" + item.Value + "%";
                            break;
                        // InParametreleriEkle binds each comma-separated item and returns the
                        // placeholder list that goes inside the parentheses.
                        case SearchModel.FilterOperator.In:
                            where += string.Format(" AND {0} {1} ({2})", item.Column, "IN", InParametreleriEkle(parameter, item.Column, item.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            where += string.Format(" AND {0} {1} ({2})", item.Column, "NOT IN", InParametreleriEkle(parameter, item.Column, item.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            where += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            parameter["@" + item.Column] = item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            where += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            parameter["@" + item.Column] = "%" + item.Value;
                            break;
                        // Any other operator value is treated as Equals.
                        default:
                            where += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            parameter["@" + item.Column] = item.Value;
                            break;
                    }
                }

                // A non-empty FilterParameters list means the caller has filled in the filter
                // form, so the report runs. An empty list leads to the filter-description branch
                // instead.
                if (filter.FilterParameters.Count > 0)
                {
                    foreach (var item in filter.FilterParameters)
                    {
                        // Each entry binds @Key, converted according to ElementType. Text and
                        // combo values stay strings, unknown types bind nothing, and a value that
                        // fails to convert throws into the catch.
                        if (item.ElementType == "datetime")
                        {
                            parameter["@" + item.Key] = Convert.ToDateTime(item.Value);
                        }
                        if (item.ElementType == "text")
                        {
                            parameter["@" + item.Key] = item.Value;
                        }
                        if (item.ElementType == "combo")
                        {
                            parameter["@" + item.Key] = item.Value;
                        }
                        if (item.ElementType == "number")
                        {
                            parameter["@" + item.Key] = Convert.ToDecimal(item.Value);
                        }
                        if (item.ElementType == "int")
                        {
                            parameter["@" + item.Key] = Convert.ToInt32(item.Value);
                        }
                        if (item.ElementType == "bool")
                        {
                            parameter["@" + item.Key] = Convert.ToBoolean(item.Value);
                        }
                    }

                    // A TOP 1 probe reads the result's columns. Only the first column name is
                    // used, as the fallback sort column, which is Id for this query.
                    var columnSchema = string.Format("select top 1 * from ({0}) AS TRP1", query);
                    var columnTable = dbConnection.GetDataTable(columnSchema, parameter);

                    // OFFSET/FETCH needs an ORDER BY, so an empty or rejected OrderColumn is
                    // replaced by the first column while keeping the requested direction.
                    if (string.IsNullOrEmpty(filter.Filter.OrderColumn) || !GecerliKolonAdi(filter.Filter.OrderColumn))
                    {
                        filter.Filter.OrderColumn = columnTable.Columns[0].ColumnName;
                        filterSort = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());
                    }

                    // Sayım
                    var sayimQuery = query;

                    // The unpaged text is kept in sayimQuery for the totals below. COUNT(*) OVER()
                    // is evaluated after WHERE but before OFFSET, so every returned row carries
                    // the full filtered count.
                    query = string.Format("select totalCount = COUNT(*) OVER(), * from ({0}) AS SRP1 WHERE 1 = 1 {1} order by {2} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;", query, where, filterSort);
                    DataTable rptDataTable = dbConnection.GetDataTable(query, parameter);

                    // The count is read from the first row, so a page past the last one returns no
                    // rows and TotalCount then reads 0. Example: 45 matches at PageSize 20 give
                    // TotalPage = ceil(2.25) = 3.
                    var totalRecord = rptDataTable.Rows.Count > 0 ? Convert.ToInt32(rptDataTable.Rows[0]["totalCount"]) : 0;
                    var totalPage = (int)Math.Ceiling((double)totalRecord / (double)filter.Filter.PageSize);
                    // PageSize reports the rows actually returned, so the last page in that
                    // example shows 5.
                    pageInfo = new PageInfoDto
                    {
                        CurrentPage = filter.Filter.Page,
                        PageSize = rptDataTable.Rows.Count,
                        TotalCount = totalRecord,
                        TotalPage = totalPage,
                    };

                    // The helper column is dropped so it appears in neither the schema nor the
                    // data.
                    rptDataTable.Columns.Remove("totalCount");

                    var jsonSayimSchema = new List<object>();
                    foreach (DataColumn item in rptDataTable.Columns)
                    {
                        // For each column Helper.IsNumeric accepts, a separate query sums it over
                        // all filtered rows, not just this page. isnull turns a sum over no rows
                        // into 0.
                        if (Helper.IsNumeric(item))
                        {
                            string minMaxQuery = string.Format("select isnull(sum({0}), 0) from ({1}) AS SRP1 WHERE 1 = 1 {2}", item.ColumnName, sayimQuery, where);

                            var minColumn = dbConnection.GetDataTable(minMaxQuery, parameter);

                            jsonSayimSchema.Add(new
                            {
                                field = item.ColumnName,
                                type = item.DataType.Name,
                                headerText = item.Caption,
                                width = item.MaxLength,
                                sum = minColumn.Rows[0][0]
                            });

                        }
                        else
                        {
                            // Other columns get the same descriptor without a sum.
                            jsonSayimSchema.Add(new
                            {
                                field = item.ColumnName,
                                type = item.DataType.Name,
                                headerText = item.Caption,
                                width = item.MaxLength
                            });
                        }

                    }

                    // Both are serialized to strings here and parsed back into objects when the
                    // response is built.
                    columns = JsonConvert.SerializeObject(jsonSayimSchema);
                    data = JsonConvert.SerializeObject(rptDataTable);
                }
                else
                {
                    // With no FilterParameters, describe the single text parameter the query
                    // needs, keyed CariKodu to match @CariKodu.
                    filters.Add(new RaporFilterTypes
                    {
                        ElementType = "text",
                        Key = "CariKodu",
                        Name = "CariKodu"
                    });
                }

                StandartRaporResponse jsonData = new StandartRaporResponse();
                // filters is filled only in the branch above, so this condition picks the
                // filter-form response. pageInfo stays null in that case.
                if (filters.Count > 0 && filter.FilterParameters.Count == 0)
                {
                    jsonData = new StandartRaporResponse
                    {
                        Type = StandartRaporResponse.ReportType.Filter.ToString(),
                        Filter = filters,
                        Columns = null,
                        Data = null,
                    };
                }
                else
                {
                    // Columns and Data are parsed back from JSON so they serialize as nested
                    // objects rather than as quoted strings.
                    jsonData = new StandartRaporResponse
                    {
                        Type = StandartRaporResponse.ReportType.Report.ToString(),
                        Columns = JsonConvert.DeserializeObject(columns),
                        Data = JsonConvert.DeserializeObject<object>(data),
                    };
                }
                return new SuccessDataResult<StandartRaporResponse>(jsonData, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        /// <summary>
        /// Runs an active stored report by id and returns one page of its rows as XML. If no active
        /// report matches, it returns 200 with an empty body. Token or permission failures give
        /// 400, and exceptions give 500 with the exception message as the body.
        /// </summary>
        [HttpGet]
        [Route("api/rapor/{token}/xml/{raporId}")]
        [ResponseType(typeof(StandartRaporResponse))]
        public HttpResponseMessage KullaniciRaporXml(string token, int raporId, [FromUri] FilterModel filter)
        {
            try
            {
                string guidToken = "";
                SecurityModel securityModel;
                Helper.TokenKontrol(token, out guidToken, out securityModel);

                if (securityModel == null)
                {
                    return new HttpResponseMessage()
                    {
                        StatusCode = System.Net.HttpStatusCode.BadRequest,
                        Content = new StringContent(guidToken, Encoding.UTF8, "application/xml")
                    };
                }

                YetkiModel yetki = null;
                if (!securityModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Raporlar");

                    if (yetki != null && !yetki.ReadIslem)
                    {
                        return new HttpResponseMessage()
                        {
                            StatusCode = System.Net.HttpStatusCode.BadRequest,
                            Content = new StringContent(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok, Encoding.UTF8, "application/xml")
                        };
                    }
                }

                MsSQLDatabase dbConnection = new MsSQLDatabase();
                Hashtable parameter = new Hashtable();
                // These two parameters serve only the report lookup.
                parameter["@Id"] = raporId;
                parameter["@Aktif"] = true;
                string raporQuery = "select * from KullaniciRaporlari with(nolock) WHERE Aktif = @Aktif AND Id = @Id";

                DataSet fdata = new DataSet();
                fdata.DataSetName = "xmlReports";

                string data = "";
                PageInfoDto pageInfo = null;
                DataTable raporTable = dbConnection.GetDataTable(raporQuery, parameter);
                if (raporTable.Rows.Count > 0)
                {
                    var pivotform = Convert.ToBoolean(raporTable.Rows[0]["PivotForm"]);
                    // RaporQuery holds the report's SQL text, which may be split by the marker
                    // line handled below.
                    var query = Convert.ToString(raporTable.Rows[0]["RaporQuery"]);
                    string raporName = Convert.ToString(raporTable.Rows[0]["RaporAdi"]);

                    string baseQuery = null;

                    // Here FilterModel binds from the query string, and only a null model gets the
                    // default of page 1 with 20 rows.
                    if (filter == null)
                    {
                        filter = new FilterModel()
                        {
                            Page = 1,
                            PageSize = 20,
                            Order = FilterModel.OrderBy.ASC,
                            OrderColumn = "",
                            Search = new List<SearchModel>()
                        };
                    }

                    int skip = (filter.Page - 1) * filter.PageSize;
                    string where = "";
                    string filterSort = string.Format("{0} {1}", filter.OrderColumn, filter.Order.ToString());

                    // This replaces the lookup parameters, so the report query sees only @Skip,
                    // @Take and the search values.
                    parameter = new Hashtable();
                    parameter["@Skip"] = skip;
                    parameter["@Take"] = filter.PageSize;

                    // Same operator mapping as the dashboard. Column names refer to the stored
                    // query's output names, because the WHERE applies to derived table SRP1.
                    foreach (SearchModel item in filter.Search)
                    {
                        if (!GecerliKolonAdi(item.Column))
                            continue;

                        switch (item.Operator)
                        {
                            case SearchModel.FilterOperator.Equals:
                                where += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                                parameter["@" + item.Column] = item.Value;
                                break;
                            case SearchModel.FilterOperator.DoesNotEqual:
                                where += string.Format(" AND {0} {1} @{2}", item.Column, "!=", item.Column);
                                parameter["@" + item.Column] = item.Value;
                                break;
                            case SearchModel.FilterOperator.LessThan:
                                where += string.Format(" AND {0} {1} @{2}", item.Column, "<", item.Column);
                                parameter["@" + item.Column] = item.Value;
                                break;
                            case SearchModel.FilterOperator.GreaterThan:
                                where += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">", item.Column);
                                parameter["@" + item.Column + "_Min"] = item.Value;
                                break;
                            case SearchModel.FilterOperator.LessThanOrEqualTo:
                                where += string.Format(" AND {0} {1} @{2}", item.Column, "<=", item.Column);
                                parameter["@" + item.Column] = item.Value;
                                break;
                            case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                                where += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">=", item.Column);
                                parameter["@" + item.Column + "_Min"] = item.Value;
                                break;
                            case SearchModel.FilterOperator.Between:
                                where += string.Format(" AND ({0} {1} @{2} AND @{3}2)", item.Column, "between", item.Column, item.Column);
                                parameter["@" + item.Column] = item.Value;
                                parameter["@" + item.Column + "2"] = item.Value2;
                                break;
                            case SearchModel.FilterOperator.Contains:
                                where += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                                parameter["@" + item.Column] = "%" + item.Value + "%";
                                break;
                            case SearchModel.FilterOperator.In:
                                where += string.Format(" AND {0} {1} ({2})", item.Column, "IN", InParametreleriEkle(parameter, item.Column, item.Value));
                                break;
                            case SearchModel.FilterOperator.NotIn:
                                where += string.Format(" AND {0} {1} ({2})", item.Column, "NOT IN", InParametreleriEkle(parameter, item.Column, item.Value));
                                break;
                            case SearchModel.FilterOperator.StartWith:
                                where += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                                parameter["@" + item.Column] = item.Value + "%";
                                break;
                            case SearchModel.FilterOperator.EndWith:
                                where += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                                parameter["@" + item.Column] = "%" + item.Value;
                                break;
                            default:
                                where += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                                parameter["@" + item.Column] = item.Value;
                                break;
                        }
                    }

                    // raporu sorgu kısmını al
                    string satir = null;
                    // First pass: collect the lines before the marker as the preamble; the marker
                    // match ignores case and surrounding spaces. Example: a line "DECLARE @d date
                    // = GETDATE()", then the marker, then "SELECT ..." gives baseQuery "\nDECLARE
                    // @d date = GETDATE()".
                    StringReader reader1 = new StringReader(query);
                    while ((satir = reader1.ReadLine()) != null)
                    {
                        if (satir.ToLower().Trim().Equals("--!<--sorgu-->"))
                            break;

                        baseQuery = baseQuery + "\n" + satir;
                    }
                    // satir is null here only when no marker was found. In that case the whole
                    // text was read as preamble, so it is discarded and the query stays whole.
                    if (satir == null)
                        baseQuery = "\n";

                    // raporu gerçek sorgu kısmını al
                    bool flag = false;
                    string newquery = null;
                    // Second pass: keep only the lines after the marker as the real query. Without
                    // a marker, flag stays false and query is left unchanged.
                    StringReader reader = new StringReader(query);
                    while ((satir = reader.ReadLine()) != null)
                    {
                        if (satir.ToLower().Trim().Equals("--!<--sorgu-->"))
                        {
                            flag = true;
                            continue;
                        }

                        if (flag)
                        {
                            newquery = newquery + "\n" + satir;
                        }
                    }
                    // Trimming removes the leading newline added by the concatenation.
                    if (flag) query = newquery.Trim();

                    // The preamble comes before the wrapping SELECT so its declarations stay in
                    // scope for it. This probe runs without parameters.
                    var columnSchema = string.Format("{0} select top 1 * from ({1}) AS TRP1", baseQuery, query);
                    var columnTable = dbConnection.GetDataTable(columnSchema);

                    // Same fallback to the first column as the dashboard, so OFFSET always has an
                    // ORDER BY.
                    if (raporTable.Columns.Count > 0 && (string.IsNullOrEmpty(filter.OrderColumn) || !GecerliKolonAdi(filter.OrderColumn)))
                    {
                        filter.OrderColumn = columnTable.Columns[0].ColumnName;
                        filterSort = string.Format("{0} {1}", filter.OrderColumn, filter.Order.ToString());
                    }

                    // Builds the preamble, then a paged select over derived table SRP1 with the
                    // search WHERE and the sort.
                    query = string.Format("{0} select totalCount = COUNT(*) OVER(), * from ({1}) AS SRP1 WHERE 1 = 1 {2} order by {3} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;", baseQuery, query, where, filterSort);
                    DataTable rptDataTable = dbConnection.GetDataTable(query, parameter);

                    var totalRecord = rptDataTable.Rows.Count > 0 ? Convert.ToInt32(rptDataTable.Rows[0]["totalCount"]) : 0;
                    var totalPage = (int)Math.Ceiling((double)totalRecord / (double)filter.PageSize);
                    // pageInfo is wrapped in a one-item list so CreateDataTable can make it a
                    // table, which is added to the DataSet first under the name pageInfo.
                    var list = new List<PageInfoDto>();
                    pageInfo = new PageInfoDto
                    {
                        CurrentPage = filter.Page,
                        PageSize = rptDataTable.Rows.Count,
                        TotalCount = totalRecord,
                        TotalPage = totalPage,
                    };
                    list.Add(pageInfo);

                    var dtpi = CreateDataTable(list);
                    dtpi.TableName = "pageInfo";
                    fdata.Tables.Add(dtpi);

                    // totalCount is removed before the rows are added, so it does not appear in
                    // the XML.
                    rptDataTable.Columns.Remove("totalCount");
                    // The report table is named from RaporAdi with spaces removed.
                    rptDataTable.TableName = raporName.Replace(" ","").Trim();
                    fdata.Tables.Add(rptDataTable);

                    data = ConvertDatatableToXML(fdata);
                }

                return new HttpResponseMessage()
                {
                    StatusCode = System.Net.HttpStatusCode.OK,
                    Content = new StringContent(data, Encoding.UTF8, "application/xml")
                };
            }
            catch (Exception ex)
            {
                return new HttpResponseMessage()
                {
                    StatusCode = System.Net.HttpStatusCode.InternalServerError,
                    Content = new StringContent(ex.Message, Encoding.UTF8, "application/xml")
                };
            }
        }

        /// <summary>
        /// True only for a non-empty name made of letters, digits and underscores.
        /// char.IsLetterOrDigit also accepts non-ASCII letters such as ğ or ş, and null or empty
        /// gives false.
        /// </summary>
        private static bool GecerliKolonAdi(string kolon)
        {
            return !string.IsNullOrEmpty(kolon) && kolon.All(ch => char.IsLetterOrDigit(ch) || ch == '_');
        }

        private static string InParametreleriEkle(Hashtable parameter, string kolon, string deger)
        {
            string[] degerler = deger.Split(',');
            List<string> isimler = new List<string>();
            for (int i = 0; i < degerler.Length; i++)
            {
                string isim = string.Format("@{0}_in{1}", kolon, i);
                parameter[isim] = degerler[i];
                isimler.Add(isim);
            }
            return string.Join(",", isimler);
        }
    }
}
