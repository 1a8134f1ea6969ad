/*
 * Currency helpers over the DovizIsim table: an enum of ERP sequence numbers and three static
 * readers. DovizIsimleriGetir returns every row, and the two readers keyed by Id return a default
 * ("" or 0) when no row matches. Only DovizErpIdGetir also turns errors into its default.
 */
using System;
using System.Collections;
using System.Data;

namespace Britevan.Center.RestApi
{
    /// <summary>
    /// Holds only static members and a nested enum, so it is used without creating instances.
    /// </summary>
    public class DovizIslemler
    {
        /// <summary>
        /// The ERP's currency sequence numbers (DovizIsim.ErpId), in the order DovizController.DovizKodBul reads them.
        /// </summary>
        public enum ErpSiraNo
        {
            /// <summary>
            /// Only USD is numbered explicitly; each later member is one more than the one before,
            /// so EUR is 20, RUB 33 and CNY 34. Inserting or reordering a member shifts every value
            /// after it.
            /// </summary>
            USD = 1,
            CAD,
            SDR,
            ATS,
            BEF,
            DKK,
            DEM,
            FRF,
            NLG,
            IEP,
            SEK,
            CHF,
            ITL,
            LUF,
            NOK,
            JPY,
            SAR,
            KWD,
            AUD,
            EUR,
            GBP,
            FIM,
            ESP,
            PTE,
            IRR,
            GRD,
            FYD,
            JOD,
            BGN,
            RON,
            ILS,
            AYLIK,
            RUB,
            CNY
        }

        /// <summary>
        /// DovizIsim tablosunun tüm kayıtları (Id, ErpId).
        /// </summary>
        public static DataTable DovizIsimleriGetir()
        {
            // No filter and no error handling, so any database failure reaches the caller.
            return new MsSQLDatabase().GetDataTable("SELECT Id, Birim, Isim, ErpId FROM DovizIsim WITH(NOLOCK)");
        }

        /// <summary>
        /// DovizIsim Tablosundan Id ile DovizSimge Okunur.
        /// </summary>
        public static string DovizSimgeGetir(int id)
        {
            Hashtable ht = new Hashtable();
            ht["@Id"] = id;
            DataTable dt = new MsSQLDatabase().GetDataTable("SELECT DovizSimge FROM DovizIsim WITH(NOLOCK) WHERE Id = @Id", ht);
            // Returns "" when no row has the Id; a NULL DovizSimge also yields "".
            return dt.Rows.Count > 0 ? Convert.ToString(dt.Rows[0]["DovizSimge"]) : "";
        }

        /// <summary>
        /// DovizIsim Tablosundan Id ile ErpId Okunur.
        /// </summary>
        public static int DovizErpIdGetir(int id)
        {
            // 0 is returned for a missing Id, a NULL ErpId and any database error alike, since the
            // catch is empty.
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
