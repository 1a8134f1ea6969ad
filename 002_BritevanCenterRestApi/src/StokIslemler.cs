/*
 * Builds SQL filter fragments that limit stock cards and groups to the caller's company and branch
 * scope, and runs parameterized lookups on StokKarti, StokKartiEk, Barkodlar, StokSeri and
 * StokHareket. The filter methods only join text from SecurityModel's SirketKodu and SubeKodu, and
 * callers append the result after their own WHERE clause. The synchronous lookups catch any
 * exception and return a default (false, "", 0 or null). The async lookups await GetDataTable and
 * let exceptions propagate. Each call creates its own MsSQLDatabase and Hashtable, so nothing is
 * shared between calls.
 */
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Stok;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using DataTable = System.Data.DataTable;
using System.Security.Cryptography.X509Certificates;

namespace Britevan.Center.RestApi
{
    public static class StokIslemler
    {
        /// <summary>
        /// A card is visible when it is global (both codes -1), when it belongs to the caller's
        /// company for every branch (SubeKodu -1), or when it matches the caller's exact company
        /// and branch. With SirketKodu 5 and SubeKodu 2, the pairs (-1,-1), (5,-1) and (5,2) match,
        /// but (5,3) and (6,-1) do not.
        /// </summary>
        public static string GetStokGenelFilter(SecurityModel Security)
        {
            string stokGenelFilter = " AND ((StokKarti.SirketKodu = -1 AND StokKarti.SubeKodu = -1) \r\n" +
                                 "                               OR (StokKarti.SirketKodu = " + Security.SirketKodu.ToString() + " AND StokKarti.SubeKodu = -1)\r\n" +
                                                               "                               OR (StokKarti.SirketKodu = " + Security.SirketKodu.ToString() + " AND StokKarti.SubeKodu = " + Security.SubeKodu.ToString() + "))";

            string BirikimDisi = "";
            if (!string.IsNullOrEmpty(stokGenelFilter))
            {
                // The same scope rule is reapplied to SubeStokHaricTutulacak by swapping the
                // StokKarti. prefix. Any stock code listed there within the caller's scope is
                // removed from the results. For example, a row (5,-1,'X') hides card X for every
                // branch of company 5.
                BirikimDisi = " AND (StokKarti.StokKodu NOT IN \r\n" +
                                                                 "                                                (SELECT StokKodu FROM [dbo].[SubeStokHaricTutulacak] WITH(NOLOCK) WHERE 1=1 " + stokGenelFilter.Replace("StokKarti.", "SubeStokHaricTutulacak.") + ")\r\n" +
                                             "                                           )";
            }

            // The fragment qualifies columns as StokKarti, so the outer query must use that name
            // or alias for the card table.
            string Filtre = stokGenelFilter + BirikimDisi;

            return Filtre;
        }



        /// <summary>
        /// Uses the same three-way scope rule as GetStokGenelFilter, with unqualified columns.
        /// GrupKodu values found in tableName within that scope are excluded from the outer query.
        /// tableName is inserted into the text as given. Inside the subquery, the unqualified
        /// SirketKodu and SubeKodu bind to tableName's own columns first.
        /// </summary>
        public static string GetStokGrupGenelFilter(SecurityModel Security, string tableName)
        {
            string stokGenelFilter = " AND ((SirketKodu = -1 AND SubeKodu = -1) \r\n" +
                                  "                               OR (SirketKodu = " + Security.SirketKodu.ToString() + " AND SubeKodu = -1)\r\n" +
                                                               "                               OR (SirketKodu = " + Security.SirketKodu.ToString() + " AND SubeKodu = " + Security.SubeKodu.ToString() + "))";

            string BirikimDisi = "";
            if (!string.IsNullOrEmpty(stokGenelFilter))
            {
                BirikimDisi = " AND (GrupKodu NOT IN \r\n" +
                                                                 "                                                (SELECT GrupKodu FROM " + tableName + " WITH(NOLOCK) WHERE 1=1 " + stokGenelFilter + ")\r\n" +
                                             "                                           )";
            }

            string Filtre = stokGenelFilter + BirikimDisi;

            return Filtre;
        }

        /// <summary>
        /// Finds cards whose StokKodu or any of Barkod1-3 equals the input, so a barcode can be
        /// passed instead of a code. The first returned row decides. The result is true when the
        /// relevant flag equals "E": CikisSeri for SatisFaturasi and SatisIrsaliyesi, GirisSeri for
        /// AlisFaturasi and AlisIrsaliyesi, and either flag for DepolarArasiTransfer. Any other
        /// FaturaTip, an unknown code or a thrown query gives false.
        /// </summary>
        public static bool SeriKontrol(FaturaTip faturaTipi, string stokKodu)
        {
            bool sonuc = false;
            try
            {
                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@StokKodu"] = stokKodu;
                // The same input is bound under four names, one for each column compared in the
                // WHERE clause.
                ht["@Barkod1"] = stokKodu;
                ht["@Barkod2"] = stokKodu;
                ht["@Barkod3"] = stokKodu;

                string sqlKomut = @"SELECT StokKodu, StokAdi, GirisSeri, CikisSeri, SeriBakiye, SeriMiktar 
                                    FROM StokKarti WITH(NOLOCK) WHERE StokKodu = @StokKodu OR Barkod1 = @Barkod1 OR Barkod2 = @Barkod2 OR Barkod3 = @Barkod3";

                DataTable tblDT = sql.GetDataTable(sqlKomut, ht);

                if (tblDT.Rows.Count > 0)
                {
                    DataRow row = tblDT.Rows[0];
                 
                    string tStokAdi = Convert.ToString(row["StokAdi"]);
                    string tGirisSeri = Convert.ToString(row["GirisSeri"]);
                    string tCikisSeri = Convert.ToString(row["CikisSeri"]);

                    switch (faturaTipi)
                    {
                        case FaturaTip.SatisFaturasi:
                            sonuc = tCikisSeri == "E";
                            break;
                        case FaturaTip.AlisFaturasi:
                            sonuc = tGirisSeri == "E";
                            break;
                        case FaturaTip.SatisIrsaliyesi:
                            sonuc = tCikisSeri == "E";
                            break;
                        case FaturaTip.AlisIrsaliyesi:
                            sonuc = tGirisSeri == "E";
                            break;
                        case FaturaTip.DepolarArasiTransfer:
                            sonuc = tCikisSeri == "E" || tGirisSeri == "E";
                            break;
                    }
                }

            }
            catch (Exception ex)
            {

            }
            return sonuc;
        }

        /// <summary>
        /// Matches StokKodu exactly, without the barcode fallback that SeriKontrol uses. It returns
        /// "" for an unknown code, a DBNull name or a failed query.
        /// </summary>
        public static string StokAdiBul(string stokKodu)
        {
            string sonuc = "";
            try
            {
                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@StokKodu"] = stokKodu;

                string sqlKomut = @"SELECT 
                                    StokAdi
                                 FROM StokKarti WITH(NOLOCK)
                                 WHERE StokKodu = @StokKodu ";

                DataTable tblDT = sql.GetDataTable(sqlKomut, ht);

                if (tblDT.Rows.Count > 0)
                {
                    DataRow row = tblDT.Rows[0];

                    sonuc = Convert.ToString(row["StokAdi"]);
                }

            }
            catch (Exception ex)
            {

            }
            return sonuc;
        }

        /// <summary>
        /// Tests only that the code exists. It does not look at Aktif, which StokDurum reads
        /// separately.
        /// </summary>
        public static bool StokKoduKontrol(string stokKodu)
        {
            bool sonuc = false;
            try
            {
                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@StokKodu"] = stokKodu;

                string sqlKomut = @"SELECT 
                                    StokKodu
                                 FROM StokKarti WITH(NOLOCK)
                                 WHERE StokKodu = @StokKodu ";

                DataTable tblDT = sql.GetDataTable(sqlKomut, ht);

                if (tblDT.Rows.Count > 0)
                {
                    sonuc = true;
                }

            }
            catch (Exception ex)
            {

            }
            return sonuc;
        }

        public static StokKartiEkDTO StokKartiEkOku(string stokKodu)
        {
            StokKartiEkDTO sonuc = null;

            try
            {

                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@StokKodu"] = stokKodu;

                string sqlKomut = @"SELECT *
                                 FROM StokKartiEk WITH(NOLOCK)
                                 WHERE StokKodu = @StokKodu";

                DataTable tblDT = sql.GetDataTable(sqlKomut, ht);

                // Select is lazy, so FirstOrDefault converts only the first row. Later rows, if
                // any, are never read.
                sonuc= tblDT.AsEnumerable().Select(d =>
                  new StokKartiEkDTO()
                  {
                      StokKodu = Convert.ToString(d["StokKodu"]),
                      KullaniciTanimliAlfaSaha1 = Convert.ToString(d["KullaniciTanimliAlfaSaha1"]),
                      KullaniciTanimliAlfaSaha2 = Convert.ToString(d["KullaniciTanimliAlfaSaha2"]),
                      KullaniciTanimliAlfaSaha3 = Convert.ToString(d["KullaniciTanimliAlfaSaha3"]),
                      KullaniciTanimliAlfaSaha4 = Convert.ToString(d["KullaniciTanimliAlfaSaha4"]),
                      KullaniciTanimliAlfaSaha5 = Convert.ToString(d["KullaniciTanimliAlfaSaha5"]),
                      KullaniciTanimliAlfaSaha6 = Convert.ToString(d["KullaniciTanimliAlfaSaha6"]),
                      KullaniciTanimliAlfaSaha7 = Convert.ToString(d["KullaniciTanimliAlfaSaha7"]),
                      KullaniciTanimliAlfaSaha8 = Convert.ToString(d["KullaniciTanimliAlfaSaha8"]),
                      KullaniciTanimliAlfaSaha9 = Convert.ToString(d["KullaniciTanimliAlfaSaha9"]),
                      KullaniciTanimliNumericSaha1 = Convert.ToDouble(d["KullaniciTanimliNumericSaha1"]),
                      KullaniciTanimliNumericSaha2 = Convert.ToDouble(d["KullaniciTanimliNumericSaha2"]),
                      KullaniciTanimliNumericSaha3 = Convert.ToDouble(d["KullaniciTanimliNumericSaha3"]),
                      KullaniciTanimliNumericSaha4 = Convert.ToDouble(d["KullaniciTanimliNumericSaha4"]),
                      KullaniciTanimliNumericSaha5 = Convert.ToDouble(d["KullaniciTanimliNumericSaha5"]),
                      KullaniciTanimliNumericSaha6 = Convert.ToDouble(d["KullaniciTanimliNumericSaha6"]),
                      KullaniciTanimliNumericSaha7 = Convert.ToDouble(d["KullaniciTanimliNumericSaha7"]),
                      KullaniciTanimliNumericSaha8 = Convert.ToDouble(d["KullaniciTanimliNumericSaha8"]),
                      KullaniciTanimliNumericSaha9 = Convert.ToDouble(d["KullaniciTanimliNumericSaha9"]),

                      GTIP = Convert.ToString(d["GTIP"]),
                      Mensei=Convert.ToString(d["Mensei"])

                  }).FirstOrDefault();

            }
            catch (Exception ex)
            {

            }

            return sonuc;
        }

        /// <summary>
        /// Returns 0 for an unknown code, for a DBNull price (the conversion throws and is caught)
        /// or for a failed query. In these cases the result cannot be told apart from a real price
        /// of 0.
        /// </summary>
        public static decimal StokSatisFiyat1Bul(string stokKodu)
        {
            decimal sonuc = 0;
            try
            {
                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@StokKodu"] = stokKodu;

                string sqlKomut = @"SELECT 
                                    SatisFiyat1
                                 FROM StokKarti WITH(NOLOCK)
                                 WHERE StokKodu = @StokKodu ";

                DataTable tblDT = sql.GetDataTable(sqlKomut, ht);

                if (tblDT.Rows.Count > 0)
                {
                    DataRow row = tblDT.Rows[0];

                    sonuc = Convert.ToDecimal(row["SatisFiyat1"]);
                }

            }
            catch (Exception ex)
            {

            }
            return sonuc;        
        }

        /// <summary>
        /// Returns false for an unknown code or an error, so a missing card looks the same as an
        /// inactive one.
        /// </summary>
        public static bool StokDurum(string stokKodu)
        {
            bool sonuc = false;
            try
            {
                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@StokKodu"] = stokKodu;

                string sqlKomut = @"SELECT 
                                    Aktif
                                 FROM StokKarti WITH(NOLOCK)
                                 WHERE StokKodu = @StokKodu ";

                DataTable tblDT = sql.GetDataTable(sqlKomut, ht);

                if (tblDT.Rows.Count > 0)
                {
                    // Reads the column at index 0, which is Aktif because it is the only selected
                    // column. Putting another column before it would change what is read.
                    sonuc = Convert.ToBoolean(tblDT.Rows[0][0]);
                }

            }
            catch (Exception ex)
            {

            }
            return sonuc;
        }

        /// <summary>
        /// The stock code a barcode belongs to (a card's Barkod1-3 or the Barkodlar table); "" when none.
        /// </summary>
        public static async Task<string> BarkodtanStokKoduBul(string barkod)
        {
            // UNION removes duplicate codes, but the query has no ORDER BY. If StokKarti and
            // Barkodlar map the barcode to different codes, which code comes back depends on the
            // order the server returns rows.
            MsSQLDatabase sql = new MsSQLDatabase();
            Hashtable ht = new Hashtable();
            ht["@Barkod"] = barkod;

            string sqlKomut = @"SELECT StokKodu FROM StokKarti WITH(NOLOCK) WHERE Barkod1 = @Barkod OR Barkod2 = @Barkod OR Barkod3 = @Barkod
                                 UNION SELECT StokKodu FROM Barkodlar WITH(NOLOCK) WHERE Barkod = @Barkod";

            DataTable tblDT = await sql.GetDataTable(sqlKomut, ht);
            return tblDT.Rows.Count > 0 ? Convert.ToString(tblDT.Rows[0]["StokKodu"]) : "";
        }

        /// <summary>
        /// The stock code of a serial number recorded in StokSeri; "" when the serial is unknown.
        /// </summary>
        public static async Task<string> SeridenStokKoduBul(string seriNo)
        {
            // If a serial number appears on several StokSeri rows, the code from the first
            // returned row is used. The query has no ORDER BY.
            MsSQLDatabase sql = new MsSQLDatabase();
            Hashtable ht = new Hashtable();
            ht["@SeriNo"] = seriNo;

            string sqlKomut = @"SELECT StokKodu FROM StokSeri WITH(NOLOCK) WHERE SeriNo = @SeriNo AND StokKodu IS NOT NULL";

            DataTable tblDT = await sql.GetDataTable(sqlKomut, ht);
            return tblDT.Rows.Count > 0 ? Convert.ToString(tblDT.Rows[0]["StokKodu"]) : "";
        }

        /// <summary>
        /// Balance of a stock code over its approved movements: inputs (G) less outputs (C), free goods included.
        /// </summary>
        public static async Task<decimal> StokBakiye(string stokKodu)
        {
            // Only rows with Onay = 1 count. Every GCKod other than 'G' is subtracted. For
            // example, a G row with Miktar 10 and MalFazlasi 2 plus a C row with Miktar 5 gives 12
            // - 5 = 7.
            MsSQLDatabase sql = new MsSQLDatabase();
            Hashtable ht = new Hashtable();
            ht["@StokKodu"] = stokKodu;

            // ISNULL turns the NULL sum of a code with no approved rows into 0. A row where Miktar
            // or MalFazlasi is NULL adds NULL, and SUM skips it.
            string sqlKomut = @"SELECT 
                                    ISNULL(SUM(CASE WHEN GCKod = 'G' THEN Miktar + MalFazlasi ELSE -(Miktar + MalFazlasi) END), 0) AS Bakiye
                                 FROM StokHareket WITH(NOLOCK)
                                 WHERE StokKodu = @StokKodu AND Onay = 1";

            DataTable tblDT = await sql.GetDataTable(sqlKomut, ht);
            // An aggregate without GROUP BY always returns one row, so for this query the count
            // check always passes.
            return tblDT.Rows.Count > 0 ? Convert.ToDecimal(tblDT.Rows[0]["Bakiye"]) : 0;
        }

        /// <summary>
        /// The sales VAT rate of a stock card; 0 when the code is unknown.
        /// </summary>
        public static async Task<decimal> StokSatisKdvBul(string stokKodu)
        {
            // With no try block, a query error or a DBNull SatisKdvOran reaches the caller as an
            // exception. An unknown code returns 0.
            MsSQLDatabase sql = new MsSQLDatabase();
            Hashtable ht = new Hashtable();
            ht["@StokKodu"] = stokKodu;

            string sqlKomut = @"SELECT 
                                    SatisKdvOran
                                 FROM StokKarti WITH(NOLOCK)
                                 WHERE StokKodu = @StokKodu ";

            DataTable tblDT = await sql.GetDataTable(sqlKomut, ht);
            return tblDT.Rows.Count > 0 ? Convert.ToDecimal(tblDT.Rows[0]["SatisKdvOran"]) : 0;
        }
    }
}
