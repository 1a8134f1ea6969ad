/*
 * Serves four warehouse endpoints over one shared flow: each validates the URL token with
 * Helper.TokenKontrol, then checks a named permission unless the user is an admin, then runs SQL
 * through MsSQLDatabase with values passed in a Hashtable of named parameters. The two list
 * endpoints build paged queries in which column names from the request are checked by
 * KolonAdiGecerli before being pasted into the SQL text, while values always travel as parameters.
 * One endpoint closes a picking document after checking for short-picked lines, and another
 * inserts a package row for an order. Every failure, including any thrown exception, comes back as
 * an error result object rather than an HTTP error.
 */
using Britevan.Center.RestApi.Models.Depo;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.UI.WebControls;
using System.Web;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class DepoController : ApiController
    {
        #region depo paketSeri Listeleme

        /// <summary>
        /// Returns one page of serial rows for a single package content id, filtered and sorted by
        /// the client's FilterModel, with paging totals in a PageInfoDto.
        /// </summary>
        [System.Web.Http.HttpPost]
        [Route("api/depo/{token}/paket/seri")]
        [ResponseType(typeof(List<ToplamaSeri>))]
        public async Task<IDataResult<List<ToplamaSeri>>> ListPaketSeri(string token, long PaketIcerikId, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                // The token check hands back both an error text and a security context; a null
                // context means the token was rejected and the error text is returned unchanged.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<ToplamaSeri>>(Convert.ToBoolean(true), error);
                }
                if (!security.Admin)
                {
                    // When no permission record is returned for "Paket Listesi", the request is
                    // allowed to proceed; only an existing record without read rights stops it.
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Paket Listesi");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<List<ToplamaSeri>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciDepoSiparisToplamaDetayGoruntulemeYetkisiYok);
                        }
                    }
                }

                // A missing body falls back to the first 20 rows ordered by Miktar ascending with
                // no search terms. A body that is present but has a null Search list makes the
                // loop below throw, and the catch turns that into an error result.
                if (filters == null)
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "Miktar",
                        Search = new List<SearchModel>()
                        {

                        }
                    };

                // Page is 1-based: page 3 with PageSize 20 gives skip = (3 - 1) * 20 = 40, so rows
                // 41 to 60 are fetched.
                int skip = (filters.Page - 1) * filters.PageSize;

                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "Miktar";
                }

                // The order column is pasted into ORDER BY as raw text, so it must pass the
                // word-character check before any SQL is built.
                if (!KolonAdiGecerli(filters.OrderColumn))
                {
                    return new ErrorDataResult<List<ToplamaSeri>>("Geçersiz kolon adı.");
                }

                var filter = "";
                // Produces text such as "Miktar ASC", using the name of the enum member as the
                // sort direction.
                var orderBy = $"{filters.OrderColumn} {filters.Order.ToString()}";

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();

                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                parameters["@PaketIcerikId"] = PaketIcerikId;
                // Each search term adds an AND clause against the wrapped result. Its column name
                // goes into the SQL text after validation, and its value goes into a parameter
                // named after the column.
                foreach (var search in filters.Search)
                {
                    // A single bad column name rejects the whole request, even if earlier terms
                    // were valid.
                    if (!KolonAdiGecerli(search.Column))
                    {
                        return new ErrorDataResult<List<ToplamaSeri>>("Geçersiz kolon adı.");
                    }
                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            // If the same column appears in two terms that share a parameter name,
                            // the later value overwrites the earlier one in the Hashtable, and
                            // both clauses then read that same value.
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
                            // GreaterThan and GreaterThanOrEqualTo use a "_Min" parameter suffix.
                            // This lets a LessThan term on the same column keep its own value, so
                            // "Miktar > 5 AND Miktar < 10" gets @Miktar_Min = 5 and @Miktar = 10.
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
                            // Between needs two parameters: Value becomes the lower bound @Col and
                            // Value2 the upper bound @Col2, and SQL BETWEEN includes both ends.
                            filter += $" AND ({search.Column} {"between"} @{search.Column} AND @{search.Column}2)";
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += $" AND {search.Column} {"like"} @{search.Column}";
                            // Contains wraps the value in % on both sides, so "AB" matches any
                            // text containing AB. StartWith and EndWith below put the % on only
                            // one side.
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            // InParametreleriEkle receives the shared parameters table and returns
                            // the text placed inside IN ( ... ).
                            filter += $" AND {search.Column} {"IN"} ({InParametreleriEkle(parameters, search.Column, search.Value)})";
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += $" AND {search.Column} {"NOT IN"} ({InParametreleriEkle(parameters, search.Column, search.Value)})";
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



                // COUNT(*) OVER() is evaluated before OFFSET/FETCH, so every returned row carries
                // the total number of matching rows across all pages. The inner select aliases the
                // columns, and the outer WHERE, including the client filters, works on those
                // aliased names.
                string query = $@"SELECT totalCount = COUNT(*) OVER(), * FROM (
select 
sths.Id,
sths.SeriNo,
sths.StokKodu,
sths.PaketIcerikId as PaketIcerikId,
sths.Tarih,
sths.Aciklama1,
sths.Aciklama2,
sths.Aciklama3,
sths.Miktar,
sths.GCKod,
sths.SonKullanmaTarihi,
sths.Aktarildi,
sths.DepoKodu,
sp.PlasiyerKodu
from SiparisPaketIcerikSeri sths 
left join SiparisPaket sp with(nolock) on sths.PaketIcerikId = sp.Id 
) AS RP1 WHERE 
    1 = 1 AND PaketIcerikId = @PaketIcerikId {filter}
ORDER BY 
    {orderBy}
OFFSET 
    @Skip ROWS    
FETCH NEXT 
    @Take ROWS ONLY;";

                // Any SQL error, such as a filter on a column the subquery does not expose, is
                // thrown here and ends up in the catch below.
                var dtSeri = await db.GetDataTable(query, parameters);

                // DBID and Id both take the row's Id. SayimId receives PaketIcerikId. Tarih, the
                // GCKod and DepoKodu fields, and PlasiyerKodu are selected but not mapped.
                var Seris = dtSeri.AsEnumerable().Select(s => new ToplamaSeri
                {
                    DBID = Convert.ToInt32(s["Id"]),
                    Id = Convert.ToInt32(s["Id"]),
                    SeriNo = Convert.ToString(s["SeriNo"]),
                    Aciklama1 = Convert.ToString(s["Aciklama1"]),
                    Aciklama2 = Convert.ToString(s["Aciklama2"]),
                    Aciklama3 = Convert.ToString(s["Aciklama3"]),
                    Miktar = Convert.ToDecimal(s["Miktar"]),
                    SonKullanmaTarihi = string.IsNullOrEmpty(Convert.ToString(s["SonKullanmaTarihi"])) ? (DateTime?)null : Convert.ToDateTime(s["SonKullanmaTarihi"]),
                    SayimId = Convert.ToInt32(s["PaketIcerikId"]),
                    totalCount = Convert.ToInt32(s["totalCount"])
                }).ToList();

                // The total is read from the first row; when the page lies past the last row, no
                // rows come back and the total reports 0 even though matching rows exist.
                int totalCount = dtSeri.Rows.Count > 0 ? Convert.ToInt32(dtSeri.Rows[0]["totalCount"]) : 0;
                // Rounded up so a partial last page counts: 45 rows with PageSize 20 gives
                // ceiling(2.25) = 3 pages.
                int totalPage = (int)Math.Ceiling(totalCount / (double)filters.PageSize);

                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = Seris.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<ToplamaSeri>>(Seris, pageInfo);
            }
            catch (Exception ex)
            {
                // Exceptions are reported by message only, inside a normal result object.
                return new ErrorDataResult<List<ToplamaSeri>>(ex.Message);
            }
        }

        #endregion

        #region toplamayi Tamamla
        /// <summary>
        /// Marks a picking document as finished by setting its Durum to 2, refusing when any line
        /// is short-picked unless the caller sets forceFinish.
        /// </summary>
        [System.Web.Http.HttpPost]
        [Route("api/depo/{token}/toplama/bitir/{belgeNo}")]
        [ResponseType(typeof(IResult))]
        public async Task<IResult> ToplamaBitir(string token, long belgeNo, bool forceFinish = false)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorResult(Convert.ToBoolean(true), error);
                }
                if (!security.Admin)
                {
                    // Finishing a pick requires update rights on "Toplama Listesi"; as above, a
                    // missing permission record lets the request through.
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if (!yetki.UpdateIslem)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciDepoSiparisToplamaYetkisiYok);
                        }
                    }
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Id"] = belgeNo;
                // Loads the ordered and picked quantities of every movement line belonging to the
                // picking document whose Id is belgeNo.
                string query = $@"SELECT sth.SiparisMiktar,
                         sth.ToplananMiktar
                         FROM SiparisToplamaHareket sth WITH(nolock)
                         INNER JOIN SiparisToplama st WITH(nolock) ON sth.SiparisToplamaId = st.Id
                          WHERE st.Id = @Id";

                var dt = await db.GetDataTable(query, parameters);
                // Keeps the positions of lines whose ordered quantity exceeds the picked quantity.
                // For example, ordered 10 and picked 7 gives a difference of 3 and counts as
                // short, while ordered 10 and picked 12 gives -2 and does not. Only the count of
                // this list is used.
                var farkRows = dt.Rows.Cast<DataRow>().Select(row => new
                {
                    row,
                    fark = Convert.ToDecimal(row["SiparisMiktar"]) - Convert.ToDecimal(row["ToplananMiktar"])
                }).Where(a => a.fark > 0).Select(a => dt.Rows.IndexOf(a.row)).ToList();
                // A document with no movement lines produces an empty list and passes this check.
                if (farkRows.Count > 0 && !forceFinish)
                {
                    // The message is the literal text "forceFinish", which a caller can detect
                    // before repeating the request with forceFinish set to true.
                    return new ErrorResult("forceFinish");
                }

                Hashtable data = new Hashtable();
                data["@Durum"] = 2;
                // Reuses the parameters table that holds @Id for the SiparisToplama update,
                // together with the single Durum value.
                int dbResult = await db.Update("SiparisToplama", data, parameters);

                // A positive count of affected rows is treated as success; zero means nothing was
                // updated.
                if (dbResult > 0)
                {
                    return new SuccessResult("Toplama işlemi tamamlandı.");
                }

                return new ErrorResult("Toplama işlemi tamamlanamadı.");
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        #endregion

        #region Paket listesi
        /// <summary>
        /// Returns one page of packages belonging to an order, with each package's stock name
        /// joined in, filtered and sorted with the same search rules as the serial list.
        /// </summary>
        [System.Web.Http.HttpPost]
        [Route("api/depo/{token}/paket/liste/{siparisId}")]
        [ResponseType(typeof(List<paketGetir>))]
        public async Task<IDataResult<List<paketGetir>>> PaketleriGetir(string token, string siparisId, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<paketGetir>>(Convert.ToBoolean(true), error);
                }
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Paket Listesi");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            // A denied read uses the picking permission message, although the
                            // check itself is for "Paket Listesi".
                            return new ErrorDataResult<List<paketGetir>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciDepoSiparisToplamaYetkisiYok);
                        }
                    }
                }

                // Defaults to the first 20 packages ordered by Tarih ascending when no body is
                // sent.
                if (filters == null)
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "Tarih",
                        Search = new List<SearchModel>()
                    };

                int skip = (filters.Page - 1) * filters.PageSize;

                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "Tarih";
                }

                if (!KolonAdiGecerli(filters.OrderColumn))
                {
                    return new ErrorDataResult<List<paketGetir>>("Geçersiz kolon adı.");
                }

                var filter = "";
                var orderBy = $"{filters.OrderColumn} {filters.Order.ToString()}";

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();

                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                // The order id arrives as a route string and is passed as a parameter without
                // conversion, so the database compares it with SiparisId.
                parameters["@siparisId"] = siparisId;

                // Same term-to-clause rules as in ListPaketSeri, including name validation, the
                // "_Min" suffix for lower bounds and two parameters for Between.
                foreach (var search in filters.Search)
                {
                    if (!KolonAdiGecerli(search.Column))
                    {
                        return new ErrorDataResult<List<paketGetir>>("Geçersiz kolon adı.");
                    }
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
                            filter += $" AND {search.Column} {"IN"} ({InParametreleriEkle(parameters, search.Column, search.Value)})";
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += $" AND {search.Column} {"NOT IN"} ({InParametreleriEkle(parameters, search.Column, search.Value)})";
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

                // The order restriction sits inside the subquery, and the client filters apply
                // outside it. Filter and sort columns can therefore be any SiparisPaket column or
                // StokAdi; the left join keeps packages whose stock code has no StokKarti match,
                // with a null StokAdi.
                string query = $@"SELECT totalCount = COUNT(*) OVER(), * FROM (
                                 select p.*, s.StokAdi from SiparisPaket p with(nolock) 
                                    left join StokKarti s with(nolock) on p.PaketStokKodu = s.StokKodu
                                    where p.SiparisId = @SiparisId
                                      ) AS RP1 WHERE 1 = 1{filter}
ORDER BY 
    {orderBy}
OFFSET 
    @Skip ROWS    
FETCH NEXT 
    @Take ROWS ONLY;";

                var dt = await db.GetDataTable(query, parameters);

                // Donem, Tarih and SiparisId are converted with Convert.To*, so a database NULL in
                // any of them throws and the whole request returns the error message.
                var siparisPakets = dt.AsEnumerable().Select(d => new paketGetir
                {
                    Id = Convert.ToInt64(d["Id"]),
                    Donem = Convert.ToInt32(d["Donem"]),
                    Tarih = Convert.ToDateTime(d["Tarih"]),
                    SiparisTipi = Convert.ToString(d["SiparisTipi"]),
                    SiparisId = Convert.ToInt64(d["SiparisId"]),
                    PaketStokKodu = Convert.ToString(d["PaketStokKodu"]),
                    StokAdi = Convert.ToString(d["StokAdi"]),
                    Aciklama = Convert.ToString(d["Aciklama"]),
                    PlasiyerKodu = Convert.ToString(d["PlasiyerKodu"])
                }).ToList();

                // The total and page count are derived exactly as in ListPaketSeri, with the same
                // zero total for a page past the end.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                int totalPage = (int)Math.Ceiling(totalCount / (double)filters.PageSize);

                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = siparisPakets.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<paketGetir>>(siparisPakets, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<paketGetir>>(ex.Message);
            }
        }
        #endregion

        #region Paket Ekle
        /// <summary>
        /// Inserts a new SiparisPaket row for the order given in the route, taking the package
        /// details from the request body.
        /// </summary>
        [System.Web.Http.HttpPost]
        [Route("api/depo/{token}/paket/{siparisId}/ekle")]
        [ResponseType(typeof(IResult))]
        public async Task<IResult> SiparisPaketEkle(string token, long siparisId, [FromBody] paketGetir req)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorResult(Convert.ToBoolean(true), error);
                }
                if (!security.Admin)
                {
                    // Adding a package requires insert rights on "Toplama Listesi", not on the
                    // package list permission.
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if (!yetki.InsertIslem)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciDepoSiparisToplamaYetkisiYok);
                        }
                    }
                }
                // A null body makes this line throw, and the catch returns the exception message.
                long paketId = req.Id;
                string stokKodu = req.PaketStokKodu;
                string plasiyerKodu = req.PlasiyerKodu;
                string projeKodu = req.ProjeKodu;
                string aciklama = req.Aciklama;
                string siparisTipi = req.SiparisTipi;

                // Rejects the request before any database write when the package stock code is not
                // found by StokIslemler.StokKoduKontrol.
                bool stokKoduKontrol = await StokIslemler.StokKoduKontrol(stokKodu);
                if (!stokKoduKontrol)
                {
                    return new ErrorResult(Resources.Resource.DepoSiparisPaketEkleStokBulunamadi);
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Id"] = paketId;

                Hashtable data = new Hashtable();
                data["@PaketStokKodu"] = stokKodu;
                data["@Aciklama"] = aciklama;
                data["@PlasiyerKodu"] = plasiyerKodu;
                data["@ProjeKodu"] = projeKodu;
                // The order id comes from the route, not from the body, so a SiparisId inside the
                // body is ignored.
                data["@SiparisId"] = siparisId;
                data["@SiparisTipi"] = siparisTipi;
                // Period, company, branch and the recording user are taken from the token's
                // security context, not from the body, so a client cannot set them.
                data["@Donem"] = security.Donem;
                // Tarih and KayitTarihi both use the server's local clock at the moment of the
                // request.
                data["@Tarih"] = DateTime.Now;
                data["@SirketKodu"] = security.SirketKodu;
                data["@SubeKodu"] = security.SubeKodu;
                data["@KayitTarihi"] = DateTime.Now;
                data["@KayitYapan"] = security.KullaniciAdi;

                // The security context is passed to Insert alongside the column values; a positive
                // return is treated as a successful insert.
                int sonuc = await db.Insert(security, "SiparisPaket", data);

                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.DepoSiparisPaketEkleBasarili);
                }
                return new ErrorResult(Resources.Resource.DepoSiparisPaketEkleBasarisiz);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        } 
        #endregion

        /// <summary>
        /// Accepts only a non-empty run of .NET word characters (letters, digits, underscore). This
        /// rejects spaces, dots, brackets, commas and semicolons, so "Miktar" passes while
        /// "p.Miktar", "[Miktar]" or "Miktar DESC" fail. Both list endpoints rely on this check
        /// because the names it approves are placed directly into SQL text.
        /// </summary>
        private static bool KolonAdiGecerli(string kolon)
        {
            return !string.IsNullOrEmpty(kolon) && Regex.IsMatch(kolon, @"^\w+$");
        }
    }
}
