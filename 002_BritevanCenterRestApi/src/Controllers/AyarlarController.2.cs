/*
 * Exposes settings endpoints of AyarlarController for the EFaturaQuantityCode rows, the EFatura,
 * EArsiv and EIrsaliye description tables, the OzelParametreler rows, and reads of store and
 * restaurant parameters. Every action follows the same order: Helper.TokenKontrol resolves the
 * token into a security object, non-admin users are checked against the "Ayarlar" permission
 * record for the relevant read, insert or delete flag, and only then is data read or changed
 * through MsSQLDatabase or ParametreIslemleri. Company and branch codes always come from the
 * token's security object, never from request input. Each action catches any exception and returns
 * it as an error result rather than letting it propagate.
 */
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using Resources;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class AyarlarController : ApiController
    {
        /// <summary>
        /// Deletes an EFaturaQuantityCode row by its OlcuBirim value, taken from the query string.
        /// The row must exist first, so a missing unit yields the ÖlcüBirimHata error instead of a
        /// delete that affects nothing.
        /// </summary>
        [HttpDelete]
        [Route("api/ayarlar/{token}/efatura/olcubirimi/sil")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> EFaturaOlcuBirimiSil(string token, string olcuBirim)
        {
            try
            {
                string error = "";
                // TokenKontrol returns both an error text and a security object; a null security
                // means the token was rejected, and its error text is passed back to the caller
                // unchanged.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null) return new ErrorResult(true, error);

                // Admins skip the permission lookup entirely. For other users, a request is
                // refused only when a permission record exists and its DeleteIslem flag is false;
                // if KullaniciYetkiKontrol returns null, execution continues to the delete.
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (!yetki.DeleteIslem)
                            return new ErrorResult(Resource.YetkisizIslem +": "+ Resource.KullaniciEFaturaSilmeYetkiYok);
                    }
                }

                var parameters = new Hashtable();
                MsSQLDatabase db = new MsSQLDatabase();

                // The same parameter table is used both for the existence query and for the Delete
                // call, so both steps use the single @OlcuBirim value.
                parameters["@OlcuBirim"] = olcuBirim;

                // The read uses WITH(NOLOCK), so it does not wait on locks held by other
                // transactions; a row committed or removed concurrently may still change the
                // outcome of the delete below.
                string query = @$"SELECT * FROM EFaturaQuantityCode WITH(NOLOCK) WHERE OlcuBirim = @OlcuBirim";
                DataTable dt = await db.GetDataTable(query, parameters);

                if (dt.Rows.Count == 0)
                    return new ErrorResult(Resource.ÖlcüBirimHata);

                Hashtable wheres = new Hashtable();

                // Delete returns an affected-row count; zero is reported as an unexpected delete
                // failure, even though the existence check passed just before.
                int sonuc = await db.Delete("EFaturaQuantityCode", parameters);
                if (sonuc > 0)
                {
                    return new SuccessResult(Resource.SilmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resource.SilmeYapilamadi +": "+ Resource.SilmeBeklenmeyenHata);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is returned here, unlike the data-returning actions,
                // which pass the whole exception into ErrorDataResult.
                return new ErrorResult(ex.Message);
            }
        }
        /// <summary>
        /// Returns the description list for one eBelgeTip, scoped to the caller's company and
        /// branch from the token. The list comes straight from the matching ParametreIslemleri
        /// reader. Access needs ReadIslem when a permission record exists for a non-admin user.
        /// </summary>
        [HttpPost]
        [Route("api/ayarlar/{token}/{eBelgeTip}/aciklama/liste")]
        [ResponseType(typeof(List<EFaturaAciklama>))]
        public async Task<IDataResult<List<EFaturaAciklama>>> EBelgeAciklamaListe(string token, ParametreIslemleri.EBelgeTip eBelgeTip, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null) return new ErrorDataResult<List<EFaturaAciklama>>(true, error);

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                            return new ErrorDataResult<List<EFaturaAciklama>>(Resource.YetkisizIslem + ":\n" + Resource.KullaniciEFaturaOkumaYetkiYok);
                    }
                }

                if (filters == null)
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "Id",
                        Search = new List<SearchModel>()
                    };


                int skip = (filters.Page - 1) * filters.PageSize;

                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "Id";
                }

                string filter = "";
                var orderBy = $"{filters.OrderColumn} {filters.Order.ToString()}";
                MsSQLDatabase db = new MsSQLDatabase();
                var parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;

                foreach (var search in filters.Search)
                {
                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            filter += $" AND {search.Column} {"="} @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += $" AND {search.Column} {"!="} @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += $" AND {search.Column} {"<"} @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            filter += $" AND {search.Column} {">"} @{search.Column}_Min";
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += $" AND {search.Column} {"<="} @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += $" AND {search.Column} {">="} @{search.Column}_Min";
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            filter += $" AND ({search.Column} {"between"} @{search.Column} AND @{search.Column}2)";
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += $" AND {search.Column} {"like"} @{search.Column}";
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            filter += $" AND {search.Column} {"IN"} ({string.Join(",", search.Value.Split(',').Select(s => $"'{s}'"))})";
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += $" AND {search.Column} {"NOT IN"} ({string.Join(",", search.Value.Split(',').Select(s => $"'{s}'"))})";
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += $" AND {search.Column} {"like"} @{search.Column}";
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += $" AND {search.Column} {"like"} @{search.Column}";
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        default:
                            filter += $" AND {search.Column} {"="} @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                // The list starts out empty and non-null. If eBelgeTip matches none of the three
                // branches below, no reader runs, and the action returns a successful empty list
                // rather than an error.
                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                List<EFaturaAciklama> aciklamas = new List<EFaturaAciklama>();

                // Each document type has its own reader, all taking SirketKodu and SubeKodu from
                // the token, so one caller never sees another company's or branch's descriptions.
                if (eBelgeTip == ParametreIslemleri.EBelgeTip.EFatura)
                {
                    aciklamas = await parametreIslemleri.EFaturaAciklamaOku(security.SirketKodu, security.SubeKodu);
                }
                else if (eBelgeTip == ParametreIslemleri.EBelgeTip.EArsiv)
                {
                    aciklamas = await parametreIslemleri.EArsivAciklamaOku(security.SirketKodu, security.SubeKodu);
                }
                else if (eBelgeTip == ParametreIslemleri.EBelgeTip.EIrsaliye)
                {
                    aciklamas = await parametreIslemleri.EIrsaliyeAciklamaOku(security.SirketKodu, security.SubeKodu);
                }

                // A null from the reader is the only error outcome here; an empty list from a
                // reader is still returned as success.
                if (aciklamas == null)
                    return new ErrorDataResult<List<EFaturaAciklama>>(Resource.DepoKoduBulunamadi);

                return new SuccessDataResult<List<EFaturaAciklama>>(aciklamas);
            }
            catch (Exception ex)
            {
                // The whole exception is handed to ErrorDataResult, so how much of it reaches the
                // client depends on that result type.
                return new ErrorDataResult<List<EFaturaAciklama>>(ex);
            }
        }

        /// <summary>
        /// Inserts or updates one description row in the table for eBelgeTip. Id 0 means insert;
        /// any other Id means update. Both paths require InsertIslem, including updates. The
        /// affected-row count decides between success and KayitYapilamadi.
        /// </summary>
        [HttpPost]
        [Route("api/ayarlar/{token}/{eBelgeTip}/aciklama/kaydet")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> EBelgeAciklamaKaydet(string token, ParametreIslemleri.EBelgeTip eBelgeTip, [FromBody] EFaturaAciklama eFaturaAciklama)
        {
            try
            {
                // Model validation runs before the token check, so a malformed body is rejected
                // even when the token is invalid.
                if (!ModelState.IsValid)
                {
                    string description = Resource.ModelHata;
                    // Builds a map from each model-state key to its error messages. Every key is
                    // kept, even keys with no errors, so the full map goes back to the client
                    // alongside a single description.
                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    // The description becomes the first message of the first key that has any. For
                    // example, with keys A (no errors) and B (["x", "y"]), the description is "x".
                    // If no key has a message, it stays Resource.ModelHata.
                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                        description = errValues[0];

                    return new ErrorResult(err, description);
                }

                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null) return new ErrorResult(true, error);

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (!yetki.InsertIslem)
                            return new ErrorResult(Resource.YetkisizIslem +": "+ Resource.KullaniciEFaturaKaydetmeYetkiYok);
                    }
                }
                // The existing descriptions are read before any write, so an update can check that
                // the target Id belongs to the caller's company and branch.
                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                List<EFaturaAciklama> aciklamas = new List<EFaturaAciklama>();

                var parameters = new Hashtable();
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                int sonuc = 0;

                string tablo = "";

                // Each branch selects both the reader and the table name together, so the
                // ownership check and the write always refer to the same document type.
                if (eBelgeTip == ParametreIslemleri.EBelgeTip.EFatura)
                {
                    aciklamas = await parametreIslemleri.EFaturaAciklamaOku(security.SirketKodu, security.SubeKodu);
                    tablo = "EFaturaAciklama";
                }
                else if (eBelgeTip == ParametreIslemleri.EBelgeTip.EArsiv)
                {
                    aciklamas = await parametreIslemleri.EArsivAciklamaOku(security.SirketKodu, security.SubeKodu);
                    tablo = "EArsivAciklama";
                }
                else if (eBelgeTip == ParametreIslemleri.EBelgeTip.EIrsaliye)
                {
                    aciklamas = await parametreIslemleri.EIrsaliyeAciklamaOku(security.SirketKodu, security.SubeKodu);
                    tablo = "EIrsaliyeAciklama";
                }

                // An update must name an Id that appears in the caller's own list. An Id from
                // another company or branch, or an eBelgeTip that matched no branch (which leaves
                // the list empty), returns the generic KayitYapilamadi error without writing
                // anything.
                if (eFaturaAciklama.Id != 0)
                {
                    if (aciklamas == null || !aciklamas.Any(a => a.Id == eFaturaAciklama.Id))
                        return new ErrorResult(Resource.KayitYapilamadi +": "+ Resource.KayitBeklenmeyenHata);
                    // @Id goes into the parameter table passed to Update, separate from the data
                    // table, which holds only the columns being changed: Aciklama and the edit
                    // audit fields.
                    parameters["@Id"] = eFaturaAciklama.Id;
                    data["@Aciklama"] = eFaturaAciklama.Aciklama;

                    // The editor's name and time are recorded on every update. The KayitYapan and
                    // KayitTarihi values set at insert time are not included in the data table
                    // here.
                    data["@DuzeltmeYapan"] = security.KullaniciAdi;
                    data["@DuzeltmeTarihi"] = DateTime.Now;

                    sonuc = await db.Update(tablo, data, parameters);
                }
                else
                {
                    // New rows record who created them and when. DateTime.Now uses the server's
                    // local clock.
                    data["@KayitYapan"] = security.KullaniciAdi;
                    data["@KayitTarihi"] = DateTime.Now;
                    data["@Aciklama"] = eFaturaAciklama.Aciklama;
                    // SirketKodu and SubeKodu are copied from the token, not from the request
                    // body, so every inserted row belongs to the caller's company and branch.
                    // Later reads and ownership checks then find the row under that scope.
                    data["@SirketKodu"] = security.SirketKodu;
                    data["@SubeKodu"] = security.SubeKodu;

                    // Insert also receives the security object, unlike Update and Delete in this
                    // file.
                    sonuc = await db.Insert(security, tablo, data);
                }

                // A positive affected-row count counts as success for both insert and update; zero
                // rows gives the same generic save error as a failed ownership check.
                if (sonuc > 0)
                {
                    return new SuccessResult(Resource.KayitBasarili);
                }
                else
                {
                    return new ErrorResult(Resource.KayitYapilamadi +": "+ Resource.KayitBeklenmeyenHata);
                }
            }
            catch (Exception ex)
            {
                // As with the other IResult actions, only ex.Message is returned.
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Deletes one description row by id for the given eBelgeTip. It requires DeleteIslem when
        /// a permission record exists for a non-admin user. Two checks must both pass first: the
        /// row exists in the table, and the id is in the caller's company and branch list.
        /// </summary>
        [HttpDelete]
        [Route("api/ayarlar/{token}/{eBelgeTip}/aciklama/sil")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> EBelgeAciklamaSil(string token, ParametreIslemleri.EBelgeTip eBelgeTip, int id)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null) return new ErrorResult(true, error);

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (!yetki.DeleteIslem)
                            return new ErrorResult(Resource.YetkisizIslem +": "+ Resource.KullaniciEFaturaSilmeYetkiYok);
                    }
                }

                var parameters = new Hashtable();
                MsSQLDatabase db = new MsSQLDatabase();

                // The table name stays empty and the list stays null until one of the branches
                // below matches eBelgeTip.
                string tablo = "";
                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                List<EFaturaAciklama> aciklamas = null;

                if (eBelgeTip == ParametreIslemleri.EBelgeTip.EFatura)
                {
                    aciklamas = await parametreIslemleri.EFaturaAciklamaOku(security.SirketKodu, security.SubeKodu);
                    tablo = "EFaturaAciklama";
                }
                else if (eBelgeTip == ParametreIslemleri.EBelgeTip.EArsiv)
                {
                    aciklamas = await parametreIslemleri.EArsivAciklamaOku(security.SirketKodu, security.SubeKodu);
                    tablo = "EArsivAciklama";
                }
                else if (eBelgeTip == ParametreIslemleri.EBelgeTip.EIrsaliye)
                {
                    aciklamas = await parametreIslemleri.EIrsaliyeAciklamaOku(security.SirketKodu, security.SubeKodu);
                    tablo = "EIrsaliyeAciklama";
                }

                // The single @Id entry serves both the existence query and the Delete call.
                parameters["@Id"] = id;

                // The table name is inserted into the SQL text, while the id stays a bound
                // parameter.
                string query = @$"SELECT * FROM {tablo} WITH(NOLOCK) WHERE Id = @Id";
                DataTable dt = await db.GetDataTable(query, parameters);

                // Any one of three conditions stops the delete with the EBelgeAciklamaSil message:
                // no row with this id, no description list, or an id that is not among the
                // caller's descriptions. This prevents deleting another company's row by guessing
                // its id.
                if (dt.Rows.Count == 0 || aciklamas == null || !aciklamas.Any(a => a.Id == id))
                    return new ErrorResult(Resource.EBelgeAciklamaSil);

                Hashtable wheres = new Hashtable();

                // Zero affected rows here means the row disappeared between the check and the
                // delete; it is reported as an unexpected delete failure.
                int sonuc = await db.Delete(tablo, parameters);
                if (sonuc > 0)
                {
                    return new SuccessResult(Resource.SilmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resource.SilmeYapilamadi +": "+ Resource.SilmeBeklenmeyenHata);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Returns all OzelParametreDTO entries from ParametreIslemleri.OzelParametreOku. Unlike
        /// the other reads in this file, no company or branch codes are passed to the reader.
        /// </summary>
        [HttpGet]
        [Route("api/ayarlar/{token}/ozelParametreleri/oku")]
        [ResponseType(typeof(List<OzelParametreDTO>))]
        public async Task<IDataResult<List<OzelParametreDTO>>> OzelParametreOku(string token)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null) return new ErrorDataResult<List<OzelParametreDTO>>(true, error);

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                            return new ErrorDataResult<List<OzelParametreDTO>>(Resource.YetkisizIslem + ":\n" + Resource.KullanicininOzelParametreOkumaYetkiYok);
                    }
                }

                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                List<OzelParametreDTO> ozelParametreler = await parametreIslemleri.OzelParametreOku();


                // Both a null result and an empty list are treated as not found, so a successful
                // response from this action always holds at least one entry.
                if (ozelParametreler == null || ozelParametreler.Count == 0)
                    return new ErrorDataResult<List<OzelParametreDTO>>(Resource.GenelParametreBulunamadi);

                return new SuccessDataResult<List<OzelParametreDTO>>(ozelParametreler);
            }
            catch (Exception ex)
            {

                // The exception object itself is passed on, as in the other data-returning
                // actions.
                return new ErrorDataResult<List<OzelParametreDTO>>(ex);
            }
        }

        /// <summary>
        /// Deletes OzelParametreler rows matching both a group code and a key from the query
        /// string. The action needs DeleteIslem when a permission record exists for a non-admin
        /// user.
        /// </summary>
        [HttpDelete]
        [Route("api/ayarlar/{token}/ozelparametre/sil")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> OzelParametreSil(string token, string grupKodu, string anahtar)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null) return new ErrorResult(true, error);

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (!yetki.DeleteIslem)
                            return new ErrorResult(Resource.YetkisizIslem +": "+ Resource.KullaniciOzelParametreSilmeYetkiYok);
                    }
                }

                var parameters = new Hashtable();
                MsSQLDatabase db = new MsSQLDatabase();

                // Both values go into one parameter table, which is used for the existence query
                // and then handed unchanged to Delete.
                parameters["@GrupKodu"] = grupKodu;
                parameters["@Anahtar"] = anahtar;

                // The existence check requires a row matching GrupKodu and Anahtar together; a
                // matching key in a different group does not count, and the request returns
                // ÖzelParemetreBulunamadı.
                string query = @$"SELECT * FROM OzelParametreler WITH(NOLOCK) WHERE GrupKodu = @GrupKodu AND Anahtar = @Anahtar ";
                DataTable dt = await db.GetDataTable(query, parameters);

                if (dt.Rows.Count == 0)
                    return new ErrorResult(Resource.ÖzelParemetreBulunamadı);

                Hashtable wheres = new Hashtable();

                // As elsewhere in this file, a positive affected-row count means success and zero
                // means an unexpected delete failure.
                int sonuc = await db.Delete("OzelParametreler", parameters);
                if (sonuc > 0)
                {
                    return new SuccessResult(Resource.SilmeBasarili);
                }
                else
                {
                    return new ErrorResult(Resource.SilmeYapilamadi + ": " + Resource.SilmeBeklenmeyenHata);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Reads the MagazacilikParametreler for the caller's company and branch from the token. A
        /// non-admin user needs ReadIslem when a permission record exists.
        /// </summary>
        [HttpGet]
        [Route("api/ayarlar/{token}/magazaParametreleri/oku")]
        [ResponseType(typeof(MagazacilikParametreler))]
        public async Task<IDataResult<MagazacilikParametreler>> MagazaParametreleriOku(string token)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null) return new ErrorDataResult<MagazacilikParametreler>(true, error);

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                            return new ErrorDataResult<MagazacilikParametreler>(Resource.YetkisizIslem + ":\n" + Resource.KullanicininMagazaParametreOkumaYetkiYok);
                    }
                }

                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                MagazacilikParametreler mp = await parametreIslemleri.MagazaParametreOku(security.SirketKodu, security.SubeKodu);

                // Only a null result is treated as missing; whatever object the reader returns is
                // passed through as success.
                if (mp == null)
                    return new ErrorDataResult<MagazacilikParametreler>(Resource.GenelParametreBulunamadi);

                return new SuccessDataResult<MagazacilikParametreler>(mp);
            }
            catch (Exception ex)
            {

                return new ErrorDataResult<MagazacilikParametreler>(ex);
            }
        }

        /// <summary>
        /// Reads the RestoranParametreleri for the caller's company and branch, using the same
        /// token and permission steps as the store parameter read above.
        /// </summary>
        [HttpGet]
        [Route("api/ayarlar/{token}/restoranParametreleri/oku")]
        [ResponseType(typeof(RestoranParametreleri))]
        public async Task<IDataResult<RestoranParametreleri>> RestoranParametreleriOku(string token)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null) return new ErrorDataResult<RestoranParametreleri>(true, error);

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                            return new ErrorDataResult<RestoranParametreleri>(Resource.YetkisizIslem + ":\n" + Resource.KullanicininRestoranParametreOkumaYetkiYok);
                    }
                }

                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                RestoranParametreleri rp = await parametreIslemleri.RestoranParametreOku(security.SirketKodu, security.SubeKodu);

                // A null result means no restaurant parameters exist for this company and branch;
                // it returns the same GenelParametreBulunamadi message as the other parameter
                // reads.
                if (rp == null)
                    return new ErrorDataResult<RestoranParametreleri>(Resource.GenelParametreBulunamadi);

                return new SuccessDataResult<RestoranParametreleri>(rp);
            }
            catch (Exception ex)
            {

                return new ErrorDataResult<RestoranParametreleri>(ex);
            }
        }
    }
}
