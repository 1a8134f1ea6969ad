/*
 * Serves the stock movement report for one endpoint, returning either the filter form a client
 * should show or one page of report rows. A call without filter parameters returns filter
 * definitions, each with its lookup query encrypted into EventId. A call with parameters builds a
 * WHERE clause from them and feeds it into a common table expression. That expression adds one
 * opening row per item, warehouse, company and branch ahead of the period's movements, and a
 * running-balance select is wrapped around it. The paged query, a one-row probe and one sum query
 * per numeric column all repeat that expression and share one parameter table, which
 * InListesiParametreleri fills with a named parameter for each value of a comma list.
 */
using Britevan.Center.RestApi.Models.Kernel;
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
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Genel;

namespace Britevan.Center.RestApi.Controllers
{
     public partial class RaporController : ApiController
     {
		  /// <summary>
		  /// Checks the token and the caller's read right, fills in default paging, then branches
		  /// on whether FilterParameters has entries: with none it returns the filter form, with
		  /// some it runs the report queries. Every failure, including bad dates, numbers or
		  /// booleans in the parameters and database errors, is caught at the end and returned as
		  /// an error result instead of being thrown.
		  /// </summary>
		  [HttpPost]
		  [Route("api/rapor/{token}/stok-raporlar/stok-hareket-raporu")]
		  [ResponseType(typeof(StandartRaporResponse))]
		  public IDataResult<StandartRaporResponse> StokHareketRaporu(string token, [FromBody] RaporFilter filter)
		  {
			   try
			   {
					string _yetki = "";
					// TokenKontrol gives back both a message and the connection model; when the
					// model is null, that message becomes the error text returned to the caller.
					Helper.TokenKontrol(token, out _yetki, out SecurityModel _baglantiModel);
					if (_baglantiModel == null)
						 return new ErrorDataResult<StandartRaporResponse>(true, _yetki);


					// Admins skip the right check entirely. For other users a null right model
					// lets the request go on; only a model that exists but lacks ReadIslem stops
					// it.
					YetkiModel _userModel = null;

					if (!_baglantiModel.Admin)
					{
						 _userModel = Helper.KullaniciYetkiKontrol(_baglantiModel.KullaniciId, "Stok Hareket Raporu");

						 if (_userModel != null)
							  if (!_userModel.ReadIslem)
								   return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
					}


					ParametreIslemleri _parametreIslemleri = new ParametreIslemleri();
					// The general parameters are read for the caller's company and branch and
					// waited on synchronously; only KullaniciRaporRead is used below, to limit
					// non-admins to their own records.
					GenelParametreler _genelParametreler = _parametreIslemleri.GenelParametreOku(_baglantiModel.SirketKodu, _baglantiModel.SubeKodu).Result;


					// This one database object runs every query of the request.
					MsSQLDatabase db = new MsSQLDatabase();
					Hashtable hashtable = new Hashtable();

					// A missing body, or a body without Filter, gets page 1 of 20 rows in
					// ascending order with no search terms. A body that has Filter must also carry
					// FilterParameters; a null list there throws at the Count check below and ends
					// in the catch.
					if (filter == null)
					{
						 filter = new RaporFilter
						 {
							  Filter = new FilterModel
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
						 if (filter.Filter == null)
						 {
							  filter.Filter = new FilterModel
							  {
								   Page = 1,
								   PageSize = 20,
								   Order = FilterModel.OrderBy.ASC,
								   OrderColumn = "",
								   Search = new List<SearchModel>()
							  };
						 }
					}


					int _start = 0;
					string _ekFiltre2 = "";
					string _orderBy = "";
					var take = filter.Filter.PageSize;
					// Skip is the number of rows before the requested page: page 3 with 20 rows
					// per page gives (3 - 1) * 20 = 40, bound as @Skip with @Take 20 for the
					// OFFSET and FETCH at the end of the paged query.
					_start = (filter.Filter.Page - 1) * filter.Filter.PageSize;

					_orderBy = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());

					// The table is replaced here, so every parameter added from now on, by search
					// terms, filter parameters and InListesiParametreleri, goes into this one
					// instance, which all queries receive.
					hashtable = new Hashtable();
					hashtable["@Skip"] = _start;
					hashtable["@Take"] = filter.Filter.PageSize;

					// Search terms become extra conditions in _ekFiltre2, which is applied only
					// around the outer running-balance select. They therefore narrow the rows
					// shown and summed but do not change the balances those rows carry.
					foreach (var item in filter.Filter.Search)
					{
						 // The column name is written into the SQL text and also names the
						 // parameter, so only letters, digits and underscores are let through; any
						 // other term is skipped without an error.
						 if (string.IsNullOrEmpty(item.Column) || !Regex.IsMatch(item.Column, "^[A-Za-z0-9_]+$"))
							  continue;

						 // Each case adds one AND condition and binds the value to a parameter
						 // named after the column. Example: Column FisNo, operator Equals, Value
						 // A1 adds " AND FisNo = @FisNo" and binds @FisNo to A1.
						 switch (item.Operator)
						 {
							  case SearchModel.FilterOperator.Equals:
								   _ekFiltre2 += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
								   hashtable["@" + item.Column] = item.Value;
								   break;
							  case SearchModel.FilterOperator.DoesNotEqual:
								   _ekFiltre2 += string.Format(" AND {0} {1} @{2}", item.Column, "!=", item.Column);
								   hashtable["@" + item.Column] = item.Value;
								   break;
							  case SearchModel.FilterOperator.LessThan:
								   _ekFiltre2 += string.Format(" AND {0} {1} @{2}", item.Column, "<", item.Column);
								   hashtable["@" + item.Column] = item.Value;
								   break;
							  // The greater-than cases bind to @Column_Min instead. A lower and an
							  // upper bound on one column, such as Fiyat GreaterThan 10 and
							  // LessThan 100, therefore keep separate parameters, @Fiyat_Min and
							  // @Fiyat.
							  case SearchModel.FilterOperator.GreaterThan:
								   _ekFiltre2 += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">", item.Column);
								   hashtable["@" + item.Column + "_Min"] = item.Value;
								   break;
							  case SearchModel.FilterOperator.LessThanOrEqualTo:
								   _ekFiltre2 += string.Format(" AND {0} {1} @{2}", item.Column, "<=", item.Column);
								   hashtable["@" + item.Column] = item.Value;
								   break;
							  case SearchModel.FilterOperator.GreaterThanOrEqualTo:
								   _ekFiltre2 += string.Format(" AND {0} {1} @{2}_Min", item.Column, ">=", item.Column);
								   hashtable["@" + item.Column + "_Min"] = item.Value;
								   break;
							  // Between is inclusive at both ends and binds Value to @Column and
							  // Value2 to @Column2; Fiyat between 10 and 20 binds @Fiyat = 10 and
							  // @Fiyat2 = 20.
							  case SearchModel.FilterOperator.Between:
								   _ekFiltre2 += string.Format(" AND ({0} {1} @{2} AND @{3}2)", item.Column, "between", item.Column, item.Column);
								   hashtable["@" + item.Column] = item.Value;
								   hashtable["@" + item.Column + "2"] = item.Value2;
								   break;
							  // Contains, StartWith and EndWith use LIKE and put the % signs into
							  // the bound value, not into the SQL text: for the value ab, Contains
							  // binds %ab%, StartWith binds ab% and EndWith binds %ab.
							  case SearchModel.FilterOperator.Contains:
								   _ekFiltre2 += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
								   hashtable["@" + item.Column] = '%' + item.Value + '%';
								   break;
							  // In and NotIn bind no parameter. Each comma-separated piece is
							  // written into the text in single quotes, with any quote inside it
							  // doubled, so x,o'k becomes ('x','o''k').
							  case SearchModel.FilterOperator.In:
								   _ekFiltre2 += string.Format(" AND {0} {1} ({2})", item.Column, "IN", string.Join(",", item.Value.Split(',').Select(s => string.Format("'{0}'", s.Replace("'", "''")))));
								   break;
							  case SearchModel.FilterOperator.NotIn:
								   _ekFiltre2 += string.Format(" AND {0} {1} ({2})", item.Column, "NOT IN", string.Join(",", item.Value.Split(',').Select(s => string.Format("'{0}'", s.Replace("'", "''")))));
								   break;
							  case SearchModel.FilterOperator.StartWith:
								   _ekFiltre2 += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
								   hashtable["@" + item.Column] = item.Value + '%';
								   break;
							  case SearchModel.FilterOperator.EndWith:
								   _ekFiltre2 += string.Format(" AND {0} {1} @{2}", item.Column, "like", item.Column);
								   hashtable["@" + item.Column] = '%' + item.Value;
								   break;
							  // Any other operator value falls back to equality, as in the Equals
							  // case.
							  default:
								   _ekFiltre2 += string.Format(" AND {0} {1} @{2}", item.Column, "=", item.Column);
								   hashtable["@" + item.Column] = item.Value;
								   break;
						 }
					}

					// With no Tarih1 or Tarih2 parameter the period is the current calendar year,
					// from 1 January to 31 December; Convert.ToDateTime parses these strings under
					// the current culture.
					DateTime _tarih1 = Convert.ToDateTime(string.Format("01.01.{0}", DateTime.Now.Year));
					DateTime _tarih2 = Convert.ToDateTime(string.Format("31.12.{0}", DateTime.Now.Year));
					string _stokKodu = "";
					string _cariKod1 = "";
					string _cariKod2 = "";
					string _stokGrupKodu = "";
					string _stokRaporKod1 = "";
					string _stokRaporKod2 = "";
					string _stokRaporKod3 = "";
					string _stokRaporKod4 = "";
					string _stokRaporKod5 = "";
					string _depo = "0";
					bool _subelerDahil = false;
					bool _hareketGormusStoklar = false;
					bool _bakiyeSifirOlanlarDahil = false;
					int _bakiye1 = 0;
					int _bakiye2 = 0;
					// Each key is matched exactly, and only its first entry is used. A value that
					// does not convert to a date, boolean or integer throws and ends in the catch.
					// A key that is absent keeps the default above, so a missing DepoKodu stays
					// "0".
					if (filter.FilterParameters.Count > 0)
					{
						 var _stokKoduKvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "StokKodu");
						 if (_stokKoduKvp != null)
							  _stokKodu = _stokKoduKvp.Value;

						 var _depoKvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "DepoKodu");
						 if (_depoKvp != null)
							  _depo = _depoKvp.Value;

						 // Tarih1 also becomes the date shown on every opening row, and it is the
						 // cutoff before which movements are summed into those rows.
						 var _date1Kvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "Tarih1");
						 if (_date1Kvp != null)
							  _tarih1 = Convert.ToDateTime(_date1Kvp.Value);

						 var _date2Kvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "Tarih2");
						 if (_date2Kvp != null)
							  _tarih2 = Convert.ToDateTime(_date2Kvp.Value);

						 var _cariKod1Kvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "CariKodu1");
						 if (_cariKod1Kvp != null)
							  _cariKod1 = _cariKod1Kvp.Value;

						 var _cariKod2Kvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "CariKodu2");
						 if (_cariKod2Kvp != null)
							  _cariKod2 = _cariKod2Kvp.Value;

						 var _stokGrupKodu1Kvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "GrupKodu");
						 if (_stokGrupKodu1Kvp != null)
							  _stokGrupKodu = _stokGrupKodu1Kvp.Value;

						 var _stokRaporKod1Kvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod1");
						 if (_stokRaporKod1Kvp != null)
							  _stokRaporKod1 = _stokRaporKod1Kvp.Value;

						 var _stokRaporKod2Kvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod2");
						 if (_stokRaporKod2Kvp != null)
							  _stokRaporKod2 = _stokRaporKod2Kvp.Value;

						 var _stokRaporKod3Kvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod3");
						 if (_stokRaporKod3Kvp != null)
							  _stokRaporKod3 = _stokRaporKod3Kvp.Value;

						 var _stokRaporKod4Kvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod4");
						 if (_stokRaporKod4Kvp != null)
							  _stokRaporKod4 = _stokRaporKod4Kvp.Value;

						 var _stokRaporKod5Kvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "Kod5");
						 if (_stokRaporKod5Kvp != null)
							  _stokRaporKod5 = _stokRaporKod5Kvp.Value;

						 var _subelerDahilKvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "SubelerDahil");
						 if (_subelerDahilKvp != null)
							  _subelerDahil = Convert.ToBoolean(_subelerDahilKvp.Value);

						 var _bakiyeSifirOlanlarDahilKvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "BakiyeSifirOlanlarDahil");
						 if (_bakiyeSifirOlanlarDahilKvp != null)
							  _bakiyeSifirOlanlarDahil = Convert.ToBoolean(_bakiyeSifirOlanlarDahilKvp.Value);

						 var _hareketGormusStoklarKvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "HareketGormusStoklar");
						 if (_hareketGormusStoklarKvp != null)
							  _hareketGormusStoklar = Convert.ToBoolean(_hareketGormusStoklarKvp.Value);

						 // Bakiye1 and Bakiye2 must be whole numbers; they feed the
						 // running-balance range below.
						 var _bakiye1Kvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "Bakiye1");
						 if (_bakiye1Kvp != null)
							  _bakiye1 = Convert.ToInt32(_bakiye1Kvp.Value);

						 var _bakiye2Kvp = filter.FilterParameters.FirstOrDefault(q => q.Key == "Bakiye2");
						 if (_bakiye2Kvp != null)
							  _bakiye2 = Convert.ToInt32(_bakiye2Kvp.Value);
					}

					// _havingFiltre starts with an always-true condition so that later tests can
					// be appended with AND; it is placed after GROUP BY in both branches of the
					// common table expression.
					string _havingFiltre = " HAVING 1=1";
					// Only movements with Onay = 1 are read, in both the opening branch and the
					// period branch.
					string _ekFiltre = " WHERE Onay = 1 ";

					// The dates are written as yyyy-MM-dd text, and that text is also used as the
					// date of the opening rows and as the default values in the filter form.
					string _date = string.Format("{0:yyyy-MM-dd}", _tarih1);
					string _date2 = string.Format("{0:yyyy-MM-dd}", _tarih2);
					// This BETWEEN clause must stay exactly as built here. The queries below
					// search for this text and replace it with "Tarih < start" to build the
					// opening rows; if the two drift apart, Replace finds nothing and the opening
					// rows would sum the period itself instead of the time before it.
					_ekFiltre += "AND h.Tarih BETWEEN '" + _date + "' AND '" + _date2 + "'";

					int depoKod = 0;
					// A DepoKodu that is not a whole number parses as 0, and 0 or less means all
					// warehouses.
					int.TryParse(_depo, out depoKod);

					// StokKodu selects one item by its exact code through a bound parameter.
					if (!string.IsNullOrEmpty(_stokKodu))
					{
						 _ekFiltre += "AND h.StokKodu = @FiltreStokKodu ";
						 hashtable["@FiltreStokKodu"] = _stokKodu;
					}
					// The group and code filters take a list such as (G1, 'G2') and turn it into
					// an IN test over bound parameters built by InListesiParametreleri.
					if (!string.IsNullOrEmpty(_stokGrupKodu))
						 _ekFiltre += "AND s.GrupKodu IN " + InListesiParametreleri(_stokGrupKodu, "FiltreGrupKodu", hashtable) + "";
					if (!string.IsNullOrEmpty(_stokRaporKod1))
						 _ekFiltre += "AND s.Kod1 IN " + InListesiParametreleri(_stokRaporKod1, "FiltreKod1_", hashtable) + "";
					if (!string.IsNullOrEmpty(_stokRaporKod2))
						 _ekFiltre += "AND s.Kod2 IN " + InListesiParametreleri(_stokRaporKod2, "FiltreKod2_", hashtable) + "";
					if (!string.IsNullOrEmpty(_stokRaporKod3))
						 _ekFiltre += "AND s.Kod3 IN " + InListesiParametreleri(_stokRaporKod3, "FiltreKod3_", hashtable) + "";
					if (!string.IsNullOrEmpty(_stokRaporKod4))
						 _ekFiltre += "AND s.Kod4 IN " + InListesiParametreleri(_stokRaporKod4, "FiltreKod4_", hashtable) + "";
					if (!string.IsNullOrEmpty(_stokRaporKod5))
						 _ekFiltre += "AND s.Kod5 IN " + InListesiParametreleri(_stokRaporKod5, "FiltreKod5_", hashtable) + "";
					// Keeps only items that have at least one row in StokHareket, whatever its
					// date, warehouse or approval.
					if (_hareketGormusStoklar)
						 _ekFiltre += "AND s.StokKodu IN (SELECT StokKodu FROM StokHareket GROUP BY StokKodu)";
					// Unless branches are included, only movements of the caller's own company and
					// branch are read.
					if (!_subelerDahil)
						 _ekFiltre += "AND h.SirketKodu = " + _baglantiModel.SirketKodu.ToString() + " AND h.SubeKodu = " + _baglantiModel.SubeKodu.ToString() + "";
					// Without BakiyeSifirOlanlarDahil, groups whose Miktar in minus Miktar out is
					// zero are dropped; MalFazlasi is not part of this test. In the opening branch
					// a group is an item in one warehouse, company and branch, so a zero opening
					// balance yields no opening row. The period branch groups by Id and the
					// movement's own columns, so there the test runs on each movement's own
					// quantity.
					if (!_bakiyeSifirOlanlarDahil)
						 _havingFiltre += "AND SUM((CASE WHEN h.GCKod = 'G' THEN h.Miktar ELSE 0 END)) - SUM((CASE WHEN h.GCKod = 'C' THEN h.Miktar ELSE 0 END)) != 0";
					// The balance range is applied only when Bakiye2 is above 0. Bakiye1 alone has
					// no effect. It is tested on each row's running balance, in the outer select.
					string _bakiyeAraligi = "";
					// Example: Bakiye1 5 and Bakiye2 20 keep only rows whose running balance is
					// from 5 to 20 inclusive, while Bakiye1 30 with Bakiye2 20 keeps none.
					if (_bakiye2 > 0)
						 _bakiyeAraligi = "having sum(c2.Bakiye) BETWEEN " + _bakiye1 + " AND " + _bakiye2 + "\r\n";
					if (depoKod > 0)
						 _ekFiltre += "AND h.DepoKodu = " + depoKod + "";
					// The account range applies only when CariKodu1 is given, and both ends are
					// inclusive; CariKodu2 is bound as given, with null turned into an empty
					// string.
					if (!string.IsNullOrEmpty(_cariKod1))
					{
						 _ekFiltre += "AND h.CariKod BETWEEN @FiltreCariKod1 AND @FiltreCariKod2 ";
						 hashtable["@FiltreCariKod1"] = _cariKod1;
						 hashtable["@FiltreCariKod2"] = _cariKod2 ?? "";
					}

					// When the general parameter KullaniciRaporRead is on, a non-admin sees only
					// movements whose KayitYapan equals their user name.
					if (!_baglantiModel.Admin && _genelParametreler.KullaniciRaporRead)
					{
						 _ekFiltre += " AND h.KayitYapan = @FiltreKayitYapan ";
						 hashtable["@FiltreKayitYapan"] = _baglantiModel.KullaniciAdi ?? "";
					}


					// This is the outer select that the CTE feeds. Each row's Bakiye is the sum of
					// its own and all earlier rows of the same item, by joining on rowId < own
					// rowId, or on the same rowId and warehouse, company and branch, so that each
					// opening row (all have rowId 0) counts only its own. Example: opening 10, then
					// a movement of +5, then one of -3, gives 10, 15, 12.
					string _query =
					 " SELECT   c1.Id,\r\n" +
					 "\t   c1.StokKodu,\r\n" +
					 "\t   sk.StokAdi,\r\n" +
					 "\t   c1.Tarih,\r\n" +
					 "\t   c1.FisNo,\r\n" +
					 "\t   c1.Tip,\r\n" +
					 "\t   c1.Fiyat,\r\n" +
					 "\t   c1.GirisMiktari,\r\n" +
					 "\t   c1.CikisMiktari,\r\n" +
					 "\t   sum(c2.Bakiye) AS Bakiye,\r\n" +
					 "\t   c1.Aciklama,\r\n" +
					 "\t   c1.Depo,\r\n" +
					 "\t   c1.PlasiyerKodu,\r\n" +
					 "\t   c1.BelgeTipi,\r\n" +
					 "\t   c1.DovizTipi,\r\n" +
					 "\t   c1.DovizFiyat \r\n" +
					 "FROM cteHesap c1 with(nolock)\r\n" +
					 "LEFT JOIN cteHesap c2  with(nolock) ON (c1.rowId>c2.rowId or c1.rowId = c2.rowId and isnull(c1.Depo, 0) = isnull(c2.Depo, 0) and isnull(c1.SirketKodu, 0) = isnull(c2.SirketKodu, 0) and isnull(c1.SubeKodu, 0) = isnull(c2.SubeKodu, 0)) and c1.StokKodu = c2.StokKodu\r\n" +
					 "LEFT JOIN StokKarti sk  with(nolock) on c1.StokKodu = sk.StokKodu\r\n" +
					 "group by\r\n" +
					 "       c1.Id, \r\n" +
					 "\t   c1.StokKodu,\r\n" +
					 "\t   sk.StokAdi,\r\n" +
					 "\t   c1.Tarih,\r\n" +
					 "\t   c1.FisNo,\r\n" +
					 "\t   c1.Tip,\r\n" +
					 "\t   c1.Fiyat,\r\n" +
					 "\t   c1.GirisMiktari,\r\n" +
					 "\t   c1.CikisMiktari,\r\n" +
					 "\t   c1.Aciklama,\r\n" +
					 "\t   c1.Depo,\r\n" +
					 "\t   c1.PlasiyerKodu,\r\n" +
					 "\t   c1.BelgeTipi,\r\n" +
					 "\t   c1.DovizTipi,\r\n" +
					 "\t   c1.DovizFiyat \r\n" +
					 _bakiyeAraligi;

					// The key comes from the RehberKey application setting; this object is used
					// only in the filter-form branch, to encrypt each lookup query into EventId.
					Crypto _crypto = new Crypto(System.Configuration.ConfigurationManager.AppSettings["RehberKey"]);
					string _columns = "";
					string _data = "";
					// Stays null in the filter-form branch, so that response carries no paging
					// information.
					var _pageInfoDto = (PageInfoDto)null;
					List<RaporFilterTypes> _filter = new List<RaporFilterTypes>();
					// _ex first holds the outer running-balance select; further down it is reused
					// to hold the full paged query.
					string _ex = _query;

					// Report mode. Three queries are sent here, and each repeats the same common
					// table expression built from _ekFiltre and _havingFiltre. A change to one
					// copy needs the same change in the others, or the page, the column list and
					// the column totals stop matching.
					if (filter.FilterParameters.Count > 0)
					{
						 // The expression has two branches. The first gives one opening row per
						 // item, warehouse, company and branch from movements before the start
						 // date, with Id 0, rowId 0, Aciklama 'DEVİR' and Bakiye as entries minus
						 // exits, each counting Miktar plus MalFazlasi. The second gives each
						 // movement in the period, with its own net quantity as Bakiye and a rowId
						 // numbered per item by Tarih, then Id. This query reads only the first
						 // row.
						 string _query1 =
							  "WITH cteHesap AS(" +
							  "                                        SELECT\t\r\n\t" +
							  "                                       0 Id,\r\n\t" +
							  "                                       h.StokKodu,\r\n\t" +
							  "                                       '" + _date + "' Tarih,\r\n\t                                       '' FisNo,\r\n\t                                       'A' Tip,\r\n\t                                       avg(h.NetFiyat) AS Fiyat,\r\n\t                                       sum(CASE WHEN h.GCKod = 'G' THEN h.Miktar + h.MalFazlasi ELSE 0 END) AS GirisMiktari,\r\n\t                                       sum(CASE WHEN h.GCKod = 'C' THEN h.Miktar + h.MalFazlasi ELSE 0 END) AS CikisMiktari,\r\n\t                                       0 as rowId,\r\n\t                                       sum(CASE WHEN h.GCKod = 'G' THEN h.Miktar + h.MalFazlasi ELSE 0 END) - sum(CASE WHEN h.GCKod = 'C' THEN h.Miktar + h.MalFazlasi ELSE 0 END) Bakiye,\r\n\t                                       'DEVİR' Aciklama,\r\n\t                                       h.DepoKodu AS Depo,\r\n\t                                       '' PlasiyerKodu,\r\n\t                                       'A' BelgeTipi,\r\n\t                                       0 DovizTipi,\r\n\t                                       0 DovizFiyat,\r\n                                           h.SirketKodu,\r\n                                           h.SubeKodu\r\n" +
							  "\t                                    FROM StokHareket h with(nolock)\r\n" +
							  "                                        LEFT JOIN StokKarti s with(nolock) on h.StokKodu = s.StokKodu\r\n" +
							  "\t                                    " + _ekFiltre.Replace("AND h.Tarih BETWEEN '" + _date + "' AND '" + _date2 + "'", "AND h.Tarih < '" + _date + "'") + "\r\n\t" +
							  "                                    GROUP BY\r\n\t" +
							  "                                       h.StokKodu,  \r\n\t" +
							  "                                       h.DepoKodu,    \r\n\t" +
							  "                                       h.SirketKodu,\r\n                                           h.SubeKodu" + _havingFiltre + "\r\n" +
							  "\r\n\t                                       UNION ALL\r\n" +
							  "\r\n" +
							  "                                    SELECT\t\r\n" +
							  "                                    \t   h.Id,\r\n" +
							  "                                    \t   h.StokKodu,\r\n" +
							  "                                    \t   h.Tarih,\r\n" +
							  "                                    \t   h.FisNo,\r\n" +
							  "                                    \t   h.Tip,\r\n" +
							  "                                    \t   h.NetFiyat AS Fiyat,\r\n" +
							  "                                    \t   (CASE WHEN h.GCKod = 'G' THEN h.Miktar + h.MalFazlasi ELSE 0 END) AS GirisMiktari,\r\n" +
							  "                                    \t   (CASE WHEN h.GCKod = 'C' THEN h.Miktar + h.MalFazlasi ELSE 0 END) AS CikisMiktari,\r\n" +
							  "                                    \t   ROW_NUMBER() OVER (PARTITION BY h.StokKodu ORDER BY h.Tarih,h.Id asc) as rowId,ISNULL(SUM((CASE WHEN h.GCKod = 'G' THEN h.Miktar + h.MalFazlasi ELSE 0 END)-(CASE WHEN h.GCKod = 'C' THEN h.Miktar + h.MalFazlasi ELSE 0 END)),0) Bakiye,\r\n" +
							  "                                    \t   h.Aciklama,\r\n" +
							  "                                    \t   h.DepoKodu AS Depo,\r\n" +
							  "                                    \t   h.PlasiyerKodu,\r\n" +
							  "                                    \t   h.BelgeTipi,\r\n" +
							  "                                    \t   h.DovizTipi,\r\n" +
							  "                                    \t   h.DovizFiyat,\r\n" +
							  "                                           h.SirketKodu,\r\n" +
							  "                                           h.SubeKodu\r\n" +
							  "                                    \tFROM StokHareket h with(nolock)\r\n" +
							  "                                        LEFT JOIN StokKarti s with(nolock) on h.StokKodu = s.StokKodu\r\n" +
							  "                                    \t" + _ekFiltre + "\r\n" +
							  "                                    \tGROUP BY Id,\r\n" +
							  "                                    \t   h.StokKodu,\r\n" +
							  "                                    \t   h.Tarih,\r\n" +
							  "                                    \t   h.FisNo,\r\n" +
							  "                                    \t   h.Tip,\r\n" +
							  "                                    \t   h.NetFiyat,\r\n" +
							  "                                    \t   h.GCKod,\r\n" +
							  "                                    \t   h.Miktar,\r\n" +
							  "                                           h.MalFazlasi,\r\n" +
							  "                                    \t   h.Aciklama,\r\n" +
							  "                                    \t   h.DepoKodu,\r\n" +
							  "                                    \t   h.PlasiyerKodu,\r\n" +
							  "                                    \t   h.BelgeTipi,\r\n" +
							  "                                    \t   h.DovizTipi,\r\n" +
							  "                                    \t   h.DovizFiyat,\r\n" +
							  "                                           h.SirketKodu,\r\n" +
							  "                                           h.SubeKodu" + _havingFiltre + "\r\n" +
							  "                                    ) select top 1 * from (" + _ex + ") AS TRP1 ORDER BY \r\n                                    StokKodu, Tarih, Id ASC";

						 var _dataTable1 = db.GetDataTable(_query1, hashtable);

						 // When no OrderColumn was sent, the name of the first result column, Id,
						 // is stored as the order column. The paged query itself always sorts by
						 // StokKodu, Tarih and Id.
						 if (string.IsNullOrEmpty(filter.Filter.OrderColumn))
						 {
							  filter.Filter.OrderColumn = _dataTable1.Columns[0].ColumnName;
							  _orderBy = string.Format("{0} {1}", filter.Filter.OrderColumn, filter.Filter.Order.ToString());
						 }



						 // Keeps the bare outer select before _ex is overwritten, for the
						 // per-column sum queries.
						 string _query2 = _ex;
						 // The right-hand side reads _ex before the assignment, so the outer
						 // select is embedded once inside the new text. COUNT(*) OVER() is
						 // computed after the search terms in _ekFiltre2 but before OFFSET and
						 // FETCH, so every returned row carries the row count of all pages
						 // together.
						 _ex = "WITH cteHesap AS(" +
								   "                                        SELECT\t\r\n\t" +
								   "                                       0 Id,\r\n\t" +
								   "                                       h.StokKodu,\r\n\t" +
								   "                                       '" + _date + "' Tarih,\r\n\t" +
								   "                                       '' FisNo,\r\n\t" +
								   "                                       'A' Tip,\r\n\t" +
								   "                                       avg(h.NetFiyat) AS Fiyat,\r\n\t" +
								   "                                       sum(CASE WHEN h.GCKod = 'G' THEN h.Miktar + h.MalFazlasi ELSE 0 END) AS GirisMiktari,\r\n\t" +
								   "                                       sum(CASE WHEN h.GCKod = 'C' THEN h.Miktar + h.MalFazlasi ELSE 0 END) AS CikisMiktari,\r\n\t" +
								   "                                       0 as rowId,\r\n\t" +
								   "                                       sum(CASE WHEN h.GCKod = 'G' THEN h.Miktar + h.MalFazlasi ELSE 0 END) - sum(CASE WHEN h.GCKod = 'C' THEN h.Miktar + h.MalFazlasi ELSE 0 END) Bakiye,\r\n\t" +
								   "                                       'DEVİR' Aciklama,\r\n\t" +
								   "                                       h.DepoKodu AS Depo,\r\n\t" +
								   "                                       '' PlasiyerKodu,\r\n\t" +
								   "                                       'A' BelgeTipi,\r\n\t" +
								   "                                       0 DovizTipi,\r\n\t" +
								   "                                       0 DovizFiyat,\r\n                                           h.SirketKodu,\r\n                                           h.SubeKodu\r\n\t                                    FROM StokHareket h with(nolock)\r\n                                        LEFT JOIN StokKarti s with(nolock) on h.StokKodu = s.StokKodu\r\n\t                                    " + _ekFiltre.Replace("AND h.Tarih BETWEEN '" + _date + "' AND '" + _date2 + "'", "AND h.Tarih < '" + _date + "'") + "\r\n\t                                    GROUP BY \r\n\t                                       h.StokKodu,  \r\n\t                                       h.DepoKodu,    \r\n\t                                       h.SirketKodu,\r\n                                           h.SubeKodu" + _havingFiltre + "\r\n\r\n\t                                       UNION ALL\r\n\r\n                                    \tSELECT\t\r\n                                    \t   h.Id,\r\n                                    \t   h.StokKodu,\r\n                                    \t   h.Tarih,\r\n                                    \t   h.FisNo,\r\n                                    \t   h.Tip,\r\n                                    \t   h.NetFiyat AS Fiyat,\r\n                                    \t   (CASE WHEN h.GCKod = 'G' THEN h.Miktar + h.MalFazlasi ELSE 0 END) AS GirisMiktari,\r\n                                    \t   (CASE WHEN h.GCKod = 'C' THEN h.Miktar + h.MalFazlasi ELSE 0 END) AS CikisMiktari,\r\n                                    \t   ROW_NUMBER() OVER (PARTITION BY h.StokKodu ORDER BY h.Tarih,h.Id asc) as rowId,ISNULL(SUM((CASE WHEN h.GCKod = 'G' THEN h.Miktar + h.MalFazlasi ELSE 0 END)-(CASE WHEN h.GCKod = 'C' THEN h.Miktar + h.MalFazlasi ELSE 0 END)),0) Bakiye,\r\n                                    \t   h.Aciklama,\r\n                                    \t   h.DepoKodu AS Depo,\r\n                                    \t   h.PlasiyerKodu,\r\n                                    \t   h.BelgeTipi,\r\n                                    \t   h.DovizTipi,\r\n                                    \t   h.DovizFiyat,\r\n                                           h.SirketKodu,\r\n                                           h.SubeKodu\r\n" +
								   "                                    \tFROM StokHareket h with(nolock)\r\n" +
								   "                                        LEFT JOIN StokKarti s with(nolock) on h.StokKodu = s.StokKodu\r\n" +
								   "                                    \t" + _ekFiltre + "\r\n" +
								   "                                    \tGROUP BY Id,\r\n" +
								   "                                    \t   h.StokKodu,\r\n" +
								   "                                    \t   h.Tarih,\r\n" +
								   "                                    \t   h.FisNo,\r\n" +
								   "                                    \t   h.Tip,\r\n" +
								   "                                    \t   h.NetFiyat,\r\n" +
								   "                                    \t   h.GCKod,\r\n" +
								   "                                    \t   h.Miktar,\r\n" +
								   "                                           h.MalFazlasi,\r\n" +
								   "                                    \t   h.Aciklama,\r\n" +
								   "                                    \t   h.DepoKodu,\r\n" +
								   "                                    \t   h.PlasiyerKodu,\r\n" +
								   "                                    \t   h.BelgeTipi,\r\n" +
								   "                                    \t   h.DovizTipi,\r\n" +
								   "                                    \t   h.DovizFiyat,\r\n" +
								   "                                           h.SirketKodu,\r\n" +
								   "                                           h.SubeKodu" + _havingFiltre + "\r\n" +
								   "                                    ) select totalCount = COUNT(*) OVER(), * from ( " + _ex + ") AS SRP1 WHERE 1 = 1 " + _ekFiltre2 + " ORDER BY \r\n                                    StokKodu, Tarih, Id ASC OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;";

						 // The page comes back with totalCount as its first column, followed by
						 // the columns of the outer select.
						 var _dataTable2 = db.GetDataTable(_ex, hashtable);


						 // An empty page gives a total of 0; otherwise the count is read from the
						 // first row.
						 var totalCount = _dataTable2.Rows.Count > 0 ? Convert.ToInt32(_dataTable2.Rows[0]["totalCount"]) : 0;
						 // Pages are rounded up: 45 rows at 20 per page give ceil(2.25) = 3 pages.
						 var totalPage = (int)Math.Ceiling((double)totalCount / filter.Filter.PageSize);

						 // PageSize here reports the rows actually returned, so the last page in
						 // that example shows 5, not 20.
						 _pageInfoDto = new PageInfoDto
						 {
							  CurrentPage = filter.Filter.Page,
							  PageSize = _dataTable2.Rows.Count,
							  TotalCount = totalCount,
							  TotalPage = totalPage
						 };






						 // The count column is removed so that it is neither described nor
						 // serialized as report data.
						 _dataTable2.Columns.Remove("totalCount");

						 List<object> _columns2 = new List<object>();

						 // Each column gets a descriptor with its name, type name, caption and
						 // maximum length; numeric columns, as judged by Helper.IsNumeric, also
						 // get Sumed.
						 foreach (DataColumn item in _dataTable2.Columns)
						 {
							  if (Helper.IsNumeric(item))
							  {
								   // Sumed is the total over every row that passes the search
								   // terms, not only the current page, since this query has no
								   // OFFSET or FETCH; isnull makes it 0 when no row matches. The
								   // summed column name comes from the paged result, not from the
								   // request.
								   var _query3 = "WITH cteHesap AS(" +
								   "                                        SELECT\t\r\n\t" +
								   "                                       0 Id,\r\n\t" +
								   "                                       h.StokKodu,\r\n\t" +
								   "                                       '" + _date + "' Tarih,\r\n\t                                       '' FisNo,\r\n\t                                       'A' Tip,\r\n\t                                       avg(h.NetFiyat) AS Fiyat,\r\n\t                                       sum(CASE WHEN h.GCKod = 'G' THEN h.Miktar + h.MalFazlasi ELSE 0 END) AS GirisMiktari,\r\n\t                                       sum(CASE WHEN h.GCKod = 'C' THEN h.Miktar + h.MalFazlasi ELSE 0 END) AS CikisMiktari,\r\n\t                                       0 as rowId,\r\n\t                                       sum(CASE WHEN h.GCKod = 'G' THEN h.Miktar + h.MalFazlasi ELSE 0 END) - sum(CASE WHEN h.GCKod = 'C' THEN h.Miktar + h.MalFazlasi ELSE 0 END) Bakiye,\r\n\t                                       'DEVİR' Aciklama,\r\n\t                                       h.DepoKodu AS Depo,\r\n\t                                       '' PlasiyerKodu,\r\n\t                                       'A' BelgeTipi,\r\n\t                                       0 DovizTipi,\r\n\t                                       0 DovizFiyat,\r\n                                           h.SirketKodu,\r\n                                           h.SubeKodu\r\n\t                                    FROM StokHareket h with(nolock)\r\n                                        LEFT JOIN StokKarti s with(nolock) on h.StokKodu = s.StokKodu\r\n\t                                    " + _ekFiltre.Replace("AND h.Tarih BETWEEN '" + _date + "' AND '" + _date2 + "'", "AND h.Tarih < '" + _date + "'") + "\r\n\t                                    GROUP BY \r\n\t                                       h.StokKodu,  \r\n\t                                       h.DepoKodu,    \r\n\t                                       h.SirketKodu,\r\n                                           h.SubeKodu" + _havingFiltre + "\r\n\r\n\t                                       UNION ALL\r\n\r\n                                    \tSELECT\t\r\n                                    \t   h.Id,\r\n                                    \t   h.StokKodu,\r\n                                    \t   h.Tarih,\r\n                                    \t   h.FisNo,\r\n                                    \t   h.Tip,\r\n                                    \t   h.NetFiyat AS Fiyat,\r\n                                    \t   (CASE WHEN h.GCKod = 'G' THEN h.Miktar + h.MalFazlasi ELSE 0 END) AS GirisMiktari,\r\n                                    \t   (CASE WHEN h.GCKod = 'C' THEN h.Miktar + h.MalFazlasi ELSE 0 END) AS CikisMiktari,\r\n                                    \t   ROW_NUMBER() OVER (PARTITION BY h.StokKodu ORDER BY h.Tarih,h.Id asc) as rowId,ISNULL(SUM((CASE WHEN h.GCKod = 'G' THEN h.Miktar + h.MalFazlasi ELSE 0 END)-(CASE WHEN h.GCKod = 'C' THEN h.Miktar + h.MalFazlasi ELSE 0 END)),0) Bakiye,\r\n                                    \t   h.Aciklama,\r\n                                    \t   h.DepoKodu AS Depo,\r\n                                    \t   h.PlasiyerKodu,\r\n                                    \t   h.BelgeTipi,\r\n                                    \t   h.DovizTipi,\r\n                                    \t   h.DovizFiyat,\r\n                                           h.SirketKodu,\r\n                                           h.SubeKodu\r\n" +
								   "                                    \tFROM StokHareket h with(nolock)\r\n" +
								   "                                        LEFT JOIN StokKarti s with(nolock) on h.StokKodu = s.StokKodu\r\n" +
								   "                                    \t" + _ekFiltre + "\r\n" +
								   "                                    \tGROUP BY Id,\r\n" +
								   "                                    \t   h.StokKodu,\r\n" +
								   "                                    \t   h.Tarih,\r\n" +
								   "                                    \t   h.FisNo,\r\n" +
								   "                                    \t   h.Tip,\r\n" +
								   "                                    \t   h.NetFiyat,\r\n" +
								   "                                    \t   h.GCKod,\r\n" +
								   "                                    \t   h.Miktar,\r\n" +
								   "                                           h.MalFazlasi,\r\n" +
								   "                                    \t   h.Aciklama,\r\n" +
								   "                                    \t   h.DepoKodu,\r\n" +
								   "                                    \t   h.PlasiyerKodu,\r\n" +
								   "                                    \t   h.BelgeTipi,\r\n" +
								   "                                    \t   h.DovizTipi,\r\n" +
								   "                                    \t   h.DovizFiyat,\r\n" +
								   "                                           h.SirketKodu,\r\n" +
								   "                                           h.SubeKodu" + _havingFiltre + "\r\n" +
								   "                                    ) select isnull(sum(" + item.ColumnName + "), 0) from ( " + _query2 + " ) AS SRP1 WHERE 1 = 1 " + _ekFiltre2;


								   var _dataTable3 = db.GetDataTable(_query3, hashtable);

								   // A numeric column whose sum query returns no row gets no
								   // descriptor at all.
								   if (_dataTable3.Rows.Count > 0)
								   {
										_columns2.Add(new
										{
											 ColumnName = item.ColumnName,
											 DataType = item.DataType.Name,
											 Caption = item.Caption,
											 MaxLength = item.MaxLength,
											 Sumed = _dataTable3.Rows[0][0]
										});
								   }

							  }
							  else
							  {
								   // Non-numeric columns get the same descriptor without Sumed.
								   _columns2.Add(new
								   {
										ColumnName = item.ColumnName,
										DataType = item.DataType.Name,
										Caption = item.Caption,
										MaxLength = item.MaxLength
								   });
							  }

						 }

						 // Both parts are turned into JSON text here and parsed back into plain
						 // objects when the response is built.
						 _columns = JsonConvert.SerializeObject(_columns2);
						 _data = JsonConvert.SerializeObject(_dataTable2);
					}
					else
					{
						 // Filter-form mode. The general filters come from StokIslemler and
						 // CariIslemler for the caller's connection; the group and report-code
						 // lookups each pass their own key to GetStokGrupGenelFilter.
						 var _stokGenelFilter = StokIslemler.GetStokGenelFilter(_baglantiModel);
						 var _cariGenelFilter = CariIslemler.GetCariGenelFilter(_baglantiModel);
						 var _stokGrupGenelFilter = StokIslemler.GetStokGrupGenelFilter(_baglantiModel, "SubeStokGrupKoduHaricTutulacak");
						 var _stokRaporKodGenelFilter1 = StokIslemler.GetStokGrupGenelFilter(_baglantiModel, "SubeStokKod1HaricTutulacak");
						 var _stokRaporKodGenelFilter2 = StokIslemler.GetStokGrupGenelFilter(_baglantiModel, "SubeStokKod2HaricTutulacak");
						 var _stokRaporKodGenelFilter3 = StokIslemler.GetStokGrupGenelFilter(_baglantiModel, "SubeStokKod3HaricTutulacak");
						 var _stokRaporKodGenelFilter4 = StokIslemler.GetStokGrupGenelFilter(_baglantiModel, "SubeStokKod4HaricTutulacak");
						 var _stokRaporKodGenelFilter5 = StokIslemler.GetStokGrupGenelFilter(_baglantiModel, "SubeStokKod5HaricTutulacak");

						 // Each lookup query ends with WHERE 1=1, so the general filter text is
						 // appended after an always-true condition.
						 string _stokSorgu = "SELECT \r\n                                StokKodu,\r\n                                StokAdi,\r\n                                UreticiKodu,\r\n                                GrupKodu,\r\n                                Kod1,\r\n                                Kod2,\r\n                                Kod3,\r\n                                Kod4,\r\n                                Kod5,\r\n                                Barkod1,\r\n                                Barkod2,\r\n                                Barkod3\r\n                            FROM StokKarti WITH(NOLOCK) WHERE 1=1 " + _stokGenelFilter;
						 string _cariSorgu = "SELECT \r\n                                        CariKodu,\r\n                                        CariIsim,\r\n                                        CariIl AS Il,\r\n                                        CariIlce AS Ilce,\r\n                                        CariTelefon AS Telefon,\r\n                                        GrupKodu,\r\n                                        Kod1,\r\n                                        Kod2,\r\n                                        Kod3,\r\n                                        Kod4,\r\n                                        Kod5,\r\n                                        UlkeKodu\r\n                                   FROM CariKarti WITH(NOLOCK) WHERE 1=1 " + _cariGenelFilter;
						 string _stokGruSorgu = "SELECT GrupKodu, GrupAciklama FROM StokGrupKodu WITH(NOLOCK) WHERE 1=1 " + _stokGrupGenelFilter;
						 string _stokRaporKod1Sorgu = "SELECT GrupKodu, GrupAciklama FROM StokRaporKod1 WITH(NOLOCK) WHERE 1=1 " + _stokRaporKodGenelFilter1;
						 string _stokRaporKod2Sorgu = "SELECT GrupKodu, GrupAciklama FROM StokRaporKod2 WITH(NOLOCK) WHERE 1=1 " + _stokRaporKodGenelFilter2;
						 string _stokRaporKod3Sorgu = "SELECT GrupKodu, GrupAciklama FROM StokRaporKod3 WITH(NOLOCK) WHERE 1=1 " + _stokRaporKodGenelFilter3;
						 string _stokRaporKod4Sorgu = "SELECT GrupKodu, GrupAciklama FROM StokRaporKod4 WITH(NOLOCK) WHERE 1=1 " + _stokRaporKodGenelFilter4;
						 string _stokRaporKod5Sorgu = "SELECT GrupKodu, GrupAciklama FROM StokRaporKod5 WITH(NOLOCK) WHERE 1=1 " + _stokRaporKodGenelFilter5;

						 // The lookup queries reach the client only in encrypted form, in EventId;
						 // each Key matches the FilterParameters key the report branch reads.
						 _filter.Add(new RaporFilterTypes { ElementType = "text", Key = "StokKodu", Name = "Stok Kodu", EventId = _crypto.EncryptString(_stokSorgu) });

						 _filter.Add(new RaporFilterTypes { ElementType = "text", Key = "GrupKodu", Name = "Grup Kodu", EventId = _crypto.EncryptString(_stokGruSorgu) });
						 _filter.Add(new RaporFilterTypes { ElementType = "text", Key = "Kod1", Name = "Kod-1", EventId = _crypto.EncryptString(_stokRaporKod1Sorgu) });
						 _filter.Add(new RaporFilterTypes { ElementType = "text", Key = "Kod2", Name = "Kod-2", EventId = _crypto.EncryptString(_stokRaporKod2Sorgu) });
						 _filter.Add(new RaporFilterTypes { ElementType = "text", Key = "Kod3", Name = "Kod-3", EventId = _crypto.EncryptString(_stokRaporKod3Sorgu) });
						 _filter.Add(new RaporFilterTypes { ElementType = "text", Key = "Kod4", Name = "Kod-4", EventId = _crypto.EncryptString(_stokRaporKod4Sorgu) });
						 _filter.Add(new RaporFilterTypes { ElementType = "text", Key = "Kod5", Name = "Kod-5", EventId = _crypto.EncryptString(_stokRaporKod5Sorgu) });

						 // Both ends of the account range use the same lookup query.
						 _filter.Add(new RaporFilterTypes { ElementType = "text", Key = "CariKodu1", Name = "Başlangıç Cari Kodu", EventId = _crypto.EncryptString(_cariSorgu) });
						 _filter.Add(new RaporFilterTypes { ElementType = "text", Key = "CariKodu2", Name = "Bitiş Cari Kodu", EventId = _crypto.EncryptString(_cariSorgu) });

						 // The date fields default to the same current-year bounds used above, as
						 // yyyy-MM-dd text.
						 _filter.Add(new RaporFilterTypes { ElementType = "datetime", Key = "Tarih1", Name = "Başlangıç Tarihi", DefaultValue = _date });
						 _filter.Add(new RaporFilterTypes { ElementType = "datetime", Key = "Tarih2", Name = "Bitiş Tarihi", DefaultValue = _date2 });

						 // DepoKodu 0 means all warehouses, and Bakiye2 0 leaves the balance range
						 // off, matching how the report branch reads these values.
						 _filter.Add(new RaporFilterTypes { ElementType = "int", Key = "DepoKodu", Name = "Depo Kodu", DefaultValue = "0" });
						 _filter.Add(new RaporFilterTypes { ElementType = "combo", Key = "OlcuBirim", Name = "Ölçü Birimi", Values = new List<string> { "1", "2", "3" }, DefaultValue = "1" });

						 // The three switches have no default value here; the report branch treats
						 // a missing one as false.
						 _filter.Add(new RaporFilterTypes { ElementType = "bool", Key = "HareketGormusStoklar", Name = "Hareket Görmüş Stoklar" });
						 _filter.Add(new RaporFilterTypes { ElementType = "bool", Key = "BakiyeSifirOlanlarDahil", Name = "Bakiye Sıfır Olanlar Dahil" });
						 _filter.Add(new RaporFilterTypes { ElementType = "bool", Key = "SubelerDahil", Name = "Şubeler Dahil" });
						 _filter.Add(new RaporFilterTypes { ElementType = "int", Key = "Bakiye1", Name = "Bakiye Başlangıç", DefaultValue = "0" });
						 _filter.Add(new RaporFilterTypes { ElementType = "int", Key = "Bakiye2", Name = "Bakiye Bitiş", DefaultValue = "0" });
					}

					StandartRaporResponse _response = new StandartRaporResponse();
					// A filter form is returned only when the form was built, that is when
					// FilterParameters was empty; otherwise the report columns and rows are
					// returned.
					if (_filter.Count > 0 && filter.FilterParameters.Count == 0)
					{
						 _response = new StandartRaporResponse() { Type = StandartRaporResponse.ReportType.Filter.ToString(), Filter = _filter, Columns = null, Data = null };
					}
					else
					{
						 _response = new StandartRaporResponse() { Type = StandartRaporResponse.ReportType.Report.ToString(), Columns = JsonConvert.DeserializeObject<object>(_columns), Data = JsonConvert.DeserializeObject<object>(_data) };
					}

					// Both modes return success; the paging data is null in filter-form mode.
					return new SuccessDataResult<StandartRaporResponse>(_response, _pageInfoDto);
			   }
			   catch (Exception ex)
			   {
					// Any exception, from parsing, the permission helpers or the database, is
					// returned through this error result.
					return new ErrorDataResult<StandartRaporResponse>(ex);
			   }
		  }

		  private static string InListesiParametreleri(string liste, string parametreOnEki, Hashtable hashtable)
		  {
			   // One pair of outer brackets is removed, but only when the text both starts and
			   // ends with one.
			   string icerik = liste.Trim();
			   if (icerik.StartsWith("(") && icerik.EndsWith(")"))
					icerik = icerik.Substring(1, icerik.Length - 2);

			   var parametreler = new List<string>();
			   // Each match is either a quoted value, with an optional N before it and any inner
			   // quotes doubled, or a run of characters with no comma, quote or white space;
			   // commas and spaces between values are skipped.
			   foreach (Match eslesme in Regex.Matches(icerik, "N?'((?:[^']|'')*)'|[^,'\\s]+"))
			   {
					// Names are numbered from 0 in match order, and the prefix keeps each filter's
					// names apart, as with FiltreGrupKodu0 beside FiltreKod1_0.
					string parametreAdi = "@" + parametreOnEki + parametreler.Count;
					// For a quoted match the inner text is bound with doubled quotes undone; for a
					// bare match the whole match is bound as it stands.
					hashtable[parametreAdi] = eslesme.Groups[1].Success ? eslesme.Groups[1].Value.Replace("''", "'") : eslesme.Value;
					parametreler.Add(parametreAdi);
			   }

			   // A list with no values gives (NULL), which no row matches in an IN test.
			   return "(" + (parametreler.Count > 0 ? string.Join(",", parametreler) : "NULL") + ")";
		  }
	 }
}
