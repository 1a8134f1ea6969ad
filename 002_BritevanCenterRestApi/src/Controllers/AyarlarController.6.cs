/*
 * Three POST endpoints save the settings record for the caller's company and branch: store
 * parameters, restaurant parameters and production parameters. Each one validates the bound body,
 * resolves the token into a SecurityModel, checks the "Ayarlar" insert permission for non-admins,
 * then looks for an existing row keyed by SirketKodu and SubeKodu and either updates it or inserts
 * a new one. The production endpoint also syncs the UretimKullaniciSahalari field-definition table
 * with the submitted user-defined fields. It then rebuilds the matching UretimEk columns through a
 * GO-separated DDL script that it runs batch by batch. Every endpoint turns exceptions into an
 * ErrorResult carrying the exception message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using Newtonsoft.Json;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class AyarlarController : ApiController
    {
        #region Mağaza
        /// <summary>
        /// Mağaza parametrelerini kaydet
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="magazacilikParametreler">MagazacilikParametre</param>
        [HttpPost]
        [Route("api/ayarlar/{token}/magazaParametreleri/kaydet")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> MagazaParametreleriKaydet(string token, [FromBody] MagazacilikParametreler magazacilikParametreler)
        {
            try
            {
                // Validation runs before the token check, so a malformed body is reported even
                // when the token would also be rejected.
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;

                    // Maps every ModelState key to its error messages; keys with no errors map to
                    // empty arrays, and the whole map is returned to the client.
                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    // Takes the first key that actually has messages so the description shows a
                    // concrete reason; if none has any, the generic ModelHata text stays as the
                    // description.
                    string[] errValues = err.Values.FirstOrDefault(q => q.Length > 0);

                    if (errValues != null)
                    {
                        description = errValues[0];
                    }

                    return new ErrorResult(err, description);
                }

                string error = "";
                // TokenKontrol returns both an error text and a SecurityModel; a null
                // SecurityModel means the token was not accepted, and its error text is passed
                // back with the flag argument set to true.
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                    return new ErrorResult(true, error);

                // Admins skip the permission lookup. For other users a null permission record lets
                // the request continue; a record blocks the save only when its InsertIslem is
                // false, and this holds for both the update and insert paths below.
                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                        if (!yetki.InsertIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullaniciMagazaParametreKaydetYetkiYok);
                }

                // data holds the column values to write and parameters holds the row filter, so
                // the same filter can serve both the existence query and the update.
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                data["@MagazacilikVarMi"] = magazacilikParametreler.MagazacilikVarMi;
                data["@TeshirVarMi"] = magazacilikParametreler.TeshirVarMi;
                data["@SeriZorunluMu"] = magazacilikParametreler.SeriZorunluMu;
                data["@BakiyeDussunMu"] = magazacilikParametreler.BakiyeDussunMu;

                int sonuc = 0;
                // The row key comes from the token's security context, not from the request body.
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;

                string query = @"SELECT * FROM MagazacilikParametreler WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

                // The row count of this lookup alone decides between updating the existing
                // settings row and inserting a new one.
                DataTable gp = await db.GetDataTable(query, parameters);

                if (gp.Rows.Count > 0)
                {
                    // Updates the rows matched by parameters with the values in data; success is
                    // judged by an affected-row count greater than zero.
                    sonuc = await db.Update("MagazacilikParametreler", data, parameters);

                    if (sonuc > 0)
                        return new SuccessResult(Resources.Resource.DuzeltmeBasarili);

                    return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                }

                // The key columns are added to data only on the insert path, so the update above
                // never rewrites SirketKodu or SubeKodu.
                data["@SirketKodu"] = security.SirketKodu;
                data["@SubeKodu"] = security.SubeKodu;

                // Insert also receives the security context, and a count of at least one inserted
                // row is treated as success.
                sonuc = await db.Insert(security, "MagazacilikParametreler", data);
                if (sonuc > 0)
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                // Any exception from the token helpers or the database calls surfaces as its
                // message text.
                return new ErrorResult(ex.Message);
            }
        }
        #endregion

        #region Restoran
        /// <summary>
        /// Restoran parametrelerini kaydet
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="restoranParametreleri">RestoranParametreleri</param>
        [HttpPost]
        [Route("api/ayarlar/{token}/restoranParametreleri/kaydet")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> RestoranParametreleriKaydet(string token, [FromBody] RestoranParametreleri restoranParametreleri)
        {
            try
            {
                // Same validation, token and permission sequence as the store endpoint; only the
                // permission-denied message differs.
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;

                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    string[] errValues = err.Values.FirstOrDefault(q => q.Length > 0);

                    if (errValues != null)
                    {
                        description = errValues[0];
                    }

                    return new ErrorResult(err, description);
                }

                string error = "";
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                    return new ErrorResult(true, error);

                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                        if (!yetki.InsertIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullanicininRestoranParametreKaydetYetkiYok);
                }

                // All fourteen restaurant settings are written on every save, so fields omitted
                // from the body are written with whatever the bound model holds for them.
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                data["@AdisyonSilme"] = restoranParametreleri.AdisyonSilme;
                data["@AdisyonSilmeSifresi"] = restoranParametreleri.AdisyonSilmeSifresi;
                data["@FiyatDegistirme"] = restoranParametreleri.FiyatDegistirme;
                data["@Ikram"] = restoranParametreleri.Ikram;
                data["@Indirim"] = restoranParametreleri.Indirim;
                data["@Iskonto"] = restoranParametreleri.Iskonto;
                data["@KalemSil"] = restoranParametreleri.KalemSil;
                data["@MasaBirlestirme"] = restoranParametreleri.MasaBirlestirme;
                data["@MasaBolme"] = restoranParametreleri.MasaBolme;
                data["@MasaDegistirme"] = restoranParametreleri.MasaDegistirme;
                data["@MasaTiklanincaSifreSor"] = restoranParametreleri.MasaTiklanincaSifreSor;
                data["@RestoranUygulamasiMi"] = restoranParametreleri.RestoranUygulamasiMi;
                data["@TerminalOturumKapanmaSuresi"] = restoranParametreleri.TerminalOturumKapanmaSuresi;
                data["@TerminalOturumunuOtomatikKapat"] = restoranParametreleri.TerminalOturumunuOtomatikKapat;


                int sonuc = 0;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;

                string query = @"SELECT * FROM RestoranParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

                // The existence lookup picks update or insert exactly as in the store endpoint.
                DataTable gp = await db.GetDataTable(query, parameters);

                if (gp.Rows.Count > 0)
                {
                    sonuc = await db.Update("RestoranParametreleri", data, parameters);

                    if (sonuc > 0)
                        return new SuccessResult(Resources.Resource.DuzeltmeBasarili);

                    return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                }

                // On insert the branch key joins the data so the new row belongs to the caller's
                // company and branch.
                data["@SirketKodu"] = security.SirketKodu;
                data["@SubeKodu"] = security.SubeKodu;

                sonuc = await db.Insert(security, "RestoranParametreleri", data);
                if (sonuc > 0)
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }
        #endregion

        #region Üretim
        /// <summary>
        /// Üretim parametrelerini kaydet
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="uretimParametre">UretimParametreleri</param>
        [HttpPost]
        [Route("api/ayarlar/{token}/uretimParametreleri/kaydet")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> UretimParametreleriKaydet(string token, [FromBody] UretimParametreleri uretimParametre)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;

                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    string[] errValues = err.Values.FirstOrDefault(q => q.Length > 0);

                    if (errValues != null)
                    {
                        description = errValues[0];
                    }

                    return new ErrorResult(err, description);
                }

                string error = "";
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                    return new ErrorResult(true, error);

                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                        if (!yetki.InsertIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullaniciUretimParametreKaydetYetkiYok);
                }


                // sonuc tracks only the parameter-row save; the three lists gather
                // field-definition changes that are executed later in one call per list.
                int sonuc = 0;
                Hashtable parameters = new Hashtable();
                MsSQLDatabase db = new MsSQLDatabase();
                List<InsertList> insertLists = new List<InsertList>();
                List<UpdateList> updateLists = new List<UpdateList>();
                List<DeleteList> deleteLists = new List<DeleteList>();

                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;

                string query = @"SELECT * FROM UretimParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

                DataTable gp = await db.GetDataTable(query, parameters);

                // Both branches write the same eleven settings; only the insert branch also adds
                // SirketKodu and SubeKodu.
                if (gp.Rows.Count > 0)
                {
                    Hashtable data = new Hashtable();
                    data["@MamulStokGirisiYapilmasin"] = uretimParametre.MamulStokGirisiYapilmasin;
                    data["@MamulAltKirilimVarMi"] = uretimParametre.MamulAltKirilimVarMi;
                    data["@MamulAltKirilimBaslik"] = uretimParametre.MamulAltKirilimBaslik;
                    data["@MamulMaliyetTutarAksiyon"] = uretimParametre.MamulMaliyetTutarAksiyon;
                    data["@MamulMaliyetSistemiFarkliMi"] = uretimParametre.MamulMaliyetSistemiFarkliMi;
                    data["@MamulMaliyetSistemi"] = uretimParametre.MamulMaliyetSistemi;
                    data["@MiktarCarpan"] = uretimParametre.MiktarCarpan;
                    data["@MiktarBirim"] = uretimParametre.MiktarBirim;
                    data["@DovizTipi"] = uretimParametre.DovizTipi;
                    data["@AltKirilimKontrol"] = uretimParametre.AltKirilimKontrol;
                    data["@KullaniciTanimliSahaVarMi"] = uretimParametre.KullaniciTanimliSahaVarMi;

                    sonuc = await db.Update("UretimParametreleri", data, parameters);
                }
                else
                {
                    Hashtable data = new Hashtable();
                    data["@MamulStokGirisiYapilmasin"] = uretimParametre.MamulStokGirisiYapilmasin;
                    data["@MamulAltKirilimVarMi"] = uretimParametre.MamulAltKirilimVarMi;
                    data["@MamulAltKirilimBaslik"] = uretimParametre.MamulAltKirilimBaslik;
                    data["@MamulMaliyetTutarAksiyon"] = uretimParametre.MamulMaliyetTutarAksiyon;
                    data["@MamulMaliyetSistemiFarkliMi"] = uretimParametre.MamulMaliyetSistemiFarkliMi;
                    data["@MamulMaliyetSistemi"] = uretimParametre.MamulMaliyetSistemi;
                    data["@MiktarCarpan"] = uretimParametre.MiktarCarpan;
                    data["@MiktarBirim"] = uretimParametre.MiktarBirim;
                    data["@DovizTipi"] = uretimParametre.DovizTipi;
                    data["@AltKirilimKontrol"] = uretimParametre.AltKirilimKontrol;
                    data["@SirketKodu"] = security.SirketKodu;
                    data["@SubeKodu"] = security.SubeKodu;
                    data["@KullaniciTanimliSahaVarMi"] = uretimParametre.KullaniciTanimliSahaVarMi;

                    sonuc = await db.Insert(security, "UretimParametreleri", data);
                }

                // Field syncing runs only when KullaniciSahaFields is non-null. A non-null empty
                // list yields no new names, so every stored field definition is queued for
                // deletion.
                if (uretimParametre.KullaniciSahaFields != null)
                {
                    List<UretimKullaniciSahaFields> insertColumns = new List<UretimKullaniciSahaFields>();
                    List<UretimKullaniciSahaFields> updateColumns = new List<UretimKullaniciSahaFields>();
                    List<UretimKullaniciSahaFields> deleteColumns = new List<UretimKullaniciSahaFields>();
                    
                    // Loads every stored field definition, ordered by Sira. The query has no
                    // company or branch filter.
                    string queryUretimKullaniciSahalari = "SELECT * FROM UretimKullaniciSahalari WITH(NOLOCK) ORDER BY Sira ASC";
                    System.Data.DataTable dt = await db.GetDataTable(queryUretimKullaniciSahalari, parameters);
                    List<UretimKullaniciSahaFields> uretimUserFileds = dt.AsEnumerable().Select(d => new UretimKullaniciSahaFields
                    {
                        Sira = Convert.ToInt32(d["Sira"]),
                        FieldName = Convert.ToString(d["FieldName"]),
                        Caption = Convert.ToString(d["Caption"]),
                        DataType = Convert.ToString(d["DataType"]),
                        DataValues = Convert.ToString(d["DataValues"]),
                        Nullable = Convert.ToBoolean(d["Nullable"]),
                        Sil = "X"
                    }).ToList();

                    // Derives each field name from its caption: lower-case it, turn Turkish
                    // letters into ASCII, title-case it, then drop spaces. For example, "Üretim
                    // tarihi" becomes "uretim tarihi", then "Uretim Tarihi", then "UretimTarihi".
                    // The same steps are repeated in the loop below and must stay identical, or
                    // unchanged fields would be dropped and re-added.
                    List<string> newFileds = uretimParametre.KullaniciSahaFields.Select(s => CultureInfo.CurrentCulture.TextInfo.ToTitleCase(s.Caption.ToLower().Replace("ı", "i").Replace("ğ", "g").Replace("ü", "u").Replace("ş", "s").Replace("ö", "o").Replace("ç", "c")).Replace(" ", "").Trim()).ToList();
                    // A stored field is deleted when no submitted caption derives to its exact
                    // FieldName; the comparison is case-sensitive.
                    List<UretimKullaniciSahaFields> silinecekler = uretimUserFileds.Where(q => !newFileds.Contains(q.FieldName)).ToList();

                    // Each deletion is keyed by FieldName, and the field is also remembered so its
                    // UretimEk column can be dropped afterwards.
                    foreach (UretimKullaniciSahaFields deleteFiled in silinecekler)
                    {
                        Hashtable data = new Hashtable();
                        data["@FieldName"] = deleteFiled.FieldName;
                        deleteLists.Add(new DeleteList
                        {
                            TableName = "UretimKullaniciSahalari",
                            Data = data
                        });

                        deleteColumns.Add(deleteFiled);
                    }

                    TextInfo ti = CultureInfo.CurrentCulture.TextInfo;
                    foreach (UretimKullaniciSahaFields field in uretimParametre.KullaniciSahaFields)
                    {
                        string newFieldName = ti.ToTitleCase(field.Caption.ToLower().Replace("ı", "i").Replace("ğ", "g").Replace("ü", "u").Replace("ş", "s").Replace("ö", "o").Replace("ç", "c")).Replace(" ", "").Trim();
                        // The derived name is written back onto the submitted field, and the
                        // ALTER/ADD statements built later read it from there.
                        field.FieldName = newFieldName;

                        Hashtable data = new Hashtable();
                        // A fresh filter table is created per field because each UpdateList keeps
                        // a reference to it; reusing one table would leave every queued update
                        // filtering on the last field name.
                        parameters = new Hashtable();
                        parameters["@FieldName"] = newFieldName;


                        query = @"SELECT * FROM UretimKullaniciSahalari WITH(NOLOCK) WHERE FieldName = @FieldName";
                        // Each field is looked up by derived name before anything is written, so
                        // two captions that derive to the same name both get queued as inserts
                        // when that name is new.
                        dt = await db.GetDataTable(query, parameters);

                        // Existing definitions get an update with DuzeltmeYapan/DuzeltmeTarihi
                        // audit values; new ones get an insert with KayitYapan/KayitTarihi
                        // instead.
                        if (dt.Rows.Count > 0)
                        {
                            data = new Hashtable();
                            data["@Sira"] = field.Sira;
                            data["@Caption"] = field.Caption;
                            data["@DataType"] = field.DataType;
                            data["@DataValues"] = field.DataValues;
                            data["@Nullable"] = field.Nullable;
                            data["@DuzeltmeYapan"] = security.KullaniciAdi;
                            data["@DuzeltmeTarihi"] = DateTime.Now;

                            updateLists.Add(new UpdateList
                            {
                                TableName = "UretimKullaniciSahalari",
                                Data = data,
                                Param = parameters
                            });

                            updateColumns.Add(field);
                        }
                        else
                        {
                            data = new Hashtable();
                            data["@Sira"] = field.Sira;
                            data["@FieldName"] = newFieldName;
                            data["@Caption"] = field.Caption;
                            data["@DataType"] = field.DataType;
                            data["@DataValues"] = field.DataValues;
                            data["@Nullable"] = field.Nullable;
                            data["@KayitYapan"] = security.KullaniciAdi;
                            data["@KayitTarihi"] = DateTime.Now;

                            insertLists.Add(new InsertList
                            {
                                TableName = "UretimKullaniciSahalari",
                                Data = data
                            });

                            insertColumns.Add(field);
                        }
                    }

                    int deleteRows = 0;
                    int updateRows = 0;
                    int insertRows = 0;

                    // The lists run in the order delete, update, insert. Each call returns a row
                    // count that gates the DDL for its group.
                    deleteRows = await db.DeleteTransaction(deleteLists);
                    updateRows = await db.UpdateTransaction(updateLists);
                    insertRows = await db.InsertTransaction(security, insertLists);

                    string uretimEkColumnSQL = "";

                    // If the delete call reports any rows, a DROP COLUMN is generated for every
                    // queued deletion. The name is bracket-quoted with "]" doubled, and each
                    // statement is followed by a GO line.
                    if (deleteRows > 0)
                    {
                        deleteColumns.ForEach(f =>
                        {
                            uretimEkColumnSQL += Environment.NewLine + "ALTER TABLE dbo.UretimEk DROP COLUMN [" + f.FieldName.Replace("]", "]]") + "]" + Environment.NewLine + "GO";
                        });
                    }

                    if (updateRows > 0)
                    {
                        updateColumns.ForEach(f =>
                        {
                            // Maps the field's DataType to a SQL column type, with Combobox and
                            // Text both stored as nvarchar(max). Any other DataType leaves
                            // columnType empty.
                            string columnType = "";
                            // Nullable true gives NULL, false gives NOT NULL, and this is appended
                            // after the type.
                            string nullable = f.Nullable ? "NULL" : "NOT NULL";

                            switch (f.DataType)
                            {
                                case "Datetime":
                                    columnType = "datetime";
                                    break;
                                case "Combobox":
                                    columnType = "nvarchar(max)";
                                    break;
                                case "Text":
                                    columnType = "nvarchar(max)";
                                    break;
                                case "Decimal":
                                    columnType = "decimal(20, 8)";
                                    break;
                                case "Integer":
                                    columnType = "int";
                                    break;
                                default:
                                    break;
                            }

                            // Updated fields re-issue ALTER COLUMN with the current type and
                            // nullability, so type changes made through the settings screen reach
                            // UretimEk.
                            uretimEkColumnSQL += Environment.NewLine + "ALTER TABLE dbo.UretimEk ALTER COLUMN [" + f.FieldName + "] " + columnType + " " + nullable + " " + Environment.NewLine + "GO";

                        });
                    }

                    if (insertRows > 0)
                    {
                        insertColumns.ForEach(f =>
                        {
                            string columnType = "";
                            string nullable = f.Nullable ? "NULL" : "NOT NULL";

                            switch (f.DataType)
                            {
                                case "Datetime":
                                    columnType = "datetime";
                                    break;
                                case "Combobox":
                                    columnType = "nvarchar(max)";
                                    break;
                                case "Text":
                                    columnType = "nvarchar(max)";
                                    break;
                                case "Decimal":
                                    columnType = "decimal(20, 8)";
                                    break;
                                case "Integer":
                                    columnType = "int";
                                    break;
                                default:
                                    break;
                            }

                            // New fields are added only when COL_LENGTH reports the column
                            // missing, so a column that already exists is left alone. The name is
                            // escaped for both the string literal ("'" doubled) and the bracket
                            // identifier ("]" doubled). For example, a nullable Datetime field
                            // "UretimTarihi" yields ADD [UretimTarihi] datetime NULL.
                            uretimEkColumnSQL += Environment.NewLine + @"IF COL_LENGTH('dbo.UretimEk', '" + f.FieldName.Replace("'", "''") + @"') IS NULL
                                                   BEGIN
                                                   	    ALTER TABLE dbo.UretimEk ADD [" + f.FieldName.Replace("]", "]]") + "] " + columnType + " " + nullable + @"
                                                   END 
                                                   GO ";
                        });
                    }

                    // No DDL runs when every gating count was zero, so the script stays empty.
                    if (!String.IsNullOrEmpty(uretimEkColumnSQL))
                    {
                        try
                        {
                            // GO is a batch separator, not a T-SQL statement. The script is
                            // therefore split on lines holding only GO, surrounded by optional
                            // whitespace and in any letter case, and each batch is sent on its
                            // own.
                            IEnumerable<string> commandStrings = Regex.Split(uretimEkColumnSQL, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);

                            foreach (string commandString in commandStrings)
                            {
                                // Whitespace-only pieces, such as text left after the final GO,
                                // are skipped.
                                if (!string.IsNullOrWhiteSpace(commandString))
                                {
                                    db.ExecuteNonQuery(commandString);
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failing batch returns its message here. The field-definition
                            // changes from the three earlier calls are not undone by this path.
                            return new ErrorResult(exc.Message);
                        }
                    }
                }
                // The reported outcome depends only on the parameter-row save. The success message
                // is KayitBasarili on both the update and insert paths.
                if (sonuc > 0)
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }
        #endregion
    }
}
