/*
 * Looks up Kasa records and issues the next FisNo for a Kasa, each method running one
 * parameterized query through a new MsSQLDatabase with no shared state. KasaAdiBul and
 * KasaKoduKontrol swallow errors and return their defaults. KasaDovizTipi and YeniKasaFisNo
 * rethrow errors to the caller.
 */
using System;
using System.Collections;
using System.Threading.Tasks;

public static class KasaIslemler
{
    /// <summary>
    /// Builds a fragment meant to follow an existing WHERE condition, hence the leading space and
    /// AND. For 3 and 7 it returns " AND (SirketKodu = 3 AND SubeKodu = 7)". Both values are ints,
    /// so only digits and a sign reach the SQL text.
    /// </summary>
    public static string GetKasaGenelFilter(int sirketKodu, int subeKodu)
    {
        
        string sonuc = " AND (SirketKodu = " + sirketKodu + " AND SubeKodu = " + subeKodu + ")";

        return sonuc;
    }

    /// <summary>Kasa ID ye göre Kasa Adı bilgisi bulur </summary>
    /// <param name="kasaKodu">Kasa Kodu</param>
    /// <returns></returns>
    static public async Task<string> KasaAdiBul(string kasaKodu)
    {
        string sonuc = "";

        try
        {
            MsSQLDatabase db = new MsSQLDatabase();

            Hashtable parameters = new Hashtable();
            parameters["@KasaKodu"] = kasaKodu;

            string query = "SELECT KasaAdi FROM Kasa WITH(NOLOCK) WHERE KasaKodu = @KasaKodu";

            System.Data.DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                System.Data.DataRow dr = dt.Rows[0];

                sonuc = Convert.ToString(dr["KasaAdi"]);
            }
        }
        catch (Exception ex)
        {

        }

        return sonuc;
    }

    static public async Task<bool> KasaKoduKontrol(string kasaKodu)
    {
        bool sonuc = false;

        try
        {
            MsSQLDatabase db = new MsSQLDatabase();

            Hashtable parameters = new Hashtable();
            parameters["@KasaKodu"] = kasaKodu;
            string query = "select KasaKodu from Kasa with(nolock) where KasaKodu = @KasaKodu";
            System.Data.DataTable kasa = await db.GetDataTable(query, parameters);
            if (kasa.Rows.Count > 0)
            {
                sonuc = true;
            }
        }
        catch (Exception)
        {

        }

        return sonuc;
    }

    /// <summary>Kasa id ye göre para birimi bilgisi bulur </summary>
    /// <param name="kasaKodu">kasa id</param>
    /// <returns></returns>
    static public async Task<int> KasaDovizTipi(string kasaKodu)
    {
        // Unlike BankaDovizTipi, errors propagate; 0 comes back only when no row matches.
        int sonuc = 0;

        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();

            Hashtable parameters = new Hashtable();
            parameters["@KasaKodu"] = kasaKodu;

            string query = "SELECT DovizTipi FROM Kasa WITH(NOLOCK) WHERE KasaKodu = @KasaKodu";

            System.Data.DataTable dt = await dbMSSQL.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                System.Data.DataRow dr = dt.Rows[0];

                sonuc = Convert.ToInt32(dr["DovizTipi"]);
            }
        }
        catch (Exception ex)
        {
            throw;
        }

        return sonuc;
    }

    static public async Task<string> YeniKasaFisNo(string kasaKodu, string seri = "00")
    {
        // This is the result when no earlier number exists: the series, then zeros, then a final
        // 1. A series of up to 13 characters gives 15 characters in all; the default "00" gives
        // 00, twelve zeros, then 1.
        string sonuc = "000000000000001";

        try
        {
            int seriUzunluk = seri.Length;

            sonuc = seri + "0".PadLeft(14 - seriUzunluk, '0') + "1";


            MsSQLDatabase dbMSSQL = new MsSQLDatabase();

            Hashtable parameters = new Hashtable();
            parameters["@KasaKodu"] = kasaKodu;
            // Matches only numbers that start with the series followed by a 0. Numbers are
            // zero-padded to a fixed width, so ORDER BY FisNo DESC on the text also yields the
            // numerically largest one.
            parameters["@FisNoDesen"] = seri + "0%";

            string query = "SELECT top 1 FisNo FROM KasaHareket WITH(NOLOCK) WHERE KasaKodu = @KasaKodu AND FisNo LIKE @FisNoDesen ORDER BY FisNo DESC";

            System.Data.DataTable dt = await dbMSSQL.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                string fisno = "";
                System.Data.DataRow row = dt.Rows[0];

                // A stored number shorter than 15 characters loses its first two characters
                // whatever the series length; a full-length one keeps the characters after the
                // series. Example with "00": 000000000000041 gives 0000000000041, which parses as
                // 41 and increments to 42. That returns 00 followed by 0000000000042.
                if (Convert.ToString(row["FisNo"]).Length < 15)
                {
                    fisno = Convert.ToString(row["FisNo"]).Substring(2, Convert.ToString(row["FisNo"]).Length - 2);
                }
                else
                {
                    fisno = Convert.ToString(row["FisNo"]).Substring(seriUzunluk, 15 - seriUzunluk);
                }

                long x;
                // If the digits do not parse, x stays 0, so the new number ends in 1.
                long.TryParse(fisno, out x);
                x++;

                sonuc = seri + Convert.ToString(x).PadLeft(15 - seriUzunluk, '0');
            }
        }
        catch (Exception ex)
        {
            throw;
        }

        return sonuc;
    }
}
