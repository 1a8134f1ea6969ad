/*
 * Serves two POST dashboard drill-down reports: open receivable documents of one account up to a
 * due date, and the priced line items of one invoice or dispatch document. Both endpoints follow
 * the same path: check the URL token, check the user's read permission on the dashboard, fill in
 * default paging, turn the client's search list into parameterized WHERE clauses, and then either
 * return the filter fields the client must supply or run the query. When parameters are supplied,
 * the base SQL is wrapped three ways: a column probe, a paged query whose window count gives the
 * total, and a sum for each numeric column. CheckColumnName and InParameters are shared helpers.
 * CheckColumnName gates identifiers that are spliced into SQL text, and InParameters expands comma
 * lists into numbered parameters. Both write into the one Hashtable that is passed to every query
 * of a request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Rapor;
using Britevan.Center.RestApi.Results;
using Newtonsoft.Json;
using HttpPostAttribute = System.Web.Http.HttpPostAttribute;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class RaporController : ApiController
    {
        /// <summary>
        /// Returns the open receivable documents for one account whose due date is on or before a
        /// given date, with the function's columns renamed. A call with no FilterParameters gets
        /// back only the descriptor list of the two inputs (CariKodu, setTarih). A call that
        /// supplies them gets one page of rows, paging info and per-column sums. Every exception,
        /// including column-name rejections and conversion failures, is turned into an
        /// ErrorDataResult by the outer catch.
        /// </summary>
        [HttpPost]
        [Route("api/rapor/{token}/dashboard/alacaklar/cari-detay")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> DashboardAlacakDetayRaporu(string token,[FromBody] RaporFilter filter)
        {
            try
            {
                string username = "";
                SecurityModel secureToken;
                // TokenKontrol reports through out parameters. A null secureToken means the token
                // was not accepted, and username is passed into the error result as it comes back.
                Helper.TokenKontrol(token, out username, out secureToken);
                if (secureToken == null) return new ErrorDataResult<StandartRaporResponse>(true, username);

                YetkiModel yetki = null;
                // Only non-admin users are checked. If no permission record comes back for the
                // Dashboard screen, the request proceeds. It is refused only when a record exists
                // and its ReadIslem flag is false.
                if (!secureToken.Admin) //Admin kullanıcı ise tüm tablolara yetkisi vardır.
                {
                    yetki = Helper.KullaniciYetkiKontrol(secureToken.KullaniciId,  "Dashboard");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem) //Yetkisi yoksa işleme izin verilmez.
                        {
                            return new ErrorDataResult<StandartRaporResponse>( Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                        }
                    }
                }

                var gDb = new MsSQLDatabase();
                var harr = new Hashtable();
                var pars = harr;

                // The two SQL parameters are filled from FilterParameters keys, so the client must
                // send the keys CariKodu and setTarih exactly as the descriptors below advertise.
                // The aliases are the names that search filters, OrderColumn and the summary
                // metadata work with, because every later query wraps this text as a subquery.
                var sgSql = @"select 
                                    TARIH AS BelgeTarihi,
	                                BELGE_NO AS  BelgeNo,
	                                VADE_TARIHI AS VadeTarihi,
	                                ACIKLAMA AS Aciklama,
	                                BELGE_TUTAR AS BelgeTutar,
	                                TUTAR AS Kalan
                               from dbo.tblFuncBorcYaslandirma(@CariKodu) where VADE_TARIHI <= @setTarih";

                string tblSgD = "";
                string tblSg = "";
                PageInfoDto pageInfo = null;
                List<RaporFilterTypes> filterTypeList = new List<RaporFilterTypes>();
                string ssql = sgSql;

                // A missing body is treated as page 1 of 20 rows in ascending order with no search
                // and no parameters, which leads to the descriptor-only response.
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
                            Search =  new List<SearchModel>()
                        },
                        FilterParameters = new List<RaporFilterParameters>()
                    };
                }

                // A body can carry FilterParameters without Filter, so the paging defaults are
                // filled in separately. FilterParameters itself is not defaulted here; if it
                // arrives null, the Count check below throws and the catch returns an error.
                if (filter.Filter == null)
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

                // OrderColumn is spliced into ORDER BY as text, not as a parameter, so it must
                // pass the identifier check first. An empty value passes and is replaced later by
                // the first result column.
                CheckColumnName(filter.Filter.OrderColumn);

                // Rows to skip for OFFSET: page 3 with PageSize 20 gives (3 - 1) * 20 = 40, and
                // page 1 gives 0.
                int skipSayisi = (filter.Filter.Page - 1) * filter.Filter.PageSize;
                string searchText = "";
                // Order is an enum, so ToString yields its member name (for example ASC), which
                // follows the column name in ORDER BY.
                string orderby = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());
               
                // A fresh table replaces the earlier one. @Skip and @Take are used only by the
                // paged query, but the same table is also handed to the probe and sum queries.
                pars = new Hashtable();
                pars["@Skip"] = skipSayisi;
                pars["@Take"] = filter.Filter.PageSize;

                // Each search entry appends one AND clause against the wrapped result. Column
                // names go into the SQL text only after CheckColumnName, while values always go
                // through parameters named after the column.
                foreach (var src in filter.Filter.Search)
                {
                    CheckColumnName(src.Column);
                    switch (src.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "=", src.Column);
                            pars["@" + src.Column] = src.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "!=", src.Column);
                            pars["@" + src.Column] = src.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "<", src.Column);
                            pars["@" + src.Column] = src.Value;
                            break;
                        // Greater-than comparisons bind to a separate name with a _Min suffix. A
                        // lower and an upper bound on the same column (for example Kalan > 100 and
                        // Kalan < 500) therefore use @Kalan_Min and @Kalan and do not overwrite
                        // each other.
                        case SearchModel.FilterOperator.GreaterThan:
                            searchText += string.Format(" AND {0} {1} @{2}_Min", src.Column, ">", src.Column);
                            pars["@" + src.Column + "_Min"] = src.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "<=", src.Column);
                            pars["@" + src.Column] = src.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            searchText += string.Format(" AND {0} {1} @{2}_Min", src.Column, ">=", src.Column);
                            pars["@" + src.Column + "_Min"] = src.Value;
                            break;
                        // Produces a parenthesized range, with the column name plus a 2 suffix for
                        // the upper bound. Column Kalan with Value 100 and Value2 200 gives AND
                        // (Kalan between @Kalan AND @Kalan2).
                        case SearchModel.FilterOperator.Between:
                            searchText += string.Format(" AND ({0} {1} @{2} AND @{3}2)", src.Column, "between", src.Column, src.Column);
                            pars["@" + src.Column] = src.Value;
                            pars["@" + src.Column + "2"] = src.Value2;
                            break;
                        // Wildcards are added to the parameter value, not to the SQL, so the LIKE
                        // pattern is %value%. StartWith and EndWith below put a single % at the
                        // end or at the start.
                        case SearchModel.FilterOperator.Contains:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "like", src.Column);
                            pars["@" + src.Column] = "%" + src.Value + "%";
                            break;
                        // InParameters adds one parameter per comma-separated item to pars and
                        // returns their names, which become the list inside the parentheses.
                        case SearchModel.FilterOperator.In:
                            searchText += string.Format(" AND {0} {1} ({2})", src.Column, "IN", InParameters(pars, src.Column, src.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            searchText += string.Format(" AND {0} {1} ({2})", src.Column, "NOT IN", InParameters(pars, src.Column, src.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "like", src.Column);
                            pars["@" + src.Column] = src.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "like", src.Column);
                            pars["@" + src.Column] = "%" + src.Value;
                            break;
                        // Any other operator value falls back to an equality test.
                        default:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "=", src.Column);
                            pars["@" + src.Column] = src.Value;
                            break;
                    }
                }

                // Whether any filter parameter is present decides between running the report and
                // returning the parameter descriptors.
                if (filter.FilterParameters.Count > 0)
                {
                    foreach (var src in filter.FilterParameters)
                    {
                        // Each parameter is converted according to its declared ElementType. The
                        // six checks are independent, and an ElementType outside them adds no
                        // entry, leaving that SQL parameter unbound. Conversion errors, such as a
                        // setTarih that is not a date, throw and end in the catch.
                        if (src.ElementType == "datetime")
                        {
                            pars["@" + src.Key] = Convert.ToDateTime(src.Value);
                        }

                        if (src.ElementType == "text")
                        {
                            pars["@" + src.Key] = src.Value;
                        }

                        if (src.ElementType == "combo")
                        {
                            pars["@" + src.Key] = src.Value;
                        }

                        if (src.ElementType == "number")
                        {
                            pars["@" + src.Key] = Convert.ToDecimal(src.Value);
                        }

                        if (src.ElementType == "int")
                        {
                            pars["@" + src.Key] = Convert.ToInt32(src.Value);
                        }

                        if (src.ElementType == "bool")
                        {
                            pars["@" + src.Key] = Convert.ToBoolean(src.Value);
                        }
                    }


                    // Probe query: it fetches one row of the wrapped SQL with the same parameters,
                    // only to read its column list so that a default sort column can be picked.
                    string columnSql = string.Format("select top 1 * from ({0}) AS TRP1", ssql);
                    DataTable ctable = gDb.GetDataTable(columnSql, pars);

                    // OFFSET/FETCH needs an ORDER BY. With no requested column, the first result
                    // column (BelgeTarihi for this query) is used with the requested direction.
                    if (string.IsNullOrEmpty(filter.Filter.OrderColumn))
                    {
                        filter.Filter.OrderColumn = ctable.Columns[0].ColumnName;
                        orderby = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());
                    }

                    
                    // The unpaged SQL is kept so that the sum queries below aggregate over every
                    // filtered row, not just the current page.
                    var tblSql = ssql;
                    // COUNT(*) OVER() is evaluated after WHERE and before OFFSET/FETCH, so each
                    // returned row carries the total number of filtered rows. WHERE 1 = 1 lets
                    // searchText always begin with AND.
                    ssql = string.Format(@"select totalCount = COUNT(*) OVER(), * from ({0}) AS SRP1 WHERE 1 = 1 {1} order by {2} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;", ssql, searchText, orderby);

                    DataTable gTable = gDb.GetDataTable(ssql, pars);
                    // The total is read from the first row. An empty page, including a page past
                    // the end, reports a total of 0.
                    int totalCount = gTable.Rows.Count > 0 ? Convert.ToInt32(gTable.Rows[0]["totalCount"]) : 0;
                    // The page count rounds up: 45 rows with PageSize 20 gives 45 / 20 = 2.25, so
                    // 3 pages.
                    int totalPage = (int)Math.Ceiling(((double)totalCount / filter.Filter.PageSize));
                    
                    // PageSize here is the number of rows actually returned. On the last page of
                    // those 45 rows it would be 5, not the requested 20.
                    pageInfo = new PageInfoDto()
                    {
                        CurrentPage = filter.Filter.Page,
                        PageSize = gTable.Rows.Count,
                        TotalCount = totalCount,
                        TotalPage = totalPage
                    };

                    // The helper count column is dropped before the column metadata is built and
                    // the rows are serialized, so the client sees only the report's own columns.
                    gTable.Columns.Remove("totalCount");

                    var sumInfo = new List<object>();
                    // Builds one metadata entry per column in result order. Columns that
                    // Helper.IsNumeric accepts also get a SumValue from a separate query over the
                    // same filters, and isnull turns a sum over no rows into 0.
                    foreach (DataColumn dc in gTable.Columns)
                    {
                        if (Helper.IsNumeric(dc))
                        {
                            var sumSql = string.Format(@"select isnull(sum({0}), 0) from ({1}) AS SRP1 WHERE 1 = 1 {2}", dc.ColumnName, tblSql, searchText);
                            DataTable sumTable = gDb.GetDataTable(sumSql, pars);
                            sumInfo.Add(new { ColumnName = dc.ColumnName, DataType = dc.DataType.Name, Caption = dc.Caption, MaxLength = dc.MaxLength, SumValue = sumTable.Rows[0][0] });
                        }
                        else
                        {
                            sumInfo.Add(new { ColumnName = dc.ColumnName, DataType = dc.DataType.Name, Caption = dc.Caption, MaxLength = dc.MaxLength });
                        }
                    }

                    // Both parts are serialized here and parsed back into dynamic JSON objects
                    // when the response is built.
                    tblSgD = JsonConvert.SerializeObject(sumInfo);
                    tblSg = JsonConvert.SerializeObject(gTable);
                }
                else
                {
                    // The descriptors tell the client which parameters to send next. Key must
                    // match the SQL parameter name, and ElementType selects the conversion above.
                    filterTypeList.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "CariKodu",
                        Name = "CariKodu"
                    });

                    filterTypeList.Add(new RaporFilterTypes()
                    {
                        ElementType = "datetime",
                        Key = "setTarih",
                        Name = "VadeTarihi"
                    });
                }

                var cevap = new StandartRaporResponse();
                // filterTypeList is filled only when no parameters were sent, so this picks the
                // Filter response exactly in that case; pageInfo stays null then.
                if (filterTypeList.Count > 0 && filter.FilterParameters.Count == 0)
                {
                    cevap = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Filter.ToString(),
                        Filter = filterTypeList,
                        Columns = null,
                        Data = null
                    };
                }
                else
                {
                    // Report mode: Columns holds the metadata with its sums and Data holds the
                    // page rows, both parsed back from the JSON strings.
                    cevap = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Report.ToString(),
                        Columns = JsonConvert.DeserializeObject<dynamic>(tblSgD),
                        Data = JsonConvert.DeserializeObject<dynamic>(tblSg)
                    };
                }

                return new SuccessDataResult<StandartRaporResponse>(cevap, pageInfo);
            }
            catch (Exception ex)
            {
                // Any failure in the steps above, including SQL errors and the ArgumentException
                // from CheckColumnName, is wrapped into an error result instead of propagating.
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        /// <summary>
        /// Lists the line items of one document by joining the invoice header to its stock
        /// movements and stock cards. Each line gets a unit price after all line and general
        /// discounts plus Kdv, rounded to two decimals, and an unrounded line total. The request
        /// and response flow matches the receivables report above, except that incoming parameter
        /// keys are renamed and one value is recoded before binding.
        /// </summary>
        [HttpPost]
        [Route("api/rapor/{token}/dashboard/hareket/belge-detay")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> DashboardBelgeDetayRaporu(string token, [FromBody] RaporFilter filter)
        {
            try
            {
                string username = "";
                SecurityModel secureToken;
                Helper.TokenKontrol(token, out username, out secureToken);
                if (secureToken == null) return new ErrorDataResult<StandartRaporResponse>(true, username);

                YetkiModel yetki = null;
                if (!secureToken.Admin) //Admin kullanıcı ise tüm tablolara yetkisi vardır.
                {
                    yetki = Helper.KullaniciYetkiKontrol(secureToken.KullaniciId, "Dashboard");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem) //Yetkisi yoksa işleme izin verilmez.
                        {
                            return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                        }
                    }
                }

                var gDb = new MsSQLDatabase();
                var harr = new Hashtable();
                var pars = harr;

                // All three filters come from FilterParameters after the renaming below:
                // @FaturaTip, @CariKodu and @FaturaNo. Toplam multiplies quantity by the unrounded
                // discounted price, so it can differ slightly from Miktar times the rounded
                // BirimFiyat.
                var sgSql = @"select
                                 	h.StokKodu,
                                 	s.StokAdi,
                                 	h.Miktar,
                                  	round(dbo.IskontoDusulmusFiyatHesapla(h.NetFiyat, h.Iskonto1, h.Iskonto2, h.Iskonto3, h.Iskonto4, h.Iskonto5, h.Iskonto6, f.GenelIskonto1Oran, f.GenelIskonto2Oran, f.GenelIskonto3Oran) * (1 + (h.Kdv / 100)),2) as BirimFiyat,
                                 	h.Miktar * (dbo.IskontoDusulmusFiyatHesapla(h.NetFiyat, h.Iskonto1, h.Iskonto2, h.Iskonto3, h.Iskonto4, h.Iskonto5, h.Iskonto6, f.GenelIskonto1Oran, f.GenelIskonto2Oran, f.GenelIskonto3Oran) * (1 + (h.Kdv / 100))) as Toplam
                                 from Fatura f with(nolock)
                                 inner join StokHareket h with(nolock) on f.FaturaTip = h.FaturaTip and f.FaturaNo = h.FisNo and f.CariKodu = h.CariKod and f.SirketKodu = h.SirketKodu and f.SubeKodu = h.SubeKodu
                                 inner join StokKarti s with(nolock) on s.StokKodu = h.StokKodu
                                 where f.FaturaTip = @FaturaTip
                                 and f.CariKodu = @CariKodu
                                 and f.FaturaNo = @FaturaNo";

                string tblSgD = "";
                string tblSg = "";
                PageInfoDto pageInfo = null;
                List<RaporFilterTypes> filterTypeList = new List<RaporFilterTypes>();
                string ssql = sgSql;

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

                if (filter.Filter == null)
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

                // OrderColumn is inserted into SQL text, so it is checked like the search columns.
                CheckColumnName(filter.Filter.OrderColumn);

                int skipSayisi = (filter.Filter.Page - 1) * filter.Filter.PageSize;
                string searchText = "";
                string orderby = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());

                pars = new Hashtable();
                pars["@Skip"] = skipSayisi;
                pars["@Take"] = filter.Filter.PageSize;

                // Search clauses are built exactly as in the receivables report, against the
                // wrapped result's column names such as StokKodu or Toplam.
                foreach (var src in filter.Filter.Search)
                {
                    CheckColumnName(src.Column);
                    switch (src.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "=", src.Column);
                            pars["@" + src.Column] = src.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "!=", src.Column);
                            pars["@" + src.Column] = src.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "<", src.Column);
                            pars["@" + src.Column] = src.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            searchText += string.Format(" AND {0} {1} @{2}_Min", src.Column, ">", src.Column);
                            pars["@" + src.Column + "_Min"] = src.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "<=", src.Column);
                            pars["@" + src.Column] = src.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            searchText += string.Format(" AND {0} {1} @{2}_Min", src.Column, ">=", src.Column);
                            pars["@" + src.Column + "_Min"] = src.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            searchText += string.Format(" AND ({0} {1} @{2} AND @{3}2)", src.Column, "between", src.Column, src.Column);
                            pars["@" + src.Column] = src.Value;
                            pars["@" + src.Column + "2"] = src.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "like", src.Column);
                            pars["@" + src.Column] = "%" + src.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            searchText += string.Format(" AND {0} {1} ({2})", src.Column, "IN", InParameters(pars, src.Column, src.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            searchText += string.Format(" AND {0} {1} ({2})", src.Column, "NOT IN", InParameters(pars, src.Column, src.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "like", src.Column);
                            pars["@" + src.Column] = src.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "like", src.Column);
                            pars["@" + src.Column] = "%" + src.Value;
                            break;
                        default:
                            searchText += string.Format(" AND {0} {1} @{2}", src.Column, "=", src.Column);
                            pars["@" + src.Column] = src.Value;
                            break;
                    }
                }

                // Keys and values are rewritten in place before binding. This lets the descriptors
                // use the names BelgeNo and Aciklama, which are column names in the receivables
                // detail rows, while the SQL uses @FaturaNo and @FaturaTip.
                if (filter.FilterParameters.Count > 0)
                {
                    foreach (var src in filter.FilterParameters)
                    {
                        // Aciklama becomes FaturaTip, and its text label is replaced by a numeric
                        // code string. A label outside the four cases is passed on unchanged.
                        if (src.Key == "Aciklama")
                        {
                            src.Key = "FaturaTip";
                            switch (src.Value)
                            {
                                case "FATURANIZ":
                                    src.Value = "2";
                                    break;
                                case "FATURAMIZ":
                                    src.Value = "1";
                                    break;
                                case "İRSALİYENİZ":
                                    src.Value = "4";
                                    break;
                                case "İRSALİYEMİZ":
                                    src.Value = "3";
                                    break;
                            }
                        }

                        if (src.Key == "BelgeNo")
                        {
                            src.Key = "FaturaNo";
                        }

                        // Conversion runs after the renaming, so the parameter is bound under the
                        // new key. The recoded FaturaTip stays a string when it is sent as text.
                        if (src.ElementType == "datetime")
                        {
                            pars["@" + src.Key] = Convert.ToDateTime(src.Value);
                        }

                        if (src.ElementType == "text")
                        {
                            pars["@" + src.Key] = src.Value;
                        }

                        if (src.ElementType == "combo")
                        {
                            pars["@" + src.Key] = src.Value;
                        }

                        if (src.ElementType == "number")
                        {
                            pars["@" + src.Key] = Convert.ToDecimal(src.Value);
                        }

                        if (src.ElementType == "int")
                        {
                            pars["@" + src.Key] = Convert.ToInt32(src.Value);
                        }

                        if (src.ElementType == "bool")
                        {
                            pars["@" + src.Key] = Convert.ToBoolean(src.Value);
                        }
                    }


                    // Same column probe as in the receivables report. With no OrderColumn, the
                    // default sort becomes StokKodu, the first column.
                    string columnSql = string.Format("select top 1 * from ({0}) AS TRP1", ssql);
                    DataTable ctable = gDb.GetDataTable(columnSql, pars);

                    if (string.IsNullOrEmpty(filter.Filter.OrderColumn))
                    {
                        filter.Filter.OrderColumn = ctable.Columns[0].ColumnName;
                        orderby = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());
                    }


                    var tblSql = ssql;
                    // Same paged wrapper: the window count gives the filtered total, and
                    // OFFSET/FETCH cuts out the page.
                    ssql = string.Format(@"select totalCount = COUNT(*) OVER(), * from ({0}) AS SRP1 WHERE 1 = 1 {1} order by {2} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;", ssql, searchText, orderby);

                    DataTable gTable = gDb.GetDataTable(ssql, pars);
                    int totalCount = gTable.Rows.Count > 0 ? Convert.ToInt32(gTable.Rows[0]["totalCount"]) : 0;
                    int totalPage = (int)Math.Ceiling(((double)totalCount / filter.Filter.PageSize));

                    pageInfo = new PageInfoDto()
                    {
                        CurrentPage = filter.Filter.Page,
                        PageSize = gTable.Rows.Count,
                        TotalCount = totalCount,
                        TotalPage = totalPage
                    };

                    gTable.Columns.Remove("totalCount");

                    var sumInfo = new List<object>();
                    // Per-column metadata, plus sums over all filtered lines for numeric columns,
                    // built as in the receivables report.
                    foreach (DataColumn dc in gTable.Columns)
                    {
                        if (Helper.IsNumeric(dc))
                        {
                            var sumSql = string.Format(@"select isnull(sum({0}), 0) from ({1}) AS SRP1 WHERE 1 = 1 {2}", dc.ColumnName, tblSql, searchText);
                            DataTable sumTable = gDb.GetDataTable(sumSql, pars);
                            sumInfo.Add(new { ColumnName = dc.ColumnName, DataType = dc.DataType.Name, Caption = dc.Caption, MaxLength = dc.MaxLength, SumValue = sumTable.Rows[0][0] });
                        }
                        else
                        {
                            sumInfo.Add(new { ColumnName = dc.ColumnName, DataType = dc.DataType.Name, Caption = dc.Caption, MaxLength = dc.MaxLength });
                        }
                    }

                    tblSgD = JsonConvert.SerializeObject(sumInfo);
                    tblSg = JsonConvert.SerializeObject(gTable);
                }
                else
                {
                    // Descriptors for the three inputs. All are text, so the values arrive as
                    // strings, including the Aciklama label that is recoded above.
                    filterTypeList.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "CariKodu",
                        Name = "CariKodu"
                    });

                    filterTypeList.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "BelgeNo",
                        Name = "BelgeNo"
                    });

                    filterTypeList.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "Aciklama",
                        Name = "Aciklama"
                    });
                }

                var cevap = new StandartRaporResponse();
                // Filter response when nothing was supplied, otherwise the report page.
                if (filterTypeList.Count > 0 && filter.FilterParameters.Count == 0)
                {
                    cevap = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Filter.ToString(),
                        Filter = filterTypeList,
                        Columns = null,
                        Data = null
                    };
                }
                else
                {
                    cevap = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Report.ToString(),
                        Columns = JsonConvert.DeserializeObject<dynamic>(tblSgD),
                        Data = JsonConvert.DeserializeObject<dynamic>(tblSg)
                    };
                }

                return new SuccessDataResult<StandartRaporResponse>(cevap, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        /// <summary>
        /// Throws ArgumentException for a non-empty name that contains any character other than a
        /// letter, digit or underscore; null and empty names pass. char.IsLetterOrDigit accepts
        /// Unicode letters, so a name like Açıklama passes, while Belge No (with a space) or
        /// Kalan;-- is rejected. The calling endpoint catches the exception and returns it as an
        /// error result.
        /// </summary>
        private static void CheckColumnName(string column)
        {
            if (!string.IsNullOrEmpty(column) && !column.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
            {
                throw new ArgumentException("Geçersiz kolon adı.");
            }
        }

        private static string InParameters(Hashtable pars, string column, string value)
        {
            var names = new List<string>();
            var values = value.Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                var name = "@" + column + "_in" + i;
                pars[name] = values[i];
                names.Add(name);
            }

            return String.Join(",", names);
        }
    }
}
