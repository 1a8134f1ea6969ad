/*
 * Runs three warehouse order endpoints of a partial API controller, plus two private helpers used
 * by the serial listing. The endpoints finish packing for an order, page through the serials
 * packed for one stock item of an order, and return delivery and invoice details. Each action
 * first resolves the token through Helper.TokenKontrol and stops if no security context comes
 * back. For non-admin users it then checks a permission record by screen name. Queries run through
 * MsSQLDatabase with a Hashtable of named parameters, scoped to the caller's company and branch
 * codes. Any exception is caught and returned as an error result carrying its message.
 */
using Britevan.Center.RestApi.Models.Depo;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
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
        /// Marks an order as packed in two stages. First it checks that every collected stock item
        /// of the order is fully covered by package contents. Then it finds the order among
        /// marketplace or normal orders that sit in a collection list with Durum 2. Finally it
        /// writes the packed status into the table that belongs to the order's source.
        /// </summary>
        [HttpPost]
        [Route("api/depo/{token}/paketleme/bitir/{siparisId}")]
        [ResponseType(typeof(IResult))]
        public async Task<IResult> PaketlemeBitir(string token, string siparisId)
        {
            try
            {
                var error = "";

                var t = await Helper.TokenKontrol(token);
                error = t.error;

                var security = t.security;
                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                // Admins skip the permission lookup. A null permission record is let through too,
                // so only an explicit record without update rights blocks the request.
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if (!yetki.UpdateIslem)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciDepoSiparisToplamaYetkisiYok);
                        }
                    }
                }
                // Builds one row per stock code collected for the order, summing ordered and
                // collected quantities over all collection rows. It joins the quantity already
                // packed, summed over every package of the same order, with a missing package row
                // counted as 0. HAVING drops stock codes where nothing was collected, so they are
                // never checked.
                var kontrolQuery = @"select 
    sth.StokKodu,
    sk.StokAdi,
    isnull(spi.PaketlenenMiktar, 0) PaketlenenMiktar,
    MAX(sth.DepoKodu) as DepoKodu,
    SUM(sth.SiparisMiktar) as SiparisMiktar,
    SUM(sth.ToplananMiktar) as ToplananMiktar,
    SUM(sth.SiparisMiktar) - SUM(sth.ToplananMiktar) as Fark
from SiparisToplamaHareket sth with(nolock)
left join StokKarti sk with(nolock) on sth.StokKodu = sk.StokKodu
left join (
    select StokKodu, isnull(SUM(Miktar), 0) as PaketlenenMiktar
    from SiparisPaketIcerik
	inner join SiparisPaket on SiparisPaketIcerik.PaketId = SiparisPaket.Id
	where SiparisPaket.SiparisId = @SiparisId
    group by StokKodu
) spi on sth.StokKodu = spi.StokKodu
where sth.SiparisId = @SiparisId
group by sth.StokKodu, sk.StokAdi, spi.PaketlenenMiktar
having SUM(sth.ToplananMiktar) > 0";

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@SiparisId"] = siparisId;

                DataTable dt = await db.GetDataTable(kontrolQuery, parameters);
                // Any row with collected quantity above packed quantity aborts the whole request.
                // For example, collected 5 and packed 3 gives fark 2 and an error. Packing more
                // than was collected gives a negative difference and passes. An empty result,
                // meaning nothing collected at all, also passes.
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow rowKontrol = dt.Rows[i];
                    var fark = Convert.ToDecimal(rowKontrol["ToplananMiktar"]) - Convert.ToDecimal(rowKontrol["PaketlenenMiktar"]);
                    if (fark > 0)
                    {
                        return new ErrorResult(Resources.Resource.PaketlemeBitirEksikÜrün);
                    }
                }

                // The second query gets a new database object and a new parameter table, so no
                // parameter from the check query leaks into it.
                db = new MsSQLDatabase();
                parameters = new Hashtable();
                parameters["@siparisId"] = siparisId;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                parameters["@Donem"] = security.Donem;

                // UNION ALL of two branches. The first holds marketplace orders from
                // ConnectSiparis; its CASE turns the numeric Platform into a display label and
                // maps Durum 2, 1 and 8 to status text. The second holds normal orders from
                // Siparis with a fixed Platform of 999, and it is also limited to the caller's
                // Donem. Both branches accept only order ids that appear in a Durum 2 collection
                // list of the same company and branch, with SiparisTipi 'I' or 'N' respectively.
                // The outer WHERE then narrows to the requested id.
                string query = @"
            SELECT totalCount = COUNT(*) OVER(), * FROM (
                SELECT 
                    s.[Id],
                    e.[Platform],
                    CASE 
                        WHEN e.[Platform] = 1 THEN 'Trendyol'
                        WHEN e.[Platform] = 2 THEN 'Hepsiburada'
                        WHEN e.[Platform] = 3 THEN 'Amazon'
                        WHEN e.[Platform] = 4 THEN 'n11'
                        WHEN e.[Platform] = 5 THEN 'Çiçeksepeti'
                        WHEN e.[Platform] = 6 THEN 'Morhipo'
                        WHEN e.[Platform] = 7 THEN 'Pazarama'
                        WHEN e.[Platform] = 8 THEN 'E-Ptt'
                        WHEN e.[Platform] = 100 THEN 'Tija'
                        WHEN e.[Platform] = 101 THEN 'Shopify'
                        WHEN e.[Platform] = 102 THEN 'T-Soft'
                        WHEN e.[Platform] = 103 THEN 'İdeasoft'
                        WHEN e.[Platform] = 104 THEN 'WooCommerce'
                        ELSE 'Diğer'
                    END + ': ' + a.DukkanAdi AS Magaza,
                    s.[SiparisNo],
                    e.[PlatformSiparisNo],
                    s.[SiparisTarihi],
                    '' AS CariKodu,
                    s.[MusteriIsim],
                    s.[MusteriEmail],
                    s.[Toplam],
                    s.[OdemeTipi],
                    s.[TeslimTarihi],
                    CASE 
                        WHEN s.Durum = 2 THEN 'Beklemede'
                        WHEN s.Durum = 1 THEN 'Paketleniyor'
                        WHEN s.Durum = 8 THEN 'Paketlendi'
                    END AS Durum
                FROM 
                    [dbo].[ConnectSiparis] s WITH (NOLOCK)
                    INNER JOIN [dbo].[ConnectSiparisEk] e WITH (NOLOCK) ON s.Id = e.SiparisId
                    INNER JOIN [dbo].[ConnectApiAyarlari] a WITH (NOLOCK) ON e.PlatformApiId = a.Id
                WHERE 
                    s.SirketKodu = @SirketKodu
                    AND s.SubeKodu = @SubeKodu
                    AND s.Id IN (
                        SELECT sth.SiparisId
                        FROM SiparisToplama st WITH (NOLOCK)
                        INNER JOIN SiparisToplamaHareket sth WITH (NOLOCK) ON st.Id = sth.SiparisToplamaId
                        WHERE 
                            st.Durum = 2
                            AND st.SirketKodu = @SirketKodu
                            AND st.SubeKodu = @SubeKodu
                            AND sth.SiparisTipi = 'I'
                    )
                UNION ALL
                SELECT
                    s.Id,
                    999 AS Platform,
                    'Normal Sipariş' AS SiparisKaynak,
                    s.SiparisNo,
                    s.SiparisNo AS PlatformSiparisNo,
                    s.Tarih AS SiparisTarihi,
                    s.CariKodu,
                    c.CariIsim AS MusteriIsim,
                    c.Email AS MusteriEmail,
                    s.GenelToplam AS Toplam,
                    '' AS OdemeTipi,
                    s.TeslimTarihi,
                    ISNULL(se.EkAciklama10, 'Beklemede') AS Durum
                FROM 
                    Siparis s WITH (NOLOCK)
                    LEFT JOIN CariKarti c WITH (NOLOCK) ON s.CariKodu = c.CariKodu
                    LEFT JOIN SiparisEk se WITH (NOLOCK) ON s.Id = se.SiparisId
                WHERE 
                    s.SirketKodu = @SirketKodu
                    AND s.SubeKodu = @SubeKodu
                    AND s.Donem = @Donem
                    AND s.Id IN (
                        SELECT sth.SiparisId
                        FROM SiparisToplama st WITH (NOLOCK)
                        INNER JOIN SiparisToplamaHareket sth WITH (NOLOCK) ON st.Id = sth.SiparisToplamaId
                        WHERE 
                            st.Durum = 2
                            AND st.SirketKodu = @SirketKodu
                            AND st.SubeKodu = @SubeKodu
                            AND sth.SiparisTipi = 'N'
                    )
            ) AS RP1 
            WHERE RP1.Id = @siparisId";

                dt = await db.GetDataTable(query, parameters);
                if (dt.Rows.Count > 0)
                {
                    // Only the first returned row is read, and its Platform value selects which
                    // table receives the status update below.
                    var platform = Convert.ToInt32(dt.Rows[0]["Platform"]);
                    var SiparisId = Convert.ToInt32(dt.Rows[0]["Id"]);
                    Hashtable data = new Hashtable();
                    Hashtable updateParams = new Hashtable();
                    updateParams["@SiparisId"] = SiparisId;

                    //normal sipariş
                    var dbResult = 0;
                    // Platform 999 can only come from the normal order branch of the query. Such
                    // orders keep their status as text in SiparisEk.EkAciklama10, which is the
                    // same column the listing query reads with 'Beklemede' as its default.
                    if (platform == 999)
                    {
                        data["@EkAciklama10"] = "Paketlendi";
                        dbResult = await db.Update("SiparisEk", data, updateParams);
                    }
                    else
                    {
                        // Marketplace orders are keyed by Id in ConnectSiparis rather than by
                        // SiparisId, so the match parameters are rebuilt. Durum 8 is the value the
                        // query above shows as 'Paketlendi'.
                        updateParams = new Hashtable();
                        updateParams["@Id"] = SiparisId;
                        data["@Durum"] = 8;
                        dbResult = await db.Update("ConnectSiparis", data, updateParams);
                    }
                    // A positive value returned by Update counts as success; zero or less gives
                    // the "packing failed" error.
                    if (dbResult > 0)
                    {
                        return new SuccessResult(Resources.Resource.PaketlemeBitirİslemTamam);
                    }
                    return new ErrorResult(Resources.Resource.PaketlemeİslemiBasarisiz);

                }
                // Reached when the order is not in either branch. That happens when it is outside
                // the caller's company, branch or period, or when it is not attached to a Durum 2
                // collection list with the matching order type.
                return new ErrorResult(Resources.Resource.PaketlemeİslemiSiparisBulunamadi);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Lists serial rows collected for one stock code of an order, keeping only serials whose
        /// number also appears in a package of that same order. stokKodu is not in the route, so it
        /// binds from the query string. Filtering, sorting and paging come from the request body.
        /// </summary>
        [HttpPost]
        [Route("api/depo/{token}/siparis/seri/liste/{siparisId}")]
        [ResponseType(typeof(List<SiparisSeriListe>))]
        public async Task<IDataResult<List<SiparisSeriListe>>> SerileriGetir(string token, string siparisId, string stokKodu, [FromBody] FilterModel filters)
        {
            try
            {
                var error = "";

                var t = await Helper.TokenKontrol(token);
                error = t.error;

                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<SiparisSeriListe>>(true, error);
                }

                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Seri Listesi");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<List<SiparisSeriListe>>(Resources.Resource.YetkisizIslem +":\n"+ Resources.Resource.SeriGoruntulemeYetkisiYok);
                        }
                    }
                }

                // A missing body falls back to page 1 with 20 rows, sorted ascending by expiry
                // date, with no search terms.
                if (filters == null) filters = new FilterModel { Page = 1, PageSize = 20, Order = FilterModel.OrderBy.ASC, OrderColumn = "SonKullanmaTarihi", Search = new List<SearchModel>() };

                // Converts the page number into a row offset. For example, Page 3 with PageSize 20
                // skips 40 rows.
                int skip = (filters.Page - 1) * filters.PageSize;

                // ORDER BY cannot take a parameter, so the column name is spliced into the SQL
                // text. For that reason an empty name, or one that fails GecerliKolon, falls back
                // to SonKullanmaTarihi.
                if (String.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "SonKullanmaTarihi";
                }
                if (!GecerliKolon(filters.OrderColumn))
                {
                    filters.OrderColumn = "SonKullanmaTarihi";
                }

                string filter = "";
                // The sort direction is the name of the OrderBy enum member, such as ASC, placed
                // after the column.
                string orderBy = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                parameters["@siparisId"] = siparisId;
                parameters["@stokKodu"] = stokKodu;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                // Each search entry appends one AND condition on a column of the RP1 alias.
                // Entries whose column fails GecerliKolon are skipped without an error. The column
                // name doubles as the parameter name, so two entries with the same column and the
                // same key overwrite each other's value. The Greater variants add a _Min suffix so
                // that a range does not collide: SeriMiktar >= 5 plus SeriMiktar <= 10 gives
                // separate @SeriMiktar_Min and @SeriMiktar parameters.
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
                            // Between reads its lower bound from Value and its upper bound from
                            // Value2. For example, column SeriMiktar yields "(SeriMiktar between
                            // @SeriMiktar AND @SeriMiktar2)".
                            filter += string.Format(" AND ({0} {1} @{2} AND @{3}2)", search.Column, "between", search.Column, search.Column);
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        // The value is wrapped in % for LIKE. Any % or _ already inside Value
                        // still acts as a wildcard.
                        case SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            // The value list is expanded into one parameter per item. For example,
                            // Value "A,B" on column SeriNo gives "SeriNo IN
                            // (@SeriNo_in0,@SeriNo_in1)".
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "IN", InParametreleri(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParametreleri(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        // An operator with no matching case is treated as equality.
                        default:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                // The inner select joins serial rows to the serials packed for the same order by
                // serial number. Filters and paging apply to the outer RP1 alias, so search
                // columns must be names from the inner select list. COUNT(*) OVER() is computed
                // before OFFSET/FETCH, so every row carries the total for the whole filtered set,
                // not just this page.
                string query = @"SELECT totalCount = COUNT(*) OVER(), * FROM (
                                 SELECT 
								 sth.SiparisMiktar,sth.ToplananMiktar,sth.SiparisNo,
								 sths.SeriNo,sths.Miktar as SeriMiktar,sths.SonKullanmaTarihi as SonKullanmaTarihi,sths.Id as SeriId,
								 spis.Miktar as PaketlenenSeriMiktar
								 FROM SiparisToplamaHareket sth 
								 inner join SiparisToplama st with(nolock) on st.Id=sth.SiparisToplamaId
								 inner join SiparisToplamaHareketSeri sths on sth.Id=sths.ToplamaHareketId
								 inner join SiparisPaketIcerikSeri spis on sths.SeriNo=spis.SeriNo
								 and spis.PaketIcerikId in (select spi.Id from SiparisPaketIcerik spi with(nolock) inner join SiparisPaket sp with(nolock) on spi.PaketId = sp.Id where sp.SiparisId = sth.SiparisId)
where sth.SiparisId=@siparisId and sth.StokKodu=@stokKodu and st.SirketKodu=@SirketKodu and st.SubeKodu=@SubeKodu
                                      ) AS RP1 WHERE 1 = 1 " + filter + @"
ORDER BY 
    " + orderBy + @"
OFFSET 
    @Skip ROWS    
FETCH NEXT 
    @Take ROWS ONLY;";


                // The same Hashtable holds the paging, scope and filter parameters, so every
                // placeholder appended to filter must have been added to it above.
                DataTable dt = await db.GetDataTable(query, parameters);

                // Only SonKullanmaTarihi is checked for DBNull and mapped to null. Every other
                // column is converted directly. Each item also carries the total row count taken
                // from its own row.
                var seriListe = dt.AsEnumerable().Select(d => new SiparisSeriListe
                {
                    SeriId = Convert.ToInt32(d["SeriId"]),
                    SeriNo = Convert.ToString(d["SeriNo"]),
                    SiparisNo = Convert.ToString(d["SiparisNo"]),
                    SiparisMiktar = Convert.ToDecimal(d["SiparisMiktar"]),
                    ToplananMiktar = Convert.ToDecimal(d["ToplananMiktar"]),
                    PaketlenenSeriMiktar = Convert.ToDecimal(d["PaketlenenSeriMiktar"]),
                    SeriMiktar = Convert.ToDecimal(d["SeriMiktar"]),
                    SonKullanmaTarihi = (d["SonKullanmaTarihi"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(d["SonKullanmaTarihi"])),
                    totalCount= Convert.ToInt32(d["totalCount"])
                }).ToList();

                // The total is read from the first row because COUNT(*) OVER() puts the same value
                // on every row. A page past the end returns no rows, so it reports a total of 0 as
                // well.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // Rounds up so that a partial last page still counts. For example, 45 rows at
                // PageSize 20 gives 3 pages.
                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                // PageSize here is the number of rows actually returned, not the requested size.
                // For example, the last page of 45 rows at size 20 reports 5.
                PageInfoDto pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = seriListe.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<SiparisSeriListe>>(seriListe, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<SiparisSeriListe>>(ex.Message);
            }
        }

        /// <summary>
        /// Accepts only a bare identifier: letters, digits and underscore, not starting with a
        /// digit. Qualified names such as sths.SeriNo, bracketed names and anything with spaces
        /// fail. As a result, filters and sorting can only name columns exposed by the inner select
        /// list.
        /// </summary>
        private static bool GecerliKolon(string kolon)
        {
            return !string.IsNullOrEmpty(kolon) && Regex.IsMatch(kolon, "^[A-Za-z_][A-Za-z0-9_]*$");
        }

        /// <summary>
        /// Splits the value on commas and adds one numbered parameter per piece to the shared
        /// table, then returns the comma-joined parameter names. Pieces are not trimmed, so "A, B"
        /// stores " B" with a leading space. An empty string still yields one parameter holding an
        /// empty value. Because the numbering restarts at 0 on every call, a second In or NotIn on
        /// the same column overwrites the first one's values. A null value throws inside Split, and
        /// the caller's catch handles it.
        /// </summary>
        private static string InParametreleri(Hashtable parameters, string kolon, string deger)
        {
            var degerler = deger.Split(',');
            var isimler = new List<string>();
            for (var i = 0; i < degerler.Length; i++)
            {
                var isim = "@" + kolon + "_in" + i;
                parameters[isim] = degerler[i];
                isimler.Add(isim);
            }
            return string.Join(",", isimler);
        }

        /// <summary>
        /// Returns delivery and invoice details for an order. siparisTipi "I" reads the marketplace
        /// address tables; any other value, including a missing one, reads the customer card of a
        /// normal order. When no row is found, the address sections are left unassigned and the
        /// call still returns success.
        /// </summary>
        [HttpGet]
        [Route("api/depo/{token}/sevkiyat/teslimat-fatura/bilgi/{siparisId}")]
        [ResponseType(typeof(SevkTeslimFaturaBilgiModel))]
        public async Task<IDataResult<SevkTeslimFaturaBilgiModel>> SevkTeslimFaturaBilgi(string token, long siparisId, string siparisTipi)
        {
            SevkTeslimFaturaBilgiModel result = new SevkTeslimFaturaBilgiModel();
            try
            {
                var error = "";

                var t = await Helper.TokenKontrol(token);
                error = t.error;

                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<SevkTeslimFaturaBilgiModel>(true, error);
                }

                YetkiModel yetki = null;
                if (!security.Admin)
                {
                    yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<SevkTeslimFaturaBilgiModel>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciDepoSiparisToplamaYetkisiYok);
                        }
                    }
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                // The same parameter table serves every query in both branches. Each query filters
                // on the company and branch codes, so an order from another company or branch
                // yields no row.
                parameters["@SiparisId"] = siparisId;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;

                if (siparisTipi == "I")
                {
                    // Delivery and invoice addresses live in separate tables for marketplace
                    // orders. Each is loaded on its own, so one can be present while the other is
                    // not. Only the first row of each is used.
                    var query = "select * from ConnectSiparisTeslimatAdres with(nolock) where SiparisId = @SiparisId and SiparisId in (select Id from ConnectSiparis with(nolock) where SirketKodu = @SirketKodu and SubeKodu = @SubeKodu)";
                    DataTable dt = await db.GetDataTable(query, parameters);
                    if (dt.Rows.Count > 0)
                    {
                        result.TeslimatBilgisi = new TeslimatBilgiModel();
                        DataRow row = dt.Rows[0];
                        result.TeslimatBilgisi.AdiSoyadi = Convert.ToString(row["AdiSoyadi"]);
                        result.TeslimatBilgisi.Adres = Convert.ToString(row["TamAdres"]);
                        result.TeslimatBilgisi.PostaKodu = Convert.ToString(row["PostaKodu"]);
                        result.TeslimatBilgisi.Telefon = Convert.ToString(row["Telefon"]);
                        result.TeslimatBilgisi.Ilce = Convert.ToString(row["Ilce"]);
                        result.TeslimatBilgisi.Sehir = Convert.ToString(row["Sehir"]);
                        result.TeslimatBilgisi.Mahalle = Convert.ToString(row["Mahalle"]);
                        result.TeslimatBilgisi.Firma = Convert.ToString(row["Firma"]);
                    }
                    query = "select * from ConnectSiparisFaturaAdres with(nolock) where SiparisId = @SiparisId and SiparisId in (select Id from ConnectSiparis with(nolock) where SirketKodu = @SirketKodu and SubeKodu = @SubeKodu)";
                    dt = await db.GetDataTable(query, parameters);
                    if (dt.Rows.Count > 0)
                    {
                        result.FaturaBilgisi = new FaturaBilgiModel();
                        DataRow row = dt.Rows[0];
                        result.FaturaBilgisi.AdiSoyadi = Convert.ToString(row["AdiSoyadi"]);
                        result.FaturaBilgisi.Adres = Convert.ToString(row["TamAdres"]);
                        result.FaturaBilgisi.PostaKodu = Convert.ToString(row["PostaKodu"]);
                        result.FaturaBilgisi.Telefon = Convert.ToString(row["Telefon"]);
                        result.FaturaBilgisi.Ilce = Convert.ToString(row["Ilce"]);
                        result.FaturaBilgisi.Sehir = Convert.ToString(row["Sehir"]);
                        result.FaturaBilgisi.Mahalle = Convert.ToString(row["Mahalle"]);
                        result.FaturaBilgisi.Firma = Convert.ToString(row["Firma"]);
                        result.FaturaBilgisi.VergiDairesi = Convert.ToString(row["VergiDairesi"]);
                        result.FaturaBilgisi.VergiNumarasi = Convert.ToString(row["VergiNumarasi"]);
                    }
                }
                else
                {
                    // Both sections are filled from the customer card, joined through SiparisEk.
                    // Because these are inner joins, an order without a SiparisEk row or without a
                    // matching customer returns nothing.
                    var query = @"select ck.*, se.EkAciklama1 from Siparis s with(nolock)
inner join SiparisEk se with(nolock) on s.Id = se.SiparisId
inner join CariKarti ck with(nolock) on s.CariKodu = ck.CariKodu
where s.Id = @SiparisId and s.SirketKodu = @SirketKodu and s.SubeKodu = @SubeKodu";
                    DataTable dt = await db.GetDataTable(query, parameters);
                    if (dt.Rows.Count > 0)
                    {
                        result.TeslimatBilgisi = new TeslimatBilgiModel();
                        result.FaturaBilgisi = new FaturaBilgiModel();
                        DataRow row = dt.Rows[0];
                        result.TeslimatBilgisi.AdiSoyadi = Convert.ToString(row["CariIsim"]);
                        // A non-empty EkAciklama1 on the order overrides the customer's own
                        // address, for delivery only; the invoice address always uses CariAdres.
                        // Convert.ToString turns a DBNull column into an empty string, so a NULL
                        // EkAciklama1 also falls back. Mahalle is never set on this path.
                        result.TeslimatBilgisi.Adres = !string.IsNullOrEmpty(Convert.ToString(row["EkAciklama1"])) ? Convert.ToString(row["EkAciklama1"]) : Convert.ToString(row["CariAdres"]);
                        result.TeslimatBilgisi.PostaKodu = Convert.ToString(row["PostaKodu"]);
                        result.TeslimatBilgisi.Telefon = Convert.ToString(row["CariTelefon"]);
                        result.TeslimatBilgisi.Ilce = Convert.ToString(row["CariIlce"]);
                        result.TeslimatBilgisi.Sehir = Convert.ToString(row["CariIl"]);
                        result.TeslimatBilgisi.Firma = Convert.ToString(row["CariIsim"]);
                        result.FaturaBilgisi.AdiSoyadi = Convert.ToString(row["CariIsim"]);
                        result.FaturaBilgisi.Adres = Convert.ToString(row["CariAdres"]);
                        result.FaturaBilgisi.PostaKodu = Convert.ToString(row["PostaKodu"]);
                        result.FaturaBilgisi.Telefon = Convert.ToString(row["CariTelefon"]);
                        result.FaturaBilgisi.Ilce = Convert.ToString(row["CariIlce"]);
                        result.FaturaBilgisi.Sehir = Convert.ToString(row["CariIl"]);
                        result.FaturaBilgisi.Firma = Convert.ToString(row["CariIsim"]);
                        result.FaturaBilgisi.VergiDairesi = Convert.ToString(row["VergiDairesi"]);
                        // When the tax number is empty or NULL, the customer's national identity
                        // number takes its place.
                        result.FaturaBilgisi.VergiNumarasi = !string.IsNullOrEmpty(Convert.ToString(row["VergiNumarasi"])) ? Convert.ToString(row["VergiNumarasi"]) : Convert.ToString(row["TcKimlikNo"]);
                    }
                }
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<SevkTeslimFaturaBilgiModel>(ex.Message);
            }

            // Success is returned even when no row matched and result is still the empty model
            // created at the start.
            return new SuccessDataResult<SevkTeslimFaturaBilgiModel>(result);
        }

    }
}
