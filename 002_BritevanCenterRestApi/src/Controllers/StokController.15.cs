/*
 * Two POST endpoints of the stock controller return paged lists: the products matched to one
 * customer account, with their limits and redeemed quantities, and the recipe list joined with
 * stock names. Each endpoint checks the token, then checks read permission unless the user is
 * admin, and fills in default paging. It then turns the optional filter list into AND clauses
 * appended to a fixed query, and the filter values go in as named parameters. Column names from
 * the request pass through SqlKolonKontrol, and InParametreleri expands In/NotIn value lists into
 * numbered entries of the same parameter Hashtable. The query counts all matching rows with
 * COUNT(*) OVER() before OFFSET/FETCH, that count drives the page info, and any exception becomes
 * an error result.
 */
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Description;
using System.Data;
using System.Data.SqlClient;
using Britevan.Center.RestApi.Models.Ayarlar;
using System.Net.NetworkInformation;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using System.Web;
using System.Text.RegularExpressions;

namespace Britevan.Center.RestApi.Controllers {
    public partial class StokController : ApiController {
        /// <summary>
        /// Lists the active stock cards matched to one customer account in StokCariEslestir, with
        /// price, limit, quantity redeemed so far and what remains. cariKodu comes from the query
        /// string and must exist before any listing query runs.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/cari-eslestir/invited/liste")]
        [ResponseType(typeof(List<StokCariInvitedModel>))]
        public IDataResult<List<StokCariInvitedModel>> StokCariInvitedList(string token, string cariKodu, [FromBody] FilterModel filters)
        {
            try
            {
                var requestIpAdress = "";
                SecurityModel sModel = null;
                // TokenKontrol reports the caller's IP and a security model through out
                // parameters. A null model means the token was rejected, and the error result
                // carries that IP.
                Helper.TokenKontrol(token, out requestIpAdress, out sModel);
                if (sModel == null)
                    return new ErrorDataResult<List<StokCariInvitedModel>>(true, requestIpAdress);
                YetkiModel yetki = null;
                // For non-admins, a missing permission record does not block the read; only a
                // record with ReadIslem false does.
                if (!sModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(sModel.KullaniciId, "Stok Kart");
                    if (yetki != null && !yetki.ReadIslem)
                        return new ErrorDataResult<List<StokCariInvitedModel>>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.StokGoruntulemeYetkisiYok);
                }

                var dicError = new Dictionary<string, string[]>();
                // An unknown account code comes back as a field-keyed validation error under
                // CariKarti.CariKodu rather than as an empty list.
                if (!CariIslemler.CariKoduKontrol(cariKodu))
                {
                    dicError.Add("CariKarti.CariKodu", new string[] { Resources.Resource.CariKoduBulunamadi });
                    return new ErrorDataResult<List<StokCariInvitedModel>>(dicError, Resources.Resource.Hata);
                }


                // A missing body gives page 1 of 20 rows, ascending by StokKodu, with no filters.
                // A body whose Search is null is read as one without filters.
                if (filters == null)
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "StokKodu",
                        Search = new List<SearchModel>()
                    };
                // Row offset for OFFSET: page 3 of 20 rows skips 40, and page 1 skips 0.
                var skip = (filters.Page - 1) * filters.PageSize;
                // A body without OrderColumn still sorts by StokKodu, because OFFSET/FETCH needs
                // an ORDER BY.
                if (string.IsNullOrEmpty(filters.OrderColumn))
                    filters.OrderColumn = "StokKodu";
                string searchSql = "";
                // Only the column name is checked; the direction is the enum member's name, such
                // as ASC.
                string orderSql = string.Format("{0} {1}", SqlKolonKontrol(filters.OrderColumn), filters.Order.ToString());

                MsSQLDatabase db = new MsSQLDatabase();
                var parameters = new Hashtable();
                parameters["@CariKodu"] = cariKodu;
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                foreach (SearchModel s in filters.Search ?? new List<SearchModel>())
                {
                    // The call throws for any name other than letters, digits, underscores and
                    // dots, and the catch below turns that into an error result. The name is then
                    // written into the SQL as given.
                    SqlKolonKontrol(s.Column);
                    switch (s.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            // Each clause names its parameter after the column, so Equals on Fiyat
                            // appends " AND Fiyat = @Fiyat" and binds the value to @Fiyat.
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "=", s.Column);
                            parameters["@" + s.Column] = s.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "!=", s.Column);
                            parameters["@" + s.Column] = s.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "<", s.Column);
                            parameters["@" + s.Column] = s.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            // Lower bounds take a _Min suffix, so a GreaterThan and a LessThan on
                            // one column bind two parameters: Fiyat > @Fiyat_Min AND Fiyat <
                            // @Fiyat.
                            searchSql += string.Format(" AND {0} {1} @{2}_Min", s.Column, ">", s.Column);
                            parameters["@" + s.Column + "_Min"] = s.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "<=", s.Column);
                            parameters["@" + s.Column] = s.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            searchSql += string.Format(" AND {0} {1} @{2}_Min", s.Column, ">=", s.Column);
                            parameters["@" + s.Column + "_Min"] = s.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            // Value and Value2 are the inclusive bounds: Limit between 5 and 10
                            // becomes (Limit between @Limit AND @Limit2).
                            searchSql += string.Format(" AND ({0} {1} @{2} AND @{3}2)", s.Column, "between", s.Column, s.Column);
                            parameters["@" + s.Column] = s.Value;
                            parameters["@" + s.Column + "2"] = s.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "like", s.Column);
                            // The wildcards go into the value, not the SQL, so "abc" matches any
                            // text containing abc. StartWith and EndWith below put % on one side
                            // only.
                            parameters["@" + s.Column] = "%" + s.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            // InParametreleri turns the comma list into one parameter per item and
                            // returns their names for the IN list.
                            searchSql += string.Format(" AND {0} {1} ({2})", s.Column, "IN", InParametreleri(parameters, s.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            searchSql += string.Format(" AND {0} {1} ({2})", s.Column, "NOT IN", InParametreleri(parameters, s.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "like", s.Column);
                            parameters["@" + s.Column] = s.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "like", s.Column);
                            parameters["@" + s.Column] = "%" + s.Value;
                            break;
                        // An operator not handled above is treated as Equals.
                        default:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "=", s.Column);
                            parameters["@" + s.Column] = s.Value;
                            break;
                    }
                }

                // For each matched product, RP1 finds every outgoing (GCKod 'C') movement to this
                // account and sums Miktar of the outgoing serial rows whose serial numbers occur
                // in that movement. It adds those sums into Redeemed, giving 0 when there are
                // none. Filters apply to RP1's columns, where GrupKodu holds the group description
                // and Available does not yet exist. Available is Limit - Redeemed, so a limit of
                // 10 with 4 redeemed gives 6.
                string sqlCommand = @"select 
	 Resim
	,StokAdi
	,StokKodu
    ,GrupKodu
	,Fiyat
	,Limit
	,Redeemed
	,Limit - Redeemed as Available
	,Aktif
	,totalCount = COUNT(*) OVER()
from 
(
select 
	 sce.StokKodu
	,sk.StokAdi
    ,sg.GrupAciklama as GrupKodu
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
		where StokHareket.GCKod = 'C' AND StokHareket.StokKodu = sce.StokKodu AND StokHareket.CariKod = sce.CariKodu) AS ee
	 ),0) as Redeemed
	 ,(select top 1 ResimAdi from StokResimleri sr with(nolock) where sr.StokKodu = sce.StokKodu) Resim
from StokCariEslestir sce with(nolock)
inner join StokKarti sk with(nolock) on sce.StokKodu = sk.StokKodu
left join StokGrupKodu sg with(nolock) on sk.GrupKodu = sg.GrupKodu
where sk.Aktif = 1 and sce.CariKodu = @CariKodu
) AS RP1 WHERE 1 = 1 " + searchSql + @"
order by " + orderSql + @"
OFFSET     @Skip ROWS    
FETCH NEXT @Take ROWS ONLY;";
                string sitePath = "";
                var prmServis = new ParametreIslemleri();
                // The image base path is the Anahtar of the first custom parameter in group
                // RESIMSITEPATH. Without one it stays empty, and image URLs then start with a
                // slash. Result blocks until the parameter task finishes.
                var mailfrom3 = prmServis.OzelParametreOku().Result.FirstOrDefault(q => q.GrupKodu == "RESIMSITEPATH");
                if (mailfrom3 != null)
                    sitePath = mailfrom3.Anahtar;
                var dt = db.GetDataTable(sqlCommand, parameters);
                // Resim is the first image name found for the product. A null image name reads as
                // empty and gives an empty ImageUrl; otherwise the URL is base/StokKodu/image
                // name. A null Limit or Fiyat makes its conversion throw, which ends in the error
                // result.
                var result = dt.AsEnumerable().Select(s => new StokCariInvitedModel
                {
                    ImageUrl = !string.IsNullOrEmpty(Convert.ToString(s["Resim"])) ? string.Format("{0}/{1}/{2}", sitePath, Convert.ToString(s["StokKodu"]), Convert.ToString(s["Resim"])) : "",
                    ProductName = Convert.ToString(s["StokAdi"]),
                    ProductCode = Convert.ToString(s["StokKodu"]),
                    Price = Convert.ToDecimal(s["Fiyat"]),
                    Limit = Convert.ToInt32(s["Limit"]),
                    Redeemed = Convert.ToInt32(s["Redeemed"]),
                    Available = Convert.ToInt32(s["Available"]),
                    Enabled = Convert.ToBoolean(s["Aktif"]),
                    ProductType = Convert.ToString(s["GrupKodu"])
                }).ToList();
                // Every row carries the same windowed total, so the first row is read. A page past
                // the end returns no rows and so reports a total of 0.
                var totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;

                // Pages round up: 45 rows at 20 per page give 3. PageSize in the page info is the
                // number of rows actually returned, such as 5 on that last page.
                var totalPage = (int)Math.Ceiling((double)totalCount / (double)filters.PageSize);
                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = result.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };
                return new SuccessDataResult<List<StokCariInvitedModel>>(result, pageInfo);
            }
            catch(Exception ex)
            {
                // Any exception, including a rejected column name or an SQL error, becomes an
                // error result built from the exception.
                return new ErrorDataResult<List<StokCariInvitedModel>>(ex);
            }
        }

        /// <summary>
        /// Lists recipes joined with their stock names, paged and sorted by Id unless the body
        /// names another column, under the Reçete permission. A denied read here returns only the
        /// generic unauthorized message.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/recete/liste")]
        [ResponseType(typeof(List<ReceteModel>))]
        public IDataResult<List<ReceteModel>> GetReceteListesi(string token, [FromBody] FilterModel filters)
        {
            try
            {
                var requestIpAdress = "";
                SecurityModel sModel = null;
                Helper.TokenKontrol(token, out requestIpAdress, out sModel);
                if (sModel == null)
                    return new ErrorDataResult<List<ReceteModel>>(true, requestIpAdress);
                YetkiModel yetki = null;
                if (!sModel.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(sModel.KullaniciId, "Reçete");
                    if (yetki != null && !yetki.ReadIslem)
                        return new ErrorDataResult<List<ReceteModel>>(Resources.Resource.YetkisizIslem);
                }

                if (filters == null)
                    filters = new FilterModel
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "Id",
                        Search = new List<SearchModel>()
                    };
                var skip = (filters.Page - 1) * filters.PageSize;
                if (string.IsNullOrEmpty(filters.OrderColumn))
                    filters.OrderColumn = "Id";
                string searchSql = "";
                string orderSql = string.Format("{0} {1}", SqlKolonKontrol(filters.OrderColumn), filters.Order.ToString());

                MsSQLDatabase db = new MsSQLDatabase();
                var parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                foreach (SearchModel s in filters.Search ?? new List<SearchModel>())
                {
                    SqlKolonKontrol(s.Column);
                    // A qualified name such as Recete.StokKodu gives the parameter @Recete_StokKodu.
                    var parametreAdi = s.Column.Replace(".", "_");
                    switch (s.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "=", parametreAdi);
                            parameters["@" + parametreAdi] = s.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "!=", parametreAdi);
                            parameters["@" + parametreAdi] = s.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "<", parametreAdi);
                            parameters["@" + parametreAdi] = s.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            // The clause keeps the column as given while the parameter replaces
                            // its dots: GreaterThan on Recete.FormulToplami writes
                            // "Recete.FormulToplami > @Recete_FormulToplami_Min".
                            searchSql += string.Format(" AND {0} {1} @{2}_Min", s.Column, ">", parametreAdi);
                            parameters["@" + parametreAdi + "_Min"] = s.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "<=", parametreAdi);
                            parameters["@" + parametreAdi] = s.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            searchSql += string.Format(" AND {0} {1} @{2}_Min", s.Column, ">=", parametreAdi);
                            parameters["@" + parametreAdi + "_Min"] = s.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            searchSql += string.Format(" AND ({0} {1} @{2} AND @{3}2)", s.Column, "between", parametreAdi, parametreAdi);
                            parameters["@" + parametreAdi] = s.Value;
                            parameters["@" + parametreAdi + "2"] = s.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "like", parametreAdi);
                            parameters["@" + parametreAdi] = "%" + s.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            // For In and NotIn the column plays no part in parameter naming; the
                            // items go to @inPrm parameters numbered from the current parameter
                            // count.
                            searchSql += string.Format(" AND {0} {1} ({2})", s.Column, "IN", InParametreleri(parameters, s.Value));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            searchSql += string.Format(" AND {0} {1} ({2})", s.Column, "NOT IN", InParametreleri(parameters, s.Value));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "like", parametreAdi);
                            parameters["@" + parametreAdi] = s.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "like", parametreAdi);
                            parameters["@" + parametreAdi] = "%" + s.Value;
                            break;
                        default:
                            searchSql += string.Format(" AND {0} {1} @{2}", s.Column, "=", parametreAdi);
                            parameters["@" + parametreAdi] = s.Value;
                            break;
                    }
                }

                // Filter and sort names are resolved against the derived table Recete, which holds
                // the listed columns once, so StokKodu and Recete.StokKodu name the same column.
                string sqlCommand = @"SELECT totalCount = COUNT(*) OVER(), * FROM (SELECT Recete.Id
,Recete.StokKodu
,StokKarti.StokAdi
,Recete.MamulMu
,Recete.BilesenMi
,Recete.OtoRecete
,Recete.FormulToplami
,Recete.OlcuBirim
FROM [dbo].[Recete] with(nolock)
inner join StokKarti with(nolock) on Recete.StokKodu = StokKarti.StokKodu
) AS Recete WHERE 1 = 1 " + searchSql + @"
order by " + orderSql + @"
OFFSET     @Skip ROWS    
FETCH NEXT @Take ROWS ONLY;";

                // A null in any mapped column other than StokKodu and StokAdi makes its conversion
                // throw and ends in the error result.
                var dt = db.GetDataTable(sqlCommand, parameters);
                var result = dt.AsEnumerable().Select(s => new ReceteModel
                {
                    Id = Convert.ToInt32(s["Id"]),
                    StokKodu = Convert.ToString(s["StokKodu"]),
                    StokAdi = Convert.ToString(s["StokAdi"]),
                    MamulMu = Convert.ToBoolean(s["MamulMu"]),
                    BilesenMi = Convert.ToBoolean(s["BilesenMi"]),
                    OtoRecete = Convert.ToBoolean(s["OtoRecete"]),
                    FormulToplami = Convert.ToDecimal(s["FormulToplami"]),
                    OlcuBirim = Convert.ToInt32(s["OlcuBirim"])
                }).ToList();
                var totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;

                var totalPage = (int)Math.Ceiling((double)totalCount / (double)filters.PageSize);
                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = result.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };
                return new SuccessDataResult<List<ReceteModel>>(result, pageInfo);
            }
            catch(Exception ex)
            {
                return new ErrorDataResult<List<ReceteModel>>(ex);
            }
        }

        /// <summary>
        /// Returns the name unchanged when it is non-null and made only of word characters and
        /// dots, so Recete.Id passes, while "Id desc" or an empty string throws ArgumentException
        /// for the caller's catch block.
        /// </summary>
        private static string SqlKolonKontrol(string column)
        {
            if (column == null || !Regex.IsMatch(column, @"^[\w\.]+$"))
                throw new ArgumentException("Invalid column name.");
            return column;
        }

        private static string InParametreleri(Hashtable parameters, string value)
        {
            var names = new List<string>();
            foreach (var item in value.Split(','))
            {
                var name = "@inPrm" + parameters.Count;
                parameters[name] = item;
                names.Add(name);
            }
            return string.Join(",", names);
        }
    }
}
