/*
 * Serves two POST endpoints over the SiparisToplama tables: a paged list of SiparisToplama headers
 * with summed SiparisMiktar and ToplananMiktar, and a paged per-product detail of one
 * SiparisToplama record with stock balance and collected serial numbers. Both endpoints first
 * resolve the URL token through Helper.TokenKontrol and check read permission for non-admin users.
 * Each then turns the body's FilterModel into a WHERE fragment plus a Hashtable of bound
 * parameters and runs one SQL Server query with OFFSET/FETCH paging. Every query is limited to the
 * token's company, branch and period, and also to its PlasiyerKodu when the token has one. The
 * resulting DataTable rows are mapped into models, and a PageInfoDto is built from the window
 * count carried on each row.
 */
using DocumentFormat.OpenXml;
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Connect;
using Britevan.Center.RestApi.Models.Depo;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class DepoController : ApiController
    {
        GenelParametreler _genelParametreler;


        /// <summary>
        /// Returns one page of SiparisToplama headers, with one row per header and DepoKodu, built
        /// by validating the token, turning the filters into SQL text and parameters, running a
        /// single query and mapping the returned rows.
        /// </summary>
        [HttpPost]
        [Route("api/depo/{token}/toplama/liste")]
        [ResponseType(typeof(List<SiparisToplamaHareketModel>))]
        public async Task<IDataResult<List<SiparisToplamaHareketModel>>> ListSiparisToplama(string token, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                // A null security object means the token was rejected, and the message from the
                // check is returned as the error result.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<SiparisToplamaHareketModel>>(true, error);
                }
                // Admins skip the permission lookup. For other users, access is refused only when
                // a permission record exists and its ReadIslem is false. When no record comes
                // back, the request goes on.
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if(yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<SiparisToplamaHareketModel>>(Resources.Resource.YetkisizIslem + ":\n"+ Resources.Resource.KullaniciDepoSiparisToplamaYetkisiYok);
                        }
                    }
                }

                // A missing body falls back to page 1, 20 rows, sorted ascending by SiparisTarihi,
                // with no search conditions.
                if (filters == null)
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "SiparisTarihi",
                        Search = new List<SearchModel>()
                    };

                // Row offset for OFFSET, for example Page 3 with PageSize 20 gives 40 rows
                // skipped. A Page of 0 or less gives a negative offset.
                int skip = (filters.Page - 1) * filters.PageSize;
                if (String.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "SiparisTarihi";
                }
                // The sort column and search column names are placed into the SQL text instead of
                // being bound, so each must be a single run of word characters. "SiparisTarihi"
                // passes, while "SiparisTarihi desc" or "a.b" is refused.
                if (!System.Text.RegularExpressions.Regex.IsMatch(filters.OrderColumn, @"\A\w+\z"))
                {
                    return new ErrorDataResult<List<SiparisToplamaHareketModel>>("Geçersiz sıralama kolonu");
                }

                string filter = "";
                // The enum name (ASC or DESC) is written directly after the column to form the
                // ORDER BY clause.
                string orderBy = $"{filters.OrderColumn} {filters.Order.ToString()}";
                var db = new MsSQLDatabase();
                var parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                // A body whose Search list is null throws here and ends in the catch block as an
                // error result.
                foreach (var search in filters.Search)
                {
                    // A null column name is treated as empty, which fails the pattern and is
                    // refused.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(search.Column ?? "", @"\A\w+\z"))
                    {
                        return new ErrorDataResult<List<SiparisToplamaHareketModel>>("Geçersiz kolon adı");
                    }

                    // Each operator appends " AND column op @name" and binds the value under a
                    // name derived from the column. Two searches on the same column with operators
                    // that share a name therefore bind one key, and the later value is used by
                    // both clauses.
                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            filter = filter + $" AND {search.Column} = @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter = filter + $" AND {search.Column} != @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter = filter + $" AND {search.Column} < @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                        // The _Min suffix keeps a lower bound apart from an upper bound on the
                        // same column. For example, Tarih > a together with Tarih < b binds
                        // @Tarih_Min = a and @Tarih = b.
                        case SearchModel.FilterOperator.GreaterThan:
                            filter = filter + $" AND {search.Column} > @{search.Column}_Min";
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter = filter + $" AND {search.Column} <= @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter = filter + $" AND {search.Column} >= @{search.Column}_Min";
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        // The inclusive range binds Value as @column and Value2 as @column2.
                        case SearchModel.FilterOperator.Between:
                            filter = filter + $" AND ({search.Column} between @{search.Column} AND @{search.Column}2)";
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        // Value is wrapped in % for a substring match. Any % or _ inside Value
                        // still acts as a LIKE wildcard.
                        case SearchModel.FilterOperator.Contains:
                            filter = filter + $" AND {search.Column} like @{search.Column}";
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        // A comma list such as "1,2,3" binds @Col_0, @Col_1 and @Col_2 and adds
                        // "Col IN (@Col_0,@Col_1,@Col_2)". The parts are not trimmed, so "1, 2"
                        // binds " 2". A null Value throws.
                        case SearchModel.FilterOperator.In:
                            {
                                var inValues = search.Value.Split(',');
                                for (int i = 0; i < inValues.Length; i++)
                                    parameters["@" + search.Column + "_" + i] = inValues[i];
                                filter = filter + $" AND {search.Column} IN ({string.Join(",", inValues.Select((s, k) => "@" + search.Column + "_" + k))})";
                            }
                            break;
                        // This uses the same _0, _1 names as In, so In and NotIn on one column
                        // bind the same keys.
                        case SearchModel.FilterOperator.NotIn:
                            {
                                var notInValues = search.Value.Split(',');
                                for (int i = 0; i < notInValues.Length; i++)
                                    parameters["@" + search.Column + "_" + i] = notInValues[i];
                                filter = filter + $" AND {search.Column} NOT IN ({string.Join(",", notInValues.Select((s, k) => "@" + search.Column + "_" + k))})";
                            }
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter = filter + $" AND {search.Column} like @{search.Column}";
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter = filter + $" AND {search.Column} like @{search.Column}";
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        // Any operator not listed above is treated as equality.
                        default:
                            filter = filter + $" AND {search.Column} = @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                // These scope values come from the token, not the body, so every result stays
                // inside the caller's company, branch and period.
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                parameters["@Donem"] = security.Donem;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                // When the token carries a PlasiyerKodu, rows are further limited to that code.
                if(!string.IsNullOrEmpty(security.PlasiyerKodu))
                {
                    parameters["@PlasiyerKodu"] = security.PlasiyerKodu;
                    filter = filter + $" AND PlasiyerKodu = @PlasiyerKodu";
                }

                // The inner query groups each header by DepoKodu and sums the line quantities, so
                // a header whose lines sit in two depots yields two rows. The INNER JOIN drops
                // headers with no lines. Filters and ORDER BY apply to the outer RP1, so column
                // names must be the inner aliases such as SiparisTarihi or PlasiyerAdi. COUNT(*)
                // OVER() is computed before OFFSET/FETCH, so every returned row carries the full
                // filtered count.
                var query = $@"SELECT totalCount = COUNT(*) OVER(), * FROM (SELECT 
        s.[Id],
        s.[Donem],
        s.[BelgeNo],
        s.[Tarih],
        s.[PlasiyerKodu],
        p.[PlasiyerAciklama] as PlasiyerAdi,
        s.[ProjeKodu],
        s.[SirketKodu],
        s.[SubeKodu],
        s.[KayitTarihi] as SiparisTarihi,
        s.[KayitYapan],
        s.[DuzeltmeTarihi],
        s.[DuzeltmeYapan],
        s.[Durum],
        s.[Aciklama],
        sth.DepoKodu,
        SUM(sth.SiparisMiktar) as SiparisMiktar,
        SUM(sth.ToplananMiktar) as ToplananMiktar
    FROM SiparisToplama s WITH (NOLOCK)
    LEFT JOIN Plasiyer p WITH (NOLOCK) ON s.PlasiyerKodu = p.PlasiyerKodu
    INNER JOIN SiparisToplamaHareket sth WITH (NOLOCK) ON s.Id = sth.SiparisToplamaId
  where s.SirketKodu = @SirketKodu and s.SubeKodu = @SubeKodu and s.Donem = @Donem
GROUP BY 
        s.[Id],
        s.[Donem],
        s.[BelgeNo],
        s.[Tarih],
        s.[PlasiyerKodu],
        p.[PlasiyerAciklama],
        s.[ProjeKodu],
        s.[SirketKodu],
        s.[SubeKodu],
        s.[KayitTarihi],
        s.[KayitYapan],
        s.[DuzeltmeTarihi],
        s.[DuzeltmeYapan],
        s.[Durum],
        s.[Aciklama],
        sth.DepoKodu
    ) AS RP1 WHERE 1 = 1 {filter}
    ORDER BY {orderBy}
    OFFSET @Skip ROWS    
    FETCH NEXT @Take ROWS ONLY;";

                var dt = await db.GetDataTable(query, parameters);

                // Convert.ToString turns DBNull into an empty string, which is how null
                // KayitTarihi and DuzeltmeTarihi values become null dates. Durum codes 0, 1 and 2
                // map to text labels, and any other code maps to "Bilinmeyen Durum".
                var siparisToplamaHareketList = dt.AsEnumerable().Select(d => new SiparisToplamaHareketModel
                {
                    Id = Convert.ToInt64(d["Id"]),
                    Donem = Convert.ToInt32(d["Donem"]),
                    BelgeNo = Convert.ToString(d["BelgeNo"]),
                    Tarih = Convert.ToDateTime(d["Tarih"]),
                    PlasiyerKodu = Convert.ToString(d["PlasiyerKodu"]),
                    PlasiyerAdi = Convert.ToString(d["PlasiyerAdi"]),
                    ProjeKodu = Convert.ToString(d["ProjeKodu"]),
                    SirketKodu = Convert.ToInt32(d["SirketKodu"]),
                    SubeKodu = Convert.ToInt32(d["SubeKodu"]),
                    KayitTarihi = Convert.ToString(d["SiparisTarihi"]) == string.Empty ? (DateTime?)null : Convert.ToDateTime(d["SiparisTarihi"]),
                    KayitYapan = Convert.ToString(d["KayitYapan"]),
                    DuzeltmeTarihi = Convert.ToString(d["DuzeltmeTarihi"]) == string.Empty ? (DateTime?)null : Convert.ToDateTime(d["DuzeltmeTarihi"]),
                    DuzeltmeYapan = Convert.ToString(d["DuzeltmeYapan"]),
                    Durum = Convert.ToInt32(d["Durum"]) == 0 ? "Beklemede" : Convert.ToInt32(d["Durum"]) == 1 ? "Toplanıyor" : Convert.ToInt32(d["Durum"]) == 2 ? "Toplandı" : "Bilinmeyen Durum",
                    DepoKodu = Convert.ToInt32(d["DepoKodu"]),
                    SiparisMiktar = Convert.ToInt32(d["SiparisMiktar"]),
                    ToplananMiktar = Convert.ToInt32(d["ToplananMiktar"]),
                    Aciklama = Convert.ToString(d["Aciklama"]),

                }).ToList();

                // The total is read from the first row. A page past the last one returns no rows,
                // so it reports a total of 0.
                var totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
            

                // Rounds up, for example 45 rows at PageSize 20 gives 3 pages.
                var totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                // PageSize here is the number of rows actually returned, not the number requested,
                // so a last page of 5 rows reports 5.
                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = siparisToplamaHareketList.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<SiparisToplamaHareketModel>>(data: siparisToplamaHareketList, pageInfo: pageInfo);
            }
            catch (Exception ex)
            {
                // Any exception, including database errors, is returned as an error result
                // carrying only its message.
                return new ErrorDataResult<List<SiparisToplamaHareketModel>>(ex.Message);
            }
        }

        /// <summary>
        /// Returns one page of per-product rows for a single SiparisToplama id, with stock balance
        /// and collected serials. It uses the same token, permission and filter steps as the list
        /// endpoint, then adds a barcode or serial lookup on the Urun search value and a second
        /// query for the serials.
        /// </summary>
        [HttpPost]
        [Route("api/depo/{token}/toplama/detay/{siparisToplamaId}")]
        [ResponseType(typeof(List<SiparisToplamaDetayModel>))]
        public async Task<IDataResult<List<SiparisToplamaDetayModel>>> ListSiparisToplamaDetay(string token, string siparisToplamaId, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<SiparisToplamaDetayModel>>(true, error);
                }
                if (!security.Admin)
                {
                    // Uses the same "Toplama Listesi" permission as the list endpoint, but refusal
                    // carries the detail-specific message.
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<SiparisToplamaDetayModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciDepoSiparisToplamaDetayGoruntulemeYetkisiYok);
                        }
                    }
                }

                // A missing body defaults to the largest ToplamMiktar first, 20 rows per page.
                if (filters == null)
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.DESC,
                        OrderColumn = "ToplamMiktar",
                        Search = new List<SearchModel>()
                    };

                int skip = (filters.Page - 1) * filters.PageSize;
                if (String.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "ToplamMiktar";
                }
                if (!System.Text.RegularExpressions.Regex.IsMatch(filters.OrderColumn, @"\A\w+\z"))
                {
                    return new ErrorDataResult<List<SiparisToplamaDetayModel>>("Geçersiz sıralama kolonu");
                }

                string filter = "";
                string orderBy = $"{filters.OrderColumn} {filters.Order.ToString()}";
                var db = new MsSQLDatabase();
                var parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                foreach (var search in filters.Search)
                {
                    if (!System.Text.RegularExpressions.Regex.IsMatch(search.Column ?? "", @"\A\w+\z"))
                    {
                        return new ErrorDataResult<List<SiparisToplamaDetayModel>>("Geçersiz kolon adı");
                    }

                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            filter = filter + $" AND {search.Column} = @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter = filter + $" AND {search.Column} != @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter = filter + $" AND {search.Column} < @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            filter = filter + $" AND {search.Column} > @{search.Column}_Min";
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter = filter + $" AND {search.Column} <= @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter = filter + $" AND {search.Column} >= @{search.Column}_Min";
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            filter = filter + $" AND ({search.Column} between @{search.Column} AND @{search.Column}2)";
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter = filter + $" AND {search.Column} like @{search.Column}";
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            {
                                var inValues = search.Value.Split(',');
                                for (int i = 0; i < inValues.Length; i++)
                                    parameters["@" + search.Column + "_" + i] = inValues[i];
                                filter = filter + $" AND {search.Column} IN ({string.Join(",", inValues.Select((s, k) => "@" + search.Column + "_" + k))})";
                            }
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            {
                                var notInValues = search.Value.Split(',');
                                for (int i = 0; i < notInValues.Length; i++)
                                    parameters["@" + search.Column + "_" + i] = notInValues[i];
                                filter = filter + $" AND {search.Column} NOT IN ({string.Join(",", notInValues.Select((s, k) => "@" + search.Column + "_" + k))})";
                            }
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter = filter + $" AND {search.Column} like @{search.Column}";
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter = filter + $" AND {search.Column} like @{search.Column}";
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        default:
                            filter = filter + $" AND {search.Column} = @{search.Column}";
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                // The id from the route is bound as the string it arrived as, and is compared
                // against SiparisToplamaId in the outer WHERE.
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                parameters["@siparisToplamaId"] = siparisToplamaId;
                parameters["@Donem"] = security.Donem;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                if (!string.IsNullOrEmpty(security.PlasiyerKodu))
                {
                    parameters["@PlasiyerKodu"] = security.PlasiyerKodu;
                    filter = filter + $" AND PlasiyerKodu = @PlasiyerKodu";
                }

                // These flags are copied onto every returned row so the client can tell that the
                // Urun search value was a serial number.
                bool inputIsSerial = false;
                string inputSerialNo = "";

                // @Urun exists only when a search on column Urun used an operator that binds the
                // bare name. GreaterThan, GreaterThanOrEqualTo, In and NotIn bind suffixed names
                // and skip this lookup. The bound value is passed as it stands, including any %
                // added by Contains, StartWith or EndWith.
                if (parameters.ContainsKey("@Urun"))
                {
                    // A barcode found for the value replaces it with the matching stock code
                    // before the serial lookup.
                    var barkodToStokKodu = await StokIslemler.BarkodtanStokKoduBul(Convert.ToString(parameters["@Urun"]));
                    if (!string.IsNullOrEmpty(barkodToStokKodu))
                    {
                        parameters["@Urun"] = barkodToStokKodu;
                    }
                    // The serial lookup runs on the value left by the barcode step. For example, a
                    // scanned serial with no barcode match resolves to its stock code, the filter
                    // then matches that product, and each row carries the scanned serial as
                    // InputSerialNo.
                    var seriToStokKodu = await StokIslemler.SeridenStokKoduBul(Convert.ToString(parameters["@Urun"]));
                    if (!string.IsNullOrEmpty(seriToStokKodu))
                    {
                        inputIsSerial = true;
                        inputSerialNo = Convert.ToString(parameters["@Urun"]);
                        parameters["@Urun"] = seriToStokKodu;
                    }
                }

                // The CTE computes a balance per stock code from movements with Onay = 1: Miktar
                // plus MalFazlasi for G rows minus the same for C rows. For example, G 10+2 and C
                // 5 give 7. It has no company, branch or period condition. Products with no
                // movements get 0 through the LEFT JOIN and isnull. The inner rows are grouped per
                // product, depot, PlasiyerKodu, image and group, so a stock code linked to
                // products with different images yields one row per image. SeriTakibi is 1 only
                // when CikisSeri is 'E'.
                var query = $@"with stokBakiye as (
	SELECT StokKodu,
	   SUM(Giris) - SUM(Cikis) AS Bakiye FROM
	   (SELECT StokKodu, 
	   (CASE WHEN GCKod = 'G' THEN Miktar + MalFazlasi ELSE 0 END) AS Giris,
	   (CASE WHEN GCKod = 'C' THEN Miktar + MalFazlasi ELSE 0 END) AS Cikis
	   FROM StokHareket h WITH(NOLOCK)
	   WHERE Onay = 1) 
	AS StokBakiye group by StokKodu
)
SELECT totalCount = COUNT(*) OVER(), isnull(stokBakiye.Bakiye, 0) as StokBakiye, * FROM (
SELECT 
    st.Id as SiparisToplamaId,
    st.BelgeNo AS FileNo,
    sth.Aciklama AS UrunAdi,
    sth.StokKodu AS Urun,
    isnull(sum(sth.SiparisMiktar), 0) AS ToplamMiktar,
    isnull(sum(sth.ToplananMiktar), 0) AS ToplananMiktar,
    isnull(sum(sth.SiparisMiktar), 0) - isnull(sum(sth.ToplananMiktar), 0)  AS KalanMiktar,
    st.Durum AS Durum,
    sth.DepoKodu AS DepoKodu,
    sth.PlasiyerKodu AS PlasiyerKodu,
	case when isnull(sk.CikisSeri, 'H') = 'E' then 1 else 0 end as SeriTakibi,
	cu.Resim1 as Resim,
    isnull(sk.GrupKodu, 'YOK') as GrupKodu,
    isnull(sg.GrupAciklama, 'Grup Belitrilmemiş') as GrupAciklama
FROM 
    SiparisToplama st with(nolock) 
INNER JOIN 
    SiparisToplamaHareket sth WITH(nolock) ON st.Id = sth.SiparisToplamaId
LEFT JOIN 
    StokKarti sk WITH(nolock) ON sth.StokKodu = sk.StokKodu 
left join StokGrupKodu sg with(nolock) on sk.GrupKodu = sg.GrupKodu
left join ConnectUrunVaryasyonlar cuv WITH(nolock) ON cuv.VaryasyonKodu = sth.StokKodu 
LEFT JOIN ConnectUrunler cu WITH(nolock) ON cu.Id = cuv.UrunId
where st.SirketKodu = @SirketKodu and st.SubeKodu = @SubeKodu and st.Donem = @Donem
group by st.Id, st.BelgeNo, sth.Aciklama, sth.StokKodu, st.Durum, sth.DepoKodu, sth.PlasiyerKodu, cu.Resim1, sk.CikisSeri, sk.GrupKodu, sg.GrupAciklama
) AS RP1 
left join stokBakiye on RP1.Urun = stokBakiye.StokKodu
WHERE 
    1 = 1 
	AND SiparisToplamaId = @siparisToplamaId {filter}
ORDER BY 
    {orderBy}
OFFSET 
    @Skip ROWS    
FETCH NEXT 
    @Take ROWS ONLY;";

                // Sums collected serial quantities per SeriNo and StokKodu across the whole
                // SiparisToplama record. It ignores the search filters and paging, and its rows
                // are matched to the page rows in memory.
                var seriQuery = $@"SELECT 
	sts.SeriNo,
	sts.StokKodu,
	SUM(sts.Miktar) as Miktar
FROM SiparisToplama st with(nolock)
inner join SiparisToplamaHareket sth with(nolock) on st.Id = sth.SiparisToplamaId
inner join SiparisToplamaHareketSeri sts with(nolock) on sth.Id = sts.ToplamaHareketId
where sth.SiparisToplamaId = @siparisToplamaId
and st.SirketKodu = @SirketKodu and st.SubeKodu = @SubeKodu and st.Donem = @Donem
group by sts.SeriNo,
	sts.StokKodu";
                // A separate Hashtable holds only the scope and id values this query references.
                var seriParameters = new Hashtable();
                seriParameters["@siparisToplamaId"] = siparisToplamaId;
                seriParameters["@Donem"] = security.Donem;
                seriParameters["@SirketKodu"] = security.SirketKodu;
                seriParameters["@SubeKodu"] = security.SubeKodu;

                // Both queries run one after the other on the same database object, the paged rows
                // first and the serial list second.
                var dt = await db.GetDataTable(query, parameters);
                var dtSeri = await db.GetDataTable(seriQuery, seriParameters);
                // Seris holds each serial row whose StokKodu equals the row's Urun. Rows of one
                // product in different depots therefore receive the same serial list. Each row
                // scans the full serial table, and totalCount is also copied onto every row.
                var SiparisToplamaDetay = dt.AsEnumerable().Select(s => new SiparisToplamaDetayModel()
                {
                    FileNo = Convert.ToString(s["FileNo"]),
                    UrunAdi = Convert.ToString(s["UrunAdi"]),
                    Urun = Convert.ToString(s["Urun"]),
                    ToplamMiktar = Convert.ToDecimal(s["ToplamMiktar"]),
                    ToplananMiktar = Convert.ToDecimal(s["ToplananMiktar"]),
                    KalanMiktar = Convert.ToDecimal(s["KalanMiktar"]),
                    Durum = Convert.ToInt32(s["Durum"]),
                    DepoKodu = Convert.ToString(s["DepoKodu"]),
                    PlasiyerKodu = Convert.ToString(s["PlasiyerKodu"]),
                    SiparisToplamaId = Convert.ToInt32(s["SiparisToplamaId"]),
                    totalCount = Convert.ToInt32(s["totalCount"]),
                    Resim = Convert.ToString(s["Resim"]),
                    SeriTakibi = Convert.ToBoolean(s["SeriTakibi"]),
                    StokBakiye = Convert.ToDecimal(s["StokBakiye"]),
                    InputIsSerial = inputIsSerial,
                    InputSerialNo = inputSerialNo,
                    Seris = dtSeri.AsEnumerable().Where(x => Convert.ToString(x["StokKodu"]) == Convert.ToString(s["Urun"])).Select(x => new ToplamaSeri
                    {
                        SeriNo = Convert.ToString(x["SeriNo"]),
                        Miktar = Convert.ToDecimal(x["Miktar"])
                    }).ToList(),
                }).ToList();


                // As in the list endpoint, an empty page yields a total of 0 even when the id has
                // rows on earlier pages.
                var totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // For example, 7 rows at PageSize 20 gives 1 page.
                var totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = SiparisToplamaDetay.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<SiparisToplamaDetayModel>>(data: SiparisToplamaDetay, pageInfo: pageInfo);
            }
            catch (Exception ex)
            {
                // Failures in the lookups or either query are all returned as an error result with
                // the exception message.
                return new ErrorDataResult<List<SiparisToplamaDetayModel>>(ex.Message);
            }
        }
    }
}
