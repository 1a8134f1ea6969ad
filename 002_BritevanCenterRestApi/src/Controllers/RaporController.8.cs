/*
 * Serves two paged dashboard reports of nonzero balances, one per current account and currency per
 * branch, one per bank account and currency per branch. Both endpoints run the same pipeline:
 * check the token and, for non-admins, the "Dashboard" read permission; fill default paging; turn
 * the client's search criteria into an AND-joined WHERE fragment whose values go into a Hashtable
 * of named parameters; run a top-1 probe to choose a default sort column; run the paged query with
 * a windowed total count; then sum each numeric column over the whole filtered set. Column and
 * sort names are written into the SQL text after passing KolonAdiKontrol, while values travel as
 * parameters, with comma lists expanded by InParametreleri.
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
        /// Returns one page of per-account balances from CariKarti/CariHareket, grouped by branch
        /// and currency, with column metadata that carries a total for each numeric column.
        /// </summary>
        [HttpPost]
        [Route("api/rapor/{token}/dashboard/genel-bakiye/cari")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> DashboardGenelBakiyeCariRaporu(string token, [FromBody] RaporFilter filter)
        {
            try
            {
                string errorMessage = "";
                SecurityModel securityModel;
                // TokenKontrol reports failure by leaving securityModel null; errorMessage then
                // holds the text returned to the caller.
                Helper.TokenKontrol(token, out errorMessage, out securityModel);
                if (securityModel == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, errorMessage);
                }

                YetkiModel yetki = null;
                // Admins skip the permission lookup. For others, only a permission record that
                // exists and has ReadIslem false stops the request; a null record lets it
                // continue.
                if (!securityModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Dashboard");
                    if (yetki != null && !yetki.ReadIslem)
                        return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                }
                
                var mssql = new MsSQLDatabase();

                Hashtable ht = new Hashtable();

                // The innermost select shows the store name when one exists and otherwise the
                // branch name as Sube, labels currency 0 as 'TL', and signs DovizTutar by whether
                // Borc is positive. The middle level groups by branch, account and currency: TL
                // rows take SUM(Borc) - SUM(Alacak), other currencies take the sum of the signed
                // foreign amounts. The outer level drops zero balances and labels each row, e.g.
                // Borc 500 and Alacak 200 in TL give Bakiye 300 and 'Alacaklar', while -300 gives
                // 'Borçlar'.
                var query = @"select case when Bakiye > 0 then 'Alacaklar' else 'Borçlar' end AS Tip, * from (
                                    select 
                                    	CariKodu,
                                    	CariIsim,
                                    	CariIl,
                                    	CariIlce,
                                    	CariTelefon,
                                    	Doviz,
                                    	case when DovizTuru = 0 then SUM(Borc) - SUM(Alacak) else SUM(DovizTutar) end AS Bakiye,
                                        Sube
                                    from 
                                    (
                                    	select	
                                    		case when s.MagazaAdi is not null then s.MagazaAdi else s.SubeAdi end Sube,
                                    		c.CariKodu,
                                    		c.CariIsim,
                                    		c.CariIl,
                                    		c.CariIlce,
                                    		c.CariTelefon,
                                    		h.DovizTuru,
                                    		case when h.DovizTuru = 0 then 'TL' else d.Isim end AS Doviz,
                                    		h.Borc,
                                    		h.Alacak,
                                    		case when h.Borc > 0 then h.DovizTutar else -h.DovizTutar end DovizTutar
                                    	from CariKarti c with(nolock) 
                                    	INNER JOIN CariHareket h with(nolock) ON c.CariKodu = h.CariKodu
                                    	LEFT JOIN DovizIsim d with(nolock) ON h.DovizTuru = d.Id
                                    	INNER JOIN Sube s WITH(NOLOCK) ON h.SubeKodu = s.SubeKodu
                                    ) AS Rapor
                                    GROUP BY Sube, 
                                    CariKodu,
                                    CariIsim,
                                    CariIl,
                                    CariIlce,
                                    CariTelefon,
                                    DovizTuru,
                                    Doviz
                                    ) AS Rapor2
                                    WHERE Bakiye != 0";

                string jsonData = "";
                string jsonColumns = "";
                PageInfoDto pageInfo = null;

                List<RaporFilterTypes> filterNames = new List<RaporFilterTypes>();

                // headOrgQuery starts as the bare report query and is overwritten with the paged
                // wrapper at 215, so innerFilterQuery at 213 copies it first.
                var headOrgQuery = query;

                // With no body the default is page 1, 20 rows, ascending, and an empty sort column
                // that the probe below fills in. A supplied FilterModel is used as given, so its
                // Search list must not be null or the loop below throws into the catch block.
                if (filter == null)
                {
                    filter = new RaporFilter
                    {
                        Filter = new FilterModel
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
                    filter.Filter = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "",
                        Search = new List<SearchModel>()
                    };
                }

                // The sort column is formatted straight into ORDER BY, so it is checked here; an
                // empty value passes and is replaced at 205.
                KolonAdiKontrol(filter.Filter.OrderColumn);

                // Rows to skip for OFFSET, e.g. Page 3 with PageSize 20 gives 40, so the page
                // starts at the 41st row.
                var skipNumber = (filter.Filter.Page - 1) * filter.Filter.PageSize;

                var whereQuery = "";
                // The enum name is appended as the direction, e.g. "Bakiye ASC"; while OrderColumn
                // is empty this reads " ASC" and is rebuilt once the probe has run.
                var orderQuery = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());

                ht = new Hashtable();
                ht["@Skip"] = skipNumber;
                ht["@Take"] = filter.Filter.PageSize;
                // A running index gives each criterion its own parameter names, so two criteria on
                // the same column do not overwrite each other's values in ht.
                var prmIndex = 0;

                #region Filtreleme

                foreach (var sf in filter.Filter.Search)
                {
                    KolonAdiKontrol(sf.Column);
                    // e.g. the first criterion on Bakiye becomes parameter Bakiye_0_p, written as
                    // @Bakiye_0_p in SQL and stored under "@Bakiye_0_p" in ht.
                    var prm = sf.Column + "_" + prmIndex++ + "_p";
                    switch (sf.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "=", prm);
                            ht["@" + prm] = sf.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "!=", prm);
                            ht["@" + prm] = sf.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "<", prm);
                            ht["@" + prm] = sf.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, ">", prm);
                            ht["@" + prm] = sf.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "<=", prm);
                            ht["@" + prm] = sf.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, ">=", prm);
                            ht["@" + prm] = sf.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            // The upper bound's name is the base name plus "2" (e.g. @Bakiye_0_p2)
                            // and is bound from Value2; BETWEEN includes both ends.
                            whereQuery += string.Format(" AND ({0} {1} @{2} AND @{3}2)", sf.Column, "between", prm, prm);
                            ht["@" + prm] = sf.Value;
                            ht["@" + prm + "2"] = sf.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "like", prm);
                            // Wrapping in % matches the value anywhere in the column; any % or _
                            // inside Value keeps its LIKE meaning.
                            ht["@" + prm] = "%" + sf.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            // InParametreleri adds one parameter per comma-separated item and
                            // returns their names, e.g. "TL,USD" gives IN
                            // (@Doviz_0_p_0,@Doviz_0_p_1).
                            whereQuery += string.Format(" AND {0} {1} ({2})", sf.Column, "IN", InParametreleri(prm, sf.Value, ht));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            whereQuery += string.Format(" AND {0} {1} ({2})", sf.Column, "NOT IN", InParametreleri(prm, sf.Value, ht));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "like", prm);
                            ht["@" + prm] = sf.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "like", prm);
                            ht["@" + prm] = "%" + sf.Value;
                            break;
                        // Any other operator value is treated as equality.
                        default:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "=", prm);
                            ht["@" + prm] = sf.Value;
                            break;
                    }
                }

                #endregion Filtreleme

                #region Head

                // The probe fetches one row only to read the result's column names; it reuses ht
                // though the unfiltered query refers to none of those parameters.
                var headTopOneQuery = string.Format("select top 1 * from ({0}) AS TRP1", headOrgQuery);

                DataTable headDataTable = mssql.GetDataTable(headTopOneQuery, ht);
                if (string.IsNullOrEmpty(filter.Filter.OrderColumn))
                {
                    // The report's first column is Tip from the outer select, so with no sort
                    // column chosen the rows sort by Tip.
                    filter.Filter.OrderColumn = headDataTable.Columns[0].ColumnName;
                    orderQuery = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());
                }

                #endregion Head

                #region Data

                // The unpaged, unfiltered query is kept for the per-column sums below, which apply
                // whereQuery themselves.
                var innerFilterQuery = headOrgQuery;

                // COUNT(*) OVER() is computed after WHERE and before OFFSET/FETCH, so every
                // returned row carries the total number of filtered rows. "WHERE 1 = 1" lets every
                // criterion begin with " AND", and OFFSET/FETCH needs the ORDER BY that is always
                // present.
                headOrgQuery = string.Format("select totalCount = COUNT(*) OVER(), * from ({0}) AS SRP1 WHERE 1 = 1 {1} order by {2} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;", headOrgQuery, whereQuery, orderQuery);
                DataTable dataTable = mssql.GetDataTable(headOrgQuery, ht);
                // The total is read from the first row; an empty result gives 0.
                int totalCount = dataTable.Rows.Count > 0 ? Convert.ToInt32(dataTable.Rows[0]["totalCount"]) : 0;
                // e.g. 45 matching rows at 20 per page give 2.25, rounded up to 3 pages.
                int totalPage = (int)Math.Ceiling(totalCount / (double)filter.Filter.PageSize);

                // PageSize reports the rows actually returned, not the requested size: the last
                // page of 45 rows at 20 per page reports 5.
                pageInfo = new PageInfoDto
                {
                    CurrentPage = filter.Filter.Page,
                    PageSize = dataTable.Rows.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                // The count column is removed so it is neither sent to the client nor summed as a
                // numeric column below.
                dataTable.Columns.Remove("totalCount");

                var columns = new List<object>();
                foreach (DataColumn item in dataTable.Columns)
                {
                    // Each numeric column costs one more query that sums it over all filtered
                    // rows, not just the current page; isnull turns an empty result into 0. @Skip
                    // and @Take are passed along but not referenced by that text.
                    if (Helper.IsNumeric(item))
                    {
                        var innerTotalQuery = string.Format("select isnull(sum({0}), 0) from ({1}) AS SRP1 WHERE 1 = 1 {2}", item.ColumnName, innerFilterQuery, whereQuery);
                        DataTable innerDataTableTotal = mssql.GetDataTable(innerTotalQuery, ht);
                        columns.Add(new
                        {
                            Name = item.ColumnName,
                            Type = item.DataType.Name,
                            Caption = item.Caption,
                            MaxLength = item.MaxLength,
                            TotalSum = innerDataTableTotal.Rows[0][0]
                        });
                    }
                    else
                    {
                        columns.Add(new
                        {
                            Name = item.ColumnName,
                            Type = item.DataType.Name,
                            Caption = item.Caption,
                            MaxLength = item.MaxLength
                        });
                    }
                }

                // Anonymous objects and the DataTable are serialized here and parsed back at 264
                // so the response holds plain JSON trees; Json.NET writes the DataTable as an
                // array of row objects keyed by column name.
                jsonColumns = JsonConvert.SerializeObject(columns);

                jsonData = JsonConvert.SerializeObject(dataTable);

                #endregion Data

                var dataObj = new StandartRaporResponse
                {
                    Type = StandartRaporResponse.ReportType.Report.ToString(),
                    Columns = JsonConvert.DeserializeObject<object>(jsonColumns),
                    Data = JsonConvert.DeserializeObject<object>(jsonData)
                };

                return new SuccessDataResult<StandartRaporResponse>(dataObj, pageInfo);
            }
            catch (Exception ex)
            {
                // Every exception, including the ArgumentException from KolonAdiKontrol and
                // failing SQL, is returned as an error result instead of propagating.
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        // api/rapor/{token}/dashboard/genel-bakiye/banka
        [HttpPost]
        [Route("api/rapor/{token}/dashboard/genel-bakiye/banka")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> DashboardGenelBakiyeBankaRaporu(string token, [FromBody] RaporFilter filter)
        {
            // Returns one page of per-bank-account balances from BankaHesap/BankaHesapHareket,
            // with the same paging, filtering, probe and total steps as the account report above.
            try
            {
                string errorMessage = "";
                SecurityModel securityModel;
                Helper.TokenKontrol(token, out errorMessage, out securityModel);
                if (securityModel == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, errorMessage);
                }

                YetkiModel yetki = null;
                if (!securityModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Dashboard");
                    if (yetki != null && !yetki.ReadIslem)
                        return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                }

                var mssql = new MsSQLDatabase();

                Hashtable ht = new Hashtable();

                // Here the sign comes from the 'B' flag in BorcAlacak: 'B' movements add Tutar and
                // DovizTutar, all others subtract them. TL rows (DovizTipi 0) sum the signed TL
                // amounts, other currencies sum the signed foreign amounts, e.g. 'B' 1000 and
                // another 400 give 600 and 'Alacaklar'.
                var query = @"select case when Bakiye > 0 then 'Alacaklar' else 'Borçlar' end AS Tip, * from (select 
                                	HesapKodu,
                                	Aciklama,
                                	Doviz,
                                	case when DovizTipi = 0 then SUM(BorcAlacak) else SUM(DovizTutar) end AS Bakiye,
                                    Sube
                                from 
                                (
                                	select 
                                        case when s.MagazaAdi is not null then s.MagazaAdi else s.SubeAdi end Sube,
                                		c.HesapKodu,
                                		c.Aciklama,
                                		h.DovizTipi,
                                		case when h.DovizTipi = 0 then 'TL' else d.Isim end AS Doviz,
                                		case when h.BorcAlacak = 'B' then h.Tutar else -h.Tutar end BorcAlacak,
                                		case when h.BorcAlacak = 'B' then h.DovizTutar else -h.DovizTutar end DovizTutar
                                	from BankaHesap c with(nolock) 
                                	INNER JOIN BankaHesapHareket h with(nolock) ON c.HesapKodu = h.HesapKodu
                                	LEFT JOIN DovizIsim d with(nolock) ON h.DovizTipi = d.Id
                                    INNER JOIN Sube s WITH(NOLOCK) ON h.SubeKodu = s.SubeKodu
                                ) AS Rapor
                                GROUP BY Sube, HesapKodu,
                                Aciklama,
                                Doviz,
                                DovizTipi) AS Rapor2 WHERE Bakiye != 0";

                string jsonData = "";
                string jsonColumns = "";
                PageInfoDto pageInfo = null;

                List<RaporFilterTypes> filterNames = new List<RaporFilterTypes>();

                var headOrgQuery = query;

                if (filter == null)
                {
                    filter = new RaporFilter
                    {
                        Filter = new FilterModel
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
                    filter.Filter = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "",
                        Search = new List<SearchModel>()
                    };
                }

                // As in the account report, the sort column is checked before it reaches ORDER BY.
                KolonAdiKontrol(filter.Filter.OrderColumn);

                var skipNumber = (filter.Filter.Page - 1) * filter.Filter.PageSize;

                var whereQuery = "";
                var orderQuery = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());

                // Same paging parameters as the account report; the value map is rebuilt after the
                // defaults are settled.
                ht = new Hashtable();
                ht["@Skip"] = skipNumber;
                ht["@Take"] = filter.Filter.PageSize;

                #region Filtreleme

                foreach (var sf in filter.Filter.Search)
                {
                    KolonAdiKontrol(sf.Column);
                    // Parameter names here are the column name itself rather than an indexed name,
                    // e.g. @Bakiye for Bakiye.
                    switch (sf.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "=", sf.Column);
                            ht["@" + sf.Column] = sf.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "!=", sf.Column);
                            ht["@" + sf.Column] = sf.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "<", sf.Column);
                            ht["@" + sf.Column] = sf.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            // Lower bounds use a "_Min" suffix, so a > or >= criterion can sit
                            // beside a < or <= criterion on the same column, e.g. @Bakiye_Min and
                            // @Bakiye.
                            whereQuery += string.Format(" AND {0} {1} @{2}_Min", sf.Column, ">", sf.Column);
                            ht["@" + sf.Column + "_Min"] = sf.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "<=", sf.Column);
                            ht["@" + sf.Column] = sf.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            whereQuery += string.Format(" AND {0} {1} @{2}_Min", sf.Column, ">=", sf.Column);
                            ht["@" + sf.Column + "_Min"] = sf.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            // The upper bound is the column name plus "2", e.g. @Bakiye and
                            // @Bakiye2.
                            whereQuery += string.Format(" AND ({0} {1} @{2} AND @{3}2)", sf.Column, "between", sf.Column, sf.Column);
                            ht["@" + sf.Column] = sf.Value;
                            ht["@" + sf.Column + "2"] = sf.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "like", sf.Column);
                            ht["@" + sf.Column] = "%" + sf.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            // The item parameters are prefixed by the column name alone, e.g.
                            // @Doviz_0,@Doviz_1.
                            whereQuery += string.Format(" AND {0} {1} ({2})", sf.Column, "IN", InParametreleri(sf.Column, sf.Value, ht));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            whereQuery += string.Format(" AND {0} {1} ({2})", sf.Column, "NOT IN", InParametreleri(sf.Column, sf.Value, ht));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "like", sf.Column);
                            ht["@" + sf.Column] = sf.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "like", sf.Column);
                            ht["@" + sf.Column] = "%" + sf.Value;
                            break;
                        default:
                            whereQuery += string.Format(" AND {0} {1} @{2}", sf.Column, "=", sf.Column);
                            ht["@" + sf.Column] = sf.Value;
                            break;
                    }
                }

                #endregion Filtreleme

                #region Head

                // The probe here serves the same purpose: reading column names for a default sort
                // on Tip.
                var headTopOneQuery = string.Format("select top 1 * from ({0}) AS TRP1", headOrgQuery);

                DataTable headDataTable = mssql.GetDataTable(headTopOneQuery, ht);
                if (string.IsNullOrEmpty(filter.Filter.OrderColumn))
                {
                    filter.Filter.OrderColumn = headDataTable.Columns[0].ColumnName;
                    orderQuery = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());
                }

                #endregion Head

                #region Data

                var innerFilterQuery = headOrgQuery;

                // Same paged wrapper with the windowed total count as in the account report.
                headOrgQuery = string.Format("select totalCount = COUNT(*) OVER(), * from ({0}) AS SRP1 WHERE 1 = 1 {1} order by {2} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;", headOrgQuery, whereQuery, orderQuery);
                DataTable dataTable = mssql.GetDataTable(headOrgQuery, ht);
                int totalCount = dataTable.Rows.Count > 0 ? Convert.ToInt32(dataTable.Rows[0]["totalCount"]) : 0;
                int totalPage = (int)Math.Ceiling(totalCount / (double)filter.Filter.PageSize);

                pageInfo = new PageInfoDto
                {
                    CurrentPage = filter.Filter.Page,
                    PageSize = dataTable.Rows.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                dataTable.Columns.Remove("totalCount");

                var columns = new List<object>();
                foreach (DataColumn item in dataTable.Columns)
                {
                    if (Helper.IsNumeric(item))
                    {
                        // Each numeric column is summed over the whole filtered set, as in the
                        // account report.
                        var innerTotalQuery = string.Format("select isnull(sum({0}), 0) from ({1}) AS SRP1 WHERE 1 = 1 {2}", item.ColumnName, innerFilterQuery, whereQuery);
                        DataTable innerDataTableTotal = mssql.GetDataTable(innerTotalQuery, ht);
                        columns.Add(new
                        {
                            Name = item.ColumnName,
                            Type = item.DataType.Name,
                            Caption = item.Caption,
                            MaxLength = item.MaxLength,
                            TotalSum = innerDataTableTotal.Rows[0][0]
                        });
                    }
                    else
                    {
                        columns.Add(new
                        {
                            Name = item.ColumnName,
                            Type = item.DataType.Name,
                            Caption = item.Caption,
                            MaxLength = item.MaxLength
                        });
                    }
                }

                jsonColumns = JsonConvert.SerializeObject(columns);

                jsonData = JsonConvert.SerializeObject(dataTable);

                #endregion Data

                var dataObj = new StandartRaporResponse
                {
                    Type = StandartRaporResponse.ReportType.Report.ToString(),
                    Columns = JsonConvert.DeserializeObject<object>(jsonColumns),
                    Data = JsonConvert.DeserializeObject<object>(jsonData)
                };

                // Page info travels beside the data object rather than inside it.
                return new SuccessDataResult<StandartRaporResponse>(dataObj, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        /// <summary>
        /// Accepts null or empty (an empty sort column is filled from the probe); otherwise the
        /// name must be one or more word characters, letters, digits or underscore, so "CariIsim"
        /// passes while "Bakiye DESC" throws ArgumentException.
        /// </summary>
        private static void KolonAdiKontrol(string column)
        {
            if (!string.IsNullOrEmpty(column) && !Regex.IsMatch(column, @"^\w+$"))
                throw new ArgumentException("Geçersiz kolon adı: " + column);
        }

        /// <summary>
        /// Turns a comma-separated value into one named parameter per item, written into the
        /// caller's ht so the same map serves every query built from it. Items are not trimmed and
        /// stay strings, so "TL, USD" binds "TL" and " USD" with its leading space. A null value
        /// throws, and the calling endpoint's catch turns that into an error result.
        /// </summary>
        private static string InParametreleri(string column, string value, Hashtable ht)
        {
            var values = value.Split(',');
            var names = new List<string>();
            for (int i = 0; i < values.Length; i++)
            {
                var name = "@" + column + "_" + i;
                ht[name] = values[i];
                names.Add(name);
            }
            // Gives the text placed inside IN (...), e.g. "@Doviz_0,@Doviz_1" for two items.
            return string.Join(",", names);
        }
    }
}
