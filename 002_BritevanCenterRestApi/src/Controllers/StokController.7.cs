/*
 * Serves token-protected HTTP endpoints for the StokRaporKod2 table (paged list, insert, update,
 * delete) and a paged list over StokRaporKod3. Every action resolves the route token through
 * Helper.TokenKontrol and, for non-admin users, consults a per-module permission record from
 * Helper.KullaniciYetkiKontrol before reaching the database; the write actions check model
 * validation even earlier. The list actions turn a FilterModel into a whitelisted ORDER BY plus
 * WHERE fragments whose values are bound through a Hashtable, wrap the table in an inner query
 * narrowed by GetStokGrupGenelFilter, and page with OFFSET/FETCH while a window count supplies the
 * total. Insert and update also write branch exclusion rows into SubeStokKod2HaricTutulacak, but
 * only after the main row call reports success. Exceptions are caught in each action and returned
 * as ErrorResult or ErrorDataResult values.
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
using System.Data.SqlClient;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
        #region STOK KOD-2 (RAPOR KOD-2)
        /// <summary>
        /// Stok Kod-2 Listesi Getirir
        /// </summary>
        /// <param name="token">Security Token</param>
        [HttpPost]
        [Route("api/stok/{token}/raporkod2/liste")]
        [ResponseType(typeof(StokGrupKodModel))]
        public IDataResult<List<StokGrupKodModel>> StokKod2Listesi(string token, [FromBody] FilterModel filters)
        {
            // The whole body runs inside try, so any exception from the token lookup, the SQL call
            // or the row conversion comes back as an ErrorDataResult built from the exception
            // instead of propagating to Web API.
            try
            {
                var tokenMsg = "";
                SecurityModel user;

                // TokenKontrol reports through out parameters; a null user is the only rejection
                // signal checked here, and tokenMsg carries the text returned to the caller.
                Helper.TokenKontrol(token, out tokenMsg, out user);

                if (user == null)
                {
                    // Token failures use the overload with a leading true argument, unlike the
                    // permission and validation errors further down.
                    return new Results.ErrorDataResult<List<StokGrupKodModel>>(true, tokenMsg);
                }
                else
                {
                    YetkiModel ym = null;
                    // Admins skip the permission lookup entirely. For other users a null
                    // YetkiModel is not a denial: access is refused only when a record exists and
                    // its ReadIslem flag is false.
                    if (user.Admin == false)
                    {
                        ym = Helper.KullaniciYetkiKontrol(user.KullaniciId, "Stok kod-2");
                        if (ym != null && ym.ReadIslem == false)
                        {
                            return new Results.ErrorDataResult<List<StokGrupKodModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokRaporKod2GoruntulemeYetkisiYok);
                        }
                    }

                    // A missing body falls back to page 1 of 20 rows, GrupKodu ascending, with no
                    // search terms, so the code below can read filters and its Search list without
                    // null checks.
                    if (filters == null)
                    {
                        filters = new FilterModel()
                        {
                            Page = 1,
                            PageSize = 20,
                            Order = FilterModel.OrderBy.ASC,
                            OrderColumn = "GrupKodu",
                            Search = new List<SearchModel>(),
                        };
                    }

                    // Zero-based row offset for OFFSET: page 3 with PageSize 20 gives skip = (3 -
                    // 1) * 20 = 40, so rows 41 to 60 are returned.
                    int skip = (filters.Page - 1) * filters.PageSize;

                    // A body that omits OrderColumn still sorts by GrupKodu; SQL Server only
                    // accepts OFFSET/FETCH after an ORDER BY clause.
                    if (string.IsNullOrEmpty(filters.OrderColumn))
                        filters.OrderColumn = "GrupKodu";

                    // Only the three projected columns may be sorted or filtered on. The check is
                    // case-insensitive, so 'grupkodu' passes and is then used with the caller's
                    // casing in the SQL text and parameter names; any other name rejects the whole
                    // request with the generic Hata message before any SQL runs.
                    var kolonlar = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "GrupKodu", "GrupAciklama", "Aktif" };
                    if (!kolonlar.Contains(filters.OrderColumn) || (filters.Search != null && filters.Search.Any(q => !kolonlar.Contains(q.Column))))
                        return new Results.ErrorDataResult<List<StokGrupKodModel>>(Resources.Resource.Hata);

                    // filtreler collects one ' AND ...' fragment per search term; the outer
                    // query's 'WHERE 1 = 1' lets every fragment, including the first, begin with
                    // AND.
                    string filtreler = "";
                    // Column names and sort direction cannot be bound as parameters, so the sort
                    // clause is formatted into the SQL text from the whitelisted column and the
                    // enum name, giving 'GrupKodu ASC' for the defaults.
                    string siralama = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                    var sql = new MsSQLDatabase();
                    var dt = new Hashtable();
                    // Paging values share one Hashtable with the filter values; GetDataTable later
                    // receives this table together with the SQL text that names its keys.
                    dt["@Skip"] = skip;
                    dt["@Take"] = filters.PageSize;

                    // Each term appends a fragment naming its column and binds its value under a
                    // parameter whose name is derived from that column, so the whitelist above
                    // also limits which parameter names can appear.
                    foreach (var filter in filters.Search)
                    {
                        switch (filter.Operator)
                        {
                            case SearchModel.FilterOperator.Equals:
                                // Example: Column GrupKodu, Value 'X' appends ' AND GrupKodu =
                                // @GrupKodu' and binds @GrupKodu = 'X'.
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "=", filter.Column);
                                dt["@" + filter.Column] = filter.Value;
                                break;
                            case SearchModel.FilterOperator.DoesNotEqual:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "!=", filter.Column);
                                dt["@" + filter.Column] = filter.Value;
                                break;
                            case SearchModel.FilterOperator.LessThan:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "<", filter.Column);
                                dt["@" + filter.Column] = filter.Value;
                                break;
                            case SearchModel.FilterOperator.GreaterThan:
                                // GreaterThan and GreaterThanOrEqualTo bind to '@Column_Min'
                                // rather than '@Column', so a lower bound can sit beside a
                                // LessThan or LessThanOrEqualTo term on the same column: 'GrupKodu
                                // > @GrupKodu_Min AND GrupKodu < @GrupKodu' keeps both values
                                // under separate keys.
                                filtreler += string.Format(" AND {0} {1} @{2}_Min", filter.Column, ">", filter.Column);
                                dt["@" + filter.Column + "_Min"] = filter.Value;
                                break;
                            case SearchModel.FilterOperator.LessThanOrEqualTo:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "<=", filter.Column);
                                dt["@" + filter.Column] = filter.Value;
                                break;
                            case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                                filtreler += string.Format(" AND {0} {1} @{2}_Min", filter.Column, ">=", filter.Column);
                                dt["@" + filter.Column + "_Min"] = filter.Value;
                                break;
                            case SearchModel.FilterOperator.Between:
                                // For GrupKodu this yields ' AND (GrupKodu between @GrupKodu AND
                                // @GrupKodu2)', binding Value as the lower and Value2 as the upper
                                // bound; SQL BETWEEN includes both ends.
                                filtreler += string.Format(" AND ({0} {1} @{2} AND @{3}2)", filter.Column, "between", filter.Column, filter.Column);
                                dt["@" + filter.Column] = filter.Value;
                                dt["@" + filter.Column + "2"] = filter.Value2;
                                break;
                            case SearchModel.FilterOperator.Contains:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "like", filter.Column);
                                // Value is wrapped in % on both sides for a substring match; any %
                                // or _ already inside Value also act as LIKE wildcards.
                                dt["@" + filter.Column] = "%" + filter.Value + "%";
                                break;
                            case SearchModel.FilterOperator.In:
                                {
                                    // Value is split on commas without trimming, and each piece
                                    // gets its own indexed parameter. For GrupKodu with Value
                                    // 'A,B,C' the fragment is ' AND GrupKodu IN
                                    // (@GrupKodu_0,@GrupKodu_1,@GrupKodu_2)'; 'A, B' would bind '
                                    // B' with its leading space.
                                    var degerler = filter.Value.Split(',');
                                    filtreler += string.Format(" AND {0} {1} ({2})", filter.Column, "IN", string.Join(",", degerler.Select((s, i) => string.Format("@{0}_{1}", filter.Column, i))));
                                    for (int i = 0; i < degerler.Length; i++)
                                        dt["@" + filter.Column + "_" + i] = degerler[i];
                                }
                                break;
                            case SearchModel.FilterOperator.NotIn:
                                {
                                    // Same indexed-parameter expansion as In, negated with NOT IN.
                                    var degerler = filter.Value.Split(',');
                                    filtreler += string.Format(" AND {0} {1} ({2})", filter.Column, "NOT IN", string.Join(",", degerler.Select((s, i) => string.Format("@{0}_{1}", filter.Column, i))));
                                    for (int i = 0; i < degerler.Length; i++)
                                        dt["@" + filter.Column + "_" + i] = degerler[i];
                                }
                                break;
                            case SearchModel.FilterOperator.StartWith:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "like", filter.Column);
                                // Prefix match: Value 'AB' binds 'AB%'.
                                dt["@" + filter.Column] = filter.Value + "%";
                                break;
                            case SearchModel.FilterOperator.EndWith:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "like", filter.Column);
                                // Suffix match: Value 'AB' binds '%AB'.
                                dt["@" + filter.Column] = "%" + filter.Value;
                                break;
                            default:
                                // Any operator value not listed above is treated like Equals.
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "=", filter.Column);
                                dt["@" + filter.Column] = filter.Value;
                                break;
                        }
                    }

                    //restrictions for subs
                    string join = GetStokGrupGenelFilter("SubeStokKod2HaricTutulacak", user.SirketKodu, user.SubeKodu);

                    // The fragment from GetStokGrupGenelFilter, chosen by the exclusion table name
                    // and the token user's SirketKodu and SubeKodu, is spliced into the inner
                    // SELECT, so it narrows rows before the caller's filters, the count and the
                    // paging apply. The outer query filters the projected columns through alias
                    // RP1. COUNT(*) OVER() is evaluated before OFFSET/FETCH, so every returned row
                    // carries the number of rows matching all filters, not the page length.
                    string sqlQuery = @"select totalCount = COUNT(*) OVER(), * from (SELECT 
                                       [GrupKodu]
                                      ,[GrupAciklama]
                                      ,[Aktif]
                                  FROM [dbo].[StokRaporKod2] WITH(NOLOCK)
                                  WHERE 1 = 1 " + join + $@"
                                  ) AS RP1 WHERE 1 = 1 {filtreler}
                                  order by {siralama}
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                    // The parameter Hashtable is passed with the query so every @ name in the
                    // text, including @Skip and @Take, has a bound value.
                    var data = sql.GetDataTable(sqlQuery, dt);
                    // Each row maps directly to a model; Convert.ToString turns a NULL GrupKodu or
                    // GrupAciklama into an empty string.
                    var meta = data.AsEnumerable().Select(s => new StokGrupKodModel()
                    {
                        GrupKodu = Convert.ToString(s["GrupKodu"]),
                        GrupAciklama = Convert.ToString(s["GrupAciklama"]),
                        Aktif = Convert.ToBoolean(s["Aktif"])
                    }).ToList();

                    // The total is read from the first row because every row repeats it; an empty
                    // page reports 0, so a request past the last page gets TotalCount 0 even when
                    // matching rows exist.
                    int totalCount = data.Rows.Count > 0 ? Convert.ToInt32(data.Rows[0]["totalCount"]) : 0;
                    // Example: 45 matching rows with PageSize 20 gives ceil(45 / 20.0) = 3 pages;
                    // the double cast stops integer division from rounding 2.25 down to 2.
                    int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);

                    // PageSize here is the number of rows actually returned, not the requested
                    // size: the third page of the example above reports PageSize 5 with TotalCount
                    // 45.
                    PageInfoDto pageInfo = new PageInfoDto()
                    {
                        CurrentPage = filters.Page,
                        PageSize = meta.Count,
                        TotalCount = totalCount,
                        TotalPage = totalPage
                    };

                    // The success result carries the mapped rows and the paging metadata together.
                    return new Results.SuccessDataResult<List<StokGrupKodModel>>(meta, pageInfo);
                }
            }
            catch (Exception ex)
            {
                return new Results.ErrorDataResult<List<StokGrupKodModel>>(ex);
            }
        }

         
        /// <summary>
        /// Stok Kod-2 Kaydeder
        /// </summary>
        /// <param name="token">Security Token</param>
        /// <param name="grup">Insert object</param> 
        [HttpPost]
        [Route("api/stok/{token}/raporkod2/kaydet")]
        [ResponseType(typeof(Results.Result))]
        public IResult StokKod2Kaydet(string token, [FromBody] GrupKoduModel grup)
        {
            // Model validation runs before the token check, so a malformed body is rejected even
            // when the token is invalid.
            try
            {
                if (!ModelState.IsValid)
                {
                    var msg = Resources.Resource.ModelHata;
                    // ModelState is flattened into a map of property key to message array; the
                    // headline message becomes the first entry of the first non-empty list, and
                    // stays the generic ModelHata text when every list is empty.
                    var errors = ModelState.ToDictionary(
                       kvp => kvp.Key,
                       kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());

                    var err1valid = (errors.Values.FirstOrDefault(q => q.Length > 0));
                    if (err1valid != null) msg = err1valid[0];
                    return new Results.ErrorResult(errors, msg);
                }
                else
                {
                    var tokenMsg = "";
                    SecurityModel user;

                    Helper.TokenKontrol(token, out tokenMsg, out user);

                    if (user == null)
                    {
                        return new Results.ErrorResult(true, tokenMsg);
                    }
                    else
                    {
                        YetkiModel ym = null;
                        // Same permission rule as the list, keyed on InsertIslem: admins and users
                        // without a permission record may insert.
                        if (user.Admin == false)
                        {
                            ym = Helper.KullaniciYetkiKontrol(user.KullaniciId, "Stok kod-2");
                            if (ym != null && ym.InsertIslem == false)
                            {
                                return new Results.ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduKaydetmeYetkisiYok);
                            }
                        }

                        var sql = new MsSQLDatabase();
                        var dt = new Hashtable();
                        // The code, description, status, company and branch come from the request
                        // body, while the audit fields come from the server: KayitTarihi is the
                        // server's local time and KayitYapan the token user's name.
                        dt["@GrupKodu"] = grup.GrupKodu;
                        dt["@GrupAciklama"] = grup.GrupAciklama;
                        dt["@Aktif"] = grup.Aktif;
                        dt["@KayitTarihi"] = DateTime.Now;
                        dt["@KayitYapan"] = user.KullaniciAdi;
                        dt["@SirketKodu"] = grup.SirketKodu;
                        dt["@SubeKodu"] = grup.SubeKodu;
                        // Insert receives the user along with the table name and values; a result
                        // of 0 or less is treated as nothing written and yields the
                        // KayitYapilamadi error without touching the exclusion table.
                        int cr = sql.Insert(user, "StokRaporKod2", dt);
                        if (cr > 0)
                        {
                            // Exclusion rows are written only after the main insert reports
                            // success, and only when HaricTutulacakSubes is non-null and
                            // non-empty. Each listed branch becomes one SubeStokKod2HaricTutulacak
                            // row linked by GrupKodu, all sent in one InsertTransaction call.
                            if (grup.HaricTutulacakSubes != null)
                            {
                                //add restricted subs
                                List<InsertList> list1 = new List<InsertList>();
                                foreach (var item in grup.HaricTutulacakSubes)
                                {
                                    // A fresh Hashtable per item is needed because each InsertList
                                    // keeps a reference to its Data; reusing one table would leave
                                    // every entry holding the last branch's values.
                                    dt = new Hashtable();
                                    dt["@GrupKodu"] = grup.GrupKodu;
                                    dt["@SirketKodu"] = item.SirketKodu;
                                    dt["@SubeKodu"] = item.SubeKodu;

                                    list1.Add(new InsertList()
                                    {
                                        TableName = "SubeStokKod2HaricTutulacak",
                                        Data = dt
                                    });
                                }
                                if (list1.Count > 0)
                                {
                                    // If this call throws, the catch returns an error result even
                                    // though the earlier Insert call has already returned a
                                    // positive count.
                                    sql.InsertTransaction(user, list1, true);
                                }
                            }
                            return new Results.SuccessResult(Resources.Resource.KayitBasarili);
                        }
                        else
                        {
                            return new Results.ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new Results.ErrorResult(ex);
            }
        }

        /// <summary>
        /// Stok Kod-2 Günceller
        /// </summary>
        /// <param name="token">Security Token</param>
        /// <param name="grup">Update object</param>
        [HttpPut]
        [Route("api/stok/{token}/raporkod2/duzelt")]
        [ResponseType(typeof(Results.Result))]
        public IResult StokKod2Guncelle(string token, [FromBody] GrupKoduModel grup)
        {
            try
            {
                // Same validation flattening as the insert action, again before the token is
                // checked.
                if (!ModelState.IsValid)
                {
                    var msg = Resources.Resource.ModelHata;
                    var errors = ModelState.ToDictionary(
                       kvp => kvp.Key,
                       kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());

                    var err1valid = (errors.Values.FirstOrDefault(q => q.Length > 0));
                    if (err1valid != null) msg = err1valid[0];
                    return new Results.ErrorResult(errors, msg);
                }
                else
                {
                    var tokenMsg = "";
                    SecurityModel user;

                    Helper.TokenKontrol(token, out tokenMsg, out user);

                    if (user == null)
                    {
                        return new Results.ErrorResult(true, tokenMsg);
                    }
                    else
                    {
                        YetkiModel ym = null;
                        if (user.Admin == false)
                        {
                            ym = Helper.KullaniciYetkiKontrol(user.KullaniciId, "Stok kod-2");
                            // Update permission follows the same rule, keyed on UpdateIslem.
                            if (ym != null && ym.UpdateIslem == false)
                            {
                                return new Results.ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduDuzeltmeYetkisiYok);
                            }
                        }

                        var sql = new MsSQLDatabase();
                        var dt = new Hashtable();
                        // GrupKodu is not among the values written; it goes into a separate
                        // Hashtable passed as Update's third argument, so this action changes
                        // description, status, company and branch but not the code itself.
                        dt["@GrupAciklama"] = grup.GrupAciklama;
                        dt["@Aktif"] = grup.Aktif;
                        // Only the Duzeltme audit fields are stamped; KayitTarihi and KayitYapan
                        // are absent from this Hashtable, so the update leaves them out.
                        dt["@DuzeltmeTarihi"] = DateTime.Now;
                        dt["@DuzeltmeYapan"] = user.KullaniciAdi;
                        dt["@SirketKodu"] = grup.SirketKodu;
                        dt["@SubeKodu"] = grup.SubeKodu;

                        var sqltable = new Hashtable();
                        sqltable["@GrupKodu"] = grup.GrupKodu;

                        int cr = sql.Update("StokRaporKod2", dt, sqltable);
                        // A non-positive result from Update returns the DuzeltmeYapilamadi error
                        // and leaves the exclusion rows as they were.
                        if (cr > 0)
                        {
                            // A null HaricTutulacakSubes keeps the existing exclusions. An empty
                            // list deletes them all and inserts none, which is how a client clears
                            // them; a non-empty list replaces the whole set.
                            if (grup.HaricTutulacakSubes != null)
                            {
                                //delete old restricted subs
                                sqltable = new Hashtable();
                                sqltable["@GrupKodu"] = grup.GrupKodu;
                                // The delete runs before the inserts so the new list replaces the
                                // old one instead of adding to it; the delete and the
                                // InsertTransaction are separate calls on the same MsSQLDatabase
                                // instance.
                                sql.Delete("SubeStokKod2HaricTutulacak", sqltable);

                                //add new restricted subs
                                List<InsertList> list1 = new List<InsertList>();
                                foreach (var item in grup.HaricTutulacakSubes)
                                {
                                    dt = new Hashtable();
                                    dt["@GrupKodu"] = grup.GrupKodu;
                                    dt["@SirketKodu"] = item.SirketKodu;
                                    dt["@SubeKodu"] = item.SubeKodu;

                                    list1.Add(new InsertList()
                                    {
                                        TableName = "SubeStokKod2HaricTutulacak",
                                        Data = dt
                                    });
                                }
                                if (list1.Count > 0)
                                {
                                    sql.InsertTransaction(user, list1, true);
                                }
                            }
                            return new Results.SuccessResult(Resources.Resource.KayitBasarili);
                        }
                        else
                        {
                            return new Results.ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new Results.ErrorResult(ex);
            }
        }

        /// <summary>
        /// Stok Kod-2 Sil
        /// </summary>
        /// <param name="token">Security Token</param>
        /// <param name="grupKodu">Delete object Kod</param>
        [HttpDelete]
        [Route("api/stok/{token}/raporkod2/sil")]
        [ResponseType(typeof(Results.Result))]
        public IResult StokKod2Sil(string token, string grupKodu)
        {
            // grupKodu is a simple type without FromBody, so Web API binds it from the query
            // string, as in '.../raporkod2/sil?grupKodu=X'.
            try
            {
                var tokenMsg = "";
                SecurityModel user;

                Helper.TokenKontrol(token, out tokenMsg, out user);

                if (user == null)
                {
                    return new Results.ErrorResult(true, tokenMsg);
                }
                else
                {
                    YetkiModel ym = null;
                    if (user.Admin == false)
                    {
                        ym = Helper.KullaniciYetkiKontrol(user.KullaniciId, "Stok kod-2");
                        // Delete permission follows the same rule, keyed on DeleteIslem.
                        if (ym != null && ym.DeleteIslem == false)
                        {
                            return new Results.ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduSilmeYetkisiYok);
                        }
                    }

                    var sql = new MsSQLDatabase();
                    var dt = new Hashtable();
                    // One Hashtable binds @GrupKodu for both the existence query and the Delete
                    // call.
                    dt["@GrupKodu"] = grupKodu;

                    var errorMessages = new Dictionary<string, string[]>();

                    // The existence check comes first so a missing code gets a field-keyed
                    // GrupKoduBulunamadi error under 'StokRaporKod2.GrupKodu' rather than the
                    // generic message a zero delete count would produce.
                    var ilkKayit = sql.GetDataTable("select * from StokRaporKod2 with(nolock) where GrupKodu = @GrupKodu", dt);
                    if (ilkKayit.Rows.Count == 0)
                    {
                        errorMessages.Add("StokRaporKod2.GrupKodu", new string[] { Resources.Resource.GrupKoduBulunamadi });
                        return new Results.ErrorResult(errorMessages, Resources.Resource.Hata);
                    }

                    // Rows are matched by @GrupKodu; a non-positive count from Delete yields the
                    // SilmeBeklenmeyenHata error.
                    int cr = sql.Delete("StokRaporKod2", dt);
                    if (cr > 0)
                    {
                        return new Results.SuccessResult(Resources.Resource.SilmeBasarili);
                    }
                    else
                    {
                        return new Results.ErrorResult(Resources.Resource.SilmeYapilamadi + ": " + Resources.Resource.SilmeBeklenmeyenHata);
                    }
                }
            }
            catch (Exception ex)
            {
                return new Results.ErrorResult(ex);
            }
        }
        #endregion

        #region STOK KOD-3 (RAPOR KOD-3)
        /// <summary>
        /// Stok Kod-3 Listesi Getirir
        /// </summary>
        /// <param name="token">Security Token</param>
        [HttpPost]
        [Route("api/stok/{token}/raporkod3/liste")]
        [ResponseType(typeof(StokGrupKodModel))]
        public IDataResult<List<StokGrupKodModel>> StokKod3Listesi(string token, [FromBody] FilterModel filters)
        {
            // Follows the same flow as StokKod2Listesi but reads StokRaporKod3 with the
            // SubeStokKod3HaricTutulacak restriction; a change to the shared filter-building steps
            // has to be made in both copies.
            try
            {
                var tokenMsg = "";
                SecurityModel user;

                Helper.TokenKontrol(token, out tokenMsg, out user);

                if (user == null)
                {
                    return new Results.ErrorDataResult<List<StokGrupKodModel>>(true, tokenMsg);
                }
                else
                {
                    YetkiModel ym = null;
                    if (user.Admin == false)
                    {
                        // The permission module key is 'Stok kod-3', so read rights for Kod-2 do
                        // not grant access here.
                        ym = Helper.KullaniciYetkiKontrol(user.KullaniciId, "Stok kod-3");
                        if (ym != null && ym.ReadIslem == false)
                        {
                            return new Results.ErrorDataResult<List<StokGrupKodModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokRaporKod3GoruntulemeYetkisiYok);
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
                            Search = new List<SearchModel>(),
                        };
                    }

                    // Same zero-based offset: page 2 with PageSize 20 gives skip = 20.
                    int skip = (filters.Page - 1) * filters.PageSize;

                    if (string.IsNullOrEmpty(filters.OrderColumn))
                        filters.OrderColumn = "GrupKodu";

                    // The same three-column, case-insensitive whitelist guards the sort column and
                    // every search column.
                    var kolonlar = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "GrupKodu", "GrupAciklama", "Aktif" };
                    if (!kolonlar.Contains(filters.OrderColumn) || (filters.Search != null && filters.Search.Any(q => !kolonlar.Contains(q.Column))))
                        return new Results.ErrorDataResult<List<StokGrupKodModel>>(Resources.Resource.Hata);

                    string filtreler = "";
                    string siralama = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                    var sql = new MsSQLDatabase();
                    var dt = new Hashtable();
                    dt["@Skip"] = skip;
                    dt["@Take"] = filters.PageSize;

                    // Operators map to SQL fragments exactly as in the Kod-2 list, including
                    // '_Min' keys for lower bounds, a '2' suffix for the BETWEEN upper bound and
                    // indexed keys for In and NotIn.
                    foreach (var filter in filters.Search)
                    {
                        switch (filter.Operator)
                        {
                            case SearchModel.FilterOperator.Equals:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "=", filter.Column);
                                dt["@" + filter.Column] = filter.Value;
                                break;
                            case SearchModel.FilterOperator.DoesNotEqual:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "!=", filter.Column);
                                dt["@" + filter.Column] = filter.Value;
                                break;
                            case SearchModel.FilterOperator.LessThan:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "<", filter.Column);
                                dt["@" + filter.Column] = filter.Value;
                                break;
                            case SearchModel.FilterOperator.GreaterThan:
                                filtreler += string.Format(" AND {0} {1} @{2}_Min", filter.Column, ">", filter.Column);
                                dt["@" + filter.Column + "_Min"] = filter.Value;
                                break;
                            case SearchModel.FilterOperator.LessThanOrEqualTo:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "<=", filter.Column);
                                dt["@" + filter.Column] = filter.Value;
                                break;
                            case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                                filtreler += string.Format(" AND {0} {1} @{2}_Min", filter.Column, ">=", filter.Column);
                                dt["@" + filter.Column + "_Min"] = filter.Value;
                                break;
                            case SearchModel.FilterOperator.Between:
                                filtreler += string.Format(" AND ({0} {1} @{2} AND @{3}2)", filter.Column, "between", filter.Column, filter.Column);
                                dt["@" + filter.Column] = filter.Value;
                                dt["@" + filter.Column + "2"] = filter.Value2;
                                break;
                            case SearchModel.FilterOperator.Contains:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "like", filter.Column);
                                dt["@" + filter.Column] = "%" + filter.Value + "%";
                                break;
                            case SearchModel.FilterOperator.In:
                                {
                                    var degerler = filter.Value.Split(',');
                                    filtreler += string.Format(" AND {0} {1} ({2})", filter.Column, "IN", string.Join(",", degerler.Select((s, i) => string.Format("@{0}_{1}", filter.Column, i))));
                                    for (int i = 0; i < degerler.Length; i++)
                                        dt["@" + filter.Column + "_" + i] = degerler[i];
                                }
                                break;
                            case SearchModel.FilterOperator.NotIn:
                                {
                                    var degerler = filter.Value.Split(',');
                                    filtreler += string.Format(" AND {0} {1} ({2})", filter.Column, "NOT IN", string.Join(",", degerler.Select((s, i) => string.Format("@{0}_{1}", filter.Column, i))));
                                    for (int i = 0; i < degerler.Length; i++)
                                        dt["@" + filter.Column + "_" + i] = degerler[i];
                                }
                                break;
                            case SearchModel.FilterOperator.StartWith:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "like", filter.Column);
                                dt["@" + filter.Column] = filter.Value + "%";
                                break;
                            case SearchModel.FilterOperator.EndWith:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "like", filter.Column);
                                dt["@" + filter.Column] = "%" + filter.Value;
                                break;
                            default:
                                filtreler += string.Format(" AND {0} {1} @{2}", filter.Column, "=", filter.Column);
                                dt["@" + filter.Column] = filter.Value;
                                break;
                        }
                    }

                    //restrictions for subs
                    string join = GetStokGrupGenelFilter("SubeStokKod3HaricTutulacak", user.SirketKodu, user.SubeKodu);

                    // Only the source table and the restriction table passed to
                    // GetStokGrupGenelFilter differ from the Kod-2 query; the window count and
                    // OFFSET/FETCH paging behave the same.
                    string sqlQuery = @"select totalCount = COUNT(*) OVER(), * from (SELECT 
                                       [GrupKodu]
                                      ,[GrupAciklama]
                                      ,[Aktif]
                                  FROM [dbo].[StokRaporKod3] WITH(NOLOCK)
                                  WHERE 1 = 1 " + join + $@"
                                  ) AS RP1 WHERE 1 = 1 {filtreler}
                                  order by {siralama}
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                    var data = sql.GetDataTable(sqlQuery, dt);
                    var meta = data.AsEnumerable().Select(s => new StokGrupKodModel()
                    {
                        GrupKodu = Convert.ToString(s["GrupKodu"]),
                        GrupAciklama = Convert.ToString(s["GrupAciklama"]),
                        Aktif = Convert.ToBoolean(s["Aktif"])
                    }).ToList();

                    // As in the Kod-2 list, an empty page reports TotalCount 0 and TotalPage 0.
                    int totalCount = data.Rows.Count > 0 ? Convert.ToInt32(data.Rows[0]["totalCount"]) : 0;
                    int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);

                    PageInfoDto pageInfo = new PageInfoDto()
                    {
                        CurrentPage = filters.Page,
                        PageSize = meta.Count,
                        TotalCount = totalCount,
                        TotalPage = totalPage
                    };

                    return new Results.SuccessDataResult<List<StokGrupKodModel>>(meta, pageInfo);
                }
            }
            catch (Exception ex)
            {
                // Any exception in this action comes back as an ErrorDataResult built from it.
                return new Results.ErrorDataResult<List<StokGrupKodModel>>(ex);
            }
        }
        #endregion
    }
}
