/*
 * Serves a paged, filtered list of report rows from the KullaniciRaporlari table over a GET route,
 * plus helper methods hidden from the API explorer. A request first passes parameter validation,
 * then a token check that yields a security model, then a read-permission check for non-admin
 * users. The security model then feeds two helpers that build SQL WHERE fragments. Those
 * fragments, together with the optional active and name filters, are appended to one OFFSET/FETCH
 * query. The result rows are mapped to StandartRapor objects and returned with page totals taken
 * from the same query.
 */
using Britevan.Center.RestApi.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class RaporController : ApiController
    {        
        #region FUNCTIONS

        /// <summary>
        /// Builds the result character by character, putting a space before every uppercase letter
        /// except the first, so "RaporAdi" becomes "Rapor Adi" and "ABC" becomes "A B C".
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public string GetSpaceString(string text)
        {
            var returnValue = "";
            for (int i = 0; i < text.Length; i++)
            {
                if (i == 0)
                {
                    returnValue = returnValue + text[i].ToString();
                }
                else
                {
                    returnValue = returnValue + (Char.IsUpper(text[i]) ? " " + text[i].ToString() : text[i].ToString());
                }
            }

            // An empty input leaves the loop unrun, so the empty input itself is returned.
            if (string.IsNullOrEmpty(returnValue))
            {
                returnValue = text;
            }

            return returnValue;
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        public string ConvertDatatableToXML(System.Data.DataSet ds)
        {
            // WriteXml leaves the stream position at the end, so the Seek back to the start is
            // needed or ReadToEnd would return an empty string.
            var sw = new System.IO.MemoryStream();
            ds.WriteXml(sw);

            sw.Seek(0, System.IO.SeekOrigin.Begin);
            System.IO.StreamReader sr = new System.IO.StreamReader(sw);

            string xmlstring = sr.ReadToEnd();
            return xmlstring;
        }

        /// <summary>
        /// Creates one column per public instance property of T, named after the property, and one
        /// row per list item; an empty list yields a table with columns but no rows.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public DataTable CreateDataTable<T>(IEnumerable<T> list)
        {
            Type type = typeof(T);
            var properties = type.GetProperties();

            DataTable dataTable = new DataTable();
            dataTable.TableName = typeof(T).FullName;
            foreach (var prop in properties)
            {
                // DataColumn does not accept Nullable<T> types, so a property such as int? becomes
                // an int column.
                dataTable.Columns.Add(new DataColumn(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType));
            }

            foreach (T item in list)
            {
                var values = new object[properties.Length];
                // Values are filled in the same order as the properties array used for the
                // columns, so each value lines up with its column.
                for (var i = 0; i < properties.Length; i++)
                {
                    values[i] = properties[i].GetValue(item);
                }

                dataTable.Rows.Add(values);
            }

            return dataTable;
        }

        /// <summary>
        /// Returns an AND fragment for the caller's WHERE clause. Rows match when they are global
        /// (SirketKodu -1, SubeKodu -1), apply to the user's whole SirketKodu (SubeKodu -1), or
        /// match both codes exactly. For SirketKodu 3 and SubeKodu 5, rows with (-1,-1), (3,-1) and
        /// (3,5) pass.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public string GetKullaniciSubeFilter(Models.Kernel.SecurityModel security)
        {
            var SirketKodu = security.SirketKodu;
            var SubeKodu = security.SubeKodu;

            var strKullaniciSube = " AND ((SirketKodu = -1 AND SubeKodu = -1) \r\n" +
                                   "                               OR (SirketKodu = " + SirketKodu + " AND SubeKodu = -1)\r\n" +
                                   "                               OR (SirketKodu = " + SirketKodu + " AND SubeKodu = " + SubeKodu + "))";

            var strRaporHaric = "";
            if (!string.IsNullOrEmpty(strKullaniciSube))
            {
                // Report Ids listed in SubeRaporHaricTutulacak under the same scope condition are
                // excluded, so that table must carry SirketKodu and SubeKodu columns too.
                strRaporHaric = " AND (KullaniciRaporlari.Id NOT IN \r\n" +
                                "                                                (SELECT RaporId FROM [dbo].[SubeRaporHaricTutulacak] WITH(NOLOCK) WHERE 1=1 " + strKullaniciSube + ")\r\n" +
                                "                                           )";
            }

            var sqlKullaniciSube = strKullaniciSube + strRaporHaric;

            return sqlKullaniciSube;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public string GetKullaniciRaporFilter(Models.Kernel.SecurityModel security)
        {
            // Matches rows for every user ('-1') or for this user name; a null name becomes an
            // empty string, and single quotes are doubled for a T-SQL literal, so a'b is written
            // as 'a''b'.
            var strKullanici = " AND (KullaniciKodu = '-1' or KullaniciKodu = '" + (security.KullaniciAdi ?? "").Replace("'", "''") + "')";

            var strRaporHaric = "";
            if (!string.IsNullOrEmpty(strKullanici))
            {
                // The same condition is reused inside the exclusion subquery with the column
                // renamed to KullaniciAdi, which is the user column of
                // RaporKullaniciHaricTutulacak.
                strRaporHaric = " AND (KullaniciRaporlari.Id NOT IN \r\n" +
                                "                                                (SELECT RaporId FROM [dbo].[RaporKullaniciHaricTutulacak] WITH(NOLOCK) WHERE 1=1 " + strKullanici.Replace("KullaniciKodu", "KullaniciAdi") + ")\r\n" +
                                "                                           )";
            }

            var sqlKullanici = strKullanici + strRaporHaric;

            return sqlKullanici;
        }

        #endregion
        #region Kullanıcı Raporları
        /// <summary>
        /// Kullanıcı raporları listesini döner.
        /// </summary>
        /// <param name="token">Geçerli token-Zorunlu</param>
        /// <param name="aktif">Aktif olma durumu (Boş olursa filtreleme yapılmaz)</param>
        /// <param name="search">Aranacak Rapor Adı</param>
        /// <param name="page">Sayfa Numarası</param>
        /// <param name="pageSize">Sayfa Büyüklüğü</param>
        /// <returns name="RaporAdi">Rapor Adı</returns>
        /// <returns name="Aktif">Aktif Mi? - (0-Hayır | 1-Evet)</returns>
        /// <returns name="Id">Raporun Idsi</returns>
        [HttpGet]
        [Route("api/rapor/{token}/liste")]
        [ResponseType(typeof(List<Models.Rapor.StandartRapor>))]
        public IDataResult<List<Models.Rapor.StandartRapor>> KullaniciRaporlari(string token, bool? aktif = default(bool?), string search = "", [Range(1, Int32.MaxValue, ErrorMessage = "En az 1 girmelisiniz.")] int page = 1, [Range(1, 100, ErrorMessage = "En az 1, en fazla 100 girmelisiniz.")] int pageSize = 20)
        {
            try
            {
                // Converts the 1-based page into a row offset: page 3 with pageSize 20 skips 40
                // rows.
                var skip = (page - 1) * pageSize;

                // The Range attributes on page and pageSize feed ModelState. On failure, every
                // error is returned keyed by parameter, and the first non-empty message replaces
                // the generic resource text.
                if (!ModelState.IsValid)
                {
                    var errorMessages = Resources.Resource.ModelHata;
                    var errors = new Dictionary<string, string[]>(ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()));
                    var firstError = errors.Values.FirstOrDefault(q => q.Length > 0);
                    if (firstError != null)
                    {
                        errorMessages = firstError[0];
                    }

                    return new ErrorDataResult<List<Models.Rapor.StandartRapor>>(errors, errorMessages);
                }
                string message;

                Models.Kernel.SecurityModel security;
                // A null security model means the token was rejected; the helper's message is
                // passed back to the caller.
                Helper.TokenKontrol(token, out message, out security);
                if (security == null)
                {
                    return new ErrorDataResult<List<Models.Rapor.StandartRapor>>(true, message);

                }

                Models.Kernel.YetkiModel yetki = null;
                // Admins skip the permission lookup. For other users, a missing permission record
                // lets the request through, and only an explicit ReadIslem of false rejects it.
                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Raporlar");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem)
                        {
                            return new ErrorDataResult<List<Models.Rapor.StandartRapor>>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                        }
                    }
                }

                var sqlKullaniciSube = GetKullaniciSubeFilter(security);
                var sqlKullaniciRapor = GetKullaniciRaporFilter(security);
                MsSQLDatabase MsSQL = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@Skip"] = skip;
                ht["@Take"] = pageSize;

                // A null aktif applies no filter, so both active and inactive reports are listed.
                string sqlAktif = "";
                if (aktif != null)
                {
                    sqlAktif = " AND Aktif = @Aktif";
                    ht["@Aktif"] = aktif;
                }

                var sqlSearch = "";
                // The search text is wrapped in % and tested with PATINDEX > 0, a contains match.
                // Pattern characters such as _ or [ inside the search are read by PATINDEX as
                // wildcards.
                if (!string.IsNullOrEmpty(search))
                {
                    ht["@RaporAdi"] = $"%{search}%";
                    sqlSearch = " AND PATINDEX(@RaporAdi, RaporAdi) > 0";
                }

                // COUNT(*) OVER() is evaluated before OFFSET/FETCH, so every returned row carries
                // the total filtered count and one round trip gives both the page and the total;
                // ORDER BY Id is required for OFFSET.
                string SQLComm = @"select 
                                    totalCount = COUNT(*) OVER(),
                                    Id, 
                                    RaporAdi,
                                    Aktif from KullaniciRaporlari with(nolock) 
                                  WHERE 1 = 1 " + sqlAktif + sqlSearch + sqlKullaniciSube + sqlKullaniciRapor + @"
                                  ORDER BY Id ASC  
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY;";

                var dt = MsSQL.GetDataTable(SQLComm, ht);
                List<Models.Rapor.StandartRapor> model = dt.AsEnumerable().Select(s => new Models.Rapor.StandartRapor()
                {
                    Id = Convert.ToInt32(s["Id"]),
                    RaporAdi = Convert.ToString(s["RaporAdi"]),
                    Aktif = Convert.ToBoolean(s["Aktif"])
                }).ToList();

                // When the page has no rows, the total reads as 0, even if the page number simply
                // lies past the last page.
                var totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // Rounds up so a partial last page counts: a total of 45 with pageSize 20 gives 3
                // pages.
                var totalPage = (int)Math.Ceiling((double)totalCount / (double)pageSize);

                // PageSize reports the rows actually returned, so the last page of the example
                // above shows 5, not 20.
                PageInfoDto page2 = new PageInfoDto
                {
                    CurrentPage = page,
                    PageSize = model.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<Models.Rapor.StandartRapor>>(model, page2);
            }
            catch (Exception ex)
            {
                // Any failure in validation, token or permission checks, SQL or mapping is
                // returned as an error result instead of being thrown.
                return new ErrorDataResult<List<Models.Rapor.StandartRapor>>(ex);
            }
        }
        #endregion
    }
}
