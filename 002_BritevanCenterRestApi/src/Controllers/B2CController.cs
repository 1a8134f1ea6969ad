/*
 * Serves a token-guarded web API over the Connect tables of an MS SQL database. It covers paged
 * product and order lists, product and order detail, saving orders, changing order status, an
 * order's address pair, and paged city, district, area and neighbourhood lists. Every action first
 * resolves the route token with Helper.TokenKontrol. For non-admin users it then checks one named
 * permission with Helper.KullaniciYetkiKontrol before reading data. List actions turn a
 * FilterModel into OFFSET/FETCH paging, an ORDER BY of cleaned column names and a WHERE tail whose
 * values travel in a Hashtable of SQL parameters. Each action catches its own errors and returns
 * them as results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using Britevan.Center.RestApi.Models.B2CModels;
using Britevan.Center.RestApi.Models.B2CModel;

namespace Britevan.Center.RestApi.Controllers
{
    /// <summary>
    /// Holds no fields. Each action creates its own MsSQLDatabase and parameter Hashtable, so
    /// requests share nothing except the static helpers at the end of the class: SafeColumn,
    /// SafeOrderColumns, InParameters and the two address readers.
    /// </summary>
    public class B2CController : ApiController
    {

        #region urun
        /// <summary>
        /// Returns one page of products with brand and category names, computed stock, the shops
        /// each product is published to, tags and variant codes, plus paging totals. Search terms
        /// filter the outermost derived table. They can therefore name the computed columns Miktar,
        /// Yayin, Etiketler and SecenekKodlari as well as stored ones.
        /// </summary>
        [HttpPost]
        [Route("api/b2c/{token}/urun/liste")]
        [ResponseType(typeof(List<UrunlerModel>))]
        public async Task<IDataResult<List<UrunlerModel>>> UrunlerListesi(string token, [FromBody]FilterModel filters)
        {
            try
            {
                string error = "";
                // Token resolution comes first. A null security model ends the request with
                // whatever error text TokenKontrol handed back, before any permission or database
                // work.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<UrunlerModel>>(true, error);
                }

                // Admins skip the permission lookup. Other users are refused only when a Stok Kart
                // permission record exists and its ReadIslem is false. When no record exists the
                // lookup gives null and the listing goes ahead.
                if (security.Admin == false)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok Kart");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<UrunlerModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGoruntulemeYetkisiYok);
                        }
                    }
                }

                // With no body, the list falls back to page 1 of 20 rows, ascending by UrunAdi
                // then SatisFiyati, with no search terms. A body that arrives with a null Search
                // list makes the search loop throw, and the catch returns that as an error result.
                if (filters == null)
                {
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "UrunAdi, SatisFiyati",
                        Search = new List<SearchModel>()
                    };
                }

                // Rows to skip for the requested page. Page 3 with PageSize 20 gives (3 - 1) * 20
                // = 40, so rows 41 to 60 are fetched.
                int skip = (filters.Page - 1) * filters.PageSize;
                string multiOrder = "";
                // An empty OrderColumn leaves multiOrder empty, and the fixed default is formatted
                // below. Otherwise each comma-separated name is cleaned and given its own
                // direction.
                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "UrunAdi, SatisFiyati";
                }
                else
                {
                    // Each piece gets the direction appended, so "UrunAdi, SatisFiyati" with DESC
                    // becomes "UrunAdi DESC,SatisFiyati DESC". A piece equal to stokadi or
                    // stokadı, compared in lower case exactly as written (including any space
                    // after the comma), is replaced by StokOrder. Every other piece goes through
                    // SafeColumn, which also drops that space.
                    multiOrder = string.Join(",", filters.OrderColumn.Split(',').Select(s => string.Format("{0} {1}", s.ToLower() == "stokadi" || s.ToLower() == "stokadı" ? "StokOrder" : SafeColumn(s), filters.Order.ToString())));
                }
                string filter = "";

                // multiOrder is empty only when OrderColumn was empty and has just been set to the
                // default. This fallback therefore formats that default with a single direction
                // after the last column.
                string orderBy = !string.IsNullOrEmpty(multiOrder) ? multiOrder : string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                // @Skip and @Take feed the OFFSET and FETCH NEXT clauses that end the query.
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;

                // Each search term appends one AND condition to the WHERE tail and puts its value
                // in the parameter table. Parameter names are built from the cleaned column name.
                // Two terms that yield the same name therefore share one Hashtable key, and the
                // later value replaces the earlier one.
                foreach (var search in filters.Search)
                {
                    // The column must be cleaned before use, because the same string becomes both
                    // SQL text and the parameter name.
                    search.Column = SafeColumn(search.Column);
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
                            // Greater-than comparisons bind to a _Min name so that a lower and an
                            // upper bound on one column can coexist. SatisFiyati > 10 and
                            // SatisFiyati < 50 bind @SatisFiyati_Min = 10 and @SatisFiyati = 50.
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
                            // Between writes "(Col between @Col AND @Col2)". Value is bound to
                            // @Col and Value2 to @Col2; the trailing 2 in the format string
                            // completes the second name.
                            filter += String.Format(" AND ({0} {1} @{2} AND @{3}2)", search.Column, "between", search.Column, search.Column);
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            // Contains wraps the value in % wildcards for LIKE, so "mavi" matches
                            // any text that contains it.
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            // IN and NOT IN get one numbered parameter per comma-separated value.
                            // InParameters writes these straight into this same parameter table
                            // and returns the placeholder list for the parentheses.
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "IN", InParameters(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParameters(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            // StartWith appends a trailing %, and EndWith below puts the % in
                            // front instead.
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        default:
                            // Any operator not listed above is treated as equality.
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;

                    };
                };

                parameters["@Tarih"] = filters.DateOfRegistration.HasValue ? filters.DateOfRegistration.Value : DateTime.Now;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;

                // Three nested derived tables. The innermost reads ConnectUrunler with brand and
                // category joined, counts variants and builds comma-prefixed tag and variant-code
                // lists with FOR XML PATH. The middle one adds stock and Yayin. Yayin joins " |
                // platform:shop" pieces for active API settings of Tip 0 or 1 where the product's
                // publish flag is 1, and SUBSTRING from position 4 drops the leading " | ". The
                // outer one fixes column order.
                string queryUrun = @"select totalCount = COUNT(*) OVER(),* from (select 
	 Id
	,UrunKodu
	,UrunAdi
	,KategoriId
	,MarkaId
	,Miktar
	,ListeFiyati
	,SatisFiyati
	,Resim1
    ,HandleUrl
	,Desi
	,Aktif
	,SecenekSayisi
	,Cinsiyet
	,Yayin
    ,MarkaAdi
	,KategoriAdi
	,Etiketler
    ,SecenekKodlari
from (
select 
      Id
	 ,UrunKodu
	 ,UrunAdi
	 ,KategoriId
	 ,MarkaId
	 ,Cinsiyet
	 ,ListeFiyati
	 ,SatisFiyati
	 ,Resim1
     ,HandleUrl
	 ,Desi
	 ,Aktif
     ,SecenekSayisi
     ,MarkaAdi
	 ,KategoriAdi
	 ,ISNULL(case when SecenekSayisi > 0 then 
		(SELECT 
          SUM(Giris) - SUM(Cikis) AS Bakiye FROM
          (SELECT 
          (CASE WHEN GCKod = 'G' THEN Miktar + MalFazlasi ELSE 0 END) AS Giris,
          (CASE WHEN GCKod = 'C' THEN Miktar + MalFazlasi ELSE 0 END) AS Cikis
          FROM StokHareket h WITH(NOLOCK)
          WHERE h.StokKodu IN (select VaryasyonKodu from ConnectUrunVaryasyonlar with(nolock) where  UrunId = Rp1.Id) AND Onay = 1 AND h.SirketKodu = 0 AND h.SubeKodu = 0) 
       AS StokBakiye)		
		else (SELECT 
          SUM(Giris) - SUM(Cikis) AS Bakiye FROM
          (SELECT 
          (CASE WHEN GCKod = 'G' THEN Miktar + MalFazlasi ELSE 0 END) AS Giris,
          (CASE WHEN GCKod = 'C' THEN Miktar + MalFazlasi ELSE 0 END) AS Cikis
          FROM StokHareket h WITH(NOLOCK)
          WHERE h.StokKodu = Rp1.UrunKodu AND Onay = 1 AND h.SirketKodu = 0 AND h.SubeKodu = 0) 
       AS StokBakiye) end, 0) as Miktar,
	   (
	   Select SUBSTRING( 
( 
select 
	' | ' + cast( 
	case when Rp1.PlatformId = 1 then 'Trendyol'
		 when Rp1.PlatformId = 2 then 'Hepsiburada'
		 when Rp1.PlatformId = 3 then 'Amazon'
		 when Rp1.PlatformId = 4 then 'n11'
		 when Rp1.PlatformId = 5 then 'Çiçeksepeti'
		 when Rp1.PlatformId = 6 then 'Morhipo'
		 when Rp1.PlatformId = 7 then 'Pazarama'
		 when Rp1.PlatformId = 8 then 'Eptt'
		 when Rp1.PlatformId = 100 then 'Tija'
		 when Rp1.PlatformId = 101 then 'Shopify'
		 when Rp1.PlatformId = 102 then 'TSoft'
		 when Rp1.PlatformId = 103 then 'IdeaSoft'
		 when Rp1.PlatformId = 104 then 'WooCommerce'
         when Rp1.PlatformId = 105 then 'Ikas' else '' end
	as nvarchar) + ':' + Rp1.DukkanAdi AS 'data()'
from (select 
	api.PlatformId, 
	api.DukkanAdi,
	isnull(urun.Yayin, 0) Yayin 
from ConnectApiAyarlari api with(nolock) 
left join ConnectUrunPlatform urun with(nolock) on api.Id = urun.[Platform] and urun.UrunId = Rp1.Id
where api.Tip IN (0, 1) 
and api.Aktif = 1
and isnull(urun.Yayin, 0) = 1
) as Rp1 FOR XML PATH('')), 4, 9999) 
	   ) as Yayin,
	   Etiketler,
       SecenekKodlari
	 from  (select 
	  urun.Id
	 ,urun.StokKodu AS UrunKodu
	 ,urun.UrunAdi
	 ,urun.KategoriId
	 ,urun.MarkaId
	 ,urun.Cinsiyet
	 ,urun.ListeFiyati
	 ,urun.SatisFiyati
	 ,urun.Resim1
     ,urun.Resim5 as HandleUrl
	 ,urun.Desi
	 ,urun.Aktif
	 ,(select count(*) from ConnectUrunVaryasyonlar with(nolock) where  UrunId = urun.Id) as SecenekSayisi	
     ,m.MarkaAdi
	 ,k.KategoriAdi
	 , (			 
			select 
				',' + Etiket AS 'data()'
			from (select 
				etiket.Etiket
			from ConnectUrunEtiketler etiket with(nolock) 
			where etiket.UrunId =  urun.Id
			) as RpEtiket FOR XML PATH('')
	   ) as Etiketler,
       (			 
			select 
				',' + VaryasyonKodu AS 'data()'
			from (select 
				Varyasyon.VaryasyonKodu
			from ConnectUrunVaryasyonlar Varyasyon with(nolock) 
			where Varyasyon.UrunId =  urun.Id
			) as RpVaryasyon FOR XML PATH('')
	   ) as SecenekKodlari
from ConnectUrunler urun with(nolock)
left join ConnectMarkalar m with(nolock) on urun.MarkaId = m.Id
left join ConnectKategoriler k with(nolock) on urun.KategoriId = k.Id
) AS Rp1
) AS Rp2
) AS Rp3
 WHERE 1 = 1 " + filter + @"
                                  order by " + orderBy + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                // The filter and ORDER BY text are spliced into the query as cleaned names. Every
                // search value, plus paging, travels as a parameter.
                DataTable dt = await db.GetDataTable(queryUrun, parameters);

                // Nullable columns become null on DBNull, except Aktif, which becomes false.
                // Miktar is goods-in rows (GCKod G) minus goods-out rows (C), each counting Miktar
                // plus MalFazlasi, approved rows only, company and branch code 0. A product with
                // variants sums over all its variant codes. In 10 + 2 and out 5 gives 7, and no
                // movements gives 0 through ISNULL.
                List<UrunlerModel> stoks = dt.AsEnumerable().Select(s => new UrunlerModel
                {
                    Id = Convert.ToInt32(s["Id"]),
                    UrunKodu = Convert.ToString(s["UrunKodu"]),
                    UrunAdi = Convert.ToString(s["UrunAdi"]),
                    KategoriId = s["KategoriId"] == DBNull.Value ? default(int?) : Convert.ToInt32(s["KategoriId"]),
                    MarkaId = s["MarkaId"] == DBNull.Value ? default(int?) : Convert.ToInt32(s["MarkaId"]),
                    Miktar = s["Miktar"] == DBNull.Value ? default(decimal?) : Convert.ToDecimal(s["Miktar"]),
                    ListeFiyati = s["ListeFiyati"] == DBNull.Value ? default(decimal?) : Convert.ToDecimal(s["ListeFiyati"]),
                    SatisFiyati = s["SatisFiyati"] == DBNull.Value ? default(decimal?) : Convert.ToDecimal(s["SatisFiyati"]),
                    Resim1 = Convert.ToString(s["Resim1"]),
                    HandleUrl = Convert.ToString(s["HandleUrl"]),
                    Desi = s["Desi"] == DBNull.Value ? default(decimal?) : Convert.ToDecimal(s["Desi"]),
                    Aktif = s["Aktif"] == DBNull.Value ? false : Convert.ToBoolean(s["Aktif"]),
                    SecenekSayisi = s["SecenekSayisi"] == DBNull.Value ? default(int?) : Convert.ToInt32(s["SecenekSayisi"]),
                    Cinsiyet = Convert.ToString(s["Cinsiyet"]),
                    Yayin = Convert.ToString(s["Yayin"]),
                    MarkaAdi = Convert.ToString(s["MarkaAdi"]),
                    KategoriAdi = Convert.ToString(s["KategoriAdi"]),
                    Etiketler = Convert.ToString(s["Etiketler"]),
                    SecenekKodlari = Convert.ToString(s["SecenekKodlari"]),
                }).ToList();

                // COUNT(*) OVER() counts every row that passes the filter before OFFSET/FETCH
                // trims the page, so any returned row holds the full total. A page past the last
                // row returns no rows, so TotalCount is then reported as 0.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // Rounds up. 45 matching rows at 20 per page gives Ceiling(2.25) = 3 pages.
                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                // PageSize reports the rows actually returned, not the size requested. The last
                // page of 45 rows at 20 per page reports 5.
                PageInfoDto pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = stoks.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<UrunlerModel>>(stoks, pageInfo);
            }
            catch (Exception ex)
            {
                // Any failure, such as a search term naming a column the query lacks, comes back
                // as an error result built from the exception.
                return new ErrorDataResult<List<UrunlerModel>>(ex);
            }
        }


        /// <summary>
        /// Builds the full detail of one product. It runs six per-product queries, then
        /// ConnectIslemler and StokIslemler lookups for names, SEO handle, barcode, stock net of
        /// open orders, VAT rate, per-platform settings and per-variant data. The product row must
        /// exist. With no row, Rows[0] throws and the catch returns the exception as an error
        /// result.
        /// </summary>
        [HttpGet]
        [Route("api/b2c/{token}/urun/detay")]
        [ResponseType(typeof(UrunDetayModel))]
        public async Task<IDataResult<UrunDetayModel>> UrunDetayi(string token, long urunId)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<UrunDetayModel>(true, error);
                }

                if (security.Admin == false)
                {
                    // Same Stok Kart read check as the product list. Only an existing record with
                    // ReadIslem false blocks a non-admin.
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok Kart");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<UrunDetayModel>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGoruntulemeYetkisiYok);
                        }
                    }
                }

                string queryUrun = @"select * from [dbo].[ConnectUrunler] with(nolock)  where Id = @UrunId";
                string queryResim = @"select * from [dbo].[ConnectUrunResimler] with(nolock)  where UrunId = @UrunId";
                string queryEtiket = @"select * from [dbo].[ConnectUrunEtiketler] with(nolock)  where UrunId = @UrunId";
                // Variants are numbered by Id with ROW_NUMBER, so a variant whose stored Sira is 0
                // can still be given a position further down.
                string querySecenek = @"select ROW_NUMBER() OVER (ORDER BY Id ASC) AS RowNumber, * from [dbo].[ConnectUrunVaryasyonlar] with(nolock)  where UrunId = @UrunId";
                string queryAciklama = @"select * from [dbo].[ConnectUrunAciklama] with(nolock)  where UrunId = @UrunId";
                string queryPlatform = @"select * from [dbo].[ConnectUrunPlatform] with(nolock)  where UrunId = @UrunId";

                Hashtable parameters = new Hashtable();
                // One parameter table serves all six queries, since each filters on @UrunId alone.
                parameters["@UrunId"] = urunId;

                MsSQLDatabase db = new MsSQLDatabase();
                // The six reads run one after another on the same MsSQLDatabase instance.
                DataTable dtUrun = await db.GetDataTable(queryUrun, parameters);
                DataTable dtResim = await db.GetDataTable(queryResim, parameters);
                DataTable dtEtiket = await db.GetDataTable(queryEtiket, parameters);
                DataTable dtSecenek = await db.GetDataTable(querySecenek, parameters);
                DataTable dtAciklama = await db.GetDataTable(queryAciklama, parameters);
                DataTable dtPlatform = await db.GetDataTable(queryPlatform, parameters);

                // The brand, category and manufacturer-code lookups all start before any is
                // awaited, so they overlap. The manufacturer code uses the first variant's
                // VaryasyonKodu when variants exist, otherwise the product's own StokKodu.
                var markaAdiTask = ConnectIslemler.GetMarkaAdi(Convert.ToInt32(dtUrun.Rows[0]["MarkaId"]));
                var kategoriAdiTask = ConnectIslemler.GetKategoriAdi(Convert.ToInt32(dtUrun.Rows[0]["KategoriId"]));
                var ureticiKoduTask = dtSecenek.Rows.Count > 0
                    ? ConnectIslemler.StokUreticiKoduBul(Convert.ToString(dtSecenek.Rows[0]["VaryasyonKodu"]))
                    : ConnectIslemler.StokUreticiKoduBul(Convert.ToString(dtUrun.Rows[0]["StokKodu"]));

                string markaAdi = await markaAdiTask;
                string kategoriAdi = await kategoriAdiTask;
                string ureticiKodu = await ureticiKoduTask;

                // Resim5 holds a stored handle. When it is empty, a URL is generated from
                // Cinsiyet, brand name, category name and manufacturer code joined with hyphens.
                // That is why the three lookups above are awaited first.
                string handleUrl = !string.IsNullOrEmpty(Convert.ToString(dtUrun.Rows[0]["Resim5"])) ? Convert.ToString(dtUrun.Rows[0]["Resim5"])
                    : await ConnectIslemler.GenerateSeoFriendlyUrl(Convert.ToString(dtUrun.Rows[0]["Cinsiyet"]) + "-" + markaAdi + "-" + kategoriAdi + "-" + ureticiKodu);


                // Barcode, stock, VAT and open-order lookups for the product's own StokKodu also
                // start together and are awaited only where their values are needed.
                var barkodTask = ConnectIslemler.StokBarkodBul(security, Convert.ToString(dtUrun.Rows[0]["StokKodu"]));
                var stokBakiyeTask = StokIslemler.StokBakiye(Convert.ToString(dtUrun.Rows[0]["StokKodu"]));
                var kdvOraniTask = StokIslemler.StokSatisKdvBul(Convert.ToString(dtUrun.Rows[0]["StokKodu"]));
                var acikSiparisTask = ConnectIslemler.GetAcikSiparisBakiye(Convert.ToString(dtUrun.Rows[0]["StokKodu"]));

                string barkod = await barkodTask;
                // When no barcode is found, the stock code itself is used as the barcode.
                if (string.IsNullOrEmpty(barkod))
                    barkod = Convert.ToString(dtUrun.Rows[0]["StokKodu"]);
                decimal stokBakiye = await stokBakiyeTask;
                int acikSiparis = await acikSiparisTask;

                // Available stock is the stock balance minus quantities on open orders: 12 in
                // stock and 5 on open orders leave 7.
                decimal bakiye = stokBakiye - Convert.ToInt32(acikSiparis);

                var platforms = new List<UrunAllPlatformDto>();
                // One entry per ConnectUrunPlatform row. The Platform column holds an API settings
                // id. GetPlatformByApiId turns it into the platform used for category and brand
                // mapping, while the code and variant-price lookups take the id directly. The
                // awaits inside the initializer run in order, so nothing overlaps across rows.
                foreach (DataRow row in dtPlatform.Rows)
                {
                    var platformKategoriTask = ConnectIslemler.GetPlatformKategori(await ConnectIslemler.GetPlatformByApiId(Convert.ToInt32(row["Platform"])), Convert.ToInt32(dtUrun.Rows[0]["KategoriId"]));
                    var platformMarkaTask = ConnectIslemler.GetPlatformMarka(await ConnectIslemler.GetPlatformByApiId(Convert.ToInt32(row["Platform"])), Convert.ToInt32(dtUrun.Rows[0]["MarkaId"]));
                    var platformKodTask = ConnectIslemler.GetPlatformProductCodes(Convert.ToInt32(row["Platform"]), Convert.ToInt64(row["UrunId"]));
                    platforms.Add(new UrunAllPlatformDto
                    {
                        Id = Convert.ToInt64(row["Id"]),
                        UrunId = Convert.ToInt64(row["UrunId"]),
                        Platform = Convert.ToInt32(row["Platform"]),
                        Yayin = Convert.ToBoolean(row["Yayin"]),
                        ListeFiyati = Convert.ToDecimal(row["ListeFiyati"]),
                        SatisFiyati = Convert.ToDecimal(row["SatisFiyati"]),
                        DusulecekMiktar = Convert.ToInt32(row["DusulecekMiktar"]),
                        PlatformKategori = await platformKategoriTask,
                        PlatformMarka = await platformMarkaTask,
                        PlatformKodEslestir = await platformKodTask,
                        PlatformVaryasyomSatisFiyats = await ConnectIslemler.GetPlatformVaryasyonFiyats(Convert.ToInt32(row["Platform"]), Convert.ToInt64(row["UrunId"]))
                    });
                }

                var secenekler = new List<UrunAllSecenekDto>();
                // One entry per variant, in the order the query returned them. Each variant starts
                // its barcode, stock, open-order and VAT lookups before awaiting any of them.
                foreach (DataRow row in dtSecenek.Rows)
                {
                    var varyasyonBarkodTask = ConnectIslemler.StokBarkodBul(security, Convert.ToString(row["VaryasyonKodu"]));
                    var varyasyonBakiyeTask = StokIslemler.StokBakiye(Convert.ToString(row["VaryasyonKodu"]));
                    var varyasyonAcikSiparisTask = ConnectIslemler.GetAcikSiparisBakiye(Convert.ToString(row["VaryasyonKodu"]));
                    var varyasyonKdvTask = StokIslemler.StokSatisKdvBul(Convert.ToString(row["VaryasyonKodu"]));
                    string varyasyonBarkod = await varyasyonBarkodTask;
                    // Sira falls back to the row number when stored as 0, so a second variant with
                    // Sira 0 gets 2. Bakiye is stock minus open orders through Convert.ToInt32,
                    // which rounds halves to the even neighbour: 6.5 becomes 6 and 7.5 becomes 8.
                    // A variant with no barcode uses its VaryasyonKodu.
                    secenekler.Add(new UrunAllSecenekDto
                    {
                        Sira = Convert.ToInt32(row["Sira"]) == 0 ? Convert.ToInt32(row["RowNumber"]) : Convert.ToInt32(row["Sira"]),
                        Id = Convert.ToInt64(row["Id"]),
                        UrunId = Convert.ToInt64(row["UrunId"]),
                        VaryasyonKodu = Convert.ToString(row["VaryasyonKodu"]),
                        VaryasyonAdi = Convert.ToString(row["VaryasyonAdi"]),
                        SatisFiyati = Convert.ToDecimal(row["SatisFiyati"]),
                        Resim1 = Convert.ToString(row["Resim1"]),
                        Resim2 = Convert.ToString(row["Resim2"]),
                        Resim3 = Convert.ToString(row["Resim3"]),
                        Resim4 = Convert.ToString(row["Resim4"]),
                        Resim5 = Convert.ToString(row["Resim5"]),
                        KdvOrani = Convert.ToInt32(await varyasyonKdvTask),
                        Barkod = string.IsNullOrEmpty(varyasyonBarkod) ? Convert.ToString(row["VaryasyonKodu"]) : varyasyonBarkod,
                        Bakiye = Convert.ToInt32(await varyasyonBakiyeTask - Convert.ToInt32(await varyasyonAcikSiparisTask)),
                        PlatformAttributes = await ConnectIslemler.GetPlatformAttributes(Convert.ToInt64(dtUrun.Rows[0]["UrunId"]), Convert.ToInt64(row["Id"]), Convert.ToInt32(dtUrun.Rows[0]["KategoriId"]))
                    });
                }

                // Etikets is null when the product has no tags. Resims is an empty list when there
                // are no images and is otherwise sorted by Sira. Aciklama is an empty string when
                // no description row exists. Bakiye uses the same half-to-even rounding as the
                // variants.
                var result = new UrunDetayModel
                {
                    Id = Convert.ToInt64(dtUrun.Rows[0]["Id"]),
                    StokKodu = Convert.ToString(dtUrun.Rows[0]["StokKodu"]),
                    UrunAdi = Convert.ToString(dtUrun.Rows[0]["UrunAdi"]),
                    KategoriId = Convert.ToInt32(dtUrun.Rows[0]["KategoriId"]),
                    KategoriAdi = kategoriAdi,
                    MarkaId = Convert.ToInt32(dtUrun.Rows[0]["MarkaId"]),
                    MarkaAdi = markaAdi,
                    Cinsiyet = Convert.ToString(dtUrun.Rows[0]["Cinsiyet"]),
                    ListeFiyati = Convert.ToDecimal(dtUrun.Rows[0]["ListeFiyati"]),
                    SatisFiyati = Convert.ToDecimal(dtUrun.Rows[0]["SatisFiyati"]),
                    HandleUrl = handleUrl,
                    Resims = dtResim.Rows.Count > 0 ? dtResim.AsEnumerable().Select(r => new UrunResim { Sira = Convert.ToInt32(r["Sira"]), Resim = Convert.ToString(r["Resim"]) }).OrderBy(o => o.Sira).ToList() : new List<UrunResim>(),
                    Etikets = dtEtiket.Rows.Count > 0 ? dtEtiket.AsEnumerable().Select(e => Convert.ToString(e["Etiket"])).ToList() : null,
                    Desi = Convert.ToInt32(dtUrun.Rows[0]["Desi"]),
                    Aktif = Convert.ToBoolean(dtUrun.Rows[0]["Aktif"]),
                    Secenekli = Convert.ToBoolean(dtUrun.Rows[0]["Secenekli"]),
                    Aciklama = dtAciklama.Rows.Count > 0 ? Convert.ToString(dtAciklama.Rows[0]["Aciklama"]) : "",
                    Barkod = barkod,
                    Bakiye = Convert.ToInt32(bakiye),
                    KdvOrani = Convert.ToInt32(await kdvOraniTask),
                    Platforms = platforms
                };

                // AddRange requires result.Secenekler to be non-null on a freshly built
                // UrunDetayModel, since the initializer above does not set it.
                result.Secenekler.AddRange(secenekler);
                // A product without variants still returns one variant entry. It is empty apart
                // from product-level platform attributes fetched with a null variant id, so
                // clients always find at least one entry.
                if (result.Secenekler.Count == 0)
                {
                    result.Secenekler.Add(new UrunAllSecenekDto
                    {
                        PlatformAttributes = await ConnectIslemler.GetPlatformAttributes(result.Id, null, result.KategoriId)
                    });
                }

                if (result == null)
                {
                    return new ErrorDataResult<UrunDetayModel>(Resources.Resource.StokKoduBulunamadi);
                }

                return new SuccessDataResult<UrunDetayModel>(result);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<UrunDetayModel>(ex);
            }
        }

        #endregion urun

        #region siparis

        /// <summary>
        /// Returns one page of orders placed between startDate and endDate, optionally narrowed to
        /// one status. Each order carries store name, cargo state text and ERP transfer fields.
        /// startDate, endDate and status bind from the query string. The FilterModel body supplies
        /// paging, ordering and further search terms.
        /// </summary>
        [HttpPost]
        [Route("api/b2c/{token}/siparis/liste")]
        [ResponseType(typeof(List<SiparisModel>))]
        public async Task<IDataResult<List<SiparisModel>>> SiparisListesi(string token, [FromBody] FilterModel filters, ConnectIslemler.StatusEnum status, DateTime startDate, DateTime endDate)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<SiparisModel>>(true, error);
                }

                // Order listing is gated by the Stok Kart read permission, in the same
                // null-means-allowed way as the product actions.
                if (security.Admin == false)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok Kart");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<SiparisModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGoruntulemeYetkisiYok);
                        }
                    }
                }

                // With no body, the list shows page 1 of 20 orders, ascending by SiparisTarihi,
                // with no extra terms.
                if (filters == null)
                {
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "SiparisTarihi",
                        Search = new List<SearchModel>()
                    };
                }

                int skip = (filters.Page - 1) * filters.PageSize;
                string multiOrder = "";
                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "SiparisTarihi";
                }
                else
                {
                    // Built the same way as the product list's ORDER BY: every named column gets
                    // the chosen direction, and stokadi maps to StokOrder.
                    multiOrder = string.Join(",", filters.OrderColumn.Split(',').Select(s => string.Format("{0} {1}", s.ToLower() == "stokadi" || s.ToLower() == "stokadı" ? "StokOrder" : SafeColumn(s), filters.Order.ToString())));
                }
                string filter = "";

                string orderBy = !string.IsNullOrEmpty(multiOrder) ? multiOrder : string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;

                // These terms filter the outer RP1 table. They can therefore name its derived
                // columns, such as Magaza or the translated KargoStatus text, as well as stored
                // ones.
                foreach (var search in filters.Search)
                {
                    search.Column = SafeColumn(search.Column);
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
                            // A GreaterThan term and a LessThan term on one column bind to
                            // different names, @Col_Min and @Col. Two terms can therefore form a
                            // range.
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
                            // For column Durum and value "1,3", InParameters binds @Durum_0 = "1"
                            // and @Durum_1 = "3". The condition then reads "Durum IN
                            // (@Durum_0,@Durum_1)".
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "IN", InParameters(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParameters(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        default:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;

                    };
                };

                parameters["@Tarih"] = filters.DateOfRegistration.HasValue ? filters.DateOfRegistration.Value : DateTime.Now;
                // The range covers whole days. Times are cut off and the end moves to the next
                // midnight, so BETWEEN includes every order on the end day, plus any stamped
                // exactly at that midnight.
                parameters["@StartDate"] = startDate.Date;
                parameters["@EndDate"] = endDate.Date.AddDays(1);

                string statusFilter = string.Empty;
                // The status filter is placed inside the inner query. It is skipped when status is
                // the enum's zero value, so zero lists every status.
                if (status != 0)
                {
                    statusFilter = " AND [Durum] = @Durum";
                    parameters["@Durum"] = (int)status;
                }

                // Inner joins leave out orders missing an extension or API settings row. Magaza is
                // a platform display name picked from the Platform number ('Diğer' for unknown
                // numbers), then ': ' and the shop name. For platform 105 the shop name is
                // replaced by dbo.GetSalesChannelName on PlatformInfo. Known KargoStatus codes
                // become Turkish descriptions, and unknown codes pass through unchanged.
                string query = @"select totalCount = COUNT(*) OVER(),* from (SELECT s.[Id]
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
	  when e.[Platform] = 105 then 'Ikas'
      when e.[Platform] = 300 then 'CallCenter'
      when e.[Platform] = 301 then 'Bayii'
      when e.[Platform] = 302 then 'Mağaza'
      when e.[Platform] = 303 then 'Merkez Ofis'
	  ELSE 'Diğer' 
       END + ': ' + 
       CASE 
           WHEN e.[Platform] = 105 THEN dbo.GetSalesChannelName(a.PlatformInfo) 
           ELSE a.DukkanAdi 
       END as Magaza
	  ,s.[SiparisNo]
	  ,e.[PlatformSiparisNo]
      ,s.[SiparisTarihi]      
      ,s.[MusteriIsim]
      ,s.[MusteriEmail]
      ,s.[Toplam]
	  ,s.[OdemeTipi]
      ,s.[TeslimTarihi]
	  ,e.[PlatformDurum]
      ,s.[Durum]
      ,e.[Faturalandi]
      ,e.[FaturaNo]
      ,e.[KargoAdi]
      ,e.[KargoTakipKodu]
      ,e.[KargoTakipLinki]
      ,e.[KargoGonderiKodu]
      ,case when e.[KargoStatus] = 'NOP' then 'Kargo İşlem Görmemiş.'
            when e.[KargoStatus] = 'IND' then 'Kargo Teslimattadır.'
            when e.[KargoStatus] = 'ISR' then 'Kargo işlem görmüş, faturası henüz düzenlenmemiştir.'
            when e.[KargoStatus] = 'CNL' then 'Kargo çıkışı engellendi.'
            when e.[KargoStatus] = 'ISC' then 'Kargo daha önceden iptal edilmiştir.'
            when e.[KargoStatus] = 'DLV' then 'Kargo teslim edilmiştir.'
            when e.[KargoStatus] = 'BI' then 'Fatura şube tarafından iptal edilmiştir.'
        else e.[KargoStatus] end as KargoStatus
      ,e.[Aktarildi]
      ,e.[ErpBelgeNo]
      ,e.[ErpHataMesaj]
      ,e.[CouponCodes]
      ,e.[KargoApiId]
      ,e.[Aciklama]
  FROM [dbo].[ConnectSiparis] s with(nolock)
  INNER JOIN [dbo].[ConnectSiparisEk] e with(nolock) on s.Id = e.SiparisId
  INNER JOIN [dbo].[ConnectApiAyarlari] a with(nolock) on e.PlatformApiId = a.Id
                            WHERE s.[SiparisTarihi] between @StartDate and @EndDate " + statusFilter + ") AS RP1 WHERE 1 = 1 " + filter + @"
                                  order by " + orderBy + @"
                                  OFFSET @Skip ROWS
                                  FETCH NEXT @Take ROWS ONLY; ";

                DataTable dt = await db.GetDataTable(query, parameters);

                // Id is read through long.Parse on its string form. TeslimTarihi and KargoApiId
                // become null when their text is empty, which covers DBNull because
                // Convert.ToString turns it into an empty string. Non-nullable fields such as
                // Durum or Faturalandi throw on DBNull.
                List<SiparisModel> stoks = dt.AsEnumerable().Select(d => new SiparisModel
                {
                    Id = long.Parse(Convert.ToString(d["Id"])),
                    Magaza = Convert.ToString(d["Magaza"]),
                    SiparisNo = Convert.ToString(d["SiparisNo"]),
                    PlatformSiparisNo = Convert.ToString(d["PlatformSiparisNo"]),
                    SiparisTarihi = Convert.ToDateTime(d["SiparisTarihi"]),
                    MusteriIsim = Convert.ToString(d["MusteriIsim"]),
                    MusteriEmail = Convert.ToString(d["MusteriEmail"]),
                    Tutar = Convert.ToDecimal(d["Toplam"]),
                    OdemeTipi = Convert.ToString(d["OdemeTipi"]),
                    TeslimTarihi = string.IsNullOrEmpty(Convert.ToString(d["TeslimTarihi"])) ? default(DateTime?) : Convert.ToDateTime(d["TeslimTarihi"]),
                    PlatformDurum = Convert.ToString(d["PlatformDurum"]),
                    Durum = Convert.ToInt32(d["Durum"]),
                    Faturalandi = Convert.ToBoolean(d["Faturalandi"]),
                    FaturaNo = Convert.ToString(d["FaturaNo"]),
                    KargoAdi = Convert.ToString(d["KargoAdi"]),
                    KargoStatus = Convert.ToString(d["KargoStatus"]),
                    KargoTakipKodu = Convert.ToString(d["KargoTakipKodu"]),
                    KargoTakipLinki = Convert.ToString(d["KargoTakipLinki"]),
                    Aktarildi = Convert.ToBoolean(d["Aktarildi"]),
                    ErpBelgeNo = Convert.ToString(d["ErpBelgeNo"]),
                    ErpHataMesaj = Convert.ToString(d["ErpHataMesaj"]),
                    CouponCodes = Convert.ToString(d["CouponCodes"]),
                    KargoApiId = string.IsNullOrEmpty(Convert.ToString(d["KargoApiId"])) ? default(int?) : Convert.ToInt32(d["KargoApiId"]),
                    KargoGonderiKodu = Convert.ToString(d["KargoGonderiKodu"]),
                    Aciklama = Convert.ToString(d["Aciklama"]),
                }).ToList();

                // Same paging arithmetic as the product list: 30 orders at PageSize 20 give 2
                // pages.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                PageInfoDto pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = stoks.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<SiparisModel>>(stoks, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<SiparisModel>>(ex);
            }
        }

        [HttpGet]
        [Route("api/b2c/{token}/siparis/detay")]
        [ResponseType(typeof(SiparisDetay))]
        public async Task<IDataResult<SiparisDetay>> SiparisDetayi(string token, long orderId)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<SiparisDetay>(true, error);
                }

                if (security.Admin == false)
                {
                    // Gated by the Stok Kart read permission, like the order list.
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok Kart");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<SiparisDetay>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGoruntulemeYetkisiYok);
                        }
                    }
                }

                // SELECT * over the join puts order and extension columns in one row. That lets
                // one row fill both SiparisDetay and its SiparisEk.
                string queryOrder = @"SELECT * FROM [dbo].[ConnectSiparis] s with(nolock) INNER JOIN [dbo].[ConnectSiparisEk] e with(nolock) on s.Id = e.SiparisId where s.Id = @SiparisId";
                string queryOrderLines = @"SELECT * FROM [dbo].[ConnectSiparisKalemleri] with(nolock) where SiparisId = @SiparisId";
                string queryShipment = @"SELECT * FROM [dbo].[ConnectSiparisTeslimatAdres] with(nolock) where SiparisId = @SiparisId";
                string queryInvoice = @"SELECT * FROM [dbo].[ConnectSiparisFaturaAdres] with(nolock) where SiparisId = @SiparisId";

                Hashtable parameters = new Hashtable();
                parameters["@SiparisId"] = orderId;

                MsSQLDatabase db = new MsSQLDatabase();
                DataTable dtOrder = await db.GetDataTable(queryOrder, parameters);
                DataTable dtLine = await db.GetDataTable(queryOrderLines, parameters);
                DataTable dtShipment = await db.GetDataTable(queryShipment, parameters);
                DataTable dtInvoice = await db.GetDataTable(queryInvoice, parameters);

                // FirstOrDefault keeps at most one order even if the join returns several rows.
                // Date fields and KargoApiId use the empty-string test that also catches DBNull.
                // Every other column must hold a value of the right kind or the conversion throws.
                var siparisDetay = (from d in dtOrder.AsEnumerable()
                                    select new SiparisDetay
                                    {
                                        // FaturaAdresi and TeslimatAdresi below take the first row
                                        // of their own tables, or null when the order has none.
                                        // SiparisKalems maps every line row.
                                        Id = long.Parse(Convert.ToString(d["Id"])),
                                        SiparisTarihi = Convert.ToDateTime(d["SiparisTarihi"]),
                                        SiparisNo = Convert.ToString(d["SiparisNo"]),
                                        MusteriIsim = Convert.ToString(d["MusteriIsim"]),
                                        MusteriEmail = Convert.ToString(d["MusteriEmail"]),
                                        VergiNumarasi = Convert.ToString(d["VergiNumarasi"]),
                                        TcKimlikNo = Convert.ToString(d["TcKimlikNo"]),
                                        ToplamIskonto = Convert.ToDecimal(d["ToplamIskonto"]),
                                        Toplam = Convert.ToDecimal(d["Toplam"]),
                                        ParaBirimi = Convert.ToString(d["ParaBirimi"]),
                                        TeslimTarihi = string.IsNullOrEmpty(Convert.ToString(d["TeslimTarihi"])) ? default(DateTime?) : Convert.ToDateTime(d["TeslimTarihi"]),
                                        TicariFatura = Convert.ToBoolean(d["TicariFatura"]),
                                        Durum = Convert.ToInt32(d["Durum"]),
                                        OdemeTipi = Convert.ToString(d["OdemeTipi"]),
                                        SiparisEk = new SiparisEkDto
                                        {
                                            Platform = Convert.ToInt32(d["Platform"]),
                                            PlatformApiId = Convert.ToInt32(d["PlatformApiId"]),
                                            PlatformSiparisNo = Convert.ToString(d["PlatformSiparisNo"]),
                                            PlatformDurum = Convert.ToString(d["PlatformDurum"]),
                                            KargoAdi = Convert.ToString(d["KargoAdi"]),
                                            Aciklama = Convert.ToString(d["Aciklama"]),
                                            FaturaLinki = Convert.ToString(d["FaturaLinki"]),
                                            Hediye = Convert.ToBoolean(d["Hediye"]),
                                            KargoGonderiKodu = Convert.ToString(d["KargoGonderiKodu"]),
                                            KargoTakipKodu = Convert.ToString(d["KargoTakipKodu"]),
                                            KargoTakipLinki = Convert.ToString(d["KargoTakipLinki"]),
                                            SiparisId = long.Parse(Convert.ToString(d["SiparisId"])),
                                            KargoApiId = string.IsNullOrEmpty(Convert.ToString(d["KargoApiId"])) ? default(int?) : Convert.ToInt32(d["KargoApiId"]),
                                            KargoStatus = Convert.ToString(d["KargoStatus"]),
                                            Faturalandi = Convert.ToBoolean(d["Faturalandi"]),
                                            FaturaNo = Convert.ToString(d["FaturaNo"]),
                                            FaturaAciklama = Convert.ToString(d["FaturaAciklama"]),
                                            KargoUcreti = Convert.ToDecimal(d["KargoUcreti"]),
                                            Aktarildi = Convert.ToBoolean(d["Aktarildi"]),
                                            ErpBelgeNo = Convert.ToString(d["ErpBelgeNo"]),
                                            ErpHataMesaj = Convert.ToString(d["ErpHataMesaj"]),
                                            PaymentInfo = Convert.ToString(d["PaymentInfo"]),
                                            CouponCodes = Convert.ToString(d["CouponCodes"]),
                                            CariKodu = Convert.ToString(d["CariKodu"]),
                                            KargoOdemeTipi = Convert.ToString(d["KargoOdemeTipi"]),
                                            Komisyon = Convert.ToDecimal(d["Komisyon"]),
                                            KargoUcretiAliciIndirim = Convert.ToDecimal(d["KargoUcretiAliciIndirim"]),
                                            KargoUcretiSatici = Convert.ToDecimal(d["KargoUcretiSatici"]),
                                            KargoUcretiSaticiIndirim = Convert.ToDecimal(d["KargoUcretiSaticiIndirim"]),
                                            OdemeTarihi = string.IsNullOrEmpty(Convert.ToString(d["OdemeTarihi"])) ? default(DateTime?) : Convert.ToDateTime(d["OdemeTarihi"]),
                                        },
                                        FaturaAdresi = FaturaAdresiOku(dtInvoice),
                                        TeslimatAdresi = TeslimatAdresiOku(dtShipment),
                                        SiparisKalems = (from l in dtLine.AsEnumerable()
                                                         select new SiparisKalemleriDto
                                                         {
                                                             // Lines keep the order of dtLine. IptalTarihi is the
                                                             // only nullable line field and becomes null when its
                                                             // text is empty.
                                                             Id = long.Parse(Convert.ToString(l["Id"])),
                                                             SiparisId = long.Parse(Convert.ToString(l["SiparisId"])),
                                                             Barkod = Convert.ToString(l["Barkod"]),
                                                             Durum = Convert.ToInt32(l["Durum"]),
                                                             Fiyat = Convert.ToDecimal(l["Fiyat"]),
                                                             IptalEden = Convert.ToString(l["IptalEden"]),
                                                             IptalMiktar = Convert.ToInt32(l["IptalMiktar"]),
                                                             IptalSebebi = Convert.ToString(l["IptalSebebi"]),
                                                             IptalTarihi = string.IsNullOrEmpty(Convert.ToString(l["IptalTarihi"])) ? default(DateTime?) : Convert.ToDateTime(l["IptalTarihi"]),
                                                             Iskonto = Convert.ToDecimal(l["Iskonto"]),
                                                             Kdv = Convert.ToDecimal(l["Kdv"]),
                                                             Miktar = Convert.ToInt32(l["Miktar"]),
                                                             ParaBirimi = Convert.ToString(l["ParaBirimi"]),
                                                             PlatformSatirId = Convert.ToString(l["PlatformSatirId"]),
                                                             PlatformStatus = Convert.ToString(l["PlatformStatus"]),
                                                             ResimLink = Convert.ToString(l["ResimLink"]),
                                                             StokKodu = Convert.ToString(l["StokKodu"]),
                                                             Tutar = Convert.ToDecimal(l["Tutar"]),
                                                             UrunAdi = Convert.ToString(l["UrunAdi"]),
                                                             UrunKodu = Convert.ToString(l["UrunKodu"]),
                                                             PaketNo = Convert.ToString(l["PaketNo"]),
                                                             IlanLinki = Convert.ToString(l["IlanLinki"]),
                                                             Komisyon = Convert.ToDecimal(l["Komisyon"]),
                                                             KuponIndirimi = Convert.ToDecimal(l["KuponIndirimi"]),
                                                         }).ToList()
                                    }).FirstOrDefault();

                // No order row makes FirstOrDefault return null, which is reported with the
                // StokKoduBulunamadi resource message.
                if (siparisDetay == null)
                {
                    return new ErrorDataResult<SiparisDetay>(Resources.Resource.StokKoduBulunamadi);
                }

                return new SuccessDataResult<SiparisDetay>(siparisDetay);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<SiparisDetay>(ex);
            }
        }

        /// <summary>
        /// An order's first billing address row, as the order detail gives it.
        /// </summary>
        private static SiparisFaturaAdresDto FaturaAdresiOku(DataTable dtInvoice)
        {
            // Maps every row and returns the first. An empty table gives null. Id and SiparisId go
            // through long.Parse, so a DBNull there parses an empty string and throws.
            return (from i in dtInvoice.AsEnumerable()
                    select new SiparisFaturaAdresDto
                    {
                        Id = long.Parse(Convert.ToString(i["Id"])),
                        Adi = Convert.ToString(i["Adi"]),
                        AdiSoyadi = Convert.ToString(i["AdiSoyadi"]),
                        Adres1 = Convert.ToString(i["Adres1"]),
                        Adres2 = Convert.ToString(i["Adres2"]),
                        Firma = Convert.ToString(i["Firma"]),
                        Ilce = Convert.ToString(i["Ilce"]),
                        Mahalle = Convert.ToString(i["Mahalle"]),
                        PostaKodu = Convert.ToString(i["PostaKodu"]),
                        Sehir = Convert.ToString(i["Sehir"]),
                        SiparisId = long.Parse(Convert.ToString(i["SiparisId"])),
                        Soyadi = Convert.ToString(i["Soyadi"]),
                        TamAdres = Convert.ToString(i["TamAdres"]),
                        Telefon = Convert.ToString(i["Telefon"]),
                        UlkeKodu = Convert.ToString(i["UlkeKodu"]),
                        VergiDairesi = Convert.ToString(i["VergiDairesi"]),
                        VergiNumarasi = Convert.ToString(i["VergiNumarasi"]),
                    }).FirstOrDefault();
        }

        /// <summary>
        /// An order's first delivery address row, as the order detail gives it.
        /// </summary>
        private static SiparisTeslimatAdresDto TeslimatAdresiOku(DataTable dtShipment)
        {
            // Same shape as the billing reader without the tax office and tax number fields.
            // Returns null when the order has no delivery address row.
            return (from s in dtShipment.AsEnumerable()
                    select new SiparisTeslimatAdresDto
                    {
                        Id = long.Parse(Convert.ToString(s["Id"])),
                        Adi = Convert.ToString(s["Adi"]),
                        AdiSoyadi = Convert.ToString(s["AdiSoyadi"]),
                        Adres1 = Convert.ToString(s["Adres1"]),
                        Adres2 = Convert.ToString(s["Adres2"]),
                        Firma = Convert.ToString(s["Firma"]),
                        Ilce = Convert.ToString(s["Ilce"]),
                        Mahalle = Convert.ToString(s["Mahalle"]),
                        PostaKodu = Convert.ToString(s["PostaKodu"]),
                        Sehir = Convert.ToString(s["Sehir"]),
                        SiparisId = long.Parse(Convert.ToString(s["SiparisId"])),
                        Soyadi = Convert.ToString(s["Soyadi"]),
                        TamAdres = Convert.ToString(s["TamAdres"]),
                        Telefon = Convert.ToString(s["Telefon"]),
                        UlkeKodu = Convert.ToString(s["UlkeKodu"]),
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Saves a batch of orders sent by the client, matching each to stored data by Platform and
        /// PlatformSiparisNo. A stored order gets its status, commission, payment date, non-empty
        /// cargo fields, line status and customer name refreshed. A new order is inserted with its
        /// extension, both addresses and its lines. Writing needs the Toplama Listesi insert
        /// permission.
        /// </summary>
        [HttpPost]
        [Route("api/b2c/{token}/siparis/kaydet")]
        [ResponseType(typeof(IResult))]
        public async Task<IResult> SiparisKaydet(string token, [FromBody] List<SiparisDetay> orders)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (security.Admin == false)
                {
                    // Unlike the read actions, this checks InsertIslem on Toplama Listesi. With no
                    // permission record the user still passes.
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if (yetki.InsertIslem == false)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem);
                        }
                    }
                }

                List<long> urunIds = new List<long>();
                List<long> siparisIds = new List<long>();
                int sonuc = 0;
                bool kaydedilmeyenVar = false;
                // Each order is written in its own transaction. sonuc keeps the result of the last
                // order and kaydedilmeyenVar records any earlier one that was not saved, so the
                // success message needs every order saved. An empty list returns the failure message.
                foreach (SiparisDetay order in orders)
                {
                    // A missing payment type is stored as "Diğer". The order object from the
                    // request is changed in place.
                    if (string.IsNullOrEmpty(order.OdemeTipi))
                    {
                        order.OdemeTipi = "Diğer";
                    }

                    // A new MsSQLDatabase and parameter table per order. Each order's writes are
                    // submitted on their own, so a failure in a later order leaves earlier orders
                    // written.
                    MsSQLDatabase db = new MsSQLDatabase();
                    Hashtable parameters = new Hashtable();
                    parameters["@Platform"] = order.SiparisEk.Platform;
                    parameters["@PlatformSiparisNo"] = order.SiparisEk.PlatformSiparisNo;

                    // An order counts as already stored when any extension row has the same
                    // Platform and PlatformSiparisNo. Only the first match is used.
                    string query = @"select * from [dbo].[ConnectSiparisEk] with(nolock) where Platform = @Platform and PlatformSiparisNo = @PlatformSiparisNo";
                    DataTable dt = await db.GetDataTable(query, parameters);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        long siparisId = long.Parse(Convert.ToString(row["SiparisId"]));
                        siparisIds.Add(siparisId);

                        // Update path. Each UpdateList names a table, the columns to set (Data)
                        // and the key columns (Param). All of them go to one UpdateTransaction
                        // call.
                        var updateLists = new List<UpdateList>();
                        parameters = new Hashtable();
                        parameters["@SiparisId"] = siparisId;
                        Hashtable data = new Hashtable();
                        data["@PlatformDurum"] = order.SiparisEk.PlatformDurum;
                        data["@Komisyon"] = order.SiparisEk.Komisyon;
                        data["@OdemeTarihi"] = order.SiparisEk.OdemeTarihi;
                        // Cargo codes and the tracking link are set only when the incoming value
                        // is non-empty. An update that lacks them keeps what is stored.
                        if (!string.IsNullOrEmpty(order.SiparisEk.KargoGonderiKodu))
                            data["@KargoGonderiKodu"] = order.SiparisEk.KargoGonderiKodu;
                        if (!string.IsNullOrEmpty(order.SiparisEk.KargoTakipKodu))
                            data["@KargoTakipKodu"] = order.SiparisEk.KargoTakipKodu;
                        if (!string.IsNullOrEmpty(order.SiparisEk.KargoTakipLinki))
                            data["@KargoTakipLinki"] = order.SiparisEk.KargoTakipLinki;
                        updateLists.Add(new UpdateList { TableName = "ConnectSiparisEk", Data = data, Param = parameters });

                        // Each incoming line updates the stored line with the same SiparisId and
                        // PlatformSatirId. New lines are not inserted on this path.
                        foreach (SiparisKalemleriDto line in order.SiparisKalems)
                        {
                            parameters = new Hashtable();
                            parameters["@SiparisId"] = siparisId;
                            parameters["@PlatformSatirId"] = line.PlatformSatirId;
                            data = new Hashtable();
                            data["@PlatformStatus"] = line.PlatformStatus;
                            data["@PaketNo"] = line.PaketNo;
                            data["@Komisyon"] = line.Komisyon;
                            updateLists.Add(new UpdateList { TableName = "ConnectSiparisKalemleri", Data = data, Param = parameters });
                        }

                        // The header row is keyed by Id, not SiparisId. Only the customer name is
                        // refreshed there.
                        parameters = new Hashtable();
                        parameters["@Id"] = siparisId;
                        data = new Hashtable();
                        data["@MusteriIsim"] = order.MusteriIsim;
                        updateLists.Add(new UpdateList { TableName = "ConnectSiparis", Data = data, Param = parameters });

                        // Updates for the extension row, every line and the header go in one call,
                        // and sonuc holds its result.
                        sonuc = await db.UpdateTransaction(updateLists);
                    }
                    else
                    {
                        // Insert path. The ConnectSiparis header is queued first. Every later
                        // entry leaves @SiparisId null, names ConnectSiparis as LastRowTable and
                        // shares the one lastRowData table. This ties the child rows to the new
                        // header through InsertTransaction rather than through a known id.
                        var insertLists = new List<InsertList>();
                        Hashtable lastRowData = new Hashtable();
                        lastRowData["@SiparisId"] = null;
                        Hashtable data = new Hashtable();
                        data["@SiparisTarihi"] = order.SiparisTarihi;
                        data["@SiparisNo"] = order.SiparisNo;
                        data["@MusteriIsim"] = order.MusteriIsim;
                        data["@MusteriEmail"] = order.MusteriEmail;
                        data["@VergiNumarasi"] = order.VergiNumarasi;
                        // When neither a tax number nor a TcKimlikNo is given, a fixed
                        // eleven-digit value is stored in TcKimlikNo. When only the tax number is
                        // given, TcKimlikNo stays as sent, even if empty.
                        data["@TcKimlikNo"] = string.IsNullOrEmpty(order.VergiNumarasi) && string.IsNullOrEmpty(order.TcKimlikNo) ? "11111111111" : order.TcKimlikNo;
                        data["@ToplamIskonto"] = order.ToplamIskonto;
                        data["@Toplam"] = order.Toplam;
                        data["@ParaBirimi"] = order.ParaBirimi;
                        data["@TeslimTarihi"] = order.TeslimTarihi;
                        data["@TicariFatura"] = order.TicariFatura;
                        data["@OdemeTipi"] = order.OdemeTipi;
                        // KayitYapan, SirketKodu and SubeKodu come from the token's security
                        // model, not from the request body.
                        data["@KayitTarihi"] = DateTime.Now;
                        data["@KayitYapan"] = security.KullaniciAdi;
                        data["@SirketKodu"] = security.SirketKodu;
                        data["@SubeKodu"] = security.SubeKodu;
                        // New orders always start in status SiparisAlindi, whatever Durum the
                        // client sent.
                        data["@Durum"] = (int)ConnectIslemler.StatusEnum.SiparisAlindi;
                        insertLists.Add(new InsertList { TableName = "ConnectSiparis", Data = data });

                        data = new Hashtable();
                        data["@SiparisId"] = null;
                        data["@Platform"] = order.SiparisEk.Platform;
                        data["@PlatformApiId"] = order.SiparisEk.PlatformApiId;
                        data["@PlatformSiparisNo"] = order.SiparisEk.PlatformSiparisNo;
                        data["@PlatformDurum"] = order.SiparisEk.PlatformDurum;
                        data["@Aciklama"] = order.SiparisEk.Aciklama;
                        if (!string.IsNullOrEmpty(order.SiparisEk.KargoTakipKodu))
                            data["@KargoTakipKodu"] = order.SiparisEk.KargoTakipKodu;
                        if (!string.IsNullOrEmpty(order.SiparisEk.KargoTakipLinki))
                            data["@KargoTakipLinki"] = order.SiparisEk.KargoTakipLinki;
                        if (!string.IsNullOrEmpty(order.SiparisEk.KargoGonderiKodu))
                            data["@KargoGonderiKodu"] = order.SiparisEk.KargoGonderiKodu;
                        if (!string.IsNullOrEmpty(order.SiparisEk.KargoAdi))
                            data["@KargoAdi"] = order.SiparisEk.KargoAdi;
                        if (!string.IsNullOrEmpty(order.SiparisEk.FaturaLinki))
                            data["@FaturaLinki"] = order.SiparisEk.FaturaLinki;
                        // ErpBelgeNo and Aktarildi are written together, and only when an ERP
                        // document number is present. Otherwise both are left to the table's own
                        // values.
                        if (!string.IsNullOrEmpty(order.SiparisEk.ErpBelgeNo))
                        {
                            data["@ErpBelgeNo"] = order.SiparisEk.ErpBelgeNo;
                            data["@Aktarildi"] = order.SiparisEk.Aktarildi;
                        }
                        data["@KargoUcreti"] = order.SiparisEk.KargoUcreti;
                        data["@PaymentInfo"] = order.SiparisEk.PaymentInfo;
                        data["@CouponCodes"] = order.SiparisEk.CouponCodes;
                        data["@Komisyon"] = order.SiparisEk.Komisyon;
                        data["@CariKodu"] = order.SiparisEk.CariKodu;
                        data["@KargoOdemeTipi"] = order.SiparisEk.KargoOdemeTipi;
                        data["@KargoUcretiSatici"] = order.SiparisEk.KargoUcretiSatici;
                        data["@KargoUcretiSaticiIndirim"] = order.SiparisEk.KargoUcretiSaticiIndirim;
                        data["@KargoUcretiAliciIndirim"] = order.SiparisEk.KargoUcretiAliciIndirim;
                        data["@OdemeTarihi"] = order.SiparisEk.OdemeTarihi;
                        insertLists.Add(new InsertList { TableName = "ConnectSiparisEk", Data = data, LastRowTable = "ConnectSiparis", LastRows = lastRowData });

                        data = new Hashtable();
                        data["@SiparisId"] = null;
                        // A null TeslimatAdresi, or a null FaturaAdresi below, throws here. That
                        // ends the whole request in the catch, after earlier orders were already
                        // written.
                        data["@Adi"] = order.TeslimatAdresi.Adi;
                        data["@Soyadi"] = order.TeslimatAdresi.Soyadi;
                        data["@Firma"] = order.TeslimatAdresi.Firma;
                        data["@Adres1"] = order.TeslimatAdresi.Adres1;
                        data["@Adres2"] = order.TeslimatAdresi.Adres2;
                        data["@Sehir"] = order.TeslimatAdresi.Sehir;
                        data["@Ilce"] = order.TeslimatAdresi.Ilce;
                        data["@PostaKodu"] = order.TeslimatAdresi.PostaKodu;
                        data["@UlkeKodu"] = order.TeslimatAdresi.UlkeKodu;
                        data["@Mahalle"] = order.TeslimatAdresi.Mahalle;
                        data["@Telefon"] = order.TeslimatAdresi.Telefon;
                        data["@AdiSoyadi"] = order.TeslimatAdresi.AdiSoyadi;
                        data["@TamAdres"] = order.TeslimatAdresi.TamAdres;
                        insertLists.Add(new InsertList { TableName = "ConnectSiparisTeslimatAdres", Data = data, LastRowTable = "ConnectSiparis", LastRows = lastRowData });

                        data = new Hashtable();
                        data["@SiparisId"] = null;
                        data["@Adi"] = order.FaturaAdresi.Adi;
                        data["@Soyadi"] = order.FaturaAdresi.Soyadi;
                        data["@Firma"] = order.FaturaAdresi.Firma;
                        data["@Adres1"] = order.FaturaAdresi.Adres1;
                        data["@Adres2"] = order.FaturaAdresi.Adres2;
                        data["@Sehir"] = order.FaturaAdresi.Sehir;
                        data["@Ilce"] = order.FaturaAdresi.Ilce;
                        data["@PostaKodu"] = order.FaturaAdresi.PostaKodu;
                        data["@UlkeKodu"] = order.FaturaAdresi.UlkeKodu;
                        data["@Mahalle"] = order.FaturaAdresi.Mahalle;
                        data["@Telefon"] = order.FaturaAdresi.Telefon;
                        data["@AdiSoyadi"] = order.FaturaAdresi.AdiSoyadi;
                        data["@TamAdres"] = order.FaturaAdresi.TamAdres;
                        data["@VergiDairesi"] = order.FaturaAdresi.VergiDairesi;
                        data["@VergiNumarasi"] = order.FaturaAdresi.VergiNumarasi;
                        insertLists.Add(new InsertList { TableName = "ConnectSiparisFaturaAdres", Data = data, LastRowTable = "ConnectSiparis", LastRows = lastRowData });

                        // The lookup key is StokKodu, or UrunKodu when StokKodu is empty. When
                        // GetSiparisKalemKodEslestir returns a code for that key, it replaces both
                        // UrunKodu and StokKodu on the line. Otherwise each keeps the value sent.
                        foreach (SiparisKalemleriDto line in order.SiparisKalems)
                        {
                            string urunKod = !string.IsNullOrEmpty(line.StokKodu) ? line.StokKodu : line.UrunKodu;
                            long urunId = await ConnectIslemler.GetUrunId(urunKod);
                            if (!urunIds.Contains(urunId))
                                urunIds.Add(urunId);

                            string pridetecStokKod = await ConnectIslemler.GetSiparisKalemKodEslestir(urunKod);

                            data = new Hashtable();
                            data["@SiparisId"] = null;
                            data["@UrunKodu"] = !string.IsNullOrEmpty(pridetecStokKod) ? pridetecStokKod : line.UrunKodu;
                            data["@StokKodu"] = !string.IsNullOrEmpty(pridetecStokKod) ? pridetecStokKod : line.StokKodu;
                            data["@Barkod"] = line.Barkod;
                            data["@UrunAdi"] = line.UrunAdi;
                            data["@Miktar"] = line.Miktar;
                            data["@Fiyat"] = line.Fiyat;
                            data["@Tutar"] = line.Tutar;
                            data["@Iskonto"] = line.Iskonto;
                            data["@ParaBirimi"] = line.ParaBirimi;
                            data["@Kdv"] = line.Kdv;
                            data["@Durum"] = line.Durum;
                            data["@PlatformSatirId"] = line.PlatformSatirId;
                            data["@ResimLink"] = line.ResimLink;
                            data["@PlatformStatus"] = line.PlatformStatus;
                            data["@PaketNo"] = line.PaketNo;
                            // Each line takes its own DateTime.Now, so line stamps may differ
                            // slightly from the header's KayitTarihi.
                            data["@KayitTarihi"] = DateTime.Now;
                            data["@KayitYapan"] = security.KullaniciAdi;
                            data["@SirketKodu"] = security.SirketKodu;
                            data["@SubeKodu"] = security.SubeKodu;
                            data["@Komisyon"] = line.Komisyon;
                            data["@IlanLinki"] = line.IlanLinki;
                            data["@KuponIndirimi"] = line.KuponIndirimi;
                            insertLists.Add(new InsertList { TableName = "ConnectSiparisKalemleri", Data = data, LastRowTable = "ConnectSiparis", LastRows = lastRowData });

                        }

                        // All inserts for this order go in one InsertTransaction call. A result of
                        // zero or less counts as not saved.
                        sonuc = await db.InsertTransaction(security, insertLists);
                    }
                    // Flags the batch as failed if this order did not save. A later success cannot
                    // clear the flag.
                    if (sonuc <= 0)
                        kaydedilmeyenVar = true;
                }

                // With orders A and B, A failing and B saving still returns the failure message,
                // even though B was written.
                if (sonuc > 0 && !kaydedilmeyenVar)
                {
                    return new SuccessResult(Resources.Resource.SiparisBasariylaKaydedildi);
                }
                else
                {
                    return new ErrorResult(Resources.Resource.SiparisKaydetmeBasarisiz);
                }
            }
            catch (Exception ex)
            {
                // Unlike the list actions, errors here return only the exception message, not an
                // exception-built result.
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Sets one status on a set of order ids in a single UpdateTransaction. Ids with no
        /// ConnectSiparis row are skipped and named in the success message. The result is an error
        /// only when the transaction returns zero or less. Needs the Toplama Listesi update
        /// permission.
        /// </summary>
        [HttpPost]
        [Route("api/b2c/{token}/siparis/durum/degistir")]
        [ResponseType(typeof(IResult))]
        public async Task<IResult> SiparisDurumuGüncelle(string token, ConnectIslemler.StatusEnum status, long[] orderIds)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (security.Admin == false)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if (yetki.UpdateIslem == false)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem);
                        }
                    }
                }

                List<long> guncellenemeyen = new List<long>();
                List<UpdateList> updateLists = new List<UpdateList>();
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                int sonuc = 0;

                // Each id is looked up with its own query before being queued. 50 ids make 50
                // lookups and then one update call.
                foreach (var orderId in orderIds)
                {
                    Hashtable data = new Hashtable();
                    // A fresh parameter table per id is needed because each UpdateList keeps a
                    // reference to it. With one shared table, every queued update would be keyed
                    // on the last id.
                    parameters = new Hashtable();
                    parameters["@Id"] = orderId;
                    string query = @"select Id, Durum from [dbo].[ConnectSiparis] with(nolock) where Id = @Id";
                    DataTable dt = await db.GetDataTable(query, parameters);
                    if (dt.Rows.Count > 0)
                    {
                        // Durum is stored as the enum's integer value.
                        data["@Durum"] = (int)status;
                        updateLists.Add(new UpdateList { TableName = "ConnectSiparis", Data = data, Param = parameters });
                    }
                    else
                    {
                        guncellenemeyen.Add(orderId);
                    }
                }

                // All found orders are updated by this single call after the loop.
                sonuc = await db.UpdateTransaction(updateLists);
                if (sonuc > 0)
                {
                    if (guncellenemeyen.Count == 0)
                    {
                        return new SuccessResult(Resources.Resource.SiparislerinDurumuGüncellemeBasarili);
                    }
                    else
                    {
                        // For ids 5, 9 and 12 with 9 and 12 missing, the message is formatted with
                        // "9, 12".
                        string bulunamayanSiparisler = string.Join(", ", guncellenemeyen);
                        return new SuccessResult(string.Format(Resources.Resource.BaziSiparislerBulunamadi, bulunamayanSiparisler));
                    }
                }
                else
                {
                    return new ErrorResult(Resources.Resource.DurumGüncellerkenHata);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        #endregion siparis


        /// <summary>
        /// Returns the customer name and the first delivery and billing address of the order whose
        /// id arrives as contactId. The route has no token segment, so token binds from the query
        /// string. Checks the Stok Kart read permission, as the product and order reads do.
        /// </summary>
        [HttpGet]
        [Route("firma/{firmaGuid}/musteri-adres/{contactId}")]
        [ResponseType(typeof(B2CAdresResponse))]
        public async Task<IDataResult<B2CAdresResponse>> UrunDetayi(string token, int contactId)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<B2CAdresResponse>(true, error);
                }

                if (security.Admin == false)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok Kart");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<B2CAdresResponse>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGoruntulemeYetkisiYok);
                        }
                    }
                }

                string queryOrder = @"SELECT * FROM [dbo].[ConnectSiparis] s with(nolock) INNER JOIN [dbo].[ConnectSiparisEk] e with(nolock) on s.Id = e.SiparisId where s.Id = @SiparisId";
                string queryOrderLines = @"SELECT * FROM [dbo].[ConnectSiparisKalemleri] with(nolock) where SiparisId = @SiparisId";
                string queryShipment = @"SELECT * FROM [dbo].[ConnectSiparisTeslimatAdres] with(nolock) where SiparisId = @SiparisId";
                string queryInvoice = @"SELECT * FROM [dbo].[ConnectSiparisFaturaAdres] with(nolock) where SiparisId = @SiparisId";

                Hashtable parameters = new Hashtable();
                // contactId serves as the order id in all four queries.
                parameters["@SiparisId"] = contactId;

                MsSQLDatabase db = new MsSQLDatabase();
                DataTable dtOrder = await db.GetDataTable(queryOrder, parameters);
                DataTable dtLine = await db.GetDataTable(queryOrderLines, parameters);
                DataTable dtShipment = await db.GetDataTable(queryShipment, parameters);
                DataTable dtInvoice = await db.GetDataTable(queryInvoice, parameters);

                // The order's customer and its delivery and billing addresses; no order row, no result.
                var result = dtOrder.Rows.Count == 0 ? null : new B2CAdresResponse
                {
                    status = true,
                    description = Convert.ToString(dtOrder.Rows[0]["MusteriIsim"]),
                    data = new { TeslimatAdresi = TeslimatAdresiOku(dtShipment), FaturaAdresi = FaturaAdresiOku(dtInvoice) }
                };

                // With no order row there is no result, and the not-found resource message comes
                // back as an error.
                if (result == null)
                {
                    return new ErrorDataResult<B2CAdresResponse>(Resources.Resource.StokKoduBulunamadi);
                }

                return new SuccessDataResult<B2CAdresResponse>(result);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<B2CAdresResponse>(ex);
            }
        }


        #region sehir ilce semt 

        /// <summary>
        /// Returns a page of cities from the Sehir table with country code, plate number and phone
        /// code. Unlike the product and order lists, ordering goes through SafeOrderColumns, so the
        /// direction is written once after the whole column list.
        /// </summary>
        [HttpPost]
        [Route("api/b2c/{token}/sehir/liste")]
        [ResponseType(typeof(SehirModel))]
        public async Task<IDataResult<List<SehirModel>>> SehirListesi(string token, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<SehirModel>>(true, error);
                }

                if (security.Admin == false)
                {
                    // Location lists are gated by the Stok kodları read permission. A missing
                    // record still allows the request.
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kodları");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<SehirModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduGoruntulemeYetkisiYok);
                        }
                    }
                }
                // With no body, the list shows page 1 of 20 cities ordered by Id.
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
                // Columns "Sehir, PlakaNo" with DESC give "Sehir,PlakaNo DESC". Only the last
                // column takes the direction; earlier ones sort ascending, SQL's default.
                string orderBy = string.Format("{0} {1}", SafeOrderColumns(filters.OrderColumn), filters.Order.ToString());

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;

                // Terms are built exactly as in the product list. They apply to the RP1 columns
                // Id, UlkeKodu, Sehir, PlakaNo and TelefonKodu.
                foreach (var search in filters.Search)
                {
                    search.Column = SafeColumn(search.Column);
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
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "IN", InParameters(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParameters(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        default:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;

                    };
                };

                // COUNT(*) OVER() again puts the filtered total on every row of the page.
                string query = @"select totalCount = COUNT(*) OVER(), * from (
                                SELECT [Id]
                                      ,[UlkeKodu]
                                      ,[Sehir]
                                      ,[PlakaNo]
                                      ,[TelefonKodu]
                                  FROM [dbo].[Sehir] WITH(NOLOCK)
                                  WHERE 1 = 1 ) AS RP1 WHERE 1 = 1 " + filter + @"
                                  order by " + orderBy + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                DataTable dt = await db.GetDataTable(query, parameters);

                // Id must be non-null. Text columns map DBNull to an empty string.
                List<SehirModel> sehirModels = dt.AsEnumerable().Select(s => new SehirModel
                {
                    Sehir = Convert.ToString(s["Sehir"]),
                    PlakaNo = Convert.ToString(s["PlakaNo"]),
                    TelefonKodu = Convert.ToString(s["TelefonKodu"]),
                    Id = Convert.ToInt32(s["Id"]),
                    UlkeKodu = Convert.ToString(s["UlkeKodu"]),
                }).ToList();

                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // 81 cities at 20 per page gives Ceiling(4.05) = 5 pages, the last holding 1 row.
                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                PageInfoDto pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = sehirModels.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<SehirModel>>(sehirModels, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<SehirModel>>(ex);
            }
        }
        /// <summary>
        /// Returns a page of districts. Each carries its city's Id in SehirId, so an Equals term on
        /// SehirId narrows the list to one city.
        /// </summary>
        [HttpPost]
        [Route("api/b2c/{token}/ilce/liste")]
        [ResponseType(typeof(IlceModel))]
        public async Task<IDataResult<List<IlceModel>>> IlceListesi(string token, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<IlceModel>>(true, error);
                }

                if (security.Admin == false)
                {
                    // Same Stok kodları read check as the city list.
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kodları");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<IlceModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduGoruntulemeYetkisiYok);
                        }
                    }
                }
                // With no body, the list shows page 1 of 20 districts ordered by Id.
                if (filters == null)
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "Id",
                        Search = new List<SearchModel>()
                    };

                // Page 2 at PageSize 50 skips the first 50 districts.
                int skip = (filters.Page - 1) * filters.PageSize;
                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "Id";
                }

                string filter = "";
                // Ordered through SafeOrderColumns, so one direction follows the last column.
                string orderBy = string.Format("{0} {1}", SafeOrderColumns(filters.OrderColumn), filters.Order.ToString());

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;

                foreach (var search in filters.Search)
                {
                    // The cleaned name is both the condition's column and its parameter name, so
                    // it may only use letters, digits and underscores.
                    search.Column = SafeColumn(search.Column);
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
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "IN", InParameters(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParameters(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        default:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;

                    };
                };

                // The derived table exposes only Id, SehirId and Ilce, so terms must name one of
                // these.
                string query = @"select totalCount = COUNT(*) OVER(), * from (
                                SELECT  [Id]
                                       ,[SehirId]
                                       ,[Ilce]
                                  FROM [dbo].[Ilce] WITH(NOLOCK)
                                  WHERE 1 = 1 ) AS RP1 WHERE 1 = 1 " + filter + @"
                                  order by " + orderBy + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                DataTable dt = await db.GetDataTable(query, parameters);

                // SehirId goes through Convert.ToInt32, so a null SehirId throws and the whole
                // page fails in the catch.
                List<IlceModel> ilceModels = dt.AsEnumerable().Select(s => new IlceModel
                {
                    Ilce = Convert.ToString(s["Ilce"]),
                    Id = Convert.ToInt32(s["Id"]),
                    SehirId = Convert.ToInt32(s["SehirId"]),
                }).ToList();

                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                PageInfoDto pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = ilceModels.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<IlceModel>>(ilceModels, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<IlceModel>>(ex);
            }
        }

        /// <summary>
        /// Returns a page of areas from the Semt table, each tied to a district by IlceId. An
        /// Equals term on IlceId lists one district's areas.
        /// </summary>
        [HttpPost]
        [Route("api/b2c/{token}/semt/liste")]
        [ResponseType(typeof(SemtModel))]
        public async Task<IDataResult<List<SemtModel>>> SemtListesi(string token, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<SemtModel>>(true, error);
                }

                if (security.Admin == false)
                {
                    // Same Stok kodları read check as the other location lists.
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kodları");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<SemtModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduGoruntulemeYetkisiYok);
                        }
                    }
                }
                // With no body, the list shows page 1 of 20 areas ordered by Id.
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
                // One direction after the cleaned column list, as in the other location lists.
                string orderBy = string.Format("{0} {1}", SafeOrderColumns(filters.OrderColumn), filters.Order.ToString());

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;

                foreach (var search in filters.Search)
                {
                    search.Column = SafeColumn(search.Column);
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
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "IN", InParameters(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParameters(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        default:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;

                    };
                };

                // Terms can name Id, IlceId or Semt, the only columns of RP1.
                string query = @"select totalCount = COUNT(*) OVER(), * from (
                                SELECT  [Id]
                                       ,[IlceId]
                                       ,[Semt]
                                  FROM [dbo].[Semt] WITH(NOLOCK)
                                  WHERE 1 = 1 ) AS RP1 WHERE 1 = 1 " + filter + @"
                                  order by " + orderBy + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                DataTable dt = await db.GetDataTable(query, parameters);

                // IlceId and Id must be non-null, or the conversion throws.
                List<SemtModel> semtModels = dt.AsEnumerable().Select(s => new SemtModel
                {
                    Semt = Convert.ToString(s["Semt"]),
                    Id = Convert.ToInt32(s["Id"]),
                    IlceId = Convert.ToInt32(s["IlceId"]),
                }).ToList();

                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                PageInfoDto pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = semtModels.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<SemtModel>>(semtModels, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<SemtModel>>(ex);
            }
        }

        /// <summary>
        /// Returns a page of neighbourhoods and villages with postcode, each tied to an area by
        /// SemtId. The model's Mahalle property is filled from the MahalleKoy column.
        /// </summary>
        [HttpPost]
        [Route("api/b2c/{token}/mahalle-koy/liste")]
        [ResponseType(typeof(MahalleKoy))]
        public async Task<IDataResult<List<MahalleKoy>>> MahalleKoyListesi(string token, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<MahalleKoy>>(true, error);
                }

                if (security.Admin == false)
                {
                    // Same Stok kodları read check as the other location lists.
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Stok kodları");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<MahalleKoy>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGrupKoduGoruntulemeYetkisiYok);
                        }
                    }
                }
                // With no body, the list shows page 1 of 20 rows ordered by Id.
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
                // A single direction follows the cleaned column list. "SemtId, MahalleKoy" with
                // DESC sorts SemtId ascending and MahalleKoy descending.
                string orderBy = string.Format("{0} {1}", SafeOrderColumns(filters.OrderColumn), filters.Order.ToString());

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;

                foreach (var search in filters.Search)
                {
                    search.Column = SafeColumn(search.Column);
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
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "IN", InParameters(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += String.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParameters(parameters, search.Column, search.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        default:
                            filter += String.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;

                    };
                };

                // Terms can name Id, SemtId, MahalleKoy or PostaKodu.
                string query = @"select totalCount = COUNT(*) OVER(), * from (
                                SELECT  [Id]
                                      ,[SemtId]
                                      ,[MahalleKoy]
                                      ,[PostaKodu]
                                  FROM [dbo].[MahalleKoy] WITH(NOLOCK)
                                  WHERE 1 = 1 ) AS RP1 WHERE 1 = 1 " + filter + @"
                                  order by " + orderBy + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                DataTable dt = await db.GetDataTable(query, parameters);

                // PostaKodu is read with Convert.ToInt32. A null or non-numeric postcode throws
                // and the whole page fails.
                List<MahalleKoy> mahalleKoys = dt.AsEnumerable().Select(s => new MahalleKoy
                {
                    Mahalle = Convert.ToString(s["MahalleKoy"]),
                    Id = Convert.ToInt32(s["Id"]),
                    SemtId = Convert.ToInt32(s["SemtId"]),
                    PostaKodu = Convert.ToInt32(s["PostaKodu"]),
                }).ToList();

                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
                PageInfoDto pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = mahalleKoys.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<MahalleKoy>>(mahalleKoys, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<MahalleKoy>>(ex);
            }
        }

        #endregion sehir ilce semt 

        /// <summary>
        /// Removes every character that is not a letter, digit or underscore. "Urun Adi;" becomes
        /// "UrunAdi" and "[Sehir]" becomes "Sehir". The .NET \w class includes Unicode letters, so
        /// Turkish letters such as ı are kept. Null stays null, and a name made only of other
        /// characters becomes empty.
        /// </summary>
        private static string SafeColumn(string column)
        {
            return column == null ? null : Regex.Replace(column, @"[^\w]", "");
        }

        /// <summary>
        /// Cleans each comma-separated name and rejoins them with commas, without adding a
        /// direction: " Sehir , Id" becomes "Sehir,Id". A null argument would throw on Split. The
        /// callers first replace an empty OrderColumn with Id.
        /// </summary>
        private static string SafeOrderColumns(string orderColumns)
        {
            return string.Join(",", orderColumns.Split(',').Select(SafeColumn));
        }

        private static string InParameters(Hashtable parameters, string column, string value)
        {
            string[] values = value.Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                parameters["@" + column + "_" + i] = values[i];
            }
            // The placeholder index matches the index used when binding, so each placeholder
            // refers to exactly one stored piece.
            return String.Join(",", values.Select((s, i) => "@" + column + "_" + i));
        }
    }
}
