/*
 * Web API actions manage stock report group codes: create, update and delete for the "RaporKod3"
 * table, and paged listing and create for the "RaporKod4" table. Every action follows the same
 * sequence. It validates the bound model where there is a body, resolves the route token into a
 * SecurityModel, checks the user's per-screen permissions unless they are an admin, then talks to
 * MsSQLDatabase through Hashtables keyed by "@"-prefixed column names. Create and update also
 * maintain per-branch exclusion rows in the matching SubeStokKod?HaricTutulacak table, keyed by
 * the same GrupKodu. Any exception becomes an error result instead of an HTTP fault.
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
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
        #region "Stok RaporKod3"
        /// <summary>
        /// Creates a StokRaporKod3 group code and then, as a separate step, inserts any branches
        /// the code should be hidden from.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/raporkod3/kaydet")]
        [ResponseType(typeof(Results.Result))]
        public IResult StokKod3Kaydet(string token, [FromBody] GrupKoduModel grup)
        {
            try
            {
                #region Model Validation
                // Each ModelState key is mapped to its error messages. The headline message is the
                // first message of the first key that has any errors, and it falls back to the
                // generic ModelHata text when all the arrays are empty.
                if (!ModelState.IsValid)
                {
                    string mesaj = Resources.Resource.ModelHata;

                    var errorModels = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    var errors = errorModels.Values.FirstOrDefault(q => q.Length > 0);

                    if (errors != null)
                        mesaj = errors[0];

                    return new Results.ErrorResult(errorModels, mesaj);
                }
                #endregion

                #region Token
                string tokenMesaj = "";
                SecurityModel security = null;

                // TokenKontrol reports failure by leaving security null, so only that null check
                // decides whether the caller is authenticated. tokenMesaj carries the reason back
                // to the client.
                Helper.TokenKontrol(token, out tokenMesaj, out security);
                if (security == null)
                    return new Results.ErrorResult(true, tokenMesaj);
                #endregion

                #region Check Authorization

                YetkiModel yetki = null;

                // Admins skip the permission lookup entirely. For other users, a call is refused
                // only when a permission record exists for "Stok kod-3" and its InsertIslem is
                // false; a null record lets the call through.
                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kod-3");

                    if (yetki != null && yetki.InsertIslem == false)
                        return new Results.ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduKaydetmeYetkisiYok);
                }

                #endregion


                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable hashtable = new Hashtable();

                // The keys must match the column names used by MsSQLDatabase, with the "@" prefix.
                // GrupKodu is the key that ties the exclusion rows below to this group.
                hashtable["@GrupKodu"] = grup.GrupKodu;
                hashtable["@GrupAciklama"] = grup.GrupAciklama;
                hashtable["@Aktif"] = grup.Aktif;
                // The audit fields come from the server clock and the token's user name, not from
                // the request body. SirketKodu and SubeKodu, however, are taken from the body as
                // sent.
                hashtable["@KayitTarihi"] = DateTime.Now;
                hashtable["@KayitYapan"] = security.KullaniciAdi;
                hashtable["@SirketKodu"] = grup.SirketKodu;
                hashtable["@SubeKodu"] = grup.SubeKodu;

                // A positive return value is treated as a successful insert. Any other value falls
                // through to the generic "could not save" error below.
                int result = db.Insert(security, "StokRaporKod3", hashtable);

                if (result > 0)
                {
                    // The exclusion rows are written only after the group row succeeded, and in a
                    // separate InsertTransaction call. A null list skips this step and an empty
                    // list produces no inserts.
                    if (grup.HaricTutulacakSubes != null)
                    {
                        List<InsertList> insertList = new List<InsertList>();

                        foreach (var item in grup.HaricTutulacakSubes)
                        {
                            // A fresh Hashtable per row is required because each InsertList keeps
                            // a reference to its Data. Reusing one table would make every queued
                            // row carry the last branch's values.
                            hashtable = new Hashtable();
                            hashtable["@GrupKodu"] = grup.GrupKodu;
                            hashtable["@SirketKodu"] = item.SirketKodu;
                            hashtable["@SubeKodu"] = item.SubeKodu;

                            insertList.Add(new InsertList() { TableName = "SubeStokKod3HaricTutulacak", Data = hashtable });
                        }

                        if (insertList.Count > 0)
                        {
                            db.InsertTransaction(security, insertList, true);
                        }
                    }

                    return new Results.SuccessResult(Resources.Resource.KayitBasarili);
                }

                return new Results.ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new Results.ErrorResult(ex);
            }
        }

        /// <summary>
        /// Updates the description, active flag and owner fields of an existing StokRaporKod3 code.
        /// It can also replace its branch exclusion list.
        /// </summary>
        [HttpPut]
        [Route("api/stok/{token}/raporkod3/duzelt")]
        [ResponseType(typeof(Results.Result))]
        public IResult StokKod3Guncelle(string token, [FromBody] GrupKoduModel grup)
        {
            try
            {
                #region Model Validation
                if (!ModelState.IsValid)
                {
                    string mesaj = Resources.Resource.ModelHata;

                    var errorModels = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    var errors = errorModels.Values.FirstOrDefault(q => q.Length > 0);

                    if (errors != null)
                        mesaj = errors[0];

                    return new Results.ErrorResult(errorModels, mesaj);
                }
                #endregion

                #region Token
                string tokenMesaj = "";
                SecurityModel security = null;

                Helper.TokenKontrol(token, out tokenMesaj, out security);
                if (security == null)
                    return new Results.ErrorResult(true, tokenMesaj);
                #endregion

                #region Check Authorization

                YetkiModel yetki = null;

                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kod-3");

                    if (yetki != null && yetki.UpdateIslem == false)
                        return new Results.ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduDuzeltmeYetkisiYok);
                }

                #endregion


                MsSQLDatabase db = new MsSQLDatabase();

                // GrupKodu is deliberately left out of the SET values and used only in whereLine,
                // so the code itself cannot be renamed through this action.
                Hashtable hashtable = new Hashtable();
                hashtable["@GrupAciklama"] = grup.GrupAciklama;
                hashtable["@Aktif"] = grup.Aktif;
                hashtable["@DuzeltmeTarihi"] = DateTime.Now;
                hashtable["@DuzeltmeYapan"] = security.KullaniciAdi;
                hashtable["@SirketKodu"] = grup.SirketKodu;
                hashtable["@SubeKodu"] = grup.SubeKodu;

                Hashtable whereLine = new Hashtable();
                whereLine["@GrupKodu"] = grup.GrupKodu;

                // Zero affected rows, such as an unknown GrupKodu, returns the "could not update"
                // error. In that case the exclusion table is left untouched.
                int result = db.Update("StokRaporKod3", hashtable, whereLine);

                if (result > 0)
                {
                    // The exclusion list works as a full replacement: all existing exclusion rows
                    // for this code are deleted, then the submitted ones are inserted. A null list
                    // keeps the current exclusions. An empty list removes them all and inserts
                    // nothing, because insertList.Count stays 0.
                    if (grup.HaricTutulacakSubes != null)
                    {
                        whereLine = new Hashtable();
                        whereLine["@GrupKodu"] = grup.GrupKodu;

                        int delResult = db.Delete("SubeStokKod3HaricTutulacak", whereLine);

                        List<InsertList> insertList = new List<InsertList>();

                        foreach (var item in grup.HaricTutulacakSubes)
                        {
                            hashtable = new Hashtable();
                            hashtable["@GrupKodu"] = grup.GrupKodu;
                            hashtable["@SirketKodu"] = item.SirketKodu;
                            hashtable["@SubeKodu"] = item.SubeKodu;

                            insertList.Add(new InsertList() { TableName = "SubeStokKod3HaricTutulacak", Data = hashtable });
                        }

                        if (insertList.Count > 0)
                        {
                            db.InsertTransaction(security, insertList, true);
                        }
                    }

                    // Success reuses the same KayitBasarili message as the create action.
                    return new Results.SuccessResult(Resources.Resource.KayitBasarili);
                }

                return new Results.ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new Results.ErrorResult(ex);
            }
        }

        /// <summary>
        /// Deletes a StokRaporKod3 code. grupKodu is a simple-typed parameter without FromBody, so
        /// Web API binds it from the query string.
        /// </summary>
        [HttpDelete]
        [Route("api/stok/{token}/raporkod3/sil")]
        [ResponseType(typeof(Results.Result))]
        public IResult StokKod3Sil(string token, string grupKodu)
        {
            try
            {
                #region Token
                string tokenMesaj = "";
                SecurityModel security = null;

                Helper.TokenKontrol(token, out tokenMesaj, out security);
                if (security == null)
                    return new Results.ErrorResult(true, tokenMesaj);
                #endregion

                #region Check Authorization

                YetkiModel yetki = null;

                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kod-3");

                    if (yetki != null && yetki.DeleteIslem == false)
                        return new Results.ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduSilmeYetkisiYok);
                }

                #endregion


                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable whereLine = new Hashtable();
                whereLine["@GrupKodu"] = grupKodu;

                Dictionary<string, string[]> errors = new Dictionary<string, string[]>();

                // The existence check runs before the delete so that a missing code returns a
                // field-keyed error, "StokRaporKod3.GrupKodu". A delete that affects nothing for
                // another reason is reported separately below.
                DataTable dt = db.GetDataTable("select * from StokRaporKod3 with(nolock) where GrupKodu = @GrupKodu", whereLine);
                if (dt.Rows.Count == 0)
                {
                    errors.Add("StokRaporKod3.GrupKodu", new string[] { Resources.Resource.GrupKoduBulunamadi });

                    return new Results.ErrorResult(errors, Resources.Resource.Hata);
                }


                // The same whereLine table is reused, so the delete matches exactly the rows the
                // SELECT found. Only StokRaporKod3 is touched here.
                int result = db.Delete("StokRaporKod3", whereLine);

                if (result > 0)
                {
                    return new Results.SuccessResult(Resources.Resource.SilmeBasarili);
                }

                return new Results.ErrorResult(Resources.Resource.SilmeYapilamadi + ": " + Resources.Resource.SilmeBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new Results.ErrorResult(ex);
            }
        }
        #endregion

        #region "Stok RaporKod4"
        /// <summary>
        /// Returns one page of StokRaporKod4 codes. Optional column filters, sorting and a total
        /// count for the pager are supported.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/raporkod4/liste")]
        [ResponseType(typeof(StokGrupKodModel))]
        public IDataResult<List<StokGrupKodModel>> StokKod4Listesi(string token, [FromBody] FilterModel filters)
        {
            try
            {
                #region Token
                string tokenMesaj = "";
                SecurityModel security = null;

                Helper.TokenKontrol(token, out tokenMesaj, out security);
                if (security == null)
                    return new Results.ErrorDataResult<List<StokGrupKodModel>>(true, tokenMesaj);
                #endregion

                #region Check Authorization

                YetkiModel yetki = null;

                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kod-4");

                    if (yetki != null && yetki.ReadIslem == false)
                        return new Results.ErrorDataResult<List<StokGrupKodModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokRaporKod4GoruntulemeYetkisiYok);
                }

                #endregion

                // A missing body gets default paging: page 1, 20 rows, ascending by GrupKodu, with
                // no search terms.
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

                // Skip is the number of rows before the requested page. For example, Page 3 with
                // PageSize 20 gives (3 - 1) * 20 = 40, so rows 41 to 60 are fetched.
                int Skip = (filters.Page - 1) * filters.PageSize;
                // OrderColumn is inserted into the SQL text rather than passed as a parameter.
                // Only letters, digits and underscores are accepted, and anything else falls back
                // to GrupKodu.
                if (string.IsNullOrEmpty(filters.OrderColumn) || !Regex.IsMatch(filters.OrderColumn, @"^[A-Za-z0-9_]+$"))
                {
                    filters.OrderColumn = "GrupKodu";
                }

                string whereLine = "";
                // The sort direction is the enum member's name, for example "ASC", written
                // straight after the column name.
                string order = $"{filters.OrderColumn} {filters.Order.ToString()}";


                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = Skip;
                parameters["@Take"] = filters.PageSize;

                // Each search term adds an " AND ..." clause plus its parameters. Terms whose
                // column name is null or fails the same identifier pattern are skipped silently
                // rather than rejected.
                foreach (var column in filters.Search)
                {
                    if (column.Column == null || !Regex.IsMatch(column.Column, @"^[A-Za-z0-9_]+$"))
                        continue;

                    // Each comparison operator gets a suffix (Lt, Gt, Lte, Gte) on its parameter
                    // name, so a range such as Aktif > x and Aktif < y binds two separate values.
                    // Two terms using the same operator on the same column share one key, and both
                    // clauses then see the later value.
                    switch (column.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            whereLine += string.Format(" AND {0} {1} @{2}", column.Column, "=", column.Column);
                            parameters["@" + column.Column] = column.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            whereLine += string.Format(" AND {0} {1} @{2}", column.Column, "!=", column.Column);
                            parameters["@" + column.Column] = column.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            whereLine += string.Format(" AND {0} {1} @{2}Lt", column.Column, "<", column.Column);
                            parameters["@" + column.Column + "Lt"] = column.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            whereLine += string.Format(" AND {0} {1} @{2}Gt", column.Column, ">", column.Column);
                            parameters["@" + column.Column + "Gt"] = column.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            whereLine += string.Format(" AND {0} {1} @{2}Lte", column.Column, "<=", column.Column);
                            parameters["@" + column.Column + "Lte"] = column.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            whereLine += string.Format(" AND {0} {1} @{2}Gte", column.Column, ">=", column.Column);
                            parameters["@" + column.Column + "Gte"] = column.Value;
                            break;
                        // Between uses @Col for the lower bound and @Col2 for the upper bound,
                        // taken from Value and Value2. The whole test is wrapped in parentheses.
                        case SearchModel.FilterOperator.Between:
                            whereLine += string.Format(" AND ({0} {1} @{2} AND @{3}2)", column.Column, "between", column.Column, column.Column);
                            parameters["@" + column.Column] = column.Value;
                            parameters["@" + column.Column + "2"] = column.Value2;
                            break;
                        // Contains, StartWith and EndWith add the LIKE wildcards to the parameter
                        // value itself. The SQL text always reads "Col like @Col".
                        case SearchModel.FilterOperator.Contains:
                            whereLine += string.Format(" AND {0} {1} @{2}", column.Column, "like", column.Column);
                            parameters["@" + column.Column] = "%" + column.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                        case SearchModel.FilterOperator.NotIn:
                            // The comma-separated Value is split into one parameter per item. For
                            // example, Column "GrupKodu" with Value "A,B" binds @GrupKoduIn0 = "A"
                            // and @GrupKoduIn1 = "B", and adds "GrupKodu IN
                            // (@GrupKoduIn0,@GrupKoduIn1)".
                            string[] inValues = column.Value.Split(',');
                            List<string> inNames = new List<string>();
                            for (int i = 0; i < inValues.Length; i++)
                            {
                                parameters["@" + column.Column + "In" + i] = inValues[i];
                                inNames.Add("@" + column.Column + "In" + i);
                            }
                            whereLine += string.Format(" AND {0} {1} ({2})", column.Column, column.Operator == SearchModel.FilterOperator.In ? "IN" : "NOT IN", string.Join(",", inNames));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            whereLine += string.Format(" AND {0} {1} @{2}", column.Column, "like", column.Column);
                            parameters["@" + column.Column] = column.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            whereLine += string.Format(" AND {0} {1} @{2}", column.Column, "like", column.Column);
                            parameters["@" + column.Column] = "%" + column.Value;
                            break;
                        // Operators not listed above are treated as an equality test.
                        default:
                            whereLine += string.Format(" AND {0} {1} @{2}", column.Column, "=", column.Column);
                            parameters["@" + column.Column] = column.Value;
                            break;

                    }
                }

                // GetStokGrupGenelFilter's result is appended as raw SQL to the inner WHERE
                // clause. It is built from the exclusion table name and the caller's own company
                // and branch codes from the token.
                string filter = GetStokGrupGenelFilter("SubeStokKod4HaricTutulacak", security.SirketKodu, security.SubeKodu);

                // The user filters and the ORDER BY apply to the outer RP1 query, so they can
                // refer only to GrupKodu, GrupAciklama and Aktif. COUNT(*) OVER() is evaluated
                // before OFFSET/FETCH, so every returned row carries the total number of matching
                // rows, not the page size.
                string sql = @"select totalCount = COUNT(*) OVER(), * from (SELECT 
                                       [GrupKodu]
                                      ,[GrupAciklama]
                                      ,[Aktif]
                                  FROM [dbo].[StokRaporKod4] WITH(NOLOCK)
                                  WHERE 1 = 1 " + filter + @"
                                  ) AS RP1 WHERE 1 = 1 " + whereLine + @"
                                  order by " + order + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                DataTable dt = db.GetDataTable(sql, parameters);

                var list = dt.AsEnumerable().Select(s => new StokGrupKodModel
                {
                    GrupKodu = Convert.ToString(s["GrupKodu"]),
                    GrupAciklama = Convert.ToString(s["GrupAciklama"]),
                    Aktif = Convert.ToBoolean(s["Aktif"]),
                }).ToList();


                // The total is read from the first row. An empty page, including a page past the
                // end, reports 0 even when earlier pages have rows.
                int totalCount = (dt.Rows.Count > 0) ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // The page count rounds up. For example, 45 rows at PageSize 20 gives
                // ceiling(2.25) = 3 pages.
                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);

                // PageSize reports the number of rows actually returned, not the requested size.
                // On that 3-page example, the last page reports 5.
                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = list.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new Results.SuccessDataResult<List<StokGrupKodModel>>(list, pageInfo);
            }
            catch (Exception ex)
            {
                return new Results.ErrorDataResult<List<StokGrupKodModel>>(ex);
            }
        }

        /// <summary>
        /// Creates a StokRaporKod4 code the same way as the RaporKod3 create action, checking
        /// permissions against "Stok kod-4". It reuses the same shared permission and success
        /// messages.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/raporkod4/kaydet")]
        [ResponseType(typeof(Results.Result))]
        public IResult StokKod4Kaydet(string token, [FromBody] GrupKoduModel grup)
        {
            try
            {
                #region Model Validation
                if (!ModelState.IsValid)
                {
                    string mesaj = Resources.Resource.ModelHata;

                    var errorModels = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    var errors = errorModels.Values.FirstOrDefault(q => q.Length > 0);

                    if (errors != null)
                        mesaj = errors[0];

                    return new Results.ErrorResult(errorModels, mesaj);
                }
                #endregion

                #region Token
                string tokenMesaj = "";
                SecurityModel security = null;

                Helper.TokenKontrol(token, out tokenMesaj, out security);
                if (security == null)
                    return new Results.ErrorResult(true, tokenMesaj);
                #endregion

                #region Check Authorization

                YetkiModel yetki = null;

                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kod-4");

                    // Refused only when a "Stok kod-4" permission record exists with InsertIslem
                    // false. A missing record or an admin token proceeds.
                    if (yetki != null && yetki.InsertIslem == false)
                        return new Results.ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduKaydetmeYetkisiYok);
                }

                #endregion


                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable hashtable = new Hashtable();

                hashtable["@GrupKodu"] = grup.GrupKodu;
                hashtable["@GrupAciklama"] = grup.GrupAciklama;
                hashtable["@Aktif"] = grup.Aktif;
                hashtable["@KayitTarihi"] = DateTime.Now;
                hashtable["@KayitYapan"] = security.KullaniciAdi;
                hashtable["@SirketKodu"] = grup.SirketKodu;
                hashtable["@SubeKodu"] = grup.SubeKodu;
                // The group row must be inserted first. The exclusion rows below are written only
                // when this returns a positive value.
                int result = db.Insert(security, "StokRaporKod4", hashtable);

                if (result > 0)
                {
                    // Exclusions go to SubeStokKod4HaricTutulacak, the same table the list action
                    // passes to GetStokGrupGenelFilter. A null list skips this step entirely.
                    if (grup.HaricTutulacakSubes != null)
                    {
                        List<InsertList> insertList = new List<InsertList>();

                        foreach (var item in grup.HaricTutulacakSubes)
                        {
                            hashtable = new Hashtable();
                            hashtable["@GrupKodu"] = grup.GrupKodu;
                            hashtable["@SirketKodu"] = item.SirketKodu;
                            hashtable["@SubeKodu"] = item.SubeKodu;

                            insertList.Add(new InsertList() { TableName = "SubeStokKod4HaricTutulacak", Data = hashtable });
                        }

                        if (insertList.Count > 0)
                        {
                            db.InsertTransaction(security, insertList, true);
                        }
                    }

                    return new Results.SuccessResult(Resources.Resource.KayitBasarili);
                }

                return new Results.ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new Results.ErrorResult(ex);
            }
        }
        #endregion
    }
}
