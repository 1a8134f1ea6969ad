/*
 * Static helpers for customer (cari) lookups against an SQL Server database through MsSQLDatabase;
 * most of them bind one parameter in a Hashtable, run a query and read only the first row of the
 * resulting DataTable. Two methods build WHERE-clause fragments, scoped by the SirketKodu and
 * SubeKodu of a SecurityModel, which callers append to their own queries. CariToplamBilgisi
 * combines several aggregate queries into a weighted risk total, and CariRiskKontrol hands that
 * total out through out parameters. The risk computation lets errors reach the caller, while the
 * existence and lookup methods swallow them and return defaults. The Task-returning wrappers call
 * the out-parameter versions synchronously, and SiradakiCariKod derives the next numbered code for
 * a prefix.
 */
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Kernel;
using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Britevan.Center.RestApi
{
    /// <summary>
    /// Holds no state: each method that touches the database creates its own MsSQLDatabase, so
    /// calls share nothing and can run in any order.
    /// </summary>
    public static class CariIslemler
    {
        /// <summary>
        /// Cari Kart Ekranında ki Genel Filtreyi Döndürür. Örneğin Carilerin Bulunduğu Şube
        /// Filtresi Gibi
        /// </summary>
        public static string GetCariGenelFilter(SecurityModel Security)
        {
            // The fragment starts with " AND" so it can follow an existing WHERE condition. It
            // admits rows that are global (both codes -1), company-wide (SubeKodu -1) or for the
            // caller's exact pair. Example: SirketKodu 3 and SubeKodu 7 admit (-1,-1), (3,-1) and
            // (3,7), but not (3,5) or (4,-1).
            string sqlFilter = " AND ((SirketKodu = -1 AND SubeKodu = -1) \r\n" +
                               "OR (SirketKodu = " + Security.SirketKodu.ToString() + " AND SubeKodu = -1)\r\n" +
                               "OR (SirketKodu = " + Security.SirketKodu.ToString() + " AND SubeKodu = " + Security.SubeKodu.ToString() + "))";

            string sqlSubeCariFilter = "";
            //şube cari kısıtlaması varsa ona göre sonuç dönduruyorum
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Excludes each CariKodu listed in SubeCariHaricTutulacak under the same scope
                // matching, because sqlFilter is reused inside the subquery. The outer column is
                // qualified with CariKarti, so the caller's query must include that table.
                sqlSubeCariFilter = " AND (CariKarti.CariKodu NOT IN \r\n" +
                                                "(SELECT CariKodu FROM [dbo].[SubeCariHaricTutulacak] WITH(NOLOCK) WHERE 1=1 " + sqlFilter + ")\r\n" +
                                           ")";
            }
            // Both parts begin with AND, so a caller can append the result directly after a
            // condition such as "WHERE 1=1".
            return sqlFilter + sqlSubeCariFilter;
        }

        /// <summary>
        /// Cari Grup Fiyat Tiplerindeki Filtreyi Döndürür. Örneğin Carilerin Bulunduğu Şube
        /// Filtresi Gibi
        /// </summary>
        public static string GetCariGrupGenelFilter(SecurityModel Security, string tableName)
        {
            // Same three-way scope match as GetCariGenelFilter.
            string sqlFilter = " AND ((SirketKodu = -1 AND SubeKodu = -1) \r\n" +
                               "OR (SirketKodu = " + Security.SirketKodu.ToString() + " AND SubeKodu = -1)\r\n" +
                               "OR (SirketKodu = " + Security.SirketKodu.ToString() + " AND SubeKodu = " + Security.SubeKodu.ToString() + "))";

            // Removes every character that is not a word character, dot or square bracket. For
            // example, "[dbo].[Grup Fiyat]" becomes "[dbo].[GrupFiyat]", and a null tableName
            // becomes an empty string.
            string safeTableName = Regex.Replace(tableName ?? "", @"[^\w\.\[\]]", "");

            string sqlSubeCariFilter = "";
            //şube cari kısıtlaması varsa ona göre sonuç dönduruyorum
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Same exclusion pattern as the cari filter, but on GrupKodu from the given table.
                // The outer GrupKodu is unqualified, so it binds to whichever table in the
                // caller's query has that column.
                sqlSubeCariFilter = " AND (GrupKodu NOT IN \r\n" +
                                                "(SELECT GrupKodu FROM " + safeTableName + " WITH(NOLOCK) WHERE 1=1 " + sqlFilter + ")\r\n" +
                                           ")";
            }
            return sqlFilter + sqlSubeCariFilter;
        }

        /// <summary>
        /// İlgili carinin toplam bilgilerini alır. İlgili cariye ait dosyalarda değişiklik yapmak gerekirse bu fonksyonu güncelle.
        /// </summary>
        public static CariToplamBilgiModel CariToplamBilgisi(string cariKodu)
        {
            // Every field is zeroed and every control flag cleared up front so that no value is
            // left unset.
            CariToplamBilgiModel cari = new CariToplamBilgiModel();

            cari.ToplamBorc = 0;
            cari.ToplamAlacak = 0;
            cari.Bakiye = 0;
            cari.CekAsil = 0;
            cari.CekCiro = 0;
            cari.Irsaliye = 0;
            cari.SenetAsil = 0;
            cari.SenetCiro = 0;
            cari.Siparis = 0;
            cari.Teminati = 0;
            cari.ToplamRisk = 0;
            cari.FaturaKontrol = false;
            cari.IrsaliyeKontrol = false;
            cari.SiparisKontrol = false;

            // Any database or conversion error is passed on to the caller, so a failure is never
            // mistaken for a clean account.
            try
            {
                // Both stay 0 when the customer has no CariRiskBilgisi row, so the total then
                // ignores the limit and the collateral.
                decimal riskLimiti = 0;
                decimal teminati = 0;

                // Each ratio is a percentage that defaults to 100, meaning the matching amount
                // counts in full; each is later divided by 100 to scale its amount.
                decimal bakiyeRiskOrani = 100;
                decimal teminatRiskOrani = 100;
                decimal senetAsilRiskOrani = 100;
                decimal senetCiroRiskOrani = 100;
                decimal cekAsilRiskOrani = 100;
                decimal cekCiroRiskOrani = 100;
                decimal siparisRiskOrani = 100;
                decimal irsaliyeRiskOrani = 100;

                MsSQLDatabase db = new MsSQLDatabase();

                // One parameter table serves every query below, because each of them binds only
                // @CariKodu.
                Hashtable htCariRisk = new Hashtable();
                htCariRisk["@CariKodu"] = cariKodu;

                String squery = @"SELECT * FROM CariRiskBilgisi WITH(NOLOCK) WHERE CariKodu = @CariKodu";

                DataTable dtCariRisk = db.GetDataTable(squery, htCariRisk);
                // Only the first row is read. With no row the flags stay false and the defaults
                // above apply. A NULL in any of these columns makes Convert throw, and that error
                // reaches the caller.
                if (dtCariRisk.Rows.Count > 0)
                {
                    DataRow rowCariRisk = dtCariRisk.Rows[0];
                    cari.SiparisKontrol = Convert.ToBoolean(rowCariRisk["SiparisRiskKontrol"]);
                    cari.IrsaliyeKontrol = Convert.ToBoolean(rowCariRisk["IrsaliyeRiskKontrol"]);
                    cari.FaturaKontrol = Convert.ToBoolean(rowCariRisk["FaturaRiskKontrol"]);
                    riskLimiti = Convert.ToDecimal(rowCariRisk["RiskLimiti"]);
                    teminati = Convert.ToDecimal(rowCariRisk["Teminati"]);
                    // A stored ratio of 0 is read as 100, so zero cannot remove a component from
                    // the total. Other values, including those above 100, are used as stored: 50
                    // halves the amount and 150 adds half again.
                    bakiyeRiskOrani = Convert.ToDecimal(rowCariRisk["CariHareketBakiyeRiskOrani"]) == 0 ? 100 : Convert.ToDecimal(rowCariRisk["CariHareketBakiyeRiskOrani"]);
                    teminatRiskOrani = Convert.ToDecimal(rowCariRisk["TeminatRiskOrani"]) == 0 ? 100 : Convert.ToDecimal(rowCariRisk["TeminatRiskOrani"]);
                    senetAsilRiskOrani = Convert.ToDecimal(rowCariRisk["SenetAsilRiskOrani"]) == 0 ? 100 : Convert.ToDecimal(rowCariRisk["SenetAsilRiskOrani"]);
                    senetCiroRiskOrani = Convert.ToDecimal(rowCariRisk["SenetCiroRiskOrani"]) == 0 ? 100 : Convert.ToDecimal(rowCariRisk["SenetCiroRiskOrani"]);
                    cekAsilRiskOrani = Convert.ToDecimal(rowCariRisk["CekAsilRiskOrani"]) == 0 ? 100 : Convert.ToDecimal(rowCariRisk["CekAsilRiskOrani"]);
                    cekCiroRiskOrani = Convert.ToDecimal(rowCariRisk["CekCiroRiskOrani"]) == 0 ? 100 : Convert.ToDecimal(rowCariRisk["CekCiroRiskOrani"]);
                    siparisRiskOrani = Convert.ToDecimal(rowCariRisk["SiparisRiskOrani"]) == 0 ? 100 : Convert.ToDecimal(rowCariRisk["SiparisRiskOrani"]);
                    irsaliyeRiskOrani = Convert.ToDecimal(rowCariRisk["IrsaliyeRiskOrani"]) == 0 ? 100 : Convert.ToDecimal(rowCariRisk["IrsaliyeRiskOrani"]);
                }

                // Six sums follow, each wrapped in ISNULL so that no matching rows gives 0 rather
                // than NULL. The cek and senet sums are keyed on VerenKod, split by the AsilCiro
                // codes shown and restricted to SonDurum 'B'.
                squery = @"select ISNULL(SUM(Tutar),0) from Cek WITH(NOLOCK) WHERE VerenKod = @CariKodu AND AsilCiro = 'A' AND SonDurum = 'B'";
                DataTable dtCekAsil = db.GetDataTable(squery, htCariRisk);

                squery = @"select ISNULL(SUM(Tutar),0) from Cek WITH(NOLOCK) WHERE VerenKod = @CariKodu AND AsilCiro = 'C' AND SonDurum = 'B'";
                DataTable dtCekCiro = db.GetDataTable(squery, htCariRisk);

                squery = @"select ISNULL(SUM(Tutar),0) from Senet WITH(NOLOCK) WHERE VerenKod = @CariKodu AND AsilCiro = 'A' AND SonDurum = 'B'";
                DataTable dtSenetAsil = db.GetDataTable(squery, htCariRisk);

                squery = @"select ISNULL(SUM(Tutar),0) from Senet WITH(NOLOCK) WHERE VerenKod = @CariKodu AND AsilCiro = 'C' AND SonDurum = 'B'";
                DataTable dtSenetCiro = db.GetDataTable(squery, htCariRisk);

                // The Siparis and Fatura totals use GenelToplam filtered by the type codes shown;
                // the Fatura sum feeds the Irsaliye component.
                squery = @"select ISNULL(SUM(GenelToplam),0) from Siparis WITH(NOLOCK) WHERE CariKodu = @CariKodu AND SiparisTip = '6'";
                DataTable dtSiparis = db.GetDataTable(squery, htCariRisk);

                squery = @"select ISNULL(SUM(GenelToplam),0) from Fatura WITH(NOLOCK) WHERE CariKodu = @CariKodu AND FaturaTip = '3'";
                DataTable dtIrsaliye = db.GetDataTable(squery, htCariRisk);

                // An aggregate with no GROUP BY returns one row, so these checks pass whenever the
                // query succeeds. Each amount is scaled by its ratio: a cek total of 5000 with
                // CekAsilRiskOrani 40 gives 5000 * 0.4 = 2000.
                if (dtCekAsil.Rows.Count > 0)
                {
                    DataRow row = dtCekAsil.Rows[0];
                    cari.CekAsil = Convert.ToDecimal(row[0]) * (cekAsilRiskOrani / 100);
                }

                if (dtCekCiro.Rows.Count > 0)
                {
                    DataRow row = dtCekCiro.Rows[0];
                    cari.CekCiro = Convert.ToDecimal(row[0]) * (cekCiroRiskOrani / 100);
                }

                if (dtSenetAsil.Rows.Count > 0)
                {
                    DataRow row = dtSenetAsil.Rows[0];
                    cari.SenetAsil = Convert.ToDecimal(row[0]) * (senetAsilRiskOrani / 100);
                }

                if (dtSenetCiro.Rows.Count > 0)
                {
                    DataRow row = dtSenetCiro.Rows[0];
                    cari.SenetCiro = Convert.ToDecimal(row[0]) * (senetCiroRiskOrani / 100);
                }

                if (dtSiparis.Rows.Count > 0)
                {
                    DataRow row = dtSiparis.Rows[0];
                    cari.Siparis = Convert.ToDecimal(row[0]) * (siparisRiskOrani / 100);
                }

                if (dtIrsaliye.Rows.Count > 0)
                {
                    DataRow row = dtIrsaliye.Rows[0];
                    cari.Irsaliye = Convert.ToDecimal(row[0]) * (irsaliyeRiskOrani / 100);
                }

                // If either SUM is NULL, their difference is NULL and ISNULL turns Bakiye into 0.
                squery = @"SELECT 
                          	ISNULL(SUM(Borc), 0)AS ToplamBorc,
                          	ISNULL(SUM(Alacak), 0) AS ToplamAlacak,
                          	ISNULL(SUM(Borc) - SUM(Alacak), 0) AS Bakiye
                          FROM CariHareket WITH(NOLOCK) 
                          WHERE CariKodu = @CariKodu";

                DataTable dtCariHareket = db.GetDataTable(squery, htCariRisk);
                if (dtCariHareket.Rows.Count > 0)
                {
                    // One ratio scales debit, credit and balance alike; for example, 80 turns a
                    // balance of 10000 into 8000.
                    decimal bakiyeRiskOraniData = bakiyeRiskOrani / (decimal)100;

                    DataRow rowCariHareket = dtCariHareket.Rows[0];
                    cari.ToplamBorc = Convert.ToDecimal(rowCariHareket["ToplamBorc"]) * bakiyeRiskOraniData;
                    cari.ToplamAlacak = Convert.ToDecimal(rowCariHareket["ToplamAlacak"]) * bakiyeRiskOraniData;
                    cari.Bakiye = Convert.ToDecimal(rowCariHareket["Bakiye"]) * bakiyeRiskOraniData;
                    // The collateral is made negative so that it lowers the total. It is set only
                    // in this branch, together with the movement totals.
                    cari.Teminati = -1 * (teminati * (teminatRiskOrani / 100));
                }

                // A positive result means the weighted exposure exceeds the limit. Example: Bakiye
                // 10000, RiskLimiti 8000, Teminati 1000 at 100% (giving -1000), CekAsil 2000 and
                // all else 0 gives 10000 - 8000 - 1000 + 2000 = 3000.
                cari.ToplamRisk = cari.Bakiye - riskLimiti + cari.Teminati + cari.CekAsil
                                + cari.CekCiro + cari.SenetAsil + cari.SenetCiro + cari.Siparis + cari.Irsaliye;

            }
            catch (Exception)
            {
                throw;
            }
            return cari;
        }

        /// <summary>
        /// <para>İlgili Carinin Risk Uyarılarını İçerel Olarak Döndürür.</para>
        /// </summary>
        public static void CariRiskKontrol(string cariKodu, out bool siparisKontrol, out bool irsaliyeKontrol, out bool faturaKontrol, out decimal riskToplam)
        {
            siparisKontrol = false;
            irsaliyeKontrol = false;
            faturaKontrol = false;
            riskToplam = 0;

            // All four outputs come from the same computation, so an error there propagates
            // instead of reporting the zero or false defaults.
            CariToplamBilgiModel cariDeger = CariToplamBilgisi(cariKodu);

            // The three flags come straight from CariRiskBilgisi and are false for a customer with
            // no row there.
            siparisKontrol = cariDeger.SiparisKontrol;
            irsaliyeKontrol = cariDeger.IrsaliyeKontrol;
            faturaKontrol = cariDeger.FaturaKontrol;
            riskToplam = cariDeger.ToplamRisk;
        }

        /// <summary>
        /// Cari Kodu Üzerinden Cari Adını Bulur
        /// </summary>
        public static string CariAdiBul(string cariKodu)
        {
            // Returns "" when the code is missing and also when the query fails, since the catch
            // below is empty. A NULL CariIsim also yields "" through Convert.ToString.
            string carAdi = "";

            try
            {
                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable ht = new Hashtable();
                ht["@CariKodu"] = cariKodu;

                String squery = @"SELECT 
                                    CariIsim
                                 FROM CariKarti WITH(NOLOCK)
                                 WHERE CariKodu = @CariKodu ";

                DataTable dt = db.GetDataTable(squery, ht);
                // If CariKodu matches more than one row, only the first is read.
                if (dt.Rows.Count > 0)
                {
                    DataRow rowCari = dt.Rows[0];
                    carAdi = Convert.ToString(rowCari["CariIsim"]);
                }
            }
            catch (Exception)
            {
            }

            return carAdi;
        }

        /// <summary>
        /// Cari Kodunun Var Olup Olmadığını Söyler
        /// </summary>
        public static bool CariKoduKontrol(string cariKodu)
        {
            // false covers both a missing code and any database error, so a failed query reads as
            // "does not exist".
            bool data = false;

            try
            {
                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable ht = new Hashtable();
                ht["@CariKodu"] = cariKodu;

                String squery = @"SELECT 
                                    CariKodu
                                 FROM CariKarti WITH(NOLOCK)
                                 WHERE CariKodu = @CariKodu ";

                DataTable dt = db.GetDataTable(squery, ht);
                if (dt.Rows.Count > 0)
                {
                    data = true;
                }
            }
            catch (Exception)
            {
            }

            return data;
        }

        /// <summary>
        /// Plasiyer Kodunun Var Olup Olmadığını Söyler
        /// </summary>
        public static bool PlasiyerKoduKontrol(string plasiyerKodu)
        {
            // Same contract as CariKoduKontrol, checked against the Plasiyer table: false when
            // there is no row or on any error.
            bool data = false;

            try
            {
                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable ht = new Hashtable();
                ht["@PlasiyerKodu"] = plasiyerKodu;

                String squery = @"SELECT 
                                    PlasiyerKodu
                                 FROM Plasiyer WITH(NOLOCK)
                                 WHERE PlasiyerKodu = @PlasiyerKodu ";

                DataTable dt = db.GetDataTable(squery, ht);
                if (dt.Rows.Count > 0)
                {
                    data = true;
                }
            }
            catch (Exception)
            {
            }

            return data;
        }

        /// <summary>
        /// Proje kodunun Var Olup Olmadığını Söyler
        /// </summary>
        public static bool ProjeKoduKontrol(string projeKodu)
        {
            // Same contract, checked against the Proje table.
            bool data = false;

            try
            {
                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable ht = new Hashtable();
                ht["@ProjeKodu"] = projeKodu;

                String squery = @"SELECT 
                                    ProjeKodu
                                 FROM Proje WITH(NOLOCK)
                                 WHERE ProjeKodu = @ProjeKodu ";

                DataTable dt = db.GetDataTable(squery, ht);
                if (dt.Rows.Count > 0)
                {
                    data = true;
                }
            }
            catch (Exception)
            {
            }

            return data;
        }

        /// <summary>
        /// E-Fatura Mükellef kontrolü yapar.
        /// </summary>
        public static void EFaturaMukellefKontrol(int sirketKodu, int subeKodu, string vergiNo, out bool mukellef, out string unvan, out string alias, out string type)
        {
            // These defaults remain when the number is not found or when any step fails, including
            // the parameter read.
            mukellef = false;
            unvan = string.Empty;
            alias = string.Empty;
            type = string.Empty;

            try
            {
                // The parameter read blocks on Result; if it fails, control jumps to the empty
                // catch and the lookup below never runs.
                ParametreIslemleri islemler = new ParametreIslemleri();
                EFaturaParametre eFaturaParametre = islemler.EFaturaParametreOku(sirketKodu, subeKodu).Result;

                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable ht = new Hashtable();
                ht["@IDENTIFIER"] = vergiNo;
                String squery = @"SELECT * FROM EFaturaMukellef WITH(NOLOCK) WHERE IDENTIFIER = @IDENTIFIER";

                DataTable dt = db.GetDataTable(squery, ht);
                // A match sets mukellef and copies TITLE, ALIAS and TYPE from the first row; NULL
                // columns become "".
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    mukellef = true;
                    unvan = Convert.ToString(row["TITLE"]);
                    alias = Convert.ToString(row["ALIAS"]);
                    type = Convert.ToString(row["TYPE"]);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// İlgili Cari Bilgisini Geri Döndürür
        /// </summary>
        public static CariModel CariOku(string cariKodu)
        {
            // With no matching row the caller gets a new, empty CariModel rather than null; null
            // comes back only when the query or a conversion fails.
            CariModel data = new CariModel();
            try
            {
                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable ht = new Hashtable();
                ht["@CariKodu"] = cariKodu;

                // The LEFT JOIN keeps customers that have no CariKartiEk row. For them ISNULL
                // gives KVKKTipi 0, and KVKKBelgeNo arrives as NULL, which is read as "".
                String squery = @"SELECT 
                                      CariKarti.CariKodu,
                                      CariKarti.CariIsim,
                                      CariKarti.CariTelefon,
                                      CariKarti.CariIl,
                                      CariKarti.CariIlce,
                                      CariKarti.UlkeKodu,
                                      CariKarti.CariTipi,
                                      CariKarti.GrupKodu,
                                      CariKarti.Kod1,
                                      CariKarti.Kod2,
                                      CariKarti.Kod3,
                                      CariKarti.Kod4,
                                      CariKarti.Kod5,
                                      CariKarti.CariAdres,
                                      CariKarti.VergiDairesi,
                                      CariKarti.VergiNumarasi,
                                      CariKarti.TcKimlikNo,
                                      CariKarti.Faks,
                                      CariKarti.IskontoOrani,
                                      CariKarti.VadeGunu,
                                      CariKarti.Acik1,
                                      CariKarti.Acik2,
                                      CariKarti.Acik3,
                                      CariKarti.Web,
                                      CariKarti.FiyatKodu,
                                      CariKarti.SatisFiyatAlani,
                                      CariKarti.DovizliCari,
                                      CariKarti.DovizTipi,
                                      CariKarti.PlasiyerKodu,
                                      CariKarti.Email,
                                      CariKarti.PostaKodu,
                                      ISNULL(CariKartiEk.KVKKTipi, 0) AS KVKKTipi,
                                      CariKartiEk.KVKKBelgeNo
                                 FROM CariKarti WITH(NOLOCK) LEFT JOIN CariKartiEk WITH(NOLOCK) ON CariKarti.CariKodu = CariKartiEk.CariKodu
                                WHERE CariKarti.CariKodu = @CariKodu";

                DataTable dt = db.GetDataTable(squery, ht);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    data.CariKodu = Convert.ToString(row["CariKodu"]);
                    data.CariIsim = Convert.ToString(row["CariIsim"]);
                    data.CariTelefon = Convert.ToString(row["CariTelefon"]);
                    data.CariIl = Convert.ToString(row["CariIl"]);
                    data.CariIlce = Convert.ToString(row["CariIlce"]);
                    data.UlkeKodu = Convert.ToString(row["UlkeKodu"]);
                    data.CariTipi = Convert.ToString(row["CariTipi"]);
                    data.GrupKodu = Convert.ToString(row["GrupKodu"]);
                    data.Kod1 = Convert.ToString(row["Kod1"]);
                    data.Kod2 = Convert.ToString(row["Kod2"]);
                    data.Kod3 = Convert.ToString(row["Kod3"]);
                    data.Kod4 = Convert.ToString(row["Kod4"]);
                    data.Kod5 = Convert.ToString(row["Kod5"]);
                    data.CariAdres = Convert.ToString(row["CariAdres"]);
                    data.VergiDairesi = Convert.ToString(row["VergiDairesi"]);
                    data.VergiNumarasi = Convert.ToString(row["VergiNumarasi"]);
                    data.TcKimlikNo = Convert.ToString(row["TcKimlikNo"]);
                    data.Faks = Convert.ToString(row["Faks"]);
                    // A NULL discount becomes "" through Convert.ToString, so it maps to 0 instead
                    // of throwing.
                    data.IskontoOrani = String.IsNullOrEmpty(Convert.ToString(row["IskontoOrani"])) ? 0 : Convert.ToDecimal(row["IskontoOrani"]);
                    // Same NULL guard for VadeGunu. A value outside the Int16 range, such as
                    // 40000, throws OverflowException, and the whole result then becomes null.
                    data.VadeGunu = String.IsNullOrEmpty(Convert.ToString(row["VadeGunu"])) ? Convert.ToInt16("0") : Convert.ToInt16(row["VadeGunu"]);
                    data.Acik1 = Convert.ToString(row["Acik1"]);
                    data.Acik2 = Convert.ToString(row["Acik2"]);
                    data.Acik3 = Convert.ToString(row["Acik3"]);
                    data.Web = Convert.ToString(row["Web"]);
                    data.FiyatKodu = Convert.ToString(row["FiyatKodu"]);
                    // DovizliCari has no NULL guard, so a NULL there throws and the method returns
                    // null.
                    data.DovizliCari = Convert.ToBoolean(row["DovizliCari"]);
                    data.PlasiyerKodu = Convert.ToString(row["PlasiyerKodu"]);
                    data.KVKKTipi = Convert.ToInt32(row["KVKKTipi"]);
                    data.KVKKBelgeNo = Convert.ToString(row["KVKKBelgeNo"]);                   
                    data.Email = Convert.ToString(row["Email"]);
                    data.PostaKodu = Convert.ToString(row["PostaKodu"]);
                }
            }
            catch (Exception)
            {
                // Discards any partly filled model, so callers never receive half-read data.
                data = null;
            }

            return data;
        }

        /// <summary>
        /// E-İrsaliye Mükellef kontrolü yapar.
        /// </summary>
        public static void EIrsaliyeMukellefKontrol(string vergiNo, out bool mukellef, out string unvan, out string alias, out string type)
        {
            // Same contract as EFaturaMukellefKontrol, but matched on vkntckn in EIrsaliyeMukellef
            // and with no parameter read first.
            mukellef = false;
            unvan = string.Empty;
            alias = string.Empty;
            type = string.Empty;

            try
            {
                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable ht = new Hashtable();
                ht["@vkntckn"] = vergiNo;
                String squery = @"SELECT * FROM EIrsaliyeMukellef WITH(NOLOCK) WHERE vkntckn = @vkntckn";

                DataTable dt = db.GetDataTable(squery, ht);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    mukellef = true;
                    // Here the title comes from the name column, whereas the e-fatura table
                    // supplies it from TITLE.
                    unvan = Convert.ToString(row["name"]);
                    alias = Convert.ToString(row["alias"]);
                    type = Convert.ToString(row["type"]);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Plasiyer Açıklamasını Dönüyor
        /// </summary>
        public static String PlasiyerAciklama(string plasiyerKodu)
        {
            // Stays "" for an unknown code, a NULL description or any error.
            string data = "";
            try
            {
                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable ht = new Hashtable();
                ht["@PlasiyerKodu"] = plasiyerKodu;

                String squery = @"SELECT 
                                    PlasiyerAciklama
                                 FROM Plasiyer WITH(NOLOCK)
                                 WHERE PlasiyerKodu = @PlasiyerKodu";

                DataTable dt = db.GetDataTable(squery, ht);
                if (dt.Rows.Count > 0)
                {
                    // Reads by position, so the query must keep PlasiyerAciklama as its first
                    // column.
                    data = Convert.ToString(dt.Rows[0][0]);
                }
            }
            catch (Exception)
            {
            }

            return data;
        }

        /// <summary>
        /// E-Fatura Mükellef kontrolü, sonuçları tek değer olarak.
        /// </summary>
        public static Task<(bool mukellef, string unvan, string alias, string type)> EFaturaMukellefKontrol(int sirketKodu, int subeKodu, string vergiNo)
        {
            // The lookup runs synchronously before the task exists, so the returned task is
            // already completed and awaiting it never yields.
            EFaturaMukellefKontrol(sirketKodu, subeKodu, vergiNo, out bool mukellef, out string unvan, out string alias, out string type);
            return Task.FromResult((mukellef, unvan, alias, type));
        }

        /// <summary>
        /// E-İrsaliye Mükellef kontrolü, sonuçları tek değer olarak.
        /// </summary>
        public static Task<(bool mukellef, string unvan, string alias, string type)> EIrsaliyeMukellefKontrol(string vergiNo)
        {
            // Same synchronous wrapping, here for the e-irsaliye lookup.
            EIrsaliyeMukellefKontrol(vergiNo, out bool mukellef, out string unvan, out string alias, out string type);
            return Task.FromResult((mukellef, unvan, alias, type));
        }

        /// <summary>
        /// The next customer code of a prefix: the prefix and a number one above the highest in use, 15 characters long.
        /// </summary>
        public static async Task<string> SiradakiCariKod(string onEk)
        {
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable ht = new Hashtable();
            // The trailing % makes LIKE match every code that starts with the prefix; a % or _
            // inside the prefix also acts as a wildcard.
            ht["@OnEk"] = onEk + "%";
            DataTable dt = await db.GetDataTable("SELECT CariKodu FROM CariKarti WITH(NOLOCK) WHERE CariKodu LIKE @OnEk", ht);
            long son = 0;
            foreach (DataRow row in dt.Rows)
            {
                // Keeps the largest numeric suffix. A remainder that is not a whole number is
                // skipped, and a value no larger than son, such as a negative one, never lowers
                // it.
                if (long.TryParse(Convert.ToString(row["CariKodu"]).Substring(onEk.Length), out long sayi) && sayi > son) son = sayi;
            }
            // Example: prefix "M" with codes "M00000000000041", "M00000000000007" and "MX1" gives
            // son 41 and the result "M00000000000042" (14 padded digits). With no matches son
            // stays 0 and the suffix is 1. PadLeft never truncates, so a longer number gives more
            // than 15 characters, and a prefix longer than 15 makes the width negative and throws.
            return onEk + (son + 1).ToString().PadLeft(15 - onEk.Length, '0');
        }
    }
}
