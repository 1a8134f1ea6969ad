/*
 * Serves stock endpoints: checking serial codes against stored serial records, saving and updating
 * stock-to-account pairings, and listing a stock's pairings with paging, filtering and ordering.
 * Every endpoint resolves the caller through Helper.TokenKontrol. For non-admin users it then
 * looks up a named permission record; only a record that exists and lacks the needed flag blocks
 * the call. The listing builds its WHERE and ORDER BY text from client filters, checking column
 * names with GecerliKolonAdi and passing values as Hashtable parameters, with In lists expanded by
 * InParametreleri. Exceptions are caught and returned as error results.
 */
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
  public partial class StokController : ApiController
  {
    /// <summary>
    /// Returns one result per input serial, in input order, marking each as found or not found. A
    /// serial is found when its incoming ('G') record exists.
    /// </summary>
    [HttpPost]
    [Route("api/stok/{token}/seri/check-codes")]
    [ResponseType(typeof(List<CheckCodesModel>))]
    public IDataResult<List<CheckCodesModel>> CheckSerialCodes(string token, [FromBody] string[] serials)
    {
      try
      {
        // The lookup compares SeriNo with SQL equality. A serial therefore matches only if
        // EncryptString, using the SeriKey app setting, yields exactly the text stored for it.
        var c = new Crypto(System.Configuration.ConfigurationManager.AppSettings["SeriKey"]);

        string Message;
        Models.Kernel.SecurityModel AktifKullanici;
        // A null AktifKullanici means the token was rejected; Message carries the reason returned
        // to the client.
        Helper.TokenKontrol(token, out Message, out AktifKullanici);
        if (AktifKullanici == null)
          return new ErrorDataResult<List<CheckCodesModel>>(true, Message);

        Models.Kernel.YetkiModel Yetki = null;
        // Admins skip the permission lookup. A missing permission record (null) also lets the call
        // through; only a record with ReadIslem false is refused.
        if (!AktifKullanici.Admin)
        {
          Yetki = Helper.KullaniciYetkiKontrol(AktifKullanici.KullaniciId, "Stok Seri Kayıtları");
          if (Yetki != null && !Yetki.ReadIslem)
          {
            return new ErrorDataResult<List<CheckCodesModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.SeriGoruntulemeYetkisiYok);
          }
        }

        var result = new List<CheckCodesModel>();
        // Picks the serial's 'G' row and its stock name. PullDate is the date of a 'C' row for the
        // same serial, and the merchant fields come from the account on that 'C' row's stock
        // movement. Expired is 0 when there is no expiry date or the date has not passed,
        // otherwise 1. Each subquery takes the first row SQL Server returns.
        var sqlCode = @"select 
	 seri.SeriNo
	,seri.Aciklama1
	,(select top 1 Tarih from StokSeri with(nolock) where StokSeri.SeriNo = seri.SeriNo and GCKod = 'C') as PullDate
	,seri.StokKodu
	,sk.StokAdi
	,case when seri.SonKullanmaTarihi is null or GETDATE() <= seri.SonKullanmaTarihi then 0	else 1 end Expired
	,seri.SonKullanmaTarihi as ExpiredDate
	,(
		select top 1 ckM.CariIsim 
		from StokSeri seriM with(nolock) 
		inner join StokHareket shM with(nolock) on seriM.StokHareketId = shM.Id
		inner join CariKarti ckM with(nolock) on shM.CariKod = ckM.CariKodu
		where seriM.SeriNo = seri.SeriNo and seriM.GCKod = 'C'
	 ) as MerchantName
	 ,(
		select top 1 ckM.CariKodu 
		from StokSeri seriM with(nolock) 
		inner join StokHareket shM with(nolock) on seriM.StokHareketId = shM.Id
		inner join CariKarti ckM with(nolock) on shM.CariKod = ckM.CariKodu
		where seriM.SeriNo = seri.SeriNo and seriM.GCKod = 'C'
	 ) as MerchantCode
from StokSeri seri with(nolock) 
inner join StokKarti sk with(nolock) on seri.StokKodu = sk.StokKodu
where seri.SeriNo = @SeriNo and seri.GCKod = 'G'";

        var database = new MsSQLDatabase();
        var ht = new Hashtable();
        // A null serials array, or a null element reaching Trim, throws inside the try block. The
        // caller then gets an error result instead of a partial list.
        foreach (var serial in serials)
        {
          ht = new Hashtable();
          // The serial is trimmed before encrypting, so " ABC " and "ABC" hit the same record, but
          // Code reports the serial exactly as sent.
          ht["@SeriNo"] = c.EncryptString(serial.Trim());

          var tbl = database.GetDataTable(sqlCode, ht);
          // If several 'G' rows share the serial, only the first returned row is used.
          if (tbl.Rows.Count > 0)
          {
            var row = tbl.Rows[0];
            // Convert.ToString turns DBNull into an empty string, so NULL dates in the database
            // become null DateTime? values rather than throwing. Expired arrives as the int 0 or 1
            // and maps to false or true.
            result.Add(new CheckCodesModel
            {
              Found = true,
              Code = serial,
              PullDate = string.IsNullOrEmpty(Convert.ToString(row["PullDate"])) ? (DateTime?)null : Convert.ToDateTime(row["PullDate"]),
              ProductName = Convert.ToString(row["StokAdi"]),
              Expired = Convert.ToBoolean(row["Expired"]),
              ExpiredDate = string.IsNullOrEmpty(Convert.ToString(row["ExpiredDate"])) ? (DateTime?)null : Convert.ToDateTime(row["ExpiredDate"]),
              MerchantName = Convert.ToString(row["MerchantName"]),
              MerchantReferance = Convert.ToString(row["MerchantCode"])
            });
          }
          else
          {
            // For a serial with no record, only Found and Code are set; all other fields keep
            // their defaults.
            result.Add(new CheckCodesModel
            {
              Found = false,
              Code = serial
            });
          }
        }

        return new SuccessDataResult<List<CheckCodesModel>>(result);
      }
      catch (Exception ex)
      {
        return new ErrorDataResult<List<CheckCodesModel>>(ex);
      }
    }

    /// <summary>
    /// Inserts a new pairing of a stock code and an account code with its price, limit and active
    /// flag.
    /// </summary>
    [HttpPost]
    [Route("api/stok/{token}/cari-eslestir/kaydet")]
    [ResponseType(typeof(Result))]
    public Results.Interface.IResult StokCariEslestirKaydet(string token, [FromBody] StokCariEslestirModel model)
    {
      try
      {
        // On validation failure the client gets every property's errors keyed by name. The
        // headline message is the first non-empty error list's first message, or ModelHata if none
        // has text.
        if (!ModelState.IsValid)
        {
          string onerorStr = Resources.Resource.ModelHata;
          var errors = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
          var firstErrorMessages = errors.Values.FirstOrDefault(v => v.Length > 0);
          if (firstErrorMessages != null) onerorStr = firstErrorMessages[0];
          return new ErrorResult(errors, onerorStr);
        }

        string Message;
        Models.Kernel.SecurityModel AktifKullanici;
        Helper.TokenKontrol(token, out Message, out AktifKullanici);
        if (AktifKullanici == null)
          return new ErrorResult(true, Message);

        Models.Kernel.YetkiModel Yetki = null;
        if (!AktifKullanici.Admin)
        {
          // Pairing changes are gated by the "Stok Kart" permission; saving needs InsertIslem.
          Yetki = Helper.KullaniciYetkiKontrol(AktifKullanici.KullaniciId, "Stok Kart");
          if (Yetki != null && !Yetki.InsertIslem)
          {
            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.StokKaydetmeYetkisiYok);
          }
        }

        var Errors = new Dictionary<string, string[]>();
        // The stock code is checked before the account code. When both are unknown, only the stock
        // error is reported.
        if (!StokIslemler.StokKoduKontrol(model.StokKodu))
        {
          Errors.Add("StokCariEslestir.StokKodu", new string[] { Resources.Resource.StokKoduBulunamadi });
          return new ErrorResult(Errors, Resources.Resource.Hata);
        }
        if (!CariIslemler.CariKoduKontrol(model.CariKodu))
        {
          Errors.Add("StokCariEslestir.CariKodu", new string[] { Resources.Resource.CariKoduBulunamadi });
          return new ErrorResult(Errors, Resources.Resource.Hata);
        }

        var database = new MsSQLDatabase();
        var ht = new Hashtable();
        ht["@StokKodu"] = model.StokKodu;
        ht["@CariKodu"] = model.CariKodu;
        ht["@Fiyat"] = model.Fiyat;
        ht["@Limit"] = model.Limit;
        ht["@Aktif"] = model.Aktif;
        // Insert receives the active user as well as the column values. Any non-positive return is
        // reported as a generic save failure.
        var kontrol = database.Insert(AktifKullanici, "StokCariEslestir", ht);
        if (kontrol > 0)
        {
          return new SuccessResult(Resources.Resource.KayitBasarili);
        }
        else
        {
          return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
        }
      }
      catch (Exception ex)
      {
        return new ErrorResult(ex);
      }
    }

    /// <summary>
    /// Updates Fiyat, Limit and Aktif of an existing pairing, located by the StokKodu and CariKodu
    /// pair. The two codes themselves cannot be changed here.
    /// </summary>
    [HttpPut]
    [Route("api/stok/{token}/cari-eslestir/duzelt")]
    [ResponseType(typeof(Result))]
    public Results.Interface.IResult StokCariEslestirDuzelt(string token, [FromBody] StokCariEslestirModel model)
    {
      try
      {
        if (!ModelState.IsValid)
        {
          string onerorStr = Resources.Resource.ModelHata;
          var errors = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
          var firstErrorMessages = errors.Values.FirstOrDefault(v => v.Length > 0);
          if (firstErrorMessages != null) onerorStr = firstErrorMessages[0];
          return new ErrorResult(errors, onerorStr);
        }

        string Message;
        Models.Kernel.SecurityModel AktifKullanici;
        Helper.TokenKontrol(token, out Message, out AktifKullanici);
        if (AktifKullanici == null)
          return new ErrorResult(true, Message);

        Models.Kernel.YetkiModel Yetki = null;
        if (!AktifKullanici.Admin)
        {
          Yetki = Helper.KullaniciYetkiKontrol(AktifKullanici.KullaniciId, "Stok Kart");
          // Editing requires UpdateIslem on the same "Stok Kart" permission used for saving.
          if (Yetki != null && !Yetki.UpdateIslem)
          {
            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.StokDuzeltmeYetkisiYok);
          }
        }

        var Errors = new Dictionary<string, string[]>();
        if (!StokIslemler.StokKoduKontrol(model.StokKodu))
        {
          Errors.Add("StokCariEslestir.StokKodu", new string[] { Resources.Resource.StokKoduBulunamadi });
          return new ErrorResult(Errors, Resources.Resource.Hata);
        }
        if (!CariIslemler.CariKoduKontrol(model.CariKodu))
        {
          Errors.Add("StokCariEslestir.CariKodu", new string[] { Resources.Resource.CariKoduBulunamadi });
          return new ErrorResult(Errors, Resources.Resource.Hata);
        }

        var database = new MsSQLDatabase();
        var ht = new Hashtable();
        ht["@Fiyat"] = model.Fiyat;
        ht["@Limit"] = model.Limit;
        ht["@Aktif"] = model.Aktif;
        var htKeys = new Hashtable();
        htKeys["@StokKodu"] = model.StokKodu;
        htKeys["@CariKodu"] = model.CariKodu;
        // Zero affected rows, for example when no pairing exists for this stock and account,
        // returns DuzeltmeYapilamadi rather than success.
        var kontrol = database.Update("StokCariEslestir", ht, htKeys);
        if (kontrol > 0)
        {
          return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
        }
        else
        {
          return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
        }
      }
      catch (Exception ex)
      {
        return new ErrorResult(ex);
      }
    }

    /// <summary>
    /// Lists the pairings of one stock (stokKodu comes from the query string), one page at a time,
    /// with optional filters and ordering.
    /// </summary>
    [HttpPost]
    [Route("api/stok/{token}/cari-eslestir/liste")]
    [ResponseType(typeof(List<StokCariEslestirListModel>))]
    public IDataResult<List<StokCariEslestirListModel>> StokCariEslestirListesi(string token, string stokKodu, [FromBody] FilterModel filters)
    {
      try
      {
        string Message;
        Models.Kernel.SecurityModel AktifKullanici;
        Helper.TokenKontrol(token, out Message, out AktifKullanici);
        if (AktifKullanici == null)
          return new ErrorDataResult<List<StokCariEslestirListModel>>(true, Message);

        Models.Kernel.YetkiModel Yetki = null;
        if (!AktifKullanici.Admin)
        {
          Yetki = Helper.KullaniciYetkiKontrol(AktifKullanici.KullaniciId, "Stok Kart");
          if (Yetki != null && !Yetki.ReadIslem)
          {
            return new ErrorDataResult<List<StokCariEslestirListModel>>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.StokGoruntulemeYetkisiYok);
          }
        }

        var Errors = new Dictionary<string, string[]>();

        if (!StokIslemler.StokKoduKontrol(stokKodu))
        {
          Errors.Add("StokCariEslestir.StokKodu", new string[] { Resources.Resource.StokKoduBulunamadi });
          return new ErrorDataResult<List<StokCariEslestirListModel>>(Errors, Resources.Resource.Hata);
        }

        // With no body, the first page of 20 rows is returned, ordered ascending by CariKodu. A
        // body whose Search list is null makes the foreach below throw, which the catch turns into
        // an error result.
        if (filters == null)
          filters = new FilterModel
          {
            Page = 1,
            PageSize = 20,
            Order = FilterModel.OrderBy.ASC,
            OrderColumn = "CariKodu",
            Search = new List<SearchModel>()
          };

        // Page is 1-based. For example, Page 3 with PageSize 20 skips 40 rows.
        var skipped = (filters.Page - 1) * filters.PageSize;
        if (string.IsNullOrEmpty(filters.OrderColumn)) filters.OrderColumn = "CariKodu";
        // The order column is pasted into the SQL text, so it must pass the identifier check.
        // Order contributes its enum member name as the direction.
        if (!GecerliKolonAdi(filters.OrderColumn))
          return new ErrorDataResult<List<StokCariEslestirListModel>>(Resources.Resource.Hata);

        var filterText = "";
        var orderColumnText = $"{filters.OrderColumn} {filters.Order.ToString()}";

        var database = new MsSQLDatabase();
        var ht = new Hashtable();
        ht["@StokKodu"] = stokKodu;
        ht["@Skip"] = skipped;
        ht["@Take"] = filters.PageSize;

        foreach (var search in filters.Search)
        {
          // Each filter column is also pasted into the SQL text and into the parameter name, so it
          // gets the same identifier check. Usable columns are those of the inner RP1 query:
          // CariKodu, CariIsim, Fiyat, Limit, Aktif and Alinan.
          if (!GecerliKolonAdi(search.Column))
            return new ErrorDataResult<List<StokCariEslestirListModel>>(Resources.Resource.Hata);

          // Parameter names derive from the column name. GreaterThan and GreaterThanOrEqualTo add
          // _Min, so a lower-bound and an upper-bound filter on one column bind separate
          // parameters.
          switch (search.Operator)
          {
            case SearchModel.FilterOperator.Equals:
              filterText += $" AND {search.Column} {"="} @{search.Column}";
              ht["@" + search.Column] = search.Value;
              break;
            case SearchModel.FilterOperator.DoesNotEqual:
              filterText += $" AND {search.Column} {"!="} @{search.Column}";
              ht["@" + search.Column] = search.Value;
              break;
            case SearchModel.FilterOperator.LessThan:
              filterText += $" AND {search.Column} {"<"} @{search.Column}";
              ht["@" + search.Column] = search.Value;
              break;
            case SearchModel.FilterOperator.GreaterThan:
              filterText += $" AND {search.Column} {">"} @{search.Column}_Min";
              ht["@" + search.Column + "_Min"] = search.Value;
              break;
            case SearchModel.FilterOperator.LessThanOrEqualTo:
              filterText += $" AND {search.Column} {"<="} @{search.Column}";
              ht["@" + search.Column] = search.Value;
              break;
            case SearchModel.FilterOperator.GreaterThanOrEqualTo:
              filterText += $" AND {search.Column} {">="} @{search.Column}_Min";
              ht["@" + search.Column + "_Min"] = search.Value;
              break;
            case SearchModel.FilterOperator.Between:
              // Example: Column Fiyat, Value 10, Value2 20 adds " AND (Fiyat between @Fiyat AND
              // @Fiyat2)", a range that includes both ends.
              filterText += $" AND ({search.Column} {"between"} @{search.Column} AND @{search.Column}2)";
              ht["@" + search.Column] = search.Value;
              ht["@" + search.Column + "2"] = search.Value2;
              break;
            case SearchModel.FilterOperator.Contains:
              filterText += $" AND {search.Column} {"like"} @{search.Column}";
              // Contains wraps the value in % on both sides, StartWith appends it, and EndWith
              // prepends it.
              ht["@" + search.Column] = "%" + search.Value + "%";
              break;
            case SearchModel.FilterOperator.In:
              // In and NotIn bind one parameter per comma-separated value; see InParametreleri.
              filterText += $" AND {search.Column} {"IN"} ({InParametreleri(search.Column, search.Value, ht)})";
              break;
            case SearchModel.FilterOperator.NotIn:
              filterText += $" AND {search.Column} {"NOT IN"} ({InParametreleri(search.Column, search.Value, ht)})";
              break;
            case SearchModel.FilterOperator.StartWith:
              filterText += $" AND {search.Column} {"like"} @{search.Column}";
              ht["@" + search.Column] = search.Value + "%";
              break;
            case SearchModel.FilterOperator.EndWith:
              filterText += $" AND {search.Column} {"like"} @{search.Column}";
              ht["@" + search.Column] = "%" + search.Value;
              break;
            // Any other operator value is treated as equality.
            default:
              filterText += $" AND {search.Column} {"="} @{search.Column}";
              ht["@" + search.Column] = search.Value;
              break;
          }
        }

        // The inner query yields each pairing of the stock. Alinan sums Miktar over 'C' serial
        // rows whose SeriNo appears among the serials of this stock's 'C' movements for that
        // account, or 0 when there are none. Filters apply to the inner columns. ORDER BY can also
        // use the outer alias Kalan (Limit - Alinan). COUNT(*) OVER() is evaluated before
        // OFFSET/FETCH, so every returned row carries the total number of matching rows.
        var code = @"select 
	totalCount = COUNT(*) OVER()
	,CariKodu
	,CariIsim
	,Fiyat
	,Limit
	,Alinan
	,Limit - Alinan as Kalan
	,Aktif
from 
(
select 
	 sce.CariKodu
	,ck.CariIsim
	,sce.Fiyat
	,sce.Limit
	,sce.Aktif
	,isnull(( select sum(Redeemed) from (
		select 
			 (
				select 
					ISNULL(SUM(Miktar), 0) as Redeemed 
				from StokSeri with(nolock) 
				where GCKod = 'C'
				and SeriNo IN (
					select 
						SeriNo
					from StokSeri with(nolock) 
					where StokHareketId = StokHareket.Id
				)
			 ) as Redeemed 
		from StokHareket with(nolock)
		inner join StokKarti with(nolock) on StokHareket.StokKodu = StokKarti.StokKodu
		where StokHareket.GCKod = 'C' AND StokHareket.StokKodu = sce.StokKodu AND StokHareket.CariKod = ck.CariKodu ) as ee
	 ),0) as Alinan 
from StokCariEslestir sce with(nolock)
inner join CariKarti ck with(nolock) on sce.CariKodu = ck.CariKodu
WHERE sce.StokKodu = @StokKodu
) AS RP1 WHERE 1 = 1 " + filterText + @"
order by " + orderColumnText + @"
OFFSET     @Skip ROWS    
FETCH NEXT @Take ROWS ONLY;";

        var tbl = database.GetDataTable(code, ht);

        var list = tbl.AsEnumerable().Select(s => new StokCariEslestirListModel
        {
          CariKodu = Convert.ToString(s["CariKodu"]),
          CariAdi = Convert.ToString(s["CariIsim"]),
          Fiyat = Convert.ToDecimal(s["Fiyat"]),
          Limit = Convert.ToInt32(s["Limit"]),
          Alinan = Convert.ToInt32(s["Alinan"]),
          Kalan = Convert.ToInt32(s["Kalan"]),
          Aktif = Convert.ToBoolean(s["Aktif"])
        }).ToList();
        // The total is read from the first returned row. A page past the end returns no rows, so
        // TotalCount then reports 0 even when matches exist.
        int TotalCount = tbl.Rows.Count > 0 ? Convert.ToInt32(tbl.Rows[0]["totalCount"]) : 0;
        // Example: 45 matching rows with PageSize 20 gives 2.25, rounded up to 3 pages.
        int TotalPages = (int)Math.Ceiling((double)TotalCount / (double)filters.PageSize);

        // PageSize here is the number of rows actually returned, not the requested size; the last
        // page of the example above reports 5.
        var pageInfo = new PageInfoDto
        {
          CurrentPage = filters.Page,
          PageSize = list.Count,
          TotalCount = TotalCount,
          TotalPage = TotalPages
        };
        return new SuccessDataResult<List<StokCariEslestirListModel>>(list, pageInfo);
      }
      catch (Exception ex)
      {
        return new ErrorDataResult<List<StokCariEslestirListModel>>(ex);
      }
    }

    /// <summary>
    /// Accepts names that start with a letter or underscore followed only by letters, digits or
    /// underscores. "Fiyat" passes, while "Fiyat desc" fails on the space.
    /// </summary>
    private static bool GecerliKolonAdi(string kolon)
    {
      return !string.IsNullOrEmpty(kolon) && Regex.IsMatch(kolon, "^[A-Za-z_][A-Za-z0-9_]*$");
    }

    private static string InParametreleri(string kolon, string deger, Hashtable ht)
    {
      var parametreler = new List<string>();
      var degerler = deger.Split(',');
      for (int i = 0; i < degerler.Length; i++)
      {
        var ad = "@" + kolon + "_in" + i;
        ht[ad] = degerler[i];
        parametreler.Add(ad);
      }
      return String.Join(",", parametreler);
    }
  }
}
