/*
 * Serves a paged price-list lookup for stock items. The endpoint checks the token and the "Fiyat
 * Gör" permission, builds a parameterized SQL query from the filter model, runs it and maps the
 * rows to FiyatListesiModel with paging info. Search filters become AND conditions whose values go
 * into one shared Hashtable of parameters, and InParametreleri adds one parameter per
 * comma-separated value for IN and NOT IN lists. The query text and the Hashtable must agree on
 * every parameter name, so each case that writes a placeholder also stores the matching key. Any
 * exception becomes an ErrorDataResult instead of propagating.
 */
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
        /// <summary>
        /// Stok Fiyat Bilgisi Getirir
        /// </summary>
        [HttpPost, Route("api/stok/{token}/fiyat/ozel"), ResponseType(typeof(List<FiyatListesiModel>))]
        public IDataResult<List<FiyatListesiModel>> StokFiyatBulByFiyatListesi(string token, [FromBody] FilterModel filters, FiyatListesiModel.FiyatListeTipi listeTipi = FiyatListesiModel.FiyatListeTipi.Satis, string fiyatKodu = "")
        {
            try
            {
                // A price code is mandatory; a null or empty fiyatKodu is rejected before the
                // token is even checked.
                if (string.IsNullOrEmpty(fiyatKodu))
                {
                    return new ErrorDataResult<List<FiyatListesiModel>>(Resources.Resource.Hata + ":\n" + Resources.Resource.FiyatKoduGirilmeli);
                }

                var message = "";
                SecurityModel kullaniciBilgisi;
                // TokenKontrol reports failure by leaving kullaniciBilgisi null, and message then
                // carries the reason that is returned to the caller.
                Helper.TokenKontrol(token, out message, out kullaniciBilgisi);
                if (kullaniciBilgisi == null)
                {
                    return new ErrorDataResult<List<FiyatListesiModel>>(true, message);
                }
                YetkiModel yetki = null;
                // Admins skip the permission lookup. For other users a null YetkiModel is let
                // through; only a record whose ReadIslem is false rejects the call.
                if (!kullaniciBilgisi.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(kullaniciBilgisi.KullaniciId, "Fiyat Gör");
                    if (yetki != null && !yetki.ReadIslem)
                    {
                        return new ErrorDataResult<List<FiyatListesiModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.FiyatGorGoruntulemeYetkisiYok);
                    }
                }

                // A missing body falls back to page 1 of 20 rows, ordered by StokKodu ascending,
                // with no search terms, so later code can read filters without null checks.
                if (filters == null)
                {
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "StokKodu",
                        Search = new List<SearchModel>()
                    };
                }
                // Rows to skip before the page starts, used by OFFSET: page 3 with size 20 gives
                // (3 - 1) * 20 = 40.
                int skip = (filters.Page - 1) * filters.PageSize;
                // OrderColumn is written into the SQL text directly rather than passed as a
                // parameter, so any value that fails GecerliKolonAdi is replaced by StokKodu.
                if (string.IsNullOrEmpty(filters.OrderColumn) || !GecerliKolonAdi(filters.OrderColumn))
                {
                    filters.OrderColumn = "StokKodu";
                }
                string searchWhere = "";
                string orderWhere = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());

                MsSQLDatabase db = new MsSQLDatabase();
                // Shared parameter table: these fixed keys serve the base query, and the search
                // loop and InParametreleri add further keys to the same instance. Satis maps to
                // "S" and any other list type to "A". @Tarih is today's date without time, matched
                // against the list definition's start and end dates.
                Hashtable ht = new Hashtable
                {
                    { "@Skip", skip },
                    { "@Take", filters.PageSize },
                    { "@ListeTipi", listeTipi == FiyatListesiModel.FiyatListeTipi.Satis ?  "S" : "A"},
                    { "@FiyatKodu", fiyatKodu },
                    { "@Tarih", DateTime.Now.Date }
                };

                // Each search term becomes an AND condition on the outer RP1 query, so it can
                // refer to any column of the inner projection, such as StokAdi or Kod1. Column
                // names are written into the text, and values go in only through @ parameters.
                foreach (var item in filters.Search)
                {
                    // Terms whose column fails GecerliKolonAdi are dropped silently rather than
                    // rejecting the request.
                    if (!GecerliKolonAdi(item.Column))
                    {
                        continue;
                    }
                    switch (item.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            searchWhere += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            ht["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            searchWhere += string.Format(" AND {0} {1} @{2}", item.Column, "!=", item.Column);
                            ht["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            searchWhere += string.Format(" AND {0} {1} @{2}", item.Column, "<", item.Column);
                            ht["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            // Greater-than terms add a _Min suffix to the parameter name, so
                            // column Fiyat1 binds @Fiyat1_Min.
                            searchWhere += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">", item.Column);
                            ht["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            searchWhere += string.Format(" AND {0} {1} @{2}", item.Column, "<=", item.Column);
                            ht["@" + item.Column] = item.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            searchWhere += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">=", item.Column);
                            ht["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            // Between needs two parameters: Value binds @Column and Value2 binds
                            // @Column2, for example @Fiyat1 and @Fiyat12.
                            searchWhere += string.Format(" AND ({0} {1} @{2} AND @{3}2)", item.Column, "between", item.Column, item.Column);
                            ht["@" + item.Column] = item.Value;
                            ht["@" + item.Column + "2"] = item.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            searchWhere += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            // Wildcards are added to the value, not to the SQL text: "abc" becomes
                            // "%abc%", which matches anywhere in the column.
                            ht["@" + item.Column] = string.Format("%{0}%", item.Value);
                            break;
                        case SearchModel.FilterOperator.In:
                            // The IN list is a series of placeholders built by InParametreleri;
                            // the "In" and "NotIn" prefixes keep the names for the two operators
                            // apart when they target the same column.
                            searchWhere += string.Format(" AND {0} {1} ({2})", item.Column, "IN",
                                InParametreleri(ht, item, "In"));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            searchWhere += string.Format(" AND {0} {1} ({2})", item.Column, "NOT IN",
                                InParametreleri(ht, item, "NotIn"));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            searchWhere += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            ht["@" + item.Column] = string.Format("{0}%", item.Value);
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            searchWhere += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            ht["@" + item.Column] = string.Format("%{0}", item.Value);
                            break;
                        // Any operator not listed above is treated as an equality test.
                        default:
                            searchWhere += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            ht["@" + item.Column] = item.Value;
                            break;
                    }
                }

                // Extra conditions for the user's company and branch, appended as raw text inside
                // the inner query after the date test.
                var fiyatGenelFilter = GetFiyatGenelFilter(kullaniciBilgisi.SirketKodu, kullaniciBilgisi.SubeKodu);

                // COUNT(*) OVER() is evaluated before OFFSET/FETCH, so each returned row carries
                // the total number of matching rows, not just the number on this page.
                var cmd = @"select totalCount = COUNT(*) OVER(), * from (
                                    select 
                                        FiyatListesi.*,
                                        StokKarti.StokAdi,
                                        StokKarti.Barkod1,
                                        StokKarti.GrupKodu,
                                        StokKarti.Kod1,
                                        StokKarti.Kod2,
                                        StokKarti.Kod3,
                                        StokKarti.Kod4,
                                        StokKarti.Kod5
                                    from FiyatListesi with(nolock) 
                                    inner join FiyatListesiTanim  with(nolock) on FiyatListesi.FiyatKodu = FiyatListesiTanim.Kodu    
                                    inner join StokKarti with(nolock) on FiyatListesi.StokKodu = StokKarti.StokKodu
                                    where FiyatListesiTanim.Aktif = 1 
                                    AND FiyatListesiTanim.ListeTipi = @ListeTipi 
                                    AND FiyatListesi.FiyatKodu = @FiyatKodu
                                    AND @Tarih between FiyatListesiTanim.BaslangicTarihi and FiyatListesiTanim.BitisTarihi " + fiyatGenelFilter + @"
                                  ) AS RP1  WHERE 1 = 1 " + searchWhere + @"
                                  order by " + orderWhere + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY";

                var resultDataTable = db.GetDataTable(cmd, ht);
                // Convert.ToString turns DBNull into an empty string, while Convert.ToDecimal
                // throws on DBNull, so a null price column ends in the catch block as an error
                // result.
                var query = resultDataTable.AsEnumerable().Select(s => new FiyatListesiModel
                {
                    StokKodu = Convert.ToString(s["StokKodu"]),
                    StokAdi = Convert.ToString(s["StokAdi"]),
                    Barkod1 = Convert.ToString(s["Barkod1"]),
                    DovizTipi = Convert.ToString(s["DovizTipi"]),
                    Fiyat1 = Convert.ToDecimal(s["Fiyat1"]),
                    Fiyat2 = Convert.ToDecimal(s["Fiyat2"]),
                    Fiyat3 = Convert.ToDecimal(s["Fiyat3"]),
                    Fiyat4 = Convert.ToDecimal(s["Fiyat4"]),
                    GrupKodu = Convert.ToString(s["GrupKodu"]),
                    Kod1 = Convert.ToString(s["Kod1"]),
                    Kod2 = Convert.ToString(s["Kod2"]),
                    Kod3 = Convert.ToString(s["Kod3"]),
                    Kod4 = Convert.ToString(s["Kod4"]),
                    Kod5 = Convert.ToString(s["Kod5"])
                }).ToList();

                // The total is read from the first row. When the page is empty, including a page
                // past the last one, it is reported as 0.
                var totalCount = resultDataTable.Rows.Count > 0 ? Convert.ToInt32(resultDataTable.Rows[0]["totalCount"]) : 0;
                // Rounded up so that a partial last page counts: 45 rows at 20 per page gives 45 /
                // 20 = 2.25, which becomes 3 pages.
                var totalPages = (int)Math.Ceiling(((double)totalCount / (double)filters.PageSize));

                // PageSize reports the rows actually returned, which can be fewer than the
                // requested size on the last page.
                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = query.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPages
                };
                return new SuccessDataResult<List<FiyatListesiModel>>(query, pageInfo);

            }
            catch (Exception ex)
            {
                // Any failure, including database and conversion errors, is returned as an error
                // result built from the exception.
                return new ErrorDataResult<List<FiyatListesiModel>>(ex);
            }
        }

        private static string InParametreleri(Hashtable ht, SearchModel item, string onEk)
        {
            var parametreler = item.Value.Split(',').Select((s, i) =>
            {
                var ad = string.Format("@{0}_{1}{2}", item.Column, onEk, i);
                ht[ad] = s;
                return ad;
            }).ToList();
            return string.Join(",", parametreler);
        }
    }
}
