/*
 * Looks up bank accounts, banks and bank branches by code, and gives the integer values that
 * BankaHesapTip stores in BankaHesap.HesapTipi. Each method builds a Hashtable of named
 * parameters, runs one single-table query through a new MsSQLDatabase, and decides from the row
 * count or the first row. The methods share no state, so they can be called in any order. The four
 * bool and string lookups catch any exception and fall back to false or "", while BankaDovizTipi
 * lets exceptions reach the caller.
 */
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using DataTable = System.Data.DataTable;
using System.Security.Cryptography.X509Certificates;

namespace Britevan.Center.RestApi
{
    public static class BankaIslemler
    {
        /// <summary>
        /// The members carry explicit integers because each is cast to int and compared with the
        /// stored HesapTipi column. Renumbering a member would stop it matching rows already saved
        /// under the old number.
        /// </summary>
        public enum BankaHesapTip
        {
            
            VadesizMevduat=0,
            VadeliMevduat=1,
            Repo=2,
            TeminatCekleri=3,
            TeminatSenetleri=4,
            TahsilCekleri=5,
            TahsilSenetleri=6,
            NakitKrediRotatif=7,
            NakitKrediSpot=8,
            NakitKrediIstira=9,
            TeminatMektubu=10,
            HariciGaranti=11,
            IthalatAkreditifi=12,
            KabulveAval=13,
            KrediKartiHesabi=14,
            TaksitliKredi=15,
            UzunOrtaVadeliKredi=16,
            BorcCekleri=17,
            BorcSenetleri=18,
            OzelSatisKart=19



        }

        /// <summary>
        /// True only when one or more rows have this code, the given type, Durum true and Kilit
        /// false. For example, a locked account of the right type returns false. A failed query
        /// also returns false, because the catch leaves sonuc unchanged.
        /// </summary>
        public static bool BankaHesapKoduKontrol(BankaHesapTip bankaHesapTip, string bankaHesapKodu)
        {
            bool sonuc = false;
            try
            {
                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@HesapKodu"] = bankaHesapKodu;
                // The enum is sent as its number, so Repo is bound as 2.
                ht["@HesapTipi"] = (int)bankaHesapTip;
                // The Durum and Kilit conditions are fixed here and cannot be chosen by the
                // caller.
                ht["@Durum"] = true;
                ht["@Kilit"] = false;


                // WITH(NOLOCK) reads without shared locks. A row that another transaction is still
                // writing can therefore be seen, or missed, before it commits.
                string sqlKomut = @"SELECT 
                                    HesapKodu
                                 FROM BankaHesap WITH(NOLOCK)
                                 WHERE HesapKodu = @HesapKodu AND HesapTipi = @HesapTipi AND Durum = @Durum AND Kilit = @Kilit ";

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

        /// <summary>
        /// Unlike BankaHesapKoduKontrol, this lookup has no filter on type, Durum or Kilit. It
        /// returns Aciklama from the first matching row. It returns "" when no row matches, when
        /// Aciklama is DBNull (Convert.ToString gives "") or when the query throws.
        /// </summary>
        public static string BankaHesapAdiBul(string bankaHesapKodu)
        {
            string sonuc = "";
            try
            {
                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@HesapKodu"] = bankaHesapKodu;

                string sqlKomut = @"SELECT Aciklama FROM BankaHesap WITH(NOLOCK) WHERE HesapKodu = @HesapKodu ";

                DataTable tblDT = sql.GetDataTable(sqlKomut, ht);

                if (tblDT.Rows.Count > 0)
                {
                    DataRow row = tblDT.Rows[0];

                    sonuc = Convert.ToString(row["Aciklama"]);
                }

            }
            catch (Exception ex)
            {

            }
            return sonuc;
        }
        /// <summary>
        /// Checks only that the code exists in Banka. It returns false when nothing matches or when
        /// the query throws.
        /// </summary>
        public static bool BankaKoduKontrol(string bankaKodu)
        {
            bool sonuc = false;

            try
            {
                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@BankaKodu"] = bankaKodu;

                string sqlKomut = @"select BankaKodu from Banka with(nolock) where BankaKodu = @BankaKodu";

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
        /// <summary>
        /// The match is on the HesSubeKodu column, and the parameter is named after that column.
        /// </summary>
        public static bool BankaSubeKoduKontrol(string bankaSubeKodu)
        {
            bool sonuc = false;

            try
            {
                MsSQLDatabase sql = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@HesSubeKodu"] = bankaSubeKodu;

                string sqlKomut = @"select HesSubeKodu from BankaSube with(nolock) where HesSubeKodu = @HesSubeKodu";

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
        /// <summary>
        /// The bank account's currency (BankaHesap.DovizTipi); 0 when the code is unknown.
        /// </summary>
        public static int BankaDovizTipi(string bankaHesapKodu)
        {
            Hashtable ht = new Hashtable();
            ht["@HesapKodu"] = bankaHesapKodu;
            DataTable tblDT = new MsSQLDatabase().GetDataTable("SELECT DovizTipi FROM BankaHesap WITH(NOLOCK) WHERE HesapKodu = @HesapKodu", ht);
            // There is no try block, so a query error reaches the caller. A DBNull DovizTipi makes
            // Convert.ToInt32 throw. An unknown code returns 0.
            return tblDT.Rows.Count > 0 ? Convert.ToInt32(tblDT.Rows[0]["DovizTipi"]) : 0;
        }
    }
}
