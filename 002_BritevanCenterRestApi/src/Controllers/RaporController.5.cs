/*
 * Two POST report endpoints share one pipeline. Each checks the token and the "Dashboard" read
 * right, builds a base SQL query, and then either returns the list of filter inputs the client
 * must fill in or runs the query with those inputs. When inputs are supplied, the client's search
 * conditions are added as a parameterized WHERE clause, rows are paged with OFFSET/FETCH, and each
 * numeric column gets a total; columns and rows are returned as JSON. ValidateIdentifier guards
 * every column name placed into SQL text, and InParameters turns comma lists into one parameter
 * per item. All bound values travel in one Hashtable given to MsSQLDatabase.GetDataTable, so its
 * keys must match the @names in the text.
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
        /// <summary>
        /// Accepts null or empty, meaning no ordering column has been given yet. Otherwise the name
        /// must be a letter or underscore followed by letters, digits or underscores. "BelgeTutar"
        /// passes, while "Belge Tutar", "[x]" or "a.b" throw ArgumentException, which the
        /// endpoint's catch turns into an error result. This check is needed because column names
        /// go into the SQL text itself, not into bound parameters.
        /// </summary>
        private static void ValidateIdentifier(string name)
        {
            if (!string.IsNullOrEmpty(name) && !Regex.IsMatch(name, @"^[\p{L}_][\p{L}\p{N}_]*$"))
                throw new ArgumentException("Invalid column name.");
        }

        private static string InParameters(string column, string value, Hashtable ht)
        {
            string[] values = value.Split(',');
            List<string> names = new List<string>();
            for (int i = 0; i < values.Length; i++)
            {
                string name = $"@{column}_in{i}";
                ht[name] = values[i];
                names.Add(name);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Returns the rows of tblFuncAlacakYaslandirma for one account up to a due date. Called
        /// with no FilterParameters, it returns Type "Filter" listing the CariKodu and setTarih
        /// inputs. Called again with those inputs, it returns Type "Report" with paged rows, column
        /// metadata and pageInfo.
        /// </summary>
        [HttpPost, Route("api/rapor/{token}/dashboard/borclar/cari-detay"), ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> DashboardBorcDetayRaporu(string token, [FromBody] RaporFilter filter)
        {
            try
            {
                string error;
                SecurityModel security;
                // TokenKontrol signals failure by leaving security null and filling error; that
                // message is returned unchanged.
                Helper.TokenKontrol(token, out error, out security);
                if (security == null)
                    return new ErrorDataResult<StandartRaporResponse>(true, error);

                YetkiModel yetki = null;

                // Admins skip the rights lookup. For other users, access is refused only when a
                // right record exists and its ReadIslem is false; a null record lets the request
                // through.
                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Dashboard");

                    if (yetki != null && (!yetki.ReadIslem))
                    {
                        return new ErrorDataResult<StandartRaporResponse>($"{Resources.Resource.YetkisizIslem}: {Resources.Resource.RaporGoruntulemeYetkisiYok}");
                    }
                }

                MsSQLDatabase UZ = new MsSQLDatabase();

                Hashtable ht = new Hashtable();
                // @CariKodu and @setTarih are bound from FilterParameters keys of the same names,
                // so this text can only run once those inputs are sent. The aliases become the
                // column names clients see, search on and order by.
                string query = @"select 
                                    TARIH AS BelgeTarihi,
	                                BELGE_NO AS  BelgeNo,
	                                VADE_TARIHI AS VadeTarihi,
	                                ACIKLAMA AS Aciklama,
	                                BELGE_TUTAR AS BelgeTutar,
	                                TUTAR AS Kalan
                               from dbo.tblFuncAlacakYaslandirma(@CariKodu) where VADE_TARIHI <= @setTarih";

                string dataTableData = "";
                string dataTableColumn = "";
                PageInfoDto pageInfo = null;
                List<RaporFilterTypes> filterList = new List<RaporFilterTypes>();

                // Starts as the base query and is later wrapped with the search, ordering and
                // paging clauses.
                string jsonInnerSQL = query;

                #region Sayfalama
                // A missing body or a missing Filter gets page 1 of 20 rows, ascending, with no
                // search; an empty OrderColumn is filled in later from the first result column. A
                // missing body also gets an empty FilterParameters list, so the request falls into
                // filter mode.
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

                // Number of rows skipped before the requested page; page 3 with PageSize 20 skips
                // 40.
                int skip = (filter.Filter.Page - 1) * filter.Filter.PageSize;

                string whereQuery = "";
                // Must run before orderQuery is built, because the name is placed into ORDER BY
                // text. While it is empty, orderQuery is just " ASC" and is rebuilt once a default
                // column is chosen.
                ValidateIdentifier(filter.Filter.OrderColumn);
                string orderQuery = $"{filter.Filter.OrderColumn} {filter.Filter.Order.ToString()}";

                // Holds every value bound by the queries below; @Skip and @Take feed OFFSET and
                // FETCH.
                ht = new Hashtable();
                ht["@Skip"] = skip;
                ht["@Take"] = filter.Filter.PageSize;
                // Counter added to each search parameter name so repeated searches on one column
                // stay distinct, e.g. BelgeTutar_s0 and BelgeTutar_s1.
                int searchIndex = 0;

                foreach (var item in filter.Filter.Search)
                {
                    ValidateIdentifier(item.Column);
                    // The column is validated before use because it appears in the text both as
                    // the compared column and inside the parameter name.
                    string paramName = $"{item.Column}_s{searchIndex++}";
                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            whereQuery += $" AND {item.Column} {"="} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            whereQuery += $" AND {item.Column} {"!="} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            whereQuery += $" AND {item.Column} {"<"} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            whereQuery += $" AND {item.Column} {">"} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            whereQuery += $" AND {item.Column} {"<="} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            whereQuery += $" AND {item.Column} {">="} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                        // Between binds two values, @name from Value and @name2 from Value2.
                        case SearchModel.FilterOperator.Between:
                            whereQuery += $" AND ({item.Column} {"between"} @{paramName} AND @{paramName}2)";
                            ht[$"@{paramName}"] = item.Value;
                            ht[$"@{paramName}2"] = item.Value2;
                            break;
                        // The % wildcards are added to the bound value, not to the SQL, so the
                        // value stays a parameter; "ab" becomes "%ab%".
                        case SearchModel.FilterOperator.Contains:
                            whereQuery += $" AND {item.Column} {"like"} @{paramName}";
                            ht[$"@{paramName}"] = "%" + item.Value + "%";
                            break;
                        // IN and NOT IN get one placeholder per comma-separated item from
                        // InParameters, which also stores the values in ht.
                        case SearchModel.FilterOperator.In:
                            whereQuery += $" AND {item.Column} {"IN"} ({InParameters(paramName, item.Value, ht)})";
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            whereQuery += $" AND {item.Column} {"NOT IN"} ({InParameters(paramName, item.Value, ht)})";
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            whereQuery += $" AND {item.Column} {"like"} @{paramName}";
                            ht[$"@{paramName}"] = item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            whereQuery += $" AND {item.Column} {"like"} @{paramName}";
                            ht[$"@{paramName}"] = "%" + item.Value;
                            break;
                        // Any other operator value falls back to equality.
                        default:
                            whereQuery += $" AND {item.Column} {"="} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                    }
                }
                #endregion

                //Raporun filtre içeriği var mı ?
                if (filter.FilterParameters.Count > 0)
                {
                    // Each input is bound as @Key and converted by its ElementType: "datetime" to
                    // DateTime, "number" to decimal, "int" to int, "bool" to bool, and "text" or
                    // "combo" as given. An unknown type binds nothing. A value that fails to
                    // convert throws, and the catch reports it. A repeated key overwrites the
                    // earlier value.
                    foreach (var item in filter.FilterParameters)
                    {
                        if (item.ElementType == "datetime")
                        {
                            ht[$"@{item.Key}"] = Convert.ToDateTime(item.Value);
                        }
                        if (item.ElementType == "text")
                        {
                            ht[$"@{item.Key}"] = item.Value;
                        }
                        if (item.ElementType == "combo")
                        {
                            ht[$"@{item.Key}"] = item.Value;
                        }
                        if (item.ElementType == "number")
                        {
                            ht[$"@{item.Key}"] = Convert.ToDecimal(item.Value);
                        }
                        if (item.ElementType == "int")
                        {
                            ht[$"@{item.Key}"] = Convert.ToInt32(item.Value);
                        }
                        if (item.ElementType == "bool")
                        {
                            ht[$"@{item.Key}"] = Convert.ToBoolean(item.Value);
                        }
                    }

                    // Runs the base query for a single row to learn its column names. It needs the
                    // inputs above already bound, so it must come after that loop.
                    string query1 = $"select top 1 * from ({jsonInnerSQL}) AS TRP1";
                    DataTable dt = UZ.GetDataTable(query1, ht);

                    // OFFSET/FETCH in SQL Server needs an ORDER BY, so when no column was
                    // requested the first result column, BelgeTarihi, is used.
                    if (string.IsNullOrEmpty(filter.Filter.OrderColumn))
                    {
                        filter.Filter.OrderColumn = dt.Columns[0].ColumnName;
                        orderQuery = $"{filter.Filter.OrderColumn} {filter.Filter.Order.ToString()}";
                    }

                    // Keeps the unpaged query text for the column totals below.
                    string columnQuery = jsonInnerSQL;
                    // COUNT(*) OVER() adds to every row the number of rows that pass the search,
                    // counted before OFFSET/FETCH, so one query returns both the page and the
                    // total. The search runs on the outer alias, so it can use the aliased column
                    // names.
                    jsonInnerSQL = $"select totalCount = COUNT(*) OVER(), * from ({jsonInnerSQL}) AS SRP1 WHERE 1 = 1 {whereQuery} order by {orderQuery} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;";

                    DataTable dtResult = UZ.GetDataTable(jsonInnerSQL, ht);

                    // The total is read from the first returned row, so a page past the end has no
                    // rows and reports 0. For example, 45 matching rows with PageSize 20 give
                    // TotalPage 3, and page 3 holds 5 rows; that row count is what PageSize in
                    // pageInfo carries.
                    int totalCount = dtResult.Rows.Count > 0 ? Convert.ToInt32(dtResult.Rows[0]["totalCount"]) : 0;
                    int totalPages = (int)Math.Ceiling((double)totalCount / filter.Filter.PageSize);

                    pageInfo = new PageInfoDto()
                    {
                        CurrentPage = filter.Filter.Page,
                        PageSize = dtResult.Rows.Count,
                        TotalCount = totalCount,
                        TotalPage = totalPages
                    };

                    // Dropped before metadata and serialization, so the helper column appears in
                    // neither Columns nor Data.
                    dtResult.Columns.Remove("totalCount");

                    List<object> lstColumns = new List<object>();

                    foreach (DataColumn dtColumn in dtResult.Columns)
                    {
                        // For each column Helper.IsNumeric accepts, a separate query sums it over
                        // every row matching the search, not just the page, and sends the result
                        // as Footer; ISNULL turns an empty set into 0. The column names come from
                        // the result schema, not from the client.
                        if (Helper.IsNumeric(dtColumn))
                        {
                            string sumQuery = $"select isnull(sum({dtColumn.ColumnName}), 0) from ({columnQuery}) AS SRP1 WHERE 1 = 1 {whereQuery}";
                            DataTable dtSumData = UZ.GetDataTable(sumQuery, ht);
                            lstColumns.Add(new
                            {
                                ColumnName = dtColumn.ColumnName,
                                DataType = dtColumn.DataType.Name,
                                Caption = dtColumn.Caption,
                                MaxLength = dtColumn.MaxLength,
                                Footer = dtSumData.Rows[0][0]
                            });
                        }
                        else
                        {
                            // Non-numeric columns carry the same metadata without a Footer.
                            lstColumns.Add(new
                            {
                                ColumnName = dtColumn.ColumnName,
                                DataType = dtColumn.DataType.Name,
                                Caption = dtColumn.Caption,
                                MaxLength = dtColumn.MaxLength
                            });

                        }
                    }

                    // Both are turned into JSON text here and parsed back when the response is
                    // built, so the response holds plain JSON structures rather than the DataTable
                    // and anonymous objects.
                    dataTableColumn = JsonConvert.SerializeObject(lstColumns);
                    dataTableData = JsonConvert.SerializeObject(dtResult);
                }
                else
                {
                    // Describes the inputs the client must collect: CariKodu as text, and setTarih
                    // as a date labelled VadeTarihi. The Key values match the @names in the base
                    // query.
                    filterList.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "CariKodu",
                        Name = "CariKodu"
                    });
                    filterList.Add(new RaporFilterTypes()
                    {
                        ElementType = "datetime",
                        Key = "setTarih",
                        Name = "VadeTarihi"
                    });
                }

                StandartRaporResponse model = new StandartRaporResponse();

                // filterList is filled only when no FilterParameters were sent, so filter mode is
                // chosen in exactly that case.
                if (filterList.Count > 0 && filter.FilterParameters.Count == 0)
                {
                    model = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Filter.ToString(),
                        Filter = filterList,
                        Columns = null,
                        Data = null
                    };
                }
                else
                {
                    model = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Report.ToString(),
                        Columns = JsonConvert.DeserializeObject<object>(dataTableColumn),
                        Data = JsonConvert.DeserializeObject<object>(dataTableData)
                    };
                }


                // pageInfo is null in filter mode and set by the paging step in report mode.
                return new SuccessDataResult<StandartRaporResponse>(model, pageInfo);
            }
            catch (Exception ex)
            {
                // Any exception above, whether from ValidateIdentifier, InParameters, value
                // conversion or the database, is returned as an error result built from the
                // exception rather than rethrown.
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        /// <summary>
        /// Lists accounts whose summed Borc minus Alacak is positive, together with an amount due
        /// up to a chosen date. It follows the same two-step exchange and the same paging, search
        /// and totals steps as DashboardBorcDetayRaporu; only the base query and the single
        /// setTarih input differ.
        /// </summary>
        [HttpPost, Route("api/rapor/{token}/dashboard/alacaklar"), ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> DashboardAlacakRaporu(string token, [FromBody] RaporFilter filter)
        {
            try
            {
                string error;
                SecurityModel security;
                Helper.TokenKontrol(token, out error, out security);
                if (security == null)
                    return new ErrorDataResult<StandartRaporResponse>(true, error);

                YetkiModel yetki = null;

                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Dashboard");

                    if (yetki != null && (!yetki.ReadIslem))
                    {
                        return new ErrorDataResult<StandartRaporResponse>($"{Resources.Resource.YetkisizIslem}: {Resources.Resource.RaporGoruntulemeYetkisiYok}");
                    }
                }

                MsSQLDatabase UZ = new MsSQLDatabase();

                Hashtable ht = new Hashtable();
                // Groups CariHareket by account and keeps groups whose Borc minus Alacak is above
                // zero, as ToplamAlacak. CariTipi letters map to labels, and unknown letters map
                // to an empty string. AlinmasiGereken is the largest TUTAR from
                // tblFuncBorcYaslandirma for the account with VADE_TARIHI up to @setTarih, or 0
                // when there is none. The with(nolock) hints read without shared locks, so
                // uncommitted changes can appear.
                string query = @"select 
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
                                     sum(h.Borc - h.Alacak) as ToplamAlacak,
                                 	ISNULL((
                                 		select 
                                 			max(TUTAR)
                                 		from dbo.tblFuncBorcYaslandirma(c.CariKodu)
                                 		where VADE_TARIHI <= @setTarih
                                 	), 0) AS AlinmasiGereken
                                 from CariKarti c with(nolock)
                                 inner join CariHareket h with(nolock) on c.CariKodu = h.CariKodu
                                 group by c.CariKodu,
                                 c.CariIsim,
                                 c.CariTelefon,
                                 c.CariIl,
                                 c.CariTipi
                                 having  sum(h.Borc - h.Alacak) > 0";

                string dataTableData = "";
                string dataTableColumn = "";
                PageInfoDto pageInfo = null;
                List<RaporFilterTypes> filterList = new List<RaporFilterTypes>();

                string jsonInnerSQL = query;

                #region Sayfalama
                // Same defaults as the other endpoint; a missing body means filter mode.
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

                // Page 2 with PageSize 20 skips 20 rows.
                int skip = (filter.Filter.Page - 1) * filter.Filter.PageSize;

                string whereQuery = "";
                // Validated before it is placed in the ORDER BY text.
                ValidateIdentifier(filter.Filter.OrderColumn);
                string orderQuery = $"{filter.Filter.OrderColumn} {filter.Filter.Order.ToString()}";

                ht = new Hashtable();
                ht["@Skip"] = skip;
                ht["@Take"] = filter.Filter.PageSize;
                int searchIndex = 0;

                foreach (var item in filter.Filter.Search)
                {
                    ValidateIdentifier(item.Column);
                    // The indexed name keeps repeated searches on one column apart.
                    string paramName = $"{item.Column}_s{searchIndex++}";
                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            whereQuery += $" AND {item.Column} {"="} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            whereQuery += $" AND {item.Column} {"!="} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            whereQuery += $" AND {item.Column} {"<"} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            whereQuery += $" AND {item.Column} {">"} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            whereQuery += $" AND {item.Column} {"<="} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            whereQuery += $" AND {item.Column} {">="} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                        // Binds Value and Value2 as two separate parameters.
                        case SearchModel.FilterOperator.Between:
                            whereQuery += $" AND ({item.Column} {"between"} @{paramName} AND @{paramName}2)";
                            ht[$"@{paramName}"] = item.Value;
                            ht[$"@{paramName}2"] = item.Value2;
                            break;
                        // Wildcards go into the bound value; StartWith appends %, and EndWith
                        // prepends it.
                        case SearchModel.FilterOperator.Contains:
                            whereQuery += $" AND {item.Column} {"like"} @{paramName}";
                            ht[$"@{paramName}"] = "%" + item.Value + "%";
                            break;
                        // One placeholder per comma-separated item, created by InParameters.
                        case SearchModel.FilterOperator.In:
                            whereQuery += $" AND {item.Column} {"IN"} ({InParameters(paramName, item.Value, ht)})";
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            whereQuery += $" AND {item.Column} {"NOT IN"} ({InParameters(paramName, item.Value, ht)})";
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            whereQuery += $" AND {item.Column} {"like"} @{paramName}";
                            ht[$"@{paramName}"] = item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            whereQuery += $" AND {item.Column} {"like"} @{paramName}";
                            ht[$"@{paramName}"] = "%" + item.Value;
                            break;
                        default:
                            whereQuery += $" AND {item.Column} {"="} @{paramName}";
                            ht[$"@{paramName}"] = item.Value;
                            break;
                    }
                }
                #endregion

                //Raporun filtre içeriği var mı ?
                if (filter.FilterParameters.Count > 0)
                {
                    // This base query refers only to @setTarih, so that key must be among the
                    // inputs or running the query fails.
                    foreach (var item in filter.FilterParameters)
                    {
                        if (item.ElementType == "datetime")
                        {
                            ht[$"@{item.Key}"] = Convert.ToDateTime(item.Value);
                        }
                        if (item.ElementType == "text")
                        {
                            ht[$"@{item.Key}"] = item.Value;
                        }
                        if (item.ElementType == "combo")
                        {
                            ht[$"@{item.Key}"] = item.Value;
                        }
                        if (item.ElementType == "number")
                        {
                            ht[$"@{item.Key}"] = Convert.ToDecimal(item.Value);
                        }
                        if (item.ElementType == "int")
                        {
                            ht[$"@{item.Key}"] = Convert.ToInt32(item.Value);
                        }
                        if (item.ElementType == "bool")
                        {
                            ht[$"@{item.Key}"] = Convert.ToBoolean(item.Value);
                        }
                    }

                    // Probes one row for the column names. With no requested order, the first
                    // column, CariKodu, becomes the ORDER BY that OFFSET/FETCH needs.
                    string query1 = $"select top 1 * from ({jsonInnerSQL}) AS TRP1";
                    DataTable dt = UZ.GetDataTable(query1, ht);

                    if (string.IsNullOrEmpty(filter.Filter.OrderColumn))
                    {
                        filter.Filter.OrderColumn = dt.Columns[0].ColumnName;
                        orderQuery = $"{filter.Filter.OrderColumn} {filter.Filter.Order.ToString()}";
                    }

                    // The unpaged text is kept for the per-column sums.
                    string columnQuery = jsonInnerSQL;
                    // The window count over the filtered rows returns the total alongside the
                    // page.
                    jsonInnerSQL = $"select totalCount = COUNT(*) OVER(), * from ({jsonInnerSQL}) AS SRP1 WHERE 1 = 1 {whereQuery} order by {orderQuery} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;";

                    DataTable dtResult = UZ.GetDataTable(jsonInnerSQL, ht);

                    // Gives 0 when the page is empty; for example, 41 rows at 20 per page give 3
                    // pages.
                    int totalCount = dtResult.Rows.Count > 0 ? Convert.ToInt32(dtResult.Rows[0]["totalCount"]) : 0;
                    int totalPages = (int)Math.Ceiling((double)totalCount / filter.Filter.PageSize);

                    pageInfo = new PageInfoDto()
                    {
                        CurrentPage = filter.Filter.Page,
                        PageSize = dtResult.Rows.Count,
                        TotalCount = totalCount,
                        TotalPage = totalPages
                    };

                    // Removes the helper count column before output.
                    dtResult.Columns.Remove("totalCount");

                    List<object> lstColumns = new List<object>();

                    foreach (DataColumn dtColumn in dtResult.Columns)
                    {
                        // Each numeric column gets a Footer summed over all matching rows, not
                        // only the current page.
                        if (Helper.IsNumeric(dtColumn))
                        {
                            string sumQuery = $"select isnull(sum({dtColumn.ColumnName}), 0) from ({columnQuery}) AS SRP1 WHERE 1 = 1 {whereQuery}";
                            DataTable dtSumData = UZ.GetDataTable(sumQuery, ht);
                            lstColumns.Add(new
                            {
                                ColumnName = dtColumn.ColumnName,
                                DataType = dtColumn.DataType.Name,
                                Caption = dtColumn.Caption,
                                MaxLength = dtColumn.MaxLength,
                                Footer = dtSumData.Rows[0][0]
                            });
                        }
                        else
                        {
                            lstColumns.Add(new
                            {
                                ColumnName = dtColumn.ColumnName,
                                DataType = dtColumn.DataType.Name,
                                Caption = dtColumn.Caption,
                                MaxLength = dtColumn.MaxLength
                            });

                        }
                    }

                    // Round-tripped through JSON text, as in the other endpoint.
                    dataTableColumn = JsonConvert.SerializeObject(lstColumns);
                    dataTableData = JsonConvert.SerializeObject(dtResult);
                }
                else
                {
                    // The only input is setTarih, pre-filled with the server's current date as
                    // yyyy-MM-dd.
                    filterList.Add(new RaporFilterTypes()
                    {
                        ElementType = "datetime",
                        Key = "setTarih",
                        Name = "VadeTarihi",
                        DefaultValue = $"{DateTime.Now:yyyy-MM-dd}",
                    });
                }

                StandartRaporResponse model = new StandartRaporResponse();

                // Filter mode applies exactly when no inputs were sent.
                if (filterList.Count > 0 && filter.FilterParameters.Count == 0)
                {
                    model = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Filter.ToString(),
                        Filter = filterList,
                        Columns = null,
                        Data = null
                    };
                }
                else
                {
                    model = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Report.ToString(),
                        Columns = JsonConvert.DeserializeObject<object>(dataTableColumn),
                        Data = JsonConvert.DeserializeObject<object>(dataTableData)
                    };
                }


                return new SuccessDataResult<StandartRaporResponse>(model, pageInfo);
            }
            catch (Exception ex)
            {
                // Any exception above becomes an error result built from that exception.
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }
    }
}
