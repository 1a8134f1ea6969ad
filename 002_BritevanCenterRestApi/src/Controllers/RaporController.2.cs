/*
 * Runs a report query stored in the database for an authenticated caller. It returns either one
 * page of result rows with column metadata, or the list of input prompts the report needs. The
 * endpoint checks the token and, for non-admins, the read permission. It then loads the report's
 * SQL from KullaniciRaporlari, narrowed by the caller's branch and report filters, and turns the
 * search conditions into a WHERE fragment plus a parameter table. Queries containing "declare"
 * either have supplied prompt values substituted into their text and are run, or, when no values
 * came, are scanned to build prompts. Executed queries are wrapped for paging and counting,
 * numeric columns get their own sum query, and the results go through JSON into the response.
 */
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Rapor;
using Britevan.Center.RestApi.Results;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class RaporController : ApiController
    {
        /// <summary>
        /// Failures come back as ErrorDataResult: a rejected token, an explicit read denial, or any
        /// thrown exception. Otherwise the result is a SuccessDataResult whose page info stays null
        /// when no report row matched or when only prompts were collected.
        /// </summary>
        [ResponseType(typeof(StandartRaporResponse))]
        [HttpPost]
        [Route("api/rapor/{token}/calistir/{raporId}")]
        public IDataResult<StandartRaporResponse> KullaniciRaporCalistir(string token, int raporId, [FromBody] RaporFilter filter)
        {
            // Everything runs inside one try, so invalid columns, unparsable prompt values and SQL
            // errors all end in the catch below as an error result built from the exception.
            try
            {
                string errorMessage = "";
                Models.Kernel.SecurityModel authMod;
                // TokenKontrol signals failure by leaving authMod null and filling errorMessage,
                // which is why the test below is on authMod rather than on the message.
                Helper.TokenKontrol(token, out errorMessage, out authMod);
                if (authMod == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, errorMessage);
                }
                Models.Kernel.YetkiModel yetki = null;
                // Admins skip the permission lookup entirely.
                if (!(authMod.Admin))
                {
                    // A null yetki (no permission record) lets the call through; only a record
                    // with ReadIslem set to false blocks it.
                    yetki = Helper.KullaniciYetkiKontrol(authMod.KullaniciId, "Raporlar");
                    if (yetki != null && yetki.ReadIslem == false)
                    {
                        return new ErrorDataResult<StandartRaporResponse>(
                        Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                    }
                }
                // Both fragments are appended as raw SQL text right after "Id = @Id ", so each
                // must be empty or start with its own connector such as AND.
                string kullaniciSubeFilter = GetKullaniciSubeFilter(authMod);
                string kullaniciRaporFilter = GetKullaniciRaporFilter(authMod);

                MsSQLDatabase mssql = new MsSQLDatabase();
                // This table holds only the @Id parameter for the lookup; it is replaced further
                // down once the report query itself is built.
                Hashtable ht = new Hashtable();
                ht["@Id"] = raporId;
                string kurcmd = "" +
                    "select * from KullaniciRaporlari with(nolock) " +
                    "WHERE Id = @Id " + kullaniciSubeFilter + kullaniciRaporFilter;

                string resColCmd = "";
                string resColModCmd = "";
                PageInfoDto resPageInfo = null;
                List<RaporFilterTypes> returnDto = new List<RaporFilterTypes>();
                // When no row matches, because the Id is unknown or the branch and report filters
                // exclude it, none of the report code runs and the response falls through to the
                // Report type with no page info.
                DataTable dtkur = mssql.GetDataTable(kurcmd, ht);
                if (dtkur.Rows.Count > 0)
                {
                    var row = dtkur.Rows[0];
                    // RaporQuery is the report's SQL text; it is rewritten below and then
                    // executed.
                    string sqlcmd = Convert.ToString(row["RaporQuery"]);
                    string commandtoTotal = "";

                    // Defaults when the body omits paging: page 1, 20 rows, ascending, and no
                    // order column; the order column is then filled from the first result column
                    // of a probe query.
                    if (filter == null)
                    {
                        filter = new RaporFilter
                        {
                            Filter = new FilterModel()
                            {
                                Page = 1,
                                PageSize = 20,
                                Order = FilterModel.OrderBy.ASC,
                                OrderColumn = "",
                                Search = new List<SearchModel> { }
                            },
                            FilterParameters = new List<RaporFilterParameters> { }
                        };
                    }
                    else if (filter.Filter == null)
                    {
                        filter.Filter = new FilterModel()
                        {
                            Page = 1,
                            PageSize = 20,
                            Order = FilterModel.OrderBy.ASC,
                            OrderColumn = "",
                            Search = new List<SearchModel> { }
                        };
                    }

                    // Rows to skip for OFFSET, for example Page 3 with PageSize 20 gives 40.
                    int Skip = (filter.Filter.Page - 1) * filter.Filter.PageSize;
                    string wherePart = "";
                    // The order column is wrapped in brackets with any ] doubled, so a]b becomes
                    // [a]]b]. An empty column gives "[]" here, which is replaced before the paged
                    // query is built.
                    string orderPart = $"[{(filter.Filter.OrderColumn ?? "").Replace("]", "]]")}] {filter.Filter.Order.ToString()}";

                    // A fresh table replaces the @Id lookup parameter; @Skip and @Take feed the
                    // OFFSET/FETCH clause, and each search condition adds its own entries.
                    ht = new Hashtable();
                    ht["@Skip"] = Skip;
                    ht["@Take"] = filter.Filter.PageSize;

                    int paramIndex = 0;
                    foreach (var item in filter.Filter.Search)
                    {
                        // Column is spliced into the SQL unquoted, so it must consist only of word
                        // characters. Anything else, including null, aborts the request with
                        // ArgumentException. Example: the first condition on Tutar gets parameter
                        // @p0_Tutar, and a second one gets @p1_Tutar.
                        string paramName = "p" + paramIndex++ + "_" + item.Column;
                        if (!Regex.IsMatch(item.Column ?? "", @"^\w+$"))
                        {
                            throw new ArgumentException("Invalid column: " + item.Column);
                        }
                        // Unknown operators fall back to the equality form in the default branch.
                        switch (item.Operator)
                        {
                            case SearchModel.FilterOperator.Equals:
                                // Each parameter is named after its position and column, so two
                                // conditions on the same column keep their own values.
                                wherePart += string.Format(" AND {0} {1} @{2}", item.Column, "=", paramName);
                                ht["@" + paramName] = item.Value;
                                break;
                            case SearchModel.FilterOperator.DoesNotEqual:
                                wherePart += string.Format(" AND {0} {1} @{2}", item.Column, "!=", paramName);
                                ht["@" + paramName] = item.Value;
                                break;
                            case SearchModel.FilterOperator.LessThan:
                                wherePart += string.Format(" AND {0} {1} @{2}", item.Column, "<", paramName);
                                ht["@" + paramName] = item.Value;
                                break;
                            case SearchModel.FilterOperator.GreaterThan:
                                wherePart += string.Format(" AND {0} {1} @{2}", item.Column, ">", paramName);
                                ht["@" + paramName] = item.Value;
                                break;
                            case SearchModel.FilterOperator.LessThanOrEqualTo:
                                wherePart += string.Format(" AND {0} {1} @{2}", item.Column, "<=", paramName);
                                ht["@" + paramName] = item.Value;
                                break;
                            case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                                wherePart += string.Format(" AND {0} {1} @{2}", item.Column, ">=", paramName);
                                ht["@" + paramName] = item.Value;
                                break;
                            case SearchModel.FilterOperator.Between:
                                // Between uses the parameter for the lower bound and the same
                                // name with 2 appended for the upper bound.
                                wherePart += string.Format(" AND ({0} {1} @{2} AND @{3}2)", item.Column, "between", paramName, paramName);
                                ht["@" + paramName] = item.Value;
                                ht["@" + paramName + "2"] = item.Value2;
                                break;
                            // Value is wrapped in % on both sides for LIKE. Any % or _ inside
                            // Value keeps its LIKE wildcard meaning.
                            case SearchModel.FilterOperator.Contains:
                                wherePart += string.Format(" AND {0} {1} @{2}", item.Column, "like", paramName);
                                ht["@" + paramName] = "%" + item.Value + "%";
                                break;
                            // In and NotIn do not use parameters. Value is split on commas and
                            // each piece is written as a quoted literal with single quotes
                            // doubled, so "a,b'c" becomes ('a','b''c'). Spaces around the commas
                            // are kept, and a null Value throws, which the catch turns into an
                            // error result.
                            case SearchModel.FilterOperator.In:
                                wherePart += string.Format(" AND {0} {1} ({2})", item.Column, "IN", string.Join(",",
                                    item.Value.Split(',').Select(s =>
                                    {
                                        return string.Format("'{0}'", s.Replace("'", "''"));
                                    })));
                                break;
                            case SearchModel.FilterOperator.NotIn:
                                wherePart += string.Format(" AND {0} {1} ({2})", item.Column, "NOT IN", string.Join(",",
                                    item.Value.Split(',').Select(s =>
                                    {
                                        return string.Format("'{0}'", s.Replace("'", "''"));
                                    })));
                                break;
                            // StartWith appends % only at the end, so "AB" matches values
                            // beginning with AB.
                            case SearchModel.FilterOperator.StartWith:
                                wherePart += string.Format(" AND {0} {1} @{2}", item.Column, "like", paramName);
                                ht["@" + paramName] = item.Value + "%";
                                break;
                            // EndWith puts % only at the front.
                            case SearchModel.FilterOperator.EndWith:
                                wherePart += string.Format(" AND {0} {1} @{2}", item.Column, "like", paramName);
                                ht["@" + paramName] = "%" + item.Value;
                                break;
                            default:
                                wherePart += string.Format(" AND {0} {1} @{2}", item.Column, "=", paramName);
                                ht["@" + paramName] = item.Value;
                                break;
                        }
                    }

                    // This is a case-insensitive substring test. A query with "declare" anywhere
                    // goes down the parameter path. With no parameters supplied, nothing is
                    // executed and only prompts are collected.
                    if (sqlcmd.IndexOf("declare", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // Supplied prompt values mean the report is actually executed; without
                        // them the else branch only collects prompts.
                        if (filter.FilterParameters.Count > 0)
                        {
                            foreach (var item in filter.FilterParameters)
                            {
                                // Placeholders appear in the query text as ?Key, and plain string
                                // Replace changes every occurrence. For datetime, text and combo
                                // only ?Key is replaced, so the stored query must already surround
                                // it with quotes. Text and combo values have single quotes
                                // doubled.
                                if (item.ElementType == "datetime")
                                {
                                    // Convert.ToDateTime parses with the server's current culture;
                                    // the value is then written in a fixed yyyy-MM-dd HH:mm:ss
                                    // form.
                                    sqlcmd = sqlcmd.Replace("?" + item.Key, string.Format("{0:yyyy-MM-dd HH:mm:ss}", Convert.ToDateTime(item.Value)));
                                }
                                if (item.ElementType == "text")
                                {
                                    sqlcmd = sqlcmd.Replace("?" + item.Key, (item.Value ?? "").Replace("'", "''"));
                                }
                                if (item.ElementType == "combo")
                                {
                                    sqlcmd = sqlcmd.Replace("?" + item.Key, (item.Value ?? "").Replace("'", "''"));
                                }
                                if (item.ElementType == "number")
                                {
                                    // For number, int and bool the quoted form '?Key' is replaced,
                                    // quotes included, so the value lands as an unquoted literal.
                                    // Example: '?Adet' with Value "12" becomes 12. Parsing uses
                                    // invariant culture, so "1.5" is accepted whatever the server
                                    // culture, and text that does not parse throws.
                                    sqlcmd = sqlcmd.Replace("'?" + item.Key + "'", decimal.Parse(item.Value, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                                }
                                if (item.ElementType == "int")
                                {
                                    sqlcmd = sqlcmd.Replace("'?" + item.Key + "'", long.Parse(item.Value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                                }
                                if (item.ElementType == "bool")
                                {
                                    // Convert.ToBoolean accepts "true" or "false" in any letter
                                    // case and throws on anything else; true becomes 1 and false
                                    // becomes 0.
                                    sqlcmd = sqlcmd.Replace("'?" + item.Key + "'", Convert.ToBoolean(item.Value) ? "1" : "0");
                                }
                            }

                            // Lines before the first one beginning with select form the
                            // declaration block. Each is copied into declares and blanked out of
                            // sqlcmd, so the remaining body can be wrapped as a derived table
                            // while the declarations are placed in front of each wrapper.
                            string declares = null;
                            System.IO.StringReader r = new System.IO.StringReader(sqlcmd);
                            while (true)
                            {
                                string line = r.ReadLine();
                                if (line == null)
                                {
                                    // With no select line at all, every line ends up in declares
                                    // and the block gets a trailing newline.
                                    declares += "\n";
                                    break;
                                }
                                // The test is on the trimmed, lower-cased line start, so the main
                                // select must begin its own line.
                                if (line.ToLower().Trim().StartsWith("select"))
                                {
                                    break;
                                }
                                declares = declares + "\n" + line;
                                if (!string.IsNullOrEmpty(line))
                                {
                                    sqlcmd = sqlcmd.Replace(line, " ");
                                }
                            }

                            // Lines starting with "order by" are blanked out of the body, because
                            // SQL Server rejects ORDER BY inside a derived table without TOP or
                            // OFFSET. Ordering comes from orderPart instead.
                            string orders = null;
                            r = new System.IO.StringReader(sqlcmd);
                            while (true)
                            {
                                string line = r.ReadLine();
                                if (line == null)
                                {
                                    break;
                                }
                                else if (line.ToLower().Trim().StartsWith("order by"))
                                {
                                    orders = orders + "\n" + line;
                                    if (!string.IsNullOrEmpty(line))
                                    {
                                        sqlcmd = sqlcmd.Replace(line, " ");
                                    }
                                }
                            }
                            orders += "\n";

                            declares = declares.Trim();
                            sqlcmd = sqlcmd.Trim();
                            // commandtoTotal keeps the bare body, with no paging or ordering, for
                            // the per-column sum queries below.
                            commandtoTotal = sqlcmd;

                            //before query
                            string fullSql = $"{declares} select top 1 * from ({sqlcmd}) AS TRP1";
                            // The one-row probe runs without the parameter table and is used only
                            // to learn the result's column names; the declarations go in front
                            // because the body may refer to the declared variables.
                            DataTable tableBefore = mssql.GetDataTable(fullSql);
                            // Without a requested order column, the first column of the probe
                            // result becomes the sort key.
                            if (dtkur.Columns.Count > 0 && string.IsNullOrEmpty(filter.Filter.OrderColumn))
                            {
                                filter.Filter.OrderColumn = tableBefore.Columns[0].ColumnName;
                                orderPart = $"[{filter.Filter.OrderColumn.Replace("]", "]]")}] {filter.Filter.Order.ToString()}";
                            }

                            // COUNT(*) OVER() is computed after the WHERE filter and before
                            // OFFSET, so every returned row carries the full filtered count.
                            // Example: 45 matching rows with PageSize 20 on page 3 returns 5 rows,
                            // each with totalCount 45.
                            sqlcmd = $@"{declares} select totalCount = COUNT(*) OVER(), * from ({sqlcmd}) AS SRP1 WHERE 1 = 1 {wherePart} order by {orderPart} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;";
                            DataTable bl = mssql.GetDataTable(sqlcmd, ht);
                            // A page past the end returns no rows, so totalCount reads as 0 even
                            // when matching rows exist.
                            int totalCount = bl.Rows.Count > 0 ? Convert.ToInt32(bl.Rows[0]["totalCount"]) : 0;
                            // Division is done in double and rounded up: 45 / 20 = 2.25 gives 3
                            // pages.
                            int totalPage = (int)Math.Ceiling((double)totalCount / filter.Filter.PageSize);
                            resPageInfo = new PageInfoDto
                            {
                                CurrentPage = filter.Filter.Page,
                                PageSize = bl.Rows.Count,
                                TotalCount = totalCount,
                                TotalPage = totalPage
                            };
                            // The helper count column is dropped so it shows in neither the data
                            // nor the column list.
                            bl.Columns.Remove("totalCount");
                            List<dynamic> colMod = new List<dynamic>();
                            foreach (DataColumn item in bl.Columns)
                            {
                                // Helper.IsNumeric decides which columns get a total. Each such
                                // column runs its own sum over all filtered rows, not only the
                                // current page. ISNULL gives 0 when nothing matches or every value
                                // is null.
                                if (Helper.IsNumeric(item))
                                {
                                    string commandtoTotalx = $"{declares} select isnull(sum([{item.ColumnName}]), 0) from ({commandtoTotal}) AS SRP1 WHERE 1 = 1 {wherePart}";
                                    // The same parameter table supplies the WHERE parameters;
                                    // @Skip and @Take are passed along but not referenced by this
                                    // query.
                                    DataTable al = mssql.GetDataTable(commandtoTotalx, ht);
                                    colMod.Add(new
                                    {
                                        Name = item.ColumnName,
                                        Type = item.DataType.Name,
                                        Caption = item.Caption,
                                        MaxLength = item.MaxLength,
                                        Total = al.Rows[0][0]
                                    });
                                }
                                else
                                {
                                    colMod.Add(new
                                    {
                                        Name = item.ColumnName,
                                        Type = item.DataType.Name,
                                        Caption = item.Caption,
                                        MaxLength = item.MaxLength

                                    });
                                }
                            }
                            // Column metadata and rows are kept as JSON strings and parsed back
                            // into untyped objects when the response is built. Json.NET writes a
                            // DataTable as an array of row objects.
                            resColModCmd = JsonConvert.SerializeObject(colMod);
                            resColCmd = JsonConvert.SerializeObject(bl);
                        }
                        else
                        {
                            string spSearch = @"\/\*(.+?)\*/";

                            var sps = Regex.Matches(sqlcmd, spSearch, RegexOptions.Singleline).Cast<Match>().Select(s => s.Groups[0].Value).ToArray();

                            // Statements are split on semicolons, and any piece containing
                            // "declare" in any letter case counts as a declaration, so each
                            // declaration needs its own terminating semicolon.
                            string[] parts = sqlcmd.Split(';');
                            var rows = parts.Where(q => q.IndexOf("declare", StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                            foreach (var item in rows)
                            {
                                // The type is chosen by substring tests in a fixed order:
                                // datetime, varchar, int, double/float/decimal, then bit. So
                                // nvarchar counts as text, bigint and smallint count as int, and a
                                // piece matching several tests takes the first.
                                if (item.Contains("datetime"))
                                {
                                    string[] itemSplit = item.Split(' ');
                                    // The first space-separated token containing ? is the
                                    // placeholder. Stripping ? and quotes from '?Tarih' leaves
                                    // Tarih, which GetSpaceString turns into the prompt Name; the
                                    // same text with spaces removed becomes the Key.
                                    string questionPart = itemSplit.Where(q => q.Contains("?")).FirstOrDefault();
                                    if (!string.IsNullOrEmpty(questionPart))
                                    {
                                        string spaceString = GetSpaceString(questionPart.Replace("?", "").Replace("'", ""));
                                        string key = spaceString.Replace(" ", "").Trim();
                                        returnDto.Add(new RaporFilterTypes { ElementType = "datetime", Key = key, Name = spaceString });
                                    }
                                }
                                else if (item.Contains("varchar"))
                                {
                                    string[] itemSplit = item.Split(' ');
                                    string questionPart = itemSplit.Where(q => q.Contains("?")).FirstOrDefault();
                                    if (!string.IsNullOrEmpty(questionPart))
                                    {
                                        string spaceString = GetSpaceString(questionPart.Replace("?", "").Replace("'", ""));
                                        string key = spaceString.Replace(" ", "").Trim();
                                        // A metadata comment belongs to this prompt when its
                                        // lower-cased text contains "key: @" followed by the
                                        // lower-cased key. Only the first such comment is used.
                                        var spDeger = sps.FirstOrDefault(q => q.ToLower().Trim().Contains("key: @" + key.Replace(" ", "").Trim().ToLower()));
                                        if (!string.IsNullOrEmpty(spDeger))
                                        {
                                            Dictionary<string, string> spParams = new Dictionary<string, string>();
                                            // The comment is split on semicolons into name:value
                                            // pairs, and only the text between the first and
                                            // second colon is the value. Example: "Tip: combo"
                                            // gives name Tip and value combo. A repeated name
                                            // makes Dictionary.Add throw, and a missing Tip throws
                                            // on lookup.
                                            var spDegerSplit = spDeger.Split(';').Select(s => { return s.Trim(); }).ToArray();
                                            foreach (var item1 in spDegerSplit)
                                            {
                                                if (item1.Split(':').Length > 1)
                                                {
                                                    string name = item1.Split(':')[0].Trim();
                                                    string value = item1.Split(':')[1].Trim();
                                                    spParams.Add(name, value);
                                                }
                                            }
                                            // Names are case-sensitive keys: Tip, RehberSorgu and
                                            // Values. A rehber prompt is sent as text with
                                            // RehberSorgu encrypted under the RehberKey app
                                            // setting in EventId. A combo prompt carries the
                                            // comma-split Values. Any other Tip adds no prompt.
                                            if (spParams["Tip"].ToLower() == "rehber")
                                            {
                                                Crypto cr = new Crypto(System.Configuration.ConfigurationManager.AppSettings["RehberKey"]);
                                                returnDto.Add(new RaporFilterTypes { ElementType = "text", Key = key, Name = spaceString, EventId = cr.EncryptString($"{spParams["RehberSorgu"]}") });
                                            }
                                            else if (spParams["Tip"].ToLower() == "combo")
                                            {
                                                string[] degerler = spParams["Values"].Split(',');
                                                returnDto.Add(new RaporFilterTypes { ElementType = "combo", Key = key, Name = spaceString, Values = degerler.ToList() });
                                            }
                                        }
                                        else
                                        {
                                            // A varchar declaration without a matching metadata
                                            // comment becomes a plain text prompt.
                                            returnDto.Add(new RaporFilterTypes { ElementType = "text", Key = key, Name = spaceString });
                                        }
                                    }
                                }
                                else if (item.Contains("int"))
                                {
                                    string[] itemSplit = item.Split(' ');
                                    string questionPart = itemSplit.Where(q => q.Contains("?")).FirstOrDefault();
                                    if (!string.IsNullOrEmpty(questionPart))
                                    {
                                        string spaceString = GetSpaceString(questionPart.Replace("?", "").Replace("'", ""));
                                        string key = spaceString.Replace(" ", "").Trim();
                                        // Integer declarations become int prompts, which the
                                        // parameter path later fills with a parsed long.
                                        returnDto.Add(new RaporFilterTypes { ElementType = "int", Key = key, Name = spaceString });
                                    }
                                }
                                else if (item.Contains("double") || item.Contains("float") || item.Contains("decimal"))
                                {
                                    string[] itemSplit = item.Split(' ');
                                    string questionPart = itemSplit.Where(q => q.Contains("?")).FirstOrDefault();
                                    if (!string.IsNullOrEmpty(questionPart))
                                    {
                                        string spaceString = GetSpaceString(questionPart.Replace("?", "").Replace("'", ""));
                                        string key = spaceString.Replace(" ", "").Trim();
                                        // double, float and decimal declarations all become number
                                        // prompts, filled later with a parsed decimal.
                                        returnDto.Add(new RaporFilterTypes { ElementType = "number", Key = key, Name = spaceString });
                                    }
                                }
                                else if (item.Contains("bit"))
                                {
                                    string[] itemSplit = item.Split(' ');
                                    string questionPart = itemSplit.Where(q => q.Contains("?")).FirstOrDefault();
                                    if (!string.IsNullOrEmpty(questionPart))
                                    {
                                        string spaceString = GetSpaceString(questionPart.Replace("?", "").Replace("'", ""));
                                        string key = spaceString.Replace(" ", "").Trim();
                                        // bit declarations become bool prompts, later written as 1
                                        // or 0.
                                        returnDto.Add(new RaporFilterTypes { ElementType = "bool", Key = key, Name = spaceString });
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Queries without "declare" are always executed. The steps match the
                        // parameter path except that there is no declaration block to split off or
                        // prepend.
                        string orders = null;
                        System.IO.StringReader r = new System.IO.StringReader(sqlcmd);
                        while (true)
                        {
                            string line = r.ReadLine();
                            if (line == null)
                            {
                                break;
                            }
                            else if (line.ToLower().Trim().StartsWith("order by"))
                            {
                                orders = orders + "\n" + line;
                                if (!string.IsNullOrEmpty(line))
                                {
                                    sqlcmd = sqlcmd.Replace(line, " ");
                                }
                            }
                        }
                        orders += "\n";

                        sqlcmd = sqlcmd.Trim();
                        commandtoTotal = sqlcmd;

                        //before query
                        string fullSql = $"select top 1 * from ({sqlcmd}) AS TRP1";
                        // This probe only supplies the first column name used as the default sort
                        // key.
                        DataTable tableBefore = mssql.GetDataTable(fullSql);
                        if (dtkur.Columns.Count > 0 && string.IsNullOrEmpty(filter.Filter.OrderColumn))
                        {
                            filter.Filter.OrderColumn = tableBefore.Columns[0].ColumnName;
                            orderPart = $"[{filter.Filter.OrderColumn.Replace("]", "]]")}] {filter.Filter.Order.ToString()}";
                        }

                        // Paging, filtering and counting work as in the parameter path: the same
                        // wherePart, the same @Skip/@Take table and the same count column.
                        sqlcmd = $"select totalCount = COUNT(*) OVER(), * from ({sqlcmd}) AS SRP1 WHERE 1 = 1 {wherePart} order by {orderPart} OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY;";
                        DataTable bl = mssql.GetDataTable(sqlcmd, ht);
                        int totalCount = bl.Rows.Count > 0 ? Convert.ToInt32(bl.Rows[0]["totalCount"]) : 0;
                        int totalPage = (int)Math.Ceiling((double)totalCount / filter.Filter.PageSize);
                        resPageInfo = new PageInfoDto
                        {
                            CurrentPage = filter.Filter.Page,
                            PageSize = bl.Rows.Count,
                            TotalCount = totalCount,
                            TotalPage = totalPage
                        };
                        bl.Columns.Remove("totalCount");
                        List<dynamic> colMod = new List<dynamic>();
                        foreach (DataColumn item in bl.Columns)
                        {
                            if (Helper.IsNumeric(item))
                            {
                                // The sum runs over the full filtered body, not just the returned
                                // page, with the same WHERE parameters.
                                string commandtoTotalx = $"select isnull(sum([{item.ColumnName}]), 0) from ({commandtoTotal}) AS SRP1 WHERE 1 = 1 {wherePart}";
                                DataTable al = mssql.GetDataTable(commandtoTotalx, ht);
                                colMod.Add(new
                                {
                                    Name = item.ColumnName,
                                    Type = item.DataType.Name,
                                    Caption = item.Caption,
                                    MaxLength = item.MaxLength,
                                    Total = al.Rows[0][0]
                                });
                            }
                            else
                            {
                                colMod.Add(new
                                {
                                    Name = item.ColumnName,
                                    Type = item.DataType.Name,
                                    Caption = item.Caption,
                                    MaxLength = item.MaxLength

                                });
                            }
                        }

                        // Like the other path, metadata and rows are held as JSON strings until
                        // the response is assembled.
                        resColModCmd = JsonConvert.SerializeObject(colMod);
                        resColCmd = JsonConvert.SerializeObject(bl);
                    }
                }
                StandartRaporResponse rs;
                // Prompts are collected only when no FilterParameters were sent, so the second
                // test always holds whenever the first does. In that case Columns and Data stay
                // null and the caller is expected to resend with values.
                if (returnDto.Count > 0 && filter.FilterParameters.Count == 0)
                {
                    rs = new StandartRaporResponse
                    {
                        Type = StandartRaporResponse.ReportType.Filter.ToString(),
                        Filter = returnDto,
                        Columns = null,
                        Data = null
                    };
                }
                else
                {
                    // Every other outcome is reported as a Report: executed queries, and lookups
                    // where no report row matched.
                    rs = new StandartRaporResponse
                    {
                        Type = StandartRaporResponse.ReportType.Report.ToString(),
                        Columns = JsonConvert.DeserializeObject(resColModCmd),
                        Data = JsonConvert.DeserializeObject(resColCmd)
                    };
                }

                // resPageInfo is still null here when only prompts were collected or no report row
                // was found.
                return new SuccessDataResult<StandartRaporResponse>(rs, resPageInfo);
            }
            catch (Exception ex)
            {
                // Any exception from parsing, validation or the database is wrapped into an error
                // result instead of propagating to Web API.
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }
    }
}
