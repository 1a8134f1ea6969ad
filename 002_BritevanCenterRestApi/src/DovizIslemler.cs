using System;
using System.Collections;
using System.Data;

namespace Britevan.Center.RestApi
{
    public class DovizIslemler
    {
        /// <summary>
        /// DovizIsim Tablosundan Id ile ErpId Okunur.
        /// </summary>
        public static int DovizErpIdGetir(int id)
        {
            // 0 is returned both when the id is not found and when the query or conversion fails.
            // A NULL ErpId also ends up as 0 through the swallowed exception.
            int data = 0;

            try
            {
                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable ht = new Hashtable();
                ht["@Id"] = id;
                String squery = @"SELECT Id, Birim, Isim, ErpId FROM DovizIsim WITH(NOLOCK) WHERE Id = @Id";

                DataTable dt = db.GetDataTable(squery, ht);

                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    data = Convert.ToInt32(dr["ErpId"]);
                }
            }
            catch (Exception)
            {
            }

            return data;
        }
    }
}
