/*
 * Checks and looks up bank records in SQL Server. Each static method opens a new MsSQLDatabase and
 * runs one parameterized query against BankaHesap, Banka or BankaSube. It reduces the rows to a
 * bool, a name or a currency type, and no state is shared, so calls can come in any order. All
 * methods but BankaDovizTipi swallow errors and return their default (false or an empty string),
 * so a failed query looks like a missing record.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;

public static class BankaIslemler
{
    /// <summary>
    /// Stored in BankaHesap.HesapTipi as the member's position cast to int, so VadesizMevduat is 0,
    /// Repo is 2 and OzelSatisKart is 19. Inserting or reordering members changes which stored rows
    /// every query matches.
    /// </summary>
    public enum BankaHesapTip
    {
        VadesizMevduat,
        VadeliMevduat,
        Repo,
        TeminatCekleri,
        TeminatSenetleri,
        TahsilCekleri,
        TahsilSenetleri,
        NakitKrediRotatif,
        NakitKrediSpot,  
        NakitKrediIstira,
        TeminatMektubu,
        HariciGaranti,
        IthalatAkreditifi,
        KabulveAval,
        KrediKartiHesabi,
        TaksitliKredi,
        UzunOrtaVadeliKredi,
        BorcCekleri,
        BorcSenetleri,
        OzelSatisKart
    }


    /// <summary>
    /// True only when a row has this code and type and is also active (Durum = true) and not locked
    /// (Kilit = false). An inactive or locked account gives false, just as a missing one does.
    /// </summary>
    static public async Task<bool> BankaHesapKoduKontrol(BankaHesapTip bankaHesapTip, string bankaHesapKodu)
    {
        bool sonuc = false;

        try
        {
            MsSQLDatabase db = new MsSQLDatabase();

            Hashtable parameters = new Hashtable();
            parameters["@HesapKodu"] = bankaHesapKodu;
            parameters["@HesapTipi"] = (int)bankaHesapTip;
            parameters["@Durum"] = true;
            parameters["@Kilit"] = false;

            // WITH(NOLOCK) lets the read skip waiting on locks, so it can see rows from
            // uncommitted transactions.
            string query = @"SELECT 
                                    HesapKodu
                                 FROM BankaHesap WITH(NOLOCK)
                                 WHERE HesapKodu = @HesapKodu AND HesapTipi = @HesapTipi AND Durum = @Durum AND Kilit = @Kilit ";
            System.Data.DataTable bankaHesap = await db.GetDataTable(query, parameters);
            if (bankaHesap.Rows.Count > 0)
            {
                sonuc = true;
            }
        }
        catch (Exception)
        {

        }

        return sonuc;
    }

    /// <summary>
    /// Same lookup as BankaHesapKoduKontrol without the Durum and Kilit conditions, so an inactive
    /// or locked account still counts as existing.
    /// </summary>
    static public async Task<bool> BankaHesapKoduDuzenleKontrol(BankaHesapTip bankaHesapTip, string bankaHesapKodu)
    {
        bool sonuc = false;

        try
        {
            MsSQLDatabase db = new MsSQLDatabase();

            Hashtable parameters = new Hashtable();
            parameters["@HesapKodu"] = bankaHesapKodu;
            parameters["@HesapTipi"] = (int)bankaHesapTip;

            string query = @"SELECT 
                                    HesapKodu
                                 FROM BankaHesap WITH(NOLOCK)
                                 WHERE HesapKodu = @HesapKodu AND HesapTipi = @HesapTipi ";
            System.Data.DataTable bankaHesap = await db.GetDataTable(query, parameters);
            if (bankaHesap.Rows.Count > 0)
            {
                sonuc = true;
            }
        }
        catch (Exception)
        {

        }

        return sonuc;
    }

    /// <summary>
    /// Returns the Aciklama of the first matching row. It returns an empty string when nothing
    /// matches, when the query fails, or when the column is null, since Convert.ToString turns
    /// DBNull into an empty string.
    /// </summary>
    static public async Task<string> BankaHesapAdiBul(string bankaHesapKodu)
    {
        string sonuc = "";

        try
        {
            MsSQLDatabase db = new MsSQLDatabase();

            Hashtable parameters = new Hashtable();
            parameters["@HesapKodu"] = bankaHesapKodu;

            string query = "SELECT Aciklama FROM BankaHesap WITH(NOLOCK) WHERE HesapKodu = @HesapKodu ";

            System.Data.DataTable bankaHesapTable = await db.GetDataTable(query, parameters);
            if (bankaHesapTable.Rows.Count > 0)
            {

                System.Data.DataRow rowBankaHesap = bankaHesapTable.Rows[0];

                sonuc = Convert.ToString(rowBankaHesap["Aciklama"]);
            }
        }
        catch (Exception)
        {

        }

        return sonuc;
    }

    static public async Task<bool> BankaKoduKontrol(string bankaKodu)
    {
        bool sonuc = false;

        try
        {
            MsSQLDatabase db = new MsSQLDatabase();

            Hashtable parameters = new Hashtable();
            parameters["@BankaKodu"] = bankaKodu;
            string query = "select BankaKodu from Banka with(nolock) where BankaKodu = @BankaKodu";
            System.Data.DataTable bankaHesap = await db.GetDataTable(query, parameters);
            if (bankaHesap.Rows.Count > 0)
            {
                sonuc = true;
            }
        }
        catch (Exception)
        {

        }

        return sonuc;
    }

    static public async Task<bool> BankaSubeKoduKontrol(string bankaSubeKodu)
    {
        bool sonuc = false;

        try
        {
            MsSQLDatabase db = new MsSQLDatabase();

            Hashtable parameters = new Hashtable();
            parameters["@HesSubeKodu"] = bankaSubeKodu;
            string query = "select HesSubeKodu from BankaSube with(nolock) where HesSubeKodu = @HesSubeKodu";
            System.Data.DataTable bankaHesap = await db.GetDataTable(query, parameters);
            if (bankaHesap.Rows.Count > 0)
            {
                sonuc = true;
            }
        }
        catch (Exception)
        {

        }

        return sonuc;
    }

    /// <summary>
    /// Returns the first matching row's DovizTipi as an int, and 0 when no row matches or any step
    /// throws. Callers cannot tell a missing account from one whose stored type is 0.
    /// </summary>
    static public async Task<int> BankaDovizTipi(string bankaHesapKodu)
    {
        int sonuc = 0;

        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();

            Hashtable parameters = new Hashtable();
            parameters["@HesapKodu"] = bankaHesapKodu;

            string query = "SELECT DovizTipi FROM BankaHesap WITH(NOLOCK) WHERE HesapKodu = @HesapKodu ";

            System.Data.DataTable bankaHesapTable = await dbMSSQL.GetDataTable(query, parameters);
            if (bankaHesapTable.Rows.Count > 0)
            {

                System.Data.DataRow rowBankaHesap = bankaHesapTable.Rows[0];

                sonuc = Convert.ToInt32(rowBankaHesap["DovizTipi"]);
            }
        }
        catch (Exception ex)
        {
            // The message box appears only in an interactive session, so a non-interactive host
            // gets the same silent 0 without blocking on a dialog.
            if (Environment.UserInteractive)
                XtraMessageBox.Show(ex.Message, "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        return sonuc;
    }
}
