/*
 * Serves token-checked HTTP endpoints for two SQL Server tables. DovizIsim rows carry Isim, Birim,
 * ErpId and DovizSimge, and DovizKur rows hold DovizAlis, DovizSatis, EffAlis and EffSatis for one
 * DovizIsimId on one Tarih. Each action first resolves the token with Helper.TokenKontrol, then
 * checks the caller's permission flag when the caller is not an admin, and only then runs its
 * MsSQLDatabase work. Both list actions page and filter the same way: GecerliKolon vets column
 * names, values travel as Hashtable parameters, and InParametreleri expands IN lists.
 * DovizKurGetir downloads rates from one of two configured sources, maps each stored ErpId to a
 * code through DovizKodBul, and inserts or updates one DovizKur row per currency and day.
 */
using Britevan.Center.RestApi.Models.Doviz;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using System.Xml.Linq;
using Point = System.Drawing.Point;
using System.Drawing;
using System.Threading.Tasks;
using static System.Net.WebRequestMethods;
using System.Data;
using Britevan.Center.RestApi.Models.Ayarlar;
using System.Text.RegularExpressions;

namespace Britevan.Center.RestApi.Controllers
{
    /// <summary>
    /// Has no instance fields. The only shared state is the static _httpClient at the bottom, which
    /// DovizKurGetir uses for its downloads. Every action catches its own exceptions and turns them
    /// into an error result, so callers get a result object rather than an HTTP fault.
    /// </summary>
    public class DovizController : ApiController
    {
        #region DovizIsim
        /// <summary>
        /// Returns one page of DovizIsim rows plus paging info. The body parses into FilterModel,
        /// and a null body falls back to page 1, 20 rows, ordered by Isim ascending, with no search
        /// terms. The query runs a derived table RP1 so that filters and ORDER BY can use its
        /// column names, and COUNT(*) OVER() adds the unpaged total to every returned row.
        /// </summary>
        [HttpPost]
        [Route("api/doviz/{token}/isim/liste")]
        [ResponseType(typeof(List<DovizIsimModel>))]
        public async Task<IDataResult<List<DovizIsimModel>>> DovizIsimListesi(string token, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                // TokenKontrol returns a tuple. A null security part means the token was rejected,
                // and its error text is passed back with the leading true flag to the
                // ErrorDataResult.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorDataResult<List<DovizIsimModel>>(true, error);
                }

                // Admins skip the permission lookup. For anyone else, only an existing permission
                // record for the "Döviz İsim" screen can deny the read; when the lookup returns
                // null the request goes on.
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Döviz İsim");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<List<DovizIsimModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.DovizGoruntulemeYetkisiYok);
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
                        OrderColumn = "Isim",
                        Search = new List<SearchModel>()
                    };
                }

                // Turns the 1-based page into a row offset for OFFSET/FETCH. For example, Page 3
                // with PageSize 20 gives skip 40, so rows 41 to 60 are fetched.
                var skip = (filters.Page - 1) * filters.PageSize;

                //order
                string multiOrder = "";
                // An empty OrderColumn leaves multiOrder empty, and the orderBy line below then
                // builds the plain "Isim ASC" or "Isim DESC" form from the value set here.
                if (String.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "Isim";
                }
                else
                {
                    // Splits a comma list of sort columns and replaces each name that fails
                    // GecerliKolon with Isim. It maps stokadi or stokadı, in any case, to
                    // StokOrder and appends the single shared direction to every column. For
                    // example, "Birim, bad-col" with ASC becomes "Birim ASC,Isim ASC". Every
                    // column gets the same direction because FilterModel carries only one Order.
                    multiOrder = String.Join(",", filters.OrderColumn.Split(',').Select(s => GecerliKolon(s.Trim()) ? s.Trim() : "Isim").Select(s => string.Format("{0} {1}", s.ToLower() == "stokadi" || s.ToLower() == "stokadı" ? "StokOrder" : s, filters.Order.ToString())));
                }


                var filter = "";
                // orderBy is pasted straight into the SQL text, which is why each of its column
                // names has passed GecerliKolon or been replaced with the fixed Isim.
                string orderBy = !String.IsNullOrEmpty(multiOrder) ? multiOrder : string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());
                MsSQLDatabase db = new MsSQLDatabase();
                System.Collections.Hashtable parameters = new System.Collections.Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;

                // Each search term adds one " AND ..." clause to filter and its value to
                // parameters. The WHERE 1 = 1 in the query lets every clause start with AND, even
                // the first.
                foreach (var search in filters.Search)
                {
                    // A term whose column is empty or is not a single word is dropped without an
                    // error. This keeps anything but a bare identifier out of the SQL text,
                    // because the column name is formatted into it.
                    if (!GecerliKolon(search.Column))
                    {
                        continue;
                    }

                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            // The parameter name is built from the column name, so a filter on
                            // Birim binds to @Birim.
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;

                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "!=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            // The greater-than forms bind to a parameter with a _Min suffix, for
                            // example @Birim_Min, while the other comparisons bind to the bare
                            // column name.
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">=", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            // Builds "(Col between @Col AND @Col2)" and binds Value to the lower
                            // bound and Value2 to the upper bound.
                            filter += string.Format(" AND ({0} {1} @{2} AND @{3}2)", search.Column, "between", search.Column, search.Column);
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            // Contains wraps the value in % on both sides for LIKE. StartWith and
                            // EndWith below add % on one side only.
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            // IN and NOT IN get one numbered parameter per comma-separated value,
                            // built by InParametreleri, which also adds those parameters to the
                            // table.
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "IN", InParametreleri(parameters, search));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParametreleri(parameters, search));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;

                        default:
                            // An operator with no case of its own is treated as Equals.
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                parameters["@Tarih"] = filters.DateOfRegistration.HasValue ? filters.DateOfRegistration.Value : DateTime.Now;

                // Only filter and orderBy are spliced into the text, and both are made from vetted
                // column names and fixed operators. Skip and Take stay bound parameters, and the
                // row count comes from the window function in the outer SELECT.
                var query = $@"select totalCount = COUNT(*) OVER(),* from (
                                   SELECT [Id]
                                      ,[Birim]
                                      ,[Isim]
                                      ,[ErpId]
                                      ,[KayitTarihi]
                                      ,[KayitYapan]
                                      ,[DuzeltmeTarihi]
                                      ,[DuzeltmeYapan]
                                      ,[Aktarildi]
                                      ,[DovizSimge]
                                  FROM [dbo].[DovizIsim]) AS RP1
                                  WHERE 1 = 1 " + filter + $@"
                                  order by {orderBy}
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                DataTable dt = await db.GetDataTable(query, parameters);
                // Maps each DataRow to a model. Birim, KayitTarihi and DuzeltmeTarihi become null
                // when the column converts to an empty string, which is what Convert.ToString
                // gives for DBNull. Aktarildi becomes false for DBNull. ErpId is cast to the
                // DovizIslemler.ErpSiraNo enum.
                var dovizIsims = dt.AsEnumerable().Select(s => new DovizIsimModel
                {
                    Id = Convert.ToInt32(s["Id"]),
                    Birim = String.IsNullOrEmpty(Convert.ToString(s["Birim"])) ? (int?)null : Convert.ToInt32(s["Birim"]),
                    Isim = Convert.ToString(s["Isim"]),
                    ErpId = (DovizIslemler.ErpSiraNo)Convert.ToInt32(s["ErpId"]),
                    KayitTarihi = !String.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? Convert.ToDateTime(s["KayitTarihi"]) : (DateTime?)null,
                    KayitYapan = Convert.ToString(s["KayitYapan"]),
                    DuzeltmeTarihi = !String.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? Convert.ToDateTime(s["DuzeltmeTarihi"]) : (DateTime?)null,
                    DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                    Aktarildi = s["Aktarildi"] != DBNull.Value && Convert.ToBoolean(s["Aktarildi"]),
                    DovizSimge = Convert.ToString(s["DovizSimge"])
                }).ToList();

                // Every row carries the same windowed totalCount, so the first row is enough. An
                // empty page, or a page past the end, reports 0 because no row comes back to read
                // it from.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;

                // Rounds up so that a partial last page counts. For example, 45 rows with PageSize
                // 20 give 2.25, which becomes 3 pages.
                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);


                PageInfoDto pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = dovizIsims.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage,
                };

                return new SuccessDataResult<List<DovizIsimModel>>(dovizIsims, pageInfo);
            }
            catch (Exception ex)
            {
                // Any failure, including a database error, is wrapped with the exception object
                // instead of being rethrown.
                return new ErrorDataResult<List<DovizIsimModel>>(ex);
            }
        }

        /// <summary>
        /// Inserts one DovizIsim row from the body. The order is model validation, then token, then
        /// the insert permission, then the write. KayitTarihi and KayitYapan come from the server
        /// clock and the token's user name, not from the body.
        /// </summary>
        [HttpPost]
        [Route("api/doviz/{token}/isim/kaydet")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> DovizIsimKaydet(string token, [FromBody] DovizIsimModel dovizIsim)
        {
            try
            {
                // Validation runs before the token check, so a malformed body is reported even
                // when the token is bad.
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;

                    // Flattens ModelState into field-to-messages pairs. The first non-empty
                    // message list supplies the headline description, and ModelHata is kept only
                    // when every list is empty.
                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());

                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                    {
                        description = errValues[0];
                    }

                    return new ErrorResult(err, description);
                }

                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Döviz İsim");
                    if (yetki != null)
                    {
                        // Only InsertIslem is consulted here. A missing permission record lets the
                        // insert through, as in the list action.
                        if (!yetki.InsertIslem)
                        {
                            return new ErrorDataResult<List<DovizIsimModel>>(Resources.Resource.YetkisizIslem);
                        }
                    }
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                // Keys carry the @ prefix the same way as query parameters. Db.Insert receives the
                // table name, this column map and the security model.
                data["@Isim"] = dovizIsim.Isim;
                data["@Birim"] = dovizIsim.Birim;
                data["@ErpId"] = dovizIsim.ErpId;
                data["@DovizSimge"] = dovizIsim.DovizSimge;
                data["@Aktarildi"] = dovizIsim.Aktarildi;
                data["@KayitTarihi"] = DateTime.Now;
                data["@KayitYapan"] = security.KullaniciAdi;
                int sonuc = await db.Insert(security, "DovizIsim", data);
                // A positive count from Insert is taken as success. Zero or a negative value gives
                // the generic KayitYapilamadi message.
                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message goes back to the caller, unlike the list actions,
                // which pass the whole exception.
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Updates an existing DovizIsim row chosen by the Id in the body. It follows the same
        /// validation, token and permission order as the insert, but checks UpdateIslem and
        /// confirms the row exists before writing.
        /// </summary>
        [HttpPut]
        [Route("api/doviz/{token}/isim/duzelt")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> DovizIsimDüzelt(string token, [FromBody] DovizIsimModel dovizIsim)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;

                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());

                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                    {
                        description = errValues[0];
                    }

                    return new ErrorResult(err, description);
                }

                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Döviz İsim");
                    if (yetki != null)
                    {
                        if (!yetki.UpdateIslem)
                        {
                            return new ErrorDataResult<List<DovizIsimModel>>(Resources.Resource.YetkisizIslem);
                        }
                    }
                }

                // The existence check runs first so that an unknown Id returns a DovizBulunamadi
                // message under the "Döviz" key, rather than the generic failure an update
                // matching no rows would give.
                bool sonucKontrol = false;
                MsSQLDatabase dbKontrol = new MsSQLDatabase();
                System.Collections.Hashtable parameters = new System.Collections.Hashtable();
                parameters["@Id"] = dovizIsim.Id;

                string query = "select Id from DovizIsim where Id = @Id";
                DataTable oznitelik = await dbKontrol.GetDataTable(query, parameters);
                if (oznitelik.Rows.Count > 0)
                {
                    sonucKontrol = true;
                }

                Dictionary<string, string[]> validate = new Dictionary<string, string[]>();
                if (!sonucKontrol)
                {
                    validate.Add("Döviz", new string[] { Resources.Resource.DovizBulunamadi });
                    return new ErrorResult(validate, Resources.Resource.Hata);
                }

                // A second MsSQLDatabase instance is used for the write. The lookup and the update
                // are separate calls, so a row deleted between them shows up as a zero count.
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                Hashtable where = new Hashtable();
                data["@Isim"] = dovizIsim.Isim;
                data["@Birim"] = dovizIsim.Birim;
                data["@ErpId"] = dovizIsim.ErpId;
                data["@DovizSimge"] = dovizIsim.DovizSimge;
                data["@Aktarildi"] = dovizIsim.Aktarildi;
                // Only the Duzeltme audit columns are set on update. KayitTarihi and KayitYapan
                // keep their original values because they are not in the data map.
                data["@DuzeltmeTarihi"] = DateTime.Now;
                data["@DuzeltmeYapan"] = security.KullaniciAdi;
                where["@Id"] = dovizIsim.Id;
                int sonuc = await db.Update("DovizIsim", data, where);
                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Deletes one DovizIsim row. The id comes from the query string, because the method has no
        /// [FromBody] parameter. It checks DeleteIslem, then confirms the row exists so that an
        /// unknown id gives DovizBulunamadi instead of a zero-count failure.
        /// </summary>
        [HttpDelete]
        [Route("api/doviz/{token}/isim/sil")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> DovizIsimiSil(string token, int id)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Döviz İsim");
                    if (yetki != null)
                    {
                        if (!yetki.DeleteIslem)
                        {
                            return new ErrorDataResult<List<DovizIsimModel>>(Resources.Resource.YetkisizIslem);
                        }
                    }
                }

                bool sonucKontrol = false;
                MsSQLDatabase dbKontrol = new MsSQLDatabase();
                System.Collections.Hashtable parameters = new System.Collections.Hashtable();
                parameters["@Id"] = id;

                string query = "select Id from DovizIsim where Id = @Id";
                DataTable oznitelik = await dbKontrol.GetDataTable(query, parameters);
                if (oznitelik.Rows.Count > 0)
                {
                    sonucKontrol = true;
                }

                Dictionary<string, string[]> validate = new Dictionary<string, string[]>();
                if (!sonucKontrol)
                {
                    validate.Add("Döviz", new string[] { Resources.Resource.DovizBulunamadi });
                    return new ErrorResult(validate, Resources.Resource.Hata);
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable wheres = new Hashtable();
                wheres["@Id"] = id;
                // The wheres map becomes the delete filter, and a count above zero is reported as
                // success.
                int sonuc = await db.Delete("DovizIsim", wheres);
                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.SilmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.SilmeYapilamadi + ": " + Resources.Resource.SilmeBeklenmeyenHata);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }
        #endregion

        #region DovizKur
        /// <summary>
        /// Lists the DovizKur rows of one calendar day, joined to DovizIsim for the currency name.
        /// tarih comes from the query string. Paging, sorting and search terms behave as in
        /// DovizIsimListesi, and the sortable and filterable names are the derived-table columns
        /// DovizIsimId, Isim, DovizAlis, DovizSatis, EffAlis, EffSatis and Tarih.
        /// </summary>
        [HttpPost]
        [Route("api/doviz/{token}/kur/liste")]
        [ResponseType(typeof(List<DovizKurModel>))]
        public async Task<IDataResult<List<DovizKurModel>>> DovizKurListesi(string token, DateTime tarih,[FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorDataResult<List<DovizKurModel>>(true, error);
                }

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Döviz İsim");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<List<DovizKurModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.DovizGoruntulemeYetkisiYok);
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
                        OrderColumn = "Isim",
                        Search = new List<SearchModel>()
                    };
                }

                var skip = (filters.Page - 1) * filters.PageSize;

                //order
                string multiOrder = "";
                if (String.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "Isim";
                }
                else
                {
                    multiOrder = String.Join(",", filters.OrderColumn.Split(',').Select(s => GecerliKolon(s.Trim()) ? s.Trim() : "Isim").Select(s => string.Format("{0} {1}", s.ToLower() == "stokadi" || s.ToLower() == "stokadı" ? "StokOrder" : s, filters.Order.ToString())));
                }


                var filter = "";
                string orderBy = !String.IsNullOrEmpty(multiOrder) ? multiOrder : string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());
                MsSQLDatabase db = new MsSQLDatabase();
                System.Collections.Hashtable parameters = new System.Collections.Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;

                foreach (var search in filters.Search)
                {
                    if (!GecerliKolon(search.Column))
                    {
                        continue;
                    }

                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;

                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "!=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">=", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            filter += string.Format(" AND ({0} {1} @{2} AND @{3}2)", search.Column, "between", search.Column, search.Column);
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "IN", InParametreleri(parameters, search));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParametreleri(parameters, search));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;

                        default:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                // The day is a bound parameter inside the inner query, unlike the vetted filter
                // text added after it.
                parameters["@Tarih"] = tarih;

                // CAST(k.Tarih AS DATE) drops the time of day, so a stored rate at any hour
                // matches @Tarih. WITH(NOLOCK) reads both tables without taking shared locks.
                var query = $@"select totalCount = COUNT(*) OVER(),* from (
                                   SELECT i.Id AS DovizIsimId
                                	  ,i.Isim
                                      ,[DovizAlis]
                                      ,[DovizSatis]
                                      ,[EffAlis]
                                      ,[EffSatis]
                                      ,Tarih
                                  FROM [dbo].[DovizKur] k WITH(NOLOCK)
                                  INNER JOIN dbo.DovizIsim i WITH(NOLOCK) ON k.DovizIsimId = i.Id
                                  WHERE CAST(k.Tarih AS DATE) = @Tarih) AS RP1
                                  WHERE 1 = 1 " + filter + $@"
                                  order by {orderBy}
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                DataTable dt = await db.GetDataTable(query, parameters);
                // Rate columns are read with Convert.ToDecimal and Tarih with Convert.ToDateTime
                // directly, with no empty-value branch like the one in the name list.
                var dovizKur = dt.AsEnumerable().Select(s => new DovizKurModel
                {
                    Tarih = Convert.ToDateTime(s["Tarih"]),
                    DovizIsimId = Convert.ToInt32(s["DovizIsimId"]),
                    DovizIsim = Convert.ToString(s["Isim"]),
                    DovizAlis = Convert.ToDecimal(s["DovizAlis"]),
                    DovizSatis = Convert.ToDecimal(s["DovizSatis"]),
                    EffAlis = Convert.ToDecimal(s["EffAlis"]),
                    EffSatis = Convert.ToDecimal(s["EffSatis"])
                }).ToList();

                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;

                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);


                PageInfoDto pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = dovizKur.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage,
                };

                return new SuccessDataResult<List<DovizKurModel>>(dovizKur, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<DovizKurModel>>(ex);
            }
        }

        /// <summary>
        /// Saves the rates of one currency for one Tarih as an insert or an update. The pair Tarih
        /// plus DovizIsimId identifies the row, and the four rate values are the data written.
        /// </summary>
        [HttpPost]
        [Route("api/doviz/{token}/kur/kaydet")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> DovizKurKaydet(string token, [FromBody] DovizKurModel dovizKur)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;

                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());

                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                    {
                        description = errValues[0];
                    }

                    return new ErrorResult(err, description);
                }

                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Döviz Kur");
                    if (yetki != null)
                    {
                        if (!yetki.InsertIslem)
                        {
                            return new ErrorDataResult<List<DovizIsimModel>>(Resources.Resource.YetkisizIslem);
                        }
                    }
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                // parameters does two jobs: it is the lookup filter, and it is passed unchanged as
                // the where map of the update.
                Hashtable parameters = new Hashtable();
                int sonuc = 0;
                parameters["@Tarih"] = dovizKur.Tarih;
                parameters["@DovizIsimId"] = dovizKur.DovizIsimId;
                data["@DovizAlis"] = dovizKur.DovizAlis;
                data["@DovizSatis"] = dovizKur.DovizSatis;
                data["@EffAlis"] = dovizKur.EffAlis;
                data["@EffSatis"] = dovizKur.EffSatis;
                // Unlike the list query, this lookup compares Tarih exactly, without casting to
                // DATE. The stored value and the posted one must match including the time part for
                // an existing row to be found.
                var query = "SELECT * FROM DovizKur WITH(NOLOCK) WHERE Tarih = @Tarih AND DovizIsimId = @DovizIsimId";
                DataTable dt = await db.GetDataTable(query, parameters);
                if (dt.Rows.Count > 0)
                {
                    // An existing row has only its four rate columns overwritten. The key columns
                    // stay out of data, because they already match.
                    sonuc = await db.Update("DovizKur", data, parameters);
                }
                else
                {
                    // A new row needs the key columns too, so they are copied into data only on
                    // the insert path.
                    data["@Tarih"] = dovizKur.Tarih;
                    data["@DovizIsimId"] = dovizKur.DovizIsimId;
                    sonuc = await db.Insert(security, "DovizKur", data);
                }
                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the DovizKur row for one DovizIsimId and exact Tarih, both taken from the query
        /// string, after checking DeleteIslem and that the row exists.
        /// </summary>
        [HttpDelete]
        [Route("api/doviz/{token}/kur/sil")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> DovizKurSil(string token, int dovizIsimId, DateTime tarih)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Döviz Kur");
                    if (yetki != null)
                    {
                        if (!yetki.DeleteIslem)
                        {
                            return new ErrorDataResult<List<DovizIsimModel>>(Resources.Resource.YetkisizIslem);
                        }
                    }
                }

                bool sonucKontrol = false;
                MsSQLDatabase dbKontrol = new MsSQLDatabase();
                System.Collections.Hashtable parameters = new System.Collections.Hashtable();
                parameters["@Tarih"] = tarih;
                parameters["@DovizIsimId"] = dovizIsimId;
                // Uses the same exact Tarih comparison as DovizKurKaydet, so the time part must
                // match the stored one.
                var query = "SELECT * FROM DovizKur WITH(NOLOCK) WHERE Tarih = @Tarih AND DovizIsimId = @DovizIsimId";
                DataTable oznitelik = await dbKontrol.GetDataTable(query, parameters);
                if (oznitelik.Rows.Count > 0)
                {
                    sonucKontrol = true;
                }

                Dictionary<string, string[]> validate = new Dictionary<string, string[]>();
                if (!sonucKontrol)
                {
                    validate.Add("Döviz", new string[] { Resources.Resource.DovizBulunamadi });
                    return new ErrorResult(validate, Resources.Resource.Hata);
                }

                MsSQLDatabase db = new MsSQLDatabase();
                // The same parameters table that found the row is reused as the delete filter, so
                // exactly the checked key pair is removed.
                int sonuc = await db.Delete("DovizKur", parameters);
                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.SilmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.SilmeYapilamadi + ": " + Resources.Resource.SilmeBeklenmeyenHata);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Downloads rates for tarih and writes them to DovizKur. DovizKaynak selects the source: 1
        /// reads XML from the TcmbKurAdresi setting, and 2 scrapes an HTML table from the
        /// HaremAltinKurAdresi setting. Any other value writes nothing, so sonuc stays 0 and the
        /// generic KayitYapilamadi error is returned. Reading rights are checked with ReadIslem on
        /// "Döviz Kur".
        /// </summary>
        [HttpPost]
        [Route("api/doviz/{token}/kur/getir")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> DovizKurGetir(string token, int DovizKaynak, DateTime tarih)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;

                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());

                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                    {
                        description = errValues[0];
                    }

                    return new ErrorResult(err, description);
                }

                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Döviz Kur");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<List<DovizIsimModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.DovizGoruntulemeYetkisiYok);
                        }
                    }
                }

                // sonuc is overwritten by each insert or update in the loops, so the final success
                // check reflects only the last write made, not every currency.
                int sonuc = 0;
                ParametreIslemleri _parametreIslemleri = new ParametreIslemleri();
                GenelParametreler _genelParametreler = new GenelParametreler();
                List<DovizKurKaynakDTO> dovizKurKaynaks = new List<DovizKurKaynakDTO>();
                MsSQLDatabase dbMSSQL = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                if (Convert.ToInt32(DovizKaynak) == 1)
                {
                    // For the current day the feed's today.xml is used. Any other day builds a
                    // path of the form yyyyMM/ddMMyyyy.xml from tarih, so the month folder comes
                    // first and the full day file second.
                    var today = ConfigurationManager.AppSettings["TcmbKurAdresi"] + "today.xml";
                    if (DateTime.Now.Date != tarih.Date)
                    {
                        today = ConfigurationManager.AppSettings["TcmbKurAdresi"] + $"{tarih:yyyyMM}/{tarih:ddMMyyyy}.xml";
                    }
                    try
                    {
                        // GetStringAsync throws on a non-success HTTP status. The outer catch of
                        // this branch then returns the KurGetirTcmbHata message.
                        var response = await _httpClient.GetStringAsync(today);
                        var xmlDoc = XDocument.Parse(response);
                        // Each Currency element gives one entry. Isim comes from its CurrencyCode
                        // attribute, and the four rates come from the ForexBuying, ForexSelling,
                        // BanknoteBuying and BanknoteSelling child elements, as strings. A missing
                        // element leaves that field null.
                        var dovizKursHarems = xmlDoc.Descendants("Currency").Select(x => new DovizKurHaremAltinDTO
                        {
                            Isim = x.Attribute("CurrencyCode")?.Value,
                            Alis = x.Element("ForexBuying")?.Value,
                            Satis = x.Element("ForexSelling")?.Value,
                            EffAlis = x.Element("BanknoteBuying")?.Value,
                            EffSatis = x.Element("BanknoteSelling")?.Value
                        }).ToList();
                        // A feed with no Currency elements stops here, before anything is written.
                        if (dovizKursHarems.Count == 0)
                        {
                            return new ErrorResult(Resources.Resource.KurGetirBasarisiz);
                        }

                        // Walks every stored DovizIsim row and looks its ErpId up in DovizKodBul.
                        // A row whose ErpId has no code, or whose code appears in no feed entry,
                        // is skipped without a write.
                        var dtDoviz = await DovizIslemler.DovizIsimleriGetir();
                        foreach (DataRow dr in dtDoviz.Rows)
                        {
                            try
                            {
                                int dovizSiraNo = Convert.ToInt32(dr["ErpId"]);
                                string dovizKod = DovizKodBul(dovizSiraNo);
                                // The match uses Contains, not equality, so a code is found inside
                                // a longer CurrencyCode value as well. The first matching entry
                                // supplies all four rates in the lines below.
                                if (!string.IsNullOrEmpty(dovizKod) && dovizKursHarems.Any(q => q.Isim.Contains(dovizKod)))
                                {
                                    var banknoteSelling = dovizKursHarems.FirstOrDefault(q => q.Isim.Contains(dovizKod)).EffSatis;
                                    var banknoteBuying = dovizKursHarems.FirstOrDefault(q => q.Isim.Contains(dovizKod)).EffAlis;
                                    var forexSelling = dovizKursHarems.FirstOrDefault(q => q.Isim.Contains(dovizKod)).Satis;
                                    var forexBuying = dovizKursHarems.FirstOrDefault(q => q.Isim.Contains(dovizKod)).Alis;

                                    // Fresh tables are made for each currency. Reusing the
                                    // previous ones would carry over the key columns that the
                                    // insert path adds to data.
                                    data = new Hashtable();
                                    parameters = new Hashtable();
                                    // The lookup uses tarih.Date, so the stored Tarih is midnight.
                                    // DovizKurKaydet and DovizKurSil compare Tarih exactly, so
                                    // they match these rows only when given the same midnight
                                    // value.
                                    parameters["@Tarih"] = tarih.Date;
                                    parameters["@DovizIsimId"] = Convert.ToInt32(dr["Id"]);
                                    // Convert.ToDecimal parses with the thread's current culture.
                                    // Swapping the dot for a comma means a value such as 34.5 is
                                    // read with a comma as the decimal separator, so the result
                                    // depends on that culture. A null rate string throws here, and
                                    // the catch below it ends the whole call.
                                    data["@DovizAlis"] = Convert.ToDecimal(forexBuying.Replace(".",","));
                                    data["@DovizSatis"] = Convert.ToDecimal(forexSelling.Replace(".",","));
                                    data["@EffAlis"] = Convert.ToDecimal(banknoteBuying.Replace(".",","));
                                    data["@EffSatis"] = Convert.ToDecimal(banknoteSelling.Replace(".",","));
                                    var query = "SELECT * FROM DovizKur WITH(NOLOCK) WHERE Tarih = @Tarih AND DovizIsimId = @DovizIsimId";
                                    DataTable dt = await dbMSSQL.GetDataTable(query, parameters);
                                    if (dt.Rows.Count > 0)
                                    {
                                        // Existing rows for this currency and day get their four
                                        // rates overwritten. Otherwise the key columns are added
                                        // and a new row is inserted, the same upsert as
                                        // DovizKurKaydet.
                                        sonuc = await dbMSSQL.Update("DovizKur", data, parameters);
                                    }
                                    else
                                    {
                                        data["@Tarih"] = tarih.Date;
                                        data["@DovizIsimId"] = Convert.ToInt32(dr["Id"]);
                                        sonuc = await dbMSSQL.Insert(security, "DovizKur", data);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // The first failing currency ends the action with an error, and
                                // the exception is passed as the format argument. Rows already
                                // written for earlier currencies in this loop are kept.
                                return new ErrorResult(string.Format(Resources.Resource.KurGetirDövizGüncellemeHata, ex));
                            }
                        }

                    }
                    catch(Exception ex)
                    {
                        // Catches download, XML parsing and lookup failures for this source and
                        // returns them with the exception as the format argument. A return from
                        // inside the loop passes through unchanged.
                        return new ErrorResult(string.Format(Resources.Resource.KurGetirTcmbHata, ex));
                    }
                }
                else if (Convert.ToInt32(DovizKaynak) == 2)
                {
                    try
                    {
                        // The second source is scraped, not parsed. The page at
                        // HaremAltinKurAdresi is fetched as text and searched with the regular
                        // expression below.
                        string url = ConfigurationManager.AppSettings["HaremAltinKurAdresi"];
                        string html = await _httpClient.GetStringAsync(url);

                        // Regex pattern for extracting data from the HTML
                        string pattern = @"<tr>\s*<td><span[^>]*>(?<Isim>.*?)</span></td>\s*<td><span[^>]*>(?<Tarih>.*?)</span></td>\s*<td><span[^>]*>(?<Alis>.*?)</span></td>\s*<td><span[^>]*>(?<Satis>.*?)</span></td>\s*</tr>";
                        // Each match is one table row of four cells. The named groups Isim, Tarih,
                        // Alis and Satis take the text inside the span of each cell, in that
                        // order, and the row's Tarih cell is not used afterwards.
                        Regex regex = new Regex(pattern);
                        var matches = regex.Matches(html);

                        // Only the name, buy and sell values are kept, trimmed. EffAlis and
                        // EffSatis stay unset for this source.
                        var dovizKursHarems = matches.Cast<Match>().Select(match => new DovizKurHaremAltinDTO
                        {
                            Isim = match.Groups["Isim"].Value.Trim(),
                            Alis = match.Groups["Alis"].Value.Trim(),
                            Satis = match.Groups["Satis"].Value.Trim()
                        }).ToList();

                        // No matching rows on the page ends the action with KurGetirBasarisiz
                        // before any write.
                        if (dovizKursHarems.Count == 0)
                        {
                            return new ErrorResult(Resources.Resource.KurGetirBasarisiz);
                        }

                        var dtDoviz = await DovizIslemler.DovizIsimleriGetir();
                        foreach (System.Data.DataRow dr in dtDoviz.Rows)
                        {
                            try
                            {
                                var dovizSiraNo = Convert.ToInt32(dr["ErpId"]);
                                var dovizKod = DovizKodBul(dovizSiraNo);
                                // Unlike the first source, a code is accepted without first
                                // checking that the page has it. The lookups below compare the row
                                // name with "TRY" removed to the code exactly.
                                if (!String.IsNullOrEmpty(dovizKod))
                                {
                                    // The forex and banknote columns both receive the page's
                                    // single Satis and Alis values, because this source has one
                                    // buy and one sell figure per row. When no row matches the
                                    // code, reading Satis throws and the empty catch further down
                                    // skips that currency.
                                    var banknoteSelling = dovizKursHarems.FirstOrDefault(q => q.Isim.Replace("TRY", "") == dovizKod).Satis;
                                    var banknoteBuying = dovizKursHarems.FirstOrDefault(q => q.Isim.Replace("TRY", "") == dovizKod).Alis;
                                    var forexSelling = dovizKursHarems.FirstOrDefault(q => q.Isim.Replace("TRY", "") == dovizKod).Satis;
                                    var forexBuying = dovizKursHarems.FirstOrDefault(q => q.Isim.Replace("TRY", "") == dovizKod).Alis;
                                    // As in the first source, fresh tables are made for each
                                    // currency before the upsert.
                                    data = new Hashtable();
                                    parameters = new Hashtable();
                                    parameters["@Tarih"] = tarih.Date;
                                    parameters["@DovizIsimId"] = Convert.ToInt32(dr["Id"]);
                                    // The same dot-to-comma swap and culture-dependent parse as
                                    // the first source. Here a parse failure only skips this
                                    // currency, because this loop's catch is empty.
                                    data["@DovizAlis"] = Convert.ToDecimal(forexBuying.Replace(".", ","));
                                    data["@DovizSatis"] = Convert.ToDecimal(forexSelling.Replace(".", ","));
                                    data["@EffAlis"] = Convert.ToDecimal(banknoteBuying.Replace(".", ","));
                                    data["@EffSatis"] = Convert.ToDecimal(banknoteSelling.Replace(".", ","));
                                    var query = "SELECT * FROM DovizKur WITH(NOLOCK) WHERE Tarih = @Tarih AND DovizIsimId = @DovizIsimId";
                                    DataTable dt = await dbMSSQL.GetDataTable(query, parameters);
                                    if (dt.Rows.Count > 0)
                                    {
                                        sonuc = await dbMSSQL.Update("DovizKur", data, parameters);
                                    }
                                    else
                                    {
                                        data["@Tarih"] = tarih.Date;
                                        data["@DovizIsimId"] = Convert.ToInt32(dr["Id"]);
                                        sonuc = await dbMSSQL.Insert(security, "DovizKur", data);
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }

                    }
                    catch
                    {

                    }
                }
                // Reached after either source, or with no source at all. Success depends only on
                // whether the last write reported a positive count.
                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        #endregion
        /// <summary>
        /// Maps an ErpId number to a code string through a fixed table. Numbers 1 to 34 each have
        /// an entry, for example 1 gives "USD" and 20 gives "EUR". Any other number gives an empty
        /// string, which DovizKurGetir treats as "no rate to fetch" for that currency.
        /// </summary>
        private string DovizKodBul(int siraNo)
        {
            var dovizKod = "";
            switch (siraNo)
            {
                case 1:
                    dovizKod = "USD";
                    break;
                case 2:
                    dovizKod = "CAD";
                    break;
                case 3:
                    dovizKod = "SDR";
                    break;
                case 4:
                    dovizKod = "ATS";
                    break;
                case 5:
                    dovizKod = "BEF";
                    break;
                case 6:
                    dovizKod = "DKK";
                    break;
                case 7:
                    dovizKod = "DEM";
                    break;
                case 8:
                    dovizKod = "FRF";
                    break;
                case 9:
                    dovizKod = "NLG";
                    break;
                case 10:
                    dovizKod = "IEP";
                    break;
                case 11:
                    dovizKod = "SEK";
                    break;
                case 12:
                    dovizKod = "CHF";
                    break;
                case 13:
                    dovizKod = "ITL";
                    break;
                case 14:
                    dovizKod = "LUF";
                    break;
                case 15:
                    dovizKod = "NOK";
                    break;
                case 16:
                    dovizKod = "JPY";
                    break;
                case 17:
                    dovizKod = "SAR";
                    break;
                case 18:
                    dovizKod = "KWD";
                    break;
                case 19:
                    dovizKod = "AUD";
                    break;
                case 20:
                    dovizKod = "EUR";
                    break;
                case 21:
                    dovizKod = "GBP";
                    break;
                case 22:
                    dovizKod = "FIM";
                    break;
                case 23:
                    dovizKod = "ESP";
                    break;
                case 24:
                    dovizKod = "PTE";
                    break;
                case 25:
                    dovizKod = "IRR";
                    break;
                case 26:
                    dovizKod = "GRD";
                    break;
                case 27:
                    dovizKod = "FYD";
                    break;
                case 28:
                    dovizKod = "JOD";
                    break;
                case 29:
                    dovizKod = "BGN";
                    break;
                case 30:
                    dovizKod = "RON";
                    break;
                case 31:
                    dovizKod = "ILS";
                    break;
                case 32:
                    dovizKod = "AYLIK";
                    break;
                case 33:
                    dovizKod = "RUB";
                    break;
                case 34:
                    dovizKod = "CNY";
                    break;
            }
            // The empty default flows back unchanged for unknown numbers, and the callers check it
            // with IsNullOrEmpty.
            return dovizKod;
        }

        /// <summary>
        /// Accepts only a non-empty string made entirely of word characters, which are letters,
        /// digits and underscore under .NET's Unicode rules. For example, "Isim" and "DovizAlis"
        /// pass, while "Isim DESC", "a.b" and "x;y" fail. Callers splice a passing name into SQL
        /// text, so this check guards every column name and sort key that does not come from a
        /// fixed literal.
        /// </summary>
        private static bool GecerliKolon(string kolon)
        {
            return !string.IsNullOrEmpty(kolon) && Regex.IsMatch(kolon, @"^\w+$");
        }

        /// <summary>
        /// Splits search.Value on commas and binds each part, untrimmed, as its own parameter. It
        /// returns the comma-joined parameter names to place inside the IN (...) list. A null Value
        /// throws here, and the calling action's catch turns that into an error result.
        /// </summary>
        private static string InParametreleri(Hashtable parameters, SearchModel search)
        {
            var degerler = search.Value.Split(',');
            var isimler = new List<string>();
            foreach (var deger in degerler)
            {
                // Names include the table's current Count, which grows with every addition, so
                // they cannot clash. For example, with only @Skip and @Take present, Value "1,2"
                // on Birim adds @Birim_In2 and @Birim_In3.
                var isim = "@" + search.Column + "_In" + parameters.Count;
                parameters[isim] = deger;
                isimler.Add(isim);
            }
            return string.Join(",", isimler);
        }

        /// <summary>
        /// One HttpClient is created for the whole class and reused by every DovizKurGetir call,
        /// instead of a new client for each request.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

    }
}
