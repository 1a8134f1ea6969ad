/*
 * Serves an account balance report over CariKarti and CariHareket, answering either with a
 * description of the report's filter form or with one page of report rows. Every request first
 * passes a token check and, for non-admin users, a read-permission check. A request with no
 * FilterParameters gets the form: field keys, defaults and encrypted lookup queries for the code
 * fields. A request with parameters has its grid Search conditions turned into a parameterised
 * outer WHERE and its report parameters turned into conditions on movements (inside the join) and
 * on account cards (after it). Two CTEs, one for movements in the date range and one for movements
 * before it, are joined per account into a carried-over balance and a period balance. The result
 * is paged, and each numeric column is summed over all filtered rows for a footer.
 */
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Rapor;
using Britevan.Center.RestApi.Results;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class RaporController : ApiController
    {
        #region **************** ROUTE İŞLEMLERİ *******************

        #region ************* CARİ KARTLARI: CARİ RAPORLARI *************

        /// <summary>
        /// CARİ BORÇ/ALACAK RAPORU
        /// </summary>
        [HttpPost]
        [Route("api/rapor/{token}/cari-raporlar/cari-borc-alacak-raporu")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> CariBorcAlacakRaporu(string token, [FromBody] RaporFilter filter)
        {
            // Any exception thrown below (date or bool conversion, SQL errors, or the
            // ArgumentException from KolonKontrol) lands in the catch at the end and becomes an
            // error result rather than an HTTP failure.
            try
            {
                string errorMessage = "";
                SecurityModel securityModel;
                // TokenKontrol reports failure by leaving securityModel null and filling
                // errorMessage; the code below relies on that pairing rather than on a return
                // value.
                Helper.TokenKontrol(token, out errorMessage, out securityModel);
                // The true flag passed with the message sets this error result apart from the
                // plain permission error further down.
                if (securityModel == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, errorMessage);
                }
                YetkiModel yetkiModel = null;
                // Admins skip the permission lookup entirely. For others, access is refused only
                // when a permission record exists and has ReadIslem false; a null record lets the
                // request through.
                if (!securityModel.Admin)
                {
                    yetkiModel = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Cari Genel Borç/Alacak Raporu");
                    if (yetkiModel != null && !yetkiModel.ReadIslem)
                    {
                        return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                    }
                }
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                // A missing body is replaced by a default of page 1 with 20 rows, ascending order,
                // no order column, no search and no report parameters. With no parameters, the
                // request takes the filter-form branch.
                if (filter == null)
                {
                    filter = new RaporFilter()
                    {
                        Filter = new FilterModel()
                        {
                            Page = 1,
                            PageSize = 20,
                            Order = FilterModel.OrderBy.ASC,
                            OrderColumn = "",
                            Search = new List<SearchModel>()
                        },
                        FilterParameters = new List<RaporFilterParameters>()
                    };
                }
                else
                {
                    // When only the grid part is missing, it gets the same defaults and the sent
                    // FilterParameters are kept.
                    if (filter.Filter == null)
                    {
                        filter.Filter = new FilterModel()
                        {
                            Page = 1,
                            PageSize = 20,
                            Order = FilterModel.OrderBy.ASC,
                            OrderColumn = "",
                            Search = new List<SearchModel>()
                        };
                    }
                }
                // Rows to skip for the OFFSET clause, e.g. Page 3 with PageSize 20 gives skip 40,
                // so rows 41 to 60 are returned.
                int skip = (filter.Filter.Page - 1) * filter.Filter.PageSize;
                string where = "";
                // While OrderColumn is empty this yields just " ASC"; the report branch fills in
                // the first result column and rebuilds the string before it is used.
                string order = $"{filter.Filter.OrderColumn} {filter.Filter.Order.ToString()}";
                // The Hashtable is the single parameter set shared by every query below, so all
                // later names added to it must stay unique within it.
                ht = new Hashtable();
                ht["@Skip"] = skip;
                ht["@Take"] = filter.Filter.PageSize;
                // Each grid search condition adds one AND clause on an output column of the
                // report, with its value bound as a parameter named after the column.
                foreach (SearchModel q in filter.Filter.Search)
                {
                    switch (q.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            where += string.Format(" AND {0} {1} @{2}", q.Column, "=", q.Column);
                            ht["@" + q.Column] = q.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            where += string.Format(" AND {0} {1} @{2}", q.Column, "!=", q.Column);
                            ht["@" + q.Column] = q.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            where += string.Format(" AND {0} {1} @{2}", q.Column, "<", q.Column);
                            ht["@" + q.Column] = q.Value;
                            break;
                        // The greater-than forms bind to a name with a _Min suffix, so a lower and
                        // an upper bound on one column keep separate values, e.g. Borc > 100 and
                        // Borc < 500 bind @Borc_Min = 100 and @Borc = 500.
                        case SearchModel.FilterOperator.GreaterThan:
                            where += string.Format(" AND {0} {1} @{2}_Min", q.Column, ">", q.Column);
                            ht["@" + q.Column + "_Min"] = q.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            where += string.Format(" AND {0} {1} @{2}", q.Column, "<=", q.Column);
                            ht["@" + q.Column] = q.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            where += string.Format(" AND {0} {1} @{2}_Min", q.Column, ">=", q.Column);
                            ht["@" + q.Column + "_Min"] = q.Value;
                            break;
                        // Between binds the lower bound to @Column and the upper one to @Column2,
                        // and SQL BETWEEN includes both ends.
                        case SearchModel.FilterOperator.Between:
                            where += string.Format(" AND ({0} {1} @{2} AND @{3}2)", q.Column, "between", q.Column, q.Column);
                            ht["@" + q.Column] = q.Value;
                            ht["@" + q.Column + "2"] = q.Value2;
                            break;
                        // Contains, StartWith and EndWith differ only in where the % wildcard is
                        // added around the value before it is bound for LIKE.
                        case SearchModel.FilterOperator.Contains:
                            where += string.Format(" AND {0} {1} @{2}", q.Column, "like", q.Column);
                            ht["@" + q.Column] = "%" + q.Value + "%";
                            break;
                        // Each comma-separated item becomes its own parameter, and the resulting
                        // names fill the IN list.
                        case SearchModel.FilterOperator.In:
                            where += string.Format(" AND {0} {1} ({2})", q.Column, "IN", string.Join(",", q.Value.Split(',').Select(s =>
                            {
                                // The name is numbered by the Hashtable's current size, which
                                // grows with each item. With @Skip and @Take already present,
                                // "A,B" binds @InDeger2 = "A" and @InDeger3 = "B", so later lists
                                // get new numbers.
                                string parameterName = "@InDeger" + ht.Count;
                                ht[parameterName] = s;
                                return parameterName;
                            }).ToList()));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            where += string.Format(" AND {0} {1} ({2})", q.Column, "NOT IN", string.Join(",", q.Value.Split(',').Select(s =>
                            {
                                string parameterName = "@InDeger" + ht.Count;
                                ht[parameterName] = s;
                                return parameterName;
                            }).ToList()));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            where += string.Format(" AND {0} {1} @{2}", q.Column, "like", q.Column);
                            ht["@" + q.Column] = q.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            where += string.Format(" AND {0} {1} @{2}", q.Column, "like", q.Column);
                            ht["@" + q.Column] = "%" + q.Value;
                            break;
                        // Any other operator value is treated as an equality test.
                        default:
                            where += string.Format(" AND {0} {1} @{2}", q.Column, "=", q.Column);
                            ht["@" + q.Column] = q.Value;
                            break;
                    }
                }
                #region PatametrelerVal
                // The period defaults to 1 January through 31 December of the current year when
                // Tarih1 or Tarih2 is not sent.
                DateTime tw1 = Convert.ToDateTime($"01.01.{DateTime.Now.Year}");
                DateTime tw2 = Convert.ToDateTime($"31.12.{DateTime.Now.Year}");
                // The due-date range stays null unless sent, and it is applied only when both ends
                // are present.
                DateTime? vt1 = null;
                DateTime? vt2 = null;
                string r1 = "";
                string r2 = "";
                string g1 = "";
                string k1 = "";
                string k2 = "";
                string k3 = "";
                string k4 = "";
                string k5 = "";
                bool dih = false;
                string pr1 = "";
                string pr2 = "";
                string pl1 = "";
                string pl2 = "";
                bool sd = false;
                bool siab = false;
                bool sf = false;
                bool ct1 = false;
                bool ct2 = false;
                bool ct3 = false;
                bool ct4 = false;
                bool ct5 = false;
                bool ct6 = false;
                // Each report parameter is looked up by key, and the first match wins; keys that
                // are not sent keep the defaults above.
                if (filter.FilterParameters.Count > 0)
                {
                    // Convert.ToDateTime throws on a value it cannot parse, and the request then
                    // ends in the error result from the catch.
                    RaporFilterParameters fd1 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Tarih1");
                    if (fd1 != null)
                        tw1 = Convert.ToDateTime(fd1.Value);
                    RaporFilterParameters fd2 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Tarih2");
                    if (fd2 != null)
                        tw2 = Convert.ToDateTime(fd2.Value);
                    RaporFilterParameters fd3 = filter.FilterParameters.FirstOrDefault(q => q.Key == "VadeTarih1");
                    if (fd3 != null)
                        vt1 = Convert.ToDateTime(fd3.Value);
                    RaporFilterParameters fd4 = filter.FilterParameters.FirstOrDefault(q => q.Key == "VadeTarih2");
                    if (fd4 != null)
                        vt2 = Convert.ToDateTime(fd4.Value);
                    RaporFilterParameters fd5 = filter.FilterParameters.FirstOrDefault(q => q.Key == "CariKodu1");
                    if (fd5 != null)
                        r1 = fd5.Value;
                    RaporFilterParameters fd6 = filter.FilterParameters.FirstOrDefault(q => q.Key == "CariKodu2");
                    if (fd6 != null)
                        r2 = fd6.Value;
                    RaporFilterParameters fd7 = filter.FilterParameters.FirstOrDefault(q => q.Key == "GrupKodu");
                    if (fd7 != null)
                        g1 = fd7.Value;
                    RaporFilterParameters fd8 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod1");
                    if (fd8 != null)
                        k1 = fd8.Value;
                    RaporFilterParameters fd9 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod2");
                    if (fd9 != null)
                        k2 = fd9.Value;
                    RaporFilterParameters fd10 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod3");
                    if (fd10 != null)
                        k3 = fd10.Value;
                    RaporFilterParameters fd11 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod4");
                    if (fd11 != null)
                        k4 = fd11.Value;
                    RaporFilterParameters fd12 = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod5");
                    if (fd12 != null)
                        k5 = fd12.Value;
                    // The bool flags take strings such as "True" or "false"; any other text throws
                    // and ends the request in the catch.
                    RaporFilterParameters fd13 = filter.FilterParameters.FirstOrDefault(q => q.Key == "IrsaliyelerHaricDokulsun");
                    if (fd13 != null)
                        dih = Convert.ToBoolean(fd13.Value);
                    RaporFilterParameters fd14 = filter.FilterParameters.FirstOrDefault(q => q.Key == "ProjeKodu1");
                    if (fd14 != null)
                        pr1 = fd14.Value;
                    RaporFilterParameters fd15 = filter.FilterParameters.FirstOrDefault(q => q.Key == "ProjeKodu2");
                    if (fd15 != null)
                        pr2 = fd15.Value;
                    RaporFilterParameters fd16 = filter.FilterParameters.FirstOrDefault(q => q.Key == "PlasiyerKodu1");
                    if (fd16 != null)
                        pl1 = fd16.Value;
                    RaporFilterParameters fd17 = filter.FilterParameters.FirstOrDefault(q => q.Key == "PlasiyerKodu2");
                    if (fd17 != null)
                        pl2 = fd17.Value;
                    RaporFilterParameters fd18 = filter.FilterParameters.FirstOrDefault(q => q.Key == "SubelerDahil");
                    if (fd18 != null)
                        sd = Convert.ToBoolean(fd18.Value);
                    RaporFilterParameters fd19 = filter.FilterParameters.FirstOrDefault(q => q.Key == "SifirBakiyelilerDahilEdilsin");
                    if (fd19 != null)
                        siab = Convert.ToBoolean(fd19.Value);

                    RaporFilterParameters fd20 = filter.FilterParameters.FirstOrDefault(q => q.Key == "SonFaturaOdemeTarihiBasilsin");
                    if (fd20 != null)
                        sf = Convert.ToBoolean(fd20.Value);

                    // The keys read here match the form fields described in the filter-form branch
                    // below, so a new field needs both a form entry and a lookup here.
                    RaporFilterParameters fd21 = filter.FilterParameters.FirstOrDefault(q => q.Key == "CariTip");
                    if (fd21 != null)
                    {
                        // At most one type flag can be true, because the value is compared against
                        // six distinct labels. "Hepsi" or any other text sets none, and then no
                        // CariTipi condition is added.
                        ct1 = fd21.Value == "Alıcı";
                        ct2 = fd21.Value == "Satıcı";
                        ct3 = fd21.Value == "Toptancı";
                        ct4 = fd21.Value == "Müstahsil";
                        ct5 = fd21.Value == "Kefil";
                        ct6 = fd21.Value == "Diğer";
                    }
                }
                #endregion
                // HAVING 1=1 gives later conditions a fixed anchor to append to with AND.
                string having = " HAVING 1=1";
                // Movement conditions are appended after the LEFT JOIN's ON condition, so they
                // decide which CariHareket rows join to an account rather than which accounts
                // appear. The leading space separates the first AND from the ON text.
                string whereString = " ";
                // Conditions on the account card (C) go in a WHERE after the join, not in its ON,
                // so that an account they don't match is left out of the report.
                string cariWhereString = "";
                // These yyyy-MM-dd strings also serve as the Tarih1 and Tarih2 defaults in the
                // filter form. The carried-over CTE finds and replaces the exact BETWEEN text
                // built from them.
                string firstRunDateString = $"{tw1:yyyy-MM-dd}";
                string secondRunDateString = $"{tw2:yyyy-MM-dd}";
                // This must stay the first movement condition and keep this exact form, because
                // the carried-over CTE swaps it for "H.Tarih < start" with a textual Replace. If
                // the two texts differ, the carried-over sums would cover the period instead.
                whereString += $"AND H.Tarih BETWEEN '{firstRunDateString}' AND '{secondRunDateString}'";
                // Code ranges apply only when both ends are given; a single end is ignored.
                if (!string.IsNullOrEmpty(r1) && !string.IsNullOrEmpty(r2))
                {
                    cariWhereString += "AND C.CariKodu BETWEEN @RaporCariKodu1 AND @RaporCariKodu2 ";
                    ht["@RaporCariKodu1"] = r1;
                    ht["@RaporCariKodu2"] = r2;
                }
                // Group and code values may be a comma list, optionally in parentheses with quoted
                // items; InParametreleri binds each item and returns the parameter list for IN.
                if (!string.IsNullOrEmpty(g1))
                {
                    cariWhereString += $"AND C.GrupKodu IN {InParametreleri(ht, "@RaporGrupKodu", g1)}";
                }
                if (!string.IsNullOrEmpty(k1))
                {
                    cariWhereString += $"AND C.Kod1 IN {InParametreleri(ht, "@RaporKod1_", k1)}";
                }
                if (!string.IsNullOrEmpty(k2))
                {
                    cariWhereString += $"AND C.Kod2 IN {InParametreleri(ht, "@RaporKod2_", k2)}";
                }
                if (!string.IsNullOrEmpty(k3))
                {
                    cariWhereString += $"AND C.Kod3 IN {InParametreleri(ht, "@RaporKod3_", k3)}";
                }
                if (!string.IsNullOrEmpty(k4))
                {
                    cariWhereString += $"AND C.Kod4 IN {InParametreleri(ht, "@RaporKod4_", k4)}";
                }
                if (!string.IsNullOrEmpty(k5))
                {
                    cariWhereString += $"AND C.Kod5 IN {InParametreleri(ht, "@RaporKod5_", k5)}";
                }
                // The labels map to CariTipi letters as shown: Alıcı A, Satıcı S, Toptancı T,
                // Diğer D, Kefil K, Müstahsil M.
                if (ct1)
                {
                    cariWhereString += $"AND C.CariTipi = 'A'";
                }
                if (ct2)
                {
                    cariWhereString += $"AND C.CariTipi = 'S'";
                }
                if (ct3)
                {
                    cariWhereString += $"AND C.CariTipi = 'T'";
                }
                if (ct6)
                {
                    cariWhereString += $"AND C.CariTipi = 'D'";
                }
                if (ct5)
                {
                    cariWhereString += $"AND C.CariTipi = 'K'";
                }
                if (ct4)
                {
                    cariWhereString += $"AND C.CariTipi = 'M'";
                }
                // The due-date filter goes into the movement conditions, so it limits which
                // movements are summed in both CTEs.
                if (vt1.HasValue && vt2.HasValue)
                {
                    string vt1String = $"{vt1:yyyy-MM-dd}";
                    string vt2String = $"{vt2:yyyy-MM-dd}";
                    whereString += $"AND H.VadeTarihi BETWEEN '{vt1String}' AND '{vt2String}'";
                }
                // With this flag, movements whose Aciklama starts with İRSALİYE are left out of
                // the sums.
                if (dih)
                {
                    whereString += $"AND H.Aciklama NOT LIKE 'İRSALİYE%'";
                }
                if (!string.IsNullOrEmpty(pr1) && !string.IsNullOrEmpty(pr2))
                {
                    whereString += "AND H.ProjeKodu BETWEEN @RaporProjeKodu1 AND @RaporProjeKodu2 ";
                    ht["@RaporProjeKodu1"] = pr1;
                    ht["@RaporProjeKodu2"] = pr2;
                }
                if (!string.IsNullOrEmpty(pl1) && !string.IsNullOrEmpty(pl2))
                {
                    whereString += "AND H.PlasiyerKodu BETWEEN @RaporPlasiyerKodu1 AND @RaporPlasiyerKodu2 ";
                    ht["@RaporPlasiyerKodu1"] = pl1;
                    ht["@RaporPlasiyerKodu2"] = pl2;
                }
                // Unless SubelerDahil is set, only movements carrying the caller's own SirketKodu
                // and SubeKodu are summed.
                if (!sd)
                {
                    whereString += $"AND H.SirketKodu = {securityModel.SirketKodu.ToString()} AND H.SubeKodu = {securityModel.SubeKodu.ToString()}";
                }
                // By default, accounts whose closing balance nets to zero are dropped. BorcBakiye
                // and AlacakBakiye here are the final grouped columns, at most one of which is
                // non-zero per row.
                if (!siab)
                {
                    having += $"AND (BorcBakiye - AlacakBakiye) != 0";
                }
                // When requested, two correlated subqueries add each account's latest movement
                // date of type B and of types N or D, across all of its CariHareket rows. They
                // come after AlacakBakiye in the outer SELECT, hence the leading comma.
                string sf1 = "";
                if (sf)
                {
                    sf1 = ",(SELECT MAX(Tarih) FROM dbo.CariHareket WHERE HareketTuru = 'B' AND CariKodu = Son.CariKodu) AS SonFaturaTarihi,\r\n                                    (SELECT MAX(Tarih) FROM dbo.CariHareket WHERE HareketTuru IN('N', 'D') AND CariKodu = Son.CariKodu) AS SonOdemeTarihi";
                }
                // The innermost query pairs each account's carried-over sums (c1) with its period
                // sums (c2). The middle query nets both into one side. For example, carried-over
                // Borc 500 and Alacak 200 give DevirBorcBakiye 300, and period Borc 100 and Alacak
                // 600 give period AlacakBakiye 500; (0 + 300) − (0 + 500) = −200, so BorcBakiye 0
                // and AlacakBakiye 200. The carried-over column's name embeds tw1 as dd.MM.yyyy.
                string queryPart1 = $@"                                 
                                SELECT 
                                    CariKodu,
                                	CariIsim,
                                	CariIl,
                                	CariIlce,
                                	CariTelefon,
                                    [DevirBakiye < {string.Format("{0:dd.MM.yyyy}", tw1)}],
                                    Borc,
                                    Alacak,
                                    BorcBakiye,
                                    AlacakBakiye {sf1}
                                FROM (SELECT 
                                	CariKodu,
                                	CariIsim,
                                	CariIl,
                                	CariIlce,
                                	CariTelefon,
                                	DevirBorcBakiye - DevirAlacakBakiye AS [DevirBakiye < {string.Format("{0:dd.MM.yyyy}", tw1)}],
                                	Borc,
                                	Alacak,
                                	(CASE WHEN (BorcBakiye + DevirBorcBakiye) - (DevirAlacakBakiye + AlacakBakiye) > 0 THEN (BorcBakiye + DevirBorcBakiye) - (DevirAlacakBakiye + AlacakBakiye) ELSE 0 END) AS BorcBakiye,
                                	(CASE WHEN (BorcBakiye + DevirBorcBakiye) - (DevirAlacakBakiye + AlacakBakiye) < 0 THEN (DevirAlacakBakiye + AlacakBakiye) - (BorcBakiye + DevirBorcBakiye) ELSE 0 END) AS AlacakBakiye
                                FROM 
                                (
                                SELECT 
                                		ISNULL(c1.CariKodu, c2.CariKodu) AS CariKodu,
                                		ISNULL(c1.CariIsim, c2.CariIsim) AS CariIsim,
                                		ISNULL(c1.CariIl, c2.CariIl) AS CariIl,
                                		ISNULL(c1.CariIlce, c2.CariIlce) AS CariIlce,
                                		ISNULL(c1.CariTelefon, c2.CariTelefon) AS CariTelefon,
                                		(CASE WHEN SUM(c1.Borc) - SUM(c1.Alacak) > 0 THEN SUM(c1.Borc) - SUM(c1.Alacak) ELSE 0 END) AS DevirBorcBakiye,
                                		(CASE WHEN SUM(c1.Borc) - SUM(c1.Alacak) < 0 THEN SUM(c1.Alacak) - SUM(c1.Borc) ELSE 0 END) AS DevirAlacakBakiye,
                                		ISNULL(SUM(c2.Borc),0) AS Borc,
                                		ISNULL(SUM(c2.Alacak),0) AS Alacak,
                                		(CASE WHEN SUM(c2.Borc) - SUM(c2.Alacak) > 0 THEN SUM(c2.Borc) - SUM(c2.Alacak) ELSE 0 END) AS BorcBakiye,
                                		(CASE WHEN SUM(c2.Borc) - SUM(c2.Alacak) < 0 THEN SUM(c2.Alacak) - SUM(c2.Borc) ELSE 0 END) AS AlacakBakiye
                                	FROM cteBorcAlacakDevir c1
                                	LEFT JOIN cteBorcAlacak c2 ON c1.CariKodu = c2.CariKodu
                                	GROUP BY c1.CariKodu,
                                			 c1.CariIsim,
                                		     c1.CariIl,
                                		     c1.CariIlce,
                                			 c1.CariTelefon,
                                			 c2.CariKodu,
                                			 c2.CariIsim,
                                		     c2.CariIl,
                                		     c2.CariIlce,
                                			 c2.CariTelefon
                                ) AS CariBorcAlacak) as Son GROUP BY CariKodu,
                                			 CariIsim,
                                		     CariIl,
                                		     CariIlce,
                                			 CariTelefon, 
                                            [DevirBakiye < {string.Format("{0:dd.MM.yyyy}", tw1)}], 
                                             Borc, 
                                             Alacak, 
                                             BorcBakiye, 
                                             AlacakBakiye{having}";

                // The key read from the RehberKey setting encrypts the lookup queries that the
                // filter form sends to the client as EventId values.
                Crypto crypto = new Crypto(System.Configuration.ConfigurationManager.AppSettings["RehberKey"]);

                string persistData = "";
                string persistData2 = "";
                PageInfoDto pageInfo = null;
                List<RaporFilterTypes> filterTypes = new List<RaporFilterTypes>();
                // queryPart keeps the bare report SELECT with no CTEs. The footer sums below wrap
                // it without paging.
                string queryPart = queryPart1;
                // The presence of report parameters decides the branch: with parameters the report
                // runs, without them only the filter form is built.
                if (filter.FilterParameters.Count > 0)
                {
                    // The carried-over CTE reuses the movement conditions with the date range
                    // replaced by "H.Tarih < start", so it sums every matching movement before the
                    // period. Both CTEs start from CariKarti with a LEFT JOIN, so an account with
                    // no movements still yields a row with zero sums. Only the first row is
                    // fetched, to learn the result's column names.
                    string scd = $@"WITH cteBorcAlacak AS (
                                	SELECT 
                                		 C.CariKodu,
                                		 C.CariIsim,
                                	     C.CariIl,
                                	     C.CariIlce,
                                		 C.CariTelefon,
                                		 ISNULL(SUM(H.Borc), 0) AS Borc,
		                                 ISNULL(SUM(H.Alacak), 0) AS Alacak,
                                		 (CASE WHEN SUM(H.Borc) - SUM(H.Alacak) > 0 THEN SUM(H.Borc) - SUM(H.Alacak) ELSE 0 END) AS BorcBakiye,
                                		 (CASE WHEN SUM(H.Borc) - SUM(H.Alacak) < 0 THEN SUM(H.Alacak) - SUM(H.Borc) ELSE 0 END) AS AlacakBakiye
                                	FROM dbo.CariKarti C
                                	LEFT JOIN dbo.CariHareket H ON C.CariKodu = H.CariKodu{whereString} WHERE 1 = 1 {cariWhereString}
                                	GROUP BY C.CariKodu,
                                	C.CariIsim,
                                	C.CariTelefon,
                                	C.CariIl,
                                	C.CariIlce
                                ), 
                                cteBorcAlacakDevir AS (
                                	SELECT 
                                		 C.CariKodu,
                                		 C.CariIsim,
                                	     C.CariIl,
                                	     C.CariIlce,
                                		 C.CariTelefon,
                                		 ISNULL(SUM(H.Borc), 0) AS Borc,
		                                 ISNULL(SUM(H.Alacak), 0) AS Alacak,
                                		 (CASE WHEN SUM(H.Borc) - SUM(H.Alacak) > 0 THEN SUM(H.Borc) - SUM(H.Alacak) ELSE 0 END) AS BorcBakiye,
                                		 (CASE WHEN SUM(H.Borc) - SUM(H.Alacak) < 0 THEN SUM(H.Alacak) - SUM(H.Borc) ELSE 0 END) AS AlacakBakiye
                                	FROM dbo.CariKarti C
                                	LEFT JOIN dbo.CariHareket H ON C.CariKodu = H.CariKodu{whereString.Replace($"H.Tarih BETWEEN '{firstRunDateString}' AND '{secondRunDateString}'", $"H.Tarih < '{firstRunDateString}'")} WHERE 1 = 1 {cariWhereString}
                                    GROUP BY C.CariKodu,
                                	C.CariIsim,
                                	C.CariTelefon,
                                	C.CariIl,
                                	C.CariIlce
                                ) select top 1 * from ({queryPart1}) AS TRP1";
                    // This schema probe runs before the paged query so that unknown order or
                    // search columns are rejected before the generated WHERE and ORDER BY reach
                    // the database.
                    DataTable dtscd = db.GetDataTable(scd, ht);
                    // With no order column chosen, the first result column (CariKodu) becomes the
                    // sort key, since OFFSET/FETCH needs an ORDER BY.
                    if (string.IsNullOrEmpty(filter.Filter.OrderColumn))
                    {
                        filter.Filter.OrderColumn = dtscd.Columns[0].ColumnName;
                        order = $"{filter.Filter.OrderColumn} {filter.Filter.Order.ToString()}";
                    }
                    // The order column and every search column must name a column of the probe's
                    // result. Otherwise KolonKontrol throws and the request ends in the catch.
                    KolonKontrol(dtscd, filter.Filter.OrderColumn);
                    foreach (SearchModel q in filter.Filter.Search)
                    {
                        KolonKontrol(dtscd, q.Column);
                    }
                    queryPart = queryPart1;
                    // Reassigned after queryPart has taken the plain SELECT, so queryPart1 now
                    // holds the CTEs plus the paged wrapper. The footer sums further down put
                    // those CTEs before queryPart. Keep this order of the two assignments.
                    queryPart1 = $@"WITH cteBorcAlacak AS (
                                	SELECT 
                                		 C.CariKodu,
                                		 C.CariIsim,
                                	     C.CariIl,
                                	     C.CariIlce,
                                		 C.CariTelefon,
                                		 ISNULL(SUM(H.Borc), 0) AS Borc,
		                                 ISNULL(SUM(H.Alacak), 0) AS Alacak,
                                		 (CASE WHEN SUM(H.Borc) - SUM(H.Alacak) > 0 THEN SUM(H.Borc) - SUM(H.Alacak) ELSE 0 END) AS BorcBakiye,
                                		 (CASE WHEN SUM(H.Borc) - SUM(H.Alacak) < 0 THEN SUM(H.Alacak) - SUM(H.Borc) ELSE 0 END) AS AlacakBakiye
                                	FROM dbo.CariKarti C
                                	LEFT JOIN dbo.CariHareket H ON C.CariKodu = H.CariKodu{whereString} WHERE 1 = 1 {cariWhereString}
                                	GROUP BY C.CariKodu,
                                	C.CariIsim,
                                	C.CariTelefon,
                                	C.CariIl,
                                	C.CariIlce
                                ), 
                                cteBorcAlacakDevir AS (
                                	SELECT 
                                		 C.CariKodu,
                                		 C.CariIsim,
                                	     C.CariIl,
                                	     C.CariIlce,
                                		 C.CariTelefon,
                                		 ISNULL(SUM(H.Borc), 0) AS Borc,
		                                 ISNULL(SUM(H.Alacak), 0) AS Alacak,
                                		 (CASE WHEN SUM(H.Borc) - SUM(H.Alacak) > 0 THEN SUM(H.Borc) - SUM(H.Alacak) ELSE 0 END) AS BorcBakiye,
                                		 (CASE WHEN SUM(H.Borc) - SUM(H.Alacak) < 0 THEN SUM(H.Alacak) - SUM(H.Borc) ELSE 0 END) AS AlacakBakiye
                                	FROM dbo.CariKarti C
                                	LEFT JOIN dbo.CariHareket H ON C.CariKodu = H.CariKodu{whereString.Replace($"H.Tarih BETWEEN '{firstRunDateString}' AND '{secondRunDateString}'", $"H.Tarih < '{firstRunDateString}'")} WHERE 1 = 1 {cariWhereString}
                                    GROUP BY C.CariKodu,
                                	C.CariIsim,
                                	C.CariTelefon,
                                	C.CariIl,
                                	C.CariIlce
                                ) select totalCount = COUNT(*) OVER(), * from ({queryPart1}) AS SRP1 WHERE 1 = 1 {where} order by {order} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;";
                    // COUNT(*) OVER() is evaluated before OFFSET/FETCH, so every returned row
                    // carries the count of all rows that passed the grid filter.
                    DataTable dtb = db.GetDataTable(queryPart1, ht);
                    // An empty page gives no row to read the count from, so the total is taken as
                    // 0.
                    int totalCount = dtb.Rows.Count > 0 ? Convert.ToInt32(dtb.Rows[0]["totalCount"]) : 0;
                    // Pages are rounded up, e.g. 45 rows at 20 per page give 3 pages.
                    int totalPage = (int)Math.Ceiling((double)totalCount / (double)filter.Filter.PageSize);
                    // PageSize reports the rows actually returned, e.g. 5 on the last of those 3
                    // pages, not the requested page size.
                    pageInfo = new PageInfoDto()
                    {
                        CurrentPage = filter.Filter.Page,
                        PageSize = dtb.Rows.Count,
                        TotalCount = totalCount,
                        TotalPage = totalPage
                    };
                    // The helper count column is removed so that it appears neither in the column
                    // list nor in the serialized rows.
                    dtb.Columns.Remove("totalCount");
                    List<object> columns = new List<object>();
                    foreach (DataColumn column in dtb.Columns)
                    {
                        // Only numeric columns get a Footer value; other columns are described
                        // without that property.
                        if (Helper.IsNumeric(column))
                        {
                            // The CTE text is cut just after the ")" that closes the second CTE,
                            // then followed by a SUM over the unpaged report with the same grid
                            // WHERE, so the footer totals every filtered row and not just the
                            // current page. The name is bracketed because names such as the
                            // carried-over column contain spaces and "<".
                            string footerSql = $"{queryPart1.Substring(0, queryPart1.LastIndexOf(") select totalCount") + 1)} select isnull(sum([{column.ColumnName}]), 0) from ({queryPart}) AS SRP1 WHERE 1 = 1 {where}";
                            DataTable dti = db.GetDataTable(footerSql, ht);
                            // ISNULL makes the sum 0 when no row matches, so the footer query
                            // yields one row.
                            if (dti.Rows.Count > 0)
                            {
                                columns.Add(new
                                {
                                    Name = column.ColumnName,
                                    Type = column.DataType.Name,
                                    Caption = column.Caption,
                                    MaxLength = column.MaxLength,
                                    Footer = dti.Rows[0][0]
                                });
                            }
                        }
                        else
                        {
                            columns.Add(new
                            {
                                Name = column.ColumnName,
                                Type = column.DataType.Name,
                                Caption = column.Caption,
                                MaxLength = column.MaxLength
                            });
                        }
                    }
                    // Columns and rows are serialized here and deserialized into plain object
                    // trees when the response is built.
                    persistData2 = JsonConvert.SerializeObject(columns);
                    persistData = JsonConvert.SerializeObject(dtb);
                }
                else
                {
                    // CariIslemler supplies WHERE fragments that limit the lookup lists to what
                    // the caller's company or branch may see; each is appended after WHERE 1=1.
                    string tw = CariIslemler.GetCariGenelFilter(securityModel);
                    string gt = CariIslemler.GetCariGrupGenelFilter(securityModel, "SubeCariGrupKoduHaricTutulacak");
                    string gt1 = CariIslemler.GetCariGrupGenelFilter(securityModel, "SubeCariKod1HaricTutulacak");
                    string gt2 = CariIslemler.GetCariGrupGenelFilter(securityModel, "SubeCariKod2HaricTutulacak");
                    string gt3 = CariIslemler.GetCariGrupGenelFilter(securityModel, "SubeCariKod3HaricTutulacak");
                    string gt4 = CariIslemler.GetCariGrupGenelFilter(securityModel, "SubeCariKod4HaricTutulacak");
                    string gt5 = CariIslemler.GetCariGrupGenelFilter(securityModel, "SubeCariKod5HaricTutulacak");
                    // The same account lookup query backs both the start and end account-code
                    // fields.
                    string cariKarti1 = $@"SELECT 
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
                                   FROM CariKarti WITH(NOLOCK) WHERE 1=1 {tw}";
                    string cariGrupKodu1 = $@"SELECT GrupKodu, GrupAciklama FROM CariGrupKodu WITH(NOLOCK) WHERE 1=1 {gt}";
                    string cariKod11 = $@"SELECT GrupKodu, GrupAciklama FROM CariRaporKod1 WITH(NOLOCK) WHERE 1=1 {gt1}";
                    string cariKod21 = $@"SELECT GrupKodu, GrupAciklama FROM CariRaporKod2 WITH(NOLOCK) WHERE 1=1 {gt2}";
                    string cariKod31 = $@"SELECT GrupKodu, GrupAciklama FROM CariRaporKod3 WITH(NOLOCK) WHERE 1=1 {gt3}";
                    string cariKod41 = $@"SELECT GrupKodu, GrupAciklama FROM CariRaporKod4 WITH(NOLOCK) WHERE 1=1 {gt4}";
                    string cariKod51 = $@"SELECT GrupKodu, GrupAciklama FROM CariRaporKod5 WITH(NOLOCK) WHERE 1=1 {gt5}";
                    // Each EventId carries its lookup SQL encrypted with the RehberKey crypto, so
                    // the client can send the same text back for the lookup.
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "CariKodu1",
                        Name = "Başlangıç Cari Kodu",
                        EventId = crypto.EncryptString(cariKarti1)
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "CariKodu2",
                        Name = "Bitiş Cari Kodu",
                        EventId = crypto.EncryptString(cariKarti1)
                    });
                    // The combo labels must match the exact strings compared when CariTip is read
                    // above; "Hepsi" matches none of them, so no type filter applies.
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "combo",
                        Key = "CariTip",
                        Name = "Tip",
                        Values = new List<string>
                        {
                            "Hepsi",
                            "Alıcı",
                            "Satıcı",
                            "Toptancı",
                            "Müstahsil",
                            "Kefil",
                            "Diğer"
                        },
                        DefaultValue = "Hepsi"
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "GrupKodu",
                        Name = "Grup Kodu",
                        EventId = crypto.EncryptString(cariGrupKodu1)
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "Kod1",
                        Name = "Kod-1",
                        EventId = crypto.EncryptString(cariKod11)
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "Kod2",
                        Name = "Kod-2",
                        EventId = crypto.EncryptString(cariKod21)
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "Kod3",
                        Name = "Kod-3",
                        EventId = crypto.EncryptString(cariKod31)
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "Kod4",
                        Name = "Kod-4",
                        EventId = crypto.EncryptString(cariKod41)
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "text",
                        Key = "Kod5",
                        Name = "Kod-5",
                        EventId = crypto.EncryptString(cariKod51)
                    });
                    // The date defaults are the yyyy-MM-dd strings of the current year's first and
                    // last day, since this branch only runs without parameters.
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "datetime",
                        Key = "Tarih1",
                        Name = "Başlangıç Tarihi",
                        DefaultValue = firstRunDateString
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "datetime",
                        Key = "Tarih2",
                        Name = "Bitiş Tarihi",
                        DefaultValue = secondRunDateString
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "datetime",
                        Key = "VadeTarih1",
                        Name = "Vade Başlangıç Tarihi"
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "datetime",
                        Key = "VadeTarih2",
                        Name = "Vade Bitiş Tarihi"
                    });
                    // The two movement-type combos default to the first and last entries of the
                    // same list.
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "combo",
                        Key = "HareketTip1",
                        Name = "Hareket Tip-1",
                        Values = new List<string>
                        {
                            "A-Devir",
                            "B-Fatura",
                            "C-İade Fatura",
                            "D-Kasa",
                            "E-Müşteri Senetleri",
                            "F-Borç Seneti",
                            "G-Müşteri Çeki",
                            "H-Borç Çeki",
                            "I-Protestolu Senet",
                            "J-Karşılıksız Çek",
                            "K-Dekont",
                            "L-Muhtelif"
                        },
                        DefaultValue = "A-Devir"
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "combo",
                        Key = "HareketTip2",
                        Name = "Hareket Tip-2",
                        Values = new List<string>
                        {
                            "A-Devir",
                            "B-Fatura",
                            "C-İade Fatura",
                            "D-Kasa",
                            "E-Müşteri Senetleri",
                            "F-Borç Seneti",
                            "G-Müşteri Çeki",
                            "H-Borç Çeki",
                            "I-Protestolu Senet",
                            "J-Karşılıksız Çek",
                            "K-Dekont",
                            "L-Muhtelif"
                        },
                        DefaultValue = "L-Muhtelif"
                    });
                    // The four bool fields match the flags read above. Each one left unsent keeps
                    // its default of false.
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "bool",
                        Key = "SifirBakiyelilerDahilEdilsin",
                        Name = "Sıfır Bakiyeliler Dahil Edilsin"
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "bool",
                        Key = "SonFaturaOdemeTarihiBasilsin",
                        Name = "Son Fatura/Ödeme Tarihi Basılsın"
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "bool",
                        Key = "IrsaliyelerHaricDokulsun",
                        Name = "İrsaliyeler Hariç Dökülsün"
                    });
                    filterTypes.Add(new RaporFilterTypes()
                    {
                        ElementType = "bool",
                        Key = "SubelerDahil",
                        Name = "Şubeler Dahil"
                    });

                }
                // filterTypes is filled only in the no-parameter branch, so this choice yields the
                // form exactly when no report parameters were sent.
                StandartRaporResponse standartRaporResponse = new StandartRaporResponse();
                // A form response carries only the field descriptions, and pageInfo stays null for
                // it.
                if (filterTypes.Count > 0 && filter.FilterParameters.Count == 0)
                {
                    standartRaporResponse = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Filter.ToString(),
                        Filter = filterTypes,
                        Columns = null,
                        Data = null
                    };
                }
                else
                {
                    // In the report case, Columns and Data are the JSON strings serialized above,
                    // turned back into objects.
                    standartRaporResponse = new StandartRaporResponse()
                    {
                        Type = StandartRaporResponse.ReportType.Report.ToString(),
                        Columns = JsonConvert.DeserializeObject<object>(persistData2),
                        Data = JsonConvert.DeserializeObject<object>(persistData)
                    };
                }
                // pageInfo is null for a form response and holds the paging figures for a report.
                return new SuccessDataResult<StandartRaporResponse>(standartRaporResponse, pageInfo);
            }
            catch (Exception ex)
            {
                // Errors from any step, including SQL and conversion failures, are returned
                // through the result wrapper built from the exception.
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        private static string InParametreleri(Hashtable ht, string prefix, string value)
        {
            string liste = value.Trim();
            // One pair of enclosing parentheses is removed. The length check keeps a single "("
            // from being cut to nothing.
            if (liste.Length > 1 && liste.StartsWith("(") && liste.EndsWith(")"))
                liste = liste.Substring(1, liste.Length - 2);
            List<string> names = new List<string>();
            // Items are split on every comma and trimmed, so "A,,B" also binds an empty string for
            // the middle item.
            foreach (string parca in liste.Split(','))
            {
                string deger = parca.Trim();
                // An item wrapped in single quotes loses them, and each doubled quote inside
                // becomes one, matching SQL literal escaping.
                if (deger.Length > 1 && deger.StartsWith("'") && deger.EndsWith("'"))
                    deger = deger.Substring(1, deger.Length - 2).Replace("''", "'");
                // Numbering restarts at 0 on each call, so each caller passes its own prefix to
                // keep the names distinct within the shared Hashtable.
                string name = prefix + names.Count;
                ht[name] = deger;
                names.Add(name);
            }
            // The list always has at least one name, because Split returns at least one item even
            // for an empty string.
            return "(" + string.Join(",", names) + ")";
        }

        /// <summary>
        /// Throws ArgumentException when the given name is not a column of the probe table, which
        /// stops the report before its ORDER BY or WHERE is run.
        /// </summary>
        private static void KolonKontrol(DataTable dt, string column)
        {
            string name = column ?? "";
            // Surrounding brackets are stripped so that "[CariKodu]" matches column CariKodu. A
            // null name becomes an empty string and then fails the check.
            if (name.Length > 1 && name.StartsWith("[") && name.EndsWith("]"))
                name = name.Substring(1, name.Length - 2);
            // The error message quotes the name exactly as the caller sent it, brackets included.
            if (!dt.Columns.Contains(name))
                throw new ArgumentException("Geçersiz kolon adı: " + column);
        }

        #endregion
        #endregion
    }
}
