/*
 * Serves the expense voucher endpoints: it lists, reads, saves and deletes GiderHareket rows, and
 * it posts the matching cash, bank and current-account movements (KasaHareket, BankaHesapHareket,
 * CariHareket) for each voucher. Each action first checks the session with Helper.TokenKontrol
 * and, for non-admin users, the "Gider Fişi" permission from Helper.KullaniciYetkiKontrol. All SQL
 * goes through MsSQLDatabase with named values in a Hashtable. The list endpoint builds its WHERE
 * and ORDER BY text from the client's filter model, and IsSafeColumn and InParametreleri guard
 * that text. The read endpoints return codes as "code | name", and the save endpoint splits them
 * back. The save and delete endpoints queue the same five movement-deletion keys, so the values
 * that the save writes must stay in step with those keys.
 */
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Http;

namespace Britevan.Center.RestApi.Controllers
{
    /// <summary>
    /// Web API controller. Every route takes the session token as a path segment. No action lets an
    /// exception escape: each catch block turns it into an error result object.
    /// </summary>
    public class FinansController : ApiController
    {
        /// <summary>
        /// Allows only one or more word characters (letters, digits, underscore) from start to end.
        /// Spaces, dots, brackets, quotes, commas and semicolons make the match fail.
        /// </summary>
        private static readonly Regex SafeColumnRegex = new Regex(@"^\w+$");

        /// <summary>
        /// Decides whether a client-supplied column name may be pasted into SQL text. It returns
        /// false for null or empty input. It checks the trimmed value, so "Tarih " passes, but the
        /// caller still uses the untrimmed string.
        /// </summary>
        private static bool IsSafeColumn(string column)
        {
            return !string.IsNullOrEmpty(column) && SafeColumnRegex.IsMatch(column.Trim());
        }

        private static string InParametreleri(string column, string value, Hashtable parameters)
        {
            // Items are not trimmed, so "A, B" yields " B" as the second value. An empty value
            // gives one empty-string parameter. A null value throws here, and the caller's catch
            // turns that into an error result.
            string[] values = value.Split(',');
            List<string> names = new List<string>();
            for (int i = 0; i < values.Length; i++)
            {
                // The index suffix keeps the names unique within one column's list. It also keeps
                // them apart from the numbered @Arama names used by the other operators.
                string name = $"@{column}_{i}";
                parameters[name] = values[i];
                names.Add(name);
            }
            // The caller wraps this string in parentheses after IN or NOT IN. The list is never
            // empty, because Split always returns at least one element.
            return string.Join(",", names);
        }

        #region Gider Fisi

        /// <summary>
        /// Returns one page of expense movements for the period in giderDonem, scoped to the
        /// caller's company. The client's filter model sets the page, the sort and the search
        /// conditions. The result carries a PageInfoDto built from the window count that the query
        /// returns with each row.
        /// </summary>
        [HttpPost]
        [Route("api/finans/{token}/giderFisi/liste")]
        [System.Web.Http.Description.ResponseType(typeof(List<Models.Finans.GiderHareketDTO>))]
        public async Task<IDataResult<List<Models.Finans.GiderHareketDTO>>> GiderFisiListesi(string token, string giderDonem, [FromBody] Models.Genel.FilterModel filters)
        {
            try
            {
                string error = "";
                // TokenKontrol gives either a SecurityModel or an error text. A null security
                // object ends the request with that error and the true flag, before any database
                // work.
                TokenResponseModel tokenResponse = await Helper.TokenKontrol(token);
                error = tokenResponse.error;
                SecurityModel security = tokenResponse.security;
                if (security == null)
                    return new ErrorDataResult<List<Models.Finans.GiderHareketDTO>>(true, error);

                // A denial needs a permission record with ReadIslem false. If
                // KullaniciYetkiKontrol returns null, the non-admin user is allowed through.
                if (security.Admin == false)
                {
                    Models.Kernel.YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Gider Fişi");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                            return new ErrorDataResult<List<Models.Finans.GiderHareketDTO>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciGiderFisiListeGoruntulemeYok);
                    }
                }

                // order by gelmezse default vereceğiz
                if (filters == null)
                {
                    // With no request body, the first 20 rows sorted by GiderIsmi ascending are
                    // returned, with an empty Search list so that the loop below runs zero times.
                    filters = new Models.Genel.FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = Models.Genel.FilterModel.OrderBy.ASC,
                        OrderColumn = "GiderIsmi",
                        Search = new List<Models.Genel.SearchModel>()
                    };
                }
                // Converts the 1-based page number into a row offset. For example, Page 3 with
                // PageSize 20 gives skip 40, so rows 41 to 60 are fetched.
                int skip = (filters.Page - 1) * filters.PageSize;

                string multiOrder = "";
                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "GiderIsmi";
                }
                else
                {
                    // Each comma-separated sort column gets the same direction, taken from the
                    // enum member's name. "StokAdi" or "stokadı" in any case maps to StokOrder.
                    // Any name that fails IsSafeColumn is replaced by GiderIsmi. For example,
                    // OrderColumn "StokAdi,Tarih" with DESC becomes "StokOrder DESC,Tarih DESC".
                    multiOrder = string.Join(",", filters.OrderColumn.Split(',').Select(s =>
                        $"{((s.ToLower() == "stokadi" || s.ToLower() == "stokadı") ? "StokOrder" : (IsSafeColumn(s) ? s : "GiderIsmi"))} {filters.Order.ToString()}"));
                }

                // search
                string filter = "";
                
                // Split returns at least one element, so multiOrder is set whenever OrderColumn
                // was non-empty. The fallback only runs after an empty OrderColumn was set to
                // GiderIsmi above.
                string orderBy = (!string.IsNullOrEmpty(multiOrder)) ? multiOrder : $"{filters.OrderColumn} {filters.Order.ToString()}";
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                // @Skip and @Take feed the OFFSET/FETCH clause at the end of the query.
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                int aramaNo = 0;
                // When a request body is sent, Search must be a list, even an empty one. A null
                // list throws in the foreach, and the catch block returns that as an error result.
                foreach (var search in filters.Search)
                {
                    // Items whose column fails the check are dropped silently. Because the counter
                    // advances only after this check, the remaining items are numbered without
                    // gaps. With three items where the second is unsafe, the first and third use
                    // @Arama0 and @Arama1.
                    if (!IsSafeColumn(search.Column))
                        continue;
                    string parametreAdi = "@Arama" + aramaNo++;

                    // Every branch appends its condition with AND, so all search items must match
                    // together. The value always goes through a parameter numbered in item order.
                    switch (search.Operator)
                    {
                        case Models.Genel.SearchModel.FilterOperator.Equals:
                            filter += $" AND {search.Column} {"="} {parametreAdi}";
                            parameters[parametreAdi] = search.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.DoesNotEqual:
                            filter += $" AND {search.Column} {"!="} {parametreAdi}";
                            parameters[parametreAdi] = search.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.LessThan:
                            filter += $" AND {search.Column} {"<"} {parametreAdi}";
                            parameters[parametreAdi] = search.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.GreaterThan:
                            filter += $" AND {search.Column} {">"} {parametreAdi}";
                            parameters[parametreAdi] = search.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += $" AND {search.Column} {"<="} {parametreAdi}";
                            parameters[parametreAdi] = search.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += $" AND {search.Column} {">="} {parametreAdi}";
                            parameters[parametreAdi] = search.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.Between:
                            // BETWEEN is inclusive at both ends. The upper bound goes in a second
                            // parameter named with a "B" suffix.
                            filter += $" AND ({search.Column} {"between"} {parametreAdi} AND {parametreAdi}B)";
                            parameters[parametreAdi] = search.Value;
                            parameters[parametreAdi + "B"] = search.Value2;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.Contains:
                            filter += $" AND {search.Column} {"like"} {parametreAdi}";
                            // The value is wrapped in % wildcards for a substring match. For
                            // example, "kira" becomes "%kira%". StartWith and EndWith below add
                            // the wildcard on one side only.
                            parameters[parametreAdi] = $"%{search.Value}%";
                            break;
                        case Models.Genel.SearchModel.FilterOperator.In:
                            // The @Arama name reserved for this item is not used here. Instead,
                            // the helper adds one parameter per comma-separated value, named after
                            // the column.
                            filter += $" AND {search.Column} {"IN"} ({InParametreleri(search.Column, search.Value, parameters)})";
                            break;
                        case Models.Genel.SearchModel.FilterOperator.NotIn:
                            filter += $" AND {search.Column} {"NOT IN"} ({InParametreleri(search.Column, search.Value, parameters)})";
                            break;
                        case Models.Genel.SearchModel.FilterOperator.StartWith:
                            filter += $" AND {search.Column} {"like"} {parametreAdi}";
                            parameters[parametreAdi] = $"{search.Value}%";
                            break;
                        case Models.Genel.SearchModel.FilterOperator.EndWith:
                            filter += $" AND {search.Column} {"like"} {parametreAdi}";
                            parameters[parametreAdi] = $"%{search.Value}";
                            break;
                        default:
                            filter += $" AND {search.Column} {"="} {parametreAdi}";
                            parameters[parametreAdi] = search.Value;
                            break;
                    }
                }
                parameters["@Tarih"] = (filters.DateOfRegistration.HasValue) ? filters.DateOfRegistration.Value : DateTime.Now;

                List<Models.Finans.GiderHareketDTO> giderHarekets = new List<Models.Finans.GiderHareketDTO>();
                MsSQLDatabase dbMSSQL = new MsSQLDatabase();
                
                // These two parameters fix the inner query to one expense period and the caller's
                // company. Client filters can only narrow this set further.
                parameters["@GiderDonem"] = giderDonem;
                parameters["@SirketKodu"] = security.SirketKodu;
                // The inner subquery (RP1) joins each movement to its expense card and resolves
                // the names of the creditor and debtor: cash box for type N, bank account for B,
                // current account for C, and an empty string otherwise. The outer query applies
                // the client filters to RP1's columns. COUNT(*) OVER() is computed before
                // OFFSET/FETCH, so every returned row carries the full filtered count. WHERE 1 = 1
                // lets each filter start with AND.
                string query = $@"select totalCount = COUNT(*) OVER(),* from ( SELECT 
                            	GiderHareket.*, 
                            	GiderKarti.GiderIsmi,
                            	case when  AlacakliTipi = 'N' then Kasa.KasaAdi
                            		 when  AlacakliTipi = 'B' then BankaHesap.Aciklama
                            		 when  AlacakliTipi = 'C' then CariKarti.CariIsim else '' end AS Alacakli,
                            	case when  BorcluTipi = 'N' then K.KasaAdi
                            		 when  BorcluTipi = 'B' then B.Aciklama
                            		 when  BorcluTipi = 'C' then C.CariIsim else '' end AS Borclu,
                                P.PlasiyerAciklama,
                                E.ProjeAciklama                    
                                FROM GiderHareket WITH(NOLOCK) 
                                INNER JOIN GiderKarti WITH(NOLOCK) ON GiderHareket.GiderKodu = GiderKarti.GiderKodu  
                                LEFT JOIN Kasa WITH(NOLOCK) ON Kasa.KasaKodu = GiderHareket.AlacakliKodu
                                LEFT JOIN BankaHesap WITH(NOLOCK) ON BankaHesap.HesapKodu = GiderHareket.AlacakliKodu
                                LEFT JOIN CariKarti WITH(NOLOCK) ON CariKarti.CariKodu = GiderHareket.AlacakliKodu
                                LEFT JOIN Kasa K WITH(NOLOCK) ON K.KasaKodu = GiderHareket.BorcluKodu
                                LEFT JOIN BankaHesap B WITH(NOLOCK) ON B.HesapKodu = GiderHareket.BorcluKodu
                                LEFT JOIN CariKarti C WITH(NOLOCK) ON C.CariKodu = GiderHareket.BorcluKodu
                                LEFT JOIN Plasiyer P WITH(NOLOCK) ON P.PlasiyerKodu = GiderHareket.PlasiyerKodu
                                LEFT JOIN Proje E WITH(NOLOCK) ON E.ProjeKodu = GiderHareket.ProjeKodu
                                WHERE GiderHareket.GiderDonem = @GiderDonem and GiderHareket.SirketKodu = @SirketKodu) AS RP1
                                  WHERE 1 = 1 {filter}
                                  order by {orderBy}
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                // The ORDER BY and filter text is already built into the query string. Only values
                // travel in the parameter table.
                DataTable dt = await dbMSSQL.GetDataTable(query, parameters);
                
                
                // Creditor, debtor, salesperson and project are returned as "code | name", for
                // example "K001 | Merkez Kasa". GiderFisiKaydet splits on '|' to recover the code.
                // A null or unparseable MuhasebeEntegreKey becomes either null (empty text) or a
                // parse exception (bad text).
                giderHarekets = dt.AsEnumerable().Select(d => new Models.Finans.GiderHareketDTO()
                {
                    Id = Convert.ToInt32(d["Id"]),
                    GiderDonemAy = Convert.ToInt32(d["GiderDonemAy"]),
                    GiderDonem = Convert.ToString(d["GiderDonem"]),
                    GiderKodu = Convert.ToString(d["GiderKodu"]),
                    GiderIsmi = Convert.ToString(d["GiderIsmi"]),
                    Tarih = Convert.ToDateTime(d["Tarih"]),
                    FisNo = Convert.ToString(d["FisNo"]),
                    AlacakliTipi = Convert.ToString(d["AlacakliTipi"]),
                    AlacakliKodu = Convert.ToString(d["AlacakliKodu"]) + " | " + Convert.ToString(d["Alacakli"]),
                    BorcluTipi = Convert.ToString(d["BorcluTipi"]),
                    BorcluKodu = Convert.ToString(d["BorcluKodu"]) + " | " + Convert.ToString(d["Borclu"]),
                    KdvOran = Convert.ToDecimal(d["KdvOran"]),
                    KdvHaricTutar = Convert.ToDecimal(d["KdvHaricTutar"]),
                    KdvTutar = Convert.ToDecimal(d["KdvTutar"]),
                    KdvDahilTutar = Convert.ToDecimal(d["KdvDahilTutar"]),
                    Aciklama = Convert.ToString(d["Aciklama"]),
                    EkAlan = Convert.ToString(d["EkAlan"]),
                    DovizTipi = Convert.ToInt32(d["DovizTipi"]),
                    DovizTutar = Convert.ToDecimal(d["DovizTutar"]),
                    DovizKur = Convert.ToDecimal(d["DovizKur"]),
                    PlasiyerKodu = Convert.ToString(d["PlasiyerKodu"]) + " | " + Convert.ToString(d["PlasiyerAciklama"]),
                    ProjeKodu = Convert.ToString(d["ProjeKodu"]) + " | " + Convert.ToString(d["ProjeAciklama"]),
                    MuhasebeEntegreKey = !string.IsNullOrEmpty(Convert.ToString(d["MuhasebeEntegreKey"])) ? Guid.Parse(Convert.ToString(d["MuhasebeEntegreKey"])) : (Guid?)null,
                    SubeKodu = Convert.ToInt32(d["SubeKodu"]),
                    Sil = "X"
                }).ToList();

                // An empty page gives a total of 0. Otherwise the total comes from the window
                // count on the first row.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // Rounds the number of pages up. For example, 45 rows with PageSize 20 gives 2.25,
                // which becomes 3 pages.
                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                // PageSize reports the number of rows actually returned, not the size requested.
                // The last page of the example above reports 5.
                Results.PageInfoDto pageInfo = new Results.PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = giderHarekets.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                
                return new SuccessDataResult<List<Models.Finans.GiderHareketDTO>>(giderHarekets, pageInfo);
            }
            catch (System.Exception ex)
            {
                // Any exception, including conversion errors while mapping rows, is wrapped in an
                // error result instead of escaping the action.
                return new ErrorDataResult<List<Models.Finans.GiderHareketDTO>>(ex);
            }
        }

        /// <summary>
        /// Saves an expense voucher. It validates the request, then chooses update or insert by
        /// whether the Id exists for the caller's company. It queues the GiderHareket row and up to
        /// one movement each for the creditor and the debtor. On update it also queues the removal
        /// of the movements written under the stored voucher number. Every database write happens
        /// in the three transaction calls at the end, so an early return leaves the database
        /// unchanged.
        /// </summary>
        [HttpPost]
        [Route("api/finans/{token}/giderFisi/kaydet")]
        [System.Web.Http.Description.ResponseType(typeof(Results.Result))]
        public async Task<IResult> GiderFisiKaydet(string token, [FromBody] Models.Finans.GiderHareketDTO giderHareket)
        {
            try
            {
                // On model-binding errors, all field errors are returned as a dictionary keyed by
                // field name.
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;
                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    // The message is the first error of the first field that has one. If no field
                    // has a message, the generic ModelHata text is used.
                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                    {
                        description = errValues[0];
                    }
                    return new ErrorResult(err, description);
                }

                string error = "";
                TokenResponseModel tokenResponse = await Helper.TokenKontrol(token);
                error = tokenResponse.error;
                SecurityModel security = tokenResponse.security;
                if (security == null)
                    return new ErrorResult(true, error);

                if (security.Admin == false)
                {
                    Models.Kernel.YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Gider Fişi");
                    if (yetki != null)
                    {
                        // The insert permission is checked for both new and existing vouchers. As
                        // in the list endpoint, a null permission record lets a non-admin through.
                        if (yetki.InsertIslem == false)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullaniciGiderFisiKaydetYetkiYok);
                    }
                }

                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                // The general parameters decide below whether salesperson and project codes are
                // required.
                Models.Ayarlar.GenelParametreler _genelParametre = await parametreIslemleri.GenelParametreOku(security.SirketKodu, security.SubeKodu);

                // The voucher date must fall in the caller's active period year. For example, a
                // 2023 date is rejected when security.Donem is 2024.
                if (giderHareket.Tarih.Year != security.Donem)
                    return new ErrorResult(string.Format(Resources.Resource.AktifDonemKontrol, security.Donem));

                if (string.IsNullOrEmpty(giderHareket.GiderKodu))
                    return new ErrorResult(Resources.Resource.GiderKodBos);

                if (string.IsNullOrEmpty(giderHareket.AlacakliKodu))
                    return new ErrorResult(Resources.Resource.AlacakliKodBos);

                // Keeps only the code part of a "code | name" value as returned by the read
                // endpoints. "K001 | Merkez Kasa" becomes "K001", and a bare "K001" stays as it
                // is. BorcluKodu may be null and then stays null.
                giderHareket.AlacakliKodu = giderHareket.AlacakliKodu.Split('|')[0].Trim();
                giderHareket.BorcluKodu = giderHareket.BorcluKodu?.Split('|')[0].Trim();

                // When the salesperson feature is on, a code is required, is reduced to its code
                // part, and must exist according to CariIslemler.PlasiyerKoduKontrol. The project
                // block below follows the same rule.
                if (_genelParametre.PlasiyerUygulamasi)
                {
                    if (string.IsNullOrEmpty(giderHareket.PlasiyerKodu))
                        return new ErrorResult(Resources.Resource.PlasiyerKoduBosGecilemez);

                    giderHareket.PlasiyerKodu = giderHareket.PlasiyerKodu.Split('|')[0].Trim();

                    if (!await CariIslemler.PlasiyerKoduKontrol(giderHareket.PlasiyerKodu))
                        return new ErrorResult(Resources.Resource.PlasiyerKoduBulunamadi);
                }
                else
                {
                    // With the feature off, any code the client sent is replaced by an empty
                    // string, so neither the voucher nor its movements store one.
                    giderHareket.PlasiyerKodu = string.Empty;
                }

                if (_genelParametre.ProjeUygulamasi)
                {
                    if (string.IsNullOrEmpty(giderHareket.ProjeKodu))
                        return new ErrorResult(Resources.Resource.ProjeKodBosGecilemez);

                    giderHareket.ProjeKodu = giderHareket.ProjeKodu.Split('|')[0].Trim();

                    if (!await CariIslemler.ProjeKoduKontrol(giderHareket.ProjeKodu))
                        return new ErrorResult(Resources.Resource.ProjeKodBulunamadi);
                }
                else
                {
                    giderHareket.ProjeKodu = string.Empty;
                }

                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                MsSQLDatabase dbMSSQL = new MsSQLDatabase();
                List<InsertList> insertList = new List<InsertList>();
                List<UpdateList> updateList = new List<UpdateList>();
                List<DeleteList> deleteList = new List<DeleteList>();
                // Sums the counts returned by the insert and update transactions. The delete
                // call's result is not added.
                int sonuc = 0;

                parameters["@Id"] = giderHareket.Id;
                // The copy gets @SirketKodu for the lookup only. The original table still holds
                // just @Id, and the update entry below takes it as its Param.
                Hashtable sorguParametreleri = new Hashtable(parameters);
                sorguParametreleri["@SirketKodu"] = security.SirketKodu;
                string query = "SELECT * FROM GiderHareket WITH(NOLOCK) WHERE Id = @Id AND SirketKodu = @SirketKodu";
                // A row found here means an update. An Id of 0, or an Id that exists only under
                // another SirketKodu, finds no row and takes the insert path.
                DataTable dt = await dbMSSQL.GetDataTable(query, sorguParametreleri);

                // The voucher's column values are filled from the request, but the company code
                // comes from the session, not from the client.
                data["@GiderDonemAy"] = giderHareket.GiderDonemAy;
                data["@GiderDonem"] = giderHareket.GiderDonem;
                data["@GiderKodu"] = giderHareket.GiderKodu;
                data["@Tarih"] = giderHareket.Tarih;
                data["@FisNo"] = giderHareket.FisNo;
                data["@AlacakliTipi"] = giderHareket.AlacakliTipi;
                data["@AlacakliKodu"] = giderHareket.AlacakliKodu;
                data["@BorcluTipi"] = giderHareket.BorcluTipi;
                data["@BorcluKodu"] = giderHareket.BorcluKodu;
                data["@KdvOran"] = giderHareket.KdvOran;
                data["@KdvHaricTutar"] = giderHareket.KdvHaricTutar;
                data["@KdvTutar"] = giderHareket.KdvTutar;
                data["@KdvDahilTutar"] = giderHareket.KdvDahilTutar;
                data["@Aciklama"] = giderHareket.Aciklama;
                data["@EkAlan"] = giderHareket.EkAlan;
                data["@DovizTipi"] = giderHareket.DovizTipi;
                data["@DovizTutar"] = giderHareket.DovizTutar;
                data["@DovizKur"] = giderHareket.DovizKur;
                data["@PlasiyerKodu"] = giderHareket.PlasiyerKodu;
                data["@ProjeKodu"] = giderHareket.ProjeKodu;
                data["@SirketKodu"] = security.SirketKodu;
                data["@SubeKodu"] = giderHareket.SubeKodu;
                // Update path: edit time and user are stamped and Aktarildi is reset to false.
                // Then the movements of the stored voucher are queued for deletion, to be replaced
                // by the ones built below.
                if (dt.Rows.Count > 0)
                {
                    data["@DuzeltmeTarihi"] = DateTime.Now;
                    data["@DuzeltmeYapan"] = security.KullaniciAdi;
                    data["@Aktarildi"] = false;
                    // The update entry keeps a reference to this data table. Assignments to data
                    // in the switches below replace the variable, so the update's values are not
                    // changed.
                    updateList.Add(new UpdateList()
                    {
                        TableName = "GiderHareket",
                        Data = data,
                        Param = parameters
                    });

                    // The voucher number is read from the stored row, not the request. If the
                    // client changed FisNo, the movements written under the old number are still
                    // the ones removed.
                    string eskiFisNo = Convert.ToString(dt.Rows[0]["FisNo"]);
                    // Each delete entry keeps its own Hashtable reference. A fresh table for each
                    // entry stops later assignments from overwriting earlier ones.
                    parameters = new Hashtable();
                    parameters["@FisNo"] = eskiFisNo;
                    parameters["@GCKod"] = "C";
                    parameters["@Tip"] = "G";
                    parameters["@Kod"] = "GIDER FISI";
                    parameters["@EntegreKey"] = giderHareket.Id;
                    parameters["@SirketKodu"] = security.SirketKodu;
                    parameters["@SubeKodu"] = security.SubeKodu;
                    deleteList.Add(new DeleteList()
                    {
                        TableName = "KasaHareket",
                        Data = parameters
                    });
                    parameters = new Hashtable();
                    parameters["@FisNo"] = eskiFisNo;
                    parameters["@GCKod"] = "G";
                    parameters["@Tip"] = "G";
                    parameters["@Kod"] = "GIDER FISI";
                    parameters["@EntegreKey"] = giderHareket.Id;
                    parameters["@SirketKodu"] = security.SirketKodu;
                    parameters["@SubeKodu"] = security.SubeKodu;
                    deleteList.Add(new DeleteList()
                    {
                        TableName = "KasaHareket",
                        Data = parameters
                    });

                    // Bank movements are matched by document number, the fixed
                    // HareketTipi/HareketTuru pair and the side. These values match what the "B"
                    // cases below write, so the old B and A rows are found.
                    parameters = new Hashtable();
                    parameters["@BelgeNo"] = eskiFisNo;
                    parameters["@HareketTipi"] = 9;
                    parameters["@HareketTuru"] = 99;
                    parameters["@SirketKodu"] = security.SirketKodu;
                    parameters["@SubeKodu"] = security.SubeKodu;
                    parameters["@BorcAlacak"] = "B";
                    deleteList.Add(new DeleteList()
                    {
                        TableName = "BankaHesapHareket",
                        Data = parameters
                    });
                    parameters = new Hashtable();
                    parameters["@BelgeNo"] = eskiFisNo;
                    parameters["@HareketTipi"] = 9;
                    parameters["@HareketTuru"] = 99;
                    parameters["@SirketKodu"] = security.SirketKodu;
                    parameters["@SubeKodu"] = security.SubeKodu;
                    parameters["@BorcAlacak"] = "A";
                    deleteList.Add(new DeleteList()
                    {
                        TableName = "BankaHesapHareket",
                        Data = parameters
                    });

                    // The current-account movement is matched by document number plus the "GIDER-"
                    // payment code. For example, voucher "123" is matched by OdemeKodu
                    // "GIDER-123", as the "C" cases below write it.
                    parameters = new Hashtable();
                    parameters["@BelgeNo"] = eskiFisNo;
                    parameters["@OdemeKodu"] = "GIDER-" + eskiFisNo;
                    parameters["@SirketKodu"] = security.SirketKodu;
                    parameters["@SubeKodu"] = security.SubeKodu;
                    deleteList.Add(new DeleteList()
                    {
                        TableName = "CariHareket",
                        Data = parameters
                    });

                    // The old movements are deleted in their own call, after the new rows are
                    // built and just before they are saved with InsertTransaction and
                    // UpdateTransaction.
                }
                else
                {
                    // Insert path: creation time and user are stamped, and the voucher row goes
                    // first in the insert list, ahead of its movements.
                    data["@KayitTarihi"] = DateTime.Now;
                    data["@KayitYapan"] = security.KullaniciAdi;
                    insertList.Add(new InsertList()
                    {
                        TableName = "GiderHareket",
                        Data = data
                    });
                }

                // Queues the creditor-side movement by type: N posts to a cash box, B to a bank
                // account and C to a current account. Any other value, including null, queues
                // nothing for this side.
                switch (giderHareket.AlacakliTipi)
                {
                    case "N":
                        // The cash box's currency and the voucher's currency must agree on being
                        // foreign or local. A box with a non-zero currency type needs a non-zero
                        // DovizTipi, and the error names that currency's symbol. A local box (0)
                        // rejects a foreign voucher, and the error names the general parameter's
                        // currency.
                        int kasaDovizTipi = await KasaIslemler.KasaDovizTipi(giderHareket.AlacakliKodu);
                        if (kasaDovizTipi > 0 && giderHareket.DovizTipi == 0)
                        {
                            string dovizSimge = await DovizIslemler.DovizSimgeGetir(kasaDovizTipi);
                            return new ErrorResult(string.Format(Resources.Resource.KasaKayitDovizTipiGerekli, dovizSimge));
                        }
                        if (kasaDovizTipi == 0 && giderHareket.DovizTipi > 0)
                            return new ErrorResult(string.Format(Resources.Resource.KasaKayitDovizTipiGerekli, _genelParametre.ParaBirimi));

                        data = new Hashtable();
                        data["@KasaKodu"] = giderHareket.AlacakliKodu;
                        data["@Tarih"] = giderHareket.Tarih.Date;
                        data["@FisNo"] = giderHareket.FisNo;
                        data["@GCKod"] = "C";
                        data["@Tip"] = "G";
                        data["@Kod"] = "GIDER FISI";
                        data["@DovizTip"] = giderHareket.DovizTipi;
                        data["@DovizTutar"] = giderHareket.DovizTipi > 0 ? giderHareket.DovizTutar : 0;
                        // The cash movement description is cut to its first 100 characters. The
                        // bank and current-account movements keep the full text. A null Aciklama
                        // throws here and is returned through the catch block.
                        data["@Aciklama"] = giderHareket.Aciklama.Length > 100 ? giderHareket.Aciklama.Substring(0, 100) : giderHareket.Aciklama;
                        data["@Tutar"] = giderHareket.KdvDahilTutar;
                        data["@PlasiyerKodu"] = giderHareket.PlasiyerKodu;
                        data["@ProjeKodu"] = giderHareket.ProjeKodu;
                        data["@Zaman"] = DateTime.Now;
                        data["@KayitTarihi"] = DateTime.Now;
                        data["@KayitYapan"] = security.KullaniciAdi;
                        // For an existing voucher, EntegreKey is its Id as text, which the delete
                        // entries match through @EntegreKey. A new voucher has Id 0 at this point,
                        // so the key is left null.
                        data["@EntegreKey"] = giderHareket.Id == 0 ? null : giderHareket.Id.ToString();
                        data["@SirketKodu"] = security.SirketKodu;
                        data["@SubeKodu"] = security.SubeKodu;

                        // For a new voucher, the entry also names GiderHareket and an @EntegreKey
                        // key through LastRowTable/LastRows, which InsertTransaction receives
                        // together with the movement.
                        if (giderHareket.Id == 0)
                        {
                            Hashtable last = new Hashtable();
                            last["@EntegreKey"] = null;
                            insertList.Add(new InsertList()
                            {
                                TableName = "KasaHareket",
                                Data = data,
                                LastRowTable = "GiderHareket",
                                LastRows = last
                            });
                        }
                        else
                        {
                            insertList.Add(new InsertList()
                            {
                                TableName = "KasaHareket",
                                Data = data
                            });
                        }
                        break;

                    case "B":
                        // The same currency agreement is enforced against the bank account's
                        // currency type, using the bank-specific error text.
                        int bankaDovizTipi = await BankaIslemler.BankaDovizTipi(giderHareket.AlacakliKodu);
                        if (bankaDovizTipi > 0 && giderHareket.DovizTipi == 0)
                        {
                            string dovizSimge = await DovizIslemler.DovizSimgeGetir(bankaDovizTipi);
                            return new ErrorResult(string.Format(Resources.Resource.HesapKayitDovizTipGerekli, dovizSimge));
                        }
                        if (bankaDovizTipi == 0 && giderHareket.DovizTipi > 0)
                            return new ErrorResult(string.Format(Resources.Resource.HesapKayitDovizTipGerekli, _genelParametre.ParaBirimi));

                        data = new Hashtable();
                        data["@HesapKodu"] = giderHareket.AlacakliKodu;
                        data["@Tarih"] = giderHareket.Tarih.Date;
                        data["@VadeTarihi"] = giderHareket.Tarih.Date;
                        // The creditor side is written with BorcAlacak "A", and the debtor case
                        // below uses "B". These two values are the ones that the two bank delete
                        // entries select.
                        data["@BorcAlacak"] = "A";
                        data["@ProjeKodu"] = giderHareket.ProjeKodu;
                        data["@PlasiyerKodu"] = giderHareket.PlasiyerKodu;
                        data["@Tutar"] = giderHareket.KdvDahilTutar;
                        data["@DovizTipi"] = giderHareket.DovizTipi;
                        data["@DovizTutar"] = giderHareket.DovizTipi > 0 ? giderHareket.DovizTutar : 0;
                        data["@Aciklama"] = giderHareket.Aciklama;
                        data["@BelgeNo"] = giderHareket.FisNo;
                        data["@HareketTipi"] = 9;
                        data["@HareketTuru"] = 99;
                        data["@KayitTarihi"] = DateTime.Now;
                        data["@KayitYapan"] = security.KullaniciAdi;
                        data["@SirketKodu"] = security.SirketKodu;
                        data["@SubeKodu"] = security.SubeKodu;
                        insertList.Add(new InsertList()
                        {
                            TableName = "BankaHesapHareket",
                            Data = data
                        });
                        break;

                    // A current-account movement needs no currency check here. The full
                    // VAT-inclusive amount is posted on one side and zero on the other.
                    case "C":
                        data = new Hashtable();
                        data["@CariKodu"] = giderHareket.AlacakliKodu;
                        data["@Tarih"] = giderHareket.Tarih.Date;
                        data["@VadeTarihi"] = giderHareket.Tarih.Date;
                        data["@BelgeNo"] = giderHareket.FisNo;
                        data["@Aciklama"] = giderHareket.Aciklama;
                        // As the creditor, the account receives the amount in Alacak. The debtor
                        // case below swaps it into Borc.
                        data["@Borc"] = 0;
                        data["@Alacak"] = giderHareket.KdvDahilTutar;
                        data["@DovizTuru"] = giderHareket.DovizTipi;
                        data["@DovizTutar"] = giderHareket.DovizTipi > 0 ? giderHareket.DovizTutar : 0;
                        data["@HareketTuru"] = "M";
                        data["@PlasiyerKodu"] = giderHareket.PlasiyerKodu;
                        // The "GIDER-" prefix plus the voucher number is the key that the
                        // current-account delete entries use to find this movement again.
                        data["@OdemeKodu"] = "GIDER-" + giderHareket.FisNo;
                        data["@KayitTarihi"] = DateTime.Now;
                        data["@KayitYapan"] = security.KullaniciAdi;
                        data["@SirketKodu"] = security.SirketKodu;
                        data["@SubeKodu"] = security.SubeKodu;
                        insertList.Add(new InsertList()
                        {
                            TableName = "CariHareket",
                            Data = data
                        });
                        break;
                }

                // Mirrors the creditor switch for the debtor side with the same currency checks.
                // Only the direction markers change: GCKod "G" instead of "C", BorcAlacak "B"
                // instead of "A", and Borc instead of Alacak. BorcluKodu here is the value already
                // reduced to its code part above.
                switch (giderHareket.BorcluTipi)
                {
                    case "N":
                        int kasaDovizTipi = await KasaIslemler.KasaDovizTipi(giderHareket.BorcluKodu);
                        if (kasaDovizTipi > 0 && giderHareket.DovizTipi == 0)
                        {
                            string dovizSimge = await DovizIslemler.DovizSimgeGetir(kasaDovizTipi);
                            return new ErrorResult(string.Format(Resources.Resource.KasaKayitDovizTipiGerekli, dovizSimge));
                        }
                        if (kasaDovizTipi == 0 && giderHareket.DovizTipi > 0)
                            return new ErrorResult(string.Format(Resources.Resource.KasaKayitDovizTipiGerekli, _genelParametre.ParaBirimi));

                        data = new Hashtable();
                        data["@KasaKodu"] = giderHareket.BorcluKodu;
                        data["@Tarih"] = giderHareket.Tarih.Date;
                        data["@FisNo"] = giderHareket.FisNo;
                        data["@GCKod"] = "G";
                        data["@Tip"] = "G";
                        data["@Kod"] = "GIDER FISI";
                        data["@DovizTip"] = giderHareket.DovizTipi;
                        data["@DovizTutar"] = giderHareket.DovizTipi > 0 ? giderHareket.DovizTutar : 0;
                        data["@Aciklama"] = giderHareket.Aciklama.Length > 100 ? giderHareket.Aciklama.Substring(0, 100) : giderHareket.Aciklama;
                        data["@Tutar"] = giderHareket.KdvDahilTutar;
                        data["@PlasiyerKodu"] = giderHareket.PlasiyerKodu;
                        data["@ProjeKodu"] = giderHareket.ProjeKodu;
                        data["@Zaman"] = DateTime.Now;
                        data["@KayitTarihi"] = DateTime.Now;
                        data["@KayitYapan"] = security.KullaniciAdi;
                        data["@EntegreKey"] = giderHareket.Id == 0 ? null : giderHareket.Id.ToString();
                        data["@SirketKodu"] = security.SirketKodu;
                        data["@SubeKodu"] = security.SubeKodu;
                        if (giderHareket.Id == 0)
                        {
                            Hashtable last = new Hashtable();
                            last["@EntegreKey"] = null;
                            insertList.Add(new InsertList()
                            {
                                TableName = "KasaHareket",
                                Data = data,
                                LastRowTable = "GiderHareket",
                                LastRows = last
                            });
                        }
                        else
                        {
                            insertList.Add(new InsertList()
                            {
                                TableName = "KasaHareket",
                                Data = data
                            });
                        }
                        break;

                    case "B":
                        int bankaDovizTipi = await BankaIslemler.BankaDovizTipi(giderHareket.BorcluKodu);
                        if (bankaDovizTipi > 0 && giderHareket.DovizTipi == 0)
                        {
                            string dovizSimge = await DovizIslemler.DovizSimgeGetir(bankaDovizTipi);
                            return new ErrorResult(string.Format(Resources.Resource.HesapKayitDovizTipGerekli, dovizSimge));
                        }

                        if (bankaDovizTipi == 0 && giderHareket.DovizTipi > 0)
                            return new ErrorResult(string.Format(Resources.Resource.HesapKayitDovizTipGerekli, _genelParametre.ParaBirimi));
                        
                        data = new Hashtable();
                        data["@HesapKodu"] = giderHareket.BorcluKodu;
                        data["@Tarih"] = giderHareket.Tarih.Date;
                        data["@VadeTarihi"] = giderHareket.Tarih.Date;
                        data["@BorcAlacak"] = "B";
                        data["@ProjeKodu"] = giderHareket.ProjeKodu;
                        data["@PlasiyerKodu"] = giderHareket.PlasiyerKodu;
                        data["@Tutar"] = giderHareket.KdvDahilTutar;
                        data["@DovizTipi"] = giderHareket.DovizTipi;
                        data["@DovizTutar"] = giderHareket.DovizTipi > 0 ? giderHareket.DovizTutar : 0;
                        data["@Aciklama"] = giderHareket.Aciklama;
                        data["@BelgeNo"] = giderHareket.FisNo;
                        data["@HareketTipi"] = 9;
                        data["@HareketTuru"] = 99;
                        data["@KayitTarihi"] = DateTime.Now;
                        data["@KayitYapan"] = security.KullaniciAdi;
                        data["@SirketKodu"] = security.SirketKodu;
                        data["@SubeKodu"] = security.SubeKodu;
                        insertList.Add(new InsertList()
                        {
                            TableName = "BankaHesapHareket",
                            Data = data
                        });
                        break;

                    case "C":
                        data = new Hashtable();
                        data["@CariKodu"] = giderHareket.BorcluKodu;
                        data["@Tarih"] = giderHareket.Tarih.Date;
                        data["@VadeTarihi"] = giderHareket.Tarih.Date;
                        data["@BelgeNo"] = giderHareket.FisNo;
                        data["@Aciklama"] = giderHareket.Aciklama;
                        data["@Borc"] = giderHareket.KdvDahilTutar;
                        data["@Alacak"] = 0;
                        data["@DovizTuru"] = giderHareket.DovizTipi;
                        data["@DovizTutar"] = giderHareket.DovizTipi > 0 ? giderHareket.DovizTutar : 0;
                        data["@HareketTuru"] = "M";
                        data["@PlasiyerKodu"] = giderHareket.PlasiyerKodu;
                        data["@OdemeKodu"] = "GIDER-" + giderHareket.FisNo;
                        data["@KayitTarihi"] = DateTime.Now;
                        data["@KayitYapan"] = security.KullaniciAdi;
                        data["@SirketKodu"] = security.SirketKodu;
                        data["@SubeKodu"] = security.SubeKodu;
                        insertList.Add(new InsertList()
                        {
                            TableName = "CariHareket",
                            Data = data
                        });
                        break;
                }

                // Old movements are removed first, so that the inserted ones under the same
                // voucher number are not caught by these keys. The insert and the update follow as
                // separate transactions. Exactly one of them has entries for GiderHareket, and
                // both paths may add movement inserts.
                if (deleteList.Count > 0)
                    await dbMSSQL.DeleteTransaction(deleteList);
                sonuc += await dbMSSQL.InsertTransaction(security, insertList);
                sonuc += await dbMSSQL.UpdateTransaction(updateList);

                // Success needs at least one inserted or updated row. A save that writes nothing
                // falls through to the unexpected-error message.
                if (sonuc > 0)
                    return new SuccessResult(Resources.Resource.KayitBasarili);

                return new ErrorResult(Resources.Resource.KayitBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                // Only the exception message is returned, not the exception object used by the
                // data-returning actions.
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Deletes an expense voucher and its posted movements in one delete transaction, after
        /// checking permission, accounting integration and the active period.
        /// </summary>
        [HttpDelete]
        [Route("api/finans/{token}/giderFisi/sil")]
        [System.Web.Http.Description.ResponseType(typeof(Results.Result))]
        public async Task<IResult> GiderFisiSil(string token, int giderHareketId, string fisNo, DateTime giderTarih, string muhasebeEntegreKey = null)
        {
            try
            {
                string error = "";
                TokenResponseModel tokenResponse = await Helper.TokenKontrol(token);
                error = tokenResponse.error;
                SecurityModel security = tokenResponse.security;
                if (security == null)
                    return new ErrorResult(true, error);

                if (security.Admin == false)
                {
                    Models.Kernel.YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Gider Fişi");
                    if (yetki != null)
                    {
                        // Deleting needs the DeleteIslem permission. A null permission record
                        // again lets a non-admin through.
                        if (yetki.DeleteIslem == false)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullaniciGiderFisiSilYetkiYok);
                    }
                }

                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                Models.Ayarlar.GenelParametreler genelParametreler = await parametreIslemleri.GenelParametreOku(security.SirketKodu, security.SubeKodu);

                Hashtable fisParametreleri = new Hashtable();
                fisParametreleri["@Id"] = giderHareketId;
                fisParametreleri["@SirketKodu"] = security.SirketKodu;
                // When the voucher exists for the caller's company, its stored date and accounting
                // key replace the query-string values. When it does not exist, the caller's
                // giderTarih and muhasebeEntegreKey are used as sent.
                DataTable fisDt = await new MsSQLDatabase().GetDataTable("SELECT Tarih, MuhasebeEntegreKey FROM GiderHareket WITH(NOLOCK) WHERE Id = @Id AND SirketKodu = @SirketKodu", fisParametreleri);
                if (fisDt.Rows.Count > 0)
                {
                    muhasebeEntegreKey = Convert.ToString(fisDt.Rows[0]["MuhasebeEntegreKey"]);
                    giderTarih = Convert.ToDateTime(fisDt.Rows[0]["Tarih"]);
                }

                Models.Ayarlar.MuhasebeParametreleri _muhasebeParametre = await parametreIslemleri.MuhasebeParametreleriOku(security.SirketKodu, security.SubeKodu);
                if (_muhasebeParametre != null)
                {
                    // When integration with accounting is on, a voucher that already carries an
                    // accounting key is refused here. An empty or null key lets the delete go on.
                    if (_muhasebeParametre.OnMuhasebeEntegre && !string.IsNullOrEmpty(muhasebeEntegreKey))
                    {
                        //mesaj dön, muhasebe entegreli, sadece muhasebede silinebilir
                        return new ErrorResult(Resources.Resource.MuhasebelesmisBelgeSilinemez);
                    }
                }

                var tarih = giderTarih;
                // The date, stored or sent, must be in the active period year, just as the save
                // requires.
                if (tarih.Year != security.Donem)
                    return new ErrorResult(string.Format(Resources.Resource.AktifDonemKontrol, security.Donem));

                List<DeleteList> deleteList = new List<DeleteList>();
                MsSQLDatabase dbMSSQL = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();

                // The voucher row is matched by Id and company. An Id from another company matches
                // nothing in this entry.
                parameters["@Id"] = giderHareketId;
                parameters["@SirketKodu"] = security.SirketKodu;
                deleteList.Add(new DeleteList()
                {
                    TableName = "GiderHareket",
                    Data = parameters
                });

                // The five movement entries use the same keys as the save's update path, but the
                // voucher number comes from the fisNo query parameter, not from the stored row.
                parameters = new Hashtable();
                parameters["@FisNo"] = fisNo;
                parameters["@GCKod"] = "C";
                parameters["@Tip"] = "G";
                parameters["@Kod"] = "GIDER FISI";
                parameters["@EntegreKey"] = giderHareketId;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                deleteList.Add(new DeleteList()
                {
                    TableName = "KasaHareket",
                    Data = parameters
                });

                parameters = new Hashtable();
                parameters["@FisNo"] = fisNo;
                parameters["@GCKod"] = "G";
                parameters["@Tip"] = "G";
                parameters["@Kod"] = "GIDER FISI";
                parameters["@EntegreKey"] = giderHareketId;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                deleteList.Add(new DeleteList()
                {
                    TableName = "KasaHareket",
                    Data = parameters
                });

                parameters = new Hashtable();
                parameters["@BelgeNo"] = fisNo;
                parameters["@HareketTipi"] = 9;
                parameters["@HareketTuru"] = 99;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                parameters["@BorcAlacak"] = "B";
                deleteList.Add(new DeleteList()
                {
                    TableName = "BankaHesapHareket",
                    Data = parameters
                });
                parameters = new Hashtable();
                parameters["@BelgeNo"] = fisNo;
                parameters["@HareketTipi"] = 9;
                parameters["@HareketTuru"] = 99;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                parameters["@BorcAlacak"] = "A";
                deleteList.Add(new DeleteList()
                {
                    TableName = "BankaHesapHareket",
                    Data = parameters
                });

                parameters = new Hashtable();
                parameters["@BelgeNo"] = fisNo;
                parameters["@OdemeKodu"] = "GIDER-" + fisNo;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                deleteList.Add(new DeleteList()
                {
                    TableName = "CariHareket",
                    Data = parameters
                });

                // One transaction receives all six entries. Any positive affected count is
                // reported as success, so a voucher with no matching movements still succeeds if
                // the GiderHareket row was removed.
                int sonuc = await dbMSSQL.DeleteTransaction(deleteList);

                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.SilmeBasarili);
                }
                return new ErrorResult(Resources.Resource.SilmeYapilamadi + ": " + Resources.Resource.SilmeBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Lists the expense periods that have movements in the caller's active period. These
        /// GiderDonem values are what GiderFisiListesi expects as its giderDonem argument.
        /// </summary>
        [HttpGet]
        [Route("api/finans/{token}/giderDonem/oku")]
        [System.Web.Http.Description.ResponseType(typeof(List<Models.Finans.GiderHareketDTO>))]
        public async Task<IDataResult<List<Models.Finans.GiderHareketDTO>>> GiderDonemGetir(string token)
        {
            try
            {
                string error = "";
                TokenResponseModel tokenResponse = await Helper.TokenKontrol(token);
                error = tokenResponse.error;
                SecurityModel security = tokenResponse.security;
                if (security == null)
                    return new ErrorDataResult<List<Models.Finans.GiderHareketDTO>>(true, error);

                if (security.Admin == false)
                {
                    Models.Kernel.YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Gider Fişi");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                            return new ErrorDataResult<List<Models.Finans.GiderHareketDTO>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciGiderFisiListeGoruntulemeYok);
                    }
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                // The period comes from the session. The result is not filtered by company here.
                parameters["@Donem"] = security.Donem;
                // GROUP BY on both columns returns each distinct pair of period month and period
                // once, with the newest GiderDonem first.
                string query = $@"select GiderDonemAy, GiderDonem
                                    from (
                                    SELECT GiderDonemAy, GiderDonem
                                    FROM GiderHareket WITH(NOLOCK) 
                                    WHERE Donem = @Donem
                                    GROUP BY GiderDonemAy, GiderDonem 
                                    ) as Rap1
                                    order by GiderDonem DESC";

                DataTable dt = await db.GetDataTable(query, parameters);
                var giderDonem = dt.AsEnumerable().Select(s => new Models.Finans.GiderHareketDTO()
                {
                    GiderDonem = Convert.ToString(s["GiderDonem"]),
                    GiderDonemAy = Convert.ToInt32(s["GiderDonemAy"]),
                }).ToList();

                if (giderDonem == null)
                    return new ErrorDataResult<List<Models.Finans.GiderHareketDTO>>(Resources.Resource.GiderKartiBulunamadi);

                // With no movements in the period, this returns a success result with an empty
                // list.
                return new SuccessDataResult<List<Models.Finans.GiderHareketDTO>>(giderDonem);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<Models.Finans.GiderHareketDTO>>(ex);
            }
        }

        /// <summary>
        /// Returns one voucher by Id for the caller's company, with the same joined names and "code
        /// | name" fields as the list endpoint, without paging.
        /// </summary>
        [HttpPost]
        [Route("api/finans/{token}/giderFisi/oku/{giderHareketId}")]
        [System.Web.Http.Description.ResponseType(typeof(Models.Finans.GiderHareketDTO))]
        public async Task<IDataResult<Models.Finans.GiderHareketDTO>> GiderFisiOku(string token, int giderHareketId)
        {
            try
            {
                string error = "";
                TokenResponseModel tokenResponse = await Helper.TokenKontrol(token);
                error = tokenResponse.error;
                SecurityModel security = tokenResponse.security;
                if (security == null)
                    return new ErrorDataResult<Models.Finans.GiderHareketDTO>(true, error);

                if (security.Admin == false)
                {
                    Models.Kernel.YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Gider Fişi");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                            return new ErrorDataResult<Models.Finans.GiderHareketDTO>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciGiderFisiListeGoruntulemeYok);
                    }

                }


                MsSQLDatabase dbMSSQL = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();

                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@GiderHareketId"] = giderHareketId;
                // The SELECT and joins match the inner query of GiderFisiListesi, so a change to
                // one should be made in the other to keep list rows and single reads alike.
                string query = $@"SELECT 
                            	GiderHareket.*, 
                            	GiderKarti.GiderIsmi,
                            	case when  AlacakliTipi = 'N' then Kasa.KasaAdi
                            		 when  AlacakliTipi = 'B' then BankaHesap.Aciklama
                            		 when  AlacakliTipi = 'C' then CariKarti.CariIsim else '' end AS Alacakli,
                            	case when  BorcluTipi = 'N' then K.KasaAdi
                            		 when  BorcluTipi = 'B' then B.Aciklama
                            		 when  BorcluTipi = 'C' then C.CariIsim else '' end AS Borclu,
                                P.PlasiyerAciklama,
                                E.ProjeAciklama                    
                                FROM GiderHareket WITH(NOLOCK) 
                                INNER JOIN GiderKarti WITH(NOLOCK) ON GiderHareket.GiderKodu = GiderKarti.GiderKodu  
                                LEFT JOIN Kasa WITH(NOLOCK) ON Kasa.KasaKodu = GiderHareket.AlacakliKodu
                                LEFT JOIN BankaHesap WITH(NOLOCK) ON BankaHesap.HesapKodu = GiderHareket.AlacakliKodu
                                LEFT JOIN CariKarti WITH(NOLOCK) ON CariKarti.CariKodu = GiderHareket.AlacakliKodu
                                LEFT JOIN Kasa K WITH(NOLOCK) ON K.KasaKodu = GiderHareket.BorcluKodu
                                LEFT JOIN BankaHesap B WITH(NOLOCK) ON B.HesapKodu = GiderHareket.BorcluKodu
                                LEFT JOIN CariKarti C WITH(NOLOCK) ON C.CariKodu = GiderHareket.BorcluKodu
                                LEFT JOIN Plasiyer P WITH(NOLOCK) ON P.PlasiyerKodu = GiderHareket.PlasiyerKodu
                                LEFT JOIN Proje E WITH(NOLOCK) ON E.ProjeKodu = GiderHareket.ProjeKodu
                                WHERE GiderHareket.SirketKodu = @SirketKodu and GiderHareket.Id=@GiderHareketId ";

                DataTable dt = await dbMSSQL.GetDataTable(query, parameters);

                // The mapping matches the list endpoint field for field. FirstOrDefault gives null
                // when no row matches the Id and company.
                var giderHarekets = dt.AsEnumerable().Select(d => new Models.Finans.GiderHareketDTO()
                {
                    Id = Convert.ToInt32(d["Id"]),
                    GiderDonemAy = Convert.ToInt32(d["GiderDonemAy"]),
                    GiderDonem = Convert.ToString(d["GiderDonem"]),
                    GiderKodu = Convert.ToString(d["GiderKodu"]),
                    GiderIsmi = Convert.ToString(d["GiderIsmi"]),
                    Tarih = Convert.ToDateTime(d["Tarih"]),
                    FisNo = Convert.ToString(d["FisNo"]),
                    AlacakliTipi = Convert.ToString(d["AlacakliTipi"]),
                    AlacakliKodu = Convert.ToString(d["AlacakliKodu"]) + " | " + Convert.ToString(d["Alacakli"]),
                    BorcluTipi = Convert.ToString(d["BorcluTipi"]),
                    BorcluKodu = Convert.ToString(d["BorcluKodu"]) + " | " + Convert.ToString(d["Borclu"]),
                    KdvOran = Convert.ToDecimal(d["KdvOran"]),
                    KdvHaricTutar = Convert.ToDecimal(d["KdvHaricTutar"]),
                    KdvTutar = Convert.ToDecimal(d["KdvTutar"]),
                    KdvDahilTutar = Convert.ToDecimal(d["KdvDahilTutar"]),
                    Aciklama = Convert.ToString(d["Aciklama"]),
                    EkAlan = Convert.ToString(d["EkAlan"]),
                    DovizTipi = Convert.ToInt32(d["DovizTipi"]),
                    DovizTutar = Convert.ToDecimal(d["DovizTutar"]),
                    DovizKur = Convert.ToDecimal(d["DovizKur"]),
                    PlasiyerKodu = Convert.ToString(d["PlasiyerKodu"]) + " | " + Convert.ToString(d["PlasiyerAciklama"]),
                    ProjeKodu = Convert.ToString(d["ProjeKodu"]) + " | " + Convert.ToString(d["ProjeAciklama"]),
                    MuhasebeEntegreKey = !string.IsNullOrEmpty(Convert.ToString(d["MuhasebeEntegreKey"])) ? Guid.Parse(Convert.ToString(d["MuhasebeEntegreKey"])) : (Guid?)null,
                    SubeKodu = Convert.ToInt32(d["SubeKodu"]),
                    Sil = "X"
                }).FirstOrDefault();

                // A missing voucher still returns a success result, with null data.
                return new SuccessDataResult<Models.Finans.GiderHareketDTO>(giderHarekets);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<Models.Finans.GiderHareketDTO>(ex);
            }
        }

        #endregion

    }
}
