/*
 * Exposes token-authenticated HTTP endpoints that maintain two stock report code tables,
 * StokRaporKod4 and StokRaporKod5, along with the per-branch exclusion rows kept for each group
 * code. Every endpoint runs the same steps in the same order: model validation when there is a
 * body, token resolution through Helper.TokenKontrol into a SecurityModel, a permission lookup for
 * non-admin users, and only then database work through a fresh MsSQLDatabase instance. Write
 * endpoints change the main row first and touch the exclusion table only when that change reports
 * affected rows. The list endpoint builds a paged, filtered query whose sort and filter columns
 * are limited to a fixed set, and every failure is caught and returned as an error result.
 */
using Britevan.Center.RestApi.Models.Kernel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using System.Data;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Stok;

namespace Britevan.Center.RestApi.Controllers
{
    //2024-10-28 Stok rapor kod 4 ve 5 sil ve kaydet
    public partial class StokController : ApiController
    {
        #region Stok rapor kodu - 4/5

        #region Rapor kodu 4

        #region Stok rapor kod4 düzelt
        //2024-11-13 Stok rapor kod4'ü düzelt
        [HttpPut]
        [Route("api/stok/{token}/raporkod4/duzelt")]
        [ResponseType(typeof(Result))]
        public IResult StokKod4Guncelle(string token, [FromBody] GrupKoduModel grup)
        {
            // Every path out of this method returns an IResult. Exceptions from validation, token
            // lookup or database calls are turned into an ErrorResult by the catch at the end
            // instead of reaching the caller.
            try
            {
                #region Model Validasyon Kontrolü
                // ModelState is filled by Web API binding of the GrupKoduModel body before the
                // method runs, so an invalid body is rejected before any token or database work is
                // done.
                if (!ModelState.IsValid)
                {
                    string message = Resources.Resource.ModelHata;

                    // Maps each model-state key to the array of its error messages. Keys with no
                    // errors still appear, with an empty array.
                    var errors = ModelState.ToDictionary(
                        kvp => kvp.Key,
                        kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                    );

                    // Picks the first key whose array is non-empty. With {"grup.GrupKodu": [],
                    // "grup.GrupAciklama": ["x"]} the message becomes "x". If every array is
                    // empty, the generic ModelHata text stays.
                    var firstErrorMessage = errors.Values.FirstOrDefault(value => value.Length > 0);
                    if (firstErrorMessage != null)
                    {
                        message = firstErrorMessage[0];
                    }
                    // Both the full per-field dictionary and the single headline message go back,
                    // so a client can show either.
                    return new ErrorResult(errors, message);
                }
                #endregion Model Validasyon Kontrolü

                #region Token Kontrolü
                string cevap = "";
                SecurityModel guvenlik;
                // TokenKontrol reports through out parameters. A null guvenlik means the token was
                // not accepted, and cevap carries the text to return.
                Helper.TokenKontrol(token, out cevap, out guvenlik);
                // guvenlik is dereferenced later for Admin, KullaniciId and KullaniciAdi, so this
                // early return must stay ahead of every later step.
                if (guvenlik == null)
                {
                    return new ErrorResult(true, cevap);
                }
                #endregion Token Kontrolü

                #region Yetki kontrolü
                //2023-05-10 Yetki bilgileri baştan okunacak şekilde düzenlendi.
                YetkiModel yetki = null;
                // Admin users skip the permission lookup entirely.
                if (guvenlik.Admin == false)
                {
                    // The permission is looked up by the fixed name "Stok kod-4". Both kod-4
                    // endpoints use this name and differ only in which flag they test.
                    yetki = Helper.KullaniciYetkiKontrol(guvenlik.KullaniciId, "Stok kod-4");
                    // The request is refused only when a permission record exists and its
                    // UpdateIslem flag is false. A null record lets the request continue.
                    if (yetki != null && yetki.UpdateIslem == false)
                    {
                        return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduDuzeltmeYetkisiYok);
                    }
                }
                #endregion Yetki kontrolü

                #region Stok rapor kod güncelle
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable hData = new Hashtable();
                // hData holds the new column values keyed by parameter name. GrupKodu is kept out
                // of it and placed in hWhere instead, so the update selects the row by code and
                // leaves the code itself unchanged.
                hData["@GrupAciklama"] = grup.GrupAciklama;
                hData["@Aktif"] = grup.Aktif;
                // The edit time comes from the server clock and the editor name from the resolved
                // token, never from the request body.
                hData["@DuzeltmeTarihi"] = DateTime.Now;
                hData["@DuzeltmeYapan"] = guvenlik.KullaniciAdi;
                hData["@SirketKodu"] = grup.SirketKodu;
                hData["@SubeKodu"] = grup.SubeKodu;

                Hashtable hWhere = new Hashtable();
                hWhere["@GrupKodu"] = grup.GrupKodu;

                // Update returns the number of affected rows. Zero means no StokRaporKod4 row had
                // this GrupKodu.
                int sonuc = db.Update("StokRaporKod4", hData, hWhere);

                // Exclusion rows are rewritten only after the main row was found and updated. With
                // no match, the method returns the error below and leaves the exclusions as they
                // were.
                if (sonuc > 0)
                {
                    //guncelleme yapıldıysa eski şuberi sil onrada yeni kayıtları gir.
                    if (grup.HaricTutulacakSubes != null)
                    {
                        //önce eski kayıtları silelim
                        hWhere = new Hashtable();
                        // A null HaricTutulacakSubes leaves the existing exclusions untouched. Any
                        // non-null list, even an empty one, replaces them, so sending [] clears
                        // every exclusion for this code.
                        hWhere["@GrupKodu"] = grup.GrupKodu;

                        // Removes every exclusion row for the code, whatever its branch, before
                        // the new set is written. The end state therefore holds exactly the
                        // submitted branches.
                        db.Delete("SubeStokKod4HaricTutulacak", hWhere);

                        //tekrar ekleme işlemi yapalım
                        List<InsertList> harictutulacakSubeler = new List<InsertList>();
                        // Each submitted branch becomes one InsertList entry. A new Hashtable is
                        // built per iteration because each entry keeps a reference to its Data;
                        // reusing one table would leave every entry holding the last branch's
                        // values.
                        foreach (var sube in grup.HaricTutulacakSubes)
                        {
                            hData = new Hashtable();

                            hData["@GrupKodu"] = grup.GrupKodu;
                            hData["@SirketKodu"] = sube.SirketKodu;
                            hData["@SubeKodu"] = sube.SubeKodu;

                            harictutulacakSubeler.Add(new InsertList
                            {
                                TableName = "SubeStokKod4HaricTutulacak",
                                Data = hData
                            });
                        }

                        // With an empty list nothing is inserted, so the delete above alone
                        // decides the result.
                        if (harictutulacakSubeler.Count > 0)
                        {
                            //transactional kayit edelim
                            db.InsertTransaction(guvenlik, harictutulacakSubeler, true);
                        }
                    }

                    // Success is reported once the main update matched a row.
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                // Reached only when Update affected no rows.
                return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                #endregion Stok rapor kod güncelle

            }
            catch (Exception ex)
            {
                // The exception object itself is handed to ErrorResult.
                return new ErrorResult(ex);
            }
        }
        #endregion Stok rapor kod4 düzelt

        #region Stok rapor kod4 sil
        //2024-11-13 Stok rapor kod4-listesi sil
        [HttpDelete]
        [Route("api/stok/{token}/raporkod4/sil")]
        [ResponseType(typeof(Result))]
        public IResult StokKod4Sil(string token, string grupKodu)
        {
            // This endpoint takes grupKodu outside the body, so it starts directly with the token
            // check and has no model validation step.
            try
            {
                #region Token Kontrolü
                string cevap = "";
                SecurityModel guvenlik;
                // A null guvenlik ends the request here, as in the update endpoint.
                Helper.TokenKontrol(token, out cevap, out guvenlik);
                if (guvenlik == null)
                {
                    return new ErrorResult(true, cevap);
                }
                #endregion Token Kontrolü

                #region Yetki kontrolü
                //2023-05-10 Yetki bilgileri baştan okunacak şekilde düzenlendi.
                YetkiModel yetki = null;
                if (guvenlik.Admin == false)
                {
                    yetki = Helper.KullaniciYetkiKontrol(guvenlik.KullaniciId, "Stok kod-4");
                    // For deletion the DeleteIslem flag of the "Stok kod-4" permission is the one
                    // tested; a null record again lets the request through.
                    if (yetki != null && yetki.DeleteIslem == false)
                    {
                        return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduSilmeYetkisiYok);
                    }
                }
                #endregion Yetki kontrolü

                #region Stok rapor kod sil
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable hData = new Hashtable();

                // hData serves both as the parameter set for the existence query and as the WHERE
                // condition for Delete, so the single GrupKodu key drives both steps.
                hData["@GrupKodu"] = grupKodu;
                // hatalar is filled only when the code is not found, keyed the same way as the
                // model-state errors in the other endpoints.
                Dictionary<string, string[]> hatalar = new Dictionary<string, string[]>();

                // The existence check runs first so that a missing code returns the field-keyed
                // error "StokRaporKod4.GrupKodu" instead of the generic delete failure further
                // down.
                DataTable dtGrupKod = db.GetDataTable("select * from StokRaporKod4 with(nolock) where GrupKodu = @GrupKodu", hData);
                if (dtGrupKod.Rows.Count == 0)
                {
                    hatalar.Add("StokRaporKod4.GrupKodu", new string[] { Resources.Resource.GrupKoduBulunamadi });
                    return new ErrorResult(hatalar, Resources.Resource.Hata);
                }

                // Delete removes rows matching GrupKodu only. Rows in SubeStokKod4HaricTutulacak
                // are not touched by this endpoint.
                int sonuc = db.Delete("StokRaporKod4", hData);
                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.SilmeBasarili);
                }

                // Reached when the row existed at the check but the delete affected zero rows.
                return new ErrorResult(Resources.Resource.SilmeYapilamadi + ": " + Resources.Resource.SilmeBeklenmeyenHata);
                #endregion Stok rapor kod sil
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }
        #endregion Stok rapor kod4 sil

        #endregion Rapor kodu 4

        #region Rapor kodu 5

        #region Stok rapor kod5 liste
        //2024-11-13 Stok rapor kod5-listesi getir
        [HttpPost]
        [Route("api/stok/{token}/raporkod5/liste")]
        [ResponseType(typeof(Result))]
        public IDataResult<List<StokGrupKodModel>> StokKod5Listesi(string token, [FromBody] FilterModel filters)
        {
            // Errors come back as ErrorDataResult of the list type, so this endpoint's result type
            // is the same on success and on failure.
            try
            {
                #region Token Kontrolü
                string cevap = "";
                SecurityModel guvenlik;
                Helper.TokenKontrol(token, out cevap, out guvenlik);
                if (guvenlik == null)
                {
                    return new ErrorDataResult<List<StokGrupKodModel>>(true, cevap);
                }
                #endregion Token Kontrolü

                #region Yetki kontrolü
                // Listing needs the ReadIslem flag of the "Stok kod-5" permission. Admins and
                // users without a permission record skip this block.
                YetkiModel yetki = null;
                if (guvenlik.Admin == false)
                {
                    yetki = Helper.KullaniciYetkiKontrol(guvenlik.KullaniciId, "Stok kod-5");
                    if (yetki != null && yetki.ReadIslem == false)
                    {
                        return new ErrorDataResult<List<StokGrupKodModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokRaporKod5GoruntulemeYetkisiYok);
                    }
                }
                #endregion Yetki kontrolü

                #region Stok rapor kod5 listesi getir
                // A missing body falls back to page 1 of 20 rows, ordered by GrupKodu ascending,
                // with no search terms.
                if (filters == null)
                {
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "GrupKodu",
                        Search = new List<SearchModel>()
                    };
                }

                // Converts the 1-based page into rows to skip. For Page 3 and PageSize 20 the
                // offset is (3 - 1) * 20 = 40.
                int offet = (filters.Page - 1) * filters.PageSize;

                // This list bounds both the ORDER BY column and the search columns. Those names
                // are concatenated into the SQL text rather than passed as parameters.
                string[] izinliKolonlar = { "GrupKodu", "GrupAciklama", "Aktif" };

                // The match ignores case. An empty or unknown column falls back to GrupKodu
                // instead of failing the request.
                if (string.IsNullOrEmpty(filters.OrderColumn) || !izinliKolonlar.Contains(filters.OrderColumn, StringComparer.OrdinalIgnoreCase))
                {
                    filters.OrderColumn = "GrupKodu";
                }

                string whereValue = "";

                // Joins the column with the enum member name, giving text such as "GrupKodu ASC"
                // for the default filter.
                string orderby = filters.OrderColumn + " " + filters.Order.ToString();

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                // @Skip and @Take feed the OFFSET and FETCH NEXT clauses at the end of the query.
                ht["@Skip"] = offet;
                ht["@Take"] = filters.PageSize;

                // Each search item adds one AND condition to the outer WHERE. Items whose column
                // is not in izinliKolonlar are dropped without an error.
                foreach (var item in filters.Search)
                {
                    if (!izinliKolonlar.Contains(item.Column, StringComparer.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // Every branch names its parameter "@" plus the column text as sent, so the
                    // condition and its value in ht always share that key.
                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            {
                                // For Column "Aktif" with Value true this appends " AND Aktif =
                                // @Aktif" and stores true under "@Aktif".
                                whereValue += " AND " + item.Column + " " + "=" + " @" + (item.Column);
                                ht["@" + item.Column] = item.Value;
                            }
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            {
                                whereValue += " AND " + item.Column + " " + "!=" + " @" + (item.Column);
                                ht["@" + item.Column] = item.Value;
                            }
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            {
                                whereValue += " AND " + item.Column + " " + "<" + " @" + (item.Column);
                                ht["@" + item.Column] = item.Value;
                            }
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            {
                                whereValue += " AND " + item.Column + " " + ">" + " @" + (item.Column);
                                ht["@" + item.Column] = item.Value;
                            }
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            {
                                whereValue += " AND " + item.Column + " " + "<=" + " @" + (item.Column);
                                ht["@" + item.Column] = item.Value;
                            }
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            {
                                whereValue += " AND " + item.Column + " " + ">=" + " @" + (item.Column);
                                ht["@" + item.Column] = item.Value;
                            }
                            break;
                        case SearchModel.FilterOperator.Between:
                            {
                                // Between needs two values. The second is stored under the same
                                // name with a "2" suffix, so a GrupKodu range from "A" to "M"
                                // yields " AND (GrupKodu between @GrupKodu AND @GrupKodu2)".
                                whereValue += " AND (" + item.Column + " " + "between" + " @" + (item.Column) + " AND @" + (item.Column) + "2)";
                                ht["@" + item.Column] = item.Value;
                                ht["@" + item.Column + "2"] = item.Value2;
                            }
                            break;
                        case SearchModel.FilterOperator.Contains:
                            {
                                whereValue += " AND " + item.Column + " " + "like" + " @" + (item.Column);
                                // Contains wraps the value in % on both sides. Value "ABC" becomes
                                // "%ABC%" and matches any text holding ABC.
                                ht["@" + item.Column] = "%" + item.Value + "%";
                            }
                            break;
                        case SearchModel.FilterOperator.In:
                            {
                                // InParametreleri receives ht, the column and the raw value. The
                                // text it returns is placed inside the IN parentheses.
                                whereValue += " AND " + item.Column + " " + "IN" + " (" + InParametreleri(ht, item.Column, item.Value) + ")";
                            }
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            {
                                // NotIn builds its list the same way as In and only negates the
                                // test.
                                whereValue += " AND " + item.Column + " " + "NOT IN" + " (" + InParametreleri(ht, item.Column, item.Value) + ")";
                            }
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            {
                                whereValue += " AND " + item.Column + " " + "like" + " @" + (item.Column);
                                // StartWith appends a single trailing %, so "AB" becomes "AB%".
                                ht["@" + item.Column] = item.Value + "%";
                            }
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            {
                                whereValue += " AND " + item.Column + " " + "like" + " @" + (item.Column);
                                // EndWith prepends a single leading %, so "AB" becomes "%AB".
                                ht["@" + item.Column] = "%" + item.Value;
                            }
                            break;
                        default:
                            {
                                // Any operator not listed above is treated as plain equality.
                                whereValue += " AND " + item.Column + " " + "=" + " @" + (item.Column);
                                ht["@" + item.Column] = item.Value;
                            }
                            break;
                    }
                }

                // Receives the kod-5 exclusion table name with the caller's company and branch
                // from the token. Its returned SQL text is appended to the inner WHERE, so those
                // conditions apply before any user filter.
                string stokGrupGenelSartlar = GetStokGrupGenelFilter("SubeStokKod5HaricTutulacak", guvenlik.SirketKodu, guvenlik.SubeKodu);

                //alt query de iç içe query var olduğundan alt query sonuna (a1 tane char) ekledikte üste gidince outer reference size exceed hatası veriyor.
                string sqlPaging = @"select totalCount = COUNT(*) OVER(), * from (SELECT 
                                       [GrupKodu]
                                      ,[GrupAciklama]
                                      ,[Aktif]
                                  FROM [dbo].[StokRaporKod5] WITH(NOLOCK)
                                  WHERE 1 = 1 " + stokGrupGenelSartlar + @"
                                  ) AS RP1 WHERE 1 = 1 " + whereValue + @"
                                  order by " + orderby + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                // The inner derived table RP1 applies the general conditions and the outer query
                // applies whereValue. COUNT(*) OVER() is computed over all filtered rows before
                // OFFSET and FETCH, so with 45 matching rows and Page 3, PageSize 20, five rows
                // come back and each carries totalCount 45.
                DataTable dtPaging = db.GetDataTable(sqlPaging, ht);

                // Each row is mapped to a StokGrupKodModel. The extra totalCount column is read
                // separately below.
                List<StokGrupKodModel> stokGrupKodListesi = dtPaging.AsEnumerable().Select(s => new StokGrupKodModel
                {
                    GrupKodu = Convert.ToString(s["GrupKodu"]),
                    GrupAciklama = Convert.ToString(s["GrupAciklama"]),
                    Aktif = Convert.ToBoolean(s["Aktif"]),
                }).ToList();

                // Every row carries the same total, so the first row is enough. An empty result
                // gives 0.
                int totalCount = dtPaging.Rows.Count > 0 ? Convert.ToInt32(dtPaging.Rows[0]["totalCount"]) : 0;
                // Rounds up so a partial last page counts. A total of 45 with PageSize 20 gives
                // Ceiling(2.25) = 3 pages.
                int totalPages = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                // PageSize here reports how many rows were actually returned, not the requested
                // size. The third page of 45 rows at size 20 reports 5.
                PageInfoDto pageInfoDto = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = stokGrupKodListesi.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPages
                };

                // The list and the paging details are returned together in one success result.
                return new SuccessDataResult<List<StokGrupKodModel>>(stokGrupKodListesi, pageInfoDto);
                #endregion Stok rapor kod5 listesi getir
            }
            catch (Exception ex)
            {
                // As in the other endpoints, an exception becomes an error result of the
                // endpoint's own return type.
                return new ErrorDataResult<List<StokGrupKodModel>>(ex);
            }
        }

        #endregion Stok rapor kod5 liste

        #region Stok rapor kod5 kaydet
        //2024-11-13 Stok rapor kod5-listesi kaydet
        [HttpPost]
        [Route("api/stok/{token}/raporkod5/kaydet")]
        [ResponseType(typeof(Result))]
        public IResult StokKod5Kaydet(string token, [FromBody] GrupKoduModel grup)
        {
            // The create endpoint repeats the validation, token and permission steps of the update
            // endpoints before it inserts anything.
            try
            {
                #region Model Validasyon Kontrolü
                // Body binding errors are reported with the first non-empty message as the
                // headline, exactly as in StokKod4Guncelle.
                if (!ModelState.IsValid)
                {
                    string message = Resources.Resource.ModelHata;

                    var errors = ModelState.ToDictionary(
                        kvp => kvp.Key,
                        kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                    );

                    var firstErrorMessage = errors.Values.FirstOrDefault(value => value.Length > 0);
                    if (firstErrorMessage != null)
                    {
                        message = firstErrorMessage[0];
                    }
                    return new ErrorResult(errors, message);
                }
                #endregion Model Validasyon Kontrolü

                #region Token Kontrolü
                string cevap = "";
                SecurityModel guvenlik;
                // A rejected token returns cevap before any permission or database call.
                Helper.TokenKontrol(token, out cevap, out guvenlik);
                if (guvenlik == null)
                {
                    return new ErrorResult(true, cevap);
                }
                #endregion Token Kontrolü

                #region Yetki kontrolü
                //2023-05-10 Yetki bilgileri baştan okunacak şekilde düzenlendi.
                YetkiModel yetki = null;
                if (guvenlik.Admin == false)
                {
                    yetki = Helper.KullaniciYetkiKontrol(guvenlik.KullaniciId, "Stok kod-5");
                    // Creating needs the InsertIslem flag of the "Stok kod-5" permission.
                    if (yetki != null && yetki.InsertIslem == false)
                    {
                        return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduKaydetmeYetkisiYok);
                    }
                }
                #endregion Yetki kontrolü

                #region Stok rapor kod5 kaydet
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable hData = new Hashtable();
                // Unlike the update endpoints, GrupKodu is written as a column value here, and the
                // audit fields are KayitTarihi and KayitYapan instead of the Duzeltme ones.
                hData["@GrupKodu"] = grup.GrupKodu;
                hData["@GrupAciklama"] = grup.GrupAciklama;
                hData["@Aktif"] = grup.Aktif;
                hData["@KayitTarihi"] = DateTime.Now;
                hData["@KayitYapan"] = guvenlik.KullaniciAdi;
                hData["@SirketKodu"] = grup.SirketKodu;
                hData["@SubeKodu"] = grup.SubeKodu;


                // Insert receives guvenlik along with the table and values, and returns the
                // affected row count. A positive count means the new group code row exists.
                int sonuc = db.Insert(guvenlik, "StokRaporKod5", hData);
                if (sonuc > 0)
                {
                    //hariç tutulacak şubelerde varsa transactioonal yaz.
                    if (grup.HaricTutulacakSubes != null)
                    {
                        // The code was just created, so there is nothing to delete first. A null
                        // or empty list leaves the new code with no exclusions.
                        List<InsertList> harictutulacakSubeler = new List<InsertList>();
                        foreach (var sube in grup.HaricTutulacakSubes)
                        {
                            hData = new Hashtable();

                            // Each exclusion row links the new GrupKodu to one company and branch
                            // pair from the request.
                            hData["@GrupKodu"] = grup.GrupKodu;
                            hData["@SirketKodu"] = sube.SirketKodu;
                            hData["@SubeKodu"] = sube.SubeKodu;

                            harictutulacakSubeler.Add(new InsertList
                            {
                                TableName = "SubeStokKod5HaricTutulacak",
                                Data = hData
                            });
                        }

                        // Exclusion rows are written only when at least one branch was sent.
                        if (harictutulacakSubeler.Count > 0)
                        {
                            //transactional kayit edelim
                            db.InsertTransaction(guvenlik, harictutulacakSubeler, true);
                        }
                    }

                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                // Reached when Insert reported no affected rows.
                return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
                #endregion Stok rapor kod5 kaydet
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }
        #endregion Stok rapor kod5 kaydet

        #region Stok rapor kod5 düzelt
        //2024-11-13 Stok rapor kod5'ü düzelt
        [HttpPut]
        [Route("api/stok/{token}/raporkod5/duzelt")]
        [ResponseType(typeof(Result))]
        public IResult StokKod5Guncelle(string token, [FromBody] GrupKoduModel grup)
        {
            try
            {
                #region Model Validasyon Kontrolü
                // Same validation flow as the kod-4 update, applied to the kod-5 body.
                if (!ModelState.IsValid)
                {
                    string message = Resources.Resource.ModelHata;

                    var errors = ModelState.ToDictionary(
                        kvp => kvp.Key,
                        kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                    );

                    var firstErrorMessage = errors.Values.FirstOrDefault(value => value.Length > 0);
                    if (firstErrorMessage != null)
                    {
                        message = firstErrorMessage[0];
                    }
                    return new ErrorResult(errors, message);
                }
                #endregion Model Validasyon Kontrolü

                #region Token Kontrolü
                string cevap = "";
                SecurityModel guvenlik;
                Helper.TokenKontrol(token, out cevap, out guvenlik);
                if (guvenlik == null)
                {
                    return new ErrorResult(true, cevap);
                }
                #endregion Token Kontrolü

                #region Yetki kontrolü
                //2023-05-10 Yetki bilgileri baştan okunacak şekilde düzenlendi.
                YetkiModel yetki = null;
                if (guvenlik.Admin == false)
                {
                    yetki = Helper.KullaniciYetkiKontrol(guvenlik.KullaniciId, "Stok kod-5");
                    // Editing needs the UpdateIslem flag of the "Stok kod-5" permission.
                    if (yetki != null && yetki.UpdateIslem == false)
                    {
                        return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduDuzeltmeYetkisiYok);
                    }
                }
                #endregion Yetki kontrolü

                #region Stok rapor kod güncelle
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable hData = new Hashtable();
                // As with kod-4, GrupKodu stays out of hData and goes into hWhere, so the row is
                // chosen by its code and the code itself is never rewritten.
                hData["@GrupAciklama"] = grup.GrupAciklama;
                hData["@Aktif"] = grup.Aktif;
                hData["@DuzeltmeTarihi"] = DateTime.Now;
                hData["@DuzeltmeYapan"] = guvenlik.KullaniciAdi;
                hData["@SirketKodu"] = grup.SirketKodu;
                hData["@SubeKodu"] = grup.SubeKodu;

                Hashtable hWhere = new Hashtable();
                hWhere["@GrupKodu"] = grup.GrupKodu;

                // Zero affected rows means no StokRaporKod5 row had this code, and the method ends
                // with the error below.
                int sonuc = db.Update("StokRaporKod5", hData, hWhere);

                if (sonuc > 0)
                {
                    //guncelleme yapıldıysa eski şuberi sil onrada yeni kayıtları gir.
                    if (grup.HaricTutulacakSubes != null)
                    {
                        //önce eski kayıtları silelim
                        hWhere = new Hashtable();
                        // A non-null list replaces the stored kod-5 exclusions, and an empty list
                        // clears them; a null list leaves them as they were.
                        hWhere["@GrupKodu"] = grup.GrupKodu;

                        // All existing exclusion rows for this code are removed before the
                        // submitted set is inserted.
                        db.Delete("SubeStokKod5HaricTutulacak", hWhere);

                        //tekrar ekleme işlemi yapalım
                        List<InsertList> harictutulacakSubeler = new List<InsertList>();
                        foreach (var sube in grup.HaricTutulacakSubes)
                        {
                            hData = new Hashtable();

                            hData["@GrupKodu"] = grup.GrupKodu;
                            hData["@SirketKodu"] = sube.SirketKodu;
                            hData["@SubeKodu"] = sube.SubeKodu;

                            harictutulacakSubeler.Add(new InsertList
                            {
                                TableName = "SubeStokKod5HaricTutulacak",
                                Data = hData
                            });
                        }

                        // Only a non-empty list leads to an insert after the delete.
                        if (harictutulacakSubeler.Count > 0)
                        {
                            //transactional kayit edelim
                            db.InsertTransaction(guvenlik, harictutulacakSubeler, true);
                        }
                    }

                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                // Reached only when the update matched no row.
                return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                #endregion Stok rapor kod güncelle

            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }
        #endregion Stok rapor kod5 düzelt

        #region Stok rapor kod5 sil
        //2024-11-13 Stok rapor kod5-listesi sil
        [HttpDelete]
        [Route("api/stok/{token}/raporkod5/sil")]
        [ResponseType(typeof(Result))]
        public IResult StokKod5Sil(string token, string grupKodu)
        {
            try
            {
                #region Token Kontrolü
                string cevap = "";
                SecurityModel guvenlik;
                Helper.TokenKontrol(token, out cevap, out guvenlik);
                if (guvenlik == null)
                {
                    return new ErrorResult(true, cevap);
                }
                #endregion Token Kontrolü

                #region Yetki kontrolü
                //2023-05-10 Yetki bilgileri baştan okunacak şekilde düzenlendi.
                YetkiModel yetki = null;
                if (guvenlik.Admin == false)
                {
                    yetki = Helper.KullaniciYetkiKontrol(guvenlik.KullaniciId, "Stok kod-5");
                    // Deleting needs the DeleteIslem flag of the "Stok kod-5" permission.
                    if (yetki != null && yetki.DeleteIslem == false)
                    {
                        return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduSilmeYetkisiYok);
                    }
                }
                #endregion Yetki kontrolü

                #region Stok rapor kod sil
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable hData = new Hashtable();

                // The same Hashtable is the parameter set for the existence query and the WHERE
                // condition for Delete.
                hData["@GrupKodu"] = grupKodu;
                Dictionary<string, string[]> hatalar = new Dictionary<string, string[]>();

                // A missing code returns the field-keyed error "StokRaporKod5.GrupKodu" before any
                // delete is attempted.
                DataTable dtGrupKod = db.GetDataTable("select * from StokRaporKod5 with(nolock) where GrupKodu = @GrupKodu", hData);
                if (dtGrupKod.Rows.Count == 0)
                {
                    hatalar.Add("StokRaporKod5.GrupKodu", new string[] { Resources.Resource.GrupKoduBulunamadi });
                    return new ErrorResult(hatalar, Resources.Resource.Hata);
                }

                // Removes the main row by GrupKodu only. Rows in SubeStokKod5HaricTutulacak are
                // left as they are.
                int sonuc = db.Delete("StokRaporKod5", hData);
                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.SilmeBasarili);
                }

                // Reached when the row existed at the check but the delete affected no rows.
                return new ErrorResult(Resources.Resource.SilmeYapilamadi + ": " + Resources.Resource.SilmeBeklenmeyenHata);
                #endregion Stok rapor kod sil
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }
        #endregion Stok rapor kod5 sil
        #endregion Rapor kodu 5
        #endregion Stok rapor kodu - 4/5
    }
}
