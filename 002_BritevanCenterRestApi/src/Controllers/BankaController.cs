/*
 * Exposes token-guarded HTTP actions that list, read, insert, update and delete rows in the Banka,
 * BankaSube and BankaHesap tables. Every action first resolves the route token through
 * Helper.TokenKontrol. For non-admin callers it then asks Helper.KullaniciYetkiKontrol for the
 * permission record of one screen name and tests its read, insert, update or delete flag, and
 * write actions check ModelState before either step. The three list actions share one pipeline:
 * default filters, a validated order column, a WHERE fragment and a Hashtable of SQL parameters
 * built from the SearchModel items, and an OFFSET/FETCH page whose total comes from a windowed
 * count. Account queries are also narrowed by GetBankaGenelFilter to rows scoped globally, to the
 * caller's company, or to the caller's company and branch. Every action catches all exceptions and
 * returns them inside an error result instead of letting them propagate.
 */
using Britevan.Center.RestApi.Models.Banka;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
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
using Resources;

namespace Britevan.Center.RestApi.Controllers
{
    /// <summary>
    /// Holds no per-request state: each action creates its own MsSQLDatabase and Hashtable, so the
    /// static, read-only KolonAdiRegex is the only thing requests share.
    /// </summary>
    public class BankaController : ApiController
    {
        /// <summary>
        /// Matches a letter or underscore followed by letters, digits or underscores, such as
        /// 'BankaKodu' or 'Sube_2', and rejects 'BankaHesap.Durum', '1Kolon' or any name with a
        /// space. Column names from the request go through this pattern because they are
        /// concatenated into the SQL text, where identifiers cannot be sent as parameters.
        /// </summary>
        private static readonly Regex KolonAdiRegex = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*$");

        /// <summary>
        /// Genel filtreyi dönderir.
        /// </summary>
        /// <param name="sirketKodu"></param>
        /// <param name="subeKodu"></param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        private string GetBankaGenelFilter(int sirketKodu, int subeKodu)
        {
            // Builds three alternative scope conditions for BankaHesap rows: global rows (both
            // codes -1), company-wide rows (the caller's company, branch -1), and rows for the
            // caller's exact company and branch. For sirketKodu 5 and subeKodu 2, rows scoped
            // (-1,-1), (5,-1) and (5,2) pass, while (5,3) or (7,-1) do not. The values are
            // integers, so only digits and a minus sign can enter the text.
            string key = @" AND ((BankaHesap.SirketKodu = -1 AND BankaHesap.SubeKodu = -1) 
                               OR (BankaHesap.SirketKodu = " + sirketKodu + @" AND BankaHesap.SubeKodu = -1)
                               OR (BankaHesap.SirketKodu = " + sirketKodu + @" AND BankaHesap.SubeKodu = " + subeKodu + "))";
            var query = "";
            if (!string.IsNullOrEmpty(key))
            {
                // Rewrites the same three scope conditions onto SubeBankaHesapHaricTutulacak by
                // swapping the table prefix, and excludes every account code listed there under a
                // matching scope. A row with SirketKodu 5 and SubeKodu 2 hides that HesapKodu from
                // a caller at company 5, branch 2, but not from one at company 5, branch 3. A row
                // with SubeKodu -1 hides it from every branch of company 5.
                query = @" AND (BankaHesap.HesapKodu NOT IN 
                                                (SELECT HesapKodu FROM [dbo].[SubeBankaHesapHaricTutulacak] WITH(NOLOCK) WHERE 1=1 " + key.Replace("BankaHesap.", "SubeBankaHesapHaricTutulacak.") + @")
                                           )";

            }

            // Both parts begin with ' AND', so callers append the result directly after a 'WHERE 1
            // = 1' inside their account query.
            return key + query;
        }

        /// <summary>
        /// Kolon adının geçerli bir tanımlayıcı olup olmadığını dönderir.
        /// </summary>
        /// <param name="kolon"></param>
        /// <returns></returns>
        private static bool KolonAdiGecerli(string kolon)
        {
            // A null or empty name fails before the regex runs. Callers turn a false result into a
            // generic Hata error for the whole request, and no SQL is executed.
            return !string.IsNullOrEmpty(kolon) && KolonAdiRegex.IsMatch(kolon);
        }

        /// <summary>
        /// Virgülle ayrılmış değerleri parametre olarak ekler ve parametre adlarını dönderir.
        /// </summary>
        /// <param name="kolon"></param>
        /// <param name="deger"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private static string InParametreleri(string kolon, string deger, Hashtable param)
        {
            // Splits without trimming or dropping empty entries: 'A, B' yields 'A' and ' B', and
            // an empty string yields a single empty value. A null deger throws here, and the
            // calling action's catch returns the exception as an error result.
            var degerler = deger.Split(',');
            var adlar = new List<string>();
            for (int i = 0; i < degerler.Length; i++)
            {
                // Numbered names keep the values of one filter apart. Column HesapKodu with
                // 'X,Y,Z' adds @HesapKodu_0, @HesapKodu_1 and @HesapKodu_2 to param and returns
                // '@HesapKodu_0,@HesapKodu_1,@HesapKodu_2' for the caller to place inside IN ( ).
                var ad = "@" + kolon + "_" + i;
                param[ad] = degerler[i];
                adlar.Add(ad);
            }
            return string.Join(",", adlar);
        }

        /// <summary>
        /// Banka listesini dönderir.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="filters"></param>
        /// <returns></returns> 
        [HttpPost()]
        [ResponseType(typeof(List<BankaModel>))]
        [Route("api/banka/{token}/liste")]
        public IDataResult<List<BankaModel>> BankaListesi(string token, [FromBody] FilterModel filters)
        {
            // Any exception below is returned as an ErrorDataResult carrying the exception instead
            // of propagating, including database errors and conversion failures while rows are
            // mapped.
            try
            {
                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                // TokenKontrol reports failure by leaving tokenModel null and putting the reason
                // in tokenResult. The extra true argument is passed only on this token-failure
                // path.
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorDataResult<List<BankaModel>>(true, tokenResult);

                #endregion

                #region Yetki Kontrol

                YetkiModel yetki = null;
                // Admins skip the permission lookup entirely. For other users a null permission
                // record also lets the request continue; only a record whose ReadIslem is false
                // stops it.
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Tanımla");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                            return new ErrorDataResult<List<BankaModel>>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaGoruntulemeYetkisiYok);
                    }
                }

                #endregion
                #region Default Filtreler

                if (filters == null)
                {
                    // A missing body gives the first page of 20 banks, ordered by BankaKodu
                    // ascending, with no search conditions.
                    filters = new FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "BankaKodu",
                        Search = new List<SearchModel>()
                    };
                }

                // Turns the 1-based page number into a row offset for OFFSET: Page 3 with PageSize
                // 20 skips 40 rows, and Page 1 skips 0.
                var currentPage = (filters.Page - 1) * filters.PageSize;
                // A body that leaves OrderColumn empty still gets the default column. ORDER BY
                // must always have a column because SQL Server requires it for OFFSET/FETCH.
                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "BankaKodu";
                }
                // Checked here because orderStr puts this name straight into the query text.
                if (!KolonAdiGecerli(filters.OrderColumn))
                    return new ErrorDataResult<List<BankaModel>>(Resources.Resource.Hata);
                #endregion

                #region Filtreleme

                string whereStr = "";
                // Order is an enum, so its name follows the column, giving for example 'BankaKodu
                // ASC'.
                string orderStr = $"{filters.OrderColumn} {filters.Order.ToString()}";
                MsSQLDatabase database = new MsSQLDatabase();

                Hashtable param = new Hashtable();
                // Skip and Take are the only paging inputs sent as parameters; they feed OFFSET
                // @Skip and FETCH NEXT @Take at the end of the query.
                param["@Skip"] = currentPage;
                param["@Take"] = filters.PageSize;

                // A null Search list throws here and ends in the catch, while an empty list adds
                // no conditions. Each item appends one ' AND ...' clause to whereStr and stores
                // its value in param under a name derived from the column, so the SQL text holds
                // only column names and parameter names.
                foreach (SearchModel item in filters.Search)
                {
                    // One invalid column aborts the whole request before any query is built or
                    // run.
                    if (!KolonAdiGecerli(item.Column))
                        return new ErrorDataResult<List<BankaModel>>(Resources.Resource.Hata);

                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            // Equals on column BankaAdi with value 'ABC' appends ' AND BankaAdi =
                            // @BankaAdi' and binds @BankaAdi to 'ABC'.
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "!=", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "<", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            // GreaterThan and GreaterThanOrEqualTo bind to '@Column_Min' rather
                            // than '@Column'. Pairing one of them with LessThan or
                            // LessThanOrEqualTo on the same column therefore yields two distinct
                            // parameters, e.g. ' AND KayitTarihi > @KayitTarihi_Min AND
                            // KayitTarihi < @KayitTarihi'.
                            whereStr += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">", item.Column);
                            param["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "<=", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            whereStr += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">=", item.Column);
                            param["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            // The '@{3}2' placeholder appends a literal 2 to the column name.
                            // Column KayitTarihi gives ' AND (KayitTarihi between @KayitTarihi AND
                            // @KayitTarihi2)', with Value as the lower bound and Value2 as the
                            // upper bound, both inclusive under SQL BETWEEN.
                            whereStr += string.Format(" AND ({0} {1} @{2} AND @{3}2)", item.Column, "between", item.Column, item.Column);
                            param["@" + item.Column] = item.Value;
                            param["@" + item.Column + "2"] = item.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            // The wildcards are added to the bound value, not to the SQL text:
                            // value 'abc' is sent as '%abc%'. Percent or underscore characters
                            // inside the value still act as LIKE wildcards.
                            param["@" + item.Column] = "%" + item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            // InParametreleri both writes the per-value parameters into param and
                            // returns their names, so the clause reads e.g. ' AND BankaKodu IN
                            // (@BankaKodu_0,@BankaKodu_1)' for the value 'A,B'.
                            whereStr += string.Format(" AND {0} {1} ({2})", item.Column, "IN", InParametreleri(item.Column, item.Value, param));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            whereStr += string.Format(" AND {0} {1} ({2})", item.Column, "NOT IN", InParametreleri(item.Column, item.Value, param));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            // StartWith binds 'abc%' and EndWith binds '%abc'; both reuse the
                            // plain '@Column' parameter name.
                            param["@" + item.Column] = item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            param["@" + item.Column] = "%" + item.Value;
                            break;
                        default:
                            // Any other operator value is treated exactly like Equals.
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                    }
                }

                #endregion

                // COUNT(*) OVER() is evaluated before OFFSET/FETCH, so every returned row carries
                // the total number of matching banks, not the page length. The 'WHERE 1 = 1' start
                // lets every appended clause begin with AND.
                var qry = @"select totalCount = COUNT(*) OVER(),* from Banka with(nolock)                                
                                  WHERE 1 = 1 " + whereStr + @"
                                  order by " + orderStr + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";
                var dataTable = database.GetDataTable(qry, param);

                // Dates are converted to string first: a database NULL becomes an empty string and
                // is mapped to null instead of failing. Durum and Aktarildi are converted
                // directly, so a NULL in either throws and the request ends in the catch.
                var result = dataTable.AsEnumerable().Select(s => new BankaModel()
                {
                    BankaKodu = Convert.ToString(s["BankaKodu"]),
                    BankaAdi = Convert.ToString(s["BankaAdi"]),
                    WebAdres = Convert.ToString(s["WebAdres"]),
                    Durum = Convert.ToBoolean(s["Durum"]),
                    KayitTarihi = (!string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? (DateTime?)Convert.ToDateTime(s["KayitTarihi"]) : null),
                    KayitYapan = Convert.ToString(s["KayitYapan"]),
                    DuzeltmeTarihi = (!string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? (DateTime?)Convert.ToDateTime(s["DuzeltmeTarihi"]) : null),
                    DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                    Aktarildi = Convert.ToBoolean(s["Aktarildi"])

                }).ToList();

                // Reads the total from the first row. An empty page, including a page number past
                // the last match, has no row to read and reports a total of 0.
                int totalCount = dataTable.Rows.Count > 0 ? Convert.ToInt32(dataTable.Rows[0]["totalCount"]) : 0;
                // Rounds up: 45 matches at PageSize 20 gives 2.25, reported as 3 pages.
                var totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                // PageSize here is the number of rows actually returned, so the last page of a
                // 45-row result reports 5, not the requested 20.
                PageInfoDto pageInfo = new PageInfoDto()
                {
                    CurrentPage = filters.Page,
                    PageSize = result.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };
                return new SuccessDataResult<List<BankaModel>>(result, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<BankaModel>>(ex);
            }
        }

        /// <summary>
        /// Banka kodu geçilen kaydı dönderir.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="bankaKodu"></param>
        /// <returns></returns>
        [HttpGet()]
        [ResponseType(typeof(BankaModel))]
        [Route("api/banka/{token}/oku")]
        public IDataResult<BankaModel> BankaOku(string token, string bankaKodu)
        {
            // Reads a single bank by exact BankaKodu, behind the same token check and read
            // permission as the list action.
            try
            {
                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorDataResult<BankaModel>(true, tokenResult);

                #endregion

                #region Yetki Kontrol

                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Tanımla");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                            return new ErrorDataResult<BankaModel>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaGoruntulemeYetkisiYok);
                    }
                }
                #endregion

                #region Metot Mantığı

                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable param = new Hashtable();
                // The code is sent as a bound parameter and compared for equality; no paging or
                // search filters apply here.
                param["@BankaKodu"] = bankaKodu;
                var qry = @"select * from Banka with(nolock)                                
                                  WHERE BankaKodu = @BankaKodu ";

                var dataTable = database.GetDataTable(qry, param);
                // FirstOrDefault leaves result null when no row matches, and that null is still
                // wrapped in a SuccessDataResult. Callers must treat null data as 'not found'.
                var result = dataTable.AsEnumerable().Select(s => new BankaModel()
                {
                    BankaKodu = Convert.ToString(s["BankaKodu"]),
                    BankaAdi = Convert.ToString(s["BankaAdi"]),
                    WebAdres = Convert.ToString(s["WebAdres"]),
                    Durum = Convert.ToBoolean(s["Durum"]),
                    KayitTarihi = (!string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? (DateTime?)Convert.ToDateTime(s["KayitTarihi"]) : null),
                    KayitYapan = Convert.ToString(s["KayitYapan"]),
                    DuzeltmeTarihi = (!string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? (DateTime?)Convert.ToDateTime(s["DuzeltmeTarihi"]) : null),
                    DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                    Aktarildi = Convert.ToBoolean(s["Aktarildi"])

                }).FirstOrDefault();

                return new SuccessDataResult<BankaModel>(result);
                #endregion
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<BankaModel>(ex);
            }

        }

        /// <summary>
        /// Yeni bir banka tanımlar.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="banka"></param>
        /// <returns></returns>
        [HttpPost()]
        [ResponseType(typeof(Result))]
        [Route("api/banka/{token}/kaydet")]
        public IResult BankaKaydet(string token, [FromBody] BankaModel banka)
        {
            try
            {
                #region Gelen Veri Kontrol
                // Model validation runs before the token check, so an invalid body is reported
                // even when the token is bad.
                if (!ModelState.IsValid)
                {
                    var errorMessage = Resources.Resource.ModelHata;
                    // Maps each ModelState key to the messages of its errors; keys without errors
                    // map to empty arrays.
                    var errors = ModelState.ToDictionary(
                             kvp => kvp.Key,
                             kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                         );
                    // The first key with at least one message supplies the headline text. If no
                    // key has one, the generic ModelHata text stays. The full dictionary is
                    // returned with it either way.
                    var messages = errors.Values.FirstOrDefault(q => q.Length > 0);
                    if (messages != null)
                    {
                        errorMessage = messages[0];

                    }
                    return new ErrorResult(errors, errorMessage);
                }
                #endregion

                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorResult(true, tokenResult);

                #endregion

                #region Yetki Kontrol

                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Tanımla");
                    if (yetki != null)
                    {
                        // Non-admin users need InsertIslem on the 'Banka Tanımla' screen. As with
                        // reads, a null permission record does not block the request.
                        if (!yetki.InsertIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaTanimlamaYetkisiYok);
                    }
                }
                #endregion

                #region Metot Mantığı
                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable param = new Hashtable();

                // BankaKodu, name, web address and status come from the body. The creation time,
                // creator, SirketKodu and SubeKodu come from the server clock and the token, so
                // body values never reach those columns. DateTime.Now is the server's local time.
                param["@BankaKodu"] = banka.BankaKodu;
                param["@BankaAdi"] = banka.BankaAdi;
                param["@WebAdres"] = banka.WebAdres;
                param["@Durum"] = banka.Durum;
                param["@KayitTarihi"] = DateTime.Now;
                param["@KayitYapan"] = tokenModel.KullaniciAdi;
                param["@SirketKodu"] = tokenModel.SirketKodu;
                param["@SubeKodu"] = tokenModel.SubeKodu;

                // Insert also receives tokenModel. Any positive affected-row count counts as
                // success and zero as an unexpected failure, while exceptions thrown by Insert
                // reach the catch.
                int rows = database.Insert(tokenModel, "Banka", param);
                if (rows > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.KayitBeklenmeyenHata);
                }
                #endregion
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }

        }

        /// <summary>
        /// Banka kodu geçilen kaydı düzeltir.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="banka"></param>
        /// <returns></returns>
        [HttpPut()]
        [ResponseType(typeof(Result))]
        [Route("api/banka/{token}/duzelt")]
        public IResult BankaDuzelt(string token, [FromBody] BankaModel banka)
        {
            try
            {
                #region Gelen Veri Kontrol
                // Same validation as in BankaKaydet: the first non-empty model error becomes the
                // message and the full key-to-messages dictionary goes with it.
                if (!ModelState.IsValid)
                {
                    var errorMessage = Resources.Resource.ModelHata;
                    var modelErrors = ModelState.ToDictionary(
                             kvp => kvp.Key,
                             kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                         );
                    var messages = modelErrors.Values.FirstOrDefault(q => q.Length > 0);
                    if (messages != null)
                    {
                        errorMessage = messages[0];

                    }
                    return new ErrorResult(modelErrors, errorMessage);
                }
                #endregion

                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorResult(true, tokenResult);

                #endregion

                #region Yetki Kontrol

                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Tanımla");
                    if (yetki != null)
                    {
                        // Updates need UpdateIslem on 'Banka Tanımla'; a null permission record
                        // does not block the request.
                        if (!yetki.UpdateIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaGuncellemeYetkisiYok);
                    }
                }
                #endregion

                #region Metot Mantığı
                var errors = new Dictionary<string, string[]>();
                // The bank must already exist. Otherwise the error is keyed 'Banka.BankaKodu' so a
                // client can attach it to that field, and no update is attempted.
                if (!BankaIslemler.BankaKoduKontrol(banka.BankaKodu))
                {
                    errors.Add("Banka.BankaKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable param = new Hashtable();

                // Only the name, web address, status and the edit audit fields go into param.
                // Creation data and SirketKodu/SubeKodu are not included.
                param["@BankaAdi"] = banka.BankaAdi;
                param["@WebAdres"] = banka.WebAdres;
                param["@Durum"] = banka.Durum;
                param["@DuzeltmeTarihi"] = DateTime.Now;
                param["@DuzeltmeYapan"] = tokenModel.KullaniciAdi;


                // BankaKodu is placed only in the where table, never in param, so it selects the
                // row to change and its own value is not written.
                Hashtable where = new Hashtable();

                where["@BankaKodu"] = banka.BankaKodu;


                // Zero affected rows, for example when the row disappeared after the existence
                // check, returns DuzeltmeBeklenmeyenHata instead of success.
                int rows = database.Update("Banka", param, where);
                if (rows > 0)
                {
                    return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.DuzeltmeBeklenmeyenHata);
                }
                #endregion
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }

        }

        /// <summary>
        /// Banka kodu geçilen kaydı siler.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="bankaKodu"></param>
        /// <returns></returns>
        [HttpDelete()]
        [ResponseType(typeof(Result))]
        [Route("api/banka/{token}/sil")]
        public IResult BankaSil(string token, string bankaKodu)
        {
            try
            {
                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorResult(true, tokenResult);

                #endregion

                #region Yetki Kontrol

                // Deletes need DeleteIslem on 'Banka Tanımla'; a null permission record does not
                // block the request.
                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Tanımla");
                    if (yetki != null)
                    {
                        if (!yetki.DeleteIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaSilmeYetkisiYok);
                    }
                }
                #endregion

                #region Metot Mantığı
                var errors = new Dictionary<string, string[]>();
                // Checking existence first gives a missing code a field-keyed error instead of the
                // generic zero-rows message below.
                if (!BankaIslemler.BankaKoduKontrol(bankaKodu))
                {
                    errors.Add("Banka.BankaKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable param = new Hashtable();
                // The single BankaKodu entry identifies the row to delete. No related BankaSube or
                // BankaHesap rows are touched by this action.
                param["@BankaKodu"] = bankaKodu;

                int rows = database.Delete("Banka", param);
                if (rows > 0)
                {
                    return new SuccessResult(Resources.Resource.SilmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.SilmeBeklenmeyenHata);
                }
                #endregion
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }

        }

        /// <summary>
        /// Banka şube listesini dönderir.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="bankaKodu"></param>
        /// <param name="filters"></param>
        /// <returns></returns> 
        [HttpPost()]
        [ResponseType(typeof(List<BankaSubeModel>))]
        [Route("api/banka/{token}/sube/liste")]
        public IDataResult<List<BankaSubeModel>> BankaSubeListesi(string token, string bankaKodu, [FromBody] FilterModel filters)
        {
            // Lists the branches of one bank. bankaKodu comes from the query string and is always
            // bound as @BankaKodu for the fixed first WHERE condition, while the body supplies
            // paging, ordering and extra search conditions.
            try
            {
                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorDataResult<List<BankaSubeModel>>(true, tokenResult);

                #endregion



                #region Yetki Kontrol

                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    // Branch actions check the separate 'Banka Şube Tanımla' screen, so bank
                    // rights alone do not grant access to branches.
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Şube Tanımla");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                            return new ErrorDataResult<List<BankaSubeModel>>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaSubeGoruntulemeYetkisiYok);
                    }
                }

                #endregion
                #region Default Filtreler

                if (filters == null)
                {
                    // A missing body gives the first 20 branches ordered by HesSubeKodu ascending.
                    filters = new FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "HesSubeKodu",
                        Search = new List<SearchModel>()
                    };
                }

                // Same offset arithmetic as the bank list: Page 2 with PageSize 20 skips 20 rows.
                var currentPage = (filters.Page - 1) * filters.PageSize;
                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "HesSubeKodu";
                }
                // The order column is validated before it is written into the query text, exactly
                // as in BankaListesi.
                if (!KolonAdiGecerli(filters.OrderColumn))
                    return new ErrorDataResult<List<BankaSubeModel>>(Resources.Resource.Hata);
                #endregion

                #region Filtreleme

                string whereStr = "";
                string orderStr = $"{filters.OrderColumn} {filters.Order.ToString()}";
                MsSQLDatabase database = new MsSQLDatabase();

                Hashtable param = new Hashtable();
                // Entered before the search loop, so it sits in the same Hashtable that the search
                // items write their parameters into.
                param["@BankaKodu"] = bankaKodu;
                param["@Skip"] = currentPage;
                param["@Take"] = filters.PageSize;

                // Builds the extra conditions with the same operator mapping as BankaListesi,
                // including the '_Min' names for lower bounds and numbered names for IN lists.
                foreach (SearchModel item in filters.Search)
                {
                    if (!KolonAdiGecerli(item.Column))
                        return new ErrorDataResult<List<BankaSubeModel>>(Resources.Resource.Hata);

                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "!=", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "<", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            whereStr += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">", item.Column);
                            param["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "<=", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            whereStr += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">=", item.Column);
                            param["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            whereStr += string.Format(" AND ({0} {1} @{2} AND @{3}2)", item.Column, "between", item.Column, item.Column);
                            param["@" + item.Column] = item.Value;
                            param["@" + item.Column + "2"] = item.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            param["@" + item.Column] = "%" + item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            whereStr += string.Format(" AND {0} {1} ({2})", item.Column, "IN", InParametreleri(item.Column, item.Value, param));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            whereStr += string.Format(" AND {0} {1} ({2})", item.Column, "NOT IN", InParametreleri(item.Column, item.Value, param));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            param["@" + item.Column] = item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            param["@" + item.Column] = "%" + item.Value;
                            break;
                        default:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                    }
                }

                #endregion

                // Both the windowed total and the page are limited to the requested bank, so
                // TotalCount counts only that bank's matching branches.
                var qry = @"select totalCount = COUNT(*) OVER(),* from BankaSube with(nolock)                                
                                  WHERE BankaKodu = @BankaKodu " + whereStr + @"
                                  order by " + orderStr + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";
                var dataTable = database.GetDataTable(qry, param);

                // Branch rows also carry their owning SirketKodu and SubeKodu. These integers are
                // converted directly, so a NULL in either throws and ends in the catch, while NULL
                // dates become null.
                var result = dataTable.AsEnumerable().Select(s => new BankaSubeModel()
                {
                    BankaKodu = Convert.ToString(s["BankaKodu"]),
                    HesSubeKodu = Convert.ToString(s["HesSubeKodu"]),
                    HesSubeAdi = Convert.ToString(s["HesSubeAdi"]),
                    UlkeKodu = Convert.ToString(s["UlkeKodu"]),
                    Adres = Convert.ToString(s["Adres"]),
                    SehirKodu = Convert.ToString(s["SehirKodu"]),
                    Ilce = Convert.ToString(s["Ilce"]),
                    Telefon = Convert.ToString(s["Telefon"]),
                    Faks = Convert.ToString(s["Faks"]),
                    Aciklama1 = Convert.ToString(s["Aciklama1"]),
                    Aciklama2 = Convert.ToString(s["Aciklama2"]),
                    Aciklama3 = Convert.ToString(s["Aciklama3"]),
                    Durum = Convert.ToBoolean(s["Durum"]),
                    Ilgili = Convert.ToString(s["Ilgili"]),
                    KayitTarihi = (!string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? (DateTime?)Convert.ToDateTime(s["KayitTarihi"]) : null),
                    KayitYapan = Convert.ToString(s["KayitYapan"]),
                    DuzeltmeTarihi = (!string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? (DateTime?)Convert.ToDateTime(s["DuzeltmeTarihi"]) : null),
                    DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                    Aktarildi = Convert.ToBoolean(s["Aktarildi"]),
                    SirketKodu = Convert.ToInt32(s["SirketKodu"]),
                    SubeKodu = Convert.ToInt32(s["SubeKodu"])

                }).ToList();

                // As in the bank list, the total comes from the first row and is 0 when the page
                // is empty.
                int totalCount = dataTable.Rows.Count > 0 ? Convert.ToInt32(dataTable.Rows[0]["totalCount"]) : 0;
                // 21 matching branches at PageSize 20 give 1.05, rounded up to 2 pages.
                var totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                PageInfoDto pageInfo = new PageInfoDto()
                {
                    CurrentPage = filters.Page,
                    PageSize = result.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };
                // pageInfo reports the requested page number, the rows actually returned and the
                // rounded-up page count.
                return new SuccessDataResult<List<BankaSubeModel>>(result, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<BankaSubeModel>>(ex);
            }
        }

        /// <summary>
        /// Banka şube kodu geçilen kaydı dönderir.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="bankaSubeKodu"></param>
        /// <returns></returns> 
        [HttpGet()]
        [ResponseType(typeof(BankaSubeModel))]
        [Route("api/banka/{token}/sube/oku")]
        public IDataResult<BankaSubeModel> BankaSubeOku(string token, string bankaKodu, string bankaSubeKodu)
        {
            // Reads one branch by the pair of bank code and branch code; both are matched, so a
            // branch code alone does not pick the row.
            try
            {
                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorDataResult<BankaSubeModel>(true, tokenResult);

                #endregion

                #region Yetki Kontrol

                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Şube Tanımla");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                            return new ErrorDataResult<BankaSubeModel>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaSubeGoruntulemeYetkisiYok);
                    }
                }
                #endregion

                #region Metot Mantığı

                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable param = new Hashtable();
                param["@BankaKodu"] = bankaKodu;
                param["@HesSubeKodu"] = bankaSubeKodu;
                var qry = @"select * from BankaSube with(nolock)                                
                                  WHERE BankaKodu = @BankaKodu and HesSubeKodu = @HesSubeKodu";

                var dataTable = database.GetDataTable(qry, param);
                // Returns null data inside a success result when the pair matches no row.
                var result = dataTable.AsEnumerable().Select(s => new BankaSubeModel()
                {
                    BankaKodu = Convert.ToString(s["BankaKodu"]),
                    HesSubeKodu = Convert.ToString(s["HesSubeKodu"]),
                    HesSubeAdi = Convert.ToString(s["HesSubeAdi"]),
                    UlkeKodu = Convert.ToString(s["UlkeKodu"]),
                    Adres = Convert.ToString(s["Adres"]),
                    SehirKodu = Convert.ToString(s["SehirKodu"]),
                    Ilce = Convert.ToString(s["Ilce"]),
                    Telefon = Convert.ToString(s["Telefon"]),
                    Faks = Convert.ToString(s["Faks"]),
                    Aciklama1 = Convert.ToString(s["Aciklama1"]),
                    Aciklama2 = Convert.ToString(s["Aciklama2"]),
                    Aciklama3 = Convert.ToString(s["Aciklama3"]),
                    Durum = Convert.ToBoolean(s["Durum"]),
                    Ilgili = Convert.ToString(s["Ilgili"]),
                    KayitTarihi = (!string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? (DateTime?)Convert.ToDateTime(s["KayitTarihi"]) : null),
                    KayitYapan = Convert.ToString(s["KayitYapan"]),
                    DuzeltmeTarihi = (!string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? (DateTime?)Convert.ToDateTime(s["DuzeltmeTarihi"]) : null),
                    DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                    Aktarildi = Convert.ToBoolean(s["Aktarildi"]),
                    SirketKodu = Convert.ToInt32(s["SirketKodu"]),
                    SubeKodu = Convert.ToInt32(s["SubeKodu"])

                }).FirstOrDefault();

                return new SuccessDataResult<BankaSubeModel>(result);
                #endregion
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<BankaSubeModel>(ex);
            }

        }

        /// <summary>
        /// Yeni bir banka şube tanımlar.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="banka"></param>
        /// <returns></returns> 
        [HttpPost()]
        [ResponseType(typeof(Result))]
        [Route("api/banka/{token}/sube/kaydet")]
        public IResult BankaSubeKaydet(string token, [FromBody] BankaSubeModel banka)
        {
            try
            {
                #region Gelen Veri Kontrol
                // Same model validation as the other write actions, run before the token check.
                if (!ModelState.IsValid)
                {
                    var errorMessage = Resources.Resource.ModelHata;
                    var modelErrors = ModelState.ToDictionary(
                             kvp => kvp.Key,
                             kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                         );
                    var messages = modelErrors.Values.FirstOrDefault(q => q.Length > 0);
                    if (messages != null)
                    {
                        errorMessage = messages[0];

                    }
                    return new ErrorResult(modelErrors, errorMessage);
                }
                #endregion

                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorResult(true, tokenResult);

                #endregion

                #region Metot Mantığı
                var errors = new Dictionary<string, string[]>();
                // Here the bank-existence check runs before the permission check, so an unknown
                // BankaKodu is reported as 'Banka.BankaKodu' whatever insert rights the caller
                // has.
                if (!BankaIslemler.BankaKoduKontrol(banka.BankaKodu))
                {
                    errors.Add("Banka.BankaKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }

                #endregion

                #region Yetki Kontrol

                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Şube Tanımla");
                    if (yetki != null)
                    {
                        // Branch inserts need InsertIslem on 'Banka Şube Tanımla'; a null
                        // permission record does not block the request.
                        if (!yetki.InsertIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaSubeTanimlamaYetkisiYok);
                    }
                }
                #endregion

                #region Metot Mantığı

                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable param = new Hashtable();

                // Branch and bank codes and all descriptive fields come from the body. Creation
                // time, creator and the SirketKodu/SubeKodu scope come from the server clock and
                // the token.
                param["@HesSubeKodu"] = banka.HesSubeKodu;
                param["@BankaKodu"] = banka.BankaKodu;
                param["@HesSubeAdi"] = banka.HesSubeAdi;
                param["@UlkeKodu"] = banka.UlkeKodu;
                param["@Adres"] = banka.Adres;
                param["@SehirKodu"] = banka.SehirKodu;
                param["@Ilce"] = banka.Ilce;
                param["@Telefon"] = banka.Telefon;
                param["@Faks"] = banka.Faks;
                param["@Aciklama1"] = banka.Aciklama1;
                param["@Aciklama2"] = banka.Aciklama2;
                param["@Aciklama3"] = banka.Aciklama3;
                param["@Durum"] = banka.Durum;
                param["@Ilgili"] = banka.Ilgili;
                param["@KayitTarihi"] = DateTime.Now;
                param["@KayitYapan"] = tokenModel.KullaniciAdi;
                param["@SirketKodu"] = tokenModel.SirketKodu;
                param["@SubeKodu"] = tokenModel.SubeKodu;

                // A positive affected-row count means success; zero means an unexpected failure,
                // and exceptions from Insert reach the catch.
                int rows = database.Insert(tokenModel, "BankaSube", param);
                if (rows > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.KayitBeklenmeyenHata);
                }
                #endregion
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }

        }

        /// <summary>
        /// Banka şube kodu geçilen kaydı düzeltir.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="banka"></param>
        /// <returns></returns> 
        [HttpPut()]
        [ResponseType(typeof(Result))]
        [Route("api/banka/{token}/sube/duzelt")]
        public IResult BankaSubeDuzelt(string token, [FromBody] BankaSubeModel banka)
        {
            try
            {
                #region Gelen Veri Kontrol
                // Same model validation as the other write actions, run before the token check.
                if (!ModelState.IsValid)
                {
                    var errorMessage = Resources.Resource.ModelHata;
                    var modelErrors = ModelState.ToDictionary(
                             kvp => kvp.Key,
                             kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                         );
                    var messages = modelErrors.Values.FirstOrDefault(q => q.Length > 0);
                    if (messages != null)
                    {
                        errorMessage = messages[0];

                    }
                    return new ErrorResult(modelErrors, errorMessage);
                }
                #endregion

                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorResult(true, tokenResult);

                #endregion

                #region Metot Mantığı
                var errors = new Dictionary<string, string[]>();
                // The bank must exist before the branch is checked.
                if (!BankaIslemler.BankaKoduKontrol(banka.BankaKodu))
                {
                    errors.Add("Banka.BankaKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                // BankaSubeKoduKontrol receives only the branch code, not the bank. A failure is
                // keyed 'BankaSube.HesSubeKodu' but reuses the BankaKoduBulunamadi message.
                if (!BankaIslemler.BankaSubeKoduKontrol(banka.HesSubeKodu))
                {
                    errors.Add("BankaSube.HesSubeKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }

                #endregion

                #region Yetki Kontrol

                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Şube Tanımla");
                    if (yetki != null)
                    {
                        // Branch updates need UpdateIslem on 'Banka Şube Tanımla', checked only
                        // after both existence checks have passed.
                        if (!yetki.UpdateIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaSubeGuncellemeYetkisiYok);
                    }
                }
                #endregion

                #region Metot Mantığı
                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable param = new Hashtable();

                // Every editable branch field is overwritten from the body, so a field absent from
                // the request is written with whatever the model binder left in it, such as null
                // for a missing string.
                param["@HesSubeAdi"] = banka.HesSubeAdi;
                param["@UlkeKodu"] = banka.UlkeKodu;
                param["@Adres"] = banka.Adres;
                param["@SehirKodu"] = banka.SehirKodu;
                param["@Ilce"] = banka.Ilce;
                param["@Telefon"] = banka.Telefon;
                param["@Faks"] = banka.Faks;
                param["@Aciklama1"] = banka.Aciklama1;
                param["@Aciklama2"] = banka.Aciklama2;
                param["@Aciklama3"] = banka.Aciklama3;
                param["@Durum"] = banka.Durum;
                param["@Ilgili"] = banka.Ilgili;

                param["@DuzeltmeTarihi"] = DateTime.Now;
                param["@DuzeltmeYapan"] = tokenModel.KullaniciAdi;
                // SirketKodu and SubeKodu are taken from the caller's token on every edit, so the
                // row takes on the editing user's company and branch.
                param["@SirketKodu"] = tokenModel.SirketKodu;
                param["@SubeKodu"] = tokenModel.SubeKodu;

                // Both codes go into the where table, matching the pair used by BankaSubeOku;
                // neither code is in param, so neither is rewritten.
                Hashtable where = new Hashtable();

                where["@HesSubeKodu"] = banka.HesSubeKodu;
                where["@BankaKodu"] = banka.BankaKodu;

                // Zero affected rows returns DuzeltmeBeklenmeyenHata.
                int rows = database.Update("BankaSube", param, where);
                if (rows > 0)
                {
                    return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.DuzeltmeBeklenmeyenHata);
                }
                #endregion
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }

        }

        /// <summary>
        /// Banka şube kodu geçilen kaydı siler.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="bankaSubeKodu"></param>
        /// <returns></returns> 
        [HttpDelete()]
        [ResponseType(typeof(Result))]
        [Route("api/banka/{token}/sube/sil")]
        public IResult BankaSubeSil(string token, string bankaKodu, string bankaSubeKodu)
        {
            try
            {
                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorResult(true, tokenResult);

                #endregion

                #region Yetki Kontrol

                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Şube Tanımla");
                    if (yetki != null)
                    {
                        // Branch deletes need DeleteIslem on 'Banka Şube Tanımla'; a null
                        // permission record does not block the request.
                        if (!yetki.DeleteIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaSubeSilmeYetkisiYok);
                    }
                }
                #endregion

                #region Metot Mantığı
                var errors = new Dictionary<string, string[]>();
                // The bank and branch codes are checked separately, each with its own error key,
                // before anything is deleted.
                if (!BankaIslemler.BankaKoduKontrol(bankaKodu))
                {
                    errors.Add("BankaSube.BankaKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                if (!BankaIslemler.BankaSubeKoduKontrol(bankaSubeKodu))
                {
                    errors.Add("BankaSube.HesSubeKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                #endregion

                #region

                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable param = new Hashtable();
                // Both codes identify the row, so deleting a branch code under one bank leaves the
                // same branch code under other banks alone.
                param["@BankaKodu"] = bankaKodu;
                param["@HesSubeKodu"] = bankaSubeKodu;
                // Zero affected rows returns SilmeBeklenmeyenHata rather than success.
                int rows = database.Delete("BankaSube", param);
                if (rows > 0)
                {
                    return new SuccessResult(Resources.Resource.SilmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.SilmeBeklenmeyenHata);
                }
                #endregion
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }

        }

        /// <summary>
        /// Banka hesap listesi dönderir.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="filters"></param>
        /// <returns></returns> 
        [HttpPost()]
        [ResponseType(typeof(List<BankaHesapListeModel>))]
        [Route("api/banka/{token}/hesap/liste")]
        public IDataResult<List<BankaHesapListeModel>> BankaHesapListesi(string token, [FromBody] FilterModel filters)
        {
            // Lists active bank accounts that are visible in the caller's scope, enriched with
            // bank name, branch name and currency text, using the same filter and paging pipeline
            // as the other list actions.
            try
            {
                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorDataResult<List<BankaHesapListeModel>>(true, tokenResult);

                #endregion

                #region Yetki Kontrol

                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    // Account actions check the 'Banka Hesap Tanımla' screen. The denial text here
                    // is a literal string, not a resource.
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Hesap Tanımla");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                            return new ErrorDataResult<List<BankaHesapListeModel>>("Yetkisiz İşlem:\nKullanıcının banka hesap görüntüleme yetkisi yoktur.");
                    }
                }

                #endregion

                #region Default Filtreler

                if (filters == null)
                {
                    // A missing body gives the first 20 accounts ordered by HesapKodu ascending.
                    filters = new FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "HesapKodu",
                        Search = new List<SearchModel>()
                    };
                }

                // Same offset arithmetic as the other lists: Page 4 with PageSize 25 skips 75
                // rows.
                var currentPage = (filters.Page - 1) * filters.PageSize;
                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "HesapKodu";
                }
                // The order column is validated before it is written into the outer query's ORDER
                // BY.
                if (!KolonAdiGecerli(filters.OrderColumn))
                    return new ErrorDataResult<List<BankaHesapListeModel>>(Resources.Resource.Hata);
                #endregion

                #region Filtreleme

                string whereStr = "";
                string orderStr = $"{filters.OrderColumn} {filters.Order.ToString()}";
                MsSQLDatabase database = new MsSQLDatabase();

                Hashtable param = new Hashtable();
                param["@Skip"] = currentPage;
                param["@Take"] = filters.PageSize;

                // Conditions built here are applied to the outer query over RP1, so their columns
                // must be among the subquery's output names, such as BankaAdi, HesSubeAdi or
                // DovizTipi. A column that is not there makes the query fail into the catch.
                foreach (SearchModel item in filters.Search)
                {
                    if (!KolonAdiGecerli(item.Column))
                        return new ErrorDataResult<List<BankaHesapListeModel>>(Resources.Resource.Hata);

                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "!=", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "<", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            whereStr += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">", item.Column);
                            param["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "<=", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            whereStr += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">=", item.Column);
                            param["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            whereStr += string.Format(" AND ({0} {1} @{2} AND @{3}2)", item.Column, "between", item.Column, item.Column);
                            param["@" + item.Column] = item.Value;
                            param["@" + item.Column + "2"] = item.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            param["@" + item.Column] = "%" + item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            whereStr += string.Format(" AND {0} {1} ({2})", item.Column, "IN", InParametreleri(item.Column, item.Value, param));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            whereStr += string.Format(" AND {0} {1} ({2})", item.Column, "NOT IN", InParametreleri(item.Column, item.Value, param));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            param["@" + item.Column] = item.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            param["@" + item.Column] = "%" + item.Value;
                            break;
                        default:
                            whereStr += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            param["@" + item.Column] = item.Value;
                            break;
                    }
                }

                #endregion

                // The scope filter is built from the token's company and branch and is placed
                // inside the inner query. The windowed total therefore counts only accounts in
                // scope that are not excluded for that scope.
                var bankaFilter = GetBankaGenelFilter(tokenModel.SirketKodu, tokenModel.SubeKodu);

                // The inner joins keep only accounts whose bank exists and whose branch exists
                // under that same bank. The outer WHERE keeps active accounts (Durum = 1) and then
                // applies the search conditions. DovizTipi is returned as text: code 0 becomes
                // '0-TL', and any other code is followed by a dash and DovizIsim.Isim, so a search
                // on DovizTipi compares against this combined text.
                var qry = @"select totalCount = COUNT(*) OVER(), * from (
                                    SELECT
                                       BankaHesap.HesapKodu,
                                       BankaHesap.Aciklama,
                                       BankaHesap.BankaKodu,
                                       Banka.BankaAdi,
                                       BankaHesap.HesSubeKodu,
                                       BankaSube.HesSubeAdi,
                                       BankaHesapNo,
                                       HesapTipi,
                                       BankaHesap.Durum,
                                       BankaHesap.Kilit,
                                       BankaHesap.DovizliHesap,
                                       CONVERT(nvarchar(5), BankaHesap.DovizTipi) + '-' + case when BankaHesap.DovizTipi = 0 then 'TL' else DovizIsim.Isim end AS DovizTipi,
                                       BankaHesap.Iban,
                                       BankaHesap.YazarkasaBankId
                                    FROM BankaHesap WITH(NOLOCK) 
                                    INNER JOIN Banka WITH(NOLOCK) ON BankaHesap.BankaKodu = Banka.BankaKodu
                                    INNER JOIN BankaSube WITH(NOLOCK) ON BankaSube.BankaKodu = BankaHesap.BankaKodu AND BankaHesap.HesSubeKodu = BankaSube.HesSubeKodu
                                    LEFT JOIN DovizIsim WITH(NOLOCK) ON BankaHesap.DovizTipi = DovizIsim.Id WHERE 1 = 1 " + bankaFilter + @"
                                  ) AS RP1                                  
                                  WHERE Durum = 1 " + whereStr + @"
                                  order by " + orderStr + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";
                // Sends Skip, Take and all search parameters together with the query; the scope
                // values are already part of the text.
                var dataTable = database.GetDataTable(qry, param);

                // HesapTipi and DovizTipi are mapped as strings here, unlike BankaHesapOku, which
                // returns HesapTipi as an enum and DovizTipi as a number.
                var result = dataTable.AsEnumerable().Select(s => new BankaHesapListeModel()
                {
                    HesapKodu = Convert.ToString(s["HesapKodu"]),
                    Aciklama = Convert.ToString(s["Aciklama"]),
                    BankaKodu = Convert.ToString(s["BankaKodu"]),
                    BankaAdi = Convert.ToString(s["BankaAdi"]),
                    HesSubeKodu = Convert.ToString(s["HesSubeKodu"]),
                    HesSubeAdi = Convert.ToString(s["HesSubeAdi"]),
                    BankaHesapNo = Convert.ToString(s["BankaHesapNo"]),
                    HesapTipi = Convert.ToString(s["HesapTipi"]),
                    Durum = Convert.ToBoolean(s["Durum"]),
                    Kilit = Convert.ToBoolean(s["Kilit"]),
                    DovizliHesap = Convert.ToBoolean(s["DovizliHesap"]),
                    DovizTipi = Convert.ToString(s["DovizTipi"]),
                    Iban = Convert.ToString(s["Iban"]),
                    YazarkasaBankId = Convert.ToString(s["YazarkasaBankId"])
                }).ToList();

                // As in the other lists, the total comes from the first row and is 0 on an empty
                // page.
                int totalCount = dataTable.Rows.Count > 0 ? Convert.ToInt32(dataTable.Rows[0]["totalCount"]) : 0;
                // 41 accounts at PageSize 20 give 2.05, rounded up to 3 pages.
                var totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                PageInfoDto pageInfo = new PageInfoDto()
                {
                    CurrentPage = filters.Page,
                    PageSize = result.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };
                return new SuccessDataResult<List<BankaHesapListeModel>>(result, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<BankaHesapListeModel>>(ex);
            }
        }

        /// <summary>
        /// Banka hesap kodu geçilen kaydı dönderir.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="hesapKodu"></param>
        /// <returns></returns> 
        [HttpGet()]
        [ResponseType(typeof(BankaHesapModel))]
        [Route("api/banka/{token}/hesap/oku")]
        public IDataResult<BankaHesapModel> BankaHesapOku(string token, string hesapKodu)
        {
            try
            {
                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorDataResult<BankaHesapModel>(true, tokenResult);

                #endregion

                #region Yetki Kontrol

                // Single-account reads use the same 'Banka Hesap Tanımla' read check as the list.
                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Hesap Tanımla");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                            return new ErrorDataResult<BankaHesapModel>("Yetkisiz İşlem:\nKullanıcının banka hesap görüntüleme yetkisi yoktur.");
                    }
                }
                #endregion

                #region Metot Mantığı

                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable param = new Hashtable();
                param["@HesapKodu"] = hesapKodu;

                // The same scope filter as the list, so an account outside the caller's scope, or
                // excluded for it, reads as null data rather than as an error.
                var bankaFilter = GetBankaGenelFilter(tokenModel.SirketKodu, tokenModel.SubeKodu);
                // Only BankaHesap columns are selected. The joins to Banka and BankaSube act
                // purely as requirements that the bank and branch exist, and the DovizIsim join
                // adds no columns to the result.
                var qry = @"select * from (
                                    SELECT BankaHesap.*
                                    FROM BankaHesap WITH(NOLOCK) 
                                    INNER JOIN Banka WITH(NOLOCK) ON BankaHesap.BankaKodu = Banka.BankaKodu
                                    INNER JOIN BankaSube WITH(NOLOCK) ON BankaSube.BankaKodu = BankaHesap.BankaKodu AND BankaHesap.HesSubeKodu = BankaSube.HesSubeKodu
                                    LEFT JOIN DovizIsim WITH(NOLOCK) ON BankaHesap.DovizTipi = DovizIsim.Id WHERE 1 = 1 " + bankaFilter + @"
                                  ) AS RP1                                  
                                  WHERE HesapKodu = @HesapKodu";

                var dataTable = database.GetDataTable(qry, param);

                // HesapTipi is cast from its stored integer to BankaIslemler.BankaHesapTip.
                // Integer and boolean columns are converted directly, so a NULL in, say,
                // YazarkasaIndex or SanalPos throws into the catch, while NULL dates become null.
                var result = dataTable.AsEnumerable().Select(s => new BankaHesapModel()
                {
                    HesapKodu = Convert.ToString(s["HesapKodu"]),
                    Aciklama = Convert.ToString(s["Aciklama"]),
                    BankaKodu = Convert.ToString(s["BankaKodu"]),
                    HesSubeKodu = Convert.ToString(s["HesSubeKodu"]),
                    BankaHesapNo = Convert.ToString(s["BankaHesapNo"]),
                    HesapTipi = (BankaIslemler.BankaHesapTip)Convert.ToInt32(s["HesapTipi"]),
                    Durum = Convert.ToBoolean(s["Durum"]),
                    Kilit = Convert.ToBoolean(s["Kilit"]),
                    DuzeltmeTarihi = (!string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? (DateTime?)Convert.ToDateTime(s["DuzeltmeTarihi"]) : null),
                    DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                    Iban = Convert.ToString(s["Iban"]),
                    DovizliHesap = Convert.ToBoolean(s["DovizliHesap"]),
                    DovizTipi = Convert.ToInt32(s["DovizTipi"]),
                    KayitTarihi = (!string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? (DateTime?)Convert.ToDateTime(s["KayitTarihi"]) : null),
                    KayitYapan = Convert.ToString(s["KayitYapan"]),
                    MuhasebeKodu = Convert.ToString(s["MuhasebeKodu"]),
                    SanalPos = Convert.ToBoolean(s["SanalPos"]),
                    SirketKodu = Convert.ToInt32(s["SirketKodu"]),
                    SubeKodu = Convert.ToInt32(s["SubeKodu"]),
                    Aktarildi = Convert.ToBoolean(s["Aktarildi"]),
                    BagliHesapKodu = Convert.ToString(s["BagliHesapKodu"]),
                    YazarkasaBankId = Convert.ToString(s["YazarkasaBankId"]),
                    YazarkasaIndex = Convert.ToInt32(s["YazarkasaIndex"])
                }).FirstOrDefault();

                // A null result, meaning no match within scope, is still returned as success.
                return new SuccessDataResult<BankaHesapModel>(result);
                #endregion
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<BankaHesapModel>(ex);
            }

        }


        /// <summary>
        /// Yeni bir banka hesap tanımlar.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="banka"></param>
        /// <returns></returns> 
        [HttpPost()]
        [ResponseType(typeof(Result))]
        [Route("api/banka/{token}/hesap/kaydet")]
        public IResult BankaHesapKaydet(string token, [FromBody] BankaHesapModel banka)
        {
            try
            {
                #region Gelen Veri Kontrol
                // Same model validation as the other write actions, run before the token check.
                if (!ModelState.IsValid)
                {
                    var errorMessage = Resources.Resource.ModelHata;
                    var modelErrors = ModelState.ToDictionary(
                             kvp => kvp.Key,
                             kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                         );
                    var messages = modelErrors.Values.FirstOrDefault(q => q.Length > 0);
                    if (messages != null)
                    {
                        errorMessage = messages[0];

                    }
                    return new ErrorResult(modelErrors, errorMessage);
                }
                #endregion

                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorResult(true, tokenResult);

                #endregion



                #region Metot Mantığı
                var errors = new Dictionary<string, string[]>();
                // The bank must exist; failure is keyed 'Banka.BankaKodu'.
                if (!BankaIslemler.BankaKoduKontrol(banka.BankaKodu))
                {
                    errors.Add("Banka.BankaKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                // The branch is checked by branch code alone; failure is keyed 'Banka.HesSubeKodu'
                // with the same BankaKodu message.
                if (!BankaIslemler.BankaSubeKoduKontrol(banka.HesSubeKodu))
                {
                    errors.Add("Banka.HesSubeKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                #endregion


                #region Yetki Kontrol

                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Hesap Tanımla");
                    if (yetki != null)
                    {
                        // Account inserts need InsertIslem on 'Banka Hesap Tanımla', checked after
                        // both existence checks have passed.
                        if (!yetki.InsertIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaTanimlamaYetkisiYok);
                    }
                }
                #endregion

                #region Metot Mantığı
                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable param = new Hashtable();

                // The account code and all account settings come from the body. Creation time,
                // creator and the SirketKodu/SubeKodu scope come from the server clock and the
                // token, which puts the new account in the caller's own company and branch scope.
                param["@HesapKodu"] = banka.HesapKodu;
                param["@Aciklama"] = banka.Aciklama;
                param["@BankaKodu"] = banka.BankaKodu;
                param["@HesSubeKodu"] = banka.HesSubeKodu;
                param["@BankaHesapNo"] = banka.BankaHesapNo;
                param["@Durum"] = banka.Durum;
                param["@Kilit"] = banka.Kilit;
                param["@HesapTipi"] = banka.HesapTipi;
                param["@BagliHesapKodu"] = banka.BagliHesapKodu;
                param["@Iban"] = banka.Iban;
                param["@DovizliHesap"] = banka.DovizliHesap;
                param["@DovizTipi"] = banka.DovizTipi;
                param["@KayitTarihi"] = DateTime.Now;
                param["@KayitYapan"] = tokenModel.KullaniciAdi;
                param["@YazarkasaIndex"] = banka.YazarkasaIndex;
                param["@YazarkasaBankId"] = banka.YazarkasaBankId;
                param["@SirketKodu"] = tokenModel.SirketKodu;
                param["@SubeKodu"] = tokenModel.SubeKodu;
                param["@SanalPos"] = banka.SanalPos;

                // A positive affected-row count means success; zero means an unexpected failure,
                // and exceptions from Insert reach the catch.
                int rows = database.Insert(tokenModel, "BankaHesap", param);
                if (rows > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.KayitBeklenmeyenHata);
                }
                #endregion
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }

        }

        /// <summary>
        /// Banka hesap kodu geçilen kaydı düzeltir.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="banka"></param>
        /// <returns></returns> 
        [HttpPut()]
        [ResponseType(typeof(Result))]
        [Route("api/banka/{token}/hesap/duzelt")]
        public IResult BankaHesapDuzelt(string token, [FromBody] BankaHesapModel banka)
        {
            try
            {
                #region Gelen Veri Kontrol
                // Same model validation as the other write actions, run before the token check.
                if (!ModelState.IsValid)
                {
                    var errorMessage = Resources.Resource.ModelHata;
                    var modelErrors = ModelState.ToDictionary(
                             kvp => kvp.Key,
                             kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                         );
                    var messages = modelErrors.Values.FirstOrDefault(q => q.Length > 0);
                    if (messages != null)
                    {
                        errorMessage = messages[0];

                    }
                    return new ErrorResult(modelErrors, errorMessage);
                }
                #endregion

                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorResult(true, tokenResult);

                #endregion




                #region Metot Mantığı
                var errors = new Dictionary<string, string[]>();
                // Three existence checks run in order (bank, branch, then account), each returning
                // at the first failure with its own error key and the shared BankaKoduBulunamadi
                // message.
                if (!BankaIslemler.BankaKoduKontrol(banka.BankaKodu))
                {
                    errors.Add("Banka.BankaKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                if (!BankaIslemler.BankaSubeKoduKontrol(banka.HesSubeKodu))
                {
                    errors.Add("Banka.HesSubeKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                // BankaHesapKoduKontrol receives the account type together with the code; a
                // failure is keyed 'Banka.HesapKodu'.
                if (!BankaIslemler.BankaHesapKoduKontrol(banka.HesapTipi, banka.HesapKodu))
                {
                    errors.Add("Banka.HesapKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                #endregion

                #region Yetki Kontrol

                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Hesap Tanımla");
                    if (yetki != null)
                    {
                        // Account updates need UpdateIslem on 'Banka Hesap Tanımla', checked only
                        // after all three existence checks have passed.
                        if (!yetki.UpdateIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaTanimlamaYetkisiYok);
                    }
                }
                #endregion
                #region Metot Mantığı
                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable param = new Hashtable();

                // BankaKodu and HesSubeKodu are in param, so an edit can move the account to
                // another bank or branch that passed the checks above. SirketKodu and SubeKodu are
                // reset from the editor's token.
                param["@Aciklama"] = banka.Aciklama;
                param["@BankaKodu"] = banka.BankaKodu;
                param["@HesSubeKodu"] = banka.HesSubeKodu;
                param["@BankaHesapNo"] = banka.BankaHesapNo;
                param["@Durum"] = banka.Durum;
                param["@Kilit"] = banka.Kilit;
                param["@HesapTipi"] = banka.HesapTipi;
                param["@BagliHesapKodu"] = banka.BagliHesapKodu;
                param["@Iban"] = banka.Iban;
                param["@DovizliHesap"] = banka.DovizliHesap;
                param["@DovizTipi"] = banka.DovizTipi;
                param["@DuzeltmeTarihi"] = DateTime.Now;
                param["@DuzeltmeYapan"] = tokenModel.KullaniciAdi;
                param["@YazarkasaIndex"] = banka.YazarkasaIndex;
                param["@YazarkasaBankId"] = banka.YazarkasaBankId;
                param["@SirketKodu"] = tokenModel.SirketKodu;
                param["@SubeKodu"] = tokenModel.SubeKodu;
                param["@SanalPos"] = banka.SanalPos;

                // The account is matched by HesapKodu alone, which is not in param and so is never
                // rewritten.
                Hashtable where = new Hashtable();

                where["@HesapKodu"] = banka.HesapKodu;

                // Zero affected rows returns DuzeltmeBeklenmeyenHata.
                int rows = database.Update("BankaHesap", param, where);
                if (rows > 0)
                {
                    return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.DuzeltmeBeklenmeyenHata);
                }
                #endregion
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }

        }

        /// <summary>
        /// Banka hesap kodu geçilen kaydı siler.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="hesapKodu"></param>
        /// <returns></returns> 
        [HttpDelete()]
        [ResponseType(typeof(Result))]
        [Route("api/banka/{token}/hesap/sil")]
        public IResult BankaHesapSil(string token, string hesapKodu)
        {
            try
            {
                #region Token Bilgi Kontrol

                string tokenResult;
                SecurityModel tokenModel;
                Helper.TokenKontrol(token, out tokenResult, out tokenModel);

                if (tokenModel == null)
                    return new ErrorResult(true, tokenResult);

                #endregion

                #region Yetki Kontrol

                YetkiModel yetki = null;
                if (!tokenModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(tokenModel.KullaniciId, "Banka Hesap Tanımla");
                    if (yetki != null)
                    {
                        // Account deletes need DeleteIslem on 'Banka Hesap Tanımla'; a null
                        // permission record does not block the request.
                        if (!yetki.DeleteIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.BankaSubeSilmeYetkisiYok);
                    }
                }
                #endregion

                #region Metot Mantığı
                var errors = new Dictionary<string, string[]>();
                // An account counts as existing when BankaIslemler.BankaHesapAdiBul returns a
                // non-empty name; null or empty means not found, and nothing is deleted.
                if (string.IsNullOrEmpty(BankaIslemler.BankaHesapAdiBul(hesapKodu)))
                {
                    errors.Add("Banka.HesapKodu", new string[] { Resources.Resource.BankaKoduBulunamadi });
                    return new ErrorResult(errors, Resources.Resource.Hata);
                }
                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable param = new Hashtable();
                // HesapKodu alone identifies the row to delete. No scope filter is applied here,
                // unlike the list and read actions.
                param["@HesapKodu"] = hesapKodu;

                // Zero affected rows returns SilmeBeklenmeyenHata; exceptions from Delete reach
                // the catch.
                int rows = database.Delete("BankaHesap", param);
                if (rows > 0)
                {
                    return new SuccessResult(Resources.Resource.SilmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.SilmeBeklenmeyenHata);
                }
                #endregion
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }

        }
    }
}
