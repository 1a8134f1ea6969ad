/*
 * Runs SQL Server queries and writes for callers that pass table names plus Hashtables of
 * "@Column" keys and values. The key names are turned into SQL text, and the values are bound as
 * parameters through ParametreEkle. Insert, Update and Delete each run one statement on their own
 * connection. The *Transaction methods run a list of statements on one shared command inside one
 * transaction. InsertTransaction records each new identity in lastInsertRowIds, which later insert
 * or update items read to fill in a value pointing at that row. With otoTransaction false,
 * InsertTransaction leaves cnn, tr and command open in the public fields, and UpdateTransaction
 * with otoTransaction false continues on that same transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

internal class MsSQLDatabase
{
    /// <summary>
    /// Set once by a constructor and used by every method that opens its own connection.
    /// </summary>
    private string dbConnection;
    /// <summary>
    /// These three are filled only by InsertTransaction. With otoTransaction false they stay open
    /// after it returns, and UpdateTransaction(..., false) reuses cnn and tr.
    /// </summary>
    public SqlConnection cnn;
    public SqlCommand command;
    public SqlTransaction tr;

    /// <summary>
    /// InsertTransaction adds one entry per inserted row whose LastId came back non-empty. Lookups
    /// take the largest LastRowId recorded for a table name. No method of this class removes
    /// entries, so ids from earlier calls on the same instance stay visible.
    /// </summary>
    public List<LastInsertRowIdDTO> lastInsertRowIds = new List<LastInsertRowIdDTO>();

    /// <summary>
    /// Sabit Bir Veritabanına Erişim İçin Yapıcı Metod
    /// </summary>
    public MsSQLDatabase()
    {
        // If the "CenterConnection" entry is absent, the indexer returns null and this line throws
        // NullReferenceException.
        dbConnection = ConfigurationManager.ConnectionStrings["CenterConnection"].ConnectionString;
    }

    /// <summary>
    /// Farklı Veritabanlarına Erişim İçin Yapıcı Metod
    /// </summary>
    /// <param name="serverName"></param>
    /// <param name="dbName"></param>
    /// <param name="userName"></param>
    /// <param name="password"></param>
    public MsSQLDatabase(string serverName, string dbName, string userName, string password)
    {
        // Uses SQL Server authentication with the given login. Persist Security Info=True keeps
        // the password readable from the connection's ConnectionString after it opens.
        dbConnection = "Data Source=" + serverName + "" +
             ";Initial Catalog=" + dbName +
             ";Persist Security Info=True" +
             ";User ID=" + userName +
             ";Password=" + password;
    }

    /// <summary>
    /// Veritabanı Bağlantısı Test Eder
    /// </summary>
    /// <param name="sonuc"></param>
    /// <param name="mesaj"></param>
    public void BaglantiTest(out bool sonuc, out string mesaj)
    {
        SqlConnection conn = null;
        // Opening the connection is the whole test. Any failure sets sonuc to false and puts the
        // exception message in mesaj.
        try
        {
            conn = new SqlConnection(dbConnection);
            conn.Open();
            sonuc = true;
            mesaj = "Bağlantı başarılı";
        }
        catch (System.Exception err)
        {
            sonuc = false;
            mesaj = err.Message;
        }
        finally
        {
            if (conn != null)
            {
                // Errors while closing are ignored, so a successful open is still reported as
                // success, and Dispose runs in any case.
                try
                {
                    conn.Close();
                }
                catch (Exception exCloseConn)
                {
                }
                finally
                {
                    conn.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Dış Datatable Döndürecek Select Sorgusu Çalıştırır
    /// </summary>
    /// <param name="sql">SQL Komutu</param>
    public DataTable GetDataTable(string sql)
    {
        DataTable dt = new DataTable();
        SqlConnection conn = null;
        try
        {
            conn = new SqlConnection(dbConnection);
            conn.Open();
            // The whole result set is loaded into dt through the reader. Calling Close again in
            // finally is harmless, because Close on a closed connection does nothing.
            SqlCommand cmd = new SqlCommand(sql, conn);
            SqlDataReader rdr = cmd.ExecuteReader();
            dt.Load(rdr);
            rdr.Close();
            conn.Close();
        }
        catch (System.Exception err)
        {
            // Any failure is rethrown as a plain Exception carrying only the message, so callers
            // of this overload cannot catch a SqlException, and the inner exception is not
            // attached.
            throw new System.Exception(err.Message);
        }
        finally
        {
            if (conn != null)
            {
                conn.Close();
            }
        }
        return dt;
    }

    /// <summary>
    /// Dış Datatable Döndürecek Select Sorgusu Çalıştırır
    /// </summary>
    /// <param name="sql">SQL Komutu</param>
    /// <param name="param">SQL Parametre</param>
    public DataTable GetDataTable(string sql, Hashtable param)
    {
        DataTable dt = new DataTable();
        SqlConnection conn = null;
        try
        {
            conn = new SqlConnection(dbConnection);
            conn.Open();
            SqlCommand cmd = new SqlCommand(sql, conn);
            // Keys must match the @names used in sql. Null or empty values are sent as NULL.
            ParametreEkle(cmd, param);
            SqlDataReader rdr = cmd.ExecuteReader();
            dt.Load(rdr);
            rdr.Close();
            conn.Close();
        }
        catch (System.Exception err)
        {
            // The original exception is rethrown unchanged, unlike the overload above.
            throw;
        }
        finally
        {
            if (conn != null)
            {
                conn.Close();
            }
        }
        return dt;
    }

    /// <summary>
    /// INSERT UPDATE DELETE TRUNCATE
    /// </summary>
    /// <param name="sql">SQL Komutu</param>
    public int ExecuteNonQuery(string sql)
    {
        SqlConnection conn = new SqlConnection(dbConnection);
        try
        {
            // Returns the affected row count reported by the server. Exceptions pass to the
            // caller, and finally closes the connection either way.
            conn.Open();
            SqlCommand cmd = new SqlCommand(sql, conn);
            int ro = cmd.ExecuteNonQuery();
            return ro;
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Select Sorguları İçin Datalardan 1 Tanesini Döndürür
    /// </summary>
    /// <returns></returns>
    public string ExecuteScalar(string sql)
    {
        SqlConnection conn = new SqlConnection(dbConnection);
        object result;
        try
        {
            conn.Open();
            SqlCommand cmd = new SqlCommand(sql, conn);
            result = cmd.ExecuteScalar();
        }
        finally
        {
            conn.Close();
        }
        // ExecuteScalar gives the first column of the first row, or null when there are no rows,
        // which becomes "". A NULL column value comes back as DBNull, whose ToString is also "",
        // so both cases return "".
        if (result != null)
        {
            return result.ToString();
        }
        return "";
    }

    /// <summary>
    /// Güncelleme İşlemi İçin Update Komutunu Oluşturur
    /// Oto Commit
    /// </summary>
    /// <param name="tableName"></param>
    /// <param name="data"></param>
    /// <param name="param"></param>
    public int Update(string tableName, Hashtable data, Hashtable param)
    {
        string dataS = "";
        string paramS = "";
        int id = 0;

        // Each data key gives a column name without "@" and keeps the key as its placeholder. For
        // example, {"@Ad":"x","@Kod":5} yields " Ad = @Ad, Kod = @Kod," and the trailing comma is
        // cut. Hashtable order is not defined, so the column order may vary.
        if (data.Count >= 1)
        {
            foreach (DictionaryEntry d in data)
            {
                dataS = (dataS + string.Format(" {0} = {1},", d.Key.ToString().Replace("@", ""), d.Key.ToString()));
            }
            dataS = (dataS.Substring(0, dataS.Length - 1));
        }

        if (param.Count >= 1)
        {
            foreach (DictionaryEntry p in param)
            {
                // WHERE keys carry an "old" marker so they cannot collide with a SET key for the
                // same column. For example, "@oldId" becomes " Id = @oldId AND", and removing the
                // last three characters leaves " Id = @oldId ".
                paramS = (paramS + string.Format(" {0} = {1} AND", p.Key.ToString().Replace("@", "").Replace("old", ""), p.Key.ToString()));
            }
            paramS = (paramS.Substring(0, paramS.Length - 3));
        }

        SqlConnection conn = null;
        try
        {
            // Merges both tables into one parameter set for the single command. On a duplicate key
            // the param value wins, which is why WHERE keys use the distinct "@old" names.
            Hashtable prms = UpdateWith(data, param);

            string str = String.Format("update {0} set {1} where {2};", tableName, dataS, paramS);
            conn = new SqlConnection(dbConnection);

            SqlCommand cmd = new SqlCommand();
            // A CommandTimeout of 0 lets the statement run without a time limit.
            cmd.CommandTimeout = 0;
            cmd.Connection = conn;
            cmd.CommandText = str;
            ParametreEkle(cmd, prms);

            conn.Open();
            // Holds the affected row count, not a key.
            id = cmd.ExecuteNonQuery();
            conn.Close();

            ParametreTemizle(cmd);
        }
        catch (Exception err)
        {
            id = 0;
            throw;
        }
        finally
        {
            if (conn != null)
            {
                conn.Close();
            }
        }

        return id;
    }

    /// <summary>
    /// Güncelleme İşlemi İçin Update Komutunu Oluşturur
    /// Manuel Commit
    /// </summary>
    /// <param name="updateList"></param>
    /// <param name="otoTransaction">false: runs in the transaction InsertTransaction(..., false) left open, which the caller commits</param>
    public int UpdateTransaction(List<UpdateList> updateList, bool otoTransaction = true)
    {
        int id = 0;
        // With otoTransaction false, an earlier InsertTransaction(..., false) on this instance
        // must have filled cnn and tr. Otherwise CreateCommand below throws
        // NullReferenceException, which the SqlException handler does not catch.
        SqlConnection cnn = otoTransaction ? null : this.cnn;
        SqlCommand cmd = null;
        SqlTransaction trn = otoTransaction ? null : tr;
        try
        {
            if (otoTransaction)
            {
                cnn = new SqlConnection(dbConnection);
                cnn.Open();
                trn = cnn.BeginTransaction();
            }
            // One command serves every item, and its parameters are cleared after each statement
            // so the next one starts with none.
            cmd = cnn.CreateCommand();
            cmd.Transaction = trn;
            cmd.CommandTimeout = 0;

            foreach (UpdateList update in updateList)
            {
                string dataS = "";
                string paramS = "";

                if (update.Data.Count >= 1)
                {
                    foreach (DictionaryEntry d in update.Data)
                    {
                        dataS = (dataS + string.Format(" {0} = {1},", d.Key.ToString().Replace("@", ""), d.Key.ToString()));
                    }
                    dataS = (dataS.Substring(0, dataS.Length - 1));
                }

                if (update.Param.Count >= 1)
                {
                    foreach (DictionaryEntry p in update.Param)
                    {
                        paramS = (paramS + string.Format(" {0} = {1} AND", p.Key.ToString().Replace("@", "").Replace("old", ""), p.Key.ToString()));
                    }
                    paramS = (paramS.Substring(0, paramS.Length - 3));
                }

                if (update.LastRows != null && update.LastRows.Count > 0)
                {
                    // Takes the largest identity recorded for LastRowTable and writes it into Data
                    // under each LastRows key; the LastRows values themselves are not used. For
                    // example, entries (A,10) and (A,12) set the value to 12. Because dataS was
                    // built above, a key appears in the SET list only if it was already in Data.
                    LastInsertRowIdDTO lastRowDTO = lastInsertRowIds.OrderByDescending(q => q.LastRowId).FirstOrDefault(q => q.LastTableName == update.LastRowTable);
                    if (lastRowDTO != null)
                    {
                        foreach (DictionaryEntry lastRow in update.LastRows)
                        {
                            update.Data[lastRow.Key.ToString()] = lastRowDTO.LastRowId;
                        }
                    }
                }

                Hashtable prms = UpdateWith(update.Data, update.Param);

                string str = String.Format("update {0} set {1} where {2};", update.TableName, dataS, paramS);

                cmd.CommandText = str;
                ParametreEkle(cmd, prms);

                // id is overwritten on each item, so the method returns the row count of the last
                // update only.
                id = cmd.ExecuteNonQuery();

                ParametreTemizle(cmd);
            }

            // With otoTransaction false nothing is committed here, and the caller commits tr.
            if (otoTransaction)
                trn.Commit();
        }
        catch (SqlException err)
        {
            // Only a SqlException is handled here. The transaction is rolled back and disposed, 0
            // is returned and nothing is rethrown, so callers see the failure only as 0. With a
            // shared transaction, the rollback also undoes the inserts made in it.
            id = 0;
            string msg = String.Format("Güncelleme Yapılamadı.\nHata:\n{0}", err.Message);
            if (trn != null)
            {
                try
                {
                    trn.Rollback();
                }
                catch (SqlException ex)
                {
                    Console.WriteLine("Transaction rollback failed.");
                    Console.WriteLine("Error: {0}", ex.ToString());
                }
                finally
                {
                    trn.Dispose();
                }
            }
        }
        finally
        {
            if (cmd != null)
            {
                cmd.Dispose();
            }

            // The connection and transaction are released only when this method created them, so
            // shared ones stay open for the caller.
            if (otoTransaction && trn != null)
            {
                trn.Dispose();
            }

            if (otoTransaction && cnn != null)
            {
                try
                {
                    cnn.Close();
                }
                catch (SqlException e)
                {
                    Console.WriteLine("Closing connection failed.");
                    Console.WriteLine("Error: {0}", e.ToString());
                }
                finally
                {
                    cnn.Dispose();
                }
            }
        }

        return id;
    }

    /// <summary>
    /// Silme İşlemi İçin Delete Komutunu Oluşturur
    /// Oto Commit
    /// </summary>
    /// <param name="tableName"></param>
    /// <param name="param"></param>
    public int Delete(string tableName, Hashtable param)
    {
        string paramS = "";
        int id = 0;

        SqlConnection conn = null;
        try
        {
            // Keys serve as both column and placeholder, without the "old" stripping that Update
            // uses. For example, {"@Id":5} gives "delete from T where  Id = @Id ;".
            if (param.Count >= 1)
            {
                foreach (DictionaryEntry p in param)
                {
                    paramS = (paramS + string.Format(" {0} = {1} AND", p.Key.ToString().Replace("@", ""), p.Key.ToString()));
                }
                paramS = (paramS.Substring(0, paramS.Length - 3));
            }

            string str = String.Format("delete from {0} where {1};", tableName, paramS);
            conn = new SqlConnection(dbConnection);

            SqlCommand cmd = new SqlCommand();
            cmd.CommandTimeout = 0;
            cmd.Connection = conn;
            cmd.CommandText = str;
            ParametreEkle(cmd, param);

            conn.Open();
            // Returns the number of deleted rows, and exceptions are rethrown after id is set to
            // 0.
            id = cmd.ExecuteNonQuery();
            conn.Close();
        }
        catch (Exception err)
        {
            id = 0;
            throw;
        }
        finally
        {
            if (conn != null)
            {
                conn.Close();
            }
        }

        return id;
    }

    /// <summary>
    /// Silme İşlemi İçin Delete Komutunu Oluşturur
    /// Manuel Commit
    /// </summary>
    /// <param name="deleteList"></param>
    public int DeleteTransaction(List<DeleteList> deleteList)
    {
        int id = 0;
        SqlConnection cnn = null;
        SqlCommand cmd = null;
        SqlTransaction trn = null;
        try
        {
            cnn = new SqlConnection(dbConnection);
            cnn.Open();
            // This method always owns its connection and transaction, and commits only after every
            // item has succeeded.
            trn = cnn.BeginTransaction();
            cmd = cnn.CreateCommand();
            cmd.Transaction = trn;
            cmd.CommandTimeout = 0;

            foreach (DeleteList delete in deleteList)
            {
                string paramS = "";

                if (delete.Data.Count >= 1)
                {
                    foreach (DictionaryEntry p in delete.Data)
                    {
                        paramS = (paramS + string.Format(" {0} = {1} AND", p.Key.ToString().Replace("@", ""), p.Key.ToString()));
                    }
                    paramS = (paramS.Substring(0, paramS.Length - 3));
                }

                string str = String.Format("delete from {0} where {1};", delete.TableName, paramS);

                cmd.CommandText = str;
                ParametreEkle(cmd, delete.Data);

                // Counts add up across items, unlike UpdateTransaction and InsertTransaction,
                // which keep only the last count.
                id += cmd.ExecuteNonQuery();

                ParametreTemizle(cmd);
            }

            trn.Commit();
        }
        catch (SqlException err)
        {
            // A SqlException rolls back every delete in the list and returns 0 without rethrowing.
            id = 0;
            string msg = String.Format("Silme Yapılamadı.\nHata:\n{0}", err.Message);
            if (trn != null)
            {
                try
                {
                    trn.Rollback();
                }
                catch (SqlException ex)
                {
                    Console.WriteLine("Transaction rollback failed.");
                    Console.WriteLine("Error: {0}", ex.ToString());
                }
                finally
                {
                    trn.Dispose();
                }
            }
        }
        finally
        {
            if (cmd != null)
            {
                cmd.Dispose();
            }

            if (trn != null)
            {
                trn.Dispose();
            }

            if (cnn != null)
            {
                try
                {
                    cnn.Close();
                }
                catch (SqlException e)
                {
                    Console.WriteLine("Closing connection failed.");
                    Console.WriteLine("Error: {0}", e.ToString());
                }
                finally
                {
                    cnn.Dispose();
                }
            }
        }

        return id;
    }

    /// <summary>
    /// Kayıt İşlemi İçin Insert Komutunu Oluşturur
    /// Oto Commit
    /// </summary>
    /// <param name="tableName"></param>
    /// <param name="data"></param>
    public int Insert(Britevan.Center.RestApi.Models.Kernel.SecurityModel security, string tableName, Hashtable data)
    {
        string[] excludeTables = { "Barkodlar", "CariRiskBilgisi" };

        string cols = "";
        string vals = "";
        int id = 0;

        // COL_LENGTH returns NULL for a missing column, and ISNULL turns that into 0, so a
        // positive value means the table has a Donem column. In that case security.Donem is
        // written into the caller's Hashtable itself before the column list is built.
        if (security.Donem > 0)
        {
            DataTable columnTable = GetDataTable(string.Format("select ISNULL(COL_LENGTH('dbo.{0}', 'Donem'), 0)", tableName));
            if (columnTable.Rows.Count > 0)
            {
                DataRow row = columnTable.Rows[0];
                if (Convert.ToInt32(Convert.ToString(row[0])) > 0)
                {
                    data["@Donem"] = security.Donem;
                }
            }
        }

        // data needs at least one entry, because trimming the trailing comma of an empty list
        // calls Substring with length -1 and throws. For example, {"@Ad","@Kod"} gives "insert
        // into T( Ad, Kod) values( @Ad, @Kod);".
        foreach (DictionaryEntry d in data)
        {
            cols = (cols + string.Format(" {0},", d.Key.ToString().Replace("@", "")));
            vals = (vals + string.Format(" {0},", d.Key.ToString()));
        }
        cols = (cols.Substring(0, cols.Length - 1));
        vals = (vals.Substring(0, vals.Length - 1));

        SqlConnection conn = null;
        try
        {
            string str = String.Format("insert into {0}({1}) values({2});", tableName, cols, vals);
            conn = new SqlConnection(dbConnection);

            SqlCommand cmd = new SqlCommand();
            cmd.CommandTimeout = 0;
            cmd.Connection = conn;
            cmd.CommandText = str;
            ParametreEkle(cmd, data);

            conn.Open();
            // Returns the affected count, not the new identity; only InsertTransaction reads
            // identities back.
            id = cmd.ExecuteNonQuery();
            conn.Close();
        }
        catch (SqlException err)
        {
            id = 0;
            // The SqlException is rethrown after id is set to 0, and other exception types pass
            // through unchanged.
            throw;
        }
        finally
        {
            if (conn != null)
            {
                conn.Close();
            }
        }

        return id;
    }

    /// <summary>
    /// Kayıt İşlemi İçin Insert Komutunu Oluşturur
    /// Manuel Commit
    /// </summary>
    /// <param name="insertList"></param>
    public int InsertTransaction(Britevan.Center.RestApi.Models.Kernel.SecurityModel security, List<InsertList> insertList, bool otoTransaction = true)
    {
        int result = 0;
        try
        {
            // Fields are used instead of locals so the connection, transaction and command outlive
            // the call when otoTransaction is false. A later call on the same instance reassigns
            // them.
            cnn = new SqlConnection(dbConnection);
            cnn.Open();
            tr = cnn.BeginTransaction();
            command = cnn.CreateCommand();
            command.Transaction = tr;
            command.CommandTimeout = 0;

            foreach (InsertList insert in insertList)
            {
                // Cleared at the start of each item because the command still holds the previous
                // statement's parameters.
                ParametreTemizle(command);

                string cols = "";
                string vals = "";

                if (security.Donem > 0)
                {
                    // The column check runs through GetDataTable on a separate connection, outside
                    // this transaction.
                    DataTable columnTable = GetDataTable(string.Format("select ISNULL(COL_LENGTH('dbo.{0}', 'Donem'), 0)", insert.TableName));
                    if (columnTable.Rows.Count > 0)
                    {
                        DataRow row = columnTable.Rows[0];
                        if (Convert.ToInt32(Convert.ToString(row[0])) > 0)
                        {
                            insert.Data["@Donem"] = security.Donem;
                        }
                    }
                }

                foreach (DictionaryEntry d in insert.Data)
                {
                    cols = (cols + string.Format(" {0},", d.Key.ToString().Replace("@", "")));
                    vals = (vals + string.Format(" {0},", d.Key.ToString()));
                }
                cols = (cols.Substring(0, cols.Length - 1));
                vals = (vals.Substring(0, vals.Length - 1));

                // The appended SELECT returns, as a one-row result named LastId, the identity this
                // insert created in this scope. The value is NULL when the table has no identity
                // column.
                string str = String.Format("insert into {0}({1}) values({2}); SELECT SCOPE_IDENTITY() AS LastId;", insert.TableName, cols, vals);

                command.CommandText = str;

                if (insert.LastRows != null && insert.LastRows.Count > 0)
                {
                    // As in UpdateTransaction, the largest recorded identity of LastRowTable
                    // replaces each LastRows key in Data. cols and vals are already built, so the
                    // key must exist in Data to be inserted. This must happen before ParametreEkle
                    // so the new value is the one bound.
                    LastInsertRowIdDTO lastRowDTO = lastInsertRowIds.OrderByDescending(q => q.LastRowId).FirstOrDefault(q => q.LastTableName == insert.LastRowTable);
                    if (lastRowDTO != null)
                    {
                        foreach (DictionaryEntry lastRow in insert.LastRows)
                        {
                            insert.Data[lastRow.Key.ToString()] = lastRowDTO.LastRowId;
                        }
                    }
                }

                ParametreEkle(command, insert.Data);

                DataTable dt = new DataTable();
                SqlDataReader dr = command.ExecuteReader();
                dt.Load(dr);
                dr.Close();

                // RecordsAffected is read after the reader closes and reflects the insert. result
                // is overwritten per item, so only the last item's count is returned.
                result = dr.RecordsAffected;

                // Items with LastRowEkleme set do not record their identity. A NULL LastId
                // converts to "", so tables without an identity column add nothing.
                if (!insert.LastRowEkleme && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    if (!string.IsNullOrEmpty(Convert.ToString(row["LastId"])))
                    {
                        lastInsertRowIds.Add(new LastInsertRowIdDTO { LastTableName = insert.TableName, LastRowId = Convert.ToInt32(row["LastId"]) });
                    }
                }
            }

            // With otoTransaction false, tr stays open for the caller to commit, or to continue
            // with UpdateTransaction(..., false).
            if (otoTransaction)
            {
                tr.Commit();
            }
        }
        catch (SqlException err)
        {
            // A SqlException rolls back and disposes tr whatever otoTransaction is, and returns 0
            // without rethrowing.
            result = 0;
            string msg = String.Format("Kayıt Yapılamadı.\nHata:\n{0}", err.Message);
            if (tr != null)
            {
                try
                {
                    tr.Rollback();
                }
                catch (SqlException ex)
                {
                    Console.WriteLine("Transaction rollback failed.");
                    Console.WriteLine("Error: {0}", ex.ToString());
                }
                finally
                {
                    tr.Dispose();
                }
            }
        }
        finally
        {
            // Resources are released only when this method owned the commit. Otherwise cnn, tr and
            // command are left for the caller to finish and dispose.
            if (otoTransaction)
            {
                if (command != null)
                {
                    command.Dispose();
                }

                if (tr != null)
                {
                    tr.Dispose();
                }

                if (cnn != null)
                {
                    try
                    {
                        cnn.Close();
                    }
                    catch (SqlException e)
                    {
                        Console.WriteLine("Closing connection failed.");
                        Console.WriteLine("Error: {0}", e.ToString());
                    }
                    finally
                    {
                        cnn.Dispose();
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Tüm Kayıtları Temizler
    /// </summary>
    public bool ClearDB()
    {
        try
        {
            // Lists every base table and deletes all rows of each through ClearTable, using one
            // connection per table. ClearTable's result is ignored, so ClearDB returns false only
            // when the table list cannot be read.
            DataTable d = this.GetDataTable("select TABLE_NAME as NAME from INFORMATION_SCHEMA.TABLES where TABLE_TYPE='BASE TABLE' order by TABLE_NAME;");
            foreach (DataRow row in d.Rows)
            {
                this.ClearTable(row["NAME"].ToString());
            }
            return true;
        }
        catch
        {
            return false;
        }

    }

    /// <summary>
    /// Tablodaki Kayıtları Temizler
    /// </summary>
    /// <param name="table"></param>
    public bool ClearTable(string table)
    {
        try
        {
            // Any failure is reported as false instead of an exception.
            this.ExecuteNonQuery(String.Format("delete from {0};", table));
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Parametresiz Komutlara Parametre Eklenmesi
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="parameters"></param>
    private void ParametreEkle(SqlCommand cmd, Hashtable parameters)
    {
        foreach (DictionaryEntry d in parameters)
        {
            // Convert.ToString gives "" for null and for DBNull, so null, DBNull and empty strings
            // are all bound as SQL NULL. Other values keep their runtime type, from which
            // AddWithValue infers the SQL type. For example, {"@Ad":""} binds NULL, while
            // {"@Adet":0} binds 0.
            if (string.IsNullOrEmpty(Convert.ToString(d.Value)))
            {
                cmd.Parameters.AddWithValue(d.Key.ToString(), System.DBNull.Value);
            }
            else
            {
                cmd.Parameters.AddWithValue(d.Key.ToString(), d.Value);
            }
        }
    }

    /// <summary>
    /// Komutlara Eklenen Parametrelerin Temizlenmesi
    /// </summary>
    /// <param name="cmd"></param>
    private void ParametreTemizle(SqlCommand cmd)
    {
        // Removes every parameter so a reused command can bind the next statement's names.
        cmd.Parameters.Clear();
    }

    public Hashtable UpdateWith(Hashtable first, Hashtable second)
    {
        // Builds a new table holding first's entries, then second's, so on a shared key the value
        // from second wins. Neither input is changed.
        Hashtable returnValue = new Hashtable();
        foreach (DictionaryEntry item in first)
        {
            returnValue[item.Key] = item.Value;
        }
        foreach (DictionaryEntry item in second)
        {
            returnValue[item.Key] = item.Value;
        }
        return returnValue;
    }
}

/// <summary>
/// One identity read back by InsertTransaction, tagged with the table the row went into.
/// </summary>
public class LastInsertRowIdDTO
{
    public string LastTableName { get; set; }
    public long LastRowId { get; set; }
}

public class InsertList
{
    public string TableName { get; set; }
    public Hashtable Data { get; set; }
    public Hashtable LastRows { get; set; }
    public string LastRowTable { get; set; }
    public bool LastRowEkleme { get; set; }
}

public class DeleteList
{
    public string TableName { get; set; }
    public Hashtable Data { get; set; }
}

public class UpdateList
{
    public string TableName { get; set; }
    public Hashtable Data { get; set; }
    public Hashtable Param { get; set; }
    public Hashtable LastRows { get; set; }
    public string LastRowTable { get; set; }
}
