/*
 * Handles the settings endpoints: saving cash register and scale parameters for the caller's
 * company and branch, a paged lookup over named queries, listing database tables and their
 * columns, and reading the header row of an uploaded spreadsheet. Each endpoint first resolves the
 * token through Helper.TokenKontrol, then, for non-admin users, checks the "Ayarlar" permission
 * record through Helper.KullaniciYetkiKontrol. The lookup builds its WHERE clause from client
 * filters using GecerliKolonAdi and ListeParametreleri. The spreadsheet endpoint buffers the
 * upload and passes it to GetExcelColumnNames, which reads each header cell through GetCellValue.
 */
using DocumentFormat.OpenXml.Bibliography;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Mime;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using MultipartFormDataStreamProvider = System.Net.Http.MultipartFormDataStreamProvider;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class AyarlarController : ApiController
    {
        #region Yazar Kasa Parametreleri

        /// <summary>
        /// Kullanıcının şirket ve şubesi için yazar kasa parametrelerini kaydeder.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="yazarkasaParametreleri"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("api/ayarlar/{token}/yazarkasaParametreleri/kaydet")]
        [System.Web.Http.Description.ResponseType(typeof(Results.Result))]
        public async Task<IResult> YazarkasaParametreleriKaydet(string token, [FromBody] Models.Ayarlar.YazarkasaParametreleri yazarkasaParametreleri)
        {
            // Any exception, including database failures, is caught below and returned as an
            // ErrorResult that carries only the exception message.
            try
            {
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;
                    //error messages
                    var err = ModelState.ToDictionary(
                             kvp => kvp.Key,
                             kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    // The description becomes the first message of the first field that has
                    // errors, and the full field-to-messages dictionary is returned with it.
                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                    {
                        description = errValues.First(); //set error message
                    }

                    return new ErrorResult(err, description);
                }
                string error = "";
                // TokenKontrol returns both an error text and a security object; a null security
                // means the token was rejected, and the error text is passed back as the reason.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                // Admins skip the permission lookup entirely.
                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    // A missing permission record lets the call through; only a record with
                    // InsertIslem explicitly false blocks it.
                    if (yetki != null)
                    {
                        if (yetki.InsertIslem == false)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullanicininYazarKasaParametreKaydetYetkiYok);
                        }
                    }
                }

                MsSQLDatabase db = new MsSQLDatabase();
                // data maps "@"-prefixed column names to values for Insert or Update; parameters
                // holds only the company and branch codes used to find the existing row.
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                data["@YazarkasaBaglantisiVarMi"] = yazarkasaParametreleri.YazarkasaBaglantisiVarMi;
                data["@YazarkasaModeli"] = yazarkasaParametreleri.YazarkasaModeli;
                data["@FiscalId"] = yazarkasaParametreleri.FiscalId;
                data["@BaglantiTipi"] = yazarkasaParametreleri.BaglantiTipi;
                data["@IpAdres"] = yazarkasaParametreleri.IpAdres;
                data["@IpPort"] = yazarkasaParametreleri.IpPort;
                data["@ComPort"] = yazarkasaParametreleri.ComPort;
                data["@BaudRate"] = yazarkasaParametreleri.BaudRate;
                data["@OtoBaglan"] = yazarkasaParametreleri.OtoBaglan;
                data["@GonderilecekFiyat"] = yazarkasaParametreleri.GonderilecekFiyat;
                data["@GonderilecekDepartman"] = yazarkasaParametreleri.GonderilecekDepartman;
                data["@GonderilecekBarkod"] = yazarkasaParametreleri.GonderilecekBarkod;
                data["@FisBasimTuru"] = yazarkasaParametreleri.FisBasimTuru;
                // The company and branch codes sent in the body are overwritten further down by
                // the caller's own codes, so a client cannot write another branch's settings.
                data["@SirketKodu"] = yazarkasaParametreleri.SirketKodu;
                data["@SubeKodu"] = yazarkasaParametreleri.SubeKodu;
                data["@Guid"] = yazarkasaParametreleri.Guid;
                data["@FisLimiti"] = yazarkasaParametreleri.FisLimiti;
                data["@TeraziBaglantisiVarMi"] = yazarkasaParametreleri.TeraziBaglantisiVarMi;
                data["@TeraziModeli"] = yazarkasaParametreleri.TeraziModeli;
                data["@TeraziBaglantiTipi"] = yazarkasaParametreleri.TeraziBaglantiTipi;
                data["@TeraziIpAdres"] = yazarkasaParametreleri.TeraziIpAdres;
                data["@TeraziIpPort"] = yazarkasaParametreleri.TeraziIpPort;
                data["@TeraziComPort"] = yazarkasaParametreleri.TeraziComPort;
                data["@TeraziBaudRate"] = yazarkasaParametreleri.TeraziBaudRate;
                data["@KrediKartiSadecePesin"] = yazarkasaParametreleri.KrediKartiSadecePesin;
                data["@ParaCekmece"] = yazarkasaParametreleri.ParaCekmece;
                data["@ParaCekmecePath"] = yazarkasaParametreleri.ParaCekmecePath;

                int sonuc = 0;
                // The lookup key comes from the token, not the body, so each company and branch
                // pair has its own settings row.
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                string query = "SELECT * FROM YazarkasaParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                // Whether a row already exists decides between update and insert.
                var gp = await db.GetDataTable(query, parameters);

                // Any number of matching rows leads to an Update using the same company and branch
                // parameters.
                if (gp.Rows.Count > 0)
                {
                    data["@SirketKodu"] = security.SirketKodu;
                    data["@SubeKodu"] = security.SubeKodu;
                    sonuc = await db.Update("YazarkasaParametreleri", data, parameters);
                    // A result of zero is reported as a failed correction rather than as success.
                    if (sonuc > 0)
                    {
                        return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                    }
                }
                else
                {
                    data["@SirketKodu"] = security.SirketKodu;
                    data["@SubeKodu"] = security.SubeKodu;
                    // Insert is given the security object as well as the table and the column
                    // values.
                    sonuc = await db.Insert(security, "YazarkasaParametreleri", data);
                    if (sonuc > 0)
                    {
                        return new SuccessResult(Resources.Resource.KayitBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
                    }
                }


            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        #endregion

        #region Rehber

        /// <summary>
        /// Çok amaçlı Rehber
        /// </summary>
        /// <param name="token"></param>
        /// <param name="filters"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("api/ayarlar/{token}/{rehber}")]
        [System.Web.Http.Description.ResponseType(typeof(IDataResult<object>))]
        public async Task<IDataResult<object>> Rehber(string token, Helper.RehberEnum rehber, [FromBody] FilterModel filters)
        {
            // Errors below are returned as an ErrorDataResult that wraps the exception.
            try
            {
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;
                    //error messages
                    var err = ModelState.ToDictionary(
                             kvp => kvp.Key,
                             kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                    {
                        description = errValues.First(); //set error message
                    }

                    return new ErrorDataResult<object>();
                }
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return new ErrorDataResult<object>(true, error);
                }

                // Access is decided the same way as in the save endpoint: only a non-admin whose
                // permission record has InsertIslem false is refused.
                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (yetki.InsertIslem == false)
                        {
                            return new ErrorDataResult<object>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullanicininRehberKaydetYetkiYok);
                        }
                    }
                }

                // A missing body falls back to page 1, 20 rows, ascending order and no search
                // conditions.
                if (filters == null) filters = new FilterModel { Page = 1, PageSize = 20, Order = FilterModel.OrderBy.ASC, OrderColumn = "Id", Search = new List<SearchModel>() };

                // This ORDER BY text is replaced below by the first column of the lookup query
                // once that query's columns are known.
                string orderBy = $"{filters.OrderColumn} {filters.Order.ToString()}";
                // Rows to skip for the requested page. For example, Page 3 with PageSize 20 gives
                // 40.
                var skip = (filters.Page - 1) * filters.PageSize;
                string filter = "";

                Hashtable parameters = new Hashtable();
                // @Skip and @Take are added before any search parameter, so the hashtable already
                // holds two entries when ListeParametreleri counts it.
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;
                int aramaNo = 0;

                // Every accepted search adds one AND condition. The conditions are joined into a
                // single string that goes after "WHERE 1 = 1".
                foreach (SearchModel search in filters.Search)
                {
                    // Only names made of letters, digits and underscores are written into the SQL
                    // text. Any other entry is skipped without an error and does not use up a
                    // number.
                    if (!GecerliKolonAdi(search.Column)) continue;
                    // For column Ad as the first accepted search, p is "Ad_0", and the next
                    // accepted search on Ad gives "Ad_1".
                    string p = search.Column + "_" + aramaNo++;

                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", p);
                            // Parameter names come from the column name plus the search entry's
                            // position, so two searches on the same column keep separate values.
                            parameters["@" + p] = search.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "!=", p);
                            parameters["@" + p] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<", p);
                            parameters["@" + p] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, ">", p);
                            parameters["@" + p] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<=", p);
                            parameters["@" + p] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, ">=", p);
                            parameters["@" + p] = search.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            // The upper bound goes in a second parameter named after the lower
                            // bound's parameter with "2" added. For column Tutar as the first
                            // search this gives "Tutar between @Tutar_0 AND @Tutar_02".
                            filter += string.Format(" AND ({0} {1} @{2} AND @{3}2)", search.Column, "between", p, p);
                            parameters["@" + p] = search.Value;
                            parameters["@" + p + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", p);
                            // The value is wrapped for a substring match. For example, "abc"
                            // becomes "%abc%".
                            parameters["@" + p] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                            // The IN list is built from the comma-separated Value, with one
                            // parameter per item. The p name computed above is not used here.
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "IN", ListeParametreleri(parameters, search));
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", ListeParametreleri(parameters, search));
                            break;
                        case SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", p);
                            // Prefix match: "abc" becomes "abc%".
                            parameters["@" + p] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", p);
                            // Suffix match: "abc" becomes "%abc".
                            parameters["@" + p] = "%" + search.Value;
                            break;
                        default:
                            // An operator not listed above is treated as equality.
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", p);
                            parameters["@" + p] = search.Value;
                            break;
                    }

                }

                // This first run has no filter and no paging. It only reveals which columns the
                // lookup query returns, although all filter parameters are already bound.
                string query = @" SELECT *, COUNT(*) OVER() AS totalCount
                                   FROM (" + Helper.RehberSorgular.GetQuery(rehber) + ") AS QueryWithCount";


                MsSQLDatabase db = new MsSQLDatabase();
                var dt = await db.GetDataTable(query, parameters);

                // When columns are present, ordering uses the first column in the requested
                // direction, and the client's OrderColumn is ignored.
                if (dt.Columns.Count > 0)
                {
                    orderBy = $"{dt.Columns[0]} {filters.Order.ToString()}";

                    // The filter is applied to the wrapped lookup query, so search columns must be
                    // columns of that query's result. COUNT(*) OVER() is evaluated after WHERE but
                    // before OFFSET and FETCH, so totalCount is the number of all filtered rows,
                    // not just this page.
                    query = @" SELECT *, COUNT(*) OVER() AS totalCount
                                   FROM (" + Helper.RehberSorgular.GetQuery(rehber) + @") AS QueryWithCount
                                  WHERE 1 = 1 " + filter + @"
                                  order by " + orderBy + @"
                                  OFFSET @Skip ROWS
                                  FETCH NEXT @Take ROWS ONLY;";

                    dt = await db.GetDataTable(query, parameters);
                }

                // Each row becomes a column-name-to-value dictionary. The dictionaries include the
                // added totalCount column.
                var results = new List<Dictionary<string, object>>();

                foreach (DataRow row in dt.Rows)
                {
                    var rowData = new Dictionary<string, object>();
                    foreach (DataColumn column in dt.Columns)
                    {
                        // DBNull is turned into null so that empty cells serialize as null.
                        rowData[column.ColumnName] = row[column] == DBNull.Value ? null : row[column];
                    }
                    results.Add(rowData);
                }

                // The total is read from the first returned row. An empty page, including one past
                // the last page, reports 0 even when other pages have matches.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // For example, 45 rows with PageSize 20 give Math.Ceiling(2.25), which is 3 pages.
                int totalPage = (int)Math.Ceiling(totalCount / (double)filters.PageSize);

                // PageSize reports the rows actually returned, not the size requested. The last
                // page of 45 rows at 20 per page reports 5.
                var pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = results.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage,
                };

                return new SuccessDataResult<object>(results, pageInfo);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<object>(ex);
            }
        }

        private static bool GecerliKolonAdi(string column)
        {
            // Null or empty names are rejected. char.IsLetterOrDigit also accepts non-ASCII
            // letters such as Turkish characters.
            return !string.IsNullOrEmpty(column) && column.All(c => char.IsLetterOrDigit(c) || c == '_');
        }

        private static string ListeParametreleri(Hashtable parameters, SearchModel search)
        {
            // Splits a comma list into one parameter per item. For column Kod and "A,B,C" it adds
            // three @Kod_listeN parameters, N being the parameter count at the time, and returns
            // them joined with commas. An empty
            // Value gives one empty-string item, not an empty list.
            var values = search.Value.Split(',');
            var names = new List<string>();
            for (int i = 0; i < values.Length; i++)
            {
                // The hashtable grows by one with each item, so every generated name is distinct
                // within a request. Items are not trimmed, so "A, B" binds " B" with its leading
                // space.
                string name = "@" + search.Column + "_liste" + parameters.Count;
                parameters[name] = values[i];
                names.Add(name);
            }
            // The joined names are placed inside the parentheses of the IN or NOT IN clause by the
            // caller.
            return string.Join(",", names);
        }
        #endregion

        #region Excel işlemleri

        /// <summary>
        /// Açık Veritabanındaki tabloların listelendiği metod.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("api/ayarlar/{token}/db/tablo/getir")]
        public async Task<IHttpActionResult> TablolariGetir(string token)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                {
                    return BadRequest(error);
                }

                // This endpoint checks the ReadIslem flag; a missing permission record again lets
                // the call through.
                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                            return BadRequest(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullaniciTabloGetirYetkiYok);
                    }
                }

                List<string> tableList = new List<string>();
                // The query runs directly on the CenterConnection connection string instead of
                // through MsSQLDatabase.
                string _connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["CenterConnection"].ToString();
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    await conn.OpenAsync();

                    // Only base tables are listed, not views. Names carry no schema, so a name
                    // that exists in two schemas appears twice.
                    string query = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE'";

                    using (SqlCommand cmd = new SqlCommand(query, conn))
                    using (SqlDataReader reader = await cmd.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            tableList.Add(reader.GetString(0));
                        }
                    }
                }

                // The names are sorted with the default string comparer before being returned.
                return Ok(tableList.OrderBy(x => x).ToList());
            }
            catch (Exception ex)
            {
                // Failures come back as HTTP 500 carrying the exception.
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Açık Veritabanındaki tabloların kolonlarının listelendiği metod.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("api/ayarlar/{token}/db/kolon/getir/{tableName}")]
        public async Task<IHttpActionResult> KolonlariGetir(string token, string tableName)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                // A rejected token gives HTTP 400 with the token error text.
                if (security == null) return BadRequest(error);

                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null && !yetki.ReadIslem)
                    {
                        return BadRequest(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullanicininKolonGetirmeYetkiYok);
                    }
                }

                List<object> kolonListesi = new List<object>();
                string _connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["CenterConnection"].ToString();
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    await conn.OpenAsync();

                    // The table name is bound as a parameter. An unknown name returns an empty
                    // list with HTTP 200, and a name found in several schemas returns the columns
                    // of all of them.
                    string query = @"
                SELECT COLUMN_NAME, DATA_TYPE 
                FROM INFORMATION_SCHEMA.COLUMNS 
                WHERE TABLE_NAME = @TableName
                ORDER BY COLUMN_NAME";

                    using (SqlCommand cmd = new SqlCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@TableName", tableName);

                        using (SqlDataReader reader = await cmd.ExecuteReaderAsync())
                        {
                            while (await reader.ReadAsync())
                            {
                                // The anonymous object's property names become the JSON keys
                                // COLUMN_NAME and DATA_TYPE.
                                kolonListesi.Add(new
                                {
                                    COLUMN_NAME = reader["COLUMN_NAME"].ToString(),
                                    DATA_TYPE = reader["DATA_TYPE"].ToString()
                                });
                            }
                        }
                    }
                }

                return Ok(kolonListesi);
            }
            catch (Exception ex)
            {
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Excelden kolonları okuyan metod.
        /// </summary>
        /// <param name="excelStream"></param>
        /// <returns></returns>
        public List<string> GetExcelColumnNames(Stream excelStream)
        {
            var columnNames = new List<string>();

            // The package is opened read-only and disposed when this block ends, while the caller
            // still owns the stream itself.
            using (var document = SpreadsheetDocument.Open(excelStream, false))
            {
                // WorkbookPart'ı al
                var workbookPart = document.WorkbookPart;
                // The first sheet in the workbook's sheet order is used; a workbook with no sheets
                // throws here.
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().First();
                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);

                // Worksheet'ten satırları al
                var sheetData = worksheetPart.Worksheet.Elements<SheetData>().First();
                // This takes the first row element stored in the sheet XML. Fully empty rows are
                // not stored, so this can be a row below the first one.
                var firstRow = sheetData.Elements<Row>().FirstOrDefault(); // İlk satırı al

                if (firstRow != null)
                {
                    // Paylaşılan string kaynağını al
                    var sharedStringTable = workbookPart.SharedStringTablePart?.SharedStringTable;

                    // Her hücreyi oku
                    foreach (var cell in firstRow.Elements<Cell>())
                    {
                        // Only cells that are stored are visited, so gaps collapse: headers in A1
                        // and C1 with B1 empty give two names and no placeholder.
                        var cellValue = GetCellValue(cell, sharedStringTable); // Hücrenin değerini al
                        columnNames.Add(cellValue); // Kolon isimlerine ekle
                    }
                }
            }

            return columnNames;
        }

        /// <summary>
        /// GetCellValue metodu
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="sharedStringTable"></param>
        /// <returns></returns>
        private string GetCellValue(Cell cell, SharedStringTable sharedStringTable)
        {
            // Hücre null ise boş döndür
            if (cell == null || cell.CellValue == null) return string.Empty;

            // Hücrenin değerini al
            var cellValue = cell.CellValue.InnerText;

            // Eğer hücrenin türü string ise, paylaşılan string kaynağını kullan
            if (cell.DataType != null && cell.DataType == CellValues.SharedString && sharedStringTable != null)
            {
                // For a shared string, the cell holds an index into the shared string table. "3"
                // selects the fourth item, and InnerText joins any rich-text runs.
                return sharedStringTable.ElementAt(int.Parse(cellValue)).InnerText; // Paylaşılan string değerini döndür
            }

            // Numbers, booleans and dates come back as their raw stored text, for example a date
            // header as a serial number. Inline-string cells have no CellValue, so they return an
            // empty string.
            return cellValue; // Hücrenin düz değeri
        }

        /// <summary>
        /// Excelden kolon çeken metod.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("api/ayarlar/{token}/excel/kolonlar")]
        public async Task<IHttpActionResult> ExcelKolonlariniGetir(string token)
        {
            try
            {
                string error = "";
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                // A rejected token gives HTTP 400 with the token error text.
                if (security == null) return BadRequest(error);

                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null && !yetki.ReadIslem)
                    {
                        return BadRequest(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullaniciExcelKolonlariGetirmeYetkiYok);
                    }
                }

                // Dosyanın Multipart olup olmadığını kontrol et
                if (!Request.Content.IsMimeMultipartContent()) return BadRequest("Dosya yüklenmedi.");

                // Without a provider argument, every part of the upload is read into memory.
                var provider = await Request.Content.ReadAsMultipartAsync();
                // The first part is used whatever its field name or content type.
                var fileContent = provider.Contents.FirstOrDefault();
                if (fileContent == null) return BadRequest("Dosya bulunamadı.");

                // The stream is disposed only after the column names have been read. A
                // non-spreadsheet upload throws inside Open and comes back as a server error.
                // Mono's package reader can't open the read-only stream of a multipart part: read the bytes.
                using (var stream = new MemoryStream(await fileContent.ReadAsByteArrayAsync()))
                {
                    // The header names are returned in sheet order, and an empty first sheet gives
                    // an empty list.
                    var kolonlar = GetExcelColumnNames(stream);
                    return Ok(kolonlar);
                }
            }
            catch (Exception ex)
            {
                return InternalServerError(ex);
            }
        }

        #endregion
    }
}
