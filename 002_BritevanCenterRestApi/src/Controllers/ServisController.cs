/*
 * Serves HTTP endpoints for service statuses (list, insert, update, delete) and a paged list of
 * service documents, all routed under a token in the URL. Each action first resolves the token
 * through Helper.TokenKontrol and, for non-admin users, checks the matching read, insert, update
 * or delete flag of the "Servis Listesi" permission before touching the database. The two list
 * actions turn a FilterModel into a WHERE fragment plus a Hashtable of SQL parameters, using
 * KolonKontrol to screen column names and InParametreleri to expand comma lists, then page with
 * OFFSET/FETCH. Every action catches exceptions and returns the message inside an error result
 * instead of throwing.
 */
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Servis;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
	/// <summary>
	/// Holds no fields; each request builds its own MsSQLDatabase and parameter table, so nothing
	/// is shared between calls.
	/// </summary>
	public class ServisController : ApiController
	{
		/// <summary>
		/// Returns one page of ServisDurumlari rows with paging info; a missing body falls back to
		/// page 1 of 20 ordered by Id ascending.
		/// </summary>
		[HttpPost]
		[Route("api/servis/{token}/durum/liste")]
		[ResponseType(typeof(List<ServisDurumModel>))]
		public async Task<IDataResult<List<ServisDurumModel>>> ServisDurumlariListesi(string token, [FromBody] FilterModel filters)
		{
			try
			{
				string error = "";
				var t = await Helper.TokenKontrol(token);
				error = t.error;

				var security = t.security;
				// Stops here with the token error text when no security context came back.
				if (security == null) { return new ErrorDataResult<List<ServisDurumModel>>(true, error); }

				// Admins skip the permission lookup; for others only a found permission record
				// with ReadIslem false blocks the call, so a missing record lets the request
				// through.
				if (!security.Admin)
				{
					var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Servis Listesi");
					if (yetki != null) { if (!yetki.ReadIslem) { return new ErrorDataResult<List<ServisDurumModel>>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.ServisDurumuTanimlamaYetkisiYok); } }
				}
				if (filters == null) filters = new FilterModel { Page = 1, PageSize = 20, Order = FilterModel.OrderBy.ASC, OrderColumn = "Id", Search = new List<SearchModel>() };

				// Page is 1-based: Page 3 with PageSize 20 gives skip 40, so rows 41 to 60 come
				// back.
				var skip = (filters.Page - 1) * filters.PageSize;
				if (string.IsNullOrEmpty(filters.OrderColumn))
				{
					filters.OrderColumn = "Id";
				}
				string filter = "";
				// Only the column is screened by KolonKontrol; the direction is the enum name of
				// Order, giving e.g. "Id ASC".
				string orderBy = $"{KolonKontrol(filters.OrderColumn)} {filters.Order.ToString()}";

				var db = new MsSQLDatabase();
				Hashtable parameters = new Hashtable();
				// @Skip and @Take are added first, so parameters.Count is already 2 when
				// InParametreleri names its first item.
				parameters["@Skip"] = skip;
				parameters["@Take"] = filters.PageSize;

				// Each search entry appends one AND condition and its parameter; the column is
				// used both in the SQL text and as the parameter name.
				foreach (var search in filters.Search)
				{
					// The return value is ignored; the call matters only for its
					// ArgumentException, which the outer catch turns into an error result.
					KolonKontrol(search.Column);
					switch (search.Operator)
					{
						case SearchModel.FilterOperator.Equals:
							filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
							parameters["@" + search.Column] = search.Value;
							break;
						case SearchModel.FilterOperator.DoesNotEqual:
							filter += string.Format(" AND {0} {1} @{2}", search.Column, "!=", search.Column);
							parameters["@" + search.Column] = search.Value;
							break;
						case SearchModel.FilterOperator.LessThan:
							filter += string.Format(" AND {0} {1} @{2}", search.Column, "<", search.Column);
							parameters["@" + search.Column] = search.Value;
							break;
						// GreaterThan and GreaterThanOrEqualTo use a _Min suffix so a lower bound
						// can sit beside an upper bound on the same column: Id > 10 and Id < 50
						// bind @Id_Min = 10 and @Id = 50.
						case SearchModel.FilterOperator.GreaterThan:
							filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">", search.Column);
							parameters["@" + search.Column + "_Min"] = search.Value;
							break;
						case SearchModel.FilterOperator.LessThanOrEqualTo:
							filter += string.Format(" AND {0} {1} @{2}", search.Column, "<=", search.Column);
							parameters["@" + search.Column] = search.Value;
							break;
						case SearchModel.FilterOperator.GreaterThanOrEqualTo:
							filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">=", search.Column);
							parameters["@" + search.Column + "_Min"] = search.Value;
							break;
						// Between takes Value2 as the upper bound, bound to the column name plus
						// 2, e.g. @Id and @Id2.
						case SearchModel.FilterOperator.Between:
							filter += string.Format(" AND ({0} {1} @{2} AND @{2}2)", search.Column, "between", search.Column);
							parameters["@" + search.Column] = search.Value;
							parameters["@" + search.Column + "2"] = search.Value2;
							break;
						// Contains, StartWith and EndWith put the % wildcards into the parameter
						// value, not the SQL text: Value "ab" with Contains binds "%ab%".
						case SearchModel.FilterOperator.Contains:
							filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
							parameters["@" + search.Column] = "%" + search.Value + "%";
							break;
						// In and NotIn bind each comma-separated item as its own @InParamN string
						// parameter; a null Value makes Split throw, ending in the catch.
						case SearchModel.FilterOperator.In:
							filter += string.Format(" AND {0} {1} ({2})", search.Column, "IN", InParametreleri(parameters, search.Value));
							break;
						case SearchModel.FilterOperator.NotIn:
							filter += string.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParametreleri(parameters, search.Value));
							break;
						case SearchModel.FilterOperator.StartWith:
							filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
							parameters["@" + search.Column] = search.Value + "%";
							break;
						case SearchModel.FilterOperator.EndWith:
							filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
							parameters["@" + search.Column] = "%" + search.Value;
							break;
						// Any operator not listed falls back to equality.
						default:
							filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
							parameters["@" + search.Column] = search.Value;
							break;
					}
				}

				// COUNT(*) OVER() is evaluated before OFFSET/FETCH, so every returned row carries
				// the full match count rather than the page size; WHERE 1 = 1 lets each appended
				// filter start with AND.
				string query = @"select totalCount = COUNT(*) OVER(),* from ServisDurumlari with(nolock)                                
                                  WHERE 1 = 1 " + filter + @"
                                  order by " + orderBy + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

				var dt = await db.GetDataTable(query, parameters);
				// The dates become null when the column is DBNull, since Convert.ToString of
				// DBNull gives an empty string.
				var bankas = dt.AsEnumerable().Select(s =>
					new ServisDurumModel
					{
						Id = Convert.ToInt32(s["Id"]),
						Durum = Convert.ToString(s["Durum"]),
						Gorunurluk = Convert.ToBoolean(s["Gorunurluk"]),
						KayitTarihi = string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? null : (DateTime?)Convert.ToDateTime(s["KayitTarihi"]),
						KayitYapan = Convert.ToString(s["KayitYapan"]),
						DuzeltmeTarihi = string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? null : (DateTime?)Convert.ToDateTime(s["DuzeltmeTarihi"]),
						DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"])
					}).ToList();

				// The total is read from the first row, so a page with no rows reports 0.
				int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
				// Example: 45 matches at PageSize 20 give Ceiling(2.25) = 3 pages; the page info's
				// PageSize is the row count actually returned, 5 on that last page.
				int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
				PageInfoDto pageInfo = new PageInfoDto { CurrentPage = filters.Page, PageSize = bankas.Count, TotalCount = totalCount, TotalPage = totalPage };

				return new SuccessDataResult<List<ServisDurumModel>>(bankas, pageInfo);
			}
			catch (Exception ex)
			{
				return new ErrorDataResult<List<ServisDurumModel>>(ex.Message);
			}
		}

		/// <summary>
		/// Inserts a new service status; model validation runs before the token check, so an
		/// invalid body is rejected without any token lookup.
		/// </summary>
		[HttpPost]
		[Route("api/servis/{token}/durum/kaydet")]
		[ResponseType(typeof(Result))]
		public async Task<IResult> ServisDurumlariKaydet(string token, [FromBody] ServisDurumModel servisDurum)
		{
			try
			{
				if (!ModelState.IsValid)
				{
					var description = Resources.Resource.ModelHata;
					// Maps each model-state key to its error messages; the first key with at least
					// one message supplies the description, otherwise the generic ModelHata text
					// stays.
					var err =
						ModelState
						.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage)
						.ToArray());
					var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
					if (errValues != null)
					{
						description = errValues[0];
					}
					return new ErrorResult(err, description);
				}

				string error = "";
				var t = await Helper.TokenKontrol(token);
				error = t.error;
				var security = t.security;
				if (security == null) { return new ErrorResult(true, error); }
				if (!security.Admin)
				{
					var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Servis Listesi");
					// Same permission rule as the list, checking InsertIslem.
					if (yetki != null) { if (!yetki.InsertIslem) { return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.ServisDurumuTanimlamaYetkisiYok); } }
				}

				// Called with only the name; a true result is treated as a duplicate status name
				// and blocks the insert.
				if (await ServisIslemler.ServisDurumKontrol(null, servisDurum.Durum))
				{
					return new ErrorResult(Resources.Resource.KayitYapilamadi + Resources.Resource.ServisAyniIsımSahip);
				}

				var db = new MsSQLDatabase();
				Hashtable data = new Hashtable();

				data["@Gorunurluk"] = servisDurum.Gorunurluk;
				data["@Durum"] = servisDurum.Durum;
				// The server's local time and the token's user name are stamped as creation data;
				// Id from the body is not written.
				data["@KayitTarihi"] = DateTime.Now;
				data["@KayitYapan"] = security.KullaniciAdi;

				// Insert receives the security context as well as the table and values; a result
				// above zero counts as success, anything else as an unexpected failure.
				var sonuc = await db.Insert(security, "ServisDurumlari", data);

				if (sonuc > 0)
				{
					return new SuccessResult(Resources.Resource.KayitBasarili);
				}
				else
				{
					return new ErrorResult(Resources.Resource.KayitBeklenmeyenHata);
				}
			}
			catch (Exception ex)
			{
				return new ErrorResult(ex.Message);
			}

		}

		/// <summary>
		/// Updates name and visibility of an existing status by Id, after the same validation and
		/// token steps as the insert, checking UpdateIslem.
		/// </summary>
		[HttpPut]
		[Route("api/servis/{token}/durum/duzelt")]
		[ResponseType(typeof(Result))]
		public async Task<IResult> ServisDurumlariDuzelt(string token, [FromBody] ServisDurumModel servisDurum)
		{
			try
			{
				if (!ModelState.IsValid)
				{
					var description = Resources.Resource.ModelHata;
					var err =
						ModelState
						.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage)
						.ToArray());
					var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
					if (errValues != null)
					{
						description = errValues[0];
					}
					return new ErrorResult(err, description);
				}

				string error = "";
				var t = await Helper.TokenKontrol(token);
				error = t.error;
				var security = t.security;
				if (security == null) { return new ErrorResult(true, error); }
				if (!security.Admin)
				{
					var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Servis Listesi");
					if (yetki != null) { if (!yetki.UpdateIslem) { return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.ServisDurumuTanimlamaYetkisiYok); } }
				}

				// Called with only the Id; false means no such status and the update stops with a
				// not-found message.
				if (!await ServisIslemler.ServisDurumKontrol(servisDurum.Id, null))
				{
					return new ErrorResult(Resources.Resource.KayitYapilamadi + "Servis durumu bulunamadı");
				}

				var db = new MsSQLDatabase();
				Hashtable data = new Hashtable();

				data["@Gorunurluk"] = servisDurum.Gorunurluk;
				data["@Durum"] = servisDurum.Durum;
				// Only the edit fields are written; KayitTarihi and KayitYapan keep their stored
				// values.
				data["@DuzeltmeTarihi"] = DateTime.Now;
				data["@DuzeltmeYapan"] = security.KullaniciAdi;

				Hashtable parameters = new Hashtable();
				// @Id goes in a separate table from the values, as the row condition for Update.
				parameters["@Id"] = servisDurum.Id;
				var sonuc = await db.Update("ServisDurumlari", data, parameters);

				if (sonuc > 0)
				{
					return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
				}
				else
				{
					return new ErrorResult(Resources.Resource.DuzeltmeBeklenmeyenHata);
				}
			}
			catch (Exception ex)
			{
				return new ErrorResult(ex.Message);
			}
		}

		/// <summary>
		/// Deletes a status by id; id is a simple int parameter, so Web API reads it from the query
		/// string rather than the body.
		/// </summary>
		[HttpDelete]
		[Route("api/servis/{token}/durum/sil")]
		[ResponseType(typeof(Result))]
		public async Task<IResult> ServisDurumlariSil(string token, int id)
		{
			try
			{
				string error = "";
				var t = await Helper.TokenKontrol(token);
				error = t.error;
				var security = t.security;
				if (security == null) { return new ErrorResult(true, error); }
				if (!security.Admin)
				{
					var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Servis Listesi");
					if (yetki != null) { if (!yetki.DeleteIslem) { return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.ServisDurumuTanimlamaYetkisiYok); } }
				}

				// Existence is checked first so a missing id gets ServisDurumBulunamadi instead of
				// a zero-row delete.
				if (!await ServisIslemler.ServisDurumKontrol(id, null))
				{
					return new ErrorResult(Resources.Resource.KayitYapilamadi + Resources.Resource.ServisDurumBulunamadi);
				}

				var db = new MsSQLDatabase();
				Hashtable parameters = new Hashtable();

				parameters["@Id"] = id;
				var sonuc = await db.Delete("ServisDurumlari", parameters);

				if (sonuc > 0)
				{
					return new SuccessResult(Resources.Resource.SilmeBasarili);
				}
				else
				{
					return new ErrorResult(Resources.Resource.SilmeBeklenmeyenHata);
				}
			}
			catch (Exception ex)
			{
				return new ErrorResult(ex.Message);
			}
		}

		#region SERVİS BELGELERİ
		/// <summary>
		/// Pages ServisBelgeleri rows for the token's company, branch and period and a given
		/// status, reusing ServisDurumModel as the result shape.
		/// </summary>
		[HttpPost]
		[Route("api/servis/{token}/liste")]
		[ResponseType(typeof(List<ServisDurumModel>))]
		public async Task<IDataResult<List<ServisDurumModel>>> ServisListesi(string token, int durumId, [FromBody] FilterModel filters)
		{
			try
			{
				string error = "";
				var t = await Helper.TokenKontrol(token);
				error = t.error;

				var security = t.security;
				if (security == null) { return new ErrorDataResult<List<ServisDurumModel>>(true, error); }

				if (!security.Admin)
				{
					var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Servis Listesi");
					if (yetki != null) { if (!yetki.ReadIslem) { return new ErrorDataResult<List<ServisDurumModel>>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.ServisDurumuTanimlamaYetkisiYok); } }
				}
				// Defaults use the qualified S.ServisId since columns in this query carry table
				// aliases.
				if (filters == null) filters = new FilterModel { Page = 1, PageSize = 20, Order = FilterModel.OrderBy.ASC, OrderColumn = "S.ServisId", Search = new List<SearchModel>() };

				var skip = (filters.Page - 1) * filters.PageSize;
				if (string.IsNullOrEmpty(filters.OrderColumn))
				{
					filters.OrderColumn = "S.ServisId";
				}
				string filter = "";
				string orderBy = $"{KolonKontrol(filters.OrderColumn)} {filters.Order.ToString()}";

				var db = new MsSQLDatabase();
				Hashtable parameters = new Hashtable();
				parameters["@Skip"] = skip;
				parameters["@Take"] = filters.PageSize;

				foreach (var search in filters.Search)
				{
					// Dotted names pass KolonKontrol, so search columns may be alias-qualified
					// here.
					KolonKontrol(search.Column);
					// A qualified name such as S.BelgeNo gives the parameter @S_BelgeNo.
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
							filter += string.Format(" AND ({0} {1} @{2} AND @{2}2)", search.Column, "between", parametreAdi);
							parameters["@" + parametreAdi] = search.Value;
							parameters["@" + parametreAdi + "2"] = search.Value2;
							break;
						case SearchModel.FilterOperator.Contains:
							filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", parametreAdi);
							parameters["@" + parametreAdi] = "%" + search.Value + "%";
							break;
						case SearchModel.FilterOperator.In:
							filter += string.Format(" AND {0} {1} ({2})", search.Column, "IN", InParametreleri(parameters, search.Value));
							break;
						case SearchModel.FilterOperator.NotIn:
							filter += string.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", InParametreleri(parameters, search.Value));
							break;
						case SearchModel.FilterOperator.StartWith:
							filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", parametreAdi);
							parameters["@" + parametreAdi] = search.Value + "%";
							break;
						case SearchModel.FilterOperator.EndWith:
							filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", parametreAdi);
							parameters["@" + parametreAdi] = "%" + search.Value;
							break;
						default:
							filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", parametreAdi);
							parameters["@" + parametreAdi] = search.Value;
							break;
					}
				}

				string durumFilter = "";
				// Company, branch and period come from the token, not from the request, and are
				// always part of WHERE, so a caller sees only documents of its own scope.
				parameters["@SirketKodu"] = security.SirketKodu;
				parameters["@SubeKodu"] = security.SubeKodu;
				parameters["@Donem"] = security.Donem;

				// The status filter is bound as the string form of durumId, e.g. 3 becomes "3",
				// compared against S.Durumu.
				if (!string.IsNullOrEmpty(durumId.ToString()))
				{
					parameters["@Durumu"] = durumId.ToString();
					filter += " AND S.Durumu = @Durumu";
				}
                else
                {
                    filter += " AND S.Durumu != 'Teslim Edildi'";
                }


                // The subquery joins the UrunModeli of every ServisBelgeKalemleri row of the
                // document with FOR XML PATH(''), giving ",A,B"; SUBSTRING from position 2 drops
                // the leading comma, leaving "A,B", cut at 1000 characters. INNER JOIN drops
                // documents without a matching CariKarti row, while LEFT JOIN keeps those without
                // a Plasiyer.
                string query = @"select totalCount = COUNT(*) OVER(), S.ServisId, S.Durumu, S.BelgeNo, S.Tarih, S.TeslimTarihi, S.CariKodu, C.CariIsim, C.CariTelefon, S.PlasiyerKodu, P.PlasiyerAciklama, S.TeslimAlanKisi, S.TeslimAlanTelefon  
                        ,substring((Select ','+T1.UrunModeli AS [text()] From dbo.ServisBelgeKalemleri T1 Where T1.ServisId = S.ServisId For XML PATH ('')), 2, 1000) UrunModeli
                             FROM ServisBelgeleri S WITH(NOLOCK) 
                              INNER JOIN CariKarti C WITH(NOLOCK) ON S.CariKodu = C.CariKodu
                              LEFT JOIN Plasiyer P WITH(NOLOCK) ON S.PlasiyerKodu = P.PlasiyerKodu
                                WHERE S.Donem = @Donem AND S.SirketKodu = @SirketKodu AND S.SubeKodu = @SubeKodu  " + durumFilter + " " + filter + @"
                                  order by " + orderBy + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                var dt = await db.GetDataTable(query, parameters);
				// Only four columns are mapped: ServisId to Id, Durumu to Durum, Tarih to
				// KayitTarihi and TeslimTarihi to DuzeltmeTarihi; customer, salesperson and
				// UrunModeli values are read but not returned.
				var bankas = dt.AsEnumerable().Select(s =>
					new ServisDurumModel
					{
						Id = Convert.ToInt32(s["ServisId"]),
						Durum = Convert.ToString(s["Durumu"]),
						KayitTarihi = string.IsNullOrEmpty(Convert.ToString(s["Tarih"])) ? null : (DateTime?)Convert.ToDateTime(s["Tarih"]),
						DuzeltmeTarihi = string.IsNullOrEmpty(Convert.ToString(s["TeslimTarihi"])) ? null : (DateTime?)Convert.ToDateTime(s["TeslimTarihi"])
					}).ToList();

				int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
				int totalPage = (int)Math.Ceiling((double)totalCount / filters.PageSize);
				PageInfoDto pageInfo = new PageInfoDto { CurrentPage = filters.Page, PageSize = bankas.Count, TotalCount = totalCount, TotalPage = totalPage };

				return new SuccessDataResult<List<ServisDurumModel>>(bankas, pageInfo);
			}
			catch (Exception ex)
			{
				return new ErrorDataResult<List<ServisDurumModel>>(ex.Message);
			}
		}
		#endregion

		/// <summary>
		/// Returns null or empty unchanged and otherwise accepts only letters, digits, underscores
		/// and dots; "S.BelgeNo" passes, "Id DESC" fails on the space and throws ArgumentException,
		/// which the calling action's catch returns as its error message.
		/// </summary>
		private static string KolonKontrol(string column)
		{
			if (!string.IsNullOrEmpty(column) && !Regex.IsMatch(column, @"^[\w\.]+$"))
			{
				throw new ArgumentException("Geçersiz kolon adı");
			}
			return column;
		}

		private static string InParametreleri(Hashtable parameters, string value)
		{
			var names = new List<string>();
			foreach (var item in value.Split(','))
			{
				var name = "@InParam" + parameters.Count;
				parameters[name] = item;
				names.Add(name);
			}
			return string.Join(",", names);
		}

	}
}
