/*
 * Web API controller that serves Sirket, Sube and Donem lookup lists, issues login tokens, runs
 * one-time-code, Google and Apple sign-in, and maintains Kullanicilar records. CreateToken is the
 * hub of the login side: OneTimeAccessLogin, GoogleLogin, AppleLogin and RefreshToken each resolve
 * a user, fill a GirisModel and hand it to CreateToken, so every token passes the same Sirket,
 * Sube, Donem and password checks. Token-protected actions take the token from the route and pass
 * it to Helper.TokenKontrol, which yields a SecurityModel, or null together with a message.
 * Actions that touch the database create their own MsSQLDatabase and pass values through Hashtable
 * parameters. Every public action catches any exception into an error result object. The
 * user-management actions share the KullaniciKolonlari whitelist, and they reuse UserList to
 * confirm that a user exists before editing or deleting it.
 */
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    /// <summary>
    /// Routes are absolute attribute routes under api/kernel, and token-protected ones carry the
    /// token as a route segment. Every action returns an IResult or IDataResult wrapper, so a
    /// failure reaches the client as an error result object rather than as an exception.
    /// </summary>
    public class KernelController : ApiController
    {
        /// <summary>
        /// Case-insensitive whitelist of Kullanicilar column names. UserList checks the sort column
        /// and every search column against it before splicing them into SQL text, because column
        /// names cannot be sent as parameters. A sort column outside the list falls back to Id,
        /// while a search column outside the list rejects the request.
        /// </summary>
        private static readonly HashSet<string> KullaniciKolonlari = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Id", "KullaniciAdi", "AdiSoyadi", "Sifre", "Admin", "Aktif", "SonSifreYenilemeTarihi", "PlasiyerKodu",
            "YazarKasaKasiyerKodu", "YazarKasaKasiyerSifre", "ProjeKodu", "CariKodu", "KasaKodu", "SirketKodu",
            "SubeKodu", "DepoKodu", "Email", "Grup", "TarihKilitUygulamasi", "TarihKilitBaslangic", "TarihKilitBitis",
            "TarihOtomatikKilit", "TarihPeriod", "TarihPeriodZaman"
        };

        #region ŞİRKET / ŞUBE
        /// <summary>
        /// Reads every Sirket row, active or not, with no filter and no paging, and maps each row
        /// to a SirketModel.
        /// </summary>
        [HttpGet]
        [Route("api/kernel/sirket-listesi")]
        [ResponseType(typeof(List<SirketModel>))]
        public IDataResult<List<SirketModel>> SirketListesi()
        {
            try
            {
                string sql = "";
                MsSQLDatabase db = new MsSQLDatabase();

                sql = $@"SELECT [SirketKodu]
                                ,[FirmaAdi]
                                ,[Adres]
                                ,[UlkeKodu]
                                ,[Ilce]
                                ,[Il]
                                ,[TcKimlikNo]
                                ,[VergiDairesi]
                                ,[VergiNumarasi]
                                ,[MersisNo]
                                ,[Telefon]
                                ,[Email]
                                ,[WebSite]
                                ,[MerkezMi]
                                ,[Aktif]
                            FROM [dbo].[Sirket] WITH(NOLOCK)";

                DataTable table = db.GetDataTable(sql);
                // Convert.ToString turns a DBNull into an empty string, so the TcKimlikNo test
                // maps a database null to a null decimal. A non-empty, non-numeric value would
                // throw and end in the catch below.
                List<SirketModel> sirketListesi = table.AsEnumerable().Select(s => new SirketModel
                {
                    SirketKodu = Convert.ToInt32(s["SirketKodu"]),
                    FirmaAdi = Convert.ToString(s["FirmaAdi"]),
                    Adres = Convert.ToString(s["Adres"]),
                    UlkeKodu = Convert.ToString(s["UlkeKodu"]),
                    Ilce = Convert.ToString(s["Ilce"]),
                    Il = Convert.ToString(s["Il"]),
                    TcKimlikNo = string.IsNullOrEmpty(Convert.ToString(s["TcKimlikNo"])) ? null : (decimal?)Convert.ToDecimal(s["TcKimlikNo"]),
                    VergiDairesi = Convert.ToString(s["VergiDairesi"]),
                    VergiNumarasi = Convert.ToString(s["VergiNumarasi"]),
                    MersisNo = Convert.ToString(s["MersisNo"]),
                    Telefon = Convert.ToString(s["Telefon"]),
                    Email = Convert.ToString(s["Email"]),
                    WebSite = Convert.ToString(s["WebSite"]),
                    MerkezMi = Convert.ToBoolean(s["MerkezMi"]),
                    Aktif = Convert.ToBoolean(s["Aktif"])
                }).ToList();

                return new SuccessDataResult<List<SirketModel>>(sirketListesi);
            }
            catch (Exception ex)
            {
                // Any failure, from the connection down to one bad row, discards the whole list
                // and returns the exception wrapped in an ErrorDataResult.
                return new ErrorDataResult<List<SirketModel>>(ex);
            }
        }

        /// <summary>
        /// Returns every Sube row of one sirketKodu, active or not. An unknown code gives an empty
        /// list, not an error.
        /// </summary>
        [HttpGet]
        [Route("api/kernel/sube-listesi")]
        [ResponseType(typeof(List<SubeModel>))]
        public IDataResult<List<SubeModel>> SubeListesi(int sirketKodu)
        {
            try
            {
                string sql = "";
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                // The Hashtable key has to match the @SirketKodu placeholder in the SQL text
                // below, and the same holds for every parameter table in this class.
                ht["@SirketKodu"] = sirketKodu;

                sql = $@"SELECT [SubeKodu]
                            	,[SirketKodu]
                                ,[SubeAdi]
                                ,[MagazaAdi]
                                ,[Adres]
                                ,[UlkeKodu]
                                ,[Ilce]
                                ,[Il]
                                ,[TcKimlikNo]
                                ,[VergiDairesi]
                                ,[VergiNumarasi]
                                ,[MersisNo]
                                ,[Telefon]
                                ,[Email]
                                ,[WebSite]
                                ,[MerkezMi]
                                ,[Aktif]
                             FROM [dbo].[Sube] WITH(NOLOCK) WHERE SirketKodu = @SirketKodu";

                DataTable table = db.GetDataTable(sql, ht);
                // SubeAdi prefers MagazaAdi. A row with MagazaAdi "X" and SubeAdi "Y" returns "X",
                // and only an empty or null MagazaAdi falls back to "Y". MagazaAdi is not returned
                // as a field of its own.
                List<SubeModel> subeListesi = table.AsEnumerable().Select(s => new SubeModel
                {
                    SubeKodu = Convert.ToInt32(s["SubeKodu"]),
                    SirketKodu = Convert.ToInt32(s["SirketKodu"]),
                    SubeAdi = !string.IsNullOrEmpty(Convert.ToString(s["MagazaAdi"])) ? Convert.ToString(s["MagazaAdi"]) : Convert.ToString(s["SubeAdi"]),
                    Adres = Convert.ToString(s["Adres"]),
                    UlkeKodu = Convert.ToString(s["UlkeKodu"]),
                    Ilce = Convert.ToString(s["Ilce"]),
                    Il = Convert.ToString(s["Il"]),
                    TcKimlikNo = string.IsNullOrEmpty(Convert.ToString(s["TcKimlikNo"])) ? null : (decimal?)Convert.ToDecimal(s["TcKimlikNo"]),
                    VergiDairesi = Convert.ToString(s["VergiDairesi"]),
                    VergiNumarasi = Convert.ToString(s["VergiNumarasi"]),
                    MersisNo = Convert.ToString(s["MersisNo"]),
                    Telefon = Convert.ToString(s["Telefon"]),
                    Email = Convert.ToString(s["Email"]),
                    WebSite = Convert.ToString(s["WebSite"]),
                    MerkezMi = Convert.ToBoolean(s["MerkezMi"]),
                    Aktif = Convert.ToBoolean(s["Aktif"])
                }).ToList();

                return new SuccessDataResult<List<SubeModel>>(subeListesi);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<SubeModel>>(ex);
            }
        }
        #endregion

        #region DÖNEM
        /// <summary>
        /// Lists the Donem rows of one Sirket and Sube pair, locked and unlocked alike. Kilit is
        /// returned as a flag and does not filter the list.
        /// </summary>
        [HttpGet]
        [Route("api/kernel/donem-listesi")]
        [ResponseType(typeof(List<DonemModel>))]
        public IDataResult<List<DonemModel>> DonemListesi(int sirketKodu, int subeKodu)
        {
            try
            {
                string sql = "";
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@SirketKodu"] = sirketKodu;
                ht["@SubeKodu"] = subeKodu;

                sql = $@"SELECT [Donem]
                              ,[Kilit]
                              ,[SirketKodu]
                              ,[SubeKodu]
                          FROM [dbo].[Donem] WITH(NOLOCK) 
                          WHERE SirketKodu = @SirketKodu
                          AND SubeKodu = @SubeKodu";

                DataTable table = db.GetDataTable(sql, ht);
                List<DonemModel> donemListesi = table.AsEnumerable().Select(s => new DonemModel
                {
                    Donem = Convert.ToInt32(s["Donem"]),
                    Kilit = Convert.ToBoolean(s["Kilit"]),
                    SubeKodu = Convert.ToInt32(s["SubeKodu"]),
                    SirketKodu = Convert.ToInt32(s["SirketKodu"])
                }).ToList();

                return new SuccessDataResult<List<DonemModel>>(donemListesi);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<DonemModel>>(ex);
            }
        }
        #endregion

        #region GİRİŞ
        /// <summary>
        /// Validates the requested Sirket, Sube and Donem and checks the user name and password
        /// against Kullanicilar. It fills in any codes the request leaves out from the user row and
        /// returns an encrypted token with the user's details. Four other actions end here, so any
        /// change to these checks changes every login path.
        /// </summary>
        [HttpPost]
        [Route("api/kernel/create-token")]
        [ResponseType(typeof(TokenModel))]
        public IDataResult<TokenModel> CreateToken([FromBody]GirisModel giris)
        {
            try
            {
                string sql = "";
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable ht = new Hashtable();

                /**_Sirket ve şubunun bilgilerini kontrol ediyoruz._**/
                ht = new Hashtable();
                // A null SirketKodu still runs this query. The condition below lets it through, so
                // the code can be taken from the user row later.
                ht["@SirketKodu"] = giris.SirketKodu;
                sql = "SELECT SirketKodu FROM Sirket WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND Aktif = 1";
                DataTable sirketTablosu = db.GetDataTable(sql, ht);
                // The error is raised only when a code was sent and no active Sirket matches it;
                // with no code sent, the empty table is ignored. Example: SirketKodu 5 with Sirket
                // 5 inactive returns the SirketBulunamadi error.
                if (sirketTablosu.Rows.Count <= 0 && giris.SirketKodu != null)
                {
                    /**_Şirket bulunamadı hatası gönder_**/
                    var dic = new Dictionary<string, string[]>
                            {
                                { Resources.Resource.LoginError, new string[] { Resources.Resource.SirketBulunamadi } }
                            };
                    return new ErrorDataResult<TokenModel>(dic, Resources.Resource.SirketKoduBelirt);
                }

                // A fresh table holds both codes. The Donem query below reuses it unchanged,
                // because it needs the same two parameters.
                ht = new Hashtable();
                ht["@SirketKodu"] = giris.SirketKodu;
                ht["@SubeKodu"] = giris.SubeKodu;
                sql = "SELECT SubeKodu FROM Sube WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu AND Aktif = 1";
                DataTable subeTablosu = db.GetDataTable(sql, ht);
                // This follows the same rule as the Sirket check. The Sube has to exist under the
                // given Sirket and be active, but only when a SubeKodu was sent.
                if (subeTablosu.Rows.Count <= 0 && giris.SubeKodu != null)
                {
                    /**_Şube bulunamadı hatası gönder_**/
                    var dic = new Dictionary<string, string[]>
                            {
                                { Resources.Resource.LoginError, new string[] { Resources.Resource.SubeBulunamadi } }
                            };
                    return new ErrorDataResult<TokenModel>(dic, Resources.Resource.SubeAktifDegil);
                }

                // This only checks that the Sirket and Sube pair has at least one Donem row. The
                // year in giris.Donem is not part of the query, so any year passes once one row
                // exists. The error is raised only when a Donem was sent.
                sql = "SELECT Donem FROM Donem WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                DataTable donemTablosu = db.GetDataTable(sql, ht);
                if (donemTablosu.Rows.Count <= 0 && giris.Donem != null)
                {
                    /**_Dönem bulunamadı hatası gönder_**/
                    var dic = new Dictionary<string, string[]>
                            {
                                { Resources.Resource.LoginError, new string[] { Resources.Resource.DonemBulunamadi } }
                            };
                    return new ErrorDataResult<TokenModel>(dic, Resources.Resource.DonemAktifDegil);
                }

                /**_Kullanıcının bilgilerini kontrol ediyoruz._**/
                ht = new Hashtable();
                ht["@KullaniciAdi"] = giris.KullaniciAdi;
                // The password goes through Helper.ToSifrele before the query, so the stored
                // column has to hold values made by the same helper. UserKaydet and ChangePassword
                // write it that way.
                ht["@Sifre"] = Helper.ToSifrele(giris.Sifre);
                // Only active users match. The Sifre test compares binary casts of both sides
                // instead of comparing the text under the column collation.
                sql = "SELECT  Id, " +
                                  "KullaniciAdi, " +
                                  "AdiSoyadi, " +
                                  "Admin, " +
                                  "CariKodu," +
                                  "PlasiyerKodu," +
                                  "ProjeKodu," +
                                  "KasaKodu," +
                                  "SirketKodu," +
                                  "SubeKodu," +
                                  "DepoKodu," +
                                  "Email " +
                          "FROM Kullanicilar WITH(NOLOCK) " +
                          "WHERE  Aktif = 1 and " +
                                 "KullaniciAdi = @KullaniciAdi AND " +
                                 "cast(Sifre as binary) = cast(CONVERT(nvarchar,@Sifre) as binary)";

                DataTable table = db.GetDataTable(sql, ht);
                // The first matching row is used for everything that follows.
                if (table.Rows.Count > 0)
                {
                    /**_Burada şifreleme yapıyoruz._**/
                    Crypto enc = new Crypto(Helper.TokenKey);
                    DataRow row = table.Rows[0];

                    // With no SirketKodu in the request, the user row's SirketKodu is used. A
                    // stored -1 stops the login with the BirdenFazlaTanimliSirketKodu message, so
                    // such users have to send the code themselves.
                    if (giris.SirketKodu == null)
                    {
                        int SirketKodu = Convert.ToInt32(row["SirketKodu"]);
                        if (SirketKodu == -1)
                        {
                            var dic = new Dictionary<string, string[]>
                            {
                                { Resources.Resource.LoginError, new string[] { Resources.Resource.BirdenFazlaTanimliSirketKodu } }
                            };
                            return new ErrorDataResult<TokenModel>(dic, Resources.Resource.SirketKoduBelirt);
                        }
                        giris.SirketKodu = SirketKodu;
                    }

                    // SubeKodu follows the same fallback as SirketKodu. A stored -1 again stops
                    // the login and asks for an explicit code.
                    if (giris.SubeKodu == null)
                    {
                        int SubeKodu = Convert.ToInt32(row["SubeKodu"]);
                        if (SubeKodu == -1)
                        {
                            var dic = new Dictionary<string, string[]>
                            {
                                { Resources.Resource.LoginError, new string[] { Resources.Resource.BirdenFazlaTanimliSubeKodu } }
                            };
                            return new ErrorDataResult<TokenModel>(dic, Resources.Resource.SubeKoduBelirt);
                        }
                        giris.SubeKodu = SubeKodu;
                    }

                    /**_Dönem verilmemiş ise bu senenin dönemini al_**/
                    if (giris.Donem == null)
                    {
                        // DateTime.Now reads the server clock. The Donem check above was skipped
                        // for a null Donem, so this year is used even when no Donem row exists for
                        // it.
                        giris.Donem = DateTime.Now.Year;
                    }

                    // tokenExpire stays null unless TokenExpired is set, and that null is returned
                    // to the client as the expiry.
                    DateTime? tokenExpire = null;
                    // The payload is ten pipe-separated fields in a fixed order: SirketKodu,
                    // SubeKodu, user Id, AdiSoyadi, Admin, PlasiyerKodu, KullaniciAdi, the
                    // password as sent in the request, Donem and Email. Every action that reads
                    // tokens goes through Helper.TokenKontrol, so the field order and count here
                    // have to stay in step with it.
                    String headerValue = enc.EncryptString(String.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}", giris.SirketKodu, giris.SubeKodu, row["Id"], /**3_KullaniciId*/
                                            row["AdiSoyadi"], row["Admin"], row["PlasiyerKodu"], giris.KullaniciAdi, giris.Sifre, /**7_Şifre*/ giris.Donem, row["Email"]));
                    // With TokenExpired set, the payload is rebuilt with an eleventh field, the
                    // expiry, which is DateTime.Now plus TokenExpiredDay days. The first payload
                    // is then discarded. The login paths inside this class all pass 1, so their
                    // tokens run for one day.
                    if (giris.TokenExpired)
                    {
                        tokenExpire = DateTime.Now.AddDays(giris.TokenExpiredDay);
                        headerValue = enc.EncryptString(string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}", giris.SirketKodu, giris.SubeKodu, row["Id"],
                                            row["AdiSoyadi"], row["Admin"], row["PlasiyerKodu"], giris.KullaniciAdi, giris.Sifre, giris.Donem, row["Email"], tokenExpire));
                    }


                    // The encrypted string is Base64Url-encoded, so it can travel as a route
                    // segment, as in api/kernel/{token}/refresh.
                    string token = Helper.Base64UrlEncode(headerValue);

                    var expired = "";
                    SecurityModel security;
                    // The new token is decoded straight away to build the SecurityModel returned
                    // as userInfo. The client therefore sees exactly what later requests will read
                    // from this token.
                    Helper.TokenKontrol(token, out expired, out security);
                    // The password read back from the token is cleared before the model goes to
                    // the client.
                    security.Sifre = null;
                    // CariKodu, KasaKodu, DepoKodu and ProjeKodu are not in the token payload, so
                    // they are copied from the user row here. An empty DepoKodu becomes null
                    // rather than 0.
                    security.CariKodu = Convert.ToString(row["CariKodu"]);
                    security.KasaKodu = Convert.ToString(row["KasaKodu"]);
                    security.DepoKodu = string.IsNullOrEmpty(Convert.ToString(row["DepoKodu"])) ? null : (int?)Convert.ToInt32(row["DepoKodu"]);
                    security.ProjeKodu = Convert.ToString(row["ProjeKodu"]);

                    TokenModel tokenModel = new TokenModel();
                    tokenModel.token = token;
                    tokenModel.tokenExpire = tokenExpire;
                    tokenModel.userInfo = security;

                    return new SuccessDataResult<TokenModel>(tokenModel, Resources.Resource.GirisBasarili);
                }

                // A wrong user name and a wrong password give the same message, since both simply
                // return no row.
                var hataDic = new Dictionary<string, string[]>
                            {
                                { Resources.Resource.LoginError, new string[] { Resources.Resource.HataliKullaniciSifre } }
                            };
                return new ErrorDataResult<TokenModel>(hataDic, Resources.Resource.HataliKullaniciSifreTekrarDene);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<TokenModel>(ex);
            }
        }
        #endregion

        #region OTP LOGIN
        /// <summary>
        /// Starts a one-time login for an email address. Users who already hold an authenticator
        /// secret get a success reply and nothing is sent, since their code comes from the
        /// authenticator app. Other users first get an authenticator setup mail. Only if that step
        /// fails is a short-lived access code stored and mailed.
        /// </summary>
        [HttpGet]
        [Route("api/kernel/one-time-access-code")]
        public IResult GetOneTimeAccessCode(string email, string appName = "")
        {
            try
            {
                bool mailControl = Helper.IsEmailValid(email);
                // A malformed address and an address with no active user both return
                // GecersizEposta, so the reply does not reveal which case applied.
                if (mailControl)
                {
                    string sql = "select * from Kullanicilar with(nolock) where Aktif = 1 and Email = @Email";
                    MsSQLDatabase db = new MsSQLDatabase();
                    Hashtable hashtable = new Hashtable();
                    hashtable["@Email"] = email;
                    DataTable table = db.GetDataTable(sql, hashtable);
                    if (table.Rows.Count > 0)
                    {
                        // Kullanıcıda SecretKey var mı
                        DataRow user = table.Rows[0];
                        // Convert.ToString maps a DBNull SecretKey to an empty string, so a null
                        // column counts as no secret.
                        string secretKey = Convert.ToString(user["SecretKey"]);
                        if (!string.IsNullOrEmpty(secretKey))
                        { // Kullanıcının SecretKey'i varsa Google Authenticator aracılığıyla erişime izin ver.
                            return new SuccessResult(Resources.Resource.GirisKoduGonderildi);
                        }
                        else
                        { // Yoksa kullanıcıya mail atmaya devam et...

                            // When no appName is passed, a fixed default name is used. The name
                            // becomes the issuer of the authenticator entry and part of the setup
                            // mail subject.
                            var otp = GetOneTimeAccessCodeForGoogleOtp(new GoogleOtpSetupModel
                            {
                                AppName = string.IsNullOrEmpty(appName) ? "GloCard" : appName,
                                Email = email,
                            });
                            // The setup call re-reads the user, saves a secret and mails the QR
                            // code. If it succeeds the request ends here, and from then on this
                            // user takes the secret branch above.
                            if (otp.Status)
                            {
                                return new SuccessResult(Resources.Resource.GirisKoduGonderildi);
                            }
                            else
                            {
                                // On this fallback path, the code and the address both go through
                                // Helper.ToSifrele before storage. OneTimeAccessLogin applies the
                                // same helper to its input before matching, so both sides have to
                                // keep using the same transform.
                                string accessCode = Helper.CreateSecurtiyCode();
                                hashtable = new Hashtable();
                                hashtable["@Email"] = Helper.ToSifrele(email);
                                hashtable["@AccessCode"] = Helper.ToSifrele(accessCode);
                                // The code expires five minutes after creation. OneTimeAccessLogin
                                // deletes rows past Expire before it looks a code up.
                                hashtable["@Expire"] = DateTime.Now.AddMinutes(5);
                                // A zero row count means nothing was stored, and in that case no
                                // mail is sent.
                                int insert = db.Insert(new SecurityModel(), "AccessCode", hashtable);
                                if (insert > 0)
                                {
                                    // The mail body carries the code as entered; only the stored
                                    // copy goes through Helper.ToSifrele.
                                    string htmlBody = $"{Resources.Resource.GirisKodu}: <strong>{accessCode}</strong>";
                                    bool emailBool = Helper.SendEmail(email, Resources.Resource.GirisKodu, htmlBody, "");
                                    if (emailBool)
                                    {
                                        return new SuccessResult(Resources.Resource.GirisKoduGonderildi);
                                    }
                                    else
                                    {
                                        return new ErrorResult(Resources.Resource.MailGonderilemedi);
                                    }
                                }
                                else
                                {
                                    return new ErrorResult(Resources.Resource.AccessCodeYaratilamadi);
                                }
                            }
                        }
                    }
                    else
                    {
                        return new ErrorResult(Resources.Resource.GecersizEposta);
                    }
                }
                else
                {
                    return new ErrorResult(Resources.Resource.GecersizEposta);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Exchanges an email and a one-time code for a token. A user with a stored authenticator
        /// secret is checked with a time-based PIN, and any other user has to match a row in
        /// AccessCode. Both paths then fill a GirisModel from the user row and call CreateToken
        /// with a one-day expiry.
        /// </summary>
        [HttpPost]
        [Route("api/kernel/one-time-access-login")]
        [ResponseType(typeof(TokenModel))]
        public IDataResult<TokenModel> OneTimeAccessLogin([FromBody]OneTimeAccessModel giris)
        {
            try
            {
                string sql = "";
                DataTable table;
                Hashtable hashtable = new Hashtable();
                // Expired AccessCode rows of every user are deleted on each call, before any
                // lookup, so a code past its five-minute window can no longer match below.
                MsSQLDatabase db = new MsSQLDatabase();

                //GELERI PURGE ET
                db.ExecuteNonQuery("delete from AccessCode where Expire < getdate()");

                // Öncelikle Google OTP Login yapılıyor...
                bool googleOTPLogin = false;
                // code ends up holding the user's SecretKey, and googleOTPLogin turns true only
                // when that key is not empty.
                string code = "";

                // Any failure of this lookup is swallowed. googleOTPLogin then stays false and the
                // request goes down the AccessCode path instead of failing.
                try
                {
                    sql = "select * from Kullanicilar with(nolock) where Email = @Email";
                    hashtable = new Hashtable();
                    hashtable["@Email"] = giris.email;
                    table = db.GetDataTable(sql, hashtable);
                    if (table.Rows.Count > 0)
                    {
                        DataRow row = table.Rows[0];
                        code = Convert.ToString(row["SecretKey"]);
                        if (!string.IsNullOrEmpty(code))
                        {
                            googleOTPLogin = true;
                        }
                    }
                }
                catch { }

                if (googleOTPLogin)
                {
                    Google.Authenticator.TwoFactorAuthenticator TwoFacAuth = new Google.Authenticator.TwoFactorAuthenticator();
                    // The secret is passed as Base32, matching how
                    // GetOneTimeAccessCodeForGoogleOtp stores it, and the PIN is checked with a
                    // ten-second time tolerance. A user with a secret has no emailed-code fallback
                    // here: a wrong PIN ends in GecersizAccess.
                    bool result = TwoFacAuth.ValidateTwoFactorPIN(code, giris.accessCode, TimeSpan.FromSeconds(10), true);
                    if (result)
                    {
                        // The user row is read again to get KullaniciAdi and the stored Sifre. The
                        // stored value is passed back through Helper.ToSifreCoz, so CreateToken
                        // can run its usual password check on it.
                        sql = "select * from Kullanicilar with(nolock) where Email = @Email";
                        hashtable = new Hashtable();
                        hashtable["@Email"] = giris.email;
                        table = db.GetDataTable(sql, hashtable);
                        if (table.Rows.Count > 0)
                        {
                            DataRow row = table.Rows[0];
                            GirisModel girisModel = new GirisModel();
                            // SirketKodu, SubeKodu and Donem come from the request and may be
                            // null. In that case CreateToken fills them from the user row or from
                            // the current year.
                            girisModel.SirketKodu = giris.SirketKodu;
                            girisModel.SubeKodu = giris.SubeKodu;
                            girisModel.Donem = giris.Donem;
                            girisModel.KullaniciAdi = Convert.ToString(row["KullaniciAdi"]);
                            girisModel.Sifre = Helper.ToSifreCoz(Convert.ToString(row["Sifre"]));
                            girisModel.TokenExpired = true;
                            girisModel.TokenExpiredDay = 1;
                            // The CreateToken result is returned as it is. A Sirket, Sube or Donem
                            // failure, or an inactive user, still blocks the login even after a
                            // valid PIN.
                            IDataResult<TokenModel> token = CreateToken(girisModel);
                            return token;
                        }
                        else
                        {
                            return new ErrorDataResult<TokenModel>(Resources.Resource.HataliKullaniciSifre);
                        }
                    }
                    else
                    {
                        return new ErrorDataResult<TokenModel>(Resources.Resource.GecersizAccess);
                    }
                }
                else
                { // Kullanıcı Google Auth ile giriş yapamadığı için eski konvansiyonel methodlarla giriş yapacak.

                    hashtable = new Hashtable();
                    // The email and the code are transformed with Helper.ToSifrele exactly as
                    // GetOneTimeAccessCode stored them, so the lookup compares stored form with
                    // stored form.
                    hashtable["@Email"] = Helper.ToSifrele(giris.email);
                    hashtable["@AccessCode"] = Helper.ToSifrele(giris.accessCode);

                    sql = "SELECT * FROM AccessCode WITH(NOLOCK) WHERE Email = @Email AND AccessCode = @AccessCode";
                    table = db.GetDataTable(sql, hashtable);
                    if (table.Rows.Count > 0)
                    {
                        DataRow row = table.Rows[0];
                        // The matched row is deleted by Id before the token is made, so each
                        // emailed code works once. The row stays deleted even if the user lookup
                        // or CreateToken fails afterwards.
                        long Id = Convert.ToInt64(row["Id"]);
                        hashtable = new Hashtable();
                        hashtable["@Id"] = Id;
                        db.Delete("AccessCode", hashtable);

                        // From here on the steps match the authenticator branch: the user row
                        // gives the name and the stored password, and CreateToken issues a one-day
                        // token.
                        sql = "select * from Kullanicilar with(nolock) where Email = @Email";
                        hashtable = new Hashtable();
                        hashtable["@Email"] = giris.email;
                        table = db.GetDataTable(sql, hashtable);
                        if (table.Rows.Count > 0)
                        {
                            row = table.Rows[0];
                            GirisModel girisModel = new GirisModel();
                            girisModel.SirketKodu = giris.SirketKodu;
                            girisModel.SubeKodu = giris.SubeKodu;
                            girisModel.Donem = giris.Donem;
                            girisModel.KullaniciAdi = Convert.ToString(row["KullaniciAdi"]);
                            girisModel.Sifre = Helper.ToSifreCoz(Convert.ToString(row["Sifre"]));
                            girisModel.TokenExpired = true;
                            girisModel.TokenExpiredDay = 1;
                            IDataResult<TokenModel> token = CreateToken(girisModel);
                            return token;
                        }
                        else
                        {
                            return new ErrorDataResult<TokenModel>(Resources.Resource.HataliKullaniciSifre);
                        }
                    }
                    else
                    {
                        // No match covers a wrong code, a code stored for another address and a
                        // code already purged as expired.
                        return new ErrorDataResult<TokenModel>(Resources.Resource.GecersizAccess);
                    }
                }

            }
            catch (Exception ex)
            {
                return new ErrorDataResult<TokenModel>(ex);
            }
        }
        #endregion

        #region GOOGLE GIRIS
        /// <summary>
        /// Kullanıcıya Mail yerine Mail ile göndermeye opsiyon olarak verilen Google Authenticator App'in QrCode'u ve Secret Key'i Mail Atılır.
        /// Kullanıcı Google Authenticator Mobil Uygulaması ile belirli bir zaman aralığında bu kodu OTP ile Login yapabilecek.
        /// </summary>
        [HttpPost]
        [Route("api/kernel/google-otp")]
        [ResponseType(typeof(Result))]
        public IResult GetOneTimeAccessCodeForGoogleOtp([FromBody] GoogleOtpSetupModel req)
        {
            // The existing secret is kept and a new one is made only when the column is empty;
            // either way it is written to the user row and mailed. GetOneTimeAccessCode calls this
            // action directly and falls back to an emailed code when it reports failure.
            try
            {
                string sql = "select * from Kullanicilar with(nolock) where Aktif = 1 and Email = @Email";
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable hashtable = new Hashtable();
                hashtable["@Email"] = req.Email;
                DataTable table = db.GetDataTable(sql, hashtable);
                if (table.Rows.Count > 0)
                {
                    Google.Authenticator.TwoFactorAuthenticator tfa = new Google.Authenticator.TwoFactorAuthenticator();
                    // GenerateRandomKey(20) yields 20 random bytes, and Base32 turns them into a
                    // 32-character secret (160 bits in 5-bit characters). The key is generated on
                    // every call but used only when the user has no secret yet.
                    var key = OtpNet.KeyGeneration.GenerateRandomKey(20); // Tüm ya da herhangi bir kullanıcıya özel secret key 
                    // A user who already has a secret keeps it, so the authenticator already set up goes on working.
                    string secretKey = Convert.ToString(table.Rows[0]["SecretKey"]);
                    if (string.IsNullOrEmpty(secretKey)) secretKey = Google.Authenticator.Base32Encoding.ToString(key);
                    // The true flag says the secret is already Base32, and 3 sets the pixels per
                    // module of the QR image. The email is the account label.
                    Google.Authenticator.SetupCode setupInfo = tfa.GenerateSetupCode(req.AppName, req.Email, secretKey, true, 3);

                    // QrCodeSetupImageUrl is a data URL that holds the PNG as base64 text.
                    string qrCodeUrl = setupInfo.QrCodeSetupImageUrl;

                    GoogleOtpModel resp = new GoogleOtpModel
                    {
                        SecretKey = secretKey,
                        QrCodeUrl = qrCodeUrl
                    };

                    //Kullaniciya Ait SecretKey Info Kaydet.
                    Hashtable ht = new Hashtable();
                    // The secret is written even when it was already stored. The update count
                    // below therefore shows whether the user row was found by Id.
                    ht["@SecretKey"] = resp.SecretKey;
                    hashtable = new Hashtable();
                    hashtable["@Id"] = Convert.ToInt32(table.Rows[0]["Id"]);
                    // Update takes the values to set first and the where-clause values second, the
                    // same split that ChangePassword and UserDuzelt use.
                    int update = db.Update("Kullanicilar", ht, hashtable);
                    if (update > 0)
                    {
                        // The body links to authenticator app store pages, shows the secret as
                        // text for manual entry, and places the QR image through the content id
                        // qrimage.
                        string htmlBody = @"<div style=""text-align: center;""><span style=""font-size: 13.008px; font-family: &quot; Arial Black&quot; ;""><b>Set Up Two-Factor Authenticator</b></span></div><div><span style=""font-size: 13.008px;""><br></span></div><div style=""text-align: center;""><span style=""font-size: 13.008px;""><b>Download an authenticator app</b></span></div><div style=""text-align: center;""><span style=""font-size: 13.008px;"">Android - <a href=""https://play.google.com/store/apps/details?id=com.google.android.apps.authenticator2"" target=""_blank"">Google Authenticator</a></span></div><div style=""text-align: center;""><span style=""font-size: 13.008px;"">iOS - <a href=""https://apps.apple.com/tr/app/google-authenticator/id388497605"" target=""_blank"">Google Authenticator</a></span></div><div><span style=""font-size: 13.008px;""><br></span></div><div style=""text-align: center;""><span style=""font-size: 13.008px;"">Scan this code with the app</span></div><div style=""text-align: center;""><span style=""font-size: 13.008px;""><br></span></div><div style=""text-align: center;""><img src=""cid:qrimage"" alt=""qrcode"" /><span style=""font-size: 13.008px;""><br></span></div><div style=""text-align: center;""><span style=""font-size: 13.008px;""><br></span></div><div style=""text-align: center;""><span style=""font-size: 13.008px;""><br></span></div><div style=""text-align: center;""><span style=""font-size: 13.008px;"">...or enter this secret key into your Google Authenticator device:</span></div><div style=""text-align: center;""><span style=""font-size: 13.008px;""><b>" + resp.SecretKey + "</b></span></div><div><br></div>";
                        // The QR PNG goes to SendEmail as bare base64 once the data-URL prefix is
                        // cut off, next to the HTML that refers to it by cid.
                        if (!Helper.SendEmail(req.Email, req.AppName + " - Google Authenticator Setup", htmlBody, resp.QrCodeUrl.Replace("data:image/png;base64,", "")))
                        {
                            return new ErrorResult(Resources.Resource.MailGonderilemedi);
                        }
                    }
                    else
                    {
                        return new ErrorResult(Resources.Resource.KayitYapilamadi);
                    }
                    // Reaching this line means the secret was saved and SendEmail reported
                    // success.
                    return new SuccessResult();
                }
                else
                {
                    return new ErrorResult(Resources.Resource.GecersizEposta);
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Signs in with a Google ID token. The token is validated against the listed client IDs,
        /// its email is matched to a Kullanicilar row, and CreateToken issues a one-day token for
        /// that user.
        /// </summary>
        [HttpPost]
        [Route("api/kernel/google-login")]
        [ResponseType(typeof(TokenModel))]
        public IDataResult<TokenModel> GoogleLogin([FromBody]ExternalAuthForGoogle externalAuthDto)
        {
            try
            {
                // Frontendden google'dan alınan AccessToken ile sisteme oturum açar.
                var settings = new Google.Apis.Auth.GoogleJsonWebSignature.ValidationSettings()
                {
                    Audience = new List<string>
                    {
                        "GOOGLE_WEB_CLIENT_ID_PLACEHOLDER", // Web
                        "GOOGLE_ANDROID_CLIENT_ID_PLACEHOLDER", // Android
                        "GOOGLE_ANDROID_DEV_CLIENT_ID_PLACEHOLDER" // Android Dev
                    }
                };
                // ValidateAsync checks the token's signature, expiry and audience, and it rejects
                // a token issued for a client ID that is not in the Audience list. The call is
                // awaited with .Result, so a rejection arrives as an exception that the outer
                // catch turns into an ErrorDataResult.
                var payload = Google.Apis.Auth.GoogleJsonWebSignature.ValidateAsync(externalAuthDto.IdToken, settings).Result;

                if (payload is null)
                {
                    return new ErrorDataResult<TokenModel>(Resources.Resource.GoogleDogrulamaBasarisiz);
                }
                else
                {
                    if (payload.Email is null)
                    {
                        return new ErrorDataResult<TokenModel>(Resources.Resource.GoogleDogrulamaBasarisiz);
                    }
                    else
                    {
                        // This lookup ignores Aktif. An inactive user is still stopped later,
                        // because CreateToken only accepts active users.
                        string sql = "select * from Kullanicilar with(nolock) where Email = @Email";
                        MsSQLDatabase db = new MsSQLDatabase();
                        Hashtable hashtable = new Hashtable();
                        hashtable["@Email"] = payload.Email;
                        DataTable table = db.GetDataTable(sql, hashtable);
                        if (table.Rows.Count > 0)
                        {
                            DataRow row = table.Rows[0];
                            GirisModel girisModel = new GirisModel();
                            // The codes and Donem from the request are passed through, and
                            // CreateToken resolves any null ones.
                            girisModel.SirketKodu = externalAuthDto.SirketKodu;
                            girisModel.SubeKodu = externalAuthDto.SubeKodu;
                            girisModel.Donem = externalAuthDto.Donem;
                            girisModel.KullaniciAdi = Convert.ToString(row["KullaniciAdi"]);
                            girisModel.Sifre = Helper.ToSifreCoz(Convert.ToString(row["Sifre"]));
                            girisModel.TokenExpired = true;
                            girisModel.TokenExpiredDay = 1;
                            IDataResult<TokenModel> token = CreateToken(girisModel);
                            return token;
                        }
                        else
                        {
                            return new ErrorDataResult<TokenModel>(Resources.Resource.HataliKullaniciSifre);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<TokenModel>(ex);
            }
        }
        #endregion

        #region APPLE GIRIS
        /// <summary>
        /// Signs in with an Apple ID token. It reads the token's email claim, finds the
        /// Kullanicilar row with that email and calls CreateToken with a one-day expiry.
        /// </summary>
        [HttpPost]
        [Route("api/kernel/apple-login")]
        [ResponseType(typeof(TokenModel))]
        public IDataResult<TokenModel> AppleLogin([FromBody]ExternalAuthForApple externalAuthDto)
        {
            try
            {
                // Frontendden apple'dan alınan AccessToken ile sisteme oturum açar.
                string idToken = externalAuthDto.IdToken;
                if (idToken == null)
                {
                    return new ErrorDataResult<TokenModel>(Resources.Resource.AppleDogrulamaBasarisiz);
                }
                else
                {
                    var handler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
                    // ReadToken parses the compact JWT form. A string that is not a well-formed
                    // JWT throws, and the outer catch returns the error.
                    var jsonToken = handler.ReadToken(idToken);

                    var token = jsonToken as System.IdentityModel.Tokens.Jwt.JwtSecurityToken;
                    var jti = token.Payload;

                    // The email is the value of the first payload claim named email. A token
                    // without that claim gives null and the Apple failure message.
                    var email = jti.Where(p => p.Key == "email").Select(p => (string)p.Value).FirstOrDefault();

                    if (email is null)
                    {
                        return new ErrorDataResult<TokenModel>(Resources.Resource.AppleDogrulamaBasarisiz);
                    }
                    else
                    {
                        // The same user lookup and GirisModel steps as in GoogleLogin follow, and
                        // inactive users are again stopped inside CreateToken.
                        string sql = "select * from Kullanicilar with(nolock) where Email = @Email";
                        MsSQLDatabase db = new MsSQLDatabase();
                        Hashtable hashtable = new Hashtable();
                        hashtable["@Email"] = email;
                        DataTable table = db.GetDataTable(sql, hashtable);
                        if (table.Rows.Count > 0)
                        {
                            DataRow row = table.Rows[0];
                            GirisModel girisModel = new GirisModel();
                            girisModel.SirketKodu = externalAuthDto.SirketKodu;
                            girisModel.SubeKodu = externalAuthDto.SubeKodu;
                            girisModel.Donem = externalAuthDto.Donem;
                            girisModel.KullaniciAdi = Convert.ToString(row["KullaniciAdi"]);
                            girisModel.Sifre = Helper.ToSifreCoz(Convert.ToString(row["Sifre"]));
                            girisModel.TokenExpired = true;
                            girisModel.TokenExpiredDay = 1;
                            IDataResult<TokenModel> resToken = CreateToken(girisModel);
                            return resToken;
                        }
                        else
                        {
                            return new ErrorDataResult<TokenModel>(Resources.Resource.HataliKullaniciSifre);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<TokenModel>(ex);
            }
        }
        #endregion

        #region ŞİFRE, KULLANICI BİLGİSİ, ÖZNİTELİK BİLGİSİ "YENİLE"
        /// <summary>
        /// Changes the caller's password. The old password is checked against the one carried in
        /// the token, and the new one has to differ and be typed the same twice. Only then is the
        /// Kullanicilar row updated.
        /// </summary>
        [HttpPost]
        [Route("api/kernel/{token}/change-password")]
        [ResponseType(typeof(IResult))]
        public IResult ChangePassword(string token, [FromBody]ChangePasswordModel change)
        {
            try
            {
                #region MODEL STATE KONTROL
                // This block builds a field-to-messages dictionary and uses the first entry of the
                // first non-empty message list as the headline. It falls back to ModelHata when
                // every list is empty. UserKaydet, UserDuzelt and UserDelete repeat the same
                // block.
                if (!ModelState.IsValid)
                {
                    string redirectMessage = Resources.Resource.ModelHata;
                    var errors = ModelState
                            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors
                                .Select(e => e.ErrorMessage).ToArray());

                    var errorEx = errors.Values.FirstOrDefault(m => m.Length != 0);

                    if (errorEx != null)
                    {
                        redirectMessage = errorEx[0];
                    }
                    return new ErrorResult(errors, redirectMessage);
                }
                #endregion

                var expired = "";
                SecurityModel security;
                // TokenKontrol yields a null SecurityModel when it does not accept the token, and
                // it leaves the reason in expired, which goes straight to the client.
                Helper.TokenKontrol(token, out expired, out security);
                if (security == null)
                {
                    return new ErrorResult(true, expired);
                }
                else
                {
                    // security.Sifre is the password as it was sent at login, because CreateToken
                    // put the request value into the payload. This is therefore a plain comparison
                    // with no Helper.ToSifrele step.
                    if (change.OldPassword != security.Sifre)
                    {
                        return new ErrorResult(Resources.Resource.EskiSifreYanlis);
                    }
                    else
                    {
                        if (change.NewPassword == security.Sifre)
                        {
                            return new ErrorResult(Resources.Resource.YeniSifreAyni);
                        }
                        else
                        {
                            if (change.NewPassword != change.ReNewPassword)
                            {
                                return new ErrorResult(Resources.Resource.YeniSifreTekrar);
                            }
                            else
                            {
                                MsSQLDatabase db = new MsSQLDatabase();

                                Hashtable ht = new Hashtable();
                                // Only the stored copy goes through Helper.ToSifrele, which
                                // matches what CreateToken compares against at the next login.
                                // SonSifreYenilemeTarihi records when the change happened.
                                ht["@Sifre"] = Helper.ToSifrele(change.NewPassword);
                                ht["@SonSifreYenilemeTarihi"] = DateTime.Now;

                                Hashtable htW = new Hashtable();
                                // The row is chosen by the user Id taken from the token, so this
                                // action only ever updates the caller's own row.
                                htW["@Id"] = security.KullaniciId;

                                // Tokens issued before this change still carry the old password.
                                // RefreshToken with one of them reaches CreateToken with a
                                // password that no longer matches.
                                db.Update("Kullanicilar", ht, htW);

                                return new SuccessResult(Resources.Resource.SifreDegisti);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Returns the SecurityModel decoded from the token, with Sifre cleared. Nothing is read
        /// from the database, so the values are the ones from the moment the token was made.
        /// </summary>
        [HttpGet]
        [Route("api/kernel/{token}/user-information")]
        [ResponseType(typeof(SecurityModel))]
        public IDataResult<SecurityModel> GetUserInformation(string token)
        {
            try
            {
                var expired = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out expired, out security);
                if (security == null)
                {
                    return new ErrorDataResult<SecurityModel>(true, expired);
                }
                else
                {
                    security.Sifre = null;
                    return new SuccessDataResult<SecurityModel>(security);
                }
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<SecurityModel>(ex);
            }
        }

        /// <summary>
        /// Lists the printers installed on the machine that runs this API, through
        /// PrinterSettings.InstalledPrinters. The token is checked but plays no part in the list.
        /// </summary>
        [HttpGet]
        [Route("api/kernel/{token}/printers")]
        public IDataResult<string[]> GetPrinters(string token)
        {
            try
            {
                var expired = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out expired, out security);
                if (security == null)
                {
                    return new ErrorDataResult<string[]>(true, expired);
                }
                else
                {
                    List<string> printers = new List<string>();
                    foreach (String printer in PrinterSettings.InstalledPrinters)
                        printers.Add(printer);
                    return new SuccessDataResult<string[]>(printers.ToArray());
                }
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<string[]>(ex);
            }
        }

        /// <summary>
        /// Returns the caller's module rights. A user with a Grup value gets that group's rights
        /// from KullaniciGrupYetki, and a user without one gets personal rights from
        /// KullaniciYetki. Both queries join Modul for Child and ParentId.
        /// </summary>
        [HttpGet]
        [Route("api/kernel/{token}/user-authority")]
        [ResponseType(typeof(List<YetkiModel>))]
        public IDataResult<List<YetkiModel>> GetUserAuthority(string token)
        {
            try
            {
                var expired = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out expired, out security);
                if (security == null)
                {
                    return new ErrorDataResult<List<YetkiModel>>(true, expired);
                }
                else
                {
                    MsSQLDatabase db = new MsSQLDatabase();

                    Hashtable ht = new Hashtable();
                    ht["@KullaniciId"] = security.KullaniciId;

                    string sql = "";
                    string Grup = "";

                    sql = @"SELECT 
                                    Kullanicilar.Id, 
                                    Kullanicilar.Grup
                                FROM Kullanicilar WITH(NOLOCK) 
                                WHERE Kullanicilar.Id = @KullaniciId";

                    DataTable table = db.GetDataTable(sql, ht);
                    // If the user row is not found, Grup stays empty and the personal-rights query
                    // runs.
                    if (table.Rows.Count > 0)
                    {
                        DataRow row = table.Rows[0];
                        Grup = Convert.ToString(row["Grup"]);
                    }

                    if (!string.IsNullOrEmpty(Grup))
                    {
                        ht = new Hashtable();
                        // Grup is read as text and converted here. A non-numeric value throws, and
                        // the call ends in the catch.
                        ht["@GrupId"] = Convert.ToInt32(Grup);
                        sql = @"select y.*, m.Child, m.ParentId from KullaniciGrupYetki y with(nolock)
                                    inner join Modul m with(nolock) on y.ModulId = m.Id
                                    where y.GrupId = @GrupId";
                        DataTable yetki = db.GetDataTable(sql, ht);
                        // An empty result is reported as an error rather than as an empty list.
                        if (yetki.Rows.Count == 0)
                        {
                            return new ErrorDataResult<List<YetkiModel>>(Resources.Resource.KullaniciYetkiBulunamadi);
                        }
                        else
                        {
                            // Group rows have no per-user column, so KullaniciId is filled with
                            // the caller's Id.
                            List<YetkiModel> list = yetki.AsEnumerable().Select(r => new YetkiModel
                            {
                                Id = Convert.ToInt32(r["Id"]),
                                Child = Convert.ToString(r["Child"]),
                                KullaniciId = security.KullaniciId,
                                ModulId = Convert.ToInt32(r["ModulId"]),
                                ParentId = Convert.ToInt32(r["ParentId"]),
                                DeleteIslem = Convert.ToBoolean(r["DeleteIslem"]),
                                InsertIslem = Convert.ToBoolean(r["InsertIslem"]),
                                ReadIslem = Convert.ToBoolean(r["ReadIslem"]),
                                UpdateIslem = Convert.ToBoolean(r["UpdateIslem"])
                            }).ToList();
                            return new SuccessDataResult<List<YetkiModel>>(list);
                        }
                    }
                    else
                    {
                        // ht still holds only @KullaniciId here, since a new table is created only
                        // in the group branch.
                        sql = @"select y.*, m.Child, m.ParentId from KullaniciYetki y with(nolock)
                                    inner join Modul m with(nolock) on y.ModulId = m.Id
                                    where y.KullaniciId = @KullaniciId";
                        DataTable yetki = db.GetDataTable(sql, ht);
                        if (yetki.Rows.Count == 0)
                        {
                            return new ErrorDataResult<List<YetkiModel>>(Resources.Resource.KullaniciYetkiBulunamadi);
                        }
                        else
                        {
                            List<YetkiModel> list = yetki.AsEnumerable().Select(r => new YetkiModel
                            {
                                Id = Convert.ToInt32(r["Id"]),
                                Child = Convert.ToString(r["Child"]),
                                KullaniciId = Convert.ToInt32(r["KullaniciId"]),
                                ModulId = Convert.ToInt32(r["ModulId"]),
                                ParentId = Convert.ToInt32(r["ParentId"]),
                                DeleteIslem = Convert.ToBoolean(r["DeleteIslem"]),
                                InsertIslem = Convert.ToBoolean(r["InsertIslem"]),
                                ReadIslem = Convert.ToBoolean(r["ReadIslem"]),
                                UpdateIslem = Convert.ToBoolean(r["UpdateIslem"])
                            }).ToList();
                            return new SuccessDataResult<List<YetkiModel>>(list);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<YetkiModel>>(ex);
            }
        }

        /// <summary>
        /// Issues a new one-day token by replaying the contents of a valid token through
        /// CreateToken. The user has to be still active, the password still valid, and the Sirket,
        /// Sube and Donem checks still passing, so a refresh fails once any of these change.
        /// </summary>
        [HttpGet]
        [Route("api/kernel/{token}/refresh")]
        [ResponseType(typeof(TokenModel))]
        public IDataResult<TokenModel> RefreshToken(string token)
        {
            try
            {
                var expired = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out expired, out security);
                if (security == null)
                {
                    return new ErrorDataResult<TokenModel>(true, expired);
                }
                else
                {
                    GirisModel giris = new GirisModel();
                    giris.SirketKodu = security.SirketKodu;
                    giris.SubeKodu = security.SubeKodu;
                    giris.Donem = security.Donem;
                    giris.KullaniciAdi = security.KullaniciAdi;
                    giris.Sifre = security.Sifre;
                    giris.TokenExpired = true;
                    giris.TokenExpiredDay = 1;

                    IDataResult<TokenModel> tokenModel = CreateToken(giris);
                    return tokenModel;
                }
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<TokenModel>(ex);
            }
        }
        #endregion

        #region KullanicilarModel
        /// <summary>
        /// Returns one page of Kullanicilar rows, filtered by the search list and sorted by a
        /// whitelisted column, together with paging figures. UserDuzelt and UserDelete also call it
        /// with a single Id filter to check that a user exists.
        /// </summary>
        [HttpPost]
        [Route("api/kernel/{token}/kullanici/liste")]
        [ResponseType(typeof(List<KullanicilarModel>))]
        public IDataResult<List<KullanicilarModel>> UserList(string token, [FromBody]FilterModel filters)
        {
            try
            {
                var expired = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out expired, out security);
                if (security == null)
                {
                    return new ErrorDataResult<List<KullanicilarModel>>(true, expired);
                }
                else
                {
                    YetkiModel yetki = null;
                    // Admins skip the rights check. For others, a right returned for the Kullanıcı
                    // İşlemleri module with ReadIslem false stops the call.
                    if (!security.Admin)
                    {
                        yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Kullanıcı İşlemleri");
                        if (yetki != null && !yetki.ReadIslem)
                        {
                            return new ErrorDataResult<List<KullanicilarModel>>(Resources.Resource.YetkisizIslem);
                        }
                    }

                    // A null body becomes page 1 of 20 rows, sorted by Id in ascending order, with
                    // no filters.
                    if (filters == null)
                    {
                        filters = new FilterModel
                        {
                            Page = 1,
                            PageSize = 20,
                            Order = FilterModel.OrderBy.ASC,
                            OrderColumn = "Id",
                            Search = new List<SearchModel>()
                        };
                    }

                    // Page and PageSize below 1 are reset rather than rejected. The existence
                    // checks in UserDuzelt and UserDelete depend on this, because their
                    // FilterModel sets neither value.
                    if (filters.Page < 1)
                    {
                        filters.Page = 1;
                    }

                    if (filters.PageSize < 1)
                    {
                        filters.PageSize = 20;
                    }

                    // Skip counts the rows that come before the page: page 3 with PageSize 20
                    // gives (3 - 1) * 20 = 40.
                    int Skip = (filters.Page - 1) * filters.PageSize;

                    // An empty or unknown sort column falls back to Id instead of failing the
                    // request.
                    if (string.IsNullOrEmpty(filters.OrderColumn) || !KullaniciKolonlari.Contains(filters.OrderColumn))
                    {
                        filters.OrderColumn = "Id";
                    }

                    string Where = "";
                    // The sort is spliced into the SQL text. The column is whitelisted above, and
                    // the direction is the enum member's name, such as ASC.
                    string Order = $"{filters.OrderColumn} {filters.Order.ToString()}";

                    MsSQLDatabase db = new MsSQLDatabase();
                    Hashtable ht = new Hashtable();

                    ht["@Skip"] = Skip;
                    ht["@Take"] = filters.PageSize;

                    // Each filter is ANDed onto Where, and its value goes into ht under a name
                    // derived from the column. Two filters that produce the same parameter name
                    // share one ht entry, so the later value replaces the earlier one in both
                    // clauses.
                    foreach (SearchModel search in filters.Search)
                    {
                        // Unlike the sort column, a search column outside the whitelist rejects
                        // the whole request with ModelHata.
                        if (!KullaniciKolonlari.Contains(search.Column))
                        {
                            return new ErrorDataResult<List<KullanicilarModel>>(Resources.Resource.ModelHata);
                        }

                        // Example: Aktif Equals "1" together with KullaniciAdi Contains "ali"
                        // builds " AND Aktif = @Aktif AND KullaniciAdi like @KullaniciAdi", with
                        // @Aktif = "1" and @KullaniciAdi = "%ali%".
                        switch (search.Operator)
                        {
                            case SearchModel.FilterOperator.Equals:
                                Where += $" AND {search.Column} {"="} @{search.Column}";
                                ht["@" + search.Column] = search.Value;
                                break;
                            case SearchModel.FilterOperator.DoesNotEqual:
                                Where += $" AND {search.Column} {"!="} @{search.Column}";
                                ht["@" + search.Column] = search.Value;
                                break;
                            case SearchModel.FilterOperator.LessThan:
                                Where += $" AND {search.Column} {"<"} @{search.Column}";
                                ht["@" + search.Column] = search.Value;
                                break;
                            // GreaterThan and GreaterThanOrEqualTo use a _Min parameter. A lower
                            // bound can therefore sit beside an Equals, LessThan or
                            // LessThanOrEqualTo filter on the same column without sharing its
                            // parameter.
                            case SearchModel.FilterOperator.GreaterThan:
                                Where += $" AND {search.Column} {">"} @{search.Column}_Min";
                                ht["@" + search.Column + "_Min"] = search.Value;
                                break;
                            case SearchModel.FilterOperator.LessThanOrEqualTo:
                                Where += $" AND {search.Column} {"<="} @{search.Column}";
                                ht["@" + search.Column] = search.Value;
                                break;
                            case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                                Where += $" AND {search.Column} {">="} @{search.Column}_Min";
                                ht["@" + search.Column + "_Min"] = search.Value;
                                break;
                            // Between uses Value as the lower bound and Value2 as the upper bound,
                            // under @column and @column2. SQL BETWEEN includes both ends.
                            case SearchModel.FilterOperator.Between:
                                Where += $" AND ({search.Column} {"between"} @{search.Column} AND @{search.Column + "2"})";
                                ht["@" + search.Column] = search.Value;
                                ht["@" + search.Column + "2"] = search.Value2;
                                break;
                            // Contains, StartWith and EndWith wrap the value in % wildcards. A %
                            // or _ inside the value itself still acts as a LIKE wildcard.
                            case SearchModel.FilterOperator.Contains:
                                Where += $" AND {search.Column} {"like"} @{search.Column}";
                                ht["@" + search.Column] = "%" + search.Value + "%";
                                break;
                            // In and NotIn turn a comma-separated value into one parameter per
                            // item through InParametreleri. Their different suffixes let both be
                            // used on the same column.
                            case SearchModel.FilterOperator.In:
                                Where += $" AND {search.Column} {"IN"} ({InParametreleri(search.Column, "_in", search.Value, ht)})";
                                break;
                            case SearchModel.FilterOperator.NotIn:
                                Where += $" AND {search.Column} {"NOT IN"} ({InParametreleri(search.Column, "_nin", search.Value, ht)})";
                                break;
                            case SearchModel.FilterOperator.StartWith:
                                Where += $" AND {search.Column} {"like"} @{search.Column}";
                                ht["@" + search.Column] = search.Value + "%";
                                break;
                            case SearchModel.FilterOperator.EndWith:
                                Where += $" AND {search.Column} {"like"} @{search.Column}";
                                ht["@" + search.Column] = "%" + search.Value;
                                break;
                            // Any other operator value is handled as Equals.
                            default:
                                Where += $" AND {search.Column} {"="} @{search.Column}";
                                ht["@" + search.Column] = search.Value;
                                break;
                        }
                    }

                    // COUNT(*) OVER() is evaluated before OFFSET and FETCH. Every returned row
                    // therefore carries the number of rows that match the filters, not the size of
                    // the page.
                    string sql = $@"SELECT totalCount = COUNT(*) OVER()
      ,[Id]
      ,[KullaniciAdi]
      ,[AdiSoyadi]
      ,[Sifre]
      ,[Admin]
      ,[Aktif]
      ,[SonSifreYenilemeTarihi]
      ,[PlasiyerKodu]
      ,[YazarKasaKasiyerKodu]
      ,[YazarKasaKasiyerSifre]
      ,[ProjeKodu]
      ,[CariKodu]
      ,[KasaKodu]
      ,[SirketKodu]
      ,[SubeKodu]
      ,[DepoKodu]
      ,[Email]
      ,[Grup]
      ,[TarihKilitUygulamasi]
      ,[TarihKilitBaslangic]
      ,[TarihKilitBitis]
      ,[TarihOtomatikKilit]
      ,[TarihPeriod]
      ,[TarihPeriodZaman]
  FROM [dbo].[Kullanicilar] with(nolock)
  where 1 = 1 {Where}
  order by {Order}
  OFFSET     @Skip ROWS    
  FETCH NEXT @Take ROWS ONLY;";


                    DataTable table = db.GetDataTable(sql, ht);
                    // Sifre is set to null for every row returned. Nullable columns go through
                    // Convert.ToString first, so a DBNull becomes null instead of throwing.
                    List<KullanicilarModel> users = table.AsEnumerable().Select(s => new KullanicilarModel
                    {
                        Id = Convert.ToInt32(s["Id"]),
                        KullaniciAdi = Convert.ToString(s["KullaniciAdi"]),
                        AdiSoyadi = Convert.ToString(s["AdiSoyadi"]),
                        Sifre = null,
                        Admin = Convert.ToBoolean(s["Admin"]),
                        Aktif = Convert.ToBoolean(s["Aktif"]),
                        SonSifreYenilemeTarihi = string.IsNullOrEmpty(Convert.ToString(s["SonSifreYenilemeTarihi"])) ? null : (DateTime?)Convert.ToDateTime(Convert.ToString(s["SonSifreYenilemeTarihi"])),
                        PlasiyerKodu = Convert.ToString(s["PlasiyerKodu"]),
                        YazarKasaKasiyerKodu = Convert.ToInt32(s["YazarKasaKasiyerKodu"]),
                        YazarKasaKasiyerSifre = Convert.ToString(s["YazarKasaKasiyerSifre"]),
                        ProjeKodu = Convert.ToString(s["ProjeKodu"]),
                        CariKodu = Convert.ToString(s["CariKodu"]),
                        KasaKodu = Convert.ToString(s["KasaKodu"]),
                        SirketKodu = Convert.ToInt32(s["SirketKodu"]),
                        SubeKodu = Convert.ToInt32(s["SubeKodu"]),
                        DepoKodu = string.IsNullOrEmpty(Convert.ToString(s["DepoKodu"])) ? null : (short?)Convert.ToInt16(s["DepoKodu"]),
                        Email = Convert.ToString(s["Email"]),
                        Grup = string.IsNullOrEmpty(Convert.ToString(s["Grup"])) ? null : (int?)Convert.ToInt32(s["Grup"]),
                        TarihKilitUygulamasi = Convert.ToBoolean(s["TarihKilitUygulamasi"]),
                        TarihKilitBaslangic = string.IsNullOrEmpty(Convert.ToString(s["TarihKilitBaslangic"])) ? null : (DateTime?)Convert.ToDateTime(Convert.ToString(s["TarihKilitBaslangic"])),
                        TarihKilitBitis = string.IsNullOrEmpty(Convert.ToString(s["TarihKilitBitis"])) ? null : (DateTime?)Convert.ToDateTime(Convert.ToString(s["TarihKilitBitis"])),
                        TarihOtomatikKilit = Convert.ToBoolean(s["TarihOtomatikKilit"]),
                        TarihPeriod = Convert.ToString(s["TarihPeriod"]),
                        TarihPeriodZaman = string.IsNullOrEmpty(Convert.ToString(s["TarihPeriodZaman"])) ? null : (int?)Convert.ToInt32(s["TarihPeriodZaman"]),
                    }).ToList();

                    //Total Record
                    int totalCount = table.Rows.Count > 0 ? Convert.ToInt32(table.Rows[0]["totalCount"]) : 0;
                    // totalCount is read from the first row, so a page past the last one returns
                    // no rows and reports 0. totalPage rounds up: 45 matches with PageSize 20
                    // gives 45 / 20 = 2.25, so 3 pages.
                    int totalPage = (int)Math.Ceiling(((double)totalCount / (double)filters.PageSize));

                    // PageSize in the reply is the number of rows actually returned. On the last
                    // page it can be smaller than the requested size, for example 5 on page 3 of
                    // the example above.
                    PageInfoDto pageInfo = new PageInfoDto
                    {
                        CurrentPage = filters.Page,
                        PageSize = users.Count,
                        TotalCount = totalCount,
                        TotalPage = totalPage
                    };

                    return new SuccessDataResult<List<KullanicilarModel>>(users, pageInfo);
                }
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<KullanicilarModel>>(ex);
            }
        }

        /// <summary>
        /// Creates a user after model validation, a token check, an InsertIslem rights check and an
        /// email uniqueness check. The new user is placed in the Sirket and Sube from the caller's
        /// token, whatever the body says.
        /// </summary>
        [HttpPost]
        [Route("api/kernel/{token}/kullanici/kaydet")]
        [ResponseType(typeof(Result))]
        public IResult UserKaydet(string token, [FromBody]KullanicilarModel user)
        {
            try
            {
                #region MODEL STATE KONTROL
                if (!ModelState.IsValid)
                {
                    string redirectMessage = Resources.Resource.ModelHata;
                    var errors = ModelState
                            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors
                                .Select(e => e.ErrorMessage).ToArray());

                    var errorEx = errors.Values.FirstOrDefault(m => m.Length != 0);

                    if (errorEx != null)
                    {
                        redirectMessage = errorEx[0];
                    }
                    return new ErrorResult(errors, redirectMessage);
                }
                #endregion

                var expired = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out expired, out security);
                if (security == null)
                {
                    return new ErrorResult(true, expired);
                }
                else
                {
                    YetkiModel yetki = null;
                    if (!security.Admin)
                    {
                        yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Kullanıcı İşlemleri");
                        // For non-admins, a returned right with InsertIslem false stops the call,
                        // in the same pattern as UserList's read check.
                        if (yetki != null && !yetki.InsertIslem)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem);
                        }
                    }

                    // Uniqueness is only enforced for non-empty emails, so any number of users may
                    // have no email.
                    if (!string.IsNullOrEmpty(user.Email) && EmailCheck(user.Email))
                    {
                        return new ErrorResult($"Kayıt yapılamadı. Girmiş olduğunuz e-posta adresi bir başka kullanıcı tarafından kullanılıyor.");
                    }

                    MsSQLDatabase db = new MsSQLDatabase();
                    Hashtable ht = new Hashtable();
                    ht["@KullaniciAdi"] = user.KullaniciAdi;
                    ht["@AdiSoyadi"] = user.AdiSoyadi;
                    // The password is stored through Helper.ToSifrele, which is the form
                    // CreateToken compares against.
                    ht["@Sifre"] = Helper.ToSifrele(user.Sifre);
                    ht["@Admin"] = user.Admin;
                    ht["@Aktif"] = user.Aktif;
                    ht["@PlasiyerKodu"] = user.PlasiyerKodu;
                    ht["@YazarKasaKasiyerKodu"] = user.YazarKasaKasiyerKodu;
                    ht["@YazarKasaKasiyerSifre"] = user.YazarKasaKasiyerSifre;
                    ht["@ProjeKodu"] = user.ProjeKodu;
                    ht["@CariKodu"] = user.CariKodu;
                    ht["@KasaKodu"] = user.KasaKodu;
                    ht["@DepoKodu"] = user.DepoKodu;
                    ht["@Email"] = user.Email;
                    ht["@Grup"] = user.Grup;
                    ht["@TarihKilitUygulamasi"] = user.TarihKilitUygulamasi;
                    ht["@TarihKilitBaslangic"] = user.TarihKilitBaslangic;
                    ht["@TarihKilitBitis"] = user.TarihKilitBitis;
                    ht["@TarihOtomatikKilit"] = user.TarihOtomatikKilit;
                    ht["@TarihPeriod"] = user.TarihPeriod;
                    ht["@TarihPeriodZaman"] = user.TarihPeriodZaman;
                    // SirketKodu and SubeKodu come from the caller's token, not from the body.
                    ht["@SirketKodu"] = security.SirketKodu;
                    ht["@SubeKodu"] = security.SubeKodu;
                    int insert = db.Insert(security, "Kullanicilar", ht);
                    if (insert > 0)
                    {
                        return new SuccessResult(Resources.Resource.KayitBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resources.Resource.KayitBeklenmeyenHata);
                    }
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Updates an existing user by Id after model validation, a token check and an UpdateIslem
        /// rights check. The password is left out of the update, and the user's Sirket and Sube are
        /// set to those in the caller's token.
        /// </summary>
        [HttpPut]
        [Route("api/kernel/{token}/kullanici/duzelt")]
        [ResponseType(typeof(Result))]
        public IResult UserDuzelt(string token, [FromBody]KullanicilarModel user)
        {
            try
            {
                #region MODEL STATE KONTROL
                if (!ModelState.IsValid)
                {
                    string redirectMessage = Resources.Resource.ModelHata;
                    var errors = ModelState
                            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors
                                .Select(e => e.ErrorMessage).ToArray());

                    var errorEx = errors.Values.FirstOrDefault(m => m.Length != 0);

                    if (errorEx != null)
                    {
                        redirectMessage = errorEx[0];
                    }
                    return new ErrorResult(errors, redirectMessage);
                }
                #endregion

                var expired = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out expired, out security);
                if (security == null)
                {
                    return new ErrorResult(true, expired);
                }
                else
                {
                    YetkiModel yetki = null;
                    if (!security.Admin)
                    {
                        yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Kullanıcı İşlemleri");
                        if (yetki != null && !yetki.UpdateIslem)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem);
                        }
                    }

                    // Existence is checked by calling UserList with an Id Equals filter, which
                    // also reruns the token and ReadIslem checks. Any failure there, including a
                    // missing read right, comes back as the not-found error.
                    IDataResult<List<KullanicilarModel>> userCheck = UserList(token, new FilterModel
                    {
                        Search = new List<SearchModel>() { new SearchModel{ Column = "Id", Operator = SearchModel.FilterOperator.Equals, Value = user.Id.ToString() } }
                    });

                    if (!userCheck.Status || userCheck.Data == null || userCheck.Data.Count == 0)
                    {
                        return new ErrorResult($"Kullanıcı bulunamadı.");
                    }

                    if (!string.IsNullOrEmpty(user.Email))
                    {
                        // The email is only checked for uniqueness when it differs from the stored
                        // one, so saving a user with its own email does not collide with itself.
                        if (user.Email != userCheck.Data[0].Email && EmailCheck(user.Email))
                        {
                            return new ErrorResult($"Kayıt yapılamadı. Girmiş olduğunuz e-posta adresi bir başka kullanıcı tarafından kullanılıyor.");
                        }
                    }

                    MsSQLDatabase db = new MsSQLDatabase();
                    Hashtable htW = new Hashtable();
                    htW["@Id"] = user.Id;

                    // ht has no @Sifre entry, so the stored password stays as it is.
                    Hashtable ht = new Hashtable();
                    ht["@KullaniciAdi"] = user.KullaniciAdi;
                    ht["@AdiSoyadi"] = user.AdiSoyadi;
                    ht["@Admin"] = user.Admin;
                    ht["@Aktif"] = user.Aktif;
                    ht["@PlasiyerKodu"] = user.PlasiyerKodu;
                    ht["@YazarKasaKasiyerKodu"] = user.YazarKasaKasiyerKodu;
                    ht["@YazarKasaKasiyerSifre"] = user.YazarKasaKasiyerSifre;
                    ht["@ProjeKodu"] = user.ProjeKodu;
                    ht["@CariKodu"] = user.CariKodu;
                    ht["@KasaKodu"] = user.KasaKodu;
                    ht["@DepoKodu"] = user.DepoKodu;
                    ht["@Email"] = user.Email;
                    ht["@Grup"] = user.Grup;
                    ht["@TarihKilitUygulamasi"] = user.TarihKilitUygulamasi;
                    ht["@TarihKilitBaslangic"] = user.TarihKilitBaslangic;
                    ht["@TarihKilitBitis"] = user.TarihKilitBitis;
                    ht["@TarihOtomatikKilit"] = user.TarihOtomatikKilit;
                    ht["@TarihPeriod"] = user.TarihPeriod;
                    ht["@TarihPeriodZaman"] = user.TarihPeriodZaman;
                    ht["@SirketKodu"] = security.SirketKodu;
                    ht["@SubeKodu"] = security.SubeKodu;
                    // Update sets the columns in ht on the rows that match htW, which here is the
                    // row with this Id.
                    int update = db.Update("Kullanicilar", ht, htW);

                    if (update > 0)
                    {
                        return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resources.Resource.DuzeltmeBeklenmeyenHata);
                    }
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Deletes a user by Id after a token check, a DeleteIslem rights check and an existence
        /// check through UserList.
        /// </summary>
        [HttpDelete]
        [Route("api/kernel/{token}/kullanici/sil")]
        [ResponseType(typeof(Result))]
        public IResult UserDelete(string token, int id)
        {
            try
            {
                #region MODEL STATE KONTROL
                // ModelState here reflects the binding of the id query value, for example a
                // non-integer value.
                if (!ModelState.IsValid)
                {
                    string redirectMessage = Resources.Resource.ModelHata;
                    var errors = ModelState
                            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors
                                .Select(e => e.ErrorMessage).ToArray());

                    var errorEx = errors.Values.FirstOrDefault(m => m.Length != 0);

                    if (errorEx != null)
                    {
                        redirectMessage = errorEx[0];
                    }
                    return new ErrorResult(errors, redirectMessage);
                }
                #endregion

                var expired = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out expired, out security);
                if (security == null)
                {
                    return new ErrorResult(true, expired);
                }
                else
                {
                    YetkiModel yetki = null;
                    if (!security.Admin)
                    {
                        yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Kullanıcı İşlemleri");
                        if (yetki != null && !yetki.DeleteIslem)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem);
                        }
                    }

                    // This existence check works like the one in UserDuzelt, so it also depends on
                    // UserList's ReadIslem check.
                    IDataResult<List<KullanicilarModel>> userCheck = UserList(token, new FilterModel
                    {
                        Search = new List<SearchModel>() { new SearchModel { Column = "Id", Operator = SearchModel.FilterOperator.Equals, Value = id.ToString() } }
                    });

                    if (!userCheck.Status || userCheck.Data == null || userCheck.Data.Count == 0)
                    {
                        return new ErrorResult($"Kullanıcı bulunamadı.");
                    }

                    MsSQLDatabase db = new MsSQLDatabase();
                    Hashtable hashtable = new Hashtable();
                    hashtable["@Id"] = id;
                    // A zero count after the existence check has passed ends in
                    // SilmeBeklenmeyenHata.
                    int delete = db.Delete("Kullanicilar", hashtable);
                    if (delete > 0)
                    {
                        return new SuccessResult(Resources.Resource.SilmeBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resources.Resource.SilmeBeklenmeyenHata);
                    }
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }
        #endregion

        #region Helper
        [ApiExplorerSettings(IgnoreApi = true)]
        private bool EmailCheck(string email)
        {
            // Reports whether any Kullanicilar row has this email. Any exception is swallowed and
            // leaves the result false, so callers treat a failed lookup like an unused address.
            bool check = false;
            try
            {
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@Email"] = email;
                string sql = "select Email from Kullanicilar with(nolock) where Email = @Email";
                DataTable table = db.GetDataTable(sql, ht);
                check = table.Rows.Count > 0;
            }
            catch { }
            return check;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private string InParametreleri(string column, string suffix, string value, Hashtable ht)
        {
            // Splits on commas and registers each piece as a parameter of its own. Example: column
            // Id, suffix _in and value "3,7" add @Id_in0 = "3" and @Id_in1 = "7" to ht and return
            // "@Id_in0,@Id_in1". Pieces are not trimmed, so "3, 7" passes " 7", and an empty value
            // gives one empty-string parameter.
            string[] values = value.Split(',');
            List<string> names = new List<string>();
            for (int i = 0; i < values.Length; i++)
            {
                // The index keeps names unique within one call, and the suffix keeps the In and
                // NotIn names for the same column apart.
                string name = $"@{column}{suffix}{i}";
                ht[name] = values[i];
                names.Add(name);
            }
            return string.Join(",", names);
        }
        #endregion
    }
}
