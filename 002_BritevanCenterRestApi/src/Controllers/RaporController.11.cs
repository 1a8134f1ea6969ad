/*
 * Serves the Cari Hareket Raporu endpoint of RaporController. A POST with a token and an optional
 * RaporFilter either returns the filter fields the client should show, or runs the report and
 * returns one page of rows with column metadata and totals. Control passes through the token and
 * permission checks, then defaults for a missing filter. The Search list then becomes a
 * parameterized AND chain (whereAdded), and the FilterParameters key/value pairs become a second
 * clause set (whereAdded2, joinAdded2). Both private helpers write numbered IN-list parameters
 * into params1, the one Hashtable every query of the request runs with.
 */
using Britevan.Center.RestApi.Models.Rapor;
using Britevan.Center.RestApi.Results;
using Newtonsoft.Json;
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
    public partial class RaporController : ApiController
    {
        /// <summary>
        /// Returns a Filter response when FilterParameters is empty and a Report response
        /// otherwise. A failed token check, a failed permission check or any exception comes back
        /// as ErrorDataResult instead.
        /// </summary>
        [HttpPost]
        [Route("api/rapor/{token}/cari-raporlar/cari-hareket-raporu")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> CariHareketRaporu(string token, [FromBody] RaporFilter filter)
        {
            try
            {
                string response = "";
                Models.Kernel.SecurityModel model;
                // TokenKontrol reports through its out parameters. The code treats a null model as
                // a failed check and returns response as the error text.
                Helper.TokenKontrol(token, out response, out model);
                if (model == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, response);
                }
                Models.Kernel.YetkiModel yetki = null;
                if (!model.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(model.KullaniciId, "Cari Hareket Raporu");
                    // Admins skip the lookup entirely. For other users, only a permission record
                    // whose ReadIslem is false blocks the call; when KullaniciYetkiKontrol returns
                    // null the request goes on.
                    if (yetki != null && !yetki.ReadIslem)
                    {
                        return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                    }
                }

                // One database object serves the probe, page and sum queries of this request.
                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable params1 = new Hashtable();

                // A missing body gets page 1 of 20 rows, ascending, with no search and no
                // FilterParameters, which leads to the filter-definition response further down.
                if (filter == null)
                {
                    filter = new RaporFilter()
                    {
                        Filter = new Models.Genel.FilterModel()
                        {
                            Page = 1,
                            PageSize = 20,
                            Order = Models.Genel.FilterModel.OrderBy.ASC,
                            OrderColumn = "",
                            Search = new List<Models.Genel.SearchModel>(),
                        },
                        FilterParameters = new List<RaporFilterParameters>()
                    };
                }
                else if (filter.Filter == null)
                {
                    // Only Filter is filled here. If the body carries Filter but no
                    // FilterParameters list, the Count check below throws and the catch returns
                    // that as an error result.
                    filter.Filter = new Models.Genel.FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = Models.Genel.FilterModel.OrderBy.ASC,
                        OrderColumn = "",
                        Search = new List<Models.Genel.SearchModel>(),
                    };
                }

                // Rows to skip for the OFFSET clause: page 3 with 20 rows per page gives (3 - 1) *
                // 20 = 40.
                int skip = (filter.Filter.Page - 1) * filter.Filter.PageSize;
                string whereAdded = "";
                string order = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());
                //FilterModel Search
                params1 = new Hashtable();
                // @Skip and @Take feed OFFSET/FETCH in the paged query. params1 is the single
                // parameter set for every query this request runs, so each name added below shares
                // one namespace with all the others.
                params1["@Skip"] = skip;
                params1["@Take"] = filter.Filter.PageSize;

                // Each Search item adds one " AND column op @param" piece to whereAdded. It is
                // applied to the outer report row set (aliased SRP1), not inside the unioned
                // subqueries, so it filters DEVİR and movement rows alike.
                foreach (var item in filter.Filter.Search)
                {
                    // Column names go into the SQL text directly. Items whose Column is not one or
                    // more word characters (letters, digits, underscore) are dropped without
                    // notice; a null Column counts as empty and is dropped too.
                    if (!Regex.IsMatch(item.Column ?? "", @"^\w+$"))
                    {
                        continue;
                    }
                    switch (item.Operator)
                    {
                        case Models.Genel.SearchModel.FilterOperator.Equals:
                            // The parameter name repeats the column name, so two Equals items on
                            // the same column share @Column and the later value wins in params1.
                            whereAdded += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            params1["@" + item.Column] = item.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.DoesNotEqual:
                            whereAdded += string.Format(" AND {0} {1} @{2}", item.Column, "!=", item.Column);
                            params1["@" + item.Column] = item.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.LessThan:
                            whereAdded += string.Format(" AND {0} {1} @{2}", item.Column, "<", item.Column);
                            params1["@" + item.Column] = item.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.GreaterThan:
                            // The _Min suffix keeps lower bounds apart from the plain @Column used
                            // by upper bounds. Borc > 10 plus Borc < 100 yields @Borc_Min = 10 and
                            // @Borc = 100 with no clash.
                            whereAdded += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">", item.Column);
                            params1["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.LessThanOrEqualTo:
                            whereAdded += string.Format(" AND {0} {1} @{2}", item.Column, "<=", item.Column);
                            params1["@" + item.Column] = item.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            whereAdded += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">=", item.Column);
                            params1["@" + item.Column + "_Min"] = item.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.Between:
                            // Between binds Value to @Column and Value2 to @Column2, e.g. Tarih
                            // between @Tarih and @Tarih2.
                            whereAdded += string.Format(" AND ({0} {1} @{2} AND @{3}2)", item.Column, "between", item.Column, item.Column);
                            params1["@" + item.Column] = item.Value;
                            params1["@" + item.Column + "2"] = item.Value2;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.Contains:
                            whereAdded += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            // Value is wrapped in % on both sides; StartWith and EndWith below
                            // emit the same LIKE but put % only after or only before the value.
                            params1["@" + item.Column] = "%" + item.Value + "%";
                            break;
                        case Models.Genel.SearchModel.FilterOperator.In:
                            // Burası için kullanıcı, Value a x,y,z gibi değer girmesi gerekir
                            whereAdded += string.Format(" AND {0} {1} ({2})", item.Column, "IN", CariHareketInListesi("@" + item.Column + "_In", item.Value.Split(','), params1));
                            break;
                        case Models.Genel.SearchModel.FilterOperator.NotIn:
                            // NotIn uses the _NotIn prefix, so In and NotIn items on the same
                            // column get separate parameter names.
                            whereAdded += string.Format(" AND {0} {1} ({2})", item.Column, "NOT IN", CariHareketInListesi("@" + item.Column + "_NotIn", item.Value.Split(','), params1));
                            break;
                        case Models.Genel.SearchModel.FilterOperator.StartWith:
                            whereAdded += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            params1["@" + item.Column] = item.Value + "%";
                            break;
                        case Models.Genel.SearchModel.FilterOperator.EndWith:
                            whereAdded += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
                            params1["@" + item.Column] = "%" + item.Value;
                            break;
                        default:
                            // Operators without their own case fall back to equality with @Column.
                            whereAdded += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
                            params1["@" + item.Column] = item.Value;
                            break;
                    }
                }

                // Without Tarih1/Tarih2 the report covers 1 January to 31 December of the current
                // year. These strings are parsed by Convert.ToDateTime, which follows the current
                // culture's date format.
                DateTime tarihDefault1 = Convert.ToDateTime(string.Format("01.01.{0}", DateTime.Now.Year));
                DateTime tarihDefault2 = Convert.ToDateTime(string.Format("31.12.{0}", DateTime.Now.Year));
                // Due-date bounds stay null unless sent; the VadeTarihi filter below is only added
                // when both have a value.
                DateTime? vadeTarihDefault1 = null;
                DateTime? vadeTarihDefault2 = null;

                // Empty strings mean no filter. Each text parameter below is applied only when
                // non-empty, and range parameters only when both ends are non-empty.
                string cariKodu1 = "";
                string cariKodu2 = "";
                string GrupKodu = "";
                string Kod1 = "";
                string Kod2 = "";
                string Kod3 = "";
                string Kod4 = "";
                string Kod5 = "";
                bool IrsaliyelerHaricDokulsun = false;
                string ProjeKodu1 = "", ProjeKodu2 = "";
                string PlasyerKodu1 = "", PlasyerKodu2 = "";
                bool SubelerDahil = false;
                bool SifirBakiyelilerDahilEdilsin = false;
                bool SonFaturaOdemeTarihiBasilsin = false;
                // At most one of these flags becomes true, since they all come from the single
                // CariTip value.
                bool TipAlici = false, TipSatici = false, TipToptanci = false, TipMustahsil = false, TipKefil = false, TipDiger = false;
                //Filtre parametreleri
                if (filter.FilterParameters.Count > 0)
                {
                    // Each key is looked up with FirstOrDefault, so a duplicated key uses its
                    // first entry and an absent key keeps the default above. Convert.ToDateTime
                    // throws on text it cannot parse, and the catch turns that into an error
                    // result.
                    var tarih1 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Tarih1");
                    if (tarih1 != null)
                    {
                        tarihDefault1 = Convert.ToDateTime(tarih1.Value);
                    }
                    var tarih2 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Tarih2");
                    if (tarih2 != null)
                    {
                        tarihDefault2 = Convert.ToDateTime(tarih2.Value);
                    }
                    var vadeTarih1 = filter.FilterParameters.FirstOrDefault(q => q.Key == "VadeTarih1");
                    if (vadeTarih1 != null)
                    {
                        vadeTarihDefault1 = Convert.ToDateTime(vadeTarih1.Value);
                    }
                    var vadeTarih2 = filter.FilterParameters.FirstOrDefault(q => q.Key == "VadeTarih2");
                    if (vadeTarih2 != null)
                    {
                        vadeTarihDefault2 = Convert.ToDateTime(vadeTarih2.Value);
                    }
                    var cariKodu_1 = filter.FilterParameters.FirstOrDefault(q => q.Key == "CariKodu1");
                    if (cariKodu_1 != null)
                    {
                        cariKodu1 = cariKodu_1.Value;
                    }
                    var CariKodu_2 = filter.FilterParameters.FirstOrDefault(q => q.Key == "CariKodu2");
                    if (CariKodu_2 != null)
                    {
                        cariKodu2 = CariKodu_2.Value;
                    }
                    var pGrupKodu = filter.FilterParameters.FirstOrDefault(q => q.Key == "GrupKodu");
                    if (pGrupKodu != null)
                    {
                        GrupKodu = pGrupKodu.Value;
                    }
                    var pKod1 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod1");
                    if (pKod1 != null)
                    {
                        Kod1 = pKod1.Value;
                    }
                    var pKod2 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod2");
                    if (pKod2 != null)
                    {
                        Kod2 = pKod2.Value;
                    }
                    var pKod3 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod3");
                    if (pKod3 != null)
                    {
                        Kod3 = pKod3.Value;
                    }
                    var pKod4 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod4");
                    if (pKod4 != null)
                    {
                        Kod4 = pKod4.Value;
                    }
                    var pKod5 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod5");
                    if (pKod5 != null)
                    {
                        Kod5 = pKod5.Value;
                    }
                    var pHgdls = filter.FilterParameters.FirstOrDefault(q => q.Key == "IrsaliyelerHaricDokulsun");
                    if (pHgdls != null)
                    {
                        IrsaliyelerHaricDokulsun = Convert.ToBoolean(pHgdls.Value);
                    }
                    var pProjeKodu1 = filter.FilterParameters.FirstOrDefault(q => q.Key == "ProjeKodu1");
                    if (pProjeKodu1 != null)
                    {
                        ProjeKodu1 = pProjeKodu1.Value;
                    }
                    var pProjeKodu2 = filter.FilterParameters.FirstOrDefault(q => q.Key == "ProjeKodu2");
                    if (pProjeKodu2 != null)
                    {
                        ProjeKodu2 = pProjeKodu2.Value;
                    }
                    var pPlasiyerKodu1 = filter.FilterParameters.FirstOrDefault(q => q.Key == "PlasiyerKodu1");
                    if (pPlasiyerKodu1 != null)
                    {
                        PlasyerKodu1 = pPlasiyerKodu1.Value;
                    }
                    var pPlasiyerKodu2 = filter.FilterParameters.FirstOrDefault(q => q.Key == "PlasiyerKodu2");
                    if (pPlasiyerKodu2 != null)
                    {
                        PlasyerKodu2 = pPlasiyerKodu2.Value;
                    }
                    var pSubelerDahil = filter.FilterParameters.FirstOrDefault(q => q.Key == "SubelerDahil");
                    if (pSubelerDahil != null)
                    {
                        // Convert.ToBoolean accepts "true" or "false" in any letter case and
                        // returns false for null; other text throws.
                        SubelerDahil = Convert.ToBoolean(pSubelerDahil.Value);
                    }
                    var pSifirBakiyelilerDahilEdilsin = filter.FilterParameters.FirstOrDefault(q => q.Key == "SifirBakiyelilerDahilEdilsin");
                    if (pSifirBakiyelilerDahilEdilsin != null)
                    {
                        SifirBakiyelilerDahilEdilsin = Convert.ToBoolean(pSifirBakiyelilerDahilEdilsin.Value);
                    }
                    var pSonFaturaOdemeTarihiBasilsin = filter.FilterParameters.FirstOrDefault(q => q.Key == "SonFaturaOdemeTarihiBasilsin");
                    if (pSonFaturaOdemeTarihiBasilsin != null)
                    {
                        SonFaturaOdemeTarihiBasilsin = Convert.ToBoolean(pSonFaturaOdemeTarihiBasilsin.Value);
                    }
                    var pCariTip = filter.FilterParameters.FirstOrDefault(q => q.Key == "CariTip");
                    if (pCariTip != null)
                    {
                        // Each comparison needs the exact label from the CariTip combo built
                        // further down. "Hepsi" or any other text leaves all flags false and adds
                        // no CariTipi condition.
                        TipAlici = pCariTip.Value == "Alıcı";
                        TipSatici = pCariTip.Value == "Satıcı";
                        TipToptanci = pCariTip.Value == "Toptancı";
                        TipDiger = pCariTip.Value == "Diğer";
                        TipKefil = pCariTip.Value == "Kefil";
                        TipMustahsil = pCariTip.Value == "Müstahsil";
                    }
                }

                // whereAdded2 filters the movement rows (c1) and card fields (ck) in both union
                // branches, while joinAdded2 narrows the c2 rows that feed the running balance.
                // Each condition is appended as an AND piece after WHERE 1=1.
                string whereAdded2 = @" WHERE 1=1 ";
                string joinAdded2 = "";
                string tarihilk = string.Format("{0:yyyy-MM-dd}", tarihDefault1);
                string tarihson = string.Format("{0:yyyy-MM-dd}", tarihDefault2);
                // Dates are written as yyyy-MM-dd literals. The exact text of this clause is
                // matched later by string.Replace to build the opening-balance filter, so its
                // wording must stay in step with that Replace call.
                whereAdded2 += @"AND c1.Tarih BETWEEN '" + @tarihilk + "' AND '" + @tarihson + "'";

                // A CariKodu range applies only when both ends are given; one end alone is
                // ignored.
                if (!string.IsNullOrEmpty(cariKodu1) && !string.IsNullOrEmpty(cariKodu2))
                {
                    whereAdded2 += @"AND c1.CariKodu BETWEEN @pCariKodu1 AND @pCariKodu2 ";
                    params1["@pCariKodu1"] = cariKodu1;
                    params1["@pCariKodu2"] = cariKodu2;
                }

                if (!string.IsNullOrEmpty(GrupKodu))
                {
                    // CariHareketKodListesi turns a list such as ('X','Y') into
                    // (@pGrupKodu_0,@pGrupKodu_1) and stores the values in params1. The distinct
                    // prefix per field keeps GrupKodu and Kod1–Kod5 parameters from clashing.
                    whereAdded2 += @"AND ck.GrupKodu IN " + CariHareketKodListesi("@pGrupKodu_", GrupKodu, params1);
                }

                if (!string.IsNullOrEmpty(Kod1))
                {
                    whereAdded2 += @"AND ck.Kod1 IN " + CariHareketKodListesi("@pKod1_", Kod1, params1);
                }

                if (!string.IsNullOrEmpty(Kod2))
                {
                    whereAdded2 += @"AND ck.Kod2 IN " + CariHareketKodListesi("@pKod2_", Kod2, params1);
                }

                if (!string.IsNullOrEmpty(Kod3))
                {
                    whereAdded2 += @"AND ck.Kod3 IN " + CariHareketKodListesi("@pKod3_", Kod3, params1);
                }

                if (!string.IsNullOrEmpty(Kod4))
                {
                    whereAdded2 += @"AND ck.Kod4 IN " + CariHareketKodListesi("@pKod4_", Kod4, params1);
                }

                if (!string.IsNullOrEmpty(Kod5))
                {
                    whereAdded2 += @"AND ck.Kod5 IN " + CariHareketKodListesi("@pKod5_", Kod5, params1);
                }

                // These checks are independent, but because the CariTip parsing sets at most one
                // flag, at most one CariTipi condition is added.
                if (TipAlici)
                {
                    whereAdded2 += @"AND ck.CariTipi = 'A'";
                }

                if (TipSatici)
                {
                    whereAdded2 += @"AND ck.CariTipi = 'S'";
                }

                if (TipToptanci)
                {
                    whereAdded2 += @"AND ck.CariTipi = 'T'";
                }

                if (TipDiger)
                {
                    whereAdded2 += @"AND ck.CariTipi = 'D'";
                }

                if (TipKefil)
                {
                    whereAdded2 += @"AND ck.CariTipi = 'K'";
                }

                if (TipMustahsil)
                {
                    whereAdded2 += @"AND ck.CariTipi = 'M'";
                }

                // Vade, proje, plasiyer and branch conditions go to both c1 and c2, so the running
                // balance only sums movements that pass the same filters. The report date range is
                // not copied to c2, so movements before Tarih1 still count toward the balance.
                if (vadeTarihDefault1.HasValue && vadeTarihDefault2.HasValue)
                {
                    string vadetarihilk = string.Format("{0:yyyy-MM-dd}", vadeTarihDefault1);
                    string vadetarihson = string.Format("{0:yyyy-MM-dd}", vadeTarihDefault2);
                    whereAdded2 += @"AND c1.VadeTarihi BETWEEN '" + @vadetarihilk + "' AND '" + @vadetarihson + "'";
                    joinAdded2 += @" AND c2.VadeTarihi BETWEEN '" + @vadetarihilk + "' AND '" + @vadetarihson + "'";
                }

                // Both ends are needed; the same two parameters are reused in the c2 join
                // condition, so one params1 entry serves both places.
                if (!string.IsNullOrEmpty(ProjeKodu1) && !string.IsNullOrEmpty(ProjeKodu2))
                {
                    whereAdded2 += @"AND c1.ProjeKodu BETWEEN @pProjeKodu1 AND @pProjeKodu2 ";
                    params1["@pProjeKodu1"] = ProjeKodu1;
                    params1["@pProjeKodu2"] = ProjeKodu2;
                    joinAdded2 += @" AND c2.ProjeKodu BETWEEN @pProjeKodu1 AND @pProjeKodu2 ";
                }

                if (!string.IsNullOrEmpty(PlasyerKodu1) && !string.IsNullOrEmpty(PlasyerKodu2))
                {
                    whereAdded2 += @"AND c1.PlasiyerKodu BETWEEN @pPlasiyerKodu1 AND @pPlasiyerKodu2 ";
                    params1["@pPlasiyerKodu1"] = PlasyerKodu1;
                    params1["@pPlasiyerKodu2"] = PlasyerKodu2;
                    joinAdded2 += @" AND c2.PlasiyerKodu BETWEEN @pPlasiyerKodu1 AND @pPlasiyerKodu2 ";
                }

                // Unless SubelerDahil is true, rows are limited to the caller's SirketKodu and
                // SubeKodu from the security model, on both c1 and c2.
                if (!SubelerDahil)
                {
                    whereAdded2 += @"AND c1.SirketKodu = " + model.SirketKodu + " AND c1.SubeKodu = " + model.SubeKodu + "";
                    joinAdded2 += @" AND c2.SirketKodu = " + model.SirketKodu + " AND c2.SubeKodu = " + model.SubeKodu + " ";
                }

                // The first branch makes one DEVİR row per CariKodu, summing Borc and Alacak of
                // matching movements before the start date. Its filter is whereAdded2 with the
                // date-range clause replaced by Tarih < start; a cari with no earlier movement
                // gets no DEVİR row. The second branch lists movements in range, and its Bakiye
                // sums c2 rows of the same CariKodu whose rowId is not greater, giving a running
                // balance. Rows Borc 100, Alacak 30, Borc 50 give Bakiye 100, 70, 120.
                string sqlDynamic = string.Format(@"select Id,CariIsim,Tarih,Tip,FisNo,Aciklama,VadeTarihi,Borc,Alacak,Bakiye,DovizTuru,DovizTutar,PlasiyerKodu,ProjeKodu,CariKodu from (
                                    SELECT                                     	  
                                    	   0 AS Id,ck.CariIsim + ' (Kodu: ' +  c1.CariKodu + ' Tel: ' + ISNULL(ck.CariTelefon, '-') + ' Şehir: ' + ISNULL(ck.CariIl, '-') + ')' AS CariIsim,
                                    	   '{0}' AS Tarih,
                                    	   'A' AS Tip,
                                    	   '' AS FisNo,
                                    	   'DEVİR' AS Aciklama,
                                    	   '{0}' AS VadeTarihi,
                                    	   SUM(c1.Borc) AS Borc,
                                    	   SUM(c1.Alacak) AS Alacak,
                                    	   SUM(c1.Borc) - SUM(c1.Alacak) Bakiye,
                                    	   0 AS DovizTuru,
                                    	   0 AS DovizTutar,
                                    	   '' AS PlasiyerKodu,
                                    	   '' AS ProjeKodu,
                                           c1.CariKodu
                                    FROM cteHesap c1 
                                    LEFT JOIN CariKarti ck on c1.CariKodu = ck.CariKodu
                                    {1}
                                    GROUP BY  
                                    	   c1.CariKodu,
                                    	   ck.CariIsim,
										   ck.CariTelefon,
										   ck.CariIl
                                    UNION ALL
                                    SELECT   
                                           c1.Id, 
                                    	   ck.CariIsim + ' (Kodu: ' +  c1.CariKodu + ' Tel: ' + ISNULL(ck.CariTelefon, '-') + ' Şehir: ' + ISNULL(ck.CariIl, '-') + ')' AS CariIsim,
                                    	   c1.Tarih,
                                    	   c1.Tip,
                                    	   c1.FisNo,
                                    	   c1.Aciklama,
                                    	   c1.VadeTarihi,
                                    	   c1.Borc,
                                    	   c1.Alacak,
                                    	   SUM(c2.Bakiye) Bakiye,
                                    	   c1.DovizTuru,
                                    	   c1.DovizTutar,
                                    	   c1.PlasiyerKodu,
                                    	   c1.ProjeKodu,
                                           c1.CariKodu
                                    FROM cteHesap c1 
                                    LEFT JOIN cteHesap c2 ON c1.rowId>=c2.rowId and c1.CariKodu = c2.CariKodu {3}
                                    LEFT JOIN CariKarti ck on c1.CariKodu = ck.CariKodu
                                    {2}
                                    GROUP BY  c1.Id,
                                    	   c1.Tarih,
                                    	   c1.Tip,
                                    	   c1.FisNo,
                                    	   c1.Aciklama,
                                    	   c1.VadeTarihi,
                                    	   c1.Borc,
                                    	   c1.Alacak,
                                    	   c1.DovizTuru,
                                    	   c1.DovizTutar,
                                    	   c1.PlasiyerKodu,
                                    	   c1.ProjeKodu,
                                    	   c1.OdemeKodu,
                                    	   c1.HareketTuru,
                                    	   c1.CariKodu,
                                    	   ck.CariIsim,
                                    	   ck.CariAdres,
                                    	   ck.CariIlce,
                                    	   ck.CariIl,
                                    	   ck.CariTelefon,
                                    	   ck.CariTipi,
                                    	   ck.Email,
                                    	   ck.Faks,
                                    	   ck.TcKimlikNo,
                                    	   ck.VergiDairesi,
                                    	   ck.VergiNumarasi,
                                    	   ck.Web,
                                    	   ck.Acik1,
                                    	   ck.Acik2,
                                    	   ck.Acik3 ) AS CariHarSon
                                    ", tarihilk, whereAdded2.Replace("c1.Tarih BETWEEN '" + tarihilk + "' AND '" + tarihson + "'", "c1.Tarih < '" + tarihilk + "'"), whereAdded2, joinAdded2);

                // The key comes from the RehberKey app setting. This instance only encrypts the
                // lookup queries placed in EventId of the filter definitions.
                var cryptoUtil = new Crypto(System.Configuration.ConfigurationManager.AppSettings["RehberKey"]);
                string columns = "";
                string data = "";
                PageInfoDto pageInfo = null;
                List<RaporFilterTypes> data4 = new List<RaporFilterTypes>();
                string sql = sqlDynamic;
                // A request with any FilterParameters runs the report. An empty list returns
                // filter definitions instead, and no report query is run.
                if (filter.FilterParameters.Count > 0)
                {
                    // sqlDynamic refers to cteHesap, so every query built from it is prefixed with
                    // this CTE. The CTE numbers each CariKodu's movements by Tarih then Id (rowId)
                    // and holds per-row Borc minus Alacak as Bakiye. It also makes DovizTutar
                    // negative when Alacak is positive. This copy fetches only the first row, to
                    // learn the column names.
                    string sql3 = string.Format(@"WITH cteHesap AS(
                                    	SELECT
                                    	   Id,
                                    	   CariKodu,
                                    	   Tarih,
                                    	   HareketTuru AS Tip,
                                    	   BelgeNo AS FisNo,
                                    	   Aciklama,
                                    	   VadeTarihi,
                                    	   Borc,
                                    	   Alacak,
                                    	   ROW_NUMBER() OVER (PARTITION BY CariKodu ORDER BY Tarih, Id ASC) as rowId,ISNULL(SUM(Borc-Alacak),0) Bakiye,
                                    	   DovizTuru,
                                    	   case when Alacak > 0 then -DovizTutar else DovizTutar end as DovizTutar,
                                    	   PlasiyerKodu,
                                    	   ProjeKodu,
                                    	   OdemeKodu,
                                    	   HareketTuru,
                                           SirketKodu,
                                           SubeKodu
                                    	FROM CariHareket
                                    	GROUP BY    Id,
                                    	   Tarih,
                                    	   HareketTuru,
                                    	   BelgeNo,
                                    	   Aciklama,
                                    	   VadeTarihi,
                                    	   Borc,
                                    	   Alacak,
                                    	   DovizTuru,
                                    	   DovizTutar,
                                    	   PlasiyerKodu,
                                    	   ProjeKodu,
                                    	   OdemeKodu,
                                    	   HareketTuru,
                                    	   CariKodu,
                                           SirketKodu,
                                           SubeKodu
                                    ) select top 1 * from ({0}) AS TRP1", sql);
                    var dt3 = database.GetDataTable(sql3, params1);
                    // With no OrderColumn given, the first column of the probe result becomes
                    // OrderColumn and order is rebuilt from it.
                    if (string.IsNullOrEmpty(filter.Filter.OrderColumn))
                    {
                        filter.Filter.OrderColumn = dt3.Columns[0].ColumnName;
                        order = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());
                    }
                    // columnSql keeps the bare report query so the per-column sum queries below
                    // can wrap it without paging.
                    var columnSql = sql;
                    // COUNT(*) OVER() is evaluated before OFFSET/FETCH, so each returned row
                    // carries the total of all rows that match whereAdded. The page is ordered by
                    // CariKodu, Tarih, Id, which places each cari's DEVİR row (Id 0) before its
                    // same-date movements with a positive Id.
                    sql = string.Format(@"WITH cteHesap AS(
                                    	SELECT
                                    	   Id,
                                    	   CariKodu,
                                    	   Tarih,
                                    	   HareketTuru AS Tip,
                                    	   BelgeNo AS FisNo,
                                    	   Aciklama,
                                    	   VadeTarihi,
                                    	   Borc,
                                    	   Alacak,
                                    	   ROW_NUMBER() OVER (PARTITION BY CariKodu ORDER BY Tarih, Id ASC) as rowId,ISNULL(SUM(Borc-Alacak),0) Bakiye,
                                    	   DovizTuru,
                                    	   case when Alacak > 0 then -DovizTutar else DovizTutar end as DovizTutar,
                                    	   PlasiyerKodu,
                                    	   ProjeKodu,
                                    	   OdemeKodu,
                                    	   HareketTuru,
                                           SirketKodu,
                                           SubeKodu
                                    	FROM CariHareket
                                    	GROUP BY    Id,
                                    	   Tarih,
                                    	   HareketTuru,
                                    	   BelgeNo,
                                    	   Aciklama,
                                    	   VadeTarihi,
                                    	   Borc,
                                    	   Alacak,
                                    	   DovizTuru,
                                    	   DovizTutar,
                                    	   PlasiyerKodu,
                                    	   ProjeKodu,
                                    	   OdemeKodu,
                                    	   HareketTuru,
                                    	   CariKodu,
                                           SirketKodu,
                                           SubeKodu
                                    	) select totalCount = COUNT(*) OVER(), * from ({0}) AS SRP1 WHERE 1 = 1 {1} ORDER BY 
                                    CariKodu, Tarih, Id ASC OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;", sql, whereAdded, order);
                    var dt = database.GetDataTable(sql, params1);
                    // The total is read from the first row, so an empty page, including one past
                    // the last, reports 0.
                    int count = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                    // 45 rows at 20 per page gives ceil(2.25) = 3 pages. PageSize in pageInfo
                    // below is the number of rows actually returned, e.g. 5 on the last of those
                    // pages.
                    int pageCount = (int)Math.Ceiling((double)count / filter.Filter.PageSize);
                    // Page info
                    pageInfo = new PageInfoDto()
                    {
                        CurrentPage = filter.Filter.Page,
                        PageSize = dt.Rows.Count,
                        TotalCount = count,
                        TotalPage = pageCount
                    };

                    // totalCount is dropped so it appears in neither the column list nor the
                    // serialized data.
                    dt.Columns.Remove("totalCount");

                    // row collects one metadata object per remaining column, in DataTable column
                    // order.
                    List<object> row = new List<object>();
                    foreach (DataColumn column in dt.Columns)
                    {
                        // Columns that Helper.IsNumeric accepts also get a Sum, computed by a
                        // separate query over all filtered rows, not just the current page. That
                        // is one extra database round trip per such column.
                        if (Helper.IsNumeric(column))
                        {
                            // Wraps the unpaged columnSql with the same whereAdded and params1, so
                            // the sum honors the Search conditions; isnull turns the NULL sum of
                            // an empty set into 0.
                            var columnSql2 = string.Format(@"WITH cteHesap AS(
                                    	SELECT
                                    	   Id,
                                    	   CariKodu,
                                    	   Tarih,
                                    	   HareketTuru AS Tip,
                                    	   BelgeNo AS FisNo,
                                    	   Aciklama,
                                    	   VadeTarihi,
                                    	   Borc,
                                    	   Alacak,
                                    	   ROW_NUMBER() OVER (PARTITION BY CariKodu ORDER BY Tarih, Id ASC) as rowId,ISNULL(SUM(Borc-Alacak),0) Bakiye,
                                    	   DovizTuru,
                                    	   case when Alacak > 0 then -DovizTutar else DovizTutar end as DovizTutar,
                                    	   PlasiyerKodu,
                                    	   ProjeKodu,
                                    	   OdemeKodu,
                                    	   HareketTuru,
                                           SirketKodu,
                                           SubeKodu
                                    	FROM CariHareket
                                    	GROUP BY    Id,
                                    	   Tarih,
                                    	   HareketTuru,
                                    	   BelgeNo,
                                    	   Aciklama,
                                    	   VadeTarihi,
                                    	   Borc,
                                    	   Alacak,
                                    	   DovizTuru,
                                    	   DovizTutar,
                                    	   PlasiyerKodu,
                                    	   ProjeKodu,
                                    	   OdemeKodu,
                                    	   HareketTuru,
                                    	   CariKodu,
                                           SirketKodu,
                                           SubeKodu
                                    	) select isnull(sum({0}), 0) from ({1}) AS SRP1 WHERE 1 = 1 {2}", column.ColumnName, columnSql, whereAdded);
                            var dtSum = database.GetDataTable(columnSql2, params1);
                            if (dtSum.Rows.Count > 0)
                            {
                                row.Add(new
                                {
                                    Key = column.ColumnName,
                                    ColumnDataType = column.DataType.Name,
                                    Name = column.Caption,
                                    MaxLength = column.MaxLength,
                                    Sum = dtSum.Rows[0][0]
                                });
                            }
                        }
                        else
                        {
                            row.Add(new
                            {
                                Key = column.ColumnName,
                                ColumnDataType = column.DataType.Name,
                                Name = column.Caption,
                                MaxLength = column.MaxLength
                            });
                        }

                    }
                    // Both parts are serialized to JSON text here and parsed back into dynamic
                    // objects when the response is built.
                    columns = JsonConvert.SerializeObject(row);
                    data = JsonConvert.SerializeObject(dt);
                }
                else
                {
                    // The texts returned by CariIslemler are appended directly after WHERE 1=1 in
                    // the lookup queries below.
                    var cariFilter = CariIslemler.GetCariGenelFilter(model);
                    var cariGrupFilter = CariIslemler.GetCariGrupGenelFilter(model, "SubeCariGrupKoduHaricTutulacak");
                    var CariRaporKod1 = CariIslemler.GetCariGrupGenelFilter(model, "SubeCariKod1HaricTutulacak");
                    var CariRaporKod2 = CariIslemler.GetCariGrupGenelFilter(model, "SubeCariKod2HaricTutulacak");
                    var CariRaporKod3 = CariIslemler.GetCariGrupGenelFilter(model, "SubeCariKod3HaricTutulacak");
                    var CariRaporKod4 = CariIslemler.GetCariGrupGenelFilter(model, "SubeCariKod4HaricTutulacak");
                    var CariRaporKod5 = CariIslemler.GetCariGrupGenelFilter(model, "SubeCariKod5HaricTutulacak");
                    // Lookup query shared by both CariKodu fields; it is not run here, only
                    // encrypted into EventId.
                    string cariselectQuery = @"SELECT 
                                        CariKodu,
                                        CariIsim,
                                        CariIl AS Il,
                                        CariIlce AS Ilce,
                                        CariTelefon AS Telefon,
                                        GrupKodu,
                                        Kod1,
                                        Kod2,
                                        Kod3,
                                        Kod4,
                                        Kod5,
                                        UlkeKodu
                                   FROM CariKarti WITH(NOLOCK) WHERE 1=1 " + cariFilter;
                    string cariGrup = "SELECT GrupKodu, GrupAciklama FROM CariGrupKodu WITH(NOLOCK) WHERE 1=1 " + cariGrupFilter;
                    string CariRaporKod1Query = "SELECT GrupKodu, GrupAciklama FROM CariRaporKod1 WITH(NOLOCK) WHERE 1=1 " + CariRaporKod1;
                    string CariRaporKod2Query = "SELECT GrupKodu, GrupAciklama FROM CariRaporKod2 WITH(NOLOCK) WHERE 1=1 " + CariRaporKod2;
                    string CariRaporKod3Query = "SELECT GrupKodu, GrupAciklama FROM CariRaporKod3 WITH(NOLOCK) WHERE 1=1 " + CariRaporKod3;
                    string CariRaporKod4Query = "SELECT GrupKodu, GrupAciklama FROM CariRaporKod4 WITH(NOLOCK) WHERE 1=1 " + CariRaporKod4;
                    string CariRaporKod5Query = "SELECT GrupKodu, GrupAciklama FROM CariRaporKod5 WITH(NOLOCK) WHERE 1=1 " + CariRaporKod5;

                    // This branch adds 17 definitions, in the order the client receives them. A
                    // field's value is only read back if its Key matches one of the names looked
                    // up in FilterParameters above.
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "CariKodu1",
                        Name = "Başlangıç Cari Kodu",
                        EventId = cryptoUtil.EncryptString(cariselectQuery)
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "CariKodu2",
                        Name = "Bitiş Cari Kodu",
                        EventId = cryptoUtil.EncryptString(cariselectQuery)
                    });

                    // Values are the labels the CariTip parsing compares against; the "Hepsi"
                    // default matches none of them and so leaves the type unfiltered.
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "combo",
                        Key = "CariTip",
                        Name = "Tip",
                        Values = new List<string>() { "Hepsi", "Alıcı", "Satıcı", "Toptancı", "Müstahsil", "Kefil", "Diğer" },
                        DefaultValue = "Hepsi",
                    });

                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "GrupKodu",
                        Name = "Grup Kodu",
                        EventId = cryptoUtil.EncryptString(cariGrup)
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "Kod1",
                        Name = "Kod-1",
                        EventId = cryptoUtil.EncryptString(CariRaporKod1Query),
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "Kod2",
                        Name = "Kod-2",
                        EventId = cryptoUtil.EncryptString(CariRaporKod2Query),
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "Kod3",
                        Name = "Kod-3",
                        EventId = cryptoUtil.EncryptString(CariRaporKod3Query),
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "Kod4",
                        Name = "Kod-4",
                        EventId = cryptoUtil.EncryptString(CariRaporKod4Query),
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "Kod5",
                        Name = "Kod-5",
                        EventId = cryptoUtil.EncryptString(CariRaporKod5Query),
                    });
                    // Default values are the yyyy-MM-dd strings of the current year's range built
                    // above, since FilterParameters is empty on this path.
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "datetime",
                        Key = "Tarih1",
                        Name = "Başlangıç Tarihi",
                        DefaultValue = tarihilk,
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "datetime",
                        Key = "Tarih2",
                        Name = "Bitiş Tarihi",
                        DefaultValue = tarihson,
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "datetime",
                        Key = "VadeTarih1",
                        Name = "Vade Başlangıç Tarihi",
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "datetime",
                        Key = "VadeTarih2",
                        Name = "Vade Bitiş Tarihi",
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "combo",
                        Key = "HareketTip1",
                        Name = "Hareket Tip-1",
                        Values = new List<string>() { "A-Devir", "B-Fatura", "C-İade Fatura", "D-Kasa", "E-Müşteri Senetleri", "F-Borç Seneti", "G-Müşteri Çeki", "H-Borç Çeki", "I-Protestolu Senet", "J-Karşılıksız Çek", "K-Dekont", "L-Muhtelif" },
                        DefaultValue = "A-Devir",
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "combo",
                        Key = "HareketTip2",
                        Name = "Hareket Tip-2",
                        Values = new List<string>() { "A-Devir", "B-Fatura", "C-İade Fatura", "D-Kasa", "E-Müşteri Senetleri", "F-Borç Seneti", "G-Müşteri Çeki", "H-Borç Çeki", "I-Protestolu Senet", "J-Karşılıksız Çek", "K-Dekont", "L-Muhtelif" },
                        DefaultValue = "L-Muhtelif",
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "bool",
                        Key = "MalDetayliBasilsin",
                        Name = "Mal Detaylı Basılsın",
                    });
                    data4.Add(new RaporFilterTypes()
                    {
                        ElementType = "bool",
                        Key = "SubelerDahil",
                        Name = "Şubeler Dahil",
                    });
                }

                StandartRaporResponse result = new StandartRaporResponse();
                // When FilterParameters is empty, data4 holds the definitions and the Filter type
                // is returned. Otherwise data4 stays empty, and the report branch's columns and
                // data are parsed back into the response.
                if (data4.Count > 0 && filter.FilterParameters.Count == 0)
                {
                    result = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Filter.ToString(),
                        Filter = data4,
                        Columns = null,
                        Data = null
                    };
                }
                else
                {
                    result = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Report.ToString(),
                        Columns = JsonConvert.DeserializeObject<dynamic>(columns),
                        Data = JsonConvert.DeserializeObject<dynamic>(data)
                    };
                }

                // pageInfo is null for the Filter response and filled for the Report response.
                return new SuccessDataResult<StandartRaporResponse>(result, pageInfo);
            }
            catch (Exception ex)
            {
                // Any exception, such as a database error or a failed Convert call, is returned as
                // an ErrorDataResult built from it.
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        private static string CariHareketInListesi(string parametreOnEki, IEnumerable<string> degerler, Hashtable parametreler)
        {
            List<string> isimler = new List<string>();
            foreach (string deger in degerler)
            {
                // The index is taken from isimler.Count before the add, giving 0, 1, 2 in order.
                string isim = parametreOnEki + isimler.Count;
                parametreler[isim] = deger;
                isimler.Add(isim);
            }
            return string.Join(",", isimler);
        }

        /// <summary>
        /// Accepts text such as "('X', 'Y')" and wraps the resulting parameter names in
        /// parentheses, with a trailing space so the next appended clause stays separate.
        /// </summary>
        private static string CariHareketKodListesi(string parametreOnEki, string liste, Hashtable parametreler)
        {
            // Trims whitespace, strips leading '(' and trailing ')' characters, splits on commas,
            // and trims spaces then single quotes from each part, so "('X', 'Y')" gives X and Y.
            // An empty part, as in "A,,B", still becomes an empty-string parameter.
            var degerler = liste.Trim().TrimStart('(').TrimEnd(')').Split(',').Select(s => s.Trim().Trim('\''));
            return "(" + CariHareketInListesi(parametreOnEki, degerler, parametreler) + ") ";
        }
    }
}
