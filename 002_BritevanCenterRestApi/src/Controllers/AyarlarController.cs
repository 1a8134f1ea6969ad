/*
 * Serves the settings endpoints of a Web API controller. It reads general, sales, purchase and
 * e-invoice parameters, lists and saves e-document series, and lists and saves the mapping between
 * stock units of measure and e-invoice quantity codes. Each action follows the same order: resolve
 * the route token through Helper.TokenKontrol into a SecurityModel, check the Ayarlar permission
 * for non-admin users, then do the work. The reads and the series save are scoped by the token's
 * SirketKodu and SubeKodu, while the unit-of-measure list and save carry no company or branch
 * condition. Exceptions are caught in each action and returned as error results instead of
 * escaping.
 */
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using MailKit.Net.Smtp;
using MimeKit;
using Newtonsoft.Json;
using OtpNet;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class AyarlarController : ApiController
    {
        #region Genel Parametreler

        /// <summary>
        /// Returns the general parameter record for the caller's company and branch. The steps run
        /// in a fixed order: token, then permission, then load. Each failed step returns early with
        /// an error result, and an exception at any step is caught and wrapped below.
        /// </summary>
        [HttpGet]
        [Route("api/ayarlar/{token}/genelParametreler/oku")]  /* http://localhost:53548/api/ayarlar/TOKEN/genelParametreler/oku */
        [ResponseType(typeof(GenelParametreler))]
        public async Task<IDataResult<GenelParametreler>> GenelParametrelerOku(string token)
        {
            try
            {
                string error = "";
                #region Token Kontrol
                // TokenKontrol yields a pair of the resolved SecurityModel and an error text. A
                // null SecurityModel is the only sign of a rejected token that this method checks.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    // The true flag is passed along with the error text from the token check,
                    // while the later failures use the message-only constructor.
                    return new ErrorDataResult<GenelParametreler>(true, error);
                }
                #endregion
                #region Yetki Kontrol
                // Admins skip the permission lookup entirely. For other users, the record for the
                // Ayarlar area is fetched. A null record lets the call continue, and only an
                // existing record whose ReadIslem is false stops it.
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<GenelParametreler>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGoruntulemeYetkisiYok);
                        }
                    }
                }
                #endregion
                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                // Company and branch come from the token's SecurityModel, never from the request,
                // so the caller's own scope decides which record is read.
                GenelParametreler genelParametreler = await parametreIslemleri.GenelParametreOku(security.SirketKodu, security.SubeKodu);

                // A null result means no parameter record came back for this company and branch,
                // and it is reported as an error rather than as an empty success.
                if (genelParametreler == null)
                {
                    return new ErrorDataResult<GenelParametreler>(Resources.Resource.GenelParametreBulunamadi);
                }

                return new SuccessDataResult<GenelParametreler>(genelParametreler);
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown inside the token or permission helpers, ends
                // here and is wrapped whole in the error result.
                return new ErrorDataResult<GenelParametreler>(ex);
            }
        }
        #endregion

        #region Satış Parametreleri
        /// <summary>
        /// Follows the same token, permission and load sequence as the general read, but loads the
        /// sales parameters through SatisParametreOku. A missing record reuses the
        /// general-parameters-not-found message.
        /// </summary>
        [HttpGet]
        [Route("api/ayarlar/{token}/satisParametreleri/oku")]  /* http://localhost:53548/api/ayarlar/TOKEN/satisParametreleri/oku */
        [ResponseType(typeof(SatisParametre))]
        public async Task<IDataResult<SatisParametre>> SatisParametreleriOku(string token)
        {
            try
            {
                string error = "";
                #region Token Kontrol
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<SatisParametre>(true, error);
                }
                #endregion
                #region Yetki Kontrol
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<SatisParametre>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGoruntulemeYetkisiYok);
                        }
                    }
                }
                #endregion
                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                // Scoped to the token's company and branch, as in the other reads.
                SatisParametre sp = await parametreIslemleri.SatisParametreOku(security.SirketKodu, security.SubeKodu);

                if (sp == null)
                {
                    return new ErrorDataResult<SatisParametre>(Resources.Resource.GenelParametreBulunamadi);
                }

                return new SuccessDataResult<SatisParametre>(sp);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<SatisParametre>(ex);
            }
        }
        #endregion

        #region Alış Parametreleri
        /// <summary>
        /// The purchase counterpart of the parameter reads. A denied read returns its own
        /// purchase-specific message, and a missing record again gives the
        /// general-parameters-not-found text.
        /// </summary>
        [HttpGet]
        [Route("api/ayarlar/{token}/alisParametreleri/oku")]  /* http://localhost:53548/api/ayarlar/TOKEN/alisParametreleri/oku */
        [ResponseType(typeof(AlisParametre))]
        public async Task<IDataResult<AlisParametre>> AlisParametreleriOku(string token)
        {
            try
            {
                string error = "";
                #region Token Kontrol
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<AlisParametre>(true, error);
                }
                #endregion
                #region Yetki Kontrol
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<AlisParametre>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciAlisParametreOkuYetkiYok);
                        }
                    }
                }
                #endregion
                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                // Loaded through AlisParametreOku with the token's company and branch as the only
                // keys.
                AlisParametre ap = await parametreIslemleri.AlisParametreOku(security.SirketKodu, security.SubeKodu);

                if (ap == null)
                {
                    return new ErrorDataResult<AlisParametre>(Resources.Resource.GenelParametreBulunamadi);
                }

                return new SuccessDataResult<AlisParametre>(ap);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<AlisParametre>(ex);
            }
        }
        #endregion

        #region EFatura Parametreleri
        /// <summary>
        /// The e-invoice counterpart of the parameter reads. It is gated by the same ReadIslem flag
        /// on the Ayarlar area and loads through EFaturaParametreOku.
        /// </summary>
        [HttpGet]
        [Route("api/ayarlar/{token}/eFaturaParametreleri/oku")]  /* http://localhost:53548/api/ayarlar/TOKEN/eFaturaParametreleri/oku */
        [ResponseType(typeof(EFaturaParametre))]
        public async Task<IDataResult<EFaturaParametre>> EFaturaParametreleriOku(string token)
        {
            try
            {
                string error = "";
                #region Token Kontrol
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<EFaturaParametre>(true, error);
                }
                #endregion
                #region Yetki Kontrol
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<EFaturaParametre>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciEFaturaOkumaYetkiYok);
                        }
                    }
                }
                #endregion
                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                EFaturaParametre efp = await parametreIslemleri.EFaturaParametreOku(security.SirketKodu, security.SubeKodu);

                if (efp == null)
                {
                    return new ErrorDataResult<EFaturaParametre>(Resources.Resource.GenelParametreBulunamadi);
                }

                return new SuccessDataResult<EFaturaParametre>(efp);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<EFaturaParametre>(ex);
            }
        }
        #endregion

        #region eArşiv Serileri

        /// <summary>
        /// Lists the e-document series of one type for the caller's company and branch. Besides the
        /// token, eBelgeTip is the only value taken from the request, and it is passed unchanged to
        /// EBelgeSerileriOku together with the token's company and branch.
        /// </summary>
        [HttpGet]
        [Route("api/ayarlar/{token}/eBelgeSerileri/oku")]  /* http://localhost:53548/api/ayarlar/TOKEN/eBelgeSerileri/oku */
        [ResponseType(typeof(List<EBelgeSerileriDTO>))]
        public async Task<IDataResult<List<EBelgeSerileriDTO>>> EBelgeSerileriOku(string token, ParametreIslemleri.EBelgeTip eBelgeTip)
        {
            try
            {
                string error = "";
                #region Token Kontrol
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<EBelgeSerileriDTO>>(true, error);
                }
                #endregion
                #region Yetki Kontrol
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<List<EBelgeSerileriDTO>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciEFaturaOkumaYetkiYok);
                        }
                    }
                }
                #endregion

                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                List<EBelgeSerileriDTO> eBelgeSerileri = await parametreIslemleri.EBelgeSerileriOku(security.SirketKodu, security.SubeKodu, eBelgeTip);

                // Only null counts as an error here. An empty list passes this check and is
                // returned as a success with no items.
                if (eBelgeSerileri == null)
                {
                    return new ErrorDataResult<List<EBelgeSerileriDTO>>(Resources.Resource.GenelParametreBulunamadi);
                }

                return new SuccessDataResult<List<EBelgeSerileriDTO>>(eBelgeSerileri);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<EBelgeSerileriDTO>>(ex);
            }
        }

        /// <summary>
        /// Inserts or updates one e-document series row. The row is looked up by the token's
        /// company and branch plus the Id from the body: a match is updated, otherwise a new row is
        /// inserted. The permission checked is InsertIslem, and it gates both paths.
        /// </summary>
        [HttpPost]
        [Route("api/ayarlar/{token}/eBelgeSerileri/kaydet")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> EBelgeSerileriKaydet(string token, [FromBody] EBelgeSerileriDTO eBelgeSerileris)
        {
            try
            {
                string error = "";
                #region Token Kontrol
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<EBelgeSerileriDTO>>(true, error);
                }
                #endregion
                #region Yetki Kontrol
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    if (yetki != null)
                    {
                        if (!yetki.InsertIslem)
                        {
                            return new ErrorDataResult<List<EBelgeSerileriDTO>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciEFaturaKaydetmeYetkiYok);
                        }
                    }
                }
                #endregion

                // Two Hashtables are used. data holds the column values to write, and parameters
                // holds the values used to find the existing row.
                string query = "";
                DataTable ebs;
                var db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();

                // These four columns are written on both paths. The audit columns are added
                // separately below, depending on whether the row exists.
                data["@KullaniciKodu"] = eBelgeSerileris.KullaniciKodu;
                data["@Seri"] = eBelgeSerileris.Seri;
                data["@Aciklama"] = eBelgeSerileris.Aciklama;
                data["@Tip"] = eBelgeSerileris.Tip;
                var sonuc = 0;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                // Id comes from the body, while company and branch come from the token. An Id that
                // matches no row in the caller's company and branch therefore finds nothing here
                // and falls through to the insert path.
                parameters["@Id"] = eBelgeSerileris.Id;
                query = "SELECT * FROM EBelgeSerileri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu AND Id = @Id";
                ebs = await db.GetDataTable(query, parameters);

                // Existing row: only the edit audit columns are added, so KayitYapan and
                // KayitTarihi are absent from data on this path.
                if (ebs.Rows.Count > 0)
                {
                    data["@DuzeltmeYapan"] = security.KullaniciAdi;
                    data["@DuzeltmeTarihi"] = DateTime.Now;
 
                    // The same parameters Hashtable that located the row is handed to Update along
                    // with the column values. The return value is tested as a count, with zero
                    // treated as failure.
                    sonuc = await db.Update("EBelgeSerileri", data, parameters);
                    if (sonuc > 0)
                    {
                        return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                    }
                    // Both outcomes of the update branch return, so the insert below runs only
                    // when the lookup found no row.
                    return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                }
                // New row: the creation audit columns are added, plus company and branch from the
                // token. Id from the body is not placed in data on this path.
                data["@KayitYapan"] = security.KullaniciAdi;
                data["@KayitTarihi"] = DateTime.Now;
                data["@SirketKodu"] = security.SirketKodu;
                data["@SubeKodu"] = security.SubeKodu;

                sonuc = await db.Insert(security, "EBelgeSerileri", data);
                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                // Unlike the read endpoints, only the exception message is returned, not the
                // exception.
                return new ErrorResult(ex.Message);
            }
        }
        #endregion

        #region EFatura OlcuBirimi

        /// <summary>
        /// Pages through units of measure paired with their e-invoice quantity codes. Column names
        /// for filters and ordering are checked against an identifier pattern and placed into the
        /// SQL text, while every value travels as a named parameter. For example, Page 3 with
        /// PageSize 20 skips 40 rows and returns rows 41 to 60.
        /// </summary>
        [HttpPost]
        [Route("api/ayarlar/{token}/efatura/olcubirimi/liste")]
        [ResponseType(typeof(List<EFaturaOlcuBirimi>))]
        public async Task<IDataResult<List<EFaturaOlcuBirimi>>> EFaturaOlcuBirimiListe(string token, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                #region Token Kontrol
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<EFaturaOlcuBirimi>>(true, error);
                }
                #endregion
                #region Yetki Kontrol
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<List<EFaturaOlcuBirimi>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciEFaturaOkumaYetkiYok);
                        }
                    }
                }
                #endregion

                // A missing body gets defaults: the first page of 20 rows, ordered by QuantityCode
                // ascending, with no search conditions.
                if (filters == null) filters = new FilterModel { Page = 1, PageSize = 20, Order = FilterModel.OrderBy.ASC, OrderColumn = "QuantityCode", Search = new List<SearchModel>() };

                // Page is 1-based. Page 1 gives skip 0, and Page 3 with PageSize 20 gives skip 40.
                int skip = (filters.Page - 1) * filters.PageSize;

                // The column name is concatenated into ORDER BY, so it must be a plain identifier:
                // a letter or underscore followed by letters, digits or underscores. Anything
                // else, such as a name containing a space or a dot, falls back to QuantityCode.
                if (string.IsNullOrEmpty(filters.OrderColumn) || !Regex.IsMatch(filters.OrderColumn, "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    filters.OrderColumn = "QuantityCode";
                }

                string filter = "";
                // Order's enum name is used verbatim, so the default filter yields "QuantityCode
                // ASC".
                string orderBy = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                var db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                // @Skip and @Take feed the OFFSET and FETCH NEXT clause at the end of the query.
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;

                // Each search entry appends one AND condition to the WHERE text and adds its value
                // parameters. Parameter names are built from the column name, so the identifier
                // check below shapes both the SQL text and the parameter names.
                foreach (var search in filters.Search)
                {
                    // An entry with an empty or non-identifier column is skipped without failing
                    // the request.
                    if (string.IsNullOrEmpty(search.Column) || !Regex.IsMatch(search.Column, "^[A-Za-z_][A-Za-z0-9_]*$"))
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
                            // GreaterThan and GreaterThanOrEqualTo put a _Min suffix on the
                            // parameter name. For Column QuantityCode, GreaterThan gives " AND
                            // QuantityCode > @QuantityCode_Min".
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
                            // Between binds two parameters, named after the column and after the
                            // column plus 2. For Column OlcuBirim this gives " AND (OlcuBirim
                            // between @OlcuBirim AND @OlcuBirim2)", with Value and Value2 as the
                            // bounds.
                            filter += string.Format(" AND ({0} {1} @{2} AND @{3}2)", search.Column, "between", search.Column, search.Column);
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            // The wildcards go into the bound value, not the SQL text, so Value
                            // "kg" binds "%kg%".
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            {
                                // The comma-separated value is split, and each piece gets its own
                                // numbered parameter. For Column QuantityCode with Value "A,B"
                                // this gives " AND QuantityCode IN
                                // (@QuantityCode_in0,@QuantityCode_in1)". Pieces are not trimmed,
                                // so "A, B" binds " B" with its leading space.
                                var inDegerler = search.Value.Split(',');
                                var inParametreler = new List<string>();
                                for (int i = 0; i < inDegerler.Length; i++)
                                {
                                    string parametreAdi = "@" + search.Column + "_in" + i;
                                    parameters[parametreAdi] = inDegerler[i];
                                    inParametreler.Add(parametreAdi);
                                }
                                filter += string.Format(" AND {0} {1} ({2})", search.Column, "IN", string.Join(",", inParametreler));
                            }
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            {
                                // Uses the same scheme as In, with an _notin suffix and NOT IN.
                                var notInDegerler = search.Value.Split(',');
                                var notInParametreler = new List<string>();
                                for (int i = 0; i < notInDegerler.Length; i++)
                                {
                                    string parametreAdi = "@" + search.Column + "_notin" + i;
                                    parameters[parametreAdi] = notInDegerler[i];
                                    notInParametreler.Add(parametreAdi);
                                }
                                filter += string.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", string.Join(",", notInParametreler));
                            }
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            // StartWith binds Value followed by "%", so rows beginning with Value
                            // match.
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            // EndWith binds "%" followed by Value, so rows ending with Value
                            // match.
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        default:
                            // Any operator not matched above is treated as equality.
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                // The inner part collects the distinct unit names from the three unit columns of
                // StokKarti. It left-joins them to EFaturaQuantityCode, so units with no mapping
                // still appear without a code, and then appends every stored mapping, so mappings
                // for units no stock card uses are listed too. The outer GROUP BY folds a pair
                // produced by both halves into one row. Only OlcuBirim and QuantityCode exist in
                // the rapor derived table, so those are the columns filters and ordering can name.
                var query = @"select * from (
                                 select 
                                 	o.olcu AS OlcuBirim,
                                 	q.QuantityCode
                                 from (
                                 SELECT OlcuBirim1 as olcu FROM StokKarti WITH(NOLOCK) group by OlcuBirim1
                                 union all
                                 SELECT OlcuBirim2 as olcu FROM StokKarti WITH(NOLOCK) group by OlcuBirim2
                                 union all
                                 SELECT OlcuBirim3 as olcu FROM StokKarti WITH(NOLOCK) group by OlcuBirim3
                                 ) as o
                                 left join EFaturaQuantityCode q with(nolock) on o.olcu = q.OlcuBirim
                                 group by o.olcu, q.QuantityCode
                                 union all
                                 select OlcuBirim, QuantityCode from EFaturaQuantityCode q with(nolock)
                                 ) as rapor where OlcuBirim is not null " + filter + " group by OlcuBirim, QuantityCode order by " + orderBy + " OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";

                // The parameters table carries @Skip, @Take and every search value added in the
                // loop.
                var dt = await db.GetDataTable(query, parameters);

                // Each row becomes one pair: OlcuBirim goes to CenterOlcuBirim and QuantityCode to
                // EFaturaOlcuBirim. Convert.ToString accepts the database null that unmapped units
                // carry in QuantityCode.
                var depo = dt.AsEnumerable().Select(q => new EFaturaOlcuBirimi
                {
                    CenterOlcuBirim = Convert.ToString(q["OlcuBirim"]),
                    EFaturaOlcuBirim = Convert.ToString(q["QuantityCode"]),
                }).ToList();

           
                if (depo == null)
                {
                    return new ErrorDataResult<List<EFaturaOlcuBirimi>>(Resources.Resource.DepoKoduBulunamadi);
                }

                return new SuccessDataResult<List<EFaturaOlcuBirimi>>(depo);

            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<EFaturaOlcuBirimi>>(ex);
            }
        }

        /// <summary>
        /// Stores the e-invoice quantity code for one unit of measure, updating the mapping when
        /// the unit already has one and inserting it otherwise. Model validation runs before the
        /// token check, so an invalid body is rejected whatever the token. The mapping is keyed
        /// only by the unit name, without company or branch, and InsertIslem gates both paths.
        /// </summary>
        [HttpPost]
        [Route("api/ayarlar/{token}/efatura/olcubirimi/kaydet")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> EFaturaOlcuBirimiKaydet(string token, [FromBody] EFaturaOlcuBirimi eFaturaOlcuBirimi)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;

                    // Builds a map from field name to error messages. The description becomes the
                    // first message of the first field that has any, and stays the generic
                    // model-error text when none do.
                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);

                    if (errValues != null)
                    {
                        description = errValues[0];
                    }

                    // The whole field-to-messages dictionary is returned alongside the chosen
                    // description.
                    return new ErrorResult(err, description);
                }

                string error = "";
                #region Token Kontrol
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorResult(true, error);
                }
                #endregion
                #region Yetki Kontrol
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    if (yetki != null)
                    {
                        if (!yetki.InsertIslem)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullaniciEFaturaKaydetmeYetkiYok);
                        }
                    }
                }
                #endregion

                Hashtable parameters = new Hashtable();
                var db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                int sonuc = 0;

                // The unit name from the body is the only lookup key for the mapping row.
                parameters["@OlcuBirim"] = eFaturaOlcuBirimi.CenterOlcuBirim;

                var query = "SELECT * FROM EFaturaQuantityCode WITH(NOLOCK) WHERE OlcuBirim = @OlcuBirim";
                var dt = await db.GetDataTable(query, parameters);

                if (dt.Rows.Count > 0)
                {
                    // The update path writes only QuantityCode. The parameters Hashtable holding
                    // @OlcuBirim is passed to Update with it.
                    data = new Hashtable();
                    data["@QuantityCode"] = eFaturaOlcuBirimi.EFaturaOlcuBirim;
                    sonuc = await db.Update("EFaturaQuantityCode", data, parameters);
                }
                else
                {
                    // The insert path writes both the unit name and its code as a new mapping row.
                    data = new Hashtable();
                    data["@OlcuBirim"] = eFaturaOlcuBirimi.CenterOlcuBirim;
                    data["@QuantityCode"] = eFaturaOlcuBirimi.EFaturaOlcuBirim;
                    
                    sonuc = await db.Insert(security, "EFaturaQuantityCode", data);
                }


                // Both paths report through the shared count: above zero is success. The insert
                // success message is also used when an existing mapping was updated.
                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                // Only the exception message is returned, as in the series save.
                return new ErrorResult(ex.Message);
            }
        }

        #endregion
    }
}
