/*
 * Returns one page of invoice, waybill, order or transfer headers for the caller's company and
 * branch, optionally with each row's line items and collections. A request is handled in this
 * order: the token is validated, the per-type read permission is checked for non-admins, and the
 * paging, sort and filter input is checked. Then a WHERE fragment and its parameter table are
 * built, and either the invoice or the order query is chosen. The rows are mapped to
 * FaturaListModel, and the page totals are taken from the window count carried on every row.
 */
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.Models.Kernel;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class FaturaController : ApiController
    {
        /// <summary>
        /// Column names cannot be sent as SQL parameters, so sort and filter columns are pasted
        /// into the query text. This pattern limits them to identifier-like text: a letter or
        /// underscore first, then letters, digits, underscores or dots (e.g. Tarih or RP1.Tarih).
        /// Spaces, quotes, commas, brackets and dashes fail the match.
        /// </summary>
        private static readonly Regex ColumnNamePattern = new Regex(@"^[A-Za-z_][A-Za-z0-9_\.]*$");

        /// <summary>
        /// The token comes from the route and the filter from the body. faturaTip and detail, being
        /// simple types, are bound from the query string by Web API by default. Both success and
        /// failure come back as an IDataResult instead of an HTTP error status.
        /// </summary>
        [HttpPost]
        [Route("api/fatura/{token}/liste")]
        [ResponseType(typeof(List<FaturaListModel>))]
        public IDataResult<List<FaturaListModel>> FaturaListesi(string token, FaturaTip faturaTip, [FromBody] FilterModel filters, bool detail = false)
        {
            // Every exception thrown below, including the ArgumentExceptions for bad column names
            // and conversion errors while mapping rows, is caught at the end and returned as an
            // error result.
            try
            {
                // TokenKontrol reports through out parameters. A null securityInfo means the token
                // was rejected, and message then holds the reason returned to the client.
                Helper.TokenKontrol(token, out string message, out SecurityModel securityInfo);
                if (securityInfo == null)
                {
                    return new ErrorDataResult<List<FaturaListModel>>(true, message);
                }
                
                // Admins skip the permission check. Closed orders are checked against their
                // order's module.
                if (securityInfo.Admin == false)
                {
                    // yetki stays null for any faturaTip not listed in the switch, and the check
                    // below only denies when yetki is non-null. So such types, or a null reply
                    // from KullaniciYetkiKontrol, let the request continue.
                    YetkiModel yetki = null;
                    string yetkiHata = "";

                    // Each type maps to the module name given to KullaniciYetkiKontrol and to the
                    // Turkish error text shown if read access is missing.
                    switch (faturaTip)
                    {
                        case FaturaTip.AlisFaturasi:
                            yetki = Helper.KullaniciYetkiKontrol(securityInfo.KullaniciId, "Alış Faturası");
                            yetkiHata = "Kullanıcının Alış Faturası görüntüleme yetkisi yoktur.";
                            break;
                        case FaturaTip.SatisFaturasi:
                            yetki = Helper.KullaniciYetkiKontrol(securityInfo.KullaniciId, "Satış Faturası");
                            yetkiHata = "Kullanıcının Satış Faturası görüntüleme yetkisi yoktur.";
                            break;
                        case FaturaTip.AlisIrsaliyesi:
                            yetki = Helper.KullaniciYetkiKontrol(securityInfo.KullaniciId, "Alış İrsaliyesi");
                            yetkiHata = "Kullanıcının Alış İrsaliyesi görüntüleme yetkisi yoktur.";
                            break;
                        case FaturaTip.SatisIrsaliyesi:
                            yetki = Helper.KullaniciYetkiKontrol(securityInfo.KullaniciId, "Satış İrsaliyesi");
                            yetkiHata = "Kullanıcının Satış İrsaliyesi görüntüleme yetkisi yoktur.";
                            break;
                        case FaturaTip.MusteriSiparisi:
                        case FaturaTip.KapatilmisMusteriSiparisi:
                            yetki = Helper.KullaniciYetkiKontrol(securityInfo.KullaniciId, "Müşteri Siparişi");
                            yetkiHata = "Kullanıcının Müşteri Siparişi görüntüleme yetkisi yoktur.";
                            break;
                        case FaturaTip.SaticiSiparisi:
                        case FaturaTip.KapatilmisSaticiSiparisi:
                            yetki = Helper.KullaniciYetkiKontrol(securityInfo.KullaniciId, "Satıcı Siparişi");
                            yetkiHata = "Kullanıcının Satıcı Siparişi görüntüleme yetkisi yoktur.";
                            break;
                        case FaturaTip.DepolarArasiTransfer:
                            yetki = Helper.KullaniciYetkiKontrol(securityInfo.KullaniciId, "Depolar arası transfer");
                            yetkiHata = "Kullanıcının Depolar arası transfer görüntüleme yetkisi yoktur.";
                            break;
                    }

                    // Only the read flag is tested here. Denial returns the module-specific text
                    // prefixed with "Yetkisiz İşlem:" and a line break.
                    if (yetki != null && yetki.ReadIslem == false)
                    {
                        return new ErrorDataResult<List<FaturaListModel>>("Yetkisiz İşlem:\n" + yetkiHata);
                    }
                }
                
                // With no body, the defaults are page 1, 20 rows, ascending by Id and no search
                // terms, so the foreach below runs zero times.
                if (filters == null)
                {
                    filters = new FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "Id",
                        Search = new List<SearchModel>()
                    };
                }

                // The offset is computed before any other checks; for example, Page 3 with
                // PageSize 20 gives skip 40, so rows 41 to 60 are fetched. Page 0 or lower gives a
                // negative offset, which SQL Server rejects at OFFSET, and the catch turns that
                // into an error result.
                int skip = (filters.Page - 1) * filters.PageSize;
                // An empty or null sort column falls back to Id before validation, so it is not
                // rejected by the pattern check.
                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "Id";
                }
                // The sort column is checked before it is pasted into the ORDER BY text; a
                // mismatch aborts the request through the outer catch.
                if (!ColumnNamePattern.IsMatch(filters.OrderColumn))
                {
                    throw new ArgumentException("Geçersiz sıralama kolonu.");
                }

                // The WHERE fragment starts empty. Each filter appends text beginning with " AND
                // ", so it follows the fixed company, branch and type conditions in the query.
                string where = "";
                // The direction is the enum member's name, so FilterModel.OrderBy.ASC renders as
                // "ASC", e.g. "Tarih ASC".
                string order = $"{filters.OrderColumn} {filters.Order.ToString()}";
                MsSQLDatabase db = new MsSQLDatabase();
                // The fixed parameters limit results to the caller's company and branch. Closed
                // customer and supplier orders are stored under the letters "A" and "B"; every
                // other type is sent as its numeric enum value in text form, e.g. a value of 5
                // becomes "5".
                Hashtable sqlParam = new Hashtable()
                {
                    { "@Skip", skip },
                    { "@Take", filters.PageSize },
                    { "@SirketKodu", securityInfo.SirketKodu},
                    { "@SubeKodu", securityInfo.SubeKodu },
                    { "@FaturaTip", faturaTip == FaturaTip.KapatilmisMusteriSiparisi ? "A" : faturaTip == FaturaTip.KapatilmisSaticiSiparisi ? "B" : ((int)faturaTip).ToString() }
                };

                // paramNo numbers the per-filter parameters @f_0, @f_1 and so on in the order the
                // filters arrive.
                int paramNo = 0;
                // A body whose Search list is null makes this foreach throw a
                // NullReferenceException, which the outer catch turns into an error result.
                foreach (var item in filters.Search)
                {
                    // A filter column that is null or fails the pattern stops the whole request;
                    // no filters are skipped silently.
                    if (item.Column == null || !ColumnNamePattern.IsMatch(item.Column))
                    {
                        throw new ArgumentException("Geçersiz filtre kolonu.");
                    }

                    // The counter is advanced for every filter, including In and NotIn, which use
                    // their own names instead. The @f_ numbers may therefore have gaps, e.g. @f_0
                    // and @f_2.
                    string paramName = $"@f_{paramNo++}";
                    switch (item.Operator)
                    {
                        // Equals
                        case SearchModel.FilterOperator.Equals:
                            where += $" AND {item.Column} {"="} {paramName}";
                            // Each filter gets its own numbered parameter, so two filters on the
                            // same column keep their own values.
                            sqlParam[paramName] = item.Value;
                            break;

                        // DoesNotEqual
                        case SearchModel.FilterOperator.DoesNotEqual:
                            where += $" AND {item.Column} {"!="} {paramName}";
                            // Not-equal is applied against the filter's value as a bound
                            // parameter, like the other comparison operators.
                            sqlParam[paramName] = item.Value;
                            break;

                        // LessThan
                        case SearchModel.FilterOperator.LessThan:
                            where += $" AND {item.Column} {"<"} {paramName}";
                            // The comparison is done by SQL Server between the column and the
                            // bound value, so how text values compare depends on the column's
                            // type.
                            sqlParam[paramName] = item.Value;
                            break;

                        // GreaterThan
                        case SearchModel.FilterOperator.GreaterThan:
                            where += $" AND {item.Column} {">"} {paramName}";
                            // Greater-than uses the same single numbered parameter as the other
                            // comparisons.
                            sqlParam[paramName] = item.Value;
                            break;

                        // LessThanOrEqualTo
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            where += $" AND {item.Column} {"<="} {paramName}";
                            // Less-than-or-equal binds Value under this filter's numbered name.
                            sqlParam[paramName] = item.Value;
                            break;

                        // GreaterThanOrEqualTo
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            where += $" AND {item.Column} {">="} {paramName}";
                            // Greater-than-or-equal binds Value under this filter's numbered name.
                            sqlParam[paramName] = item.Value;
                            break;

                        // Between
                        case SearchModel.FilterOperator.Between:
                            where += $" AND ({item.Column} {"between"} {paramName} AND {paramName}b)";
                            // Between takes two parameters, the numbered name and the same name
                            // with a "b" suffix, e.g. @f_2 and @f_2b, filled from Value and
                            // Value2. SQL BETWEEN includes both ends.
                            sqlParam[paramName] = item.Value;
                            sqlParam[$"{paramName}b"] = item.Value2;
                            break;

                        // Contains
                        case SearchModel.FilterOperator.Contains:
                            where += $" AND {item.Column} {"like"} {paramName}";
                            // The value is wrapped in percent signs, so "ABC" becomes "%ABC%" and
                            // matches anywhere in the column. Any % or _ inside the value also
                            // acts as a LIKE wildcard.
                            sqlParam[paramName] = $"%{item.Value}%";
                            break;

                        // In
                        case SearchModel.FilterOperator.In:
                            {
                                // The comma list gets one parameter per entry. A null Value throws
                                // here and ends in the outer catch. Entries are not trimmed, so
                                // "A, B" binds "A" and " B".
                                var inValues = item.Value.Split(',');
                                var inNames = new List<string>();
                                for (int i = 0; i < inValues.Length; i++)
                                {
                                    // The names come from the column with dots turned into
                                    // underscores plus the position, not from paramNo. For
                                    // example, Fatura.CariKodu with "X,Y" gives
                                    // @Fatura_CariKodu_in0 and @Fatura_CariKodu_in1.
                                    string name = $"@{item.Column.Replace(".", "_")}_in{i}";
                                    sqlParam[name] = inValues[i];
                                    inNames.Add(name);
                                }
                                where += $" AND {item.Column} {"IN"} ({string.Join(",", inNames)})";
                            }
                            break;

                        // NotIn
                        case SearchModel.FilterOperator.NotIn:
                            {
                                // NotIn splits and binds its list the same way as In, with the
                                // same handling of null and untrimmed entries.
                                var notInValues = item.Value.Split(',');
                                var notInNames = new List<string>();
                                for (int i = 0; i < notInValues.Length; i++)
                                {
                                    // The "_notin" infix keeps these names apart from In names on
                                    // the same column, e.g. @Tarih_notin0 versus @Tarih_in0.
                                    string name = $"@{item.Column.Replace(".", "_")}_notin{i}";
                                    sqlParam[name] = notInValues[i];
                                    notInNames.Add(name);
                                }
                                where += $" AND {item.Column} {"NOT IN"} ({string.Join(",", notInNames)})";
                            }
                            break;

                        // StartWith
                        case SearchModel.FilterOperator.StartWith:
                            where += $" AND {item.Column} {"like"} {paramName}";
                            // A prefix match, so "ABC" becomes "ABC%".
                            sqlParam[paramName] = $"{item.Value}%";
                            break;

                        // EndWith
                        case SearchModel.FilterOperator.EndWith:
                            where += $" AND {item.Column} {"like"} {paramName}";
                            // A suffix match, so "ABC" becomes "%ABC".
                            sqlParam[paramName] = $"%{item.Value}";
                            break;

                        // Default Equals
                        default:
                            where += $" AND {item.Column} {"="} {paramName}";
                            // An operator outside the cases above is treated as an equality test.
                            sqlParam[paramName] = item.Value;
                            break;
                    }
                }

                // The joins are wrapped in the derived table RP1, so the WHERE filters and ORDER
                // BY are resolved against RP1's output columns. Names such as Tarih, CariIsim or
                // EkAciklama1, or the same names prefixed with RP1, are what match. COUNT(*)
                // OVER() is evaluated after WHERE but before OFFSET/FETCH, so every returned row
                // carries the total number of matches across all pages. The with(nolock) hints
                // read without shared locks, so uncommitted rows may be seen.
                string sql = $@"select totalCount = COUNT(*) OVER(), * from (select 
                                	Fatura.Id,
                                	Fatura.FaturaTip,
                                	Fatura.FaturaNo,
                                	Fatura.CariKodu,
                                	case when CariKarti.CariIsim is null and Fatura.CariKodu = '000000000000000' then 'MUHTELİF' else CariKarti.CariIsim end AS CariIsim,
                                	Fatura.Tarih,
                                	Fatura.Tipi,
                                	Fatura.BrutTutar,
                                	Fatura.SatirIskontoTutar,
                                	Fatura.MalFazlasiIskontoTutar,
                                	Fatura.GenelIskonto1Oran,
                                	Fatura.GenelIskonto2Oran,
                                	Fatura.GenelIskonto3Oran,
                                	Fatura.GenelIskonto1Tutar,
                                	Fatura.GenelIskonto2Tutar,
                                	Fatura.GenelIskonto3Tutar,
                                	Fatura.Kdv,
                                	Fatura.Aciklama,
                                	Fatura.OdemeGunu,
                                	Fatura.OdemeTarihi,
                                	Fatura.KdvDahilMi,
                                	Fatura.FaturaKalemAdedi,
                                	Fatura.TeslimTarihi,
                                	Fatura.GenelToplam,
                                	Fatura.PlasiyerKodu,
                                	Fatura.ProjeKodu,
                                	Fatura.KasaKodu,
                                	Fatura.DovizTip,
                                	Fatura.DovizTutar,
                                	Fatura.FiyatTarihi,
                                	Fatura.GibFaturaNo,
                                	Fatura.ErpBelgeNo,
                                	Fatura.KayitTarihi,
                                	Fatura.KayitYapan,
                                	Fatura.DuzeltmeTarihi,
                                	Fatura.DuzeltmeYapan,
                                	Fatura.Aktarildi,
                                	Fatura.ZId,
                                	Fatura.TevkifatTutar,
                                	Fatura.IadeFaturaId,
                                	Fatura.IptalFaturaNo,
                                	Fatura.IptalTarih,
                                	Fatura.FisMi,
                                	Fatura.InternetSatisi,
                                	Fatura.GidenSubeKodu,
                                	Fatura.SirketKodu,
                                	Fatura.SubeKodu,
                                	Fatura.SubelerArasiTransfer,
                                	Fatura.FiyatKodu,
                                	Fatura.ToplamPuan,
                                	Fatura.Islem,
                                	FaturaEk.EkAciklama1,
                                	FaturaEk.EkAciklama2,
                                	FaturaEk.EkAciklama3,
                                	FaturaEk.EkAciklama4,
                                	FaturaEk.EkAciklama5,
                                	FaturaEk.EkAciklama6,
                                	FaturaEk.EkAciklama7,
                                	FaturaEk.EkAciklama8,
                                	FaturaEk.EkAciklama9,
                                	FaturaEk.EkAciklama10,
                                	FaturaEk.EFaturaNo,
                                	FaturaEk.EFaturaUUID,
                                	FaturaEk.IsEFatura,
                                	FaturaEk.KargoFirmaKodu,
                                	FaturaEk.OdemeSekli,
                                	FaturaEk.OdemeSekliAciklama,
                                	FaturaEk.StatusCode,
                                	FaturaEk.StatusDescription,
                                	FaturaEk.YazarKasaSicilNo,
                                	FaturaEk.YazarKasaZNo,
                                	FaturaEk.YazarkasaBilgiFisNo
                                from Fatura with(nolock)
                                LEFT JOIN FaturaEk with(nolock) ON Fatura.Id = FaturaEk.FaturaId
                                LEFT JOIN CariKarti with(nolock) on Fatura.CariKodu = CariKarti.CariKodu
                                ) AS RP1
                                WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu AND FaturaTip = @FaturaTip {where}
                                order by {order}
                                OFFSET     @Skip ROWS    
                                FETCH NEXT @Take ROWS ONLY;";

                // For all four order types the invoice query is replaced. The order query reads
                // Siparis and SiparisEk and aliases SiparisTip, SiparisNo and SiparisKalemAdedi to
                // the invoice column names. This lets the same WHERE fragment, sort text,
                // parameters and row mapping below work unchanged.
                if (faturaTip == FaturaTip.MusteriSiparisi || faturaTip == FaturaTip.SaticiSiparisi || faturaTip == FaturaTip.KapatilmisMusteriSiparisi || faturaTip == FaturaTip.KapatilmisSaticiSiparisi)
                {
                    sql = $@"select totalCount = COUNT(*) OVER(), * from (select 
                                	Siparis.Id,
                                	Siparis.SiparisTip as FaturaTip,
                                	Siparis.SiparisNo as FaturaNo,
                                	Siparis.CariKodu,
                                	case when CariKarti.CariIsim is null and Siparis.CariKodu = '000000000000000' then 'MUHTELİF' else CariKarti.CariIsim end AS CariIsim,
                                	Siparis.Tarih,
                                	Siparis.Tipi,
                                	Siparis.BrutTutar,
                                	Siparis.SatirIskontoTutar,
                                	Siparis.MalFazlasiIskontoTutar,
                                	Siparis.GenelIskonto1Oran,
                                	Siparis.GenelIskonto2Oran,
                                	Siparis.GenelIskonto3Oran,
                                	Siparis.GenelIskonto1Tutar,
                                	Siparis.GenelIskonto2Tutar,
                                	Siparis.GenelIskonto3Tutar,
                                	Siparis.Kdv,
                                	Siparis.Aciklama,
                                	Siparis.OdemeGunu,
                                	Siparis.OdemeTarihi,
                                	Siparis.KdvDahilMi,
                                	Siparis.SiparisKalemAdedi as FaturaKalemAdedi,
                                	Siparis.TeslimTarihi,
                                	Siparis.GenelToplam,
                                	Siparis.PlasiyerKodu,
                                	Siparis.ProjeKodu,
                                	Siparis.KasaKodu,
                                	Siparis.DovizTip,
                                	Siparis.DovizTutar,
                                	Siparis.FiyatTarihi,
                                	Siparis.GibFaturaNo,
                                	Siparis.ErpBelgeNo,
                                	Siparis.KayitTarihi,
                                	Siparis.KayitYapan,
                                	Siparis.DuzeltmeTarihi,
                                	Siparis.DuzeltmeYapan,
                                	Siparis.Aktarildi,
                                	Siparis.ZId,
                                	Siparis.TevkifatTutar,
                                	Siparis.IadeFaturaId,
                                	Siparis.IptalFaturaNo,
                                	Siparis.IptalTarih,
                                	Siparis.FisMi,
                                	Siparis.InternetSatisi,
                                	Siparis.GidenSubeKodu,
                                	Siparis.SirketKodu,
                                	Siparis.SubeKodu,
                                	Siparis.SubelerArasiTransfer,
                                	Siparis.FiyatKodu,
                                	Siparis.ToplamPuan,
                                	Siparis.Islem,
                                	SiparisEk.EkAciklama1,
                                	SiparisEk.EkAciklama2,
                                	SiparisEk.EkAciklama3,
                                	SiparisEk.EkAciklama4,
                                	SiparisEk.EkAciklama5,
                                	SiparisEk.EkAciklama6,
                                	SiparisEk.EkAciklama7,
                                	SiparisEk.EkAciklama8,
                                	SiparisEk.EkAciklama9,
                                	SiparisEk.EkAciklama10,
                                	SiparisEk.EFaturaNo,
                                	SiparisEk.EFaturaUUID,
                                	SiparisEk.IsEFatura,
                                	SiparisEk.KargoFirmaKodu,
                                	SiparisEk.OdemeSekli,
                                	SiparisEk.OdemeSekliAciklama,
                                	SiparisEk.StatusCode,
                                	SiparisEk.StatusDescription,
                                	SiparisEk.YazarKasaSicilNo,
                                	SiparisEk.YazarKasaZNo,
                                	SiparisEk.YazarkasaBilgiFisNo
                                from Siparis with(nolock)
                                LEFT JOIN SiparisEk with(nolock) ON Siparis.Id = SiparisEk.SiparisId
                                LEFT JOIN CariKarti with(nolock) on Siparis.CariKodu = CariKarti.CariKodu
                                ) AS RP1
                                WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu AND FaturaTip = @FaturaTip {where}
                                order by {order}
                                OFFSET     @Skip ROWS    
                                FETCH NEXT @Take ROWS ONLY;";
                }

                // The SQL text and the parameter table are passed together; any database error,
                // such as an unknown column in a filter, is raised here and reaches the outer
                // catch.
                var result = db.GetDataTable(sql, sqlParam);
                // Convert.ToString turns DBNull into an empty string, while Convert.ToInt32,
                // ToDecimal, ToDateTime and ToBoolean throw on DBNull. Fields that may be NULL are
                // therefore tested with IsNullOrEmpty first and become null. IsEFatura becomes
                // false instead of null. The unguarded conversions require the column to hold a
                // value, or the whole request fails.
                List<FaturaListModel> data = result.AsEnumerable().Select(s => new FaturaListModel()
                {
                    Id = Convert.ToInt32(s["Id"]),
                    FaturaTip = Convert.ToString(s["FaturaTip"]),
                    FaturaNo = Convert.ToString(s["FaturaNo"]),
                    CariKodu = Convert.ToString(s["CariKodu"]),
                    CariIsim = Convert.ToString(s["CariIsim"]),
                    Tarih = Convert.ToDateTime(s["Tarih"]),
                    Tipi = Convert.ToInt32(s["Tipi"]),
                    BrutTutar = Convert.ToDecimal(s["BrutTutar"]),
                    SatirIskontoTutar = Convert.ToDecimal(s["SatirIskontoTutar"]),
                    MalFazlasiIskontoTutar = Convert.ToDecimal(s["MalFazlasiIskontoTutar"]),
                    GenelIskonto1Oran = Convert.ToDecimal(s["GenelIskonto1Oran"]),
                    GenelIskonto2Oran = Convert.ToDecimal(s["GenelIskonto2Oran"]),
                    GenelIskonto3Oran = Convert.ToDecimal(s["GenelIskonto3Oran"]),
                    GenelIskonto1Tutar = Convert.ToDecimal(s["GenelIskonto1Tutar"]),
                    GenelIskonto2Tutar = Convert.ToDecimal(s["GenelIskonto2Tutar"]),
                    GenelIskonto3Tutar = Convert.ToDecimal(s["GenelIskonto3Tutar"]),
                    Kdv = Convert.ToDecimal(s["Kdv"]),
                    Aciklama = Convert.ToString(s["Aciklama"]),
                    OdemeGunu = Convert.ToInt32(s["OdemeGunu"]),
                    OdemeTarihi = Convert.ToDateTime(s["OdemeTarihi"]),
                    KdvDahilMi = Convert.ToBoolean(s["KdvDahilMi"]),
                    FaturaKalemAdedi = Convert.ToInt32(s["FaturaKalemAdedi"]),
                    TeslimTarihi = string.IsNullOrEmpty(Convert.ToString(s["TeslimTarihi"])) ? (DateTime?)null : Convert.ToDateTime(s["TeslimTarihi"]),
                    GenelToplam = Convert.ToDecimal(s["GenelToplam"]),
                    PlasiyerKodu = Convert.ToString(s["PlasiyerKodu"]),
                    ProjeKodu = Convert.ToString(s["ProjeKodu"]),
                    KasaKodu = Convert.ToString(s["KasaKodu"]),
                    DovizTip = Convert.ToInt32(s["DovizTip"]),
                    DovizTutar = Convert.ToDecimal(s["DovizTutar"]),
                    FiyatTarihi = string.IsNullOrEmpty(Convert.ToString(s["FiyatTarihi"])) ? (DateTime?)null : Convert.ToDateTime(s["FiyatTarihi"]),
                    GibFaturaNo = Convert.ToString(s["GibFaturaNo"]),
                    ErpBelgeNo = Convert.ToString(s["ErpBelgeNo"]),
                    KayitTarihi = string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? (DateTime?)null : Convert.ToDateTime(s["KayitTarihi"]),
                    KayitYapan = Convert.ToString(s["KayitYapan"]),
                    DuzeltmeTarihi = string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? (DateTime?)null : Convert.ToDateTime(s["DuzeltmeTarihi"]),
                    DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                    Aktarildi = Convert.ToBoolean(s["Aktarildi"]),
                    ZId = string.IsNullOrEmpty(Convert.ToString(s["ZId"])) ? (int?)null : Convert.ToInt32(s["ZId"]),
                    TevkifatTutar = Convert.ToDecimal(s["TevkifatTutar"]),
                    IadeFaturaId = string.IsNullOrEmpty(Convert.ToString(s["IadeFaturaId"])) ? (int?)null : Convert.ToInt32(s["IadeFaturaId"]),
                    IptalFaturaNo = Convert.ToString(s["IptalFaturaNo"]),
                    IptalTarih = string.IsNullOrEmpty(Convert.ToString(s["IptalTarih"])) ? (DateTime?)null : Convert.ToDateTime(s["IptalTarih"]),
                    FisMi = Convert.ToBoolean(s["FisMi"]),
                    InternetSatisi = Convert.ToBoolean(s["InternetSatisi"]),
                    GidenSubeKodu = string.IsNullOrEmpty(Convert.ToString(s["GidenSubeKodu"])) ? (int?)null : Convert.ToInt32(s["GidenSubeKodu"]),
                    SirketKodu = Convert.ToInt32(s["SirketKodu"]),
                    SubeKodu = Convert.ToInt32(s["SubeKodu"]),
                    SubelerArasiTransfer = Convert.ToBoolean(s["SubelerArasiTransfer"]),
                    FiyatKodu = Convert.ToString(s["FiyatKodu"]),
                    ToplamPuan = Convert.ToInt32(s["ToplamPuan"]),
                    Islem = Convert.ToBoolean(s["Islem"]),
                    EkAciklama1 = Convert.ToString(s["EkAciklama1"]),
                    EkAciklama2 = Convert.ToString(s["EkAciklama2"]),
                    EkAciklama3 = Convert.ToString(s["EkAciklama3"]),
                    EkAciklama4 = Convert.ToString(s["EkAciklama4"]),
                    EkAciklama5 = Convert.ToString(s["EkAciklama5"]),
                    EkAciklama6 = Convert.ToString(s["EkAciklama6"]),
                    EkAciklama7 = Convert.ToString(s["EkAciklama7"]),
                    EkAciklama8 = Convert.ToString(s["EkAciklama8"]),
                    EkAciklama9 = Convert.ToString(s["EkAciklama9"]),
                    EkAciklama10 = Convert.ToString(s["EkAciklama10"]),
                    EFaturaNo = Convert.ToString(s["EFaturaNo"]),
                    EFaturaUUID = Convert.ToString(s["EFaturaUUID"]),
                    IsEFatura = !string.IsNullOrEmpty(Convert.ToString(s["IsEFatura"])) ? Convert.ToBoolean(s["IsEFatura"]) : false,
                    KargoFirmaKodu = Convert.ToString(s["KargoFirmaKodu"]),
                    OdemeSekli = string.IsNullOrEmpty(Convert.ToString(s["OdemeSekli"])) ? (int?)null : Convert.ToInt32(s["OdemeSekli"]),
                    OdemeSekliAciklama = Convert.ToString(s["OdemeSekliAciklama"]),
                    StatusCode = string.IsNullOrEmpty(Convert.ToString(s["StatusCode"])) ? (int?)null : Convert.ToInt32(s["StatusCode"]),
                    StatusDescription = Convert.ToString(s["StatusDescription"]),
                    YazarKasaSicilNo = Convert.ToString(s["YazarKasaSicilNo"]),
                    YazarKasaZNo = string.IsNullOrEmpty(Convert.ToString(s["YazarKasaZNo"])) ? (int?)null : Convert.ToInt32(s["YazarKasaZNo"]),
                    YazarkasaBilgiFisNo = string.IsNullOrEmpty(Convert.ToString(s["YazarkasaBilgiFisNo"])) ? (int?)null : Convert.ToInt32(s["YazarkasaBilgiFisNo"])
                }).ToList();

                // Detail mode makes one FaturaOku call per returned row, passing the same token
                // again. A page of 20 rows thus means 20 more reads after the list query.
                if (detail)
                {
                    foreach (var item in data)
                    {
                        // The list's FaturaTip column holds "A" or "B" for closed orders and
                        // digits otherwise. The letters are turned back into the numeric FaturaTip
                        // values 102 and 103 so that Convert.ToInt32 and the enum cast succeed.
                        string bak = item.FaturaTip == "A" ? "102" : item.FaturaTip == "B" ? "103" : item.FaturaTip;
                        var faturaoku = FaturaOku(token, (FaturaTip)Convert.ToInt32(bak), item.FaturaNo, item.CariKodu, false);
                        // When a read fails, that row keeps FaturaKalem and FaturaTahsilat as they
                        // were after mapping, and the list is still returned as a success.
                        if (faturaoku.Status)
                        {
                            item.FaturaKalem = faturaoku.Data.FaturaKalem;
                            item.FaturaTahsilat = faturaoku.Data.FaturaTahsilat;
                        }

                    }
                }

                // Every row carries the same window count, so the first row is enough. A page past
                // the end returns no rows and reports 0, even if earlier pages have matches.
                int totalCount = result.Rows.Count > 0 ? Convert.ToInt32(result.Rows[0]["totalCount"]) : 0;
                // The page count rounds up; for example, 45 matches with PageSize 20 gives 45 /
                // 20.0 = 2.25, rounded up to 3 pages.
                int totalPage = (int)Math.Ceiling(totalCount / (double)filters.PageSize);
                // PageSize here is the number of rows actually returned, not the requested size.
                // For the third page of 45 matches at 20 per page it is 5.
                PageInfoDto pageInfo = new PageInfoDto()
                {
                    CurrentPage = filters.Page,
                    PageSize = data.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                // The mapped rows and the paging summary are returned together in one success
                // result.
                return new SuccessDataResult<List<FaturaListModel>>(data, pageInfo);
            }
            catch (Exception ex)
            {
                // Any failure from parsing, permission lookup, SQL execution, mapping or detail
                // reads is returned as an error result built from the exception.
                return new ErrorDataResult<List<FaturaListModel>>(ex);
            }
        }
    }
}
