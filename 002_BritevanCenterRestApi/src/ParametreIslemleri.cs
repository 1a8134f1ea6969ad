/*
 * Loads configuration for a company and branch from SQL Server tables into model objects, with one
 * reader method per table and a few readers that return lists or a single account name. Each
 * method creates its own MsSQLDatabase, puts its parameters into a Hashtable, awaits GetDataTable,
 * and copies columns of the first returned row into a new model using Convert calls. No state is
 * shared between calls, so the methods can be called in any order and at the same time. The
 * single-row readers return null both when no row matches and when anything inside them throws, so
 * a caller cannot tell "not configured" from "could not be read". The list readers and HesapAdiBul
 * handle the empty case differently, as noted at each method.
 */
using DevExpress.XtraEditors;
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

/// <summary>
/// Has no fields, so each method depends only on its arguments and the database. Nothing carries
/// over from one call to the next. HesapAdiBul is static and can be called without an instance; the
/// other methods are instance methods but use no instance data.
/// </summary>
public class ParametreIslemleri
{
    #region public enum
    /// <summary>
    /// No member has an explicit number, so the values follow declaration order: EFatura is 0,
    /// EArsiv 1, EArsivInternet 2, EIrsaliye 3, Fatura 4, Fis 5, Dat 6 and Siparis 7.
    /// EBelgeSerileriOku sends this number as the Tip filter. Inserting or reordering a member
    /// changes the numbers, and existing Tip values in EBelgeSerileri would then match a different
    /// member.
    /// </summary>
    public enum EBelgeTip
    {
        EFatura,
        EArsiv,
        EArsivInternet,
        EIrsaliye,
        Fatura,
        Fis,
        Dat,
        Siparis
    }
    /// <summary>
    /// The numbers are explicit, so reordering members does not change them, but renumbering a
    /// member changes what a stored number means. The values 9 and 10 have no member. Casting 9 to
    /// this enum still succeeds, but the result has no name and Enum.IsDefined returns false for
    /// it.
    /// </summary>
    public enum MaliyetTipi
    {
        AgirlikliOrtalama = 1,
        FifoMaliyet = 2,
        SonNetGirisFiyat = 3,
        SonBrutGirisFiyat = 4,
        AlisFiyat1 = 5,
        AlisFiyat2 = 6,
        AlisFiyat3 = 7,
        AlisFiyat4 = 8,
        ReceteBilesenAciklama = 11,
        AylikAgirlikliOrtalama = 12
    }

    #endregion
    /// <summary>
    /// Reads the GenelParametreler row for one company and branch and copies its columns into a new
    /// GenelParametreler object. It returns null when no row matches, and also when a query, a
    /// column lookup or a conversion throws. Most columns are converted without a null check, so a
    /// DBNull in any of them makes the whole result null. Only SmtpPort and the *BoolMu columns
    /// near the end tolerate empty values.
    /// </summary>
    public async Task<GenelParametreler> GenelParametreOku(int sirketKodu, int subeKodu)
    {
        // The object starts out empty and is filled field by field. If a conversion throws partway
        // through, the catch replaces it with null, so a half-filled object is never returned.
        GenelParametreler genelParametre = new GenelParametreler();
        try
        {
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            // WITH(NOLOCK) reads without taking shared locks. A read that overlaps with a write
            // can therefore see uncommitted or inconsistent data. The result is not cached here,
            // so every call runs the query again.
            string queryMSSQL = @"
SELECT * FROM GenelParametreler WITH(NOLOCK) 
WHERE SirketKodu = @SirketKodu
AND SubeKodu = @SubeKodu";

            // Any exception from GetDataTable, including a connection failure or a bad column name
            // in the SQL, is caught below and turns into a null result.
            DataTable paramTable = await db.GetDataTable(queryMSSQL, parameters);
            if (paramTable.Rows.Count > 0)
            {
                // Only the first row is used. The query has no ORDER BY, so if several rows share
                // the same company and branch, the query does not decide which one comes first.
                var row = paramTable.Rows[0];

                // This and the following Convert.ToInt32 and Convert.ToBoolean calls have no
                // guard. On DBNull they throw InvalidCastException, and a column name that does
                // not exist in the row makes the indexer throw ArgumentException. Either way the
                // catch turns the whole result into null.
                genelParametre.Id = Convert.ToInt32(row["Id"]);

                genelParametre.PlasiyerUygulamasi = Convert.ToBoolean(row["PlasiyerUygulamasi"]);
                genelParametre.ProjeUygulamasi = Convert.ToBoolean(row["ProjeUygulamasi"]);

                // Kept as a plain int. Nothing here checks it against the MaliyetTipi values, so
                // any stored integer, including 9 or a negative number, is accepted as it is.
                genelParametre.MaliyetSistemi = Convert.ToInt32(row["MaliyetSistemi"]);

                // The three decimal-place counts are copied without any range check. A negative or
                // very large stored value reaches the model unchanged.
                genelParametre.MiktarOndalik = Convert.ToInt32(row["MiktarOndalik"]);
                genelParametre.FiyatOndalik = Convert.ToInt32(row["FiyatOndalik"]);
                genelParametre.TutarOndalik = Convert.ToInt32(row["TutarOndalik"]);

                genelParametre.DepoUygulamasi = Convert.ToBoolean(row["DepoUygulamasi"]);
                genelParametre.VarsayilanDepo = Convert.ToInt32(row["VarsayilanDepo"]);
                genelParametre.DepoErpSubesiMi = Convert.ToBoolean(row["DepoErpSubesiMi"]);
                // The column read here is KapaliFaturalarCariyeIslensin, which is not the same
                // name as the property it fills. A rename on either side must keep this mapping in
                // step.
                genelParametre.KapaliFaturalarCariHareketlerineIslensin = Convert.ToBoolean(row["KapaliFaturalarCariyeIslensin"]);

                // Convert.ToString turns DBNull into an empty string, not null. These description
                // fields, and every other string filled the same way below, are therefore never
                // null when the column is NULL.
                genelParametre.SatisFiyat1Aciklama = Convert.ToString(row["SatisFiyat1Aciklama"]);
                genelParametre.SatisFiyat2Aciklama = Convert.ToString(row["SatisFiyat2Aciklama"]);
                genelParametre.SatisFiyat3Aciklama = Convert.ToString(row["SatisFiyat3Aciklama"]);
                genelParametre.SatisFiyat4Aciklama = Convert.ToString(row["SatisFiyat4Aciklama"]);

                genelParametre.AlisFiyat1Aciklama = Convert.ToString(row["AlisFiyat1Aciklama"]);
                genelParametre.AlisFiyat2Aciklama = Convert.ToString(row["AlisFiyat2Aciklama"]);
                genelParametre.AlisFiyat3Aciklama = Convert.ToString(row["AlisFiyat3Aciklama"]);
                genelParametre.AlisFiyat4Aciklama = Convert.ToString(row["AlisFiyat4Aciklama"]);

                genelParametre.SiparislerCariyeIslensin = Convert.ToBoolean(row["SiparislerCariyeIslensin"]);
                genelParametre.OzelFiyatSistemi = Convert.ToBoolean(row["OzelFiyatSistemi"]);

                genelParametre.KullanicilarSifreYenilesin = Convert.ToBoolean(row["KullanicilarSifreYenilesin"]);
                // Unguarded int. A NULL interval makes the whole settings object null, even when
                // password renewal is turned off.
                genelParametre.SifreYenilemeAralik = Convert.ToInt32(row["SifreYenilemeAralik"]);
                genelParametre.SmtpSunucu = Convert.ToString(row["SmtpSunucu"]);
                // Converts to a string first so that DBNull, which becomes an empty string, can
                // fall back to port 25 instead of throwing. For example, DBNull gives 25 and a
                // stored 587 gives 587. Non-empty text that is not a number, such as "abc", makes
                // Convert.ToInt32 throw, and the whole result becomes null.
                genelParametre.SmtpPort = !string.IsNullOrEmpty(Convert.ToString(row["SmtpPort"])) ? Convert.ToInt32(row["SmtpPort"]) : 25;
                genelParametre.SmtpGuvenlik = Convert.ToString(row["SmtpGuvenlik"]);

                genelParametre.EmailAdres = Convert.ToString(row["EmailAdres"]);
                // Copied exactly as stored. No transformation is applied here.
                genelParametre.EmailSifre = Convert.ToString(row["EmailSifre"]);
                // The key contains the letter ö, while the property name spells it with a plain o.
                // Lookup by column name in a DataRow fails if the key does not match the column
                // name exactly, so this string must keep the ö as long as the table column does.
                genelParametre.GonderilecekEmailAdresleri = Convert.ToString(row["GönderilecekEmailAdresleri"]);

                // One flag and then nine alphanumeric and nine numeric label strings, read in
                // fixed order for the customer card. Each string becomes empty when its column is
                // NULL. Only the flag can make the result null.
                genelParametre.CariKartiKullaniciTanimliSahaKullanilsinMi = Convert.ToBoolean(row["CariKartiKullaniciTanimliSahaKullanilsinMi"]);
                genelParametre.CariKartiAlfaSayisalSaha1 = Convert.ToString(row["CariKartiAlfaSayisalSaha1"]);
                genelParametre.CariKartiAlfaSayisalSaha2 = Convert.ToString(row["CariKartiAlfaSayisalSaha2"]);
                genelParametre.CariKartiAlfaSayisalSaha3 = Convert.ToString(row["CariKartiAlfaSayisalSaha3"]);
                genelParametre.CariKartiAlfaSayisalSaha4 = Convert.ToString(row["CariKartiAlfaSayisalSaha4"]);
                genelParametre.CariKartiAlfaSayisalSaha5 = Convert.ToString(row["CariKartiAlfaSayisalSaha5"]);
                genelParametre.CariKartiAlfaSayisalSaha6 = Convert.ToString(row["CariKartiAlfaSayisalSaha6"]);
                genelParametre.CariKartiAlfaSayisalSaha7 = Convert.ToString(row["CariKartiAlfaSayisalSaha7"]);
                genelParametre.CariKartiAlfaSayisalSaha8 = Convert.ToString(row["CariKartiAlfaSayisalSaha8"]);
                genelParametre.CariKartiAlfaSayisalSaha9 = Convert.ToString(row["CariKartiAlfaSayisalSaha9"]);

                genelParametre.CariKartiSayisalSaha1 = Convert.ToString(row["CariKartiSayisalSaha1"]);
                genelParametre.CariKartiSayisalSaha2 = Convert.ToString(row["CariKartiSayisalSaha2"]);
                genelParametre.CariKartiSayisalSaha3 = Convert.ToString(row["CariKartiSayisalSaha3"]);
                genelParametre.CariKartiSayisalSaha4 = Convert.ToString(row["CariKartiSayisalSaha4"]);
                genelParametre.CariKartiSayisalSaha5 = Convert.ToString(row["CariKartiSayisalSaha5"]);
                genelParametre.CariKartiSayisalSaha6 = Convert.ToString(row["CariKartiSayisalSaha6"]);
                genelParametre.CariKartiSayisalSaha7 = Convert.ToString(row["CariKartiSayisalSaha7"]);
                genelParametre.CariKartiSayisalSaha8 = Convert.ToString(row["CariKartiSayisalSaha8"]);
                genelParametre.CariKartiSayisalSaha9 = Convert.ToString(row["CariKartiSayisalSaha9"]);

                // Unguarded booleans. A NULL here makes the whole object null, unlike the *BoolMu
                // columns further down.
                genelParametre.ServisUygulamasiVarMi = Convert.ToBoolean(row["ServisUygulamasiVarMi"]);
                genelParametre.VardiyaUygulamasiVarMi = Convert.ToBoolean(row["VardiyaUygulamasiVarMi"]);

                // Same structure as the customer card block: one unguarded flag, then eighteen
                // label strings that tolerate NULL.
                genelParametre.StokKartiKullaniciTanimliSahaKullanilsinMi = Convert.ToBoolean(row["StokKartiKullaniciTanimliSahaKullanilsinMi"]);
                genelParametre.StokKartiAlfaSayisalSaha1 = Convert.ToString(row["StokKartiAlfaSayisalSaha1"]);
                genelParametre.StokKartiAlfaSayisalSaha2 = Convert.ToString(row["StokKartiAlfaSayisalSaha2"]);
                genelParametre.StokKartiAlfaSayisalSaha3 = Convert.ToString(row["StokKartiAlfaSayisalSaha3"]);
                genelParametre.StokKartiAlfaSayisalSaha4 = Convert.ToString(row["StokKartiAlfaSayisalSaha4"]);
                genelParametre.StokKartiAlfaSayisalSaha5 = Convert.ToString(row["StokKartiAlfaSayisalSaha5"]);
                genelParametre.StokKartiAlfaSayisalSaha6 = Convert.ToString(row["StokKartiAlfaSayisalSaha6"]);
                genelParametre.StokKartiAlfaSayisalSaha7 = Convert.ToString(row["StokKartiAlfaSayisalSaha7"]);
                genelParametre.StokKartiAlfaSayisalSaha8 = Convert.ToString(row["StokKartiAlfaSayisalSaha8"]);
                genelParametre.StokKartiAlfaSayisalSaha9 = Convert.ToString(row["StokKartiAlfaSayisalSaha9"]);

                genelParametre.StokKartiSayisalSaha1 = Convert.ToString(row["StokKartiSayisalSaha1"]);
                genelParametre.StokKartiSayisalSaha2 = Convert.ToString(row["StokKartiSayisalSaha2"]);
                genelParametre.StokKartiSayisalSaha3 = Convert.ToString(row["StokKartiSayisalSaha3"]);
                genelParametre.StokKartiSayisalSaha4 = Convert.ToString(row["StokKartiSayisalSaha4"]);
                genelParametre.StokKartiSayisalSaha5 = Convert.ToString(row["StokKartiSayisalSaha5"]);
                genelParametre.StokKartiSayisalSaha6 = Convert.ToString(row["StokKartiSayisalSaha6"]);
                genelParametre.StokKartiSayisalSaha7 = Convert.ToString(row["StokKartiSayisalSaha7"]);
                genelParametre.StokKartiSayisalSaha8 = Convert.ToString(row["StokKartiSayisalSaha8"]);
                genelParametre.StokKartiSayisalSaha9 = Convert.ToString(row["StokKartiSayisalSaha9"]);

                // The KVKK switches are unguarded booleans. KVKKSeri and ETTKSeri are strings and
                // become empty when NULL.
                genelParametre.KVKKUygulansin = Convert.ToBoolean(row["KVKKUygulansin"]);
                genelParametre.KVKKBelgenoSadeceBarkod = Convert.ToBoolean(row["KVKKBelgenoSadeceBarkod"]);
                genelParametre.KVKKVerileriniSifrele = Convert.ToBoolean(row["KVKKVerileriniSifrele"]);
                genelParametre.KVKKSeri = Convert.ToString(row["KVKKSeri"]);
                genelParametre.ETTKSeri = Convert.ToString(row["ETTKSeri"]);

                genelParametre.KullaniciRaporRead = Convert.ToBoolean(row["KullaniciRaporRead"]);

                // DinamikDepo and KVKKZorunluMu are unguarded booleans. VarsayilanDepoHucre is a
                // string and becomes empty when NULL.
                genelParametre.DinamikDepo = Convert.ToBoolean(row["DinamikDepo"]);
                genelParametre.VarsayilanDepoHucre = Convert.ToString(row["VarsayilanDepoHucre"]);
                genelParametre.KVKKZorunluMu = Convert.ToBoolean(row["KVKKZorunluMu"]);

                // The SMS provider fields are all strings, so a NULL in any of them gives an empty
                // string and cannot make the result null.
                genelParametre.SmsSaglayici = Convert.ToString(row["SmsSaglayici"]);
                genelParametre.SmsKullaniciAdi = Convert.ToString(row["SmsKullaniciAdi"]);
                genelParametre.SmsSifre = Convert.ToString(row["SmsSifre"]);
                genelParametre.SmsBaslik = Convert.ToString(row["SmsBaslik"]);

                genelParametre.SayimKoduKullanilsin = Convert.ToBoolean(row["SayimKoduKullanilsin"]);
                genelParametre.VarsayilanFiyatListesi = Convert.ToString(row["VarsayilanFiyatListesi"]);

                // TwoFactorCode is an unguarded boolean. TwoFactorIslem and TwoFactorPass are
                // copied as stored strings.
                genelParametre.TwoFactorCode = Convert.ToBoolean(row["TwoFactorCode"]);
                genelParametre.TwoFactorIslem = Convert.ToString(row["TwoFactorIslem"]);
                genelParametre.TwoFactorPass = Convert.ToString(row["TwoFactorPass"]);

                genelParametre.ParaBirimi = Convert.ToString(row["ParaBirimi"]);
                // Unguarded int. A NULL currency source makes the whole settings object null.
                genelParametre.VarsayilanDovizKaynak= Convert.ToInt32(row["VarsayilanDovizKaynak"]);

                genelParametre.LogTakibi = Convert.ToBoolean(row["LogTakibi"]);
                genelParametre.GecmisLogTemizle = Convert.ToBoolean(row["GecmisLogTemizle"]);
                // Unguarded int. The value is stored without a unit conversion and without a range
                // check.
                genelParametre.GecmisLogTemizleZaman = Convert.ToInt32(row["GecmisLogTemizleZaman"]);

                genelParametre.GuncelVersiyonZorunlu = Convert.ToBoolean(row["GuncelVersiyonZorunlu"]);

                // From here to the end of the block, each flag is turned into a string first.
                // DBNull, which becomes "", yields false instead of throwing. A stored 1 or true
                // yields true. Text such as "yes" would make Convert.ToBoolean throw, and the
                // whole result would be null. This guard lets these columns be NULL, which the
                // earlier booleans do not allow.
                genelParametre.CariKartiAlfaSayisalSaha1BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiAlfaSayisalSaha1BoolMu"])) ? Convert.ToBoolean(row["CariKartiAlfaSayisalSaha1BoolMu"]) : false;
                genelParametre.CariKartiAlfaSayisalSaha2BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiAlfaSayisalSaha2BoolMu"])) ? Convert.ToBoolean(row["CariKartiAlfaSayisalSaha2BoolMu"]) : false;
                genelParametre.CariKartiAlfaSayisalSaha3BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiAlfaSayisalSaha3BoolMu"])) ? Convert.ToBoolean(row["CariKartiAlfaSayisalSaha3BoolMu"]) : false;
                genelParametre.CariKartiAlfaSayisalSaha4BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiAlfaSayisalSaha4BoolMu"])) ? Convert.ToBoolean(row["CariKartiAlfaSayisalSaha4BoolMu"]) : false;
                genelParametre.CariKartiAlfaSayisalSaha5BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiAlfaSayisalSaha5BoolMu"])) ? Convert.ToBoolean(row["CariKartiAlfaSayisalSaha5BoolMu"]) : false;
                genelParametre.CariKartiAlfaSayisalSaha6BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiAlfaSayisalSaha6BoolMu"])) ? Convert.ToBoolean(row["CariKartiAlfaSayisalSaha6BoolMu"]) : false;
                genelParametre.CariKartiAlfaSayisalSaha7BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiAlfaSayisalSaha7BoolMu"])) ? Convert.ToBoolean(row["CariKartiAlfaSayisalSaha7BoolMu"]) : false;
                genelParametre.CariKartiAlfaSayisalSaha8BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiAlfaSayisalSaha8BoolMu"])) ? Convert.ToBoolean(row["CariKartiAlfaSayisalSaha8BoolMu"]) : false;
                genelParametre.CariKartiAlfaSayisalSaha9BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiAlfaSayisalSaha9BoolMu"])) ? Convert.ToBoolean(row["CariKartiAlfaSayisalSaha9BoolMu"]) : false;

                genelParametre.CariKartiSayisalSaha1BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiSayisalSaha1BoolMu"])) ? Convert.ToBoolean(row["CariKartiSayisalSaha1BoolMu"]) : false;
                genelParametre.CariKartiSayisalSaha2BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiSayisalSaha2BoolMu"])) ? Convert.ToBoolean(row["CariKartiSayisalSaha2BoolMu"]) : false;
                genelParametre.CariKartiSayisalSaha3BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiSayisalSaha3BoolMu"])) ? Convert.ToBoolean(row["CariKartiSayisalSaha3BoolMu"]) : false;
                genelParametre.CariKartiSayisalSaha4BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiSayisalSaha4BoolMu"])) ? Convert.ToBoolean(row["CariKartiSayisalSaha4BoolMu"]) : false;
                genelParametre.CariKartiSayisalSaha5BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiSayisalSaha5BoolMu"])) ? Convert.ToBoolean(row["CariKartiSayisalSaha5BoolMu"]) : false;
                genelParametre.CariKartiSayisalSaha6BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiSayisalSaha6BoolMu"])) ? Convert.ToBoolean(row["CariKartiSayisalSaha6BoolMu"]) : false;
                genelParametre.CariKartiSayisalSaha7BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiSayisalSaha7BoolMu"])) ? Convert.ToBoolean(row["CariKartiSayisalSaha7BoolMu"]) : false;
                genelParametre.CariKartiSayisalSaha8BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiSayisalSaha8BoolMu"])) ? Convert.ToBoolean(row["CariKartiSayisalSaha8BoolMu"]) : false;
                genelParametre.CariKartiSayisalSaha9BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiSayisalSaha9BoolMu"])) ? Convert.ToBoolean(row["CariKartiSayisalSaha9BoolMu"]) : false;

                genelParametre.StokKartiAlfaSayisalSaha1BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiAlfaSayisalSaha1BoolMu"])) ? Convert.ToBoolean(row["StokKartiAlfaSayisalSaha1BoolMu"]) : false;
                genelParametre.StokKartiAlfaSayisalSaha2BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiAlfaSayisalSaha2BoolMu"])) ? Convert.ToBoolean(row["StokKartiAlfaSayisalSaha2BoolMu"]) : false;
                genelParametre.StokKartiAlfaSayisalSaha3BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiAlfaSayisalSaha3BoolMu"])) ? Convert.ToBoolean(row["StokKartiAlfaSayisalSaha3BoolMu"]) : false;
                genelParametre.StokKartiAlfaSayisalSaha4BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiAlfaSayisalSaha4BoolMu"])) ? Convert.ToBoolean(row["StokKartiAlfaSayisalSaha4BoolMu"]) : false;
                genelParametre.StokKartiAlfaSayisalSaha5BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiAlfaSayisalSaha5BoolMu"])) ? Convert.ToBoolean(row["StokKartiAlfaSayisalSaha5BoolMu"]) : false;
                genelParametre.StokKartiAlfaSayisalSaha6BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiAlfaSayisalSaha6BoolMu"])) ? Convert.ToBoolean(row["StokKartiAlfaSayisalSaha6BoolMu"]) : false;
                genelParametre.StokKartiAlfaSayisalSaha7BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiAlfaSayisalSaha7BoolMu"])) ? Convert.ToBoolean(row["StokKartiAlfaSayisalSaha7BoolMu"]) : false;
                genelParametre.StokKartiAlfaSayisalSaha8BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiAlfaSayisalSaha8BoolMu"])) ? Convert.ToBoolean(row["StokKartiAlfaSayisalSaha8BoolMu"]) : false;
                genelParametre.StokKartiAlfaSayisalSaha9BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiAlfaSayisalSaha9BoolMu"])) ? Convert.ToBoolean(row["StokKartiAlfaSayisalSaha9BoolMu"]) : false;

                genelParametre.StokKartiSayisalSaha1BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiSayisalSaha1BoolMu"])) ? Convert.ToBoolean(row["StokKartiSayisalSaha1BoolMu"]) : false;
                genelParametre.StokKartiSayisalSaha2BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiSayisalSaha2BoolMu"])) ? Convert.ToBoolean(row["StokKartiSayisalSaha2BoolMu"]) : false;
                genelParametre.StokKartiSayisalSaha3BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiSayisalSaha3BoolMu"])) ? Convert.ToBoolean(row["StokKartiSayisalSaha3BoolMu"]) : false;
                genelParametre.StokKartiSayisalSaha4BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiSayisalSaha4BoolMu"])) ? Convert.ToBoolean(row["StokKartiSayisalSaha4BoolMu"]) : false;
                genelParametre.StokKartiSayisalSaha5BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiSayisalSaha5BoolMu"])) ? Convert.ToBoolean(row["StokKartiSayisalSaha5BoolMu"]) : false;
                genelParametre.StokKartiSayisalSaha6BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiSayisalSaha6BoolMu"])) ? Convert.ToBoolean(row["StokKartiSayisalSaha6BoolMu"]) : false;
                genelParametre.StokKartiSayisalSaha7BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiSayisalSaha7BoolMu"])) ? Convert.ToBoolean(row["StokKartiSayisalSaha7BoolMu"]) : false;
                genelParametre.StokKartiSayisalSaha8BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiSayisalSaha8BoolMu"])) ? Convert.ToBoolean(row["StokKartiSayisalSaha8BoolMu"]) : false;
                genelParametre.StokKartiSayisalSaha9BoolMu = !string.IsNullOrEmpty(Convert.ToString(row["StokKartiSayisalSaha9BoolMu"])) ? Convert.ToBoolean(row["StokKartiSayisalSaha9BoolMu"]) : false;
            }
            else
            {
                // No matching row gives null, the same value the catch produces.
                genelParametre = null;
            }

        }
        catch (Exception)
        {
            // The exception is discarded and not logged or rethrown. The caller gets only null,
            // with no reason attached.
            genelParametre = null;
        }

        return genelParametre;
    }

    /// <summary>
    /// Reads the SatisParametreleri row for one company and branch. It follows the same first-row,
    /// null-on-failure rule as GenelParametreOku. Most boolean columns here are guarded and default
    /// to false when NULL, but several int columns are not guarded, so a NULL in one of those still
    /// makes the whole result null.
    /// </summary>
    public async Task<SatisParametre> SatisParametreOku(int sirketKodu, int subeKodu)
    {
        SatisParametre satisParametre = new SatisParametre();
        try
        {
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;

            // Filters on the same two keys as the other readers. Since there is no ORDER BY, a
            // duplicate company and branch row would make the choice of Rows[0] undefined.
            string queryMSSQL = @"
SELECT * FROM SatisParametreleri WITH(NOLOCK) 
WHERE SirketKodu =  @SirketKodu
AND SubeKodu = @SubeKodu";

            DataTable paramTable = await db.GetDataTable(queryMSSQL, parameters);
            if (paramTable.Rows.Count > 0)
            {
                var row = paramTable.Rows[0];


                satisParametre.Id = Convert.ToInt32(row["Id"]);

                // The guarded pattern used for most flags in this method: convert to a string, and
                // when that string is empty because the column is DBNull, use false. Otherwise
                // pass the original value to Convert.ToBoolean. A stored 0 or 1 converts normally.
                satisParametre.MalCikisindaEksiBakiyeGosterilsin = !string.IsNullOrEmpty(Convert.ToString(row["MalCikisindaEksiBakiyeGosterilsin"])) ? Convert.ToBoolean(row["MalCikisindaEksiBakiyeGosterilsin"]) : false;
                satisParametre.EksiBakiyedeIslemDurdurulsun = !string.IsNullOrEmpty(Convert.ToString(row["EksiBakiyedeIslemDurdurulsun"])) ? Convert.ToBoolean(row["EksiBakiyedeIslemDurdurulsun"]) : false;
                satisParametre.FarkliBirimlerdenMalCikisiYapilsin = !string.IsNullOrEmpty(Convert.ToString(row["FarkliBirimlerdenMalCikisiYapilsin"])) ? Convert.ToBoolean(row["FarkliBirimlerdenMalCikisiYapilsin"]) : false;

                satisParametre.UretimOtomatikOlsun = !string.IsNullOrEmpty(Convert.ToString(row["UretimOtomatikOlsun"])) ? Convert.ToBoolean(row["UretimOtomatikOlsun"]) : false;
                satisParametre.IrsaliyeFaturadaFiyatDegismesin = !string.IsNullOrEmpty(Convert.ToString(row["IrsaliyeFaturadaFiyatDegismesin"])) ? Convert.ToBoolean(row["IrsaliyeFaturadaFiyatDegismesin"]) : false;

                satisParametre.DovizTakibiYapilsin = !string.IsNullOrEmpty(Convert.ToString(row["DovizTakibiYapilsin"])) ? Convert.ToBoolean(row["DovizTakibiYapilsin"]) : false;
                // DovizTipi is not guarded. It sits between guarded flags, but a NULL here still
                // throws and makes the whole object null.
                satisParametre.DovizTipi = Convert.ToInt32(row["DovizTipi"]);

                satisParametre.MalFazlasiIskontosuUygulansin = !string.IsNullOrEmpty(Convert.ToString(row["MalFazlasiIskontosuUygulansin"])) ? Convert.ToBoolean(row["MalFazlasiIskontosuUygulansin"]) : false;
                satisParametre.MalBaziIskontosuUygulansin = !string.IsNullOrEmpty(Convert.ToString(row["MalBaziIskontosuUygulansin"])) ? Convert.ToBoolean(row["MalBaziIskontosuUygulansin"]) : false;
                // IskontoKademe is an unguarded int. The surrounding flags default to false, but
                // this value must be present.
                satisParametre.IskontoKademe = Convert.ToInt32(row["IskontoKademe"]);
                satisParametre.GenelIskonto1 = !string.IsNullOrEmpty(Convert.ToString(row["GenelIskonto1"])) ? Convert.ToBoolean(row["GenelIskonto1"]) : false;
                satisParametre.GenelIskonto2 = !string.IsNullOrEmpty(Convert.ToString(row["GenelIskonto2"])) ? Convert.ToBoolean(row["GenelIskonto2"]) : false;
                satisParametre.GenelIskonto3 = !string.IsNullOrEmpty(Convert.ToString(row["GenelIskonto3"])) ? Convert.ToBoolean(row["GenelIskonto3"]) : false;
                satisParametre.EkMaliyet1 = !string.IsNullOrEmpty(Convert.ToString(row["EkMaliyet1"])) ? Convert.ToBoolean(row["EkMaliyet1"]) : false;

                // An empty or NULL description falls back to a fixed label. The purchase reader
                // uses the same labels. A value made only of spaces is not empty, so it is kept as
                // it is and does not fall back.
                satisParametre.GenelIskonto1Aciklama = !string.IsNullOrEmpty(Convert.ToString(row["GenelIskonto1Aciklama"])) ? Convert.ToString(row["GenelIskonto1Aciklama"]) : "FAT.ALT.ISK1";
                satisParametre.GenelIskonto2Aciklama = !string.IsNullOrEmpty(Convert.ToString(row["GenelIskonto2Aciklama"])) ? Convert.ToString(row["GenelIskonto2Aciklama"]) : "FAT.ALT.ISK2";
                satisParametre.GenelIskonto3Aciklama = !string.IsNullOrEmpty(Convert.ToString(row["GenelIskonto3Aciklama"])) ? Convert.ToString(row["GenelIskonto3Aciklama"]) : "FAT.ALT.ISK3";
                satisParametre.EkMaliyet1Aciklama = !string.IsNullOrEmpty(Convert.ToString(row["EkMaliyet1Aciklama"])) ? Convert.ToString(row["EkMaliyet1Aciklama"]) : "FAT.ALTM1";

                // Numerator and denominator each default to 0 on their own. A row with only one of
                // them filled gives the other as 0. Neither value is checked for sign or zero
                // here.
                satisParametre.TevkifatPay = !string.IsNullOrEmpty(Convert.ToString(row["TevkifatPay"])) ? Convert.ToDecimal(row["TevkifatPay"]) : 0;
                satisParametre.TevkifatPayda = !string.IsNullOrEmpty(Convert.ToString(row["TevkifatPayda"])) ? Convert.ToDecimal(row["TevkifatPayda"]) : 0;

                satisParametre.GenellikleKdvHaric = !string.IsNullOrEmpty(Convert.ToString(row["GenellikleKdvHaric"])) ? Convert.ToBoolean(row["GenellikleKdvHaric"]) : false;
                satisParametre.KdvDahilHaricHerFaturadaSorulsunMu = !string.IsNullOrEmpty(Convert.ToString(row["KdvDahilHaricHerFaturadaSorulsunMu"])) ? Convert.ToBoolean(row["KdvDahilHaricHerFaturadaSorulsunMu"]) : false;
                satisParametre.HerSatirdaKdvSorulsunMu = !string.IsNullOrEmpty(Convert.ToString(row["HerSatirdaKdvSorulsunMu"])) ? Convert.ToBoolean(row["HerSatirdaKdvSorulsunMu"]) : false;

                // Unguarded int. A NULL price selector makes the whole result null.
                satisParametre.SatisFiyati = Convert.ToInt32(row["SatisFiyati"]);

                satisParametre.NakitSatisYapilsin = !string.IsNullOrEmpty(Convert.ToString(row["NakitSatisYapilsin"])) ? Convert.ToBoolean(row["NakitSatisYapilsin"]) : false;
                // A string, so NULL becomes an empty cash-register code instead of failing.
                satisParametre.NakitSatisKasaKodu = Convert.ToString(row["NakitSatisKasaKodu"]);
                satisParametre.KrediKartiSatisYapilsin = !string.IsNullOrEmpty(Convert.ToString(row["KrediKartiSatisYapilsin"])) ? Convert.ToBoolean(row["KrediKartiSatisYapilsin"]) : false;
                satisParametre.AcikHesapSatisYapilsin = !string.IsNullOrEmpty(Convert.ToString(row["AcikHesapSatisYapilsin"])) ? Convert.ToBoolean(row["AcikHesapSatisYapilsin"]) : false;
                satisParametre.OzelKartSatisYapilsin = !string.IsNullOrEmpty(Convert.ToString(row["OzelKartSatisYapilsin"])) ? Convert.ToBoolean(row["OzelKartSatisYapilsin"]) : false;
                // Falls back to a fixed label when the column is empty or NULL, in the same way as
                // the discount labels above.
                satisParametre.OzelKartAciklama = !string.IsNullOrEmpty(Convert.ToString(row["OzelKartAciklama"])) ? Convert.ToString(row["OzelKartAciklama"]) : "ÖZEL KART";
                // The rate is copied as a decimal with no range check. A NULL value becomes 0.
                satisParametre.OzelKartIndirimOrani = !string.IsNullOrEmpty(Convert.ToString(row["OzelKartIndirimOrani"])) ? Convert.ToDecimal(row["OzelKartIndirimOrani"]) : 0;

                satisParametre.TarihDegistirilmesin = !string.IsNullOrEmpty(Convert.ToString(row["TarihDegistirilmesin"])) ? Convert.ToBoolean(row["TarihDegistirilmesin"]) : false;
                satisParametre.BelgeNoDegistirilmesin = !string.IsNullOrEmpty(Convert.ToString(row["BelgeNoDegistirilmesin"])) ? Convert.ToBoolean(row["BelgeNoDegistirilmesin"]) : false;

                satisParametre.TevkifatVarMi = !string.IsNullOrEmpty(Convert.ToString(row["TevkifatVarMi"])) ? Convert.ToBoolean(row["TevkifatVarMi"]) : false;
                satisParametre.IadeAlinsinMi = !string.IsNullOrEmpty(Convert.ToString(row["IadeAlinsinMi"])) ? Convert.ToBoolean(row["IadeAlinsinMi"]) : false;
                satisParametre.BedelsizSatilsinMi = !string.IsNullOrEmpty(Convert.ToString(row["BedelsizSatilsinMi"])) ? Convert.ToBoolean(row["BedelsizSatilsinMi"]) : false;

                // Both group numbers are unguarded ints. HizliSatisBarkodsuzGrupKodu on the next
                // line is a string and becomes empty when NULL.
                satisParametre.HizliSatisGrup = Convert.ToInt32(row["HizliSatisGrup"]);
                satisParametre.HizliSatisBarkodsuzGrup = Convert.ToInt32(row["HizliSatisBarkodsuzGrup"]);
                satisParametre.HizliSatisBarkodsuzGrupKodu = Convert.ToString(row["HizliSatisBarkodsuzGrupKodu"]);
                satisParametre.HizliSatisOtoAcilsin = !string.IsNullOrEmpty(Convert.ToString(row["HizliSatisOtoAcilsin"])) ? Convert.ToBoolean(row["HizliSatisOtoAcilsin"]) : false;

                satisParametre.MuhtelifFaturadaCariGirisi = !string.IsNullOrEmpty(Convert.ToString(row["MuhtelifFaturadaCariGirisi"])) ? Convert.ToBoolean(row["MuhtelifFaturadaCariGirisi"]) : false;
                satisParametre.EkAciklamaVarMi = !string.IsNullOrEmpty(Convert.ToString(row["EkAciklamaVarMi"])) ? Convert.ToBoolean(row["EkAciklamaVarMi"]) : false;

                // The ten extra description texts are strings, so a NULL column becomes an empty
                // string and never fails.
                satisParametre.EkAciklama1 = Convert.ToString(row["EkAciklama1"]);
                satisParametre.EkAciklama2 = Convert.ToString(row["EkAciklama2"]);
                satisParametre.EkAciklama3 = Convert.ToString(row["EkAciklama3"]);
                satisParametre.EkAciklama4 = Convert.ToString(row["EkAciklama4"]);
                satisParametre.EkAciklama5 = Convert.ToString(row["EkAciklama5"]);
                satisParametre.EkAciklama6 = Convert.ToString(row["EkAciklama6"]);
                satisParametre.EkAciklama7 = Convert.ToString(row["EkAciklama7"]);
                satisParametre.EkAciklama8 = Convert.ToString(row["EkAciklama8"]);
                satisParametre.EkAciklama9 = Convert.ToString(row["EkAciklama9"]);
                satisParametre.EkAciklama10 = Convert.ToString(row["EkAciklama10"]);

                satisParametre.SerbestUretim = !string.IsNullOrEmpty(Convert.ToString(row["SerbestUretim"])) ? Convert.ToBoolean(row["SerbestUretim"]) : false;
                satisParametre.FaturaSeri = Convert.ToString(row["FaturaSeri"]);
                satisParametre.FisSeri = Convert.ToString(row["FisSeri"]);
                satisParametre.GenellikleFisSatisi = !string.IsNullOrEmpty(Convert.ToString(row["GenellikleFisSatisi"])) ? Convert.ToBoolean(row["GenellikleFisSatisi"]) : false;

                satisParametre.DatYapilsin = !string.IsNullOrEmpty(Convert.ToString(row["DatYapilsin"])) ? Convert.ToBoolean(row["DatYapilsin"]) : false;
                satisParametre.TumGrupSeviye = !string.IsNullOrEmpty(Convert.ToString(row["TumGrupSeviye"])) ? Convert.ToBoolean(row["TumGrupSeviye"]) : false;

                satisParametre.MuhtelifFatCariKaydetSecenek = !string.IsNullOrEmpty(Convert.ToString(row["MuhtelifFatCariKaydetSecenek"])) ? Convert.ToBoolean(row["MuhtelifFatCariKaydetSecenek"]) : false;
                satisParametre.MuhtelifFatOtoCariKod = !string.IsNullOrEmpty(Convert.ToString(row["MuhtelifFatOtoCariKod"])) ? Convert.ToBoolean(row["MuhtelifFatOtoCariKod"]) : false;
                // A string, so a NULL series gives an empty string even when the automatic
                // customer code flag above is true.
                satisParametre.MuhtelifFatOtoCariKodSeri = Convert.ToString(row["MuhtelifFatOtoCariKodSeri"]);

                satisParametre.HavaleEftSatisYapilabilsin = !string.IsNullOrEmpty(Convert.ToString(row["HavaleEftSatisYapilabilsin"])) ? Convert.ToBoolean(row["HavaleEftSatisYapilabilsin"]) : false;

                satisParametre.MusteriTakipEkrani = !string.IsNullOrEmpty(Convert.ToString(row["MusteriTakipEkrani"])) ? Convert.ToBoolean(row["MusteriTakipEkrani"]) : false;

                satisParametre.SiparisSeri = Convert.ToString(row["SiparisSeri"]);

                satisParametre.PuanUygulamasi = !string.IsNullOrEmpty(Convert.ToString(row["PuanUygulamasi"])) ? Convert.ToBoolean(row["PuanUygulamasi"]) : false;

                satisParametre.HizliSatisCalismaModu = Convert.ToString(row["HizliSatisCalismaModu"]);
                satisParametre.HizliSatisMuhtelifCariKodu = Convert.ToString(row["HizliSatisMuhtelifCariKodu"]);

                // A guarded int: NULL gives 0. Non-numeric text makes Convert.ToInt32 throw, and
                // the whole object becomes null.
                satisParametre.DepolarArasiTransferFiyati = !string.IsNullOrEmpty(Convert.ToString(row["DepolarArasiTransferFiyati"])) ? Convert.ToInt32(row["DepolarArasiTransferFiyati"]) : 0;

                satisParametre.GenellikleSiparisSatisi = !string.IsNullOrEmpty(Convert.ToString(row["GenellikleSiparisSatisi"])) ? Convert.ToBoolean(row["GenellikleSiparisSatisi"]) : false;

                satisParametre.EkAciklama1TeslimCariAdres = !string.IsNullOrEmpty(Convert.ToString(row["EkAciklama1TeslimCariAdres"])) ? Convert.ToBoolean(row["EkAciklama1TeslimCariAdres"]) : false;

                // Ten separate guarded flags. Each one becomes false on its own when its column is
                // NULL.
                satisParametre.ZorunluAcik1 = !string.IsNullOrEmpty(Convert.ToString(row["ZorunluAcik1"])) ? Convert.ToBoolean(row["ZorunluAcik1"]) : false;
                satisParametre.ZorunluAcik2 = !string.IsNullOrEmpty(Convert.ToString(row["ZorunluAcik2"])) ? Convert.ToBoolean(row["ZorunluAcik2"]) : false;
                satisParametre.ZorunluAcik3 = !string.IsNullOrEmpty(Convert.ToString(row["ZorunluAcik3"])) ? Convert.ToBoolean(row["ZorunluAcik3"]) : false;
                satisParametre.ZorunluAcik4 = !string.IsNullOrEmpty(Convert.ToString(row["ZorunluAcik4"])) ? Convert.ToBoolean(row["ZorunluAcik4"]) : false;
                satisParametre.ZorunluAcik5 = !string.IsNullOrEmpty(Convert.ToString(row["ZorunluAcik5"])) ? Convert.ToBoolean(row["ZorunluAcik5"]) : false;
                satisParametre.ZorunluAcik6 = !string.IsNullOrEmpty(Convert.ToString(row["ZorunluAcik6"])) ? Convert.ToBoolean(row["ZorunluAcik6"]) : false;
                satisParametre.ZorunluAcik7 = !string.IsNullOrEmpty(Convert.ToString(row["ZorunluAcik7"])) ? Convert.ToBoolean(row["ZorunluAcik7"]) : false;
                satisParametre.ZorunluAcik8 = !string.IsNullOrEmpty(Convert.ToString(row["ZorunluAcik8"])) ? Convert.ToBoolean(row["ZorunluAcik8"]) : false;
                satisParametre.ZorunluAcik9 = !string.IsNullOrEmpty(Convert.ToString(row["ZorunluAcik9"])) ? Convert.ToBoolean(row["ZorunluAcik9"]) : false;
                satisParametre.ZorunluAcik10 = !string.IsNullOrEmpty(Convert.ToString(row["ZorunluAcik10"])) ? Convert.ToBoolean(row["ZorunluAcik10"]) : false;

                satisParametre.DatSeri = Convert.ToString(row["DatSeri"]);

                // Copied as one raw string. No parsing or validation of its contents happens here.
                satisParametre.HizliSatisAktifBelgeTips = Convert.ToString(row["HizliSatisAktifBelgeTips"]);

                satisParametre.SeriTakibiOtoUretilsin = !string.IsNullOrEmpty(Convert.ToString(row["SeriTakibiOtoUretilsin"])) ? Convert.ToBoolean(row["SeriTakibiOtoUretilsin"]) : false;
                satisParametre.SeriTakibiSonKullanmaTarihiBosGecilmesin = !string.IsNullOrEmpty(Convert.ToString(row["SeriTakibiSonKullanmaTarihiBosGecilmesin"])) ? Convert.ToBoolean(row["SeriTakibiSonKullanmaTarihiBosGecilmesin"]) : false;

                satisParametre.MalFazlasiFarkliKalemOlsun = !string.IsNullOrEmpty(Convert.ToString(row["MalFazlasiFarkliKalemOlsun"])) ? Convert.ToBoolean(row["MalFazlasiFarkliKalemOlsun"]) : false;

                satisParametre.SatirBazliVadeGunu = !string.IsNullOrEmpty(Convert.ToString(row["SatirBazliVadeGunu"])) ? Convert.ToBoolean(row["SatirBazliVadeGunu"]) : false;
                satisParametre.SatirBazliPlasiyerKodu = !string.IsNullOrEmpty(Convert.ToString(row["SatirBazliPlasiyerKodu"])) ? Convert.ToBoolean(row["SatirBazliPlasiyerKodu"]) : false;
                satisParametre.SatirBazliProjeKodu = !string.IsNullOrEmpty(Convert.ToString(row["SatirBazliProjeKodu"])) ? Convert.ToBoolean(row["SatirBazliProjeKodu"]) : false;

                satisParametre.HizliSatisLogTakibi = !string.IsNullOrEmpty(Convert.ToString(row["HizliSatisLogTakibi"])) ? Convert.ToBoolean(row["HizliSatisLogTakibi"]) : false;
                satisParametre.HizliSatisKurusIskontosu = !string.IsNullOrEmpty(Convert.ToString(row["HizliSatisKurusIskontosu"])) ? Convert.ToBoolean(row["HizliSatisKurusIskontosu"]) : false;
                // A guarded decimal with a default of 0. The threshold is copied without a range
                // check.
                satisParametre.HizliSatisKurusIskontoBarem = !string.IsNullOrEmpty(Convert.ToString(row["HizliSatisKurusIskontoBarem"])) ? Convert.ToDecimal(row["HizliSatisKurusIskontoBarem"]) : 0;

                satisParametre.IrsaliyeFaturadaTutarDegismesin = !string.IsNullOrEmpty(Convert.ToString(row["IrsaliyeFaturadaTutarDegismesin"])) ? Convert.ToBoolean(row["IrsaliyeFaturadaTutarDegismesin"]) : false;
                satisParametre.SatisFiyatAltLimit = !string.IsNullOrEmpty(Convert.ToString(row["SatisFiyatAltLimit"])) ? Convert.ToBoolean(row["SatisFiyatAltLimit"]) : false;

                satisParametre.CariKartiIskontoMalBazli = !string.IsNullOrEmpty(Convert.ToString(row["CariKartiIskontoMalBazli"])) ? Convert.ToBoolean(row["CariKartiIskontoMalBazli"]) : false;

                satisParametre.HizliSatisOdemeTumuOtoYazilsin = !string.IsNullOrEmpty(Convert.ToString(row["HizliSatisOdemeTumuOtoYazilsin"])) ? Convert.ToBoolean(row["HizliSatisOdemeTumuOtoYazilsin"]) : false;

                satisParametre.BasimYapilsinIsaretsizGelsin = !string.IsNullOrEmpty(Convert.ToString(row["BasimYapilsinIsaretsizGelsin"])) ? Convert.ToBoolean(row["BasimYapilsinIsaretsizGelsin"]) : false;

                satisParametre.TaxfreeVarMi = !string.IsNullOrEmpty(Convert.ToString(row["TaxfreeVarMi"])) ? Convert.ToBoolean(row["TaxfreeVarMi"]) : false;
                // The tax-free credentials and settings are copied as stored strings. Only
                // TaxfreeTest is a flag, and it defaults to false when NULL.
                satisParametre.TaxfreeKullaniciAdi = Convert.ToString(row["TaxfreeKullaniciAdi"]);
                satisParametre.TaxfreeSifre = Convert.ToString(row["TaxfreeSifre"]);
                satisParametre.TaxfreeDil= Convert.ToString(row["TaxfreeDil"]);
                satisParametre.TaxfreeShopId = Convert.ToString(row["TaxfreeShopId"]);
                satisParametre.TaxfreeTest = !string.IsNullOrEmpty(Convert.ToString(row["TaxfreeTest"])) ? Convert.ToBoolean(row["TaxfreeTest"]) : false;
            }
            else
            {
                // No matching row gives null, the same result the catch produces.
                satisParametre = null;
            }
        }
        catch (Exception)
        {
            // The exception is swallowed. The caller gets null with no reason attached.
            satisParametre = null;
        }

        return satisParametre;
    }

    /// <summary>
    /// Reads the AlisParametreleri row for one company and branch and returns null on no row or on
    /// any error. Unlike the sales reader, nearly every boolean, int and decimal here is converted
    /// without a guard. A NULL in almost any column therefore nulls the whole object. Only the four
    /// description labels and the two SatirBazli code flags at the end tolerate NULL.
    /// </summary>
    public async Task<AlisParametre> AlisParametreOku(int sirketKodu, int subeKodu)
    {
        AlisParametre alisParametre = new AlisParametre();
        try
        {
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;

            string queryMSSQL = @"
SELECT * FROM AlisParametreleri WITH(NOLOCK) 
WHERE SirketKodu = @SirketKodu 
AND SubeKodu = @SubeKodu";

            DataTable paramTable = await db.GetDataTable(queryMSSQL, parameters);
            if (paramTable.Rows.Count > 0)
            {
                var row = paramTable.Rows[0];

                alisParametre.Id = Convert.ToInt32(row["Id"]);

                // Unguarded booleans: Convert.ToBoolean throws on DBNull, and the catch then
                // returns null.
                alisParametre.FarkliBirimlerdenMalGirisiYapilsin = Convert.ToBoolean(row["FarkliBirimlerdenMalGirisiYapilsin"]);
                alisParametre.IrsaliyeFaturadaFiyatDegismesin = Convert.ToBoolean(row["IrsaliyeFaturadaFiyatDegismesin"]);

                alisParametre.DovizTakibiYapilsin = Convert.ToBoolean(row["DovizTakibiYapilsin"]);
                alisParametre.DovizTipi = Convert.ToInt32(row["DovizTipi"]);

                alisParametre.MalFazlasiIskontosuUygulansin = Convert.ToBoolean(row["MalFazlasiIskontosuUygulansin"]);
                alisParametre.MalBaziIskontosuUygulansin = Convert.ToBoolean(row["MalBaziIskontosuUygulansin"]);
                // Unguarded int, as in the sales reader.
                alisParametre.IskontoKademe = Convert.ToInt32(row["IskontoKademe"]);

                alisParametre.GenelIskonto1 = Convert.ToBoolean(row["GenelIskonto1"]);
                alisParametre.GenelIskonto2 = Convert.ToBoolean(row["GenelIskonto2"]);
                alisParametre.GenelIskonto3 = Convert.ToBoolean(row["GenelIskonto3"]);
                alisParametre.EkMaliyet1 = Convert.ToBoolean(row["EkMaliyet1"]);

                // Uses the same fallback labels as the sales reader when the column is empty or
                // NULL.
                alisParametre.GenelIskonto1Aciklama = !string.IsNullOrEmpty(Convert.ToString(row["GenelIskonto1Aciklama"])) ? Convert.ToString(row["GenelIskonto1Aciklama"]) : "FAT.ALT.ISK1";
                alisParametre.GenelIskonto2Aciklama = !string.IsNullOrEmpty(Convert.ToString(row["GenelIskonto2Aciklama"])) ? Convert.ToString(row["GenelIskonto2Aciklama"]) : "FAT.ALT.ISK2";
                alisParametre.GenelIskonto3Aciklama = !string.IsNullOrEmpty(Convert.ToString(row["GenelIskonto3Aciklama"])) ? Convert.ToString(row["GenelIskonto3Aciklama"]) : "FAT.ALT.ISK3";
                alisParametre.EkMaliyet1Aciklama = !string.IsNullOrEmpty(Convert.ToString(row["EkMaliyet1Aciklama"])) ? Convert.ToString(row["EkMaliyet1Aciklama"]) : "FAT.ALTM1";

                // Unlike the sales reader, these are not guarded. A NULL numerator or denominator
                // makes the whole purchase settings object null instead of giving 0.
                alisParametre.TevkifatPay = Convert.ToDecimal(row["TevkifatPay"]);
                alisParametre.TevkifatPayda = Convert.ToDecimal(row["TevkifatPayda"]);

                alisParametre.GenellikleKdvHaric = Convert.ToBoolean(row["GenellikleKdvHaric"]);
                alisParametre.KdvDahilHaricHerFaturadaSorulsunMu = Convert.ToBoolean(row["KdvDahilHaricHerFaturadaSorulsunMu"]);
                // The column read is HerSatirdaKdvSorulsun, while the sales table uses
                // HerSatirdaKdvSorulsunMu. Each reader needs its own table's spelling.
                alisParametre.HerSatirdaKdvSorulsun = Convert.ToBoolean(row["HerSatirdaKdvSorulsun"]);

                alisParametre.AlisFiyatiSonGirisFiyatiOlsun = Convert.ToBoolean(row["AlisFiyatiSonGirisFiyatiOlsun"]);
                // Unguarded int. The next flag and the ten description strings follow the same
                // rules as in the sales reader, except that the flag here is not guarded.
                alisParametre.AlisFiyati = Convert.ToInt32(row["AlisFiyati"]);

                alisParametre.EkAciklamaVarMi = Convert.ToBoolean(row["EkAciklamaVarMi"]);

                alisParametre.EkAciklama1 = Convert.ToString(row["EkAciklama1"]);
                alisParametre.EkAciklama2 = Convert.ToString(row["EkAciklama2"]);
                alisParametre.EkAciklama3 = Convert.ToString(row["EkAciklama3"]);
                alisParametre.EkAciklama4 = Convert.ToString(row["EkAciklama4"]);
                alisParametre.EkAciklama5 = Convert.ToString(row["EkAciklama5"]);
                alisParametre.EkAciklama6 = Convert.ToString(row["EkAciklama6"]);
                alisParametre.EkAciklama7 = Convert.ToString(row["EkAciklama7"]);
                alisParametre.EkAciklama8 = Convert.ToString(row["EkAciklama8"]);
                alisParametre.EkAciklama9 = Convert.ToString(row["EkAciklama9"]);
                alisParametre.EkAciklama10 = Convert.ToString(row["EkAciklama10"]);

                // Unguarded booleans. A NULL in either serial-tracking column nulls the result.
                alisParametre.SeriTakibiOtoUretilsin = Convert.ToBoolean(row["SeriTakibiOtoUretilsin"]);
                alisParametre.SeriTakibiSonKullanmaTarihiBosGecilmesin = Convert.ToBoolean(row["SeriTakibiSonKullanmaTarihiBosGecilmesin"]);

                alisParametre.SatirBazliVadeGunu = Convert.ToBoolean(row["SatirBazliVadeGunu"]);
                alisParametre.IrsaliyeFaturadaTutarDegismesin = Convert.ToBoolean(row["IrsaliyeFaturadaTutarDegismesin"]);
                alisParametre.CariKartiIskontoMalBazli = Convert.ToBoolean(row["CariKartiIskontoMalBazli"]);

                // Only these two flags are guarded. They default to false when NULL, while the
                // flags just above them do not.
                alisParametre.SatirBazliPlasiyerKodu = !string.IsNullOrEmpty(Convert.ToString(row["SatirBazliPlasiyerKodu"])) ? Convert.ToBoolean(row["SatirBazliPlasiyerKodu"]) : false;
                alisParametre.SatirBazliProjeKodu = !string.IsNullOrEmpty(Convert.ToString(row["SatirBazliProjeKodu"])) ? Convert.ToBoolean(row["SatirBazliProjeKodu"]) : false;
            }
            else
            {
                // No matching row gives null.
                alisParametre = null;
            }
        }
        catch (Exception)
        {
            // Any failure gives null, and the exception is dropped.
            alisParametre = null;
        }

        return alisParametre;
    }

    /// <summary>
    /// Reads the EFaturaParametreleri row for one company and branch, covering the integrator,
    /// credentials, series and which extra fields to include. It returns null on no row or on any
    /// error. Every column except SonMukellefGuncelZaman is converted without a guard.
    /// </summary>
    public async Task<EFaturaParametre> EFaturaParametreOku(int sirketKodu, int subeKodu)
    {
        EFaturaParametre efaturaParametre = new EFaturaParametre();
        try
        {
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            // A single-line query with the same company and branch filter and NOLOCK hint as the
            // other readers.
            string query = "SELECT * FROM EFaturaParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
            DataTable paramTable = await db.GetDataTable(query, parameters);
            if (paramTable.Rows.Count > 0)
            {
                var row = paramTable.Rows[0];

                efaturaParametre.Id = Convert.ToInt32(row["Id"]);
                // SirketKodu is read back from the row instead of being copied from the argument.
                // It equals the argument whenever a row matches.
                efaturaParametre.SirketKodu = Convert.ToInt32(row["SirketKodu"]);
                efaturaParametre.Entegrator = Convert.ToString(row["Entegrator"]);
                efaturaParametre.KisaKod = Convert.ToString(row["KisaKod"]);

                efaturaParametre.KullaniciAdi = Convert.ToString(row["KullaniciAdi"]);
                // User name and password are copied exactly as stored.
                efaturaParametre.Sifre = Convert.ToString(row["Sifre"]);

                efaturaParametre.EFatura = Convert.ToBoolean(row["EFatura"]);
                efaturaParametre.EArsiv = Convert.ToBoolean(row["EArsiv"]);

                efaturaParametre.EFaturaSeri = Convert.ToString(row["EFaturaSeri"]);
                efaturaParametre.EArsivSeri = Convert.ToString(row["EArsivSeri"]);
                efaturaParametre.EArsivInternetSeri = Convert.ToString(row["EArsivInternetSeri"]);

                // Test is an unguarded flag. A NULL here nulls the whole object.
                efaturaParametre.Test = Convert.ToBoolean(row["Test"]);
                // Here Aciklama1 to Aciklama10 are booleans, not text, and all of them are
                // unguarded.
                efaturaParametre.Aciklama1 = Convert.ToBoolean(row["Aciklama1"]);
                efaturaParametre.Aciklama2 = Convert.ToBoolean(row["Aciklama2"]);
                efaturaParametre.Aciklama3 = Convert.ToBoolean(row["Aciklama3"]);
                efaturaParametre.Aciklama4 = Convert.ToBoolean(row["Aciklama4"]);
                efaturaParametre.Aciklama5 = Convert.ToBoolean(row["Aciklama5"]);
                efaturaParametre.Aciklama6 = Convert.ToBoolean(row["Aciklama6"]);
                efaturaParametre.Aciklama7 = Convert.ToBoolean(row["Aciklama7"]);
                efaturaParametre.Aciklama8 = Convert.ToBoolean(row["Aciklama8"]);
                efaturaParametre.Aciklama9 = Convert.ToBoolean(row["Aciklama9"]);
                efaturaParametre.Aciklama10 = Convert.ToBoolean(row["Aciklama10"]);
                efaturaParametre.Plasiyer = Convert.ToBoolean(row["Plasiyer"]);
                efaturaParametre.UrunSeri = Convert.ToBoolean(row["UrunSeri"]);
                efaturaParametre.KurBilgisi = Convert.ToBoolean(row["KurBilgisi"]);
                efaturaParametre.TahsilatBilgisi = Convert.ToBoolean(row["TahsilatBilgisi"]);

                // The only guarded column in this method. A NULL gives a null DateTime instead of
                // throwing. For example, DBNull gives null, while a stored timestamp is converted
                // with Convert.ToDateTime.
                efaturaParametre.SonMukellefGuncelZaman = !string.IsNullOrEmpty(Convert.ToString(row["SonMukellefGuncelZaman"])) ? Convert.ToDateTime(row["SonMukellefGuncelZaman"]) : (DateTime?)null;
                // Unguarded flag, read as it is at the moment of the query.
                efaturaParametre.MukellefGuncellemeCalisiyor = Convert.ToBoolean(row["MukellefGuncellemeCalisiyor"]);
                // Three unguarded ints. They are kept as numbers, and nothing here checks their
                // range.
                efaturaParametre.KamuIbanBilgiAlani = Convert.ToInt32(row["KamuIbanBilgiAlani"]);
                efaturaParametre.KamuOdemeKoduAlani = Convert.ToInt32(row["KamuOdemeKoduAlani"]);
                efaturaParametre.KamuOdemeAciklamaAlani = Convert.ToInt32(row["KamuOdemeAciklamaAlani"]);

                // The e-dispatch flag, series and price flag follow the same rules: the flags are
                // unguarded, and the series becomes empty when NULL.
                efaturaParametre.EIrsaliye = Convert.ToBoolean(row["EIrsaliye"]);
                efaturaParametre.EIrsaliyeSeri = Convert.ToString(row["EIrsaliyeSeri"]);
                efaturaParametre.EIrsaliyeFiyatGonderilsin = Convert.ToBoolean(row["EIrsaliyeFiyatGonderilsin"]);
            }
            else
            {
                efaturaParametre = null;
            }

        }
        catch (Exception)
        {
            efaturaParametre = null;
        }

        return efaturaParametre;
    }

    /// <summary>
    /// Reads one default-mapping row for the company and branch into a DefaultMappingDTO. It
    /// returns null on no row or on any error. All int and boolean columns are unguarded, so a NULL
    /// in any of them nulls the whole result. The string columns become empty when NULL.
    /// </summary>
    public async Task<DefaultMappingDTO> DefaultMappingOku(int sirketKodu, int subeKodu)
    {
        DefaultMappingDTO defaultMapping = new DefaultMappingDTO();
        try
        {
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            string query = "SELECT * FROM EmaarOracleDefaultMapping WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                defaultMapping.Id = Convert.ToInt32(dr["Id"]);
                // Unguarded int. The code and description pairs that follow are all strings and
                // cannot fail on NULL.
                defaultMapping.BooksId = Convert.ToInt32(dr["BooksId"]);

                defaultMapping.Company = Convert.ToString(dr["Company"]);
                defaultMapping.CompanyDescription = Convert.ToString(dr["CompanyDescription"]);

                defaultMapping.Lob = Convert.ToString(dr["Lob"]);
                defaultMapping.LobDescription = Convert.ToString(dr["LobDescription"]);

                defaultMapping.CostCenter = Convert.ToString(dr["CostCenter"]);
                defaultMapping.CostCenterDescription = Convert.ToString(dr["CostCenterDescription"]);

                defaultMapping.ProjectCode = Convert.ToString(dr["ProjectCode"]);
                defaultMapping.ProjectCodeDescription = Convert.ToString(dr["ProjectCodeDescription"]);

                defaultMapping.Feature1 = Convert.ToString(dr["Feature1"]);
                defaultMapping.Feature1Description = Convert.ToString(dr["Feature1Description"]);

                defaultMapping.Feature2 = Convert.ToString(dr["Feature2"]);
                defaultMapping.Feature2Description = Convert.ToString(dr["Feature2Description"]);
                defaultMapping.EFaturaSeri = Convert.ToString(dr["EFaturaSeri"]);
                defaultMapping.EArsivSeri = Convert.ToString(dr["EArsivSeri"]);
                // Both numbers are unguarded ints. A value larger than Int32.MaxValue would cause
                // an OverflowException and return null.
                defaultMapping.EFaturaNumara = Convert.ToInt32(dr["EFaturaNumara"]);
                defaultMapping.EArsivNumara = Convert.ToInt32(dr["EArsivNumara"]);
                defaultMapping.EFaturaVarMi = Convert.ToBoolean(dr["EFaturaVarMi"]);
                defaultMapping.EArsivVarMi = Convert.ToBoolean(dr["EArsivVarMi"]);
                defaultMapping.EFaturaInternetSeri = Convert.ToString(dr["EFaturaInternetSeri"]);
                defaultMapping.EArsivInternetSeri = Convert.ToString(dr["EArsivInternetSeri"]);
                // Unguarded boolean, like the two Var flags above it.
                defaultMapping.SatisMaliyetKumulatif = Convert.ToBoolean(dr["SatisMaliyetKumulatif"]);
                defaultMapping.EFaturaAcikSeri = Convert.ToString(dr["EFaturaAcikSeri"]);
                defaultMapping.EArsivAcikSeri = Convert.ToString(dr["EArsivAcikSeri"]);
            }
            else
            {
                defaultMapping = null;
            }
        }
        catch (Exception)
        {
            defaultMapping = null;
        }
        return defaultMapping;
    }

    /// <summary>
    /// Reads every row of OzelParametreler, with no company or branch filter, into group, key and
    /// value strings. No rows gives an empty list, while an error gives null. The two cases can be
    /// told apart, unlike in the single-row readers.
    /// </summary>
    public async Task<List<OzelParametreDTO>> OzelParametreOku()
    {
        List<OzelParametreDTO> result = new List<OzelParametreDTO>();
        try
        {
            MsSQLDatabase db = new MsSQLDatabase();
            // The interpolated string has no placeholders, and GetDataTable is called without
            // parameters.
            string query = $"select * from OzelParametreler with(nolock)";

            DataTable dt = await db.GetDataTable(query);
            // The three fields are converted with Convert.ToString, which turns DBNull into "". A
            // NULL cell therefore cannot fail here. Only a database error or a missing column
            // leads to null. Duplicate keys are kept as separate items.
            if (dt.Rows.Count > 0)
                result = dt.AsEnumerable().Select(q => new OzelParametreDTO
                {
                    GrupKodu = Convert.ToString(q["GrupKodu"]),
                    Anahtar = Convert.ToString(q["Anahtar"]),
                    Deger = Convert.ToString(q["Deger"]),
                }).ToList();
        }
        catch (Exception)
        {
            // Any failure gives null, not the empty list the method starts with.
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Builds the list of measurement units used for e-invoices, pairing each unit name with its
    /// quantity code. It returns null both when there is no data and on error. This differs from
    /// the other list readers in this file, which return an empty list when no rows match.
    /// </summary>
    public async Task<List<EFaturaOlcuBirimi>> EFaturaQuantityCodes()
    {
        List<EFaturaOlcuBirimi> result = new List<EFaturaOlcuBirimi>();
        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();

            // The inner part collects every distinct unit name from the three unit columns of
            // StokKarti and left-joins it to EFaturaQuantityCode, so a unit without a code comes
            // out with a NULL QuantityCode. UNION ALL then adds every row of the code table, and
            // the outer query removes NULL unit names and groups by both columns to collapse
            // duplicates. For example, with stock units KG and ADET and codes KG→C1 and LT→C2, the
            // result is (ADET, NULL), (KG, C1) and (LT, C2).
            string query = @"select * from (
                                 select 
                                 	o.olcu AS OlcuBirim,
                                 	q.QuantityCode
                                 from (
                                 SELECT OlcuBirim1 as olcu FROM StokKarti WITH(NOLOCK) group by OlcuBirim1
                                 union all
                                 SELECT OlcuBirim2 as olcu FROM StokKarti WITH(NOLOCK) group by OlcuBirim2
                                 union all
                                 SELECT OlcuBirim3 as olcu FROM StokKarti WITH(NOLOCK) group by OlcuBirim3
                                 ) as o
                                 left join EFaturaQuantityCode q with(nolock) on o.olcu = q.OlcuBirim
                                 group by o.olcu, q.QuantityCode
                                 union all
                                 select OlcuBirim, QuantityCode from EFaturaQuantityCode q with(nolock)
                                 ) as rapor where OlcuBirim is not null group by OlcuBirim, QuantityCode";

            // No parameters are passed, so the list covers every stock card and every code row,
            // with no company or branch filter.
            DataTable quantityCode = await dbMSSQL.GetDataTable(query);
            // A NULL QuantityCode becomes an empty string in EFaturaOlcuBirim, so units without a
            // code can be found by testing for "". Each item gets the fixed Sil value "X".
            if (quantityCode.Rows.Count > 0)
                result = quantityCode.AsEnumerable().Select(q => new EFaturaOlcuBirimi
                {
                    CenterOlcuBirim = Convert.ToString(q["OlcuBirim"]),
                    EFaturaOlcuBirim = Convert.ToString(q["QuantityCode"]),
                    Sil = "X"
                }).ToList();
            else
            {
                // An empty query result gives null here, not an empty list.
                result = null;
            }
        }
        catch (Exception)
        {
            // A failure also gives null, the same as the no-data case above.
            result = null;
        }
        return result;
    }
    /// <summary>
    /// Reads the MagazacilikParametreler row for one company and branch. It fills Id and four
    /// flags, all unguarded, so a NULL in any of them makes the result null. No row or any error
    /// also gives null.
    /// </summary>
    public async Task<MagazacilikParametreler> MagazaParametreOku(int sirketKodu, int subeKodu)
    {
        MagazacilikParametreler result = new MagazacilikParametreler();
        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            string query = $"select * from MagazacilikParametreler with(nolock) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

            // Although the variable is named quantityCode, it holds the rows of
            // MagazacilikParametreler. The same name is reused the same way in the next readers.
            DataTable quantityCode = await dbMSSQL.GetDataTable(query, parameters);
            if (quantityCode.Rows.Count > 0)
            {
                var q = quantityCode.Rows[0];
                result.Id = Convert.ToInt32(q["Id"]);
                result.TeshirVarMi = Convert.ToBoolean(q["TeshirVarMi"]);
                result.MagazacilikVarMi = Convert.ToBoolean(q["MagazacilikVarMi"]);
                result.SeriZorunluMu = Convert.ToBoolean(q["SeriZorunluMu"]);
                result.BakiyeDussunMu = Convert.ToBoolean(q["BakiyeDussunMu"]);
            }
            else
            {
                result = null;
            }
        }
        catch (Exception)
        {
            result = null;
        }
        return result;
    }
    /// <summary>
    /// Reads the RestoranParametreleri row for one company and branch. It returns null on no row,
    /// on any error, and when any int or boolean column is NULL, because none of those conversions
    /// are guarded.
    /// </summary>
    public async Task<RestoranParametreleri> RestoranParametreOku(int sirketKodu, int subeKodu)
    {
        RestoranParametreleri result = new RestoranParametreleri();
        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            string query = $"select * from RestoranParametreleri with(nolock) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

            DataTable quantityCode = await dbMSSQL.GetDataTable(query, parameters);
            if (quantityCode.Rows.Count > 0)
            {
                var q = quantityCode.Rows[0];
                result.Id = Convert.ToInt32(q["Id"]);
                result.RestoranUygulamasiMi = Convert.ToBoolean(q["RestoranUygulamasiMi"]);
                // Copied exactly as stored. A NULL column becomes an empty string.
                result.AdisyonSilmeSifresi = Convert.ToString(q["AdisyonSilmeSifresi"]);
                result.MasaTiklanincaSifreSor = Convert.ToBoolean(q["MasaTiklanincaSifreSor"]);
                result.TerminalOturumunuOtomatikKapat = Convert.ToBoolean(q["TerminalOturumunuOtomatikKapat"]);
                // Unguarded int, copied without a unit change or a range check. The permission
                // flags that follow are all unguarded booleans.
                result.TerminalOturumKapanmaSuresi = Convert.ToInt32(q["TerminalOturumKapanmaSuresi"]);
                result.MasaDegistirme = Convert.ToBoolean(q["MasaDegistirme"]);
                result.MasaBirlestirme = Convert.ToBoolean(q["MasaBirlestirme"]);
                result.MasaBolme = Convert.ToBoolean(q["MasaBolme"]);
                result.AdisyonSilme = Convert.ToBoolean(q["AdisyonSilme"]);
                result.Ikram = Convert.ToBoolean(q["Ikram"]);
                result.FiyatDegistirme = Convert.ToBoolean(q["FiyatDegistirme"]);
                result.Iskonto = Convert.ToBoolean(q["Iskonto"]);
                result.KalemSil = Convert.ToBoolean(q["KalemSil"]);
                result.Indirim = Convert.ToBoolean(q["Indirim"]);
            }
            else
            {
                result = null;
            }
        }
        catch (Exception)
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Reads the BiletParametreleri row for one company and branch. It returns null on no row or on
    /// any error. Every int and boolean is unguarded, and the Guid column must hold parseable text.
    /// </summary>
    public async Task<BiletParametreleri> BiletParametreOku(int sirketKodu, int subeKodu)
    {
        BiletParametreleri result = new BiletParametreleri();
        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            string query = $"select * from BiletParametreleri with(nolock) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

            DataTable quantityCode = await dbMSSQL.GetDataTable(query, parameters);
            if (quantityCode.Rows.Count > 0)
            {
                var q = quantityCode.Rows[0];
                result.Id = Convert.ToInt32(q["Id"]);
                result.BiletUygulamasiVarMi = Convert.ToBoolean(q["BiletUygulamasiVarMi"]);
                result.BiletSatisNoktasindaKantinSatisiVarMi = Convert.ToBoolean(q["BiletSatisNoktasindaKantinSatisiVarMi"]);
                result.BiletSatisGrupKodu = Convert.ToString(q["BiletSatisGrupKodu"]);
                // The validity and query durations are unguarded ints, copied without a unit
                // change.
                result.NormalBiletGecerlilikSuresi = Convert.ToInt32(q["NormalBiletGecerlilikSuresi"]);
                result.AbonmanBiletGunlukGecerlilikAdedi = Convert.ToInt32(q["AbonmanBiletGunlukGecerlilikAdedi"]);
                result.KisiBazindaBiletBasimi = Convert.ToBoolean(q["KisiBazindaBiletBasimi"]);
                result.InternetBiletSatisiVarMi = Convert.ToBoolean(q["InternetBiletSatisiVarMi"]);
                result.InternetBiletGecerlilikSuresi = Convert.ToInt32(q["InternetBiletGecerlilikSuresi"]);
                result.InternetBiletSorgulamaSuresi = Convert.ToInt32(q["InternetBiletSorgulamaSuresi"]);
                result.InternetBiletApiLinki = Convert.ToString(q["InternetBiletApiLinki"]);
                result.SirketKodu = Convert.ToInt32(q["SirketKodu"]);
                result.SubeKodu = Convert.ToInt32(q["SubeKodu"]);
                // The Guid is parsed from the column's text. A NULL column gives "", which makes
                // Guid.Parse throw a FormatException, and the whole result becomes null. A value
                // such as an uppercase GUID with hyphens parses normally.
                result.Guid = Guid.Parse(q["Guid"].ToString());
                result.OtoCariHesapKarti = Convert.ToBoolean(q["OtoCariHesapKarti"]);
                 // A string, so a NULL series gives an empty string even when OtoCariHesapKarti is
                 // true.
                 result.OtoCariHesapKodSeri= Convert.ToString(q["OtoCariHesapKodSeri"]);
            }
            else
            {
                result = null;
            }
        }
        catch (Exception)
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Reads the MusteriEkrani row for one company and branch: the on/off flags, the media type and
    /// path, the slide interval and the scrolling text. It returns null on no row, on any error, on
    /// a NULL int or boolean column, and on a Guid column that does not parse.
    /// </summary>
    public async Task<MusteriEkrani> MusteriEkraniOku(int sirketKodu, int subeKodu)
    {
        MusteriEkrani result = new MusteriEkrani();
        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            string query = $"select * from MusteriEkrani with(nolock) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

            DataTable quantityCode = await dbMSSQL.GetDataTable(query, parameters);
            if (quantityCode.Rows.Count > 0)
            {
                var q = quantityCode.Rows[0];
                result.Id = Convert.ToInt32(q["Id"]);
                result.MusteriEkraniVarMi = Convert.ToBoolean(q["MusteriEkraniVarMi"]);
                result.MusteriEkraniOtoAcilsin = Convert.ToBoolean(q["MusteriEkraniOtoAcilsin"]);
                result.MedyaTipi = Convert.ToString(q["MedyaTipi"]);
                result.MedyaYolu = Convert.ToString(q["MedyaYolu"]);
                // Unguarded int, copied without a unit change.
                result.ResimMedyaGecisSuresi = Convert.ToInt32(q["ResimMedyaGecisSuresi"]);
                result.KayanYazi = Convert.ToString(q["KayanYazi"]);
                result.SirketKodu = Convert.ToInt32(q["SirketKodu"]);
                result.SubeKodu = Convert.ToInt32(q["SubeKodu"]);
                // As in BiletParametreOku, a NULL or malformed Guid makes Guid.Parse throw, and
                // the whole result becomes null.
                result.Guid = Guid.Parse(q["Guid"].ToString());
            }
            else
            {
                result = null;
            }
        }
        catch (Exception)
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Reads the YazarkasaParametreleri row for one company and branch, covering the register
    /// connection, what data is sent, and the scale and cash drawer settings. It returns null on no
    /// row or on any error. All int, decimal and boolean columns are unguarded, and Guid must
    /// parse.
    /// </summary>
    public async Task<YazarkasaParametreleri> YazarkasaParametreleriOku(int sirketKodu, int subeKodu)
    {
        YazarkasaParametreleri result = new YazarkasaParametreleri();
        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            string query = @"SELECT * FROM YazarkasaParametreleri WITH(NOLOCK) 
                         WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
            DataTable dataTable = await dbMSSQL.GetDataTable(query, parameters);
            if (dataTable.Rows.Count > 0)
            {
                var q = dataTable.Rows[0];

                result.Id = Convert.ToInt32(q["Id"]);
                result.YazarkasaBaglantisiVarMi = Convert.ToBoolean(q["YazarkasaBaglantisiVarMi"]);
                result.YazarkasaModeli = Convert.ToString(q["YazarkasaModeli"]);
                result.FiscalId = Convert.ToString(q["FiscalId"]);
                result.BaglantiTipi = Convert.ToString(q["BaglantiTipi"]);
                result.IpAdres = Convert.ToString(q["IpAdres"]);
                // IpPort and BaudRate are unguarded ints, so NULL ports fail the whole read even
                // when the connection type does not use them.
                result.IpPort = Convert.ToInt32(q["IpPort"]);
                result.ComPort = Convert.ToString(q["ComPort"]);
                result.BaudRate = Convert.ToInt32(q["BaudRate"]);
                result.OtoBaglan = Convert.ToBoolean(q["OtoBaglan"]);
                result.GonderilecekFiyat = Convert.ToString(q["GonderilecekFiyat"]);
                result.GonderilecekDepartman = Convert.ToString(q["GonderilecekDepartman"]);
                result.GonderilecekBarkod = Convert.ToString(q["GonderilecekBarkod"]);
                result.FisBasimTuru = Convert.ToString(q["FisBasimTuru"]);
                result.SirketKodu = Convert.ToInt32(q["SirketKodu"]);
                result.SubeKodu = Convert.ToInt32(q["SubeKodu"]);
                result.Guid = Guid.Parse(q["Guid"].ToString());
                // An unguarded decimal, copied without a range check.
                result.FisLimiti = Convert.ToDecimal(q["FisLimiti"]);

                // The scale settings follow the same rules: the flag and ints are unguarded, and
                // the address and model strings become empty when NULL.
                result.TeraziBaglantisiVarMi = Convert.ToBoolean(q["TeraziBaglantisiVarMi"]);
                result.TeraziModeli = Convert.ToString(q["TeraziModeli"]);
                result.TeraziBaglantiTipi = Convert.ToString(q["TeraziBaglantiTipi"]);
                result.TeraziIpAdres = Convert.ToString(q["TeraziIpAdres"]);
                result.TeraziIpPort = Convert.ToInt32(q["TeraziIpPort"]);
                result.TeraziComPort = Convert.ToString(q["TeraziComPort"]);
                result.TeraziBaudRate = Convert.ToInt32(q["TeraziBaudRate"]);
                result.KrediKartiSadecePesin = Convert.ToBoolean(q["KrediKartiSadecePesin"]);
                result.ParaCekmece = Convert.ToBoolean(q["ParaCekmece"]);
                // A string path, copied as stored. An empty value is not replaced with a default
                // here.
                result.ParaCekmecePath = Convert.ToString(q["ParaCekmecePath"]);
            }
            else
            {
                result = null;
            }
        }
        catch (Exception)
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Reads the MuhasebeParametreleri row for one company and branch, then the matching VAT rows,
    /// and splits those rows into the normal and return lists. It returns null on no main row or on
    /// any error in either query. The main row's booleans, ints and decimal are unguarded.
    /// </summary>
    public async Task<MuhasebeParametreleri> MuhasebeParametreleriOku(int sirketKodu, int subeKodu)
    {
        MuhasebeParametreleri result = new MuhasebeParametreleri();

        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            string query = @"SELECT * FROM MuhasebeParametreleri WITH(NOLOCK) 
                         WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
            DataTable dataTable = await dbMSSQL.GetDataTable(query, parameters);
            if (dataTable.Rows.Count > 0)
            {
                var q = dataTable.Rows[0];


                // Company and branch are read back from the row instead of being copied from the
                // arguments.
                result.SirketKodu = Convert.ToInt32(q["SirketKodu"]);
                result.SubeKodu = Convert.ToInt32(q["SubeKodu"]);
                result.OnMuhasebeEntegre = Convert.ToBoolean(q["OnMuhasebeEntegre"]);
                result.SatisFaturaEntegre = Convert.ToBoolean(q["SatisFaturaEntegre"]);
                result.AlisFaturaEntegre = Convert.ToBoolean(q["AlisFaturaEntegre"]);
                result.DatEntegre = Convert.ToBoolean(q["DatEntegre"]);
                result.FaturaMiktarEntegre = Convert.ToBoolean(q["FaturaMiktarEntegre"]);
                // Unguarded int, copied without a range check.
                result.TarihAralikGun = Convert.ToInt32(q["TarihAralikGun"]);

                result.SatisFaturaIskontoEntegre = Convert.ToBoolean(q["SatisFaturaIskontoEntegre"]);
                result.SatisSatirIskontoHesabi = Convert.ToString(q["SatisSatirIskontoHesabi"]);
                result.SatisMalFazlasiIskontoHesabi = Convert.ToString(q["SatisMalFazlasiIskontoHesabi"]);
                result.SatisGenelIskontoHesabi = Convert.ToString(q["SatisGenelIskontoHesabi"]);
                result.SatisEkMaliyet12Hesabi = Convert.ToString(q["SatisEkMaliyet12Hesabi"]);
                result.SatisEkMaliyet3Hesabi = Convert.ToString(q["SatisEkMaliyet3Hesabi"]);
                result.SatisOtvHesabi = Convert.ToString(q["SatisOtvHesabi"]);
                result.SatisIadeOtvHesabi = Convert.ToString(q["SatisIadeOtvHesabi"]);
                result.SatisOtvTevkifatHesabi = Convert.ToString(q["SatisOtvTevkifatHesabi"]);
                result.SatisIadeOtvTevkifatHesabi = Convert.ToString(q["SatisIadeOtvTevkifatHesabi"]);

                result.AlisFaturaIskontoEntegre = Convert.ToBoolean(q["AlisFaturaIskontoEntegre"]);
                result.AlisSatirIskontoHesabi = Convert.ToString(q["AlisSatirIskontoHesabi"]);
                result.AlisMalFazlasiIskontoHesabi = Convert.ToString(q["AlisMalFazlasiIskontoHesabi"]);
                result.AlisGenelIskontoHesabi = Convert.ToString(q["AlisGenelIskontoHesabi"]);
                result.AlisEkMaliyet12Hesabi = Convert.ToString(q["AlisEkMaliyet12Hesabi"]);
                result.AlisEkMaliyet3Hesabi = Convert.ToString(q["AlisEkMaliyet3Hesabi"]);
                result.AlisOtvHesabi = Convert.ToString(q["AlisOtvHesabi"]);
                result.AlisIadeOtvHesabi = Convert.ToString(q["AlisIadeOtvHesabi"]);
                result.AlisOtvTevkifatHesabi = Convert.ToString(q["AlisOtvTevkifatHesabi"]);
                result.AlisIadeOtvTevkifatHesabi = Convert.ToString(q["AlisIadeOtvTevkifatHesabi"]);

                result.YuvarlamaFarkHesabi = Convert.ToString(q["YuvarlamaFarkHesabi"]);

                // An unguarded decimal that is copied as it is. Nothing here applies it to any
                // amount.
                result.AktarimYuvarlamaBazi = Convert.ToDecimal(q["AktarimYuvarlamaBazi"]);

                result.MalAlisHesabiDetayli = Convert.ToBoolean(q["MalAlisHesabiDetayli"]);
                result.MalAlisHesabi = Convert.ToString(q["MalAlisHesabi"]);
                result.SatistanIadeHesabi = Convert.ToString(q["SatistanIadeHesabi"]);

                result.MalSatisHesabiDetayli = Convert.ToBoolean(q["MalSatisHesabiDetayli"]);
                result.MalSatisHesabi = Convert.ToString(q["MalSatisHesabi"]);
                result.AlistanIadeHesabi = Convert.ToString(q["AlistanIadeHesabi"]);

                result.MusteriHesabiDetayli = Convert.ToBoolean(q["MusteriHesabiDetayli"]);
                result.MusteriHesabi = Convert.ToString(q["MusteriHesabi"]);

                result.SaticiHesabiDetayli = Convert.ToBoolean(q["SaticiHesabiDetayli"]);
                result.SaticiHesabi = Convert.ToString(q["SaticiHesabi"]);

                result.MusteriSenetleriEntegre = Convert.ToBoolean(q["MusteriSenetleriEntegre"]);
                result.MusteriSenetleriHesabi = Convert.ToString(q["MusteriSenetleriHesabi"]);
                result.BorcSenetleriEntegre = Convert.ToBoolean(q["BorcSenetleriEntegre"]);
                result.BorcSenetleriHesabi = Convert.ToString(q["BorcSenetleriHesabi"]);

                result.MusteriCekleriEntegre = Convert.ToBoolean(q["MusteriCekleriEntegre"]);
                result.MusteriCekleriHesabi = Convert.ToString(q["MusteriCekleriHesabi"]);
                result.BorcCekleriEntegre = Convert.ToBoolean(q["BorcCekleriEntegre"]);
                result.BorcCekleriHesabi = Convert.ToString(q["BorcCekleriHesabi"]);

                result.SadeceMuhasebelesmemisler = Convert.ToBoolean(q["SadeceMuhasebelesmemisler"]);

                result.ProjeKodunaGoreFiltre = Convert.ToBoolean(q["ProjeKodunaGoreFiltre"]);
                // The selected project codes stay as one raw string. They are not split or
                // validated here.
                result.SeciliProjeKodlari = Convert.ToString(q["SeciliProjeKodlari"]); 

                // Runs only after a main row was found, and reuses the same parameters Hashtable
                // with the same two keys. If there is no main row, no VAT query is made.
                string queryKdv = @"SELECT * FROM MuhasebeKdvParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                // An error in this second query reaches the outer catch, so the result is null
                // even though the main row was already read successfully.
                DataTable dtKdv = await dbMSSQL.GetDataTable(queryKdv, parameters);
                // Each VAT row becomes one item. KdvOrani and the two ints are unguarded, so a
                // NULL in any VAT row nulls the whole result.
                var kdvs = dtKdv.AsEnumerable().Select(d => new MuhasebeKdvParametreleri
                {
                    SirketKodu = Convert.ToInt32(d["SirketKodu"]),
                    SubeKodu = Convert.ToInt32(d["SubeKodu"]),
                    KdvTipi = Convert.ToString(d["KdvTipi"]),
                    KdvOrani = Convert.ToDecimal(d["KdvOrani"]),
                    IndirilecekKdvHesabi = Convert.ToString(d["IndirilecekKdvHesabi"]),
                    HesaplananKdvHesabi = Convert.ToString(d["HesaplananKdvHesabi"])
                }).ToList();
                result.Kdvs = kdvs.Where(k => k.KdvTipi == "K").ToList();
                result.IadeKdvs = kdvs.Where(k => k.KdvTipi == "I").ToList();
            }
            else
            {
                result = null;
            }
        }
        catch (Exception)
        {
            result = null;
        }

        return result;
    }

    /// <summary>
    /// Looks up an account's name in HesapPlani by its code alone, with no company or branch
    /// filter. It returns "" both when no account matches and when the query fails, so callers
    /// cannot tell a missing account from an error.
    /// </summary>
    public static async Task<string> HesapAdiBul(string hesapKodu)
    {
        string result = "";
        try
        {

            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@HesapKodu"] = hesapKodu;
            // A null hesapKodu is still passed as a parameter. What GetDataTable sends for it is
            // decided outside this file.
            string query = $"select * from HesapPlani with(nolock) where HesapKodu = @HesapKodu";
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                // Only the first matching row is used. A NULL name gives "".
                result = Convert.ToString(dt.Rows[0]["HesapAdi"]);
            }
        }
        catch
        {
            result = "";
        }
        return result;
    }

    /// <summary>
    /// Reads the UretimParametreleri row for one company and branch, then loads the user-defined
    /// field list. It returns null on no row or on any error. This is the only reader here that
    /// also shows an error dialog in its catch.
    /// </summary>
    public async Task<UretimParametreleri> UretimParametreOku(int sirketKodu, int subeKodu)
    {
        UretimParametreleri uretimParametre = new UretimParametreleri();
        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            string query = @"SELECT * FROM UretimParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
            DataTable dataTable = await dbMSSQL.GetDataTable(query, parameters);
            if (dataTable.Rows.Count > 0)
            {
                var row = dataTable.Rows[0];

                uretimParametre.Id = Convert.ToInt32(row["Id"]);

                uretimParametre.MamulStokGirisiYapilmasin = Convert.ToBoolean(row["MamulStokGirisiYapilmasin"]);

                uretimParametre.MamulAltKirilimVarMi = Convert.ToBoolean(row["MamulAltKirilimVarMi"]);
                uretimParametre.MamulAltKirilimBaslik = Convert.ToString(row["MamulAltKirilimBaslik"]);
                uretimParametre.MamulMaliyetTutarAksiyon = Convert.ToString(row["MamulMaliyetTutarAksiyon"]);
                uretimParametre.MamulMaliyetSistemiFarkliMi = Convert.ToBoolean(row["MamulMaliyetSistemiFarkliMi"]);
                // Unguarded int, kept as a plain number and not converted to MaliyetTipi.
                uretimParametre.MamulMaliyetSistemi = Convert.ToInt32(row["MamulMaliyetSistemi"]);

                // The multiplier is an unguarded decimal and the unit is an unguarded int. Neither
                // is checked for zero or sign.
                uretimParametre.MiktarCarpan = Convert.ToDecimal(row["MiktarCarpan"]);
                uretimParametre.MiktarBirim = Convert.ToInt32(row["MiktarBirim"]);

                uretimParametre.DovizTipi = Convert.ToInt32(row["DovizTipi"]);

                uretimParametre.AltKirilimKontrol = Convert.ToBoolean(row["AltKirilimKontrol"]);

                uretimParametre.KullaniciTanimliSahaVarMi = Convert.ToBoolean(row["KullaniciTanimliSahaVarMi"]);
                // The query has no company or branch filter, so every row of
                // UretimKullaniciSahalari is returned for every caller, in ascending Sira order.
                // It runs only when the main row exists.
                string queryKullaniciSahalari = @"SELECT * FROM UretimKullaniciSahalari WITH(NOLOCK) ORDER BY Sira ASC";
                var dt = await dbMSSQL.GetDataTable(queryKullaniciSahalari, parameters);
                // Each row becomes one field definition. Nullable and Sira are unguarded, so a
                // NULL in either one nulls the whole result. Each item gets the fixed Sil value
                // "X".
                uretimParametre.KullaniciSahaFields = dt.AsEnumerable().Select(d => new UretimKullaniciSahaFields
                {
                    Sira = Convert.ToInt32(d["Sira"]),
                    FieldName = Convert.ToString(d["FieldName"]),
                    Caption = Convert.ToString(d["Caption"]),
                    DataType = Convert.ToString(d["DataType"]),
                    DataValues = Convert.ToString(d["DataValues"]),
                    Nullable = Convert.ToBoolean(d["Nullable"]),
                    Sil = "X"
                }).ToList();
            }
            else
            {
                // No matching row gives null without showing a dialog. Only exceptions reach the
                // dialog below.
                uretimParametre = null;
            }
        }
        catch (Exception e)
        {
            // The dialog is shown from inside the reader, and only where a user can answer it.
            if (Environment.UserInteractive)
                XtraMessageBox.Show(e.Message, "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // After the dialog, or without it, the result is null. The exception is not rethrown.
            uretimParametre = null;
        }
        return uretimParametre;
    }

    /// <summary>
    /// Reads every EFaturaAciklama row for the company and branch into Id and text items. No rows
    /// gives an empty list, and an error gives null.
    /// </summary>
    public async Task<List<EFaturaAciklama>> EFaturaAciklamaOku(int sirketKodu, int subeKodu)
    {
        List<EFaturaAciklama> result = new List<EFaturaAciklama>();
        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            string query = $"select * from EFaturaAciklama with(nolock) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

            DataTable quantityCode = await dbMSSQL.GetDataTable(query, parameters);
            // Id is an unguarded int, so one NULL Id nulls the whole list. A NULL text becomes "".
            // Each item gets Sil "X".
            if (quantityCode.Rows.Count > 0)
                result = quantityCode.AsEnumerable().Select(q => new EFaturaAciklama
                {
                    Id = Convert.ToInt32(q["Id"]),
                    Aciklama = Convert.ToString(q["Aciklama"]),
                    Sil = "X"
                }).ToList();
        }
        catch (Exception)
        {
            // Any failure gives null, which is different from the empty list returned when nothing
            // matches.
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Same shape as EFaturaAciklamaOku, but reads EArsivAciklama. The empty-list and null rules
    /// are the same.
    /// </summary>
    public async Task<List<EFaturaAciklama>> EArsivAciklamaOku(int sirketKodu, int subeKodu)
    {
        List<EFaturaAciklama> result = new List<EFaturaAciklama>();
        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            string query = $"select * from EArsivAciklama with(nolock) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

            DataTable quantityCode = await dbMSSQL.GetDataTable(query, parameters);
            if (quantityCode.Rows.Count > 0)
                result = quantityCode.AsEnumerable().Select(q => new EFaturaAciklama
                {
                    Id = Convert.ToInt32(q["Id"]),
                    Aciklama = Convert.ToString(q["Aciklama"]),
                    Sil = "X"
                }).ToList();
        }
        catch (Exception)
        {
            // Failure gives null. No matching rows give the empty list.
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Same shape again, reading EIrsaliyeAciklama for the company and branch.
    /// </summary>
    public async Task<List<EFaturaAciklama>> EIrsaliyeAciklamaOku(int sirketKodu, int subeKodu)
    {
        List<EFaturaAciklama> result = new List<EFaturaAciklama>();
        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            string query = $"select * from EIrsaliyeAciklama with(nolock) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

            DataTable quantityCode = await dbMSSQL.GetDataTable(query, parameters);
            if (quantityCode.Rows.Count > 0)
                result = quantityCode.AsEnumerable().Select(q => new EFaturaAciklama
                {
                    Id = Convert.ToInt32(q["Id"]),
                    Aciklama = Convert.ToString(q["Aciklama"]),
                    Sil = "X"
                }).ToList();
        }
        catch (Exception)
        {
            // Failure gives null. No matching rows give the empty list.
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Reads one branch from Sube by branch code only, so the company is taken from the row and not
    /// supplied by the caller. It returns null on no row or on any error.
    /// </summary>
    public async Task<SubeModel> SubeBilgiOku(int subeKodu)
    {
        var subeBilgi = new SubeModel();
        try
        {
            var dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            // Uses Hashtable.Add instead of the indexer. With a single key the two behave the
            // same.
            parameters.Add("@SubeKodu", subeKodu);
            // The columns are listed explicitly, so a column renamed in the table makes the query
            // fail, and the catch returns null.
            var query = @"SELECT [SubeKodu]
                                       ,[SirketKodu]
                                       ,[SubeAdi]
                                       ,[Adres]
                                       ,[UlkeKodu]
                                       ,[Ilce]
                                       ,[Il]
                                       ,[TcKimlikNo]
                                       ,[VergiDairesi]
                                       ,[VergiNumarasi]
                                       ,[MersisNo]
                                       ,[TicaretSicilNo]
                                       ,[Telefon]
                                       ,[Email]
                                       ,[WebSite]
                                       ,[MerkezMi]
                                       ,[Aktif]
                                       ,[MagazaAdi]
                                   FROM [dbo].[Sube]  WITH(NOLOCK) WHERE SubeKodu = @SubeKodu";
            var sirket = await dbMSSQL.GetDataTable(query, parameters);
            if (sirket.Rows.Count > 0)
            {
                var row = sirket.Rows[0];
                subeBilgi.SubeKodu = Convert.ToInt32(row["SubeKodu"]);
                subeBilgi.SirketKodu = Convert.ToInt32(row["SirketKodu"]);
                subeBilgi.SubeAdi = Convert.ToString(row["SubeAdi"]);
                subeBilgi.Adres = Convert.ToString(row["Adres"]);
                subeBilgi.Il = Convert.ToString(row["Il"]);
                subeBilgi.Ilce = Convert.ToString(row["Ilce"]);
                subeBilgi.UlkeKodu = Convert.ToString(row["UlkeKodu"]);
                // The only guarded field here. NULL gives a null decimal. Text that is not a
                // number makes Convert.ToDecimal throw, and the whole result becomes null. If the
                // column holds text with leading zeros, such as "0123", the decimal keeps only
                // 123.
                subeBilgi.TcKimlikNo = !string.IsNullOrEmpty(Convert.ToString(row["TcKimlikNo"])) ? Convert.ToDecimal(row["TcKimlikNo"]) : (decimal?)null;
                subeBilgi.VergiDairesi = Convert.ToString(row["VergiDairesi"]);
                subeBilgi.VergiNumarasi = Convert.ToString(row["VergiNumarasi"]);
                subeBilgi.MersisNo = Convert.ToString(row["MersisNo"]);
                subeBilgi.TicaretSicilNo = Convert.ToString(row["TicaretSicilNo"]);
                subeBilgi.Telefon = Convert.ToString(row["Telefon"]);
                subeBilgi.Email = Convert.ToString(row["Email"]);
                subeBilgi.WebSite = Convert.ToString(row["WebSite"]);
                // MerkezMi and Aktif are unguarded booleans, so a NULL in either one makes the
                // branch unreadable.
                subeBilgi.MerkezMi = Convert.ToBoolean(row["MerkezMi"]);
                subeBilgi.Aktif = Convert.ToBoolean(row["Aktif"]);
                subeBilgi.MagazaAdi = Convert.ToString(row["MagazaAdi"]);
            }
            else
            {
                subeBilgi = null;
            }
        }
        catch (Exception)
        {
            subeBilgi = null;
        }
        return subeBilgi;
    }

    /// <summary>
    /// Reads the document series defined for one company, branch and document type into a list. No
    /// rows gives an empty list, and an error gives null.
    /// </summary>
    public async Task<List<EBelgeSerileriDTO>> EBelgeSerileriOku(int sirketKodu, int subeKodu, EBelgeTip eBelgeTip)
    {
        List<EBelgeSerileriDTO> result = new List<EBelgeSerileriDTO>();

        try
        {
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            // The enum is sent as its number, which follows declaration order. For example,
            // EBelgeTip.Fis is sent as 5 and EBelgeTip.Siparis as 7.
            parameters["@Tip"] = (int)eBelgeTip;
            parameters["@SirketKodu"] = sirketKodu;
            parameters["@SubeKodu"] = subeKodu;
            string query = $"select * from EBelgeSerileri with(nolock) where Tip = @Tip and SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

            DataTable dt = await dbMSSQL.GetDataTable(query, parameters);
            // Id is an unguarded int. The other strings become "" when NULL. Each item gets Sil
            // "X", and the rows keep the order the query returns.
            if (dt.Rows.Count > 0)
                result = dt.AsEnumerable().Select(q => new EBelgeSerileriDTO
                {
                    Id = Convert.ToInt32(q["Id"]),
                    Seri = Convert.ToString(q["Seri"]),
                    Aciklama = Convert.ToString(q["Aciklama"]),
                    KullaniciKodu = Convert.ToString(q["KullaniciKodu"]),
                    Sil = "X"
                }).ToList();

        }
        catch (Exception)
        {
            // Failure gives null, which is different from the empty list returned when no series
            // match.
            result = null;
        }
        return result;
    }
}
