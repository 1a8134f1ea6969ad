/*
 * Helpers for the Kasa table: an SQL text fragment that limits a query to one SirketKodu and
 * SubeKodu, and parameterized lookups of a Kasa row's name and DovizTipi by KasaKodu. Each lookup
 * builds its own MsSQLDatabase and Hashtable, so the methods share no state.
 */
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using DataTable = System.Data.DataTable;
using System.Security.Cryptography.X509Certificates;

namespace Britevan.Center.RestApi
{
    public static class KasaIslemler
    {
        /// <summary>
        /// The two ints are written straight into the text, so the result must be appended after an
        /// existing WHERE clause. For example, 3 and 7 give " AND (SirketKodu = 3 AND SubeKodu =
        /// 7)". The columns are unqualified, so the outer query must have only one table with these
        /// names.
        /// </summary>
        public static string GetKasaGenelFilter(int sirketKodu, int subeKodu)
        {
            string KasaGenelFilter = " AND (SirketKodu = " + sirketKodu.ToString() + " AND SubeKodu = " + subeKodu.ToString() + ")";

            string sonuc = KasaGenelFilter;

            return sonuc;
        }

        /// <summary>
        /// Returns "" when no row matches, when KasaAdi is DBNull or when the query throws.
        /// </summary>
        public static string KasaAdiBul(string kasaKodu)
        {
            string sonuc = "";

            try
            {
                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@KasaKodu"] = kasaKodu;

                string sqlKomut = @"SELECT KasaAdi FROM Kasa WITH(NOLOCK) WHERE KasaKodu = @KasaKodu";

                DataTable tblDT = sql.GetDataTable(sqlKomut, ht);

                if (tblDT.Rows.Count > 0)
                {
                    DataRow row = tblDT.Rows[0];
                    sonuc = Convert.ToString(row["KasaAdi"]);
                }

            }
            catch (Exception ex)
            {

            }
            return sonuc;
        }



        /// <summary>
        /// The register's currency (Kasa.DovizTipi); 0 when the code is unknown.
        /// </summary>
        public static int KasaDovizTipi(string kasaKodu)
        {
            Hashtable ht = new Hashtable();
            ht["@KasaKodu"] = kasaKodu;
            DataTable tblDT = new MsSQLDatabase().GetDataTable("SELECT DovizTipi FROM Kasa WITH(NOLOCK) WHERE KasaKodu = @KasaKodu", ht);
            // With no try block, query errors and a DBNull DovizTipi reach the caller as
            // exceptions.
            return tblDT.Rows.Count > 0 ? Convert.ToInt32(tblDT.Rows[0]["DovizTipi"]) : 0;
        }
    }
}
