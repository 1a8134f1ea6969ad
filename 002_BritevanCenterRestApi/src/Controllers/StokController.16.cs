/*
 * Serves the recipe (bill of materials) endpoints of the stock API: a paged, filtered list of one
 * product's components, creation of a recipe header with its components, update of a header with
 * update-or-insert of components, and deletion of a whole recipe or a single component. Every
 * endpoint follows the same order: model validation where a body is posted, token check through
 * Helper.TokenKontrol, then a per-user "Reçete" permission check that admins skip. After that,
 * parameter Hashtables are built and handed to MsSQLDatabase for a query or a transaction. Two
 * private helpers build an inline-text spreadsheet cell and turn a cell reference into a
 * zero-based column index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System.Drawing.Imaging;
using static Britevan.Center.RestApi.Models.Genel.SearchModel;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using DocumentFormat.OpenXml.Spreadsheet;


namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {


        #region Recete

        /// <summary>
        /// The product code arrives as a simple parameter outside the route template, while paging,
        /// ordering and search conditions come in the body. The result carries the current page of
        /// components plus page counts taken from a windowed total.
        /// </summary>
        [Route("api/stok/{token}/recete/oku")]
        [HttpPost]
        [ResponseType(typeof(List<ReceteBilesenModel>))]
        public IDataResult<List<ReceteBilesenModel>> GetReceteOku(string token, string mamulKodu, [FromBody] FilterModel filters)
        {
            // Any exception, including database errors, is caught below and returned as an
            // ErrorDataResult rather than thrown to the caller.
            try
            {

                string message = "";
                SecurityModel security;
                // TokenKontrol reports failure by leaving security null and putting the reason in
                // message, so the null test below is the only gate on the token.
                Helper.TokenKontrol(token, out message, out security);
                if (security == null)
                {
                    return new ErrorDataResult<List<ReceteBilesenModel>>(true, message);
                }

                YetkiModel yetki = null;
                if (!security.Admin)
                {
                    // A null permission record passes the check; only a record that exists with
                    // ReadIslem false blocks the read.
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Reçete");
                    if (yetki != null && !yetki.ReadIslem)
                    {
                        return new ErrorDataResult<List<ReceteBilesenModel>>(Resources.Resource.YetkisizIslem);
                    }
                }

                // A missing body is treated as the first page of 20 rows ordered by Id ascending
                // with no search conditions.
                if (filters == null)
                {
                    filters = new FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "Id",
                        Search = new List<SearchModel>()
                        {
                        }
                    };
                }

                // Zero-based row offset for OFFSET: page 3 with a page size of 20 gives (3 - 1) *
                // 20 = 40 rows skipped.
                var skip = (filters.Page - 1) * filters.PageSize;

                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "Id";
                }

                // The order column is pasted into the SQL text, not bound as a parameter, so
                // anything that is not an identifier (dots allowed, for names such as
                // ReceteBilesen.Miktar) falls back to Id.
                if (!Regex.IsMatch(filters.OrderColumn, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                {
                    filters.OrderColumn = "Id";
                }

                var sqlFilters = "";
                // Order is an enum, so ToString yields its member name, for example "Id ASC".
                var sqlOrder = $"{filters.OrderColumn} {filters.Order.ToString()}";
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                // MamulKodu, Skip and Take are always bound; search conditions add their own keys
                // to the same Hashtable as they are read.
                ht["@MamulKodu"] = mamulKodu;
                ht["@Skip"] = skip;
                ht["@Take"] = filters.PageSize;
                // Each search condition appends " AND column op @param" to sqlFilters and stores
                // its value under the matching key in ht, so the column name is the only user text
                // placed into the SQL itself.
                foreach (var item in filters.Search)
                {
                    // Columns that are not plain identifiers are skipped silently rather than
                    // rejected; unlike the order column, dots are not allowed here.
                    if (!Regex.IsMatch(item.Column ?? "", @"^[A-Za-z_][A-Za-z0-9_]*$"))
                    {
                        continue;
                    }

                    switch (item.Operator)
                    {
                        case FilterOperator.Equals:
                            {
                                sqlFilters += $" AND {item.Column} {"="} @{item.Column}";
                                ht[$"@{item.Column}"] = item.Value;
                                break;
                            }
                        case FilterOperator.DoesNotEqual:
                            {
                                sqlFilters += $" AND {item.Column} {"!="} @{item.Column}";
                                ht[$"@{item.Column}"] = item.Value;
                                break;
                            }
                        case FilterOperator.LessThan:
                            {
                                // Less-than and less-than-or-equal use the _lt and _lte suffixes,
                                // so a lower and an upper bound on the same column get different
                                // parameter names.
                                sqlFilters += $" AND {item.Column} {"<"} @{item.Column}_lt";
                                ht[$"@{item.Column}_lt"] = item.Value;
                                break;
                            }
                        case FilterOperator.GreaterThan:
                            {
                                // Both GreaterThan and GreaterThanOrEqualTo bind to the _Min
                                // suffix.
                                sqlFilters += $" AND {item.Column} {">"} @{item.Column}_Min";
                                ht[$"@{item.Column}_Min"] = item.Value;
                                break;
                            }
                        case FilterOperator.LessThanOrEqualTo:
                            {
                                sqlFilters += $" AND {item.Column} {"<="} @{item.Column}_lte";
                                ht[$"@{item.Column}_lte"] = item.Value;
                                break;
                            }
                        case FilterOperator.GreaterThanOrEqualTo:
                            {
                                sqlFilters += $" AND {item.Column} {">="} @{item.Column}_Min";
                                ht[$"@{item.Column}_Min"] = item.Value;
                                break;
                            }
                        case FilterOperator.Between:
                            {
                                // Value is the lower bound and Value2 the upper; for column Miktar
                                // the text becomes "AND (Miktar between @Miktar AND @Miktar2)".
                                sqlFilters += $" AND ({item.Column} {"between"} @{item.Column} AND @{item.Column}2)";
                                ht[$"@{item.Column}"] = item.Value;
                                ht[$"@{item.Column + "2"}"] = item.Value2;
                                break;
                            }
                        case FilterOperator.Contains:
                            {
                                sqlFilters += $" AND {item.Column} {"like"} @{item.Column}";
                                // Adding a char to a string concatenates, so a Value of "abc" is
                                // bound as "%abc%".
                                ht[$"@{item.Column}"] = '%' + item.Value + '%';
                                break;
                            }
                        case FilterOperator.In:
                            {
                                // The comma-separated value yields one numbered parameter per
                                // item: column Tip with "A,B,C" gives "Tip IN
                                // (@Tip_0,@Tip_1,@Tip_2)". Items are not trimmed, so "A, B" binds
                                // " B" with its leading space.
                                var inValues = item.Value.Split(',');
                                var inParams = new List<string>();
                                for (int i = 0; i < inValues.Length; i++)
                                {
                                    inParams.Add($"@{item.Column}_{i}");
                                    ht[$"@{item.Column}_{i}"] = inValues[i];
                                }
                                sqlFilters += $" AND {item.Column} {"IN"} ({String.Join(",", inParams)})";
                                break;
                            }
                        case FilterOperator.NotIn:
                            {
                                // Built the same way as In, with the same _0, _1 parameter names,
                                // only with NOT IN.
                                var notInValues = item.Value.Split(',');
                                var notInParams = new List<string>();
                                for (int i = 0; i < notInValues.Length; i++)
                                {
                                    notInParams.Add($"@{item.Column}_{i}");
                                    ht[$"@{item.Column}_{i}"] = notInValues[i];
                                }
                                sqlFilters += $" AND {item.Column} {"NOT IN"} ({String.Join(",", notInParams)})";
                                break;
                            }
                        case FilterOperator.StartWith:
                            {
                                sqlFilters += $" AND {item.Column} {"like"} @{item.Column}";
                                // Prefix match: "abc" is bound as "abc%".
                                ht[$"@{item.Column}"] = item.Value + '%';
                                break;
                            }
                        case FilterOperator.EndWith:
                            {
                                sqlFilters += $" AND {item.Column} {"like"} @{item.Column}";
                                // Suffix match: "abc" is bound as "%abc".
                                ht[$"@{item.Column}"] = '%' + item.Value;
                                break;
                            }
                        default:
                            {
                                // Any operator not listed above is treated as equality.
                                sqlFilters += $" AND {item.Column} = @{item.Column}";
                                ht[$"@{item.Column}"] = item.Value;
                                break;
                            }
                    }
                }
                // COUNT(*) OVER() is evaluated before OFFSET/FETCH, so every returned row carries
                // the total number of matching rows, not just the page size. The CASE picks the
                // component's unit from the stock card's first, second or third unit column
                // according to the stored index 0, 1 or 2; any other index gives an empty string.
                var query = @"SELECT 
    ReceteBilesen.Id,
    ReceteBilesen.OpersayonNo,
    ReceteBilesen.HammaddeKodu,
    StokKarti.StokAdi,
    ReceteBilesen.Miktar,
    (CASE WHEN ReceteBilesen.OlcuBirim = 0 THEN StokKarti.OlcuBirim1  
          WHEN ReceteBilesen.OlcuBirim = 1 THEN StokKarti.OlcuBirim2
          WHEN ReceteBilesen.OlcuBirim = 2 THEN StokKarti.OlcuBirim3
     ELSE '' END) AS OlcuBirimi,  
    ReceteBilesen.Aciklama,
    ReceteBilesen.StokMaliyet,
    ReceteBilesen.MiktarSabitle,
    totalCount = COUNT(*) OVER()
FROM ReceteBilesen  WITH(NOLOCK) INNER JOIN StokKarti  WITH(NOLOCK) ON ReceteBilesen.HammaddeKodu = StokKarti.StokKodu  
WHERE MamulKodu = @MamulKodu " + sqlFilters + @"
order by " + sqlOrder + @"
OFFSET     @Skip ROWS    
FETCH NEXT @Take ROWS ONLY;";

                // The product name is looked up once and copied into every returned row rather
                // than joined into the query.
                var mamulAdi = StokIslemler.StokAdiBul(mamulKodu);
                var dt = db.GetDataTable(query, ht);
                // Each DataRow is mapped field by field; StokMaliyet and MiktarSabitle are
                // returned as strings whatever their column type.
                var data = dt.AsEnumerable().Select(s => new ReceteBilesenModel()
                {
                    Id = Convert.ToInt32(s["Id"]),
                    MamulKodu = mamulKodu,
                    MamulAdi = mamulAdi,
                    HammaddeKodu = Convert.ToString(s["HammaddeKodu"]),
                    HammaddeAdi = Convert.ToString(s["StokAdi"]),
                    Miktar = Convert.ToDecimal(s["Miktar"]),
                    OlcuBirim = Convert.ToString(s["OlcuBirimi"]),
                    StokMaliyet = Convert.ToString(s["StokMaliyet"]),
                    MiktarSabitle = Convert.ToString(s["MiktarSabitle"]),
                    OpersayonNo = Convert.ToInt32(s["OpersayonNo"]),
                    Aciklama = Convert.ToString(s["Aciklama"])
                }).ToList();

                // The total is read from the first row; an empty page, including a page past the
                // end, reports a total of 0.
                var totalcount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // Page count rounds up: 45 matching rows at 20 per page gives 45 / 20.0 = 2.25, so
                // 3 pages.
                var totalpage = (int)Math.Ceiling((totalcount / (double)filters.PageSize));
                var pageInfo = new PageInfoDto()
                {
                    CurrentPage = filters.Page,
                    PageSize = data.Count,
                    TotalCount = totalcount,
                    TotalPage = totalpage
                };
                return new SuccessDataResult<List<ReceteBilesenModel>>(data, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<ReceteBilesenModel>>(ex);
            }
        }

        /// <summary>
        /// Creates a recipe: one Recete header row for the product plus one ReceteBilesen row per
        /// component, all written in a single InsertTransaction call.
        /// </summary>
        [Route("api/stok/{token}/recete/kaydet")]
        [HttpPost]
        [ResponseType(typeof(Result))]
        public IResult ReceteKaydet(string token, [FromBody] ReceteModel recete)
        {
            try
            {
                // Validation errors are flattened into field name → messages; the first non-empty
                // message becomes the headline text, otherwise the generic ModelHata text stays.
                if (!ModelState.IsValid)
                {
                    var modelMessage = Resources.Resource.ModelHata;
                    var modelErrors = ModelState.ToDictionary(
                        kvp => kvp.Key,
                        kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                    );

                    var first = modelErrors.Values.FirstOrDefault(q => q.Length > 0);
                    if (first != null)
                    {
                        modelMessage = first[0];
                    }

                    return new ErrorResult(modelErrors, modelMessage);
                }

                string message = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out message, out security);
                if (security == null)
                {
                    return new ErrorResult(true, message);
                }

                YetkiModel yetki = null;
                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Reçete");
                    // Creating a recipe requires InsertIslem; as with reads, a null permission
                    // record lets the call through.
                    if (yetki != null && !yetki.InsertIslem)
                    {
                        return new ErrorResult(Resources.Resource.YetkisizIslem);
                    }
                }

                #region Kontroller

                Dictionary<string, string[]> errors = new Dictionary<string, string[]>();
                // Both the product code and every component code must already exist as stock
                // codes; the first unknown code stops the request with that field's error, and
                // nothing is written.
                if (!StokIslemler.StokKoduKontrol(recete.StokKodu))
                {
                    errors.Add("Recete.StokKodu", new string[] { Resources.Resource.StokKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                foreach (var item in recete.Bilesens)
                {
                    if (!StokIslemler.StokKoduKontrol(item.HammaddeKodu))
                    {
                        errors.Add("ReceteBilesen.HammaddeKodu", new string[] { Resources.Resource.StokKoduBulunamadi });
                        return new ErrorResult(errors, Resources.Resource.Hata);
                    }
                }

                #endregion

                List<InsertList> insertList = new List<InsertList>();
                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable ht_recete = new Hashtable();
                ht_recete["@StokKodu"] = recete.StokKodu;
                // The header is always stored as a finished product (MamulMu true) and not as a
                // component (BilesenMi false).
                ht_recete["@MamulMu"] = true;
                ht_recete["@BilesenMi"] = false;
                ht_recete["@OtoRecete"] = recete.OtoRecete;
                ht_recete["@FormulToplami"] = recete.FormulToplami;
                ht_recete["@OlcuBirim"] = recete.OlcuBirim;
                // Audit fields come from the server clock and the token's user; company and branch
                // codes are always taken from the token, never from the request body.
                ht_recete["@KayitTarihi"] = DateTime.Now;
                ht_recete["@KayitYapan"] = security.KullaniciAdi;
                ht_recete["@AltKirilim"] = "";
                ht_recete["@SirketKodu"] = security.SirketKodu;
                ht_recete["@SubeKodu"] = security.SubeKodu;
                insertList.Add(new InsertList()
                {
                    TableName = "Recete",
                    Data = ht_recete
                });

                foreach (var item in recete.Bilesens)
                {
                    Hashtable ht_receteBilesen = new Hashtable();
                    // Components are linked to their recipe by the product code (MamulKodu), not
                    // by the header's Id.
                    ht_receteBilesen["@MamulKodu"] = recete.StokKodu;
                    ht_receteBilesen["@HammaddeKodu"] = item.HammaddeKodu;
                    ht_receteBilesen["@Miktar"] = item.Miktar;
                    ht_receteBilesen["@OlcuBirim"] = item.OlcuBirim;
                    ht_receteBilesen["@OpersayonNo"] = item.OpersayonNo;
                    ht_receteBilesen["@Aciklama"] = item.Aciklama;
                    ht_receteBilesen["@KayitTarihi"] = DateTime.Now;
                    ht_receteBilesen["@KayitYapan"] = security.KullaniciAdi;
                    ht_receteBilesen["@MamulAltKirilim"] = "";
                    ht_receteBilesen["@SirketKodu"] = security.SirketKodu;
                    ht_receteBilesen["@SubeKodu"] = security.SubeKodu;


                    insertList.Add(new InsertList()
                    {
                        TableName = "ReceteBilesen",
                        Data = ht_receteBilesen
                    });
                }

                var result = 0;
                // The list always holds at least the header, so the transaction always runs; any
                // count above zero from InsertTransaction counts as success.
                if (insertList.Count > 0)
                {
                    result = db.InsertTransaction(security, insertList, true);
                }

                if (result > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.KayitYapilamadi);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Updates a recipe header by its Id and synchronises the posted components: those with an
        /// Id are updated in place, those without are inserted. Components that exist in the
        /// database but are left out of the body are not touched.
        /// </summary>
        [Route("api/stok/{token}/recete/duzelt")]
        [HttpPut]
        [ResponseType(typeof(Result))]
        public IResult ReceteDuzelt(string token, [FromBody] ReceteModel recete)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    var modelMessage = Resources.Resource.ModelHata;
                    var modelErrors = ModelState.ToDictionary(
                        kvp => kvp.Key,
                        kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                    );

                    var first = modelErrors.Values.FirstOrDefault(q => q.Length > 0);
                    if (first != null)
                    {
                        modelMessage = first[0];
                    }

                    return new ErrorResult(modelErrors, modelMessage);
                }

                string message = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out message, out security);
                if (security == null)
                {
                    return new ErrorResult(true, message);
                }

                YetkiModel yetki = null;
                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Reçete");
                    // Updating requires UpdateIslem, with the same null-record rule as the other
                    // endpoints.
                    if (yetki != null && !yetki.UpdateIslem)
                    {
                        return new ErrorResult(Resources.Resource.YetkisizIslem);
                    }
                }

                #region Kontroller

                Dictionary<string, string[]> errors = new Dictionary<string, string[]>();
                // The same existence checks as on create run before any write, so an unknown code
                // leaves the whole recipe unchanged.
                if (!StokIslemler.StokKoduKontrol(recete.StokKodu))
                {
                    errors.Add("Recete.StokKodu", new string[] { Resources.Resource.StokKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                foreach (var item in recete.Bilesens)
                {
                    if (!StokIslemler.StokKoduKontrol(item.HammaddeKodu))
                    {
                        errors.Add("ReceteBilesen.HammaddeKodu", new string[] { Resources.Resource.StokKoduBulunamadi });
                        return new ErrorResult(errors, Resources.Resource.Hata);
                    }
                }

                #endregion

                var result = 0;
                List<UpdateList> updateList = new List<UpdateList>();
                List<InsertList> insertList = new List<InsertList>();
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable ht, htParam;

                htParam = new Hashtable();
                // The header is matched on recete.Id only; its product code is not part of the
                // update.
                htParam["@Id"] = recete.Id;
                ht = new Hashtable();
                ht["@OtoRecete"] = recete.OtoRecete;
                ht["@FormulToplami"] = recete.FormulToplami;
                ht["@OlcuBirim"] = recete.OlcuBirim;
                ht["@DuzeltmeTarihi"] = DateTime.Now;
                ht["@DuzeltmeYapan"] = security.KullaniciAdi;
                // Each list entry keeps a reference to its Hashtables, which is why ht and htParam
                // are given new instances for every entry instead of being cleared and reused.
                updateList.Add(new UpdateList()
                {
                    TableName = "Recete",
                    Data = ht,
                    Param = htParam
                });

                foreach (var item in recete.Bilesens)
                {
                    // Id > 0 marks an existing component; only amount, unit, operation number and
                    // description change, so the component's material code stays as first stored.
                    if (item.Id > 0)
                    {
                        htParam = new Hashtable();
                        htParam["@Id"] = item.Id;
                        ht = new Hashtable();
                        ht["@Miktar"] = item.Miktar;
                        ht["@OlcuBirim"] = item.OlcuBirim;
                        ht["@OpersayonNo"] = item.OpersayonNo;
                        ht["@Aciklama"] = item.Aciklama;
                        ht["@DuzeltmeTarihi"] = DateTime.Now;
                        ht["@DuzeltmeYapan"] = security.KullaniciAdi;
                        updateList.Add(new UpdateList()
                        {
                            TableName = "ReceteBilesen",
                            Data = ht,
                            Param = htParam
                        });
                    }
                    else
                    {
                        // New components are built exactly as on create, using the header's
                        // product code as MamulKodu.
                        ht = new Hashtable();
                        ht["@MamulKodu"] = recete.StokKodu;
                        ht["@HammaddeKodu"] = item.HammaddeKodu;
                        ht["@Miktar"] = item.Miktar;
                        ht["@OlcuBirim"] = item.OlcuBirim;
                        ht["@OpersayonNo"] = item.OpersayonNo;
                        ht["@Aciklama"] = item.Aciklama;
                        ht["@KayitTarihi"] = DateTime.Now;
                        ht["@KayitYapan"] = security.KullaniciAdi;
                        ht["@MamulAltKirilim"] = "";
                        ht["@SirketKodu"] = security.SirketKodu;
                        ht["@SubeKodu"] = security.SubeKodu;
                        insertList.Add(new InsertList()
                        {
                            TableName = "ReceteBilesen",
                            Data = ht
                        });
                    }
                }

                // Updates and inserts run as two separate transaction calls, updates first, and
                // their affected counts are added; a positive total from either one reports
                // success.
                if (updateList.Count > 0)
                {
                    result += db.UpdateTransaction(updateList);
                }

                if (insertList.Count > 0)
                {
                    result += db.InsertTransaction(security, insertList, true);
                }

                if (result > 0)
                {
                    return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Deletes a recipe and all of its components after confirming that the header belongs to
        /// the caller's company.
        /// </summary>
        [Route("api/stok/{token}/recete/sil/{id}")]
        [HttpDelete]
        [ResponseType(typeof(Result))]
        public IResult ReceteSil(string token, int id)
        {
            try
            {
                string message = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out message, out security);
                if (security == null)
                {
                    return new ErrorResult(true, message);
                }

                YetkiModel yetki = null;
                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Reçete");
                    if (yetki != null && !yetki.DeleteIslem)
                    {
                        return new ErrorResult(Resources.Resource.YetkisizIslem);
                    }
                }

                List<DeleteList> deleteList = new List<DeleteList>();
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable ht;

                ht = new Hashtable();
                ht["@Id"] = id;
                ht["@SirketKodu"] = security.SirketKodu;
                // The header row is read first both to confirm that it exists within the caller's
                // company and to get its StokKodu, which is the key the components are stored
                // under.
                string query = $"select * from Recete with(nolock) where Id = @Id and SirketKodu = @SirketKodu";
                var dt = db.GetDataTable(query, ht);
                if (dt.Rows.Count > 0)
                {
                    ht = new Hashtable();
                    // Components are matched on product code plus company and branch, so only rows
                    // from the caller's company and branch go.
                    ht["@MamulKodu"] = Convert.ToString(dt.Rows[0]["StokKodu"]);
                    ht["@SirketKodu"] = security.SirketKodu;
                    ht["@SubeKodu"] = security.SubeKodu;
                    // Components are queued ahead of the header, so they come first in the single
                    // DeleteTransaction call.
                    deleteList.Add(new DeleteList()
                    {
                        TableName = "ReceteBilesen",
                        Data = ht
                    });

                    ht = new Hashtable();
                    ht["@Id"] = id;
                    deleteList.Add(new DeleteList()
                    {
                        TableName = "Recete",
                        Data = ht
                    });

                    var result = 0;
                    if (deleteList.Count > 0)
                    {
                        result = db.DeleteTransaction(deleteList);
                    }

                    if (result > 0)
                    {
                        return new SuccessResult(Resources.Resource.SilmeBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resources.Resource.SilmeYapilamadi);
                    }
                }
                else
                {
                    // A missing header, or one owned by another company, gives the same failure
                    // message as a failed delete.
                    return new ErrorResult(Resources.Resource.SilmeYapilamadi);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Deletes a single recipe component by its own Id; the header and the other components
        /// stay as they are.
        /// </summary>
        [Route("api/stok/{token}/recete/sil/bilesen/{id}")]
        [HttpDelete]
        [ResponseType(typeof(Result))]
        public IResult ReceteBilesenSil(string token, int id)
        {
            try
            {
                string message = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out message, out security);
                if (security == null)
                {
                    return new ErrorResult(true, message);
                }

                YetkiModel yetki = null;
                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Reçete");
                    // Deleting one component needs the same DeleteIslem right as deleting a whole
                    // recipe.
                    if (yetki != null && !yetki.DeleteIslem)
                    {
                        return new ErrorResult(Resources.Resource.YetkisizIslem);
                    }
                }

                List<DeleteList> deleteList = new List<DeleteList>();
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable ht;

                ht = new Hashtable();
                ht["@Id"] = id;
                // The row is matched on Id alone.
                deleteList.Add(new DeleteList()
                {
                    TableName = "ReceteBilesen",
                    Data = ht
                });

                var result = 0;
                if (deleteList.Count > 0)
                {
                    result = db.DeleteTransaction(deleteList);
                }

                // A result of zero, such as an Id that matches no row, is reported as a failed
                // delete.
                if (result > 0)
                {
                    return new SuccessResult(Resources.Resource.SilmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.SilmeYapilamadi);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }
        #endregion


        /// <summary>
        /// Builds a cell whose text is stored inline in the cell (InlineString) rather than in the
        /// workbook's shared string table, so the text needs no other part of the workbook.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private DocumentFormat.OpenXml.Spreadsheet.Cell CreateTextCell(string text)
        {
            DocumentFormat.OpenXml.Spreadsheet.Cell cell = new DocumentFormat.OpenXml.Spreadsheet.Cell();
            cell.DataType = DocumentFormat.OpenXml.Spreadsheet.CellValues.InlineString;
            DocumentFormat.OpenXml.Spreadsheet.InlineString iString = new DocumentFormat.OpenXml.Spreadsheet.InlineString();
            DocumentFormat.OpenXml.Spreadsheet.Text t = new DocumentFormat.OpenXml.Spreadsheet.Text();
            t.Text = text;
            iString.AppendChild(t);
            cell.AppendChild(iString);
            return cell;
        }

        /// <summary>
        /// Converts a cell reference such as "B12" into a zero-based column number by reading its
        /// leading letters as a base-26 number in which A = 1.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private int GetColumnIndex(string cellReference)
        {
            string columnName = string.Empty;
            // Only the leading letters are kept; reading stops at the first digit, so "AA3" gives
            // "AA".
            foreach (char c in cellReference)
            {
                if (char.IsLetter(c))
                    columnName += c;
                else
                    break;
            }

            int index = 0;
            int multiplier = 1;
            // Reads the letters from right to left: for "AA", the last A adds 1 × 1, then the
            // first adds 26 × 1, giving 27. The arithmetic assumes upper-case letters.
            for (int i = columnName.Length - 1; i >= 0; i--)
            {
                index += multiplier * ((int)columnName[i] - 'A' + 1);
                multiplier *= 26;
            }

            // Subtracting one makes the index zero-based: "A" gives 0 and "AA" gives 26. A
            // reference with no letters returns -1.
            return index - 1;
        }
    }
}
