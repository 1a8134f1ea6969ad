/*
 * Serves a POST endpoint that returns one page of a stock-balance report, one row per stock item,
 * branch and warehouse, along with a column list that carries filtered totals. After the token
 * check and, for non-admins, a permission check, it fills in a default filter when none is sent.
 * It turns each search entry into a parameterised AND clause and runs a one-row probe to find a
 * default sort column. Then it runs the paged query with a windowed total count and one sum query
 * per column that Helper.IsNumeric accepts. KolonAdiDogrula guards every column name that is
 * pasted into SQL text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Description;
using Newtonsoft.Json;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Rapor;
using Britevan.Center.RestApi.Results;
using PageInfoDto = Britevan.Center.RestApi.Results.PageInfoDto;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class RaporController : ApiController
    {
        [HttpPost]
        [Route("api/rapor/{token}/dashboard/stoklar")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> DashboardStokRaporu(string token, [FromBody] RaporFilter filter)
        {
            try
            {
                var sonuc = "";
                SecurityModel security;
                // TokenKontrol hands back both results through out parameters; a null security
                // means the token was not accepted, and sonuc is then returned to the caller as
                // the error text.
                Helper.TokenKontrol(token, out sonuc, out security);
                if (security == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, sonuc);
                }

                YetkiModel yetki = null;


                // Admins skip the permission lookup entirely.
                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Dashboard");
                    // Only a permission record that exists and lacks ReadIslem blocks the call;
                    // when KullaniciYetkiKontrol returns null, the request goes on.
                    if (yetki != null && !yetki.ReadIslem)
                    {
                        return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                    }
                }

                var db = new MsSQLDatabase();
                var queryParameters = new Hashtable();

                // The inner select groups movements dated up to @Tarih2 by stock, branch and
                // warehouse. Miktar is the 'G' quantities minus the 'C' quantities for that group,
                // so G 10 and C 3 give 7. BirimFiyat is the NetFiyat of an invoice-linked movement
                // (FaturaTip 2 or 4, invoice Tipi not 4) on the latest such date up to @Tarih2.
                // Failing that, it uses the NetFiyat of the latest 'A' movement with no date
                // limit, and 0 if neither exists. The outer select multiplies, so 7 × 50 gives
                // ToplamAlis 350, and it drops rows whose Miktar or KdvliBirimFiyat is 0.
                var query = @"select 
                                        	SubeAdi,
                                        	DepoAdi,
                                        	StokKodu [Kod],
                                        	StokAdi [Adı],
                                        	Miktar,
                                        	BirimFiyat,
                                        	KdvliBirimFiyat,
                                        	Miktar * BirimFiyat ToplamAlis,
                                        	Miktar * KdvliBirimFiyat ToplamAlisKdvli
                                        from 
                                        (
                                        	select 
                                        		sk.StokKodu,
                                        		sk.StokAdi,
                                        		d.DepoAdi,
                                        		case when sube.MagazaAdi is not null then sube.MagazaAdi else sube.SubeAdi end as SubeAdi,
                                        		(	
                                        			select 
                                        				ISNULL(SUM(GirisMik) - SUM(CikisMik), 0)
                                        			from 
                                        			(
                                        				select 
                                        					case when GCKod = 'G' then Miktar else 0 end GirisMik,
                                        					case when GCKod = 'C' then Miktar else 0 end CikisMik
                                        				from StokHareket shb WITH(NOLOCK)
                                        				where shb.StokKodu = sk.StokKodu and shb.SubeKodu = sh.SubeKodu and shb.DepoKodu = sh.DepoKodu and shb.Tarih <= @Tarih2 
                                        			) as Bakiye
                                        		) as Miktar,
                                        		ISNULL(case when (select top 1 NetFiyat  FROM StokHareket hr 
	inner join Fatura f on hr.FaturaTip = f.FaturaTip AND hr.FisNo = f.FaturaNo AND hr.CariKod = f.CariKodu
	where hr.StokKodu = sk.StokKodu AND hr.FaturaTip IN ('2', '4') AND f.Tipi != '4'
	AND hr.Tarih = (select Max(hr.Tarih) FROM StokHareket hr 
	inner join Fatura f on hr.FaturaTip = f.FaturaTip AND hr.FisNo = f.FaturaNo AND hr.CariKod = f.CariKodu
	where hr.StokKodu = sk.StokKodu AND hr.FaturaTip IN ('2', '4') AND f.Tipi != '4' AND hr.Tarih <= @Tarih2)) is not null
	then 
	(select top 1 NetFiyat  FROM StokHareket hr 
	inner join Fatura f on hr.FaturaTip = f.FaturaTip AND hr.FisNo = f.FaturaNo AND hr.CariKod = f.CariKodu
	where hr.StokKodu = sk.StokKodu AND hr.FaturaTip IN ('2', '4') AND f.Tipi != '4'
	AND hr.Tarih = (select Max(hr.Tarih) FROM StokHareket hr 
	inner join Fatura f on hr.FaturaTip = f.FaturaTip AND hr.FisNo = f.FaturaNo AND hr.CariKod = f.CariKodu
	where hr.StokKodu = sk.StokKodu AND hr.FaturaTip IN ('2', '4') AND f.Tipi != '4' AND hr.Tarih <= @Tarih2))
	else
	(select top 1 NetFiyat FROM StokHareket hr 
	where hr.StokKodu = sk.StokKodu AND hr.Tip IN ('A')
	AND hr.Tarih = (select MAX(Tarih) FROM StokHareket hr 
	where hr.StokKodu = sk.StokKodu AND hr.Tip IN ('A')))
	end, 0) AS BirimFiyat,
                                        		ISNULL(case when (select top 1 NetFiyat  FROM StokHareket hr 
	inner join Fatura f on hr.FaturaTip = f.FaturaTip AND hr.FisNo = f.FaturaNo AND hr.CariKod = f.CariKodu
	where hr.StokKodu = sk.StokKodu AND hr.FaturaTip IN ('2', '4') AND f.Tipi != '4'
	AND hr.Tarih = (select Max(hr.Tarih) FROM StokHareket hr 
	inner join Fatura f on hr.FaturaTip = f.FaturaTip AND hr.FisNo = f.FaturaNo AND hr.CariKod = f.CariKodu
	where hr.StokKodu = sk.StokKodu AND hr.FaturaTip IN ('2', '4') AND f.Tipi != '4' AND hr.Tarih <= @Tarih2)) is not null
	then 
	(select top 1 NetFiyat * (1 + (hr.Kdv / 100)) FROM StokHareket hr 
	inner join Fatura f on hr.FaturaTip = f.FaturaTip AND hr.FisNo = f.FaturaNo AND hr.CariKod = f.CariKodu
	where hr.StokKodu = sk.StokKodu AND hr.FaturaTip IN ('2', '4') AND f.Tipi != '4'
	AND hr.Tarih = (select Max(hr.Tarih) FROM StokHareket hr 
	inner join Fatura f on hr.FaturaTip = f.FaturaTip AND hr.FisNo = f.FaturaNo AND hr.CariKod = f.CariKodu
	where hr.StokKodu = sk.StokKodu AND hr.FaturaTip IN ('2', '4') AND f.Tipi != '4' AND hr.Tarih <= @Tarih2))
	else
	(select top 1 NetFiyat * (1 + (hr.Kdv / 100)) FROM StokHareket hr 
	where hr.StokKodu = sk.StokKodu AND hr.Tip IN ('A')
	AND hr.Tarih = (select MAX(Tarih) FROM StokHareket hr 
	where hr.StokKodu = sk.StokKodu AND hr.Tip IN ('A')))
	end, 0) AS KdvliBirimFiyat
                                        	from StokKarti sk WITH(NOLOCK)
                                        	inner join StokHareket sh WITH(NOLOCK) on sk.StokKodu = sh.StokKodu
                                        	left join StokDepo d with(nolock) on sh.DepoKodu = d.DepoKodu
                                        	inner join Sube sube with(nolock) on sh.SubeKodu = sube.SubeKodu
                                            where sk.Tipi = 'S' AND sh.Tarih <= @Tarih2
                                        	group by sk.StokKodu,
                                        	sk.StokAdi,
                                        	d.DepoAdi,
                                        	sube.MagazaAdi,
                                        	sube.SubeAdi,
                                        	sh.SubeKodu,
                                        	sh.DepoKodu
                                        ) AS Rapor
                                        WHERE Miktar != 0 AND KdvliBirimFiyat != 0";

                var data = "";
                var columns = "";
                PageInfoDto pageInfo = null;

                // With no body at all, the report falls back to page 1, 20 rows, ascending, with
                // no search entries.
                if (filter == null)
                {
                    filter = new RaporFilter()
                    {
                        Filter = new Models.Genel.FilterModel
                        {
                            Page = 1,
                            PageSize = 20,
                            Order = Models.Genel.FilterModel.OrderBy.ASC,
                            OrderColumn = "",
                            Search = new List<Models.Genel.SearchModel>()
                        },
                        FilterParameters = new List<RaporFilterParameters>()
                    };
                }
                else if(filter.Filter == null)
                {
                    // A body without Filter gets the same defaults, and the rest of the body is
                    // kept.
                    filter.Filter = new Models.Genel.FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = Models.Genel.FilterModel.OrderBy.ASC,
                        OrderColumn = "",
                        Search = new List<Models.Genel.SearchModel>()
                    };
                }

                // Rows to pass over before this page, e.g. Page 3 with PageSize 20 gives 40.
                int skip = (filter.Filter.Page - 1) * filter.Filter.PageSize;
                string where = "";

                if (!string.IsNullOrEmpty(filter.Filter.OrderColumn))
                {
                    // OrderColumn goes into the ORDER BY text as written, so it must pass the name
                    // check before it is used.
                    KolonAdiDogrula(filter.Filter.OrderColumn);
                }

                // With an empty OrderColumn this yields only the direction, e.g. " ASC"; it is
                // rebuilt after the probe query picks a column.
                var sort = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());

                queryParameters = new Hashtable();
                // The date cut-off is always today with the time dropped, so callers cannot ask
                // for a balance as of another date.
                queryParameters["@Tarih2"] = DateTime.Now.Date;
                queryParameters["@Skip"] = skip;
                queryParameters["@Take"] = filter.Filter.PageSize;

                // Each entry adds an AND clause whose parameter name is built from the column
                // name. Two entries on the same column that use the same suffix write to one
                // parameter key, so both clauses then see the later value.
                foreach (var s in filter.Filter.Search)
                {
                    // A bad name throws ArgumentException, which the outer catch turns into an
                    // error result.
                    KolonAdiDogrula(s.Column);

                    switch (s.Operator)
                    {
                        case Models.Genel.SearchModel.FilterOperator.Equals:
                            where += string.Format(" AND {0} {1} @{2}",
                                s.Column, "=", s.Column);
                            queryParameters["@" + s.Column] = s.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.DoesNotEqual:
                            where += string.Format(" AND {0} {1} @{2}",
                                s.Column, "!=", s.Column);
                            queryParameters["@" + s.Column] = s.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.LessThan:
                            where += string.Format(" AND {0} {1} @{2}",
                                s.Column, "<", s.Column);
                            queryParameters["@" + s.Column] = s.Value;
                            break;
                        // The _Min suffix keeps lower bounds apart from the other operators:
                        // Miktar > 5 together with Miktar < 10 gives @Miktar_Min = 5 and @Miktar =
                        // 10.
                        case Models.Genel.SearchModel.FilterOperator.GreaterThan:
                            where += string.Format(" AND {0} {1} @{2}_Min",
                                s.Column, ">", s.Column);
                            queryParameters["@" + s.Column + "_Min"] = s.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.LessThanOrEqualTo:
                            where += string.Format(" AND {0} {1} @{2}",
                                s.Column, "<=", s.Column);
                            queryParameters["@" + s.Column] = s.Value;
                            break;
                        case Models.Genel.SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            where += string.Format(" AND {0} {1} @{2}_Min",
                                s.Column, ">=", s.Column);
                            queryParameters["@" + s.Column + "_Min"] = s.Value;
                            break;
                        // The upper bound goes to a parameter with "2" appended, so a range of 1
                        // to 5 on Miktar binds @Miktar = 1 and @Miktar2 = 5.
                        case Models.Genel.SearchModel.FilterOperator.Between:
                            where += string.Format(" AND ({0} {1} @{2} AND @{3}2)",
                                s.Column, "between", s.Column, s.Column);
                            queryParameters["@" + s.Column] = s.Value;
                            queryParameters["@" + s.Column + "2"] = s.Value2;
                            break;
                        // The value is wrapped in %, so a search for "ab" matches any text
                        // containing it; % or _ typed inside the value still act as LIKE
                        // wildcards.
                        case Models.Genel.SearchModel.FilterOperator.Contains:
                            where += string.Format(" AND {0} {1} @{2}",
                                s.Column, "like", s.Column);
                            queryParameters["@" + s.Column] = "%" + s.Value + "%";
                            break;
                        // InParametreleri receives queryParameters along with the column and the
                        // raw value, and the text it returns goes between the parentheses.
                        case Models.Genel.SearchModel.FilterOperator.In:
                            where += string.Format(" AND {0} {1} ({2})",
                                s.Column, "IN", InParametreleri(s.Column, s.Value, queryParameters));
                            break;
                        case Models.Genel.SearchModel.FilterOperator.NotIn:
                            where += string.Format(" AND {0} {1} ({2})",
                                s.Column, "NOT IN", InParametreleri(s.Column, s.Value, queryParameters));
                            break;
                        case Models.Genel.SearchModel.FilterOperator.StartWith:
                            where += string.Format(" AND {0} {1} @{2}",
                                s.Column, "like", s.Column);
                            queryParameters["@" + s.Column] = s.Value + "%";
                            break;
                        case Models.Genel.SearchModel.FilterOperator.EndWith:
                            where += string.Format(" AND {0} {1} @{2}",
                                s.Column, "like", s.Column);
                            queryParameters["@" + s.Column] = "%" + s.Value;
                            break;
                        // Any operator not listed above is treated as equality.
                        default:
                            where += string.Format(" AND {0} {1} @{2}",
                                s.Column, "=", s.Column);
                            queryParameters["@" + s.Column] = s.Value;
                            break;
                    }

                }

                // This probe only needs the result's column layout, which is why it takes one row
                // and applies no WHERE clause; the extra search parameters are bound but not
                // referenced.
                var queryData = string.Format("select top 1 * from ({0}) AS TRP1", query);
                var dts = db.GetDataTable(queryData, queryParameters);

                if (string.IsNullOrEmpty(filter.Filter.OrderColumn))
                {
                    // OFFSET/FETCH needs an ORDER BY, so with no sort column the first result
                    // column, SubeAdi, is used.
                    filter.Filter.OrderColumn = dts.Columns[0].ColumnName;
                    sort = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());
                }

                // The unwrapped query is kept so the footer sums can reuse it with the same WHERE
                // clause but without paging.
                var query_order = query;

                // Search clauses refer to the outer column aliases such as Kod, Adı and Miktar.
                // COUNT(*) OVER() is worked out before OFFSET, so every returned row carries the
                // full filtered count.
                query = string.Format(@"select totalCount = COUNT(*) OVER(), * from ({0}) AS SRP1 WHERE 1 = 1 {1} order by {2} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;", query, where, sort);
                var dt = db.GetDataTable(query, queryParameters);
                // A page past the last row returns no rows, so TotalCount also reads 0 in that
                // case.
                var dtCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // For example, 45 matching rows with PageSize 20 give 2.25, which rounds up to 3
                // pages.
                int totalPage = (int)Math.Ceiling(dtCount / (double)filter.Filter.PageSize);

                // PageSize here reports the number of rows actually returned on this page, not the
                // size that was asked for.
                pageInfo = new PageInfoDto
                {
                    CurrentPage = filter.Filter.Page,
                    PageSize = dt.Rows.Count,
                    TotalCount = dtCount,
                    TotalPage = totalPage
                };

                // The count column is removed before the column list and data are built, so it
                // appears in neither.
                dt.Columns.Remove("totalCount");

                var footer = new List<object>();

                foreach (System.Data.DataColumn dc in dt.Columns)
                {
                    // Each numeric column costs one more round trip. Its sum covers every filtered
                    // row, not just this page, and isnull gives 0 when nothing matches.
                    if (Helper.IsNumeric(dc))
                    {
                        var queryFooter = string.Format(@"select isnull(sum({0}), 0) from ({1}) AS SRP1 WHERE 1 = 1 {2}", dc.ColumnName, query_order, where);
                        var dtd = db.GetDataTable(queryFooter, queryParameters);

                        // summaryType holds the summed value itself, and the other fields come
                        // from the DataTable column's metadata.
                        footer.Add(new
                        {
                            dataField = dc.ColumnName,
                            dataType = dc.DataType.Name,
                            displayFormat = dc.Caption,
                            maxLength = dc.MaxLength,
                            summaryType = dtd.Rows[0][0]
                        });
                    }
                    else
                    {
                        footer.Add(new
                        {
                            dataField = dc.ColumnName,
                            dataType = dc.DataType.Name,
                            displayFormat = dc.Caption,
                            maxLength = dc.MaxLength
                        });
                    }
                }

                // Serialising and then parsing back as dynamic turns the column list and the
                // DataTable rows into JSON token objects for the response.
                columns = JsonConvert.SerializeObject(footer);

                data = JsonConvert.SerializeObject(dt);

                var result = new StandartRaporResponse
                {
                    Type = StandartRaporResponse.ReportType.Report.ToString(),
                    Columns = JsonConvert.DeserializeObject<dynamic>(columns),
                    Data = JsonConvert.DeserializeObject<dynamic>(data)
                };

                // The paging info travels beside the report inside the success result.
                return new SuccessDataResult<StandartRaporResponse>(result, pageInfo);
            }
            catch (Exception e)
            {
                // Token, permission and name-check failures all come back as error results;
                // everything else, including SQL errors, lands here as well.
                return new ErrorDataResult<StandartRaporResponse>(e);
            }
        }

        /// <summary>
        /// Accepts only names made of one or more word characters, so "Miktar" and "Adı" pass,
        /// while null, empty text or "Sube.Adi" throw.
        /// </summary>
        private static void KolonAdiDogrula(string column)
        {
            if (column == null || !Regex.IsMatch(column, @"^\w+$"))
            {
                throw new ArgumentException("Geçersiz kolon adı.");
            }
        }
    }
}
