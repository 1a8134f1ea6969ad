/*
 * Serves a paged, filtered and sorted list of stock cards over HTTP POST, with each card's stock
 * balance computed from its movements. The token in the route is first resolved to a session, and
 * non-admin users are checked for read permission on stock cards. The body's filter model, or a
 * default one, is then turned into one SQL Server query. Sort and search column names must consist
 * only of word characters before they are spliced into the SQL text, while search values travel as
 * entries in a Hashtable of parameters. The resulting DataTable is mapped row by row into
 * StokModel objects and returned with paging info, and any exception becomes an error result.
 */
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.Models.Stok;
using Newtonsoft.Json;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
        /// <summary>
        /// POST endpoint that carries the session token in the URL path and the filter model in the
        /// JSON body. The body may be omitted, in which case a default first page is served.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/liste")]
        [ResponseType(typeof(List<StokModel>))]
        public IDataResult<List<StokModel>> StokListesi(String token, [FromBody] FilterModel filters)
        {
            // The whole handler sits in one try block, so failures from token lookup, filter
            // building, SQL execution or row mapping all end in the catch at the bottom.
            try
            {
                // Receives the server's message from the token check. That message is passed back
                // to the caller when the token does not resolve to a session.
                var severMsg = "";
                SecurityModel info;
                // TokenKontrol reports through out parameters. A null info is the only signal of
                // failure checked here, and severMsg then explains it.
                Helper.TokenKontrol(token, out severMsg, out info);
                if (info == null)
                    return new ErrorDataResult<List<StokModel>>(true, severMsg);

                // Admin sessions skip the permission lookup entirely.
                if (!info.Admin)
                {
                    // Looks up this user's rights on the "Stok Kart" screen. If no rights record
                    // comes back (null), the request is let through. Access is refused only when a
                    // record exists and its ReadIslem flag is false.
                    var yetkiKontrol = Helper.KullaniciYetkiKontrol(info.KullaniciId, "Stok Kart");
                    if (yetkiKontrol != null && !yetkiKontrol.ReadIslem)
                        return new ErrorDataResult<List<StokModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGoruntulemeYetkisiYok);
                }

                // A missing body is replaced by the first 20 cards ordered by PluNo ascending,
                // with an empty search list.
                if (filters == null)
                {
                    filters = new FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "PluNo",
                        Search = new List<SearchModel>()
                    };
                }

                // Rows to skip for the requested page. For example, Page 3 with PageSize 20 gives
                // (3 - 1) * 20 = 40, so rows 41 to 60 are fetched.
                var _skip = (filters.Page - 1) * filters.PageSize;


                // The sort column is spliced into the SQL text and cannot be a parameter. Anything
                // that is empty or contains a non-word character, such as a space, bracket or
                // quote, falls back to PluNo.
                if (string.IsNullOrEmpty(filters.OrderColumn) || !Regex.IsMatch(filters.OrderColumn, @"^\w+$"))
                {
                    filters.OrderColumn = "PluNo";
                }

                // Collects " AND ..." fragments that are appended after the outer "WHERE 1 = 1".
                // An empty string therefore leaves the outer query unfiltered.
                var searchQuery = "";
                // Produces text such as "PluNo ASC" from the checked column and the name of the
                // Order enum value.
                var orderby = $"{filters.OrderColumn} {filters.Order.ToString()}";


                // Opens the database helper and starts the parameter table. Its keys are SQL
                // parameter names including the leading @, and GetDataTable receives it together
                // with the SQL text.
                var db = new MsSQLDatabase();
                var parameter = new Hashtable();
                // Skip and Take feed the OFFSET and FETCH NEXT clauses at the end of the query.
                parameter["@Skip"] = _skip;
                parameter["@Take"] = filters.PageSize;

                // When a body is sent without a Search list, no search filters are applied.
                foreach (var item in filters.Search ?? new List<SearchModel>())
                {
                    // A search item whose column is null, empty or contains non-word characters is
                    // silently skipped rather than rejected, so the rest of the filters still
                    // apply.
                    if (!Regex.IsMatch(item.Column ?? "", @"^\w+$"))
                        continue;

                    #region akıllı filtreleme

                    // Each operator appends one condition on the outer derived table RP1.
                    // Conditions can therefore target any selected column, including the computed
                    // Bakiye. Parameter names are derived from the column name, and a Hashtable
                    // set overwrites an existing key. So two items on the same column that share a
                    // suffix both compare against the last item's value.
                    switch (item.Operator)
                    {
                        // Plain equality. For example, Column "StokKodu" with Value "A1" gives "
                        // AND StokKodu = @StokKodu" with @StokKodu = "A1".
                        case SearchModel.FilterOperator.Equals:
                            searchQuery += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            parameter["@" + item.Column] = item.Value;
                            break;
                        // Inequality uses the unsuffixed parameter name, the same one used by
                        // Equals, LessThan, LessThanOrEqualTo and Between.
                        case SearchModel.FilterOperator.DoesNotEqual:
                            searchQuery += string.Format(" AND {0} {1} @{2}", item.Column, "!=", item.Column);
                            parameter["@" + item.Column] = item.Value;
                            break;
                        // Upper bound with the unsuffixed name. It pairs with GreaterThan, whose
                        // name ends in _Min, so the two bounds do not collide.
                        case SearchModel.FilterOperator.LessThan:
                            searchQuery += string.Format(" AND {0} {1} @{2}", item.Column, "<", item.Column);
                            parameter["@" + item.Column] = item.Value;
                            break;
                        // The lower bound gets a _Min suffix so a range survives. For example,
                        // SatisFiyat1 > 10 plus SatisFiyat1 < 50 gives " AND SatisFiyat1 >
                        // @SatisFiyat1_Min AND SatisFiyat1 < @SatisFiyat1" with the values 10 and
                        // 50.
                        case SearchModel.FilterOperator.GreaterThan:
                            searchQuery += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">", item.Column);
                            parameter["@" + item.Column + "_Min"] = item.Value;
                            break;
                        // Inclusive upper bound, named like LessThan. It can combine with
                        // GreaterThanOrEqualTo's _Min parameter to form an inclusive range.
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            searchQuery += string.Format(" AND {0} {1} @{2}", item.Column, "<=", item.Column);
                            parameter["@" + item.Column] = item.Value;
                            break;
                        // Inclusive lower bound, sharing the _Min name with GreaterThan.
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            searchQuery += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">=", item.Column);
                            parameter["@" + item.Column + "_Min"] = item.Value;
                            break;
                        // Inclusive range taking Value as the low end and Value2 as the high end.
                        // For example, Pay1 between 1 and 5 gives " AND (Pay1 between @Pay1 AND
                        // @Pay12)".
                        case SearchModel.FilterOperator.Between:
                            searchQuery += string.Format(" AND ({0} {1} @{2} AND @{3}2)", item.Column, "between", item.Column, item.Column);
                            parameter["@" + item.Column] = item.Value;
                            parameter["@" + item.Column + "2"] = item.Value2;
                            break;
                        // Substring match. The value is wrapped in % on both sides and passed as a
                        // parameter, so "kal" matches any text containing "kal".
                        case SearchModel.FilterOperator.Contains:
                            searchQuery += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            parameter["@" + item.Column] = "%" + item.Value + "%";
                            break;
                        // Splits a comma-separated Value into one numbered parameter per element.
                        // For example, GrupKodu "A,B" gives @GrupKodu_0 = "A", @GrupKodu_1 = "B"
                        // and " AND GrupKodu IN (@GrupKodu_0,@GrupKodu_1)". Elements are not
                        // trimmed, so "A, B" sends " B". A null Value throws on Split and ends in
                        // the catch.
                        case SearchModel.FilterOperator.In:
                            {
                                var inValues = item.Value.Split(',');
                                var inNames = inValues.Select((s, i) => $"@{item.Column}_{i}").ToArray();
                                for (var i = 0; i < inValues.Length; i++)
                                    parameter[inNames[i]] = inValues[i];
                                searchQuery += string.Format(" AND {0} {1} ({2})", item.Column, "IN", string.Join(",", inNames));
                            }
                            break;
                        // Same expansion as In, with NOT IN. Its parameters use the same _0, _1
                        // names as In, so In and NotIn on one column overwrite each other's
                        // values.
                        case SearchModel.FilterOperator.NotIn:
                            {
                                var notInValues = item.Value.Split(',');
                                var notInNames = notInValues.Select((s, i) => $"@{item.Column}_{i}").ToArray();
                                for (var i = 0; i < notInValues.Length; i++)
                                    parameter[notInNames[i]] = notInValues[i];
                                searchQuery += string.Format(" AND {0} {1} ({2})", item.Column, "NOT IN", string.Join(",", notInNames));
                            }
                            break;
                        // Prefix match: the value gets a trailing %, so "AB" matches "AB12".
                        case SearchModel.FilterOperator.StartWith:
                            searchQuery += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            parameter["@" + item.Column] = item.Value + "%";
                            break;
                        // Suffix match: the value gets a leading %, so "12" matches "AB12".
                        case SearchModel.FilterOperator.EndWith:
                            searchQuery += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            parameter["@" + item.Column] = "%" + item.Value;
                            break;
                        // Any operator value not listed above is treated as equality.
                        default:
                            searchQuery += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            parameter["@" + item.Column] = item.Value;
                            break;
                    }

                    #endregion
                }



                // Builds the company and branch restriction from the session's codes. It is
                // appended to the inner WHERE, so it limits which cards are read before balances
                // are summed.
                var genelFilter = GetStokGenelFilter(info.SirketKodu, info.SubeKodu);
                // A StokDepo of null or -1 means all depots. Any other value, for example 3, adds
                // " AND StokHareket.DepoKodu = 3" to the ON clause of the movement join. Placing
                // it there, not in WHERE, keeps cards without movements in that depot in the list
                // with a balance of 0.
                string depoFilter = filters.StokDepo == null || filters.StokDepo == -1 ? "" : $" AND StokHareket.DepoKodu = {filters.StokDepo}";
                // The inner query joins each card to its optional extra fields and its movements,
                // grouping by every selected card column so that one row per card carries Bakiye.
                // Bakiye adds Miktar for GcKod 'G' and subtracts it for every other code:
                // movements G 10 and C 3 give 7, and no movements give 0 through isnull. The outer
                // query over RP1 applies the search, sort and paging. COUNT(*) OVER() is evaluated
                // before OFFSET/FETCH, so each returned row holds the total number of matching
                // cards.
                var sql = $@"select totalCount = COUNT(*) OVER(),* from (
                                    SELECT 
                                        StokKarti.[PluNo]
                                       ,StokKarti.[StokKodu]
                                       ,StokKarti.[StokAdi]
                                       ,StokKarti.[GrupKodu]
                                       ,StokKarti.[Kod1]
                                       ,StokKarti.[Kod2]
                                       ,StokKarti.[Kod3]
                                       ,StokKarti.[Kod4]
                                       ,StokKarti.[Kod5]
                                       ,StokKarti.[OlcuBirim1]
                                       ,StokKarti.[OlcuBirim2]
                                       ,StokKarti.[Pay1]
                                       ,StokKarti.[Payda1]
                                       ,StokKarti.[OlcuBirim3]
                                       ,StokKarti.[Pay2]
                                       ,StokKarti.[Payda2]
                                       ,StokKarti.[AzemiStok]
                                       ,StokKarti.[AsgariStok]
                                       ,StokKarti.[SatisFiyat1]
                                       ,StokKarti.[SatisFiyat2]
                                       ,StokKarti.[SatisFiyat3]
                                       ,StokKarti.[SatisFiyat4]
                                       ,StokKarti.[SatisDovizTipi]
                                       ,StokKarti.[SatisDovizFiyat]
                                       ,StokKarti.[AlisDovizTipi]
                                       ,StokKarti.[AlisDovizFiyat]
                                       ,StokKarti.[SatisKdvOran]
                                       ,StokKarti.[AlisKdvOran]
                                       ,StokKarti.[DepoKodu]
                                       ,StokKarti.[Barkod1]
                                       ,StokKarti.[Barkod2]
                                       ,StokKarti.[Barkod3]
                                       ,StokKarti.[AlisFiyat1]
                                       ,StokKarti.[AlisFiyat2]
                                       ,StokKarti.[AlisFiyat3]
                                       ,StokKarti.[AlisFiyat4]
                                       ,StokKarti.[GirisSeri]
                                       ,StokKarti.[CikisSeri]
                                       ,StokKarti.[SeriBakiye]
                                       ,StokKarti.[SeriMiktar]
                                       ,StokKarti.[Tartili]
                                       ,StokKarti.[KayitTarihi]
                                       ,StokKarti.[KayitYapan]
                                       ,StokKarti.[DuzeltmeTarihi]
                                       ,StokKarti.[DuzeltmeYapan]
                                       ,StokKarti.[Aktarildi]
                                       ,StokKarti.[YazarkasaAktarildi]
                                       ,StokKarti.[Sira]
                                       ,StokKarti.[BiletMi]
                                       ,StokKarti.[BiletTipi]
                                       ,StokKarti.[BiletGecisCarpan]
                                       ,StokKarti.[RiskAdedi]
                                       ,StokKarti.[RiskSuresi]
                                       ,StokKarti.[EksiBakiyeKisit]
                                       ,StokKarti.[SirketKodu]
                                       ,StokKarti.[SubeKodu]
                                       ,StokKarti.[UreticiKodu]
                                       ,StokKarti.[YazarkasaDepartman]
                                       ,StokKarti.[ToptanSatisKdvOrani]
                                       ,StokKarti.[ToptanAlisKdvOrani]
                                       ,StokKarti.[KarmaKoli]
                                       ,StokKarti.[Puan]
                                       ,StokKarti.[Aktif]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha1]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha2]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha3]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha4]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha5]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha6]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha7]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha8]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha9]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha1]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha2]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha3]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha4]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha5]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha6]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha7]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha8]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha9]
                                       ,isnull(sum(case when StokHareket.GcKod = 'G' then StokHareket.Miktar else -StokHareket.Miktar end), 0) as Bakiye
                                  FROM [dbo].[StokKarti] WITH(NOLOCK) 
                                  LEFT JOIN [dbo].[StokKartiEk] WITH(NOLOCK) ON StokKarti.StokKodu = StokKartiEk.StokKodu
                                  LEFT JOIN [dbo].[StokHareket] WITH(NOLOCK) ON StokKarti.StokKodu = StokHareket.StokKodu {depoFilter}
                                  WHERE 1 = 1 {genelFilter}
                                  group by StokKarti.[PluNo]
                                     ,StokKarti.[StokKodu]
                                     ,StokKarti.[StokAdi]
                                     ,StokKarti.[GrupKodu]
                                     ,StokKarti.[Kod1]
                                     ,StokKarti.[Kod2]
                                     ,StokKarti.[Kod3]
                                     ,StokKarti.[Kod4]
                                     ,StokKarti.[Kod5]
                                     ,StokKarti.[OlcuBirim1]
                                     ,StokKarti.[OlcuBirim2]
                                     ,StokKarti.[Pay1]
                                     ,StokKarti.[Payda1]
                                     ,StokKarti.[OlcuBirim3]
                                     ,StokKarti.[Pay2]
                                     ,StokKarti.[Payda2]
                                     ,StokKarti.[AzemiStok]
                                     ,StokKarti.[AsgariStok]
                                     ,StokKarti.[SatisFiyat1]
                                     ,StokKarti.[SatisFiyat2]
                                     ,StokKarti.[SatisFiyat3]
                                     ,StokKarti.[SatisFiyat4]
                                     ,StokKarti.[SatisDovizTipi]
                                     ,StokKarti.[SatisDovizFiyat]
                                     ,StokKarti.[AlisDovizTipi]
                                     ,StokKarti.[AlisDovizFiyat]
                                     ,StokKarti.[SatisKdvOran]
                                     ,StokKarti.[AlisKdvOran]
                                     ,StokKarti.[DepoKodu]
                                     ,StokKarti.[Barkod1]
                                     ,StokKarti.[Barkod2]
                                     ,StokKarti.[Barkod3]
                                     ,StokKarti.[AlisFiyat1]
                                     ,StokKarti.[AlisFiyat2]
                                     ,StokKarti.[AlisFiyat3]
                                     ,StokKarti.[AlisFiyat4]
                                     ,StokKarti.[GirisSeri]
                                     ,StokKarti.[CikisSeri]
                                     ,StokKarti.[SeriBakiye]
                                     ,StokKarti.[SeriMiktar]
                                     ,StokKarti.[Tartili]
                                     ,StokKarti.[KayitTarihi]
                                     ,StokKarti.[KayitYapan]
                                     ,StokKarti.[DuzeltmeTarihi]
                                     ,StokKarti.[DuzeltmeYapan]
                                     ,StokKarti.[Aktarildi]
                                     ,StokKarti.[YazarkasaAktarildi]
                                     ,StokKarti.[Sira]
                                     ,StokKarti.[BiletMi]
                                     ,StokKarti.[BiletTipi]
                                     ,StokKarti.[BiletGecisCarpan]
                                     ,StokKarti.[RiskAdedi]
                                     ,StokKarti.[RiskSuresi]
                                     ,StokKarti.[EksiBakiyeKisit]
                                     ,StokKarti.[SirketKodu]
                                     ,StokKarti.[SubeKodu]
                                     ,StokKarti.[UreticiKodu]
                                     ,StokKarti.[YazarkasaDepartman]
                                     ,StokKarti.[ToptanSatisKdvOrani]
                                     ,StokKarti.[ToptanAlisKdvOrani]
                                     ,StokKarti.[KarmaKoli]
                                     ,StokKarti.[Puan]
                                     ,StokKarti.[Aktif]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha1]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha2]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha3]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha4]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha5]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha6]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha7]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha8]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha9]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha1]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha2]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha3]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha4]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha5]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha6]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha7]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha8]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha9]) AS RP1
                                  WHERE 1 = 1 {searchQuery}
                                  order by {orderby}
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                // Runs the query with the collected parameters. All filtered cards are counted,
                // but only the requested page of rows is returned.
                var dt = db.GetDataTable(sql, parameter);

                // Maps each row into a StokModel. Convert.ToString turns a database NULL into an
                // empty string, which the IsNullOrEmpty checks use to spot NULLs. DepoKodu and the
                // numeric extra fields then become 0, while the dates and Sira become null. Extra
                // fields are NULL whenever a card has no StokKartiEk row, so the text ones become
                // empty strings. Columns converted directly with no NULL check throw on NULL, and
                // the catch turns that into an error result.
                var model = dt.AsEnumerable().Select(s => new StokModel()
                {
                    PluNo = Convert.ToInt32(s["PluNo"]),
                    StokKodu = Convert.ToString(s["StokKodu"]),
                    StokAdi = Convert.ToString(s["StokAdi"]),
                    GrupKodu = Convert.ToString(s["GrupKodu"]),
                    Kod1 = Convert.ToString(s["Kod1"]),
                    Kod2 = Convert.ToString(s["Kod2"]),
                    Kod3 = Convert.ToString(s["Kod3"]),
                    Kod4 = Convert.ToString(s["Kod4"]),
                    Kod5 = Convert.ToString(s["Kod5"]),
                    OlcuBirim1 = Convert.ToString(s["OlcuBirim1"]),
                    OlcuBirim2 = Convert.ToString(s["OlcuBirim2"]),
                    Pay1 = Convert.ToDecimal(s["Pay1"]),
                    Payda1 = Convert.ToDecimal(s["Payda1"]),
                    OlcuBirim3 = Convert.ToString(s["OlcuBirim3"]),
                    Pay2 = Convert.ToDecimal(s["Pay2"]),
                    Payda2 = Convert.ToDecimal(s["Payda2"]),
                    AzemiStok = Convert.ToDecimal(s["AzemiStok"]),
                    AsgariStok = Convert.ToDecimal(s["AsgariStok"]),
                    SatisFiyat1 = Convert.ToDecimal(s["SatisFiyat1"]),
                    SatisFiyat2 = Convert.ToDecimal(s["SatisFiyat2"]),
                    SatisFiyat3 = Convert.ToDecimal(s["SatisFiyat3"]),
                    SatisFiyat4 = Convert.ToDecimal(s["SatisFiyat4"]),
                    SatisDovizTipi = Convert.ToByte(s["SatisDovizTipi"]),
                    SatisDovizFiyat = Convert.ToDecimal(s["SatisDovizFiyat"]),
                    AlisDovizTipi = Convert.ToByte(s["AlisDovizTipi"]),
                    AlisDovizFiyat = Convert.ToDecimal(s["AlisDovizFiyat"]),
                    SatisKdvOran = Convert.ToDecimal(s["SatisKdvOran"]),
                    AlisKdvOran = Convert.ToDecimal(s["AlisKdvOran"]),
                    DepoKodu = string.IsNullOrEmpty(Convert.ToString(s["DepoKodu"])) ? Convert.ToInt16(0) : Convert.ToInt16(s["DepoKodu"]),
                    Barkod1 = Convert.ToString(s["Barkod1"]),
                    Barkod2 = Convert.ToString(s["Barkod2"]),
                    Barkod3 = Convert.ToString(s["Barkod3"]),
                    AlisFiyat1 = Convert.ToDecimal(s["AlisFiyat1"]),
                    AlisFiyat2 = Convert.ToDecimal(s["AlisFiyat2"]),
                    AlisFiyat3 = Convert.ToDecimal(s["AlisFiyat3"]),
                    AlisFiyat4 = Convert.ToDecimal(s["AlisFiyat4"]),
                    GirisSeri = Convert.ToString(s["GirisSeri"]),
                    CikisSeri = Convert.ToString(s["CikisSeri"]),
                    SeriBakiye = Convert.ToString(s["SeriBakiye"]),
                    SeriMiktar = Convert.ToString(s["SeriMiktar"]),
                    Tartili = Convert.ToBoolean(s["Tartili"]),
                    KayitTarihi = string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? null : (DateTime?)Convert.ToDateTime(s["KayitTarihi"]),
                    KayitYapan = Convert.ToString(s["KayitYapan"]),
                    DuzeltmeTarihi = string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? null : (DateTime?)Convert.ToDateTime(s["DuzeltmeTarihi"]),
                    DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                    Aktarildi = Convert.ToBoolean(s["Aktarildi"]),
                    YazarkasaAktarildi = Convert.ToBoolean(s["YazarkasaAktarildi"]),
                    Sira = string.IsNullOrEmpty(Convert.ToString(s["Sira"])) ? null : (int?)Convert.ToInt32(s["Sira"]),
                    BiletMi = Convert.ToBoolean(s["BiletMi"]),
                    BiletTipi = Convert.ToString(s["BiletTipi"]),
                    BiletGecisCarpan = Convert.ToInt32(s["BiletGecisCarpan"]),
                    RiskAdedi = Convert.ToInt32(s["RiskAdedi"]),
                    RiskSuresi = Convert.ToInt32(s["RiskSuresi"]),
                    EksiBakiyeKisit = Convert.ToDecimal(s["EksiBakiyeKisit"]),
                    SirketKodu = Convert.ToInt32(s["SirketKodu"]),
                    SubeKodu = Convert.ToInt32(s["SubeKodu"]),
                    UreticiKodu = Convert.ToString(s["UreticiKodu"]),
                    YazarkasaDepartman = Convert.ToInt32(s["YazarkasaDepartman"]),
                    ToptanSatisKdvOrani = Convert.ToDecimal(s["ToptanSatisKdvOrani"]),
                    ToptanAlisKdvOrani = Convert.ToDecimal(s["ToptanAlisKdvOrani"]),
                    KarmaKoli = Convert.ToBoolean(s["KarmaKoli"]),
                    Puan = Convert.ToInt32(s["Puan"]),
                    Aktif = Convert.ToBoolean(s["Aktif"]),
                    KullaniciTanimliAlfaSaha1 = Convert.ToString(s["KullaniciTanimliAlfaSaha1"]),
                    KullaniciTanimliAlfaSaha2 = Convert.ToString(s["KullaniciTanimliAlfaSaha2"]),
                    KullaniciTanimliAlfaSaha3 = Convert.ToString(s["KullaniciTanimliAlfaSaha3"]),
                    KullaniciTanimliAlfaSaha4 = Convert.ToString(s["KullaniciTanimliAlfaSaha4"]),
                    KullaniciTanimliAlfaSaha5 = Convert.ToString(s["KullaniciTanimliAlfaSaha5"]),
                    KullaniciTanimliAlfaSaha6 = Convert.ToString(s["KullaniciTanimliAlfaSaha6"]),
                    KullaniciTanimliAlfaSaha7 = Convert.ToString(s["KullaniciTanimliAlfaSaha7"]),
                    KullaniciTanimliAlfaSaha8 = Convert.ToString(s["KullaniciTanimliAlfaSaha8"]),
                    KullaniciTanimliAlfaSaha9 = Convert.ToString(s["KullaniciTanimliAlfaSaha9"]),
                    KullaniciTanimliNumericSaha1 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha1"])) ? 0.0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha1"]),
                    KullaniciTanimliNumericSaha2 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha2"])) ? 0.0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha2"]),
                    KullaniciTanimliNumericSaha3 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha3"])) ? 0.0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha3"]),
                    KullaniciTanimliNumericSaha4 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha4"])) ? 0.0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha4"]),
                    KullaniciTanimliNumericSaha5 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha5"])) ? 0.0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha5"]),
                    KullaniciTanimliNumericSaha6 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha6"])) ? 0.0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha6"]),
                    KullaniciTanimliNumericSaha7 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha7"])) ? 0.0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha7"]),
                    KullaniciTanimliNumericSaha8 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha8"])) ? 0.0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha8"]),
                    KullaniciTanimliNumericSaha9 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha9"])) ? 0.0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha9"]),
                    Bakiye = Convert.ToDecimal(s["Bakiye"])

                }).ToList();

                // The total is read from the first returned row. When the requested page lies past
                // the last match, no rows come back and the total reads as 0.
                var toplamKayit = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // Rounds the page count up. For example, 45 matches with PageSize 20 gives 45 / 20
                // = 2.25, which becomes 3 pages.
                var sayfaSayisi = (int)Math.Ceiling(((double)toplamKayit / (double)filters.PageSize));
                // PageSize here reports how many rows this page actually holds, not the size that
                // was requested. On a last page with 5 rows it is 5.
                var resultModel = new PageInfoDto()
                {
                    CurrentPage = filters.Page,
                    PageSize = model.Count,
                    TotalCount = toplamKayit,
                    TotalPage = sayfaSayisi
                };

                // Returns the mapped page together with its paging information.
                return new SuccessDataResult<List<StokModel>>(model, resultModel);

            }
            catch (Exception e)
            {
                // Any exception raised anywhere above is returned as an error result built from
                // the exception, instead of propagating out of the action.
                return new ErrorDataResult<List<StokModel>>(e);
            }
        }
    }
}
