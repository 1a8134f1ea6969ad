/*
 * Serves four stock endpoints on a partial API controller: a paged, filterable warehouse list, a
 * single warehouse read by code, a paged, filterable stock group code list, and a stock group code
 * insert. Each endpoint first turns the token into a security model and, for non-admin users,
 * checks the permission record for a named screen before it touches the database. The two list
 * endpoints share one pattern: default the filter, check column names with KolonAdiKontrol, build
 * an AND chain of conditions whose values go into a Hashtable of SQL parameters, then wrap the
 * base query in a derived table with COUNT(*) OVER() and page it with OFFSET/FETCH. Each endpoint
 * catches its own exceptions and returns them as error results instead of letting them escape.
 */
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
        /// <summary>
        /// Returns one page of warehouse rows plus paging info. The page size, sort and search
        /// conditions come from the body, and the company and branch limits come from the caller's
        /// token.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/depo/liste")]
        [ResponseType(typeof(List<DepoModel>))]
        public IDataResult<List<DepoModel>> StokDepo(string token, [FromBody] FilterModel filters)
        {
            try
            {
                string ErrorMessage = "";
                SecurityModel securityModel;
                // TokenKontrol fills both out values. A null security model means the token was
                // rejected, and its message is handed back to the caller unchanged.
                Helper.TokenKontrol(token, out ErrorMessage, out securityModel);
                if (securityModel == null)
                {
                    return new ErrorDataResult<List<DepoModel>>(true, ErrorMessage);
                }

                YetkiModel yetkiModel = null;
                // Admins skip the permission lookup entirely. For other users, the request is
                // refused only when a permission record comes back with ReadIslem false. When no
                // record comes back, the request goes on.
                if (securityModel.Admin == false)
                {
                    yetkiModel = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Depo Tanımlama");
                    if (yetkiModel != null)
                    {
                        if (yetkiModel.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<DepoModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.DepoGoruntulemeYetkisiYok);
                        }
                    }
                }

                // A missing body falls back to page 1, 20 rows, ascending by DepoKodu, with no
                // search conditions. The Search list must not be null here, because it is
                // enumerated further down.
                if (filters == null)
                {
                    filters = new FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "DepoKodu",
                        Search = new List<SearchModel>()
                    };
                }

                // Rows to skip before the requested page. For example, Page 3 with PageSize 20
                // gives (3 - 1) * 20 = 40, and Page 1 gives 0.
                int Skip = (filters.Page - 1) * filters.PageSize;

                // An empty sort column is replaced even when a body was sent, so ORDER BY is never
                // empty. OFFSET/FETCH in SQL Server needs an ORDER BY clause.
                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "DepoKodu";
                }
                // The sort column is pasted into the ORDER BY text rather than passed as a
                // parameter, so it must pass the name check. A rejected name throws, and the catch
                // below turns that into an error result.
                KolonAdiKontrol(filters.OrderColumn);

                string filter = "";
                // Builds the ORDER BY text from the column and the enum member name, for example
                // "DepoAdi ASC".
                string Sorting = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                MsSQLDatabase database = new MsSQLDatabase();
                // Parameter keys carry their "@" prefix. Skip and Take go in first, so
                // hashtable.Count is already 2 when the first search condition is named.
                Hashtable hashtable = new Hashtable();
                hashtable["@Skip"] = Skip;
                hashtable["@Take"] = filters.PageSize;

                foreach (var item in filters.Search)
                {
                    // Search columns are also pasted into the SQL text, both as the column and as
                    // the start of the parameter name, so each one is checked before it is used.
                    // Only the value travels as a parameter.
                    KolonAdiKontrol(item.Column);
                    // The current entry count makes each parameter name unique, even when the same
                    // column is filtered twice. For example, a first condition on DepoAdi becomes
                    // DepoAdi_2. If it is a plain comparison, a second one becomes DepoAdi_3.
                    // After a Between, which adds two entries, the next number is two higher.
                    string parametre = item.Column + "_" + hashtable.Count;
                    switch (item.Operator)
                    {
                        // The plain comparison operators share one shape: column, SQL operator,
                        // parameter. The value is passed through unchanged.
                        case SearchModel.FilterOperator.Equals:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "=", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "!=", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "<", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, ">", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "<=", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, ">=", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            // Between uses two parameters: the parameter name and the parameter
                            // name followed by "_2". Both ends of the range are inclusive.
                            filter += string.Format(" AND ({0} {1} @{2} AND @{3}_2)", item.Column, "between", parametre, parametre);
                            hashtable["@" + parametre] = item.Value;
                            hashtable["@" + parametre + "_2"] = item.Value2;
                            break;
                        // The wildcards are added to the parameter value, not to the SQL text, so
                        // "ANA" is sent as "%ANA%" and matches anywhere in the column.
                        case SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "like", parametre);
                            hashtable["@" + parametre] = "%" + item.Value + "%";
                            break;
                        // In and NotIn use InFiltresi, which adds its own numbered parameters. The
                        // name built above is not used for them.
                        case SearchModel.FilterOperator.In:
                            filter += InFiltresi(item, "IN", hashtable);
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += InFiltresi(item, "NOT IN", hashtable);
                            break;
                        // StartWith sends "ANA%" and matches values that begin with the text.
                        case SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "like", parametre);
                            hashtable["@" + parametre] = item.Value + "%";
                            break;
                        // EndWith sends "%ANA" and matches values that end with the text.
                        case SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "like", parametre);
                            hashtable["@" + parametre] = "%" + item.Value;
                            break;
                        // Any operator not listed above is treated as equality.
                        default:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "=", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                    }
                }

                // The text returned here goes straight after "WHERE 1 = 1" in the inner query. So
                // any non-empty result must begin with a connective such as AND to form valid SQL.
                var genelFilter = GetDepoGenelFilter(securityModel.SirketKodu, securityModel.SubeKodu);
                // The inner query applies the company and branch limits, and the outer query
                // applies the caller's conditions against the RP1 columns. COUNT(*) OVER() is
                // worked out before OFFSET/FETCH, so every returned row carries the number of
                // matching rows across all pages, not only the rows on this page.
                string sql = $@"select totalCount = COUNT(*) OVER(), * from (SELECT 
                                       [DepoKodu]
                                      ,[DepoAdi]
                                      ,[DepoKilit]
                                      ,[EksiBakiye]
                                      ,[KayitTarihi]
                                      ,[KayitYapan]
                                      ,[DuzeltmeTarihi]
                                      ,[DuzeltmeYapan]
                                      ,[Aktarildi]
                                      ,[SirketKodu]
                                      ,[SubeKodu]
                                  FROM [dbo].[StokDepo] WITH(NOLOCK)
                                  WHERE 1 = 1 {genelFilter}
                                  ) AS RP1 WHERE 1 = 1 {filter}
                                  order by {Sorting}
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                // The Hashtable supplies every @ name used in the SQL: Skip, Take, and one or more
                // names for each search condition.
                DataTable dataTable = database.GetDataTable(sql, hashtable);
                List<DepoModel> liste = (from DataRow s in dataTable.AsEnumerable()
                                                 select new DepoModel()
                                                 {
                                                     // DepoKodu is read as Int16, matching the short code
                                                     // used by the read endpoint. For the date columns,
                                                     // DBNull converts to an empty string, so a database
                                                     // null becomes a null DateTime instead of failing in
                                                     // Convert.ToDateTime.
                                                     DepoKodu = Convert.ToInt16(s["DepoKodu"]),
                                                     DepoAdi = Convert.ToString(s["DepoAdi"]),
                                                     DepoKilit = Convert.ToBoolean(s["DepoKilit"]),
                                                     EksiBakiye = Convert.ToBoolean(s["EksiBakiye"]),
                                                     KayitTarihi = !string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? (DateTime?)Convert.ToDateTime(s["KayitTarihi"]) : null,
                                                     KayitYapan = Convert.ToString(s["KayitYapan"]),
                                                     DuzeltmeTarihi = !string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? (DateTime?)Convert.ToDateTime(s["DuzeltmeTarihi"]) : null,
                                                     DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                                                     Aktarildi = Convert.ToBoolean(s["Aktarildi"]),
                                                     SirketKodu = Convert.ToInt32(s["SirketKodu"]),
                                                     SubeKodu = Convert.ToInt32(s["SubeKodu"])
                                                 }).ToList();

                // The total is read from the first row because every row carries the same window
                // count. When the page has no rows, including a page past the last match, the
                // total is reported as 0.
                int Totalrow = dataTable.Rows.Count > 0 ? Convert.ToInt32(dataTable.Rows[0]["totalCount"]) : 0;
                // Rounds up so a partial last page still counts. For example, 45 matches at 20 per
                // page gives 2.25, which rounds to 3 pages.
                int TotalPage = (int)Math.Ceiling((double)Totalrow / (double)filters.PageSize);

                // PageSize here is the number of rows actually returned, not the requested size.
                // For example, the last page of 45 matches at 20 per page reports 5.
                PageInfoDto pageInfo = new PageInfoDto()
                {
                    CurrentPage = filters.Page,
                    PageSize = liste.Count,
                    TotalCount = Totalrow,
                    TotalPage = TotalPage
                };

                return new SuccessDataResult<List<DepoModel>>(liste, pageInfo);
            }
            catch (Exception err)
            {
                // This also catches the ArgumentException from KolonAdiKontrol, so a bad column
                // name comes back as an error result.
                return new ErrorDataResult<List<DepoModel>>(err);
            }
        }

        /// <summary>
        /// Reads one warehouse by code, under the same token and read-permission rules as the list.
        /// When depoKodu is missing from the query string, it defaults to 0.
        /// </summary>
        [HttpGet]
        [Route("api/stok/{token}/depo/oku")]
        [ResponseType(typeof(DepoModel))]
        public IDataResult<DepoModel> StokDepo(string token, short depoKodu = 0)
        {
            try
            {
                string ErrorMessage = "";
                SecurityModel securityModel;
                Helper.TokenKontrol(token, out ErrorMessage, out securityModel);
                if (securityModel == null)
                {
                    return new ErrorDataResult<DepoModel>(true, ErrorMessage);
                }

                YetkiModel yetkiModel = null;
                if (securityModel.Admin == false)
                {
                    yetkiModel = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Depo Tanımlama");
                    if (yetkiModel != null)
                    {
                        if (yetkiModel.ReadIslem == false)
                        {
                            return new ErrorDataResult<DepoModel>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.DepoGoruntulemeYetkisiYok);
                        }
                    }
                }

                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable hashtable = new Hashtable();
                hashtable["@DepoKodu"] = (short)depoKodu;

                var genelFilter = GetDepoGenelFilter(securityModel.SirketKodu, securityModel.SubeKodu);
                // The company and branch filter follows the code match, so a warehouse outside the
                // caller's limits gives no row, just like a code that does not exist.
                string sql = $@"SELECT [DepoKodu]
                                       ,[DepoAdi]
                                       ,[DepoKilit]
                                       ,[EksiBakiye]
                                       ,[KayitTarihi]
                                       ,[KayitYapan]
                                       ,[DuzeltmeTarihi]
                                       ,[DuzeltmeYapan]
                                       ,[Aktarildi]
                                       ,[SirketKodu]
                                       ,[SubeKodu]
                                  FROM [dbo].[StokDepo] WITH(NOLOCK)
                                  WHERE DepoKodu = @DepoKodu {genelFilter}";

                DataTable dataTable = database.GetDataTable(sql, hashtable);
                // FirstOrDefault yields null when the query returns no row, and that case is
                // reported below as a not-found error.
                DepoModel depoModel = (from DataRow s in dataTable.AsEnumerable()
                                       select new DepoModel()
                                       {
                                           DepoKodu = Convert.ToInt16(s["DepoKodu"]),
                                           DepoAdi = Convert.ToString(s["DepoAdi"]),
                                           DepoKilit = Convert.ToBoolean(s["DepoKilit"]),
                                           EksiBakiye = Convert.ToBoolean(s["EksiBakiye"]),
                                           KayitTarihi = !string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? (DateTime?)Convert.ToDateTime(s["KayitTarihi"]) : null,
                                           KayitYapan = Convert.ToString(s["KayitYapan"]),
                                           DuzeltmeTarihi = !string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? (DateTime?)Convert.ToDateTime(s["DuzeltmeTarihi"]) : null,
                                           DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                                           Aktarildi = Convert.ToBoolean(s["Aktarildi"]),
                                           SirketKodu = Convert.ToInt32(s["SirketKodu"]),
                                           SubeKodu = Convert.ToInt32(s["SubeKodu"])
                                       }).FirstOrDefault();

                if (depoModel == null)
                {
                    return new ErrorDataResult<DepoModel>(Resources.Resource.DepoKoduBulunamadi);
                }

                return new SuccessDataResult<DepoModel>(depoModel);
            }
            catch (Exception err)
            {
                return new ErrorDataResult<DepoModel>(err);
            }
        }

        /// <summary>
        /// Returns one page of stock group codes. It follows the warehouse list step for step, but
        /// checks permissions on the "Stok kodları" screen and sorts by GrupKodu by default.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/grupkodu/liste")]
        [ResponseType(typeof(StokGrupKodModel))]
        public IDataResult<List<StokGrupKodModel>> StokGrupKoduListesi(string token, [FromBody] FilterModel filters)
        {
            try
            {
                string ErrorMessage = "";
                SecurityModel securityModel;
                Helper.TokenKontrol(token, out ErrorMessage, out securityModel);
                if (securityModel == null)
                {
                    return new ErrorDataResult<List<StokGrupKodModel>>(true, ErrorMessage);
                }

                YetkiModel yetkiModel = null;
                if (securityModel.Admin == false)
                {
                    yetkiModel = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Stok kodları");
                    if (yetkiModel != null)
                    {
                        if (yetkiModel.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<StokGrupKodModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduGoruntulemeYetkisiYok);
                        }
                    }
                }

                if (filters == null)
                {
                    filters = new FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "GrupKodu",
                        Search = new List<SearchModel>()
                    };
                }

                int Skip = (filters.Page - 1) * filters.PageSize;

                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "GrupKodu";
                }
                // The same name check as the warehouse list applies, because the sort column is
                // placed into ORDER BY as text.
                KolonAdiKontrol(filters.OrderColumn);

                string filter = "";
                string Sorting = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable hashtable = new Hashtable();
                hashtable["@Skip"] = Skip;
                hashtable["@Take"] = filters.PageSize;

                foreach (var item in filters.Search)
                {
                    // The search column goes into the SQL text and the parameter name, so it is
                    // checked before either is built.
                    KolonAdiKontrol(item.Column);
                    string parametre = item.Column + "_" + hashtable.Count;
                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "=", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "!=", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "<", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, ">", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "<=", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, ">=", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            // Between reads both ends from one condition: Value for the lower end
                            // and Value2 for the upper end.
                            filter += string.Format(" AND ({0} {1} @{2} AND @{3}_2)", item.Column, "between", parametre, parametre);
                            hashtable["@" + parametre] = item.Value;
                            hashtable["@" + parametre + "_2"] = item.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "like", parametre);
                            hashtable["@" + parametre] = "%" + item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            filter += InFiltresi(item, "IN", hashtable);
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += InFiltresi(item, "NOT IN", hashtable);
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "like", parametre);
                            hashtable["@" + parametre] = item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "like", parametre);
                            hashtable["@" + parametre] = "%" + item.Value;
                            break;
                        default:
                            filter += string.Format(" AND {0} {1} @{2}", item.Column, "=", parametre);
                            hashtable["@" + parametre] = item.Value;
                            break;
                    }
                }

                // The filter builder receives the name of the table that StokGrupKoduKaydet fills
                // with excluded branches, along with the caller's company and branch. Its text
                // goes into the inner WHERE after 1 = 1.
                var sqlFilter = GetStokGrupGenelFilter("SubeStokGrupKoduHaricTutulacak", securityModel.SirketKodu, securityModel.SubeKodu);
                string sql = $@"select totalCount = COUNT(*) OVER(), * from (SELECT 
                                       [GrupKodu]
                                      ,[GrupAciklama]
                                      ,[Aktif]
                                  FROM [dbo].[StokGrupKodu] WITH(NOLOCK)
                                  WHERE 1 = 1 {sqlFilter}
                                  ) AS RP1 WHERE 1 = 1 {filter}
                                  order by {Sorting}
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                DataTable dataTable = database.GetDataTable(sql, hashtable);
                // Only three columns are mapped, matching the three selected in the inner query.
                // totalCount is read separately below.
                List<StokGrupKodModel> liste = (from DataRow s in dataTable.AsEnumerable()
                                                select new StokGrupKodModel()
                                                {
                                                    GrupKodu = Convert.ToString(s["GrupKodu"]),
                                                    GrupAciklama = Convert.ToString(s["GrupAciklama"]),
                                                    Aktif = Convert.ToBoolean(s["Aktif"]),
                                                }).ToList();

                // As in the warehouse list, the window count on the first row is the total across
                // all pages, and it is 0 when the page is empty.
                int Totalrow = dataTable.Rows.Count > 0 ? Convert.ToInt32(dataTable.Rows[0]["totalCount"]) : 0;
                int TotalPage = (int)Math.Ceiling((double)Totalrow / (double)filters.PageSize);

                PageInfoDto pageInfo = new PageInfoDto()
                {
                    CurrentPage = filters.Page,
                    PageSize = liste.Count,
                    TotalCount = Totalrow,
                    TotalPage = TotalPage
                };

                return new SuccessDataResult<List<StokGrupKodModel>>(liste, pageInfo);
            }
            catch (Exception err)
            {
                return new ErrorDataResult<List<StokGrupKodModel>>(err);
            }
        }

        /// <summary>
        /// Inserts one stock group code and then, if any are given, one exclusion row for each
        /// listed company and branch pair.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/grupkodu/kaydet")]
        [ResponseType(typeof(Result))]
        public IResult StokGrupKoduKaydet(string token, [FromBody] GrupKoduModel grup)
        {
            try
            {
                // Model validation runs before the token check, so a malformed body is rejected
                // without the token being looked at.
                if (!ModelState.IsValid)
                {
                    string ErrorMessage = Resources.Resource.ModelHata;
                    // Maps each field key to its error messages. The first field with at least one
                    // message supplies the headline, and the generic model error text is kept when
                    // none does. The full map is returned as well.
                    var errorList = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    var errors = errorList.Values.FirstOrDefault(q => q.Length > 0);
                    if (errors != null)
                    {
                        ErrorMessage = errors[0];
                    }
                    return new ErrorResult(errorList, ErrorMessage);
                }

                string ErrorMsg = "";
                SecurityModel securityModel;
                Helper.TokenKontrol(token, out ErrorMsg, out securityModel);
                if (securityModel == null)
                {
                    return new ErrorResult(true, ErrorMsg);
                }

                YetkiModel yetkiModel = null;
                if (securityModel.Admin == false)
                {
                    yetkiModel = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Stok kodları");
                    if (yetkiModel != null)
                    {
                        // Saving needs the insert right on the "Stok kodları" screen, not the read
                        // right used by the list.
                        if (yetkiModel.InsertIslem == false)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduKaydetmeYetkisiYok);
                        }
                    }
                }

                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable hashtable = new Hashtable();
                hashtable["@GrupKodu"] = grup.GrupKodu;
                hashtable["@GrupAciklama"] = grup.GrupAciklama;
                hashtable["@Aktif"] = grup.Aktif;
                // The record time is the server's local clock, and the recorder comes from the
                // token. Company and branch, in contrast, come from the request body.
                hashtable["@KayitTarihi"] = DateTime.Now;
                hashtable["@KayitYapan"] = securityModel.KullaniciAdi;
                hashtable["@SirketKodu"] = grup.SirketKodu;
                hashtable["@SubeKodu"] = grup.SubeKodu;
                // Only a positive result from Insert counts as success. Any other value gives the
                // generic "could not save" error.
                int result = database.Insert(securityModel, "StokGrupKodu", hashtable);
                if (result > 0)
                {
                    // Exclusion rows are written only after the group code itself has been
                    // inserted. A null list skips this step.
                    if (grup.HaricTutulacakSubes != null)
                    {
                        List<InsertList> lists = new List<InsertList>();
                        foreach (var item in grup.HaricTutulacakSubes)
                        {
                            // A new Hashtable is made for each row because every InsertList keeps
                            // a reference to its own Data. Reusing one table would leave every
                            // entry pointing at the last row's values.
                            hashtable = new Hashtable();
                            hashtable["@GrupKodu"] = grup.GrupKodu;
                            hashtable["@SirketKodu"] = item.SirketKodu;
                            hashtable["@SubeKodu"] = item.SubeKodu;
                            lists.Add(new InsertList()
                            {
                                TableName = "SubeStokGrupKoduHaricTutulacak",
                                Data = hashtable
                            });
                        }
                        // An empty exclusion list skips the transaction call entirely.
                        if (lists.Count > 0)
                        {
                            // The success result returned next does not depend on what this call
                            // returns.
                            database.InsertTransaction(securityModel, lists, true);
                        }
                    }
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
                }
            }
            catch (Exception err)
            {
                return new ErrorResult(err);
            }
        }

        /// <summary>
        /// Checks a name before it is placed directly into SQL text. It must start with an ASCII
        /// letter or underscore, followed only by ASCII letters, digits or underscores. "DepoAdi"
        /// passes, while null, "Depo Adi", "dbo.StokDepo" and names with Turkish letters such as
        /// "ı" are rejected. A rejected name throws an ArgumentException carrying the name.
        /// </summary>
        private static void KolonAdiKontrol(string kolon)
        {
            if (kolon == null || !Regex.IsMatch(kolon, @"^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                throw new ArgumentException("Geçersiz kolon adı: " + kolon);
            }
        }

        /// <summary>
        /// Turns a comma-separated Value into an IN or NOT IN list with one parameter per item. It
        /// returns the condition text and adds the values to the caller's Hashtable.
        /// </summary>
        private static string InFiltresi(SearchModel item, string islem, Hashtable hashtable)
        {
            // The pieces are not trimmed and stay strings, so "1, 2" sends "1" and " 2". An empty
            // Value still yields one empty-string item.
            string[] degerler = item.Value.Split(',');
            List<string> parametreler = new List<string>();
            for (int i = 0; i < degerler.Length; i++)
            {
                // Names are numbered from 0 within this condition, not from the table's entry
                // count. For example, Value "1,2,3" on DepoKodu gives " AND DepoKodu IN
                // (@DepoKodu_In0,@DepoKodu_In1,@DepoKodu_In2)".
                string parametre = "@" + item.Column + "_In" + i;
                hashtable[parametre] = degerler[i];
                parametreler.Add(parametre);
            }
            return string.Format(" AND {0} {1} ({2})", item.Column, islem, string.Join(",", parametreler));
        }
    }
}
