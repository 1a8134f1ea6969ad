/*
 * Serves three token-guarded HTTP endpoints that read marketplace order data for one account code
 * from SQL Server: payment sums grouped by payment date, a paged order list, and the line items of
 * one order. Each action resolves the token through Helper.TokenKontrol and then, for non-admin
 * users, checks a read permission. The two list actions share one pattern: they default the filter
 * model, check column names with KolonKontrol, turn each search entry into an AND clause with a
 * named parameter, splice the ORDER BY text into the SQL, and page with OFFSET/FETCH. Any
 * exception is caught and returned as an ErrorDataResult carrying its message.
 */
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
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.MarketPlace;
using Britevan.Center.RestApi.Results;
using Newtonsoft.Json;

namespace Britevan.Center.RestApi.Controllers
{
    /// <summary>
    /// Holds no instance state; each action creates its own MsSQLDatabase and parameter table, and
    /// the only shared member is the static, read-only column regex.
    /// </summary>
    public class MarketPlaceController : ApiController
    {
        /// <summary>
        /// Matches a single name made of word characters and dots, with optional surrounding
        /// whitespace. Qualified names such as ce.OdemeTarihi pass, while "OdemeTarihi desc", names
        /// with commas, brackets, quotes or inner spaces fail.
        /// </summary>
        private static readonly Regex KolonRegex = new Regex(@"^\s*[\w\.]+\s*$");

        /// <summary>
        /// Column text is placed into the SQL string itself, not passed as a parameter, so every
        /// such name goes through this check first. A rejected or null name throws
        /// ArgumentException, and the action's catch block returns its message to the caller.
        /// </summary>
        private static void KolonKontrol(string column)
        {
            if (column == null || !KolonRegex.IsMatch(column))
            {
                throw new ArgumentException("Geçersiz kolon adı: " + column);
            }
        }

        private static string InParametreleri(Hashtable parameters, SearchModel search)
        {
            var values = search.Value.Split(',');
            var names = new List<string>();
            for (int i = 0; i < values.Length; i++)
            {
                // The index suffix keeps the names of one search distinct. The Hashtable indexer
                // replaces an existing key, so another IN search on the same column reuses and
                // overwrites these keys.
                string name = "@" + search.Column.Replace(".", "_") + "_In" + i;
                parameters[name] = values[i];
                names.Add(name);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Returns estimated payout sums per payment date for one account code and invoiced flag,
        /// paged. cariKodu, faturalandi and odemeTarihiBos come from the query string and the
        /// filter model from the request body.
        /// </summary>
        [HttpPost]
        [Route("api/marketplace/{token}/merchant-payments")]
        [ResponseType(typeof(List<Models.MarketPlace.MerchantPaymentResponse>))]
        public async Task<IDataResult<List<Models.MarketPlace.MerchantPaymentResponse>>> MerchantPayments(string token, [FromBody] Models.Genel.FilterModel filters, string cariKodu, bool faturalandi = false, bool odemeTarihiBos = false)
        {
            try
            {
                string error = "";
                // TokenKontrol yields an error text and a security object; a null security object
                // ends the request with that error text.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<Models.MarketPlace.MerchantPaymentResponse>>(true, error);
                }

                // Admins skip the permission lookup. For other users only a permission record
                // whose ReadIslem is false stops the request; a null record lets the request
                // continue.
                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Connect Siparişler");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<Models.MarketPlace.MerchantPaymentResponse>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.ConnectSiparisGoruntulemeYetkiYok);
                        }
                    }
                }

                // An absent body becomes page 1 of 20 rows, ordered by OdemeTarihi ascending, with
                // an empty search list.
                if (filters == null)
                {
                    filters = new FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "OdemeTarihi",
                        Search = new List<SearchModel>()
                    };
                }

                // Page is 1-based: Page 3 with PageSize 20 gives a skip of 40 rows.
                int skip = (filters.Page - 1) * filters.PageSize;

                string multiOrder = "";
                // An empty OrderColumn falls back to the fixed name OdemeTarihi. Otherwise each
                // comma-separated column is checked and all of them get the same direction, e.g.
                // "OdemeTarihi,TahminiTutar" with ASC becomes "OdemeTarihi ASC,TahminiTutar ASC".
                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "OdemeTarihi";
                }
                else
                {
                    foreach (var column in filters.OrderColumn.Split(','))
                    {
                        KolonKontrol(column);
                    }
                    multiOrder = string.Join(",",
                        filters.OrderColumn.Split(',').Select(s => string.Format("{0} {1}", s, filters.Order.ToString())));
                }


                string filter = "";

                // multiOrder is empty only when the default column was taken, so the second branch
                // formats just that one name with the direction.
                string orderBy = !string.IsNullOrEmpty(multiOrder)
                    ? multiOrder
                    : string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                MsSQLDatabase db = new MsSQLDatabase();
                // Search entries add their own keys to this same table. A search column whose name
                // yields @Skip, @Take, @CariKodu or @Faturalandi would replace these values.
                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                parameters["@CariKodu"] = cariKodu;
                parameters["@Faturalandi"] = faturalandi;

                // The loop reads filters.Search directly, so a body that sends a null Search list
                // throws here and the catch reports it.
                foreach (var search in filters.Search)
                {
                    KolonKontrol(search.Column);
                    // A qualified name such as ce.OdemeTarihi gives the parameter @ce_OdemeTarihi.
                    var parametreAdi = search.Column.Replace(".", "_");
                    // Every case appends an AND clause made of the checked column text and a
                    // placeholder, with the value sent as a parameter. GreaterThan and
                    // GreaterThanOrEqualTo use a _Min suffix, and Between adds a second parameter
                    // with suffix 2. Two suffix-free searches on the same column share one key,
                    // and the later value fills both placeholders.
                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", parametreAdi);
                            parameters["@" + parametreAdi] = search.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "!=", parametreAdi);
                            parameters["@" + parametreAdi] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<", parametreAdi);
                            parameters["@" + parametreAdi] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">", parametreAdi);
                            parameters["@" + parametreAdi + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<=", parametreAdi);
                            parameters["@" + parametreAdi] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">=", parametreAdi);
                            parameters["@" + parametreAdi + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            // Column Tutar gives " AND (Tutar between @Tutar AND @Tutar2)", with
                            // Value as the lower bound and Value2 as the upper bound. SQL BETWEEN
                            // includes both bounds.
                            filter += string.Format(" AND ({0} {1} @{2} AND @{2}2)", search.Column, "between",
                                parametreAdi);
                            parameters["@" + parametreAdi] = search.Value;
                            parameters["@" + parametreAdi + "2"] = search.Value2;
                            break;
                        // The value is wrapped in % on both sides. Any % or _ inside the value
                        // also acts as a LIKE wildcard.
                        case SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like",
                                parametreAdi);
                            parameters["@" + parametreAdi] = "%" + search.Value + "%";
                            break;

                        // The column is followed by a list holding one placeholder per
                        // comma-separated value.
                        case SearchModel.FilterOperator.In:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column,
                                "IN", InParametreleri(parameters, search));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column,
                                "NOT IN", InParametreleri(parameters, search));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column,
                                "like",
                                parametreAdi);
                            parameters["@" + parametreAdi] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column,
                                "like",
                                parametreAdi);
                            parameters["@" + parametreAdi] = "%" + search.Value;
                            break;
                        // Any operator value without its own case is treated as equality.
                        default:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", parametreAdi);
                            parameters["@" + parametreAdi] = search.Value;
                            break;
                    }
                }

                // Decides how rows with no payment date are treated. Without a search on
                // OdemeTarihi, only rows that have a payment date are kept, or only rows without
                // one when odemeTarihiBos is true.
                string odemeTarihiFilter = "";
                bool odemeTarihibosFiltresiDevreDisi = false;
                if (filters!=null)
                {
                    if (filters.Search!=null)
                    {
                        // The match is on the lower-cased bare name "odemetarihi". A qualified
                        // column such as ce.OdemeTarihi does not match, so such a search leaves
                        // the null/not-null clause in place.
                        if (filters.Search.Where(d => d.Column.ToLower() == "odemetarihi").FirstOrDefault()!=null)
                        {
                            odemeTarihibosFiltresiDevreDisi = true;
                        }
                    }
                }
                
                
                if (odemeTarihibosFiltresiDevreDisi==false)
                {
                    odemeTarihiFilter = " and ce.OdemeTarihi is not null ";
                    if (odemeTarihiBos==true)
                    {
                        odemeTarihiFilter = " and ce.OdemeTarihi is null ";
                    }
                }
                else
                {
                    // This text closes the parenthesised group after the AND clauses. Because AND
                    // binds tighter than OR, the group reads as (1 = 1 AND searches) OR
                    // ce.OdemeTarihi is null, so rows without a payment date pass whatever the
                    // searches say.
                    odemeTarihiFilter = " or ce.OdemeTarihi is null " ;
                }
                

                // Groups the joined rows by payment date and sums order total minus commission,
                // seller shipping fee and coupon discount. The derived table sums coupon discounts
                // per order first, giving one row per order, so order lines do not multiply the
                // order totals. COUNT(*) OVER() is computed after GROUP BY, so totalCount is the
                // number of date groups before OFFSET/FETCH, repeated on every row. The ORDER BY
                // text must name OdemeTarihi, a select alias or an aggregate, or SQL Server
                // rejects the grouped query.
                var query = @"select 
    totalCount = COUNT(*) OVER(),
	ce.OdemeTarihi,
	isnull(sum(cs.Toplam - ce.Komisyon - ce.KargoUcretiSatici - ck.KuponIndirimi), 0) as TahminiTutar
from ConnectSiparis cs with(nolock)
inner join ConnectSiparisEk ce with(nolock) on cs.Id = ce.SiparisId
inner join (select SiparisId, sum(KuponIndirimi) as KuponIndirimi from ConnectSiparisKalemleri with(nolock) group by SiparisId) ck on cs.Id = ck.SiparisId
where ce.Faturalandi = @Faturalandi
and ce.CariKodu = @CariKodu
and (1 = 1 " + filter + odemeTarihiFilter + @")
group by OdemeTarihi
order by " + orderBy + @"
OFFSET     @Skip ROWS    
FETCH NEXT @Take ROWS ONLY;";

                var dt = await db.GetDataTable(query, parameters);

                // A null payment date arrives as DBNull, which Convert.ToString turns into an
                // empty string, so it maps to a null DateTime.
                List<MerchantPaymentResponse> result = dt.AsEnumerable().Select(d => new MerchantPaymentResponse()
                {
                    OdemeTarihi = string.IsNullOrEmpty(Convert.ToString(d["OdemeTarihi"]))
                        ? (DateTime?)null
                        : Convert.ToDateTime(d["OdemeTarihi"]),
                    TahminiTutar = Convert.ToDecimal(d["TahminiTutar"])
                }).ToList();
                // The count is read from the first returned row. An empty page, including one past
                // the last page, reports 0 even when earlier pages have rows.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // Example: 45 date groups at PageSize 20 give ceiling(2.25) = 3 pages. The cast to
                // double keeps the division from being truncated.
                int totalPage = (int)Math.Ceiling(totalCount / (double)filters.PageSize);

                // PageSize reports the rows actually returned, so a last page with 5 rows shows 5
                // rather than the requested 20.
                var pageInfo = new PageInfoDto()
                {
                    CurrentPage = filters.Page,
                    PageSize = result.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage,
                };
                return new SuccessDataResult<List<Models.MarketPlace.MerchantPaymentResponse>>(result, pageInfo);
            }
            catch (Exception e)
            {
                // Messages from column checks, conversions and the database call all reach the
                // client here as the error text.
                return new ErrorDataResult<List<Models.MarketPlace.MerchantPaymentResponse>>(e.Message);
            }
        }
        
        
        /// <summary>
        /// Lists orders for one account code and invoiced flag, paged, with a net amount per order.
        /// With odemeTarihi set, only orders with that payment date are returned; without it, only
        /// orders that have no payment date.
        /// </summary>
        [HttpPost]
        [Route("api/marketplace/{token}/order-list")]
        [ResponseType(typeof(List<Models.MarketPlace.MarketPlaceOrderResponse>))]
        public async Task<IDataResult<List<Models.MarketPlace.MarketPlaceOrderResponse>>> OrderList(string token, [FromBody] Models.Genel.FilterModel filters, string cariKodu, bool faturalandi, DateTime? odemeTarihi=null)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<Models.MarketPlace.MarketPlaceOrderResponse>>(true, error);
                }

                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Connect Siparişler");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<Models.MarketPlace.MarketPlaceOrderResponse>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.ConnectSiparisGoruntulemeYetkiYok);
                        }
                    }
                }

                // Paging, ordering and search handling follow MerchantPayments, with SiparisTarihi
                // as the default order column.
                if (filters == null)
                {
                    filters = new FilterModel()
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
                    foreach (var column in filters.OrderColumn.Split(','))
                    {
                        KolonKontrol(column);
                    }
                    multiOrder = string.Join(",",
                        filters.OrderColumn.Split(',').Select(s => string.Format("{0} {1}", s, filters.Order.ToString())));
                }


                string filter = "";

                string orderBy = !string.IsNullOrEmpty(multiOrder)
                    ? multiOrder
                    : string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                parameters["@CariKodu"] = cariKodu;
                parameters["@Faturalandi"] = faturalandi;
                // Only the date part is sent, so a value with a time of day is sent as midnight of
                // that day. The parameter is added only when a date is given, which matches the
                // clause chosen below.
                if (odemeTarihi.HasValue) parameters["@OdemeTarihi"] = odemeTarihi.Value.Date;

                foreach (var search in filters.Search)
                {
                    KolonKontrol(search.Column);
                    // A qualified name such as ce.OdemeTarihi gives the parameter @ce_OdemeTarihi.
                    var parametreAdi = search.Column.Replace(".", "_");
                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", parametreAdi);
                            parameters["@" + parametreAdi] = search.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "!=", parametreAdi);
                            parameters["@" + parametreAdi] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<", parametreAdi);
                            parameters["@" + parametreAdi] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">", parametreAdi);
                            parameters["@" + parametreAdi + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<=", parametreAdi);
                            parameters["@" + parametreAdi] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">=", parametreAdi);
                            parameters["@" + parametreAdi + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            filter += string.Format(" AND ({0} {1} @{2} AND @{2}2)", search.Column, "between",
                                parametreAdi);
                            parameters["@" + parametreAdi] = search.Value;
                            parameters["@" + parametreAdi + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like",
                                parametreAdi);
                            parameters["@" + parametreAdi] = "%" + search.Value + "%";
                            break;

                        case SearchModel.FilterOperator.In:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column,
                                "IN", InParametreleri(parameters, search));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column,
                                "NOT IN", InParametreleri(parameters, search));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column,
                                "like",
                                parametreAdi);
                            parameters["@" + parametreAdi] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column,
                                "like",
                                parametreAdi);
                            parameters["@" + parametreAdi] = "%" + search.Value;
                            break;
                        default:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", parametreAdi);
                            parameters["@" + parametreAdi] = search.Value;
                            break;
                    }
                }

                string odemeTarihiFilter = "";
                // Unlike MerchantPayments, this clause does not depend on the searches. A search
                // on OdemeTarihi is ANDed with it, so without odemeTarihi such a search can only
                // match null values.
                if (odemeTarihi.HasValue)
                {
                    odemeTarihiFilter = " and ce.OdemeTarihi = @OdemeTarihi ";
                }
                else
                {
                    odemeTarihiFilter = " and ce.OdemeTarihi is null ";
                }

                // Joins order lines directly, so each order yields one row per line, and the GROUP
                // BY on the order columns folds them back into one row. Coupon discounts are
                // summed across lines, while total, commission and shipping fee are taken once per
                // order. The search clauses follow the payment-date clause without parentheses and
                // are ANDed into the WHERE. totalCount counts orders after grouping, and the ORDER
                // BY text must name a grouped column or a select alias.
                var query = @"select 
    totalCount = COUNT(*) OVER(),
	cs.Id,
	cs.SiparisNo,
	cs.SiparisTarihi,
	cs.TeslimTarihi,
	cs.Toplam,
	ce.Komisyon,
	ce.KargoUcretiSatici,
	sum(ck.KuponIndirimi) as KuponIndirimi,
	cs.Toplam - ce.Komisyon - ce.KargoUcretiSatici - sum(ck.KuponIndirimi) as NetTutar,
    ce.PlatformDurum,
    ce.OdemeTarihi
from ConnectSiparis cs with(nolock)
inner join ConnectSiparisEk ce with(nolock) on cs.Id = ce.SiparisId
inner join ConnectSiparisKalemleri ck with(nolock) on cs.Id = ck.SiparisId
where ce.Faturalandi = @Faturalandi
and ce.CariKodu = @CariKodu
"+ odemeTarihiFilter + filter + @"
group by cs.Id,
    cs.SiparisNo,
	cs.SiparisTarihi,
	cs.TeslimTarihi,
	cs.Toplam,
	ce.Komisyon,
	ce.KargoUcretiSatici,
    ce.PlatformDurum,
    ce.OdemeTarihi
order by " + orderBy + @"
OFFSET     @Skip ROWS    
FETCH NEXT @Take ROWS ONLY;";

                var dt = await db.GetDataTable(query, parameters);

                // Null delivery and payment dates map to null through the empty-string check.
                // SiparisTarihi and the decimal fields are converted directly, and Convert throws
                // InvalidCastException on DBNull, so those columns must hold values.
                List<MarketPlaceOrderResponse> result = dt.AsEnumerable().Select(d => new MarketPlaceOrderResponse()
                {
                    Id = Convert.ToInt64(d["Id"]),
                    SiparisNo = Convert.ToString(d["SiparisNo"]),
                    SiparisTarihi = Convert.ToDateTime(d["SiparisTarihi"]),
                    TeslimTarihi = string.IsNullOrEmpty(Convert.ToString(d["TeslimTarihi"]))
                        ? (DateTime?)null
                        : Convert.ToDateTime(d["TeslimTarihi"]),
                    Toplam = Convert.ToDecimal(d["Toplam"]),
                    Komisyon = Convert.ToDecimal(d["Komisyon"]),
                    KargoUcretiSatici = Convert.ToDecimal(d["KargoUcretiSatici"]),
                    KuponIndirimi = Convert.ToDecimal(d["KuponIndirimi"]),
                    NetTutar = Convert.ToDecimal(d["NetTutar"]),
                    PlatformDurum = Convert.ToString(d["PlatformDurum"]),
                    OdemeTarihi= string.IsNullOrEmpty(Convert.ToString(d["OdemeTarihi"]))
                    ? (DateTime?)null
                    : Convert.ToDateTime(d["OdemeTarihi"])
                }).ToList();
                // Counted and paged the same way as the payment endpoint, but over orders instead
                // of date groups.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                int totalPage = (int)Math.Ceiling(totalCount / (double)filters.PageSize);

                var pageInfo = new PageInfoDto()
                {
                    CurrentPage = filters.Page,
                    PageSize = result.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage,
                };
                return new SuccessDataResult<List<Models.MarketPlace.MarketPlaceOrderResponse>>(result, pageInfo);
            }
            catch (Exception e)
            {
                return new ErrorDataResult<List<Models.MarketPlace.MarketPlaceOrderResponse>>(e.Message);
            }
        }
        
        /// <summary>
        /// Returns every line item of one order by id, without paging and without an account-code
        /// condition. The inner join to ConnectSiparisEk means an order that has no row there
        /// returns an empty list.
        /// </summary>
        [HttpGet]
        [Route("api/marketplace/{token}/order-detail/{siparisId}")]
        [ResponseType(typeof(List<Models.MarketPlace.MarketPlaceOrderResponse>))]
        public async Task<IDataResult<List<Models.MarketPlace.MarketPlaceOrderDetailResponse>>> OrderDetail(string token, long siparisId)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<Models.MarketPlace.MarketPlaceOrderDetailResponse>>(true, error);
                }

                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Connect Siparişler");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<List<Models.MarketPlace.MarketPlaceOrderDetailResponse>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.ConnectSiparisGoruntulemeYetkiYok);
                        }
                    }
                }
                

                var query = @"select 
	ck.ResimLink,
	ck.UrunAdi,
	ck.Miktar,
	ck.Fiyat,
	ck.Tutar,
	ck.Iskonto,
	ck.Komisyon,
	ck.IlanLinki,
	ck.KuponIndirimi
from ConnectSiparis cs with(nolock)
inner join ConnectSiparisEk ce with(nolock) on cs.Id = ce.SiparisId
inner join ConnectSiparisKalemleri ck with(nolock) on cs.Id = ck.SiparisId
where cs.Id = @Id";

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                // siparisId comes from the route as a long and is the only parameter of the query.
                parameters["@Id"] = siparisId;

                var dt = await db.GetDataTable(query, parameters);

                // Null text columns become empty strings. The decimal columns go through
                // Convert.ToDecimal, which throws on DBNull and turns the whole call into an error
                // result.
                List<MarketPlaceOrderDetailResponse> result = dt.AsEnumerable().Select(d => new MarketPlaceOrderDetailResponse()
                {
                    ResimLink = Convert.ToString(d["ResimLink"]),
                    UrunAdi = Convert.ToString(d["UrunAdi"]),
                    Miktar = Convert.ToDecimal(d["Miktar"]),
                    Fiyat = Convert.ToDecimal(d["Fiyat"]),
                    Tutar = Convert.ToDecimal(d["Tutar"]),
                    Iskonto = Convert.ToDecimal(d["Iskonto"]),
                    Komisyon = Convert.ToDecimal(d["Komisyon"]),
                    IlanLinki = Convert.ToString(d["IlanLinki"]),
                    KuponIndirimi = Convert.ToDecimal(d["KuponIndirimi"])
                }).ToList();
                // No PageInfoDto is attached because the full set of lines is returned at once.
                return new SuccessDataResult<List<Models.MarketPlace.MarketPlaceOrderDetailResponse>>(result);
            }
            catch (Exception e)
            {
                return new ErrorDataResult<List<Models.MarketPlace.MarketPlaceOrderDetailResponse>>(e.Message);
            }
        }
    }
}
