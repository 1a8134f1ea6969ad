/*
 * Runs SQL Server commands through System.Data.SqlClient using one connection string fixed by the
 * constructor. Every method opens a fresh SqlConnection for a single command and closes it before
 * returning. GetDataTable and ExecuteNonQuery also clear the pool for that connection string
 * afterwards. Commands get the largest possible timeout, and callers pass complete SQL text, which
 * is sent unchanged. BaglantiTest only opens a connection and reports whether this succeeded.
 */
using System;
using System.Data;
using System.Data.SqlClient;
class MsSQLDatabase
{
    private string dbConnection;
    private string logConnection;

    public MsSQLDatabase()
    {

        // With no server set, BaglantiTest returns sonuc false along with the exception message.
        dbConnection = "";
    }

    public MsSQLDatabase(string serverName, string dbName, string userName, string password)
    {
        // SQL authentication is used only when both the user name and the password are non-empty.
        // Otherwise integrated security is used, and a user name or password given alone is
        // ignored.
        if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
        {
            dbConnection = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3};Application Name=Pridetec", serverName, dbName, userName, password);
        }
        else
        {
            dbConnection = string.Format("Data Source={0};Initial Catalog={1};Integrated Security = True;Application Name=Pridetec", serverName, dbName);
        }
    }

    /// <summary>
    /// Reports through out parameters instead of throwing: sonuc is true with a fixed message on
    /// success, or false with the exception message on failure.
    /// </summary>
    public void BaglantiTest(out bool sonuc, out string mesaj)
    {

        SqlConnection con = new SqlConnection(dbConnection);

        try
        {
            con.Open();
            sonuc = true;
            mesaj = "Bağlantı başarılı";
        }
        catch (Exception ex)
        {
            sonuc = false;
            mesaj = ex.Message;
        }
        finally
        {
            if (con != null)
            {
                try
                {
                    // An error from Close is swallowed, so Dispose still runs and the result
                    // already set is kept.
                    con.Close();
                }
                catch (Exception)
                {
                }
                finally
                {
                    con.Dispose();
                }
            }
        }
    }

    public DataTable GetDataTable(string sql)
    {
        DataTable dt = new DataTable();
        SqlConnection connection = new SqlConnection(dbConnection);
        try
        {
            connection.Open();
            SqlCommand objCommand = new SqlCommand(sql, connection);
            // Int32.MaxValue seconds means the command effectively never times out.
            objCommand.CommandTimeout = Int32.MaxValue;
            SqlDataReader objDataReader;
            objDataReader = objCommand.ExecuteReader();
            //Load Data In DataTable Object
            dt.Load(objDataReader);
            objDataReader.Close();
            connection.Close();

        }
        catch (Exception ex)
        {
            // Rethrows as a plain Exception that carries only the message, so the original
            // exception type and stack trace do not reach the caller.
            throw new Exception(ex.Message);
        }
        finally
        {
            //Bekleyen tüm komutları silip kaynakları geri döndürüyoruz.
            if (connection != null)
            {
                // Runs on both success and failure, so the pooled connections for this string are
                // discarded before Dispose.
                SqlConnection.ClearPool(connection);
                //Kaynakları geri döndürdükten sonra yok klasını gerçekleştiriyoruz.
                connection.Dispose();
            }
        }
        return dt;
    }
    public int ExecuteNonQuery(string sql)
    {
        int sonuc = 0;
        //SqlConnection'ı kendi Connection'ımız ile receive ediyoruz.
        SqlConnection connection = new SqlConnection(dbConnection);

        try
        {
            //Connection Açıyoruz.
            connection.Open();

            SqlCommand cmd = new SqlCommand(sql, connection);
            cmd.CommandTimeout = Int32.MaxValue;
            // For statements other than INSERT, UPDATE and DELETE, SqlClient returns -1.
            sonuc = cmd.ExecuteNonQuery();
            connection.Close();
        }
        catch (Exception)
        {
            // A bare throw keeps the original stack trace, unlike GetDataTable.
            throw;
        }
        finally
        {
            //Bekleyen tüm komutları silip kaynakları geri döndürüyoruz.
            if (connection != null)
            {
                SqlConnection.ClearPool(connection);
                //Kaynakları geri döndürdükten sonra yok klasını gerçekleştiriyoruz.
                connection.Dispose();
            }
        }
        //Gerçekleşen update, insert, delete gibi sorgularda etkilenen kayıt
        //sayısını döndürür. Eğer hiçbir kayıt etkilenmediyse 0 değerini döndürür.
        return sonuc;
    }
    public string ExecuteScalar(string sql)
    {
        SqlConnection connection = new SqlConnection(dbConnection);
        connection.Open();

        SqlCommand cmd = new SqlCommand(sql, connection);
        cmd.CommandTimeout = Int32.MaxValue;
        object sonuc = cmd.ExecuteScalar();
        connection.Close();
        // ExecuteScalar gives null when there are no rows. A database NULL comes back as DBNull,
        // whose ToString is empty, so both cases produce "".
        if (sonuc != null)
        {
            return sonuc.ToString();
        }
        return "";
    }
}
