/*
 * Serves two token-protected, paged warehouse packing lists: orders that have reached the packing
 * stage and the item lines inside one package. Both endpoints follow the same path: validate the
 * token through Helper, check the per-screen read permission for non-admin users, normalise the
 * paging and sort settings, turn each search entry into an AND clause plus named parameters in a
 * shared Hashtable, then run one SQL query whose windowed count also supplies the total for
 * paging. InParametreleriEkle is the shared helper that expands comma-separated IN and NOT IN
 * values into one parameter per item. Any exception is returned to the caller as an error result
 * carrying its message.
 */
using Britevan.Center.RestApi.Models.Depo;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class DepoController : ApiController
    {
        /// <summary>
        /// Lists orders from both order sources whose picking record has Durum = 2, one page at a
        /// time, filtered by the caller's company and branch codes, with the period also applied to
        /// the second source.
        /// </summary>
        [HttpPost]
        [Route("api/depo/{token}/paket/liste")]
        [ResponseType(typeof(List<PaketlemeListeModel>))]
        public async Task<IDataResult<List<PaketlemeListeModel>>> ListPaketleme(string token, [FromBody] FilterModel filters)
        {
            try
            {
                var error = "";
                // TokenKontrol yields both an error text and a security object; a null security
                // object alone decides rejection, and the error text is passed through unchanged.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<PaketlemeListeModel>>(true, error);
                }

                // Admins skip the permission lookup. For other users only a permission record that
                // exists and has ReadIslem false blocks the call; when no record is found the
                // request goes on.
                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Paketleme Listesi");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<List<PaketlemeListeModel>>(Resource.YetkisizIslem + ":\n" + Resource.KullaniciDepoSiparisToplamaYetkisiYok);
                        }
                    }
                }

                // A missing body falls back to page 1, 20 rows, ascending by SiparisTarihi and no
                // search terms, so the code below never has to handle a null filter or a null
                // Search list from this path.
                if (filters == null)
                    filters = new FilterModel { Page = 1, PageSize = 20, Order = FilterModel.OrderBy.ASC, OrderColumn = "SiparisTarihi", Search = new List<SearchModel>() };

                // Rows to skip before the page starts, for example Page 3 with PageSize 20 gives
                // (3 - 1) * 20 = 40, so rows 41 to 60 are returned.
                int skip = (filters.Page - 1) * filters.PageSize;

                // Var olup olmadığını kontrol edin ve eğer yoksa varsayılan bir değer atayın
                if (String.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "SiparisTarihi";
                }

                // OrderColumn is pasted into ORDER BY as text rather than sent as a parameter, so
                // anything other than a plain identifier of letters, digits and underscores, not
                // starting with a digit, is replaced by the default column.
                if (!Regex.IsMatch(filters.OrderColumn, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    filters.OrderColumn = "SiparisTarihi";
                }

                string filter = "";
                // The direction comes from the enum's name, for example ASC, so the ORDER BY text
                // is built only from the checked column and an enum member name.
                string orderBy = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());
                var db = new MsSQLDatabase();
                // One Hashtable holds every SQL parameter for the query; the fixed keys are set
                // first and the search loop and InParametreleriEkle add more keys to the same
                // table.
                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                parameters["@SubeKodu"] = security.SubeKodu;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@Donem"] = security.Donem;

                // Search terms act on the column names of the outer RP1 result, such as SiparisNo,
                // Magaza or Durum, because the generated clauses are appended after the UNION ALL
                // subquery.
                foreach (var search in filters.Search)
                {
                    // Column names are also pasted into the SQL text, so entries with a null name
                    // or a name that is not a plain identifier are dropped silently rather than
                    // failing the request.
                    if (search.Column == null || !Regex.IsMatch(search.Column, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                        continue;

                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "!=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "<", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            // Greater-than style operators bind a parameter named with a _Min
                            // suffix, for example column Toplam gives "AND Toplam > @Toplam_Min",
                            // so they use a different key from the plain-named parameter used by
                            // the equality and less-than operators.
                            filter += String.Format(" AND {0} {1} @{2}_Min", search.Column, ">", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "<=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += String.Format(" AND {0} {1} @{2}_Min", search.Column, ">=", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            // Between binds two parameters from Value and Value2; column Toplam
                            // becomes "AND (Toplam between @Toplam AND @Toplam2)".
                            filter += String.Format(" AND ({0} {1} @{2} AND @{3}2)", search.Column, "between", search.Column, search.Column);
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            // Contains wraps the value in % wildcards for LIKE, so the stored
                            // parameter no longer starts with the user's text.
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            // IN and NOT IN get a list of generated parameter names from
                            // InParametreleriEkle, which also stores each item in the parameter
                            // table before the clause text is appended.
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "IN", InParametreleriEkle(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParametreleriEkle(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + '%';
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = '%' + search.Value;
                            break;
                        default:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                // The key lookup is case-sensitive, so this only applies to a search column
                // written exactly as siparisNo with an operator that stores the plain @siparisNo
                // key, such as Equals or StartWith; Contains values begin with % and never match
                // the http prefix test.
                if (parameters.ContainsKey("@siparisNo"))
                {
                    var ss = Convert.ToString(parameters["@siparisNo"]);
                    if (ss.StartsWith("http"))
                    {
                        try
                        {
                            // When the searched order number is a full URL, its query string is
                            // parsed and the value of the s parameter replaces it. If the text is
                            // not a valid URI the exception is swallowed and the original text
                            // stays as the parameter value.
                            Uri uri = new Uri(ss);
                            System.Collections.Specialized.NameValueCollection queryP = HttpUtility.ParseQueryString(uri.Query);
                            ss = queryP.Get("s");
                            parameters["@siparisNo"] = ss;
                        }
                        catch
                        {

                        }
                    }
                }

                // The inner UNION ALL merges marketplace orders with the second order source, and
                // every column takes its name from the first SELECT, so the second branch's 999
                // lands in Platform and its label text lands in Magaza. COUNT(*) OVER() is
                // evaluated after the WHERE filter but before OFFSET and FETCH, so every returned
                // row carries the total number of matching rows, not the page size. Marketplace
                // rows whose platform status text starts with iptal or iade are left out by the
                // join condition.
                string query = $@"SELECT totalCount = COUNT(*) OVER(), * FROM (
SELECT s.[Id]
	  ,e.[Platform]
	  ,case when e.[Platform] = 1 then 'Trendyol' 
	  when e.[Platform] = 2 then 'Hepsiburada' 
	  when e.[Platform] = 3 then 'Amazon' 
	  when e.[Platform] = 4 then 'n11' 
	  when e.[Platform] = 5 then 'Çiçeksepeti' 
	  when e.[Platform] = 6 then 'Morhipo' 
	  when e.[Platform] = 7 then 'Pazarama' 
	  when e.[Platform] = 8 then 'E-Ptt' 
	  when e.[Platform] = 100 then 'Tija' 
	  when e.[Platform] = 101 then 'Shopify' 
	  when e.[Platform] = 102 then 'T-Soft' 
	  when e.[Platform] = 103 then 'İdeasoft' 
	  when e.[Platform] = 104 then 'WooCommerce' 
	  else 'Diğer' end
	  + ': ' + a.DukkanAdi as Magaza
	  ,s.[SiparisNo]
	  ,e.[PlatformSiparisNo]
      ,s.[SiparisTarihi]
      ,'' as CariKodu
      ,s.[MusteriIsim]
      ,s.[MusteriEmail]
      ,s.[Toplam]
	  ,s.[OdemeTipi]
      ,s.[TeslimTarihi]
      ,e.[Aciklama]
	  ,case when s.Durum = 2 then 'Beklemede' 
when s.Durum = 1 then 'Paketleniyor' 
when s.Durum = 8 then 'Paketlendi' else 'Beklemede' end as Durum
,case when s.Durum = 1 or s.Durum = 2 or s.Durum = 7 or s.Durum = 10 then 0 when s.Durum = 8 or s.Durum = 5 then 2 else 1 end as DurumTip
  FROM [dbo].[ConnectSiparis] s with(nolock)
  INNER JOIN [dbo].[ConnectSiparisEk] e with(nolock) on s.Id = e.SiparisId and (lower(e.PlatformDurum) not like 'iptal%' and lower(e.PlatformDurum) not like 'iade%')
  INNER JOIN [dbo].[ConnectApiAyarlari] a with(nolock) on e.PlatformApiId = a.Id
WHERE s.SirketKodu = @SirketKodu 
and s.SubeKodu = @SubeKodu
and s.Id IN (
	select sth.SiparisId
	from SiparisToplama st with(nolock)
	inner join SiparisToplamaHareket sth with(nolock) on st.Id = sth.SiparisToplamaId
	where st.Durum = 2
	and st.SirketKodu = @SirketKodu 
	and st.SubeKodu = @SubeKodu
	and sth.SiparisTipi = 'I'
)
UNION ALL
select
	s.Id
	,999
    ,'Normal Sipariş' as SiparisKaynak
	,s.SiparisNo
	,s.SiparisNo
	,s.Tarih
    ,s.CariKodu
	,c.CariIsim
	,c.Email
	,s.GenelToplam
	,'' as OdemeTipi
	,s.TeslimTarihi
    ,'' as Aciklama
	,ISNULL(se.EkAciklama10,'Beklemede') as Durum
,case when se.EkAciklama10 = 'Paketleniyor' then 1 when se.EkAciklama10 = 'Paketlendi' then 2 else 0 end as DurumTip
from Siparis s with(nolock) 
left join CariKarti c with(nolock) on s.CariKodu = c.CariKodu
left join SiparisEk se with(nolock) on s.Id = se.SiparisId
where s.SirketKodu = @SirketKodu
and s.SubeKodu = @SubeKodu
and s.Donem = @Donem
and s.Id IN (
	select sth.SiparisId
	from SiparisToplama st with(nolock)
	inner join SiparisToplamaHareket sth with(nolock) on st.Id = sth.SiparisToplamaId
	where st.Durum = 2
	and st.SirketKodu = @SirketKodu 
	and st.SubeKodu = @SubeKodu
	and sth.SiparisTipi = 'N'
)) AS RP1 WHERE 1 = 1 {filter}
    ORDER BY {orderBy}
    OFFSET @Skip ROWS    
    FETCH NEXT @Take ROWS ONLY;";

                // The query text and the filled parameter table are handed to
                // MsSQLDatabase.GetDataTable together, so every @name written into the filter
                // clauses needs a matching key added above.
                var dt = await db.GetDataTable(query, parameters);
                // Each row is mapped by column name; the marketplace label joined with the shop
                // name is exposed as Platform, and the Id is read as a 64-bit value.
                List<PaketlemeListeModel> paketlemeListe = dt.AsEnumerable().Select(s => new PaketlemeListeModel
                {
                    TotalCount = Convert.ToInt32(s["totalCount"]),
                    ToplananSiparisId = Convert.ToInt64(s["Id"]),
                    SiparisTarihi = Convert.ToDateTime(s["SiparisTarihi"]),
                    Platform = Convert.ToString(s["Magaza"]),
                    SiparisNo = Convert.ToString(s["SiparisNo"]),
                    Durum = Convert.ToString(s["Durum"]),
                    DurumTip = Convert.ToInt32(s["DurumTip"]),
                    MusteriIsmi = Convert.ToString(s["MusteriIsim"]),
                    SiparisTipi = Convert.ToInt32(s["Platform"]) == 999 ? "N" : "I",
                    Aciklama = Convert.ToString(s["Aciklama"])
                }).ToList();

                // The total is read from the first row because every row carries the same windowed
                // count; an empty page yields 0.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // Page count rounds up, for example 45 matching rows with PageSize 20 gives 45 /
                // 20 = 2.25, rounded up to 3 pages.
                int totalPage = (int)Math.Ceiling((double)totalCount / (double)filters.PageSize);

                // PageSize reports how many rows this page actually holds, which can be fewer than
                // the requested size on the last page.
                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = paketlemeListe.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<PaketlemeListeModel>>(paketlemeListe, pageInfo);
            }
            catch (Exception ex)
            {
                // Any failure in the steps above, including a null Search list or a failed
                // database call, ends here and only the exception message reaches the client.
                return new ErrorDataResult<List<PaketlemeListeModel>>(ex.Message);
            }
        }

        /// <summary>
        /// Returns the item lines of one package, limited to packages of the caller's company and
        /// branch, with the same paging, sorting and search handling as ListPaketleme but with
        /// Miktar as the default sort column.
        /// </summary>
        [HttpPost]
        [Route("api/depo/{token}/paket/detay/{paketId}")]
        [ResponseType(typeof(List<SiparisPaketIcerikModel>))]
        public async Task<IDataResult<List<SiparisPaketIcerikModel>>> ListPaketDetay(string token, long paketId, [FromBody] FilterModel filters)
        {
            try
            {
                var error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<SiparisPaketIcerikModel>>(true, error);
                }

                if (!security.Admin)
                {
                    // Uses its own permission screen name, so a user can be allowed to see the
                    // packing list but denied its detail, or the reverse; as above, a missing
                    // permission record does not block.
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Paketleme Detay");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<List<SiparisPaketIcerikModel>>(Resource.YetkisizIslem + ":\n" + Resource.KullaniciDepoSiparisToplamaDetayGoruntulemeYetkisiYok);
                        }
                    }
                }

                // The default sort here is Miktar, which is a column of the inner detail query, so
                // the fallback ordering always names a column that exists in RP1.
                if (filters == null)
                    filters = new FilterModel { Page = 1, PageSize = 20, Order = FilterModel.OrderBy.ASC, OrderColumn = "Miktar", Search = new List<SearchModel>() };

                int skip = (filters.Page - 1) * filters.PageSize;

                // Var olup olmadığını kontrol edin ve eğer yoksa varsayılan bir değer atayın
                if (String.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "Miktar";
                }

                if (!Regex.IsMatch(filters.OrderColumn, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    filters.OrderColumn = "Miktar";
                }

                string filter = "";
                string orderBy = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());
                var db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                // paketId comes from the route, not from the filter body, and is always applied in
                // the outer WHERE in addition to any search clauses.
                parameters["@PaketId"] = paketId;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;

                foreach (var search in filters.Search)
                {
                    if (search.Column == null || !Regex.IsMatch(search.Column, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                        continue;

                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "!=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "<", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            filter += String.Format(" AND {0} {1} @{2}_Min", search.Column, ">", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "<=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += String.Format(" AND {0} {1} @{2}_Min", search.Column, ">=", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            filter += String.Format(" AND ({0} {1} @{2} AND @{3}2)", search.Column, "between", search.Column, search.Column);
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "IN", InParametreleriEkle(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParametreleriEkle(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + '%';
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = '%' + search.Value;
                            break;
                        default:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                // When the caller searches by StokKodu with an operator that stores the plain key,
                // the value is passed to StokIslemler.BarkodtanStokKoduBul, and a non-empty result
                // replaces it before the query runs; an empty or null result keeps the typed
                // value.
                if (parameters.ContainsKey("@StokKodu"))
                {
                    var barkodToStokKodu = await StokIslemler.BarkodtanStokKoduBul(Convert.ToString(parameters["@StokKodu"]));
                    if (!String.IsNullOrEmpty(barkodToStokKodu))
                    {
                        parameters["@StokKodu"] = barkodToStokKodu;
                    }
                }

                // The company and branch filter sits inside the subquery on the package header,
                // while PaketId and the user's search clauses apply to the outer result. Product
                // image and stock name come from left joins, so lines with no matching stock card
                // or product variation are still returned with empty values. SeriTakibi is 1 only
                // when the stock card's CikisSeri is E, and a missing stock card counts as 0.
                string query = $@"SELECT totalCount = COUNT(*) OVER(), * FROM (
SELECT 
spi.Id,
spi.PaketId,
spi.StokKodu,
sk.StokAdi AS UrunAdi,
spi.Miktar,
spi.Aciklama,
spi.KayitTarihi,
spi.KayitYapan,
sp.PlasiyerKodu,
case when isnull(sk.CikisSeri, 'H') = 'E' then 1 else 0 end as SeriTakibi,
cu.Resim1
FROM SiparisPaketIcerik spi
inner join SiparisPaket sp with(nolock)  on  spi.PaketId = sp.Id
left join ConnectUrunVaryasyonlar cuv WITH(nolock) ON cuv.VaryasyonKodu = spi.StokKodu 
LEFT JOIN ConnectUrunler cu WITH(nolock) ON cu.Id = cuv.UrunId
LEFT JOIN StokKarti sk WITH(nolock) ON spi.StokKodu = sk.StokKodu 
WHERE sp.SirketKodu = @SirketKodu AND sp.SubeKodu = @SubeKodu
) AS RP1 WHERE 1 = 1 AND PaketId = @PaketId {filter}
ORDER BY 
    {orderBy}
OFFSET 
    @Skip ROWS    
FETCH NEXT 
    @Take ROWS ONLY;";

                var dt = await db.GetDataTable(query, parameters);
                // Resim1 may be NULL from the left join; Convert.ToString turns a database null
                // into an empty string, so Resim is never null for such rows.
                List<SiparisPaketIcerikModel> paketDetay = dt.AsEnumerable().Select(s => new SiparisPaketIcerikModel
                {
                    Id = Convert.ToInt32(s["Id"]),
                    PaketId = Convert.ToInt32(s["PaketId"]),
                    UrunAdi = Convert.ToString(s["UrunAdi"]),
                    StokKodu = Convert.ToString(s["StokKodu"]),
                    Miktar = Convert.ToDecimal(s["Miktar"]),
                    Aciklama = Convert.ToString(s["Aciklama"]),
                    KayitTarihi = Convert.ToDateTime(s["KayitTarihi"]),
                    KayitYapan = Convert.ToString(s["KayitYapan"]),
                    Resim = Convert.ToString(s["Resim1"]),
                    PlasiyerKodu = Convert.ToString(s["PlasiyerKodu"]),
                    SeriTakibi = Convert.ToBoolean(s["SeriTakibi"])
                }).ToList();

                // Same total and page arithmetic as the list endpoint: the windowed count from the
                // first row, 0 for an empty page, and the page count rounded up.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                int totalPage = (int)Math.Ceiling((double)totalCount / (double)filters.PageSize);

                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = paketDetay.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<SiparisPaketIcerikModel>>(paketDetay, pageInfo);
            }
            catch (Exception ex)
            {
                // Errors, including any thrown by the stock-code lookup, are reported as the
                // exception message in an error result instead of being rethrown.
                return new ErrorDataResult<List<SiparisPaketIcerikModel>>(ex.Message);
            }
        }

        private static string InParametreleriEkle(Hashtable parameters, string column, string value)
        {
            var names = new List<string>();
            // Items are not trimmed, so "A, B" sends " B" with its leading space; an empty string
            // still yields one item, and a null value makes Split throw, which the calling
            // endpoint turns into an error result.
            var values = value.Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                // The _in suffix and index keep these names apart from the plain, _Min and
                // 2-suffixed keys the other operators use for the same column.
                string name = "@" + column + "_in" + i;
                parameters[name] = values[i];
                names.Add(name);
            }
            // Only the parameter names are placed in the SQL text; the item values travel in the
            // parameter table filled above.
            return string.Join(",", names);
        }
    }
}
