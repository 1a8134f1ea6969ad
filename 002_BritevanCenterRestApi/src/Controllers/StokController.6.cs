/*
 * Serves token-authenticated REST endpoints that maintain two code tables, StokGrupKodu and
 * StokRaporKod1, and the per-branch exclusion rows kept beside each. Every action follows the same
 * path: optional model validation, then Helper.TokenKontrol to get a SecurityModel from the route
 * token, then a per-screen permission check for non-admins, then MsSQLDatabase calls built from
 * Hashtable parameter maps. The listing action turns a client FilterModel into a paged, filtered
 * and sorted query, and InParametreleri expands comma lists into numbered placeholders. Writes
 * touch the exclusion rows only after the main row write reports at least one affected row. Any
 * exception is caught and returned as an error result rather than rethrown.
 */
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using static Britevan.Center.RestApi.Models.Genel.SearchModel;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
        #region STOK GRUP KOD-1

        /// <summary>
        /// Updates an existing StokGrupKodu row found by GrupKodu. When the body carries a branch
        /// list, it also rewrites that code's SubeStokGrupKoduHaricTutulacak rows to match the
        /// list.
        /// </summary>
        [HttpPut]
        [Route("api/stok/{token}/grupkodu/duzelt")]
        [ResponseType(typeof(Result))]
        public IResult StokGrupKoduGuncelle(string token, [FromBody] GrupKoduModel grup)
        {
            try
            {
                // Validation runs before the token check, so a malformed body is reported even
                // when the token would also be rejected.
                if (!ModelState.IsValid)
                {
                    string message = Resource.ModelHata;

                    // Flattens ModelState into a map from field key to error messages. Keys with
                    // no errors map to empty arrays, which is why the next step looks for the
                    // first non-empty array.
                    Dictionary<string, string[]> errors = ModelState
                        .ToDictionary(
                            kvp => kvp.Key,
                            kvp => kvp.Value.Errors
                                .Select(e => e.ErrorMessage)
                                .ToArray()
                        );

                    // Picks the first field that has at least one message so the headline message
                    // is concrete. For example, with entries {GrupKodu: [], GrupAciklama: ["x"]}
                    // the message becomes "x". If every array is empty, Resource.ModelHata stays
                    // as the message.
                    string[] firstErrors = errors.Values
                        .FirstOrDefault(q => q.Length > 0);
                    if (firstErrors != null)
                    {
                        message = firstErrors[0];
                    }

                    return new ErrorResult(errors, message);
                }

                string message2 = "";
                // TokenKontrol reports failure by leaving security null and writing the reason to
                // message2. Every later step reads security, so this check must come first.
                Helper.TokenKontrol(token, out message2, out SecurityModel security);
                if (security == null)
                {
                    return new ErrorResult(true, message2);
                }

                // Admins skip the permission lookup entirely. For others, the screen name "Stok
                // kodları" selects the permission record. A null record does not block the call;
                // only a returned record with UpdateIslem false does.
                YetkiModel yetki = null;
                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kodları");
                    if (yetki != null && !yetki.UpdateIslem)
                    {
                        return new ErrorResult(Resource.YetkisizIslem + ":\n" + Resource.StokGrupKoduDuzeltmeYetkisiYok);
                    }
                }

                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable queryParams = new Hashtable();
                // These are the columns to set. GrupKodu is left out here and used only in the
                // match map below, so this endpoint cannot change a code's key. The audit fields
                // record the current server time and the token's user name.
                queryParams["@GrupAciklama"] = grup.GrupAciklama;
                queryParams["@Aktif"] = grup.Aktif;
                queryParams["@DuzeltmeTarihi"] = DateTime.Now;
                queryParams["@DuzeltmeYapan"] = security.KullaniciAdi;
                queryParams["@SirketKodu"] = grup.SirketKodu;
                queryParams["@SubeKodu"] = grup.SubeKodu;

                Hashtable queryParams2 = new Hashtable();
                queryParams2["@GrupKodu"] = grup.GrupKodu;

                // Update returns the affected row count. Zero means no row had this GrupKodu,
                // which falls through to the error at the end.
                int donen = sql.Update("StokGrupKodu", queryParams, queryParams2);
                if (donen > 0)
                {
                    // A null branch list leaves existing exclusion rows untouched. An empty list
                    // still runs the delete and so clears them, with nothing inserted afterwards.
                    if (grup.HaricTutulacakSubes != null)
                    {
                        queryParams2 = new Hashtable();
                        queryParams2["@GrupKodu"] = grup.GrupKodu;
                        // All exclusion rows for the code are removed first, so the inserts below
                        // produce exactly the submitted set rather than adding to the old one.
                        // This delete is a separate call from the batched insert that follows.
                        sql.Delete("SubeStokGrupKoduHaricTutulacak", queryParams2);

                        // One InsertList entry is built per submitted branch, each on a new
                        // Hashtable holding the group code plus that branch's company and branch
                        // codes.
                        var insertLists = new List<InsertList>();
                        foreach (var item in grup.HaricTutulacakSubes)
                        {
                            queryParams = new Hashtable();
                            queryParams["@GrupKodu"] = grup.GrupKodu;
                            queryParams["@SirketKodu"] = item.SirketKodu;
                            queryParams["@SubeKodu"] = item.SubeKodu;
                            insertLists.Add(new InsertList()
                            {
                                TableName = "SubeStokGrupKoduHaricTutulacak",
                                Data = queryParams
                            });
                        }

                        if (insertLists.Count > 0)
                        {
                            // All exclusion rows go out in one InsertTransaction call. The call is
                            // skipped when the list is empty, because the delete above has already
                            // left no rows.
                            sql.InsertTransaction(security, insertLists, true);
                        }
                    }
                    return new SuccessResult(Resource.KayitBasarili);
                }

                // Reached only when the update touched no rows.
                return new ErrorResult(Resource.DuzeltmeYapilamadi + ": " + Resource.DuzeltmeBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                // Any exception from validation, token lookup or a database call is returned as an
                // ErrorResult built from the exception.
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Deletes one StokGrupKodu row by the grupKodu value after confirming it exists. There is
        /// no model validation because the only inputs are the token and that code.
        /// </summary>
        [HttpDelete]
        [Route("api/stok/{token}/grupkodu/sil")]
        [ResponseType(typeof(Result))]
        public IResult StokGrupKoduSil(string token, string grupKodu)
        {
            try
            {
                string message2 = "";
                Helper.TokenKontrol(token, out message2, out SecurityModel security);
                if (security == null)
                {
                    return new ErrorResult(true, message2);
                }

                YetkiModel yetki = null;
                if (!security.Admin)
                {
                    // Uses the same permission scheme as the update, but is gated on DeleteIslem.
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kodları");
                    if (yetki != null && !yetki.DeleteIslem)
                    {
                        return new ErrorResult(Resource.YetkisizIslem + ":\n" + Resource.StokGrupKoduSilmeYetkisiYok);
                    }
                }

                MsSQLDatabase sql = new MsSQLDatabase();

                Hashtable queryParams = new Hashtable();
                queryParams["@GrupKodu"] = grupKodu;

                var errors = new Dictionary<string, string[]>();

                // The existence check lets a missing code be returned as a field-keyed error under
                // "StokGrupKodu.GrupKodu" instead of the generic delete failure below.
                var dt = sql.GetDataTable(@"select * from StokGrupKodu with(nolock) where GrupKodu = @GrupKodu", queryParams);
                if (dt.Rows.Count == 0)
                {
                    errors.Add("StokGrupKodu.GrupKodu", new string[] { Resource.GrupKoduBulunamadi });
                    return new ErrorResult(errors, Resource.Hata);
                }

                // A row present at the check but gone by now yields zero here, which returns the
                // generic delete error.
                int donen = sql.Delete("StokGrupKodu", queryParams);
                if (donen > 0)
                {
                    return new SuccessResult(Resource.SilmeBasarili);
                }

                return new ErrorResult(Resource.SilmeYapilamadi + ": " + Resource.SilmeBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        #endregion

        #region STOK KOD-1 (RAPOR KOD-1)

        /// <summary>
        /// Returns one page of StokRaporKod1 rows, filtered by the client's search list and sorted
        /// by an allowed column. It is also limited by a branch exclusion filter built from the
        /// caller's session company and branch.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/raporkod1/liste")]
        [ResponseType(typeof(StokGrupKodModel))]
        public IDataResult<List<StokGrupKodModel>> StokKod1Listesi(string token, [FromBody]FilterModel filters)
        {
            try
            {
                string message2 = "";
                Helper.TokenKontrol(token, out message2, out SecurityModel security);
                if (security == null)
                {
                    return new ErrorDataResult<List<StokGrupKodModel>>(true, message2);
                }

                YetkiModel yetki = null;
                if (!security.Admin)
                {
                    // Listing uses the "Stok kod-1" permission record and its ReadIslem flag.
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kod-1");
                    if (yetki != null && !yetki.ReadIslem)
                    {
                        return new ErrorDataResult<List<StokGrupKodModel>>(Resource.YetkisizIslem + ":\n" + Resource.StokRaporKod1GoruntulemeYetkisiYok);
                    }
                }

                // A missing body falls back to the first 20 rows, ordered by GrupKodu ascending,
                // with no search terms.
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

                // Page is 1-based. Page 3 with PageSize 20 gives skip 40, so rows 41 to 60 are
                // fetched.
                int skip = (filters.Page - 1) * filters.PageSize;
                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "GrupKodu";
                }

                // This whitelist is shared by sorting and searching. Column names are placed
                // directly into the SQL text, so only these three names reach it. An unknown sort
                // column falls back to GrupKodu without an error.
                string[] allowedColumns = { "GrupKodu", "GrupAciklama", "Aktif" };
                if (!allowedColumns.Contains(filters.OrderColumn, StringComparer.OrdinalIgnoreCase))
                {
                    filters.OrderColumn = "GrupKodu";
                }

                string whereCon = "";
                // For example, OrderColumn "GrupAciklama" with Order DESC gives "GrupAciklama
                // DESC". The column keeps the client's casing, since the whitelist match ignores
                // case.
                string order = $"{filters.OrderColumn} {filters.Order.ToString()}";

                MsSQLDatabase sql = new MsSQLDatabase();

                Hashtable queryParams = new Hashtable();
                queryParams["@Skip"] = skip;
                queryParams["@Take"] = filters.PageSize;

                // Each accepted search term appends an AND condition to whereCon and binds its
                // value in queryParams under a placeholder named after the column. Terms on other
                // columns are skipped without error. A body whose Search is null makes this loop
                // throw, which ends in the catch.
                foreach (var search in filters.Search)
                {
                    if (!allowedColumns.Contains(search.Column, StringComparer.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    switch (search.Operator)
                    {
                        case FilterOperator.Equals:
                            // Equals on column Aktif, for example, appends " AND Aktif = @Aktif"
                            // and binds Value to @Aktif.
                            whereCon += $" AND {search.Column} {"="} @{search.Column}";
                            queryParams["@" + search.Column] = search.Value;
                            break;
                        case FilterOperator.DoesNotEqual:
                            whereCon += $" AND {search.Column} {"!="} @{search.Column}";
                            queryParams["@" + search.Column] = search.Value;
                            break;
                        case FilterOperator.LessThan:
                            whereCon += $" AND {search.Column} {"<"} @{search.Column}";
                            queryParams["@" + search.Column] = search.Value;
                            break;
                        case FilterOperator.GreaterThan:
                            // GreaterThan and GreaterThanOrEqualTo add a "_Min" suffix to the
                            // placeholder. Pairing one of them with LessThan or LessThanOrEqualTo
                            // on the same column therefore gives two distinct placeholders, e.g.
                            // Aktif > @Aktif_Min AND Aktif < @Aktif.
                            whereCon += $" AND {search.Column} {">"} @{search.Column}_Min";
                            queryParams["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case FilterOperator.LessThanOrEqualTo:
                            whereCon += $" AND {search.Column} {"<="} @{search.Column}";
                            queryParams["@" + search.Column] = search.Value;
                            break;
                        case FilterOperator.GreaterThanOrEqualTo:
                            whereCon += $" AND {search.Column} {">="} @{search.Column}_Min";
                            queryParams["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case FilterOperator.Between:
                            // Between binds Value as the lower bound and Value2 as the upper
                            // bound. SQL BETWEEN includes both ends.
                            whereCon += $" AND ({search.Column} {"between"} @{search.Column} AND @{search.Column}2)";
                            queryParams["@" + search.Column] = search.Value;
                            queryParams["@" + search.Column + "2"] = search.Value2;
                            break;
                        // Contains wraps the value in % wildcards. StartWith and EndWith below add
                        // a wildcard on the trailing or the leading side only.
                        case FilterOperator.Contains:
                            whereCon += $" AND {search.Column} {"like"} @{search.Column}";
                            queryParams["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case FilterOperator.In:
                            // The IN list is one placeholder per comma-separated item, created and
                            // bound by InParametreleri.
                            whereCon += $" AND {search.Column} {"IN"} ({InParametreleri(queryParams, search.Column, search.Value)})";
                            break;
                        case FilterOperator.NotIn:
                            whereCon += $" AND {search.Column} {"NOT IN"} ({InParametreleri(queryParams, search.Column, search.Value)})";
                            break;
                        case FilterOperator.StartWith:
                            whereCon += $" AND {search.Column} {"like"} @{search.Column}";
                            queryParams["@" + search.Column] = search.Value + "%";
                            break;
                        case FilterOperator.EndWith:
                            whereCon += $" AND {search.Column} {"like"} @{search.Column}";
                            queryParams["@" + search.Column] = "%" + search.Value;
                            break;
                        // Any other operator value is treated as Equals.
                        default:
                            whereCon += $" AND {search.Column} {"="} @{search.Column}";
                            queryParams["@" + search.Column] = search.Value;
                            break;
                    }
                }

                // Builds the branch-level exclusion condition for the caller's company and branch.
                // Its text goes into the inner query's WHERE, ahead of the client filters.
                var filterSql = this.GetStokGrupGenelFilter("SubeStokKod1HaricTutulacak", security.SirketKodu, security.SubeKodu);

                // The inner derived table RP1 applies the exclusion filter, and the outer WHERE
                // applies the client conditions to RP1's columns. COUNT(*) OVER() is evaluated
                // before OFFSET/FETCH, so every returned row carries the total number of matching
                // rows across all pages.
                string sql2 = $@"select totalCount = COUNT(*) OVER(), * from (SELECT 
                                       [GrupKodu]
                                      ,[GrupAciklama]
                                      ,[Aktif]
                                  FROM [dbo].[StokRaporKod1] WITH(NOLOCK)
                                  WHERE 1 = 1 {filterSql}
                                  ) AS RP1 WHERE 1 = 1 {whereCon}
                                  order by {order}
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                DataTable dt = sql.GetDataTable(sql2, queryParams);
                // Convert.ToString maps DBNull to an empty string for the text columns.
                var data = dt.AsEnumerable()
                   .Select(s => new StokGrupKodModel()
                   {
                       GrupKodu = Convert.ToString(s["GrupKodu"]),
                       GrupAciklama = Convert.ToString(s["GrupAciklama"]),
                       Aktif = Convert.ToBoolean(s["Aktif"])
                   })
                   .ToList();

                // The total is read from the first row. A page past the last match returns no
                // rows, so TotalCount is reported as 0 in that case.
                var totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // For example, 45 matching rows with PageSize 20 gives Ceiling(2.25) = 3 pages.
                var totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);

                // PageSize in the result is the number of rows actually returned, not the
                // requested size. For example, the last page of 45 rows at 20 per page reports 5.
                var pageInfo = new PageInfoDto()
                {
                    CurrentPage = filters.Page,
                    PageSize = data.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<StokGrupKodModel>>(data, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<StokGrupKodModel>>(ex);
            }
        }

        private static string InParametreleri(Hashtable queryParams, string column, string value)
        {
            var names = new List<string>();
            string[] values = value.Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                string name = $"@{column}In{i}";
                queryParams[name] = values[i];
                names.Add(name);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Inserts a new StokRaporKod1 row. When a branch list is given, it also adds
        /// SubeStokKod1HaricTutulacak exclusion rows for it.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/raporkod1/kaydet")]
        [ResponseType(typeof(Result))]
        public IResult StokKod1Kaydet(string token, [FromBody] GrupKoduModel grup)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    string message = Resource.ModelHata;

                    Dictionary<string, string[]> errors = ModelState
                        .ToDictionary(
                            kvp => kvp.Key,
                            kvp => kvp.Value.Errors
                                .Select(e => e.ErrorMessage)
                                .ToArray()
                        );

                    string[] firstErrors = errors.Values
                        .FirstOrDefault(q => q.Length > 0);
                    if (firstErrors != null)
                    {
                        message = firstErrors[0];
                    }

                    return new ErrorResult(errors, message);
                }

                string message2 = "";
                Helper.TokenKontrol(token, out message2, out SecurityModel security);
                if (security == null)
                {
                    return new ErrorResult(true, message2);
                }

                YetkiModel yetki = null;
                if (!security.Admin)
                {
                    // Insert permission uses the "Stok kod-1" record and its InsertIslem flag.
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kod-1");
                    if (yetki != null && !yetki.InsertIslem)
                    {
                        return new ErrorResult(Resource.YetkisizIslem + ":\n" + Resource.StokGrupKoduKaydetmeYetkisiYok);
                    }
                }

                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable queryParams = new Hashtable();
                // Unlike the update endpoints, GrupKodu is one of the inserted columns. The audit
                // pair here is KayitTarihi/KayitYapan rather than the DuzeltmeTarihi/DuzeltmeYapan
                // written on update.
                queryParams["@GrupKodu"] = grup.GrupKodu;
                queryParams["@GrupAciklama"] = grup.GrupAciklama;
                queryParams["@Aktif"] = grup.Aktif;
                queryParams["@KayitTarihi"] = DateTime.Now;
                queryParams["@KayitYapan"] = security.KullaniciAdi;
                queryParams["@SirketKodu"] = grup.SirketKodu;
                queryParams["@SubeKodu"] = grup.SubeKodu;

                // Insert receives security along with the table and values. A result of zero goes
                // to the insert error at the end.
                int donen = sql.Insert(security, "StokRaporKod1", queryParams);
                if (donen > 0)
                {
                    // Unlike the update path, no delete runs before these inserts; the submitted
                    // branches are added as they are.
                    if (grup.HaricTutulacakSubes != null)
                    {
                        var insertLists = new List<InsertList>();
                        foreach (var item in grup.HaricTutulacakSubes)
                        {
                            queryParams = new Hashtable();
                            queryParams["@GrupKodu"] = grup.GrupKodu;
                            queryParams["@SirketKodu"] = item.SirketKodu;
                            queryParams["@SubeKodu"] = item.SubeKodu;
                            insertLists.Add(new InsertList()
                            {
                                TableName = "SubeStokKod1HaricTutulacak",
                                Data = queryParams
                            });
                        }

                        if (insertLists.Count > 0)
                        {
                            sql.InsertTransaction(security, insertLists, true);
                        }
                    }
                    return new SuccessResult(Resource.KayitBasarili);
                }

                return new ErrorResult(Resource.KayitYapilamadi + ": " + Resource.KayitBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Follows the same steps as StokGrupKoduGuncelle, applied to StokRaporKod1 and its
        /// SubeStokKod1HaricTutulacak exclusion table under the "Stok kod-1" permission record.
        /// </summary>
        [HttpPut]
        [Route("api/stok/{token}/raporkod1/duzelt")]
        [ResponseType(typeof(Result))]
        public IResult StokKod1Guncelle(string token, [FromBody] GrupKoduModel grup)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    string message = Resource.ModelHata;

                    Dictionary<string, string[]> errors = ModelState
                        .ToDictionary(
                            kvp => kvp.Key,
                            kvp => kvp.Value.Errors
                                .Select(e => e.ErrorMessage)
                                .ToArray()
                        );

                    string[] firstErrors = errors.Values
                        .FirstOrDefault(q => q.Length > 0);
                    if (firstErrors != null)
                    {
                        message = firstErrors[0];
                    }

                    return new ErrorResult(errors, message);
                }

                string message2 = "";
                Helper.TokenKontrol(token, out message2, out SecurityModel security);
                if (security == null)
                {
                    return new ErrorResult(true, message2);
                }

                YetkiModel yetki = null;
                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kod-1");
                    if (yetki != null && !yetki.UpdateIslem)
                    {
                        return new ErrorResult(Resource.YetkisizIslem + ":\n" + Resource.StokGrupKoduDuzeltmeYetkisiYok);
                    }
                }

                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable queryParams = new Hashtable();
                queryParams["@GrupAciklama"] = grup.GrupAciklama;
                queryParams["@Aktif"] = grup.Aktif;
                queryParams["@DuzeltmeTarihi"] = DateTime.Now;
                queryParams["@DuzeltmeYapan"] = security.KullaniciAdi;
                queryParams["@SirketKodu"] = grup.SirketKodu;
                queryParams["@SubeKodu"] = grup.SubeKodu;

                Hashtable queryParams2 = new Hashtable();
                queryParams2["@GrupKodu"] = grup.GrupKodu;

                // Matches the row by GrupKodu only. Zero affected rows skips the exclusion rewrite
                // and returns the update error.
                int donen = sql.Update("StokRaporKod1", queryParams, queryParams2);
                if (donen > 0)
                {
                    if (grup.HaricTutulacakSubes != null)
                    {
                        queryParams2 = new Hashtable();
                        queryParams2["@GrupKodu"] = grup.GrupKodu;
                        // Replaces the exclusion set: it deletes all rows for the code, then
                        // inserts the submitted ones. An empty list leaves none.
                        sql.Delete("SubeStokKod1HaricTutulacak", queryParams2);

                        var insertLists = new List<InsertList>();
                        foreach (var item in grup.HaricTutulacakSubes)
                        {
                            queryParams = new Hashtable();
                            queryParams["@GrupKodu"] = grup.GrupKodu;
                            queryParams["@SirketKodu"] = item.SirketKodu;
                            queryParams["@SubeKodu"] = item.SubeKodu;
                            insertLists.Add(new InsertList()
                            {
                                TableName = "SubeStokKod1HaricTutulacak",
                                Data = queryParams
                            });
                        }

                        if (insertLists.Count > 0)
                        {
                            sql.InsertTransaction(security, insertLists, true);
                        }
                    }
                    return new SuccessResult(Resource.KayitBasarili);
                }

                return new ErrorResult(Resource.DuzeltmeYapilamadi + ": " + Resource.DuzeltmeBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Deletes a StokRaporKod1 row by grupKodu. It returns a field-keyed
        /// "StokRaporKod1.GrupKodu" error when no such row exists.
        /// </summary>
        [HttpDelete]
        [Route("api/stok/{token}/raporkod1/sil")]
        [ResponseType(typeof(Result))]
        public IResult StokKod1Sil(string token, string grupKodu)
        {
            try
            {
                string message2 = "";
                Helper.TokenKontrol(token, out message2, out SecurityModel security);
                if (security == null)
                {
                    return new ErrorResult(true, message2);
                }

                YetkiModel yetki = null;
                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kod-1");
                    if (yetki != null && !yetki.DeleteIslem)
                    {
                        return new ErrorResult(Resource.YetkisizIslem + ":\n" + Resource.StokGrupKoduSilmeYetkisiYok);
                    }
                }

                MsSQLDatabase sql = new MsSQLDatabase();

                Hashtable queryParams = new Hashtable();
                queryParams["@GrupKodu"] = grupKodu;

                var errors = new Dictionary<string, string[]>();

                // The existence check and the delete run as separate calls. A row removed in
                // between yields the generic delete error.
                var dt = sql.GetDataTable(@"select * from StokRaporKod1 with(nolock) where GrupKodu = @GrupKodu", queryParams);
                if (dt.Rows.Count == 0)
                {
                    errors.Add("StokRaporKod1.GrupKodu", new string[] { Resource.GrupKoduBulunamadi });
                    return new ErrorResult(errors, Resource.Hata);
                }

                int donen = sql.Delete("StokRaporKod1", queryParams);
                if (donen > 0)
                {
                    return new SuccessResult(Resource.SilmeBasarili);
                }

                return new ErrorResult(Resource.SilmeYapilamadi + ": " + Resource.SilmeBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        #endregion
    }
}
