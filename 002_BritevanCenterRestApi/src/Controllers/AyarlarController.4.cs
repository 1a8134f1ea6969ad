/*
 * Two Web API POST endpoints save one settings row per company and branch: a general-parameters
 * row and an e-invoice parameters row. Both follow the same path. The request model is validated,
 * then the token is resolved to a security context through Helper.TokenKontrol. Non-admin users
 * must hold insert permission on the "Ayarlar" module. Every body property is copied into a
 * Hashtable of "@"-prefixed column values, and a lookup by the session's SirketKodu and SubeKodu
 * decides between MsSQLDatabase.Update and Insert. Each failure, including a thrown exception,
 * comes back as an ErrorResult, and each success as a SuccessResult.
 */
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using Google.Apis.Auth;
using Google.Authenticator;
using MimeKit.Encodings;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Runtime.Caching;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class AyarlarController : ApiController
    {
        /// <summary>
        /// Genel Parametreleri Kaydeder.
        /// </summary>
        /// <param name="token">Ge&#231;erli kullanıcı oturum anahtarı</param>
        /// <param name="genelParametreler">Kaydedilecek genel parametreler</param>
        /// <returns>İşlem sonucu d&#246;nd&#252;r&#252;l&#252;r</returns>
        [HttpPost]
        [Route("api/ayarlar/{token}/genelParametreler/kaydet")]
        [ResponseType(typeof(Results.Result))]
        public async Task<IResult> GenelParametrelerKaydet(string token, [FromBody] GenelParametreler genelParametreler)
        {
            // Everything runs inside this try, so an exception from the token check, the
            // permission lookup or any database call becomes an ErrorResult carrying only the
            // exception message.
            try
            {
                // The model is validated before the token is checked, so a malformed body is
                // rejected without touching the session or the database.
                if (!ModelState.IsValid)
                {
                    // This generic model-error text is kept only when no ModelState entry carries
                    // a message of its own.
                    string description = Resources.Resource.ModelHata;
                    // Each ModelState key maps to an array of its error messages. A key that
                    // exists but has no errors maps to an empty array, which the next step skips.
                    var err = ModelState
                              .ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors
                                                              .Select(e => e.ErrorMessage).ToArray());

                    // The first array with at least one message, in dictionary order, supplies the
                    // description. For example, {"x": [], "y": ["required", "too long"]} gives the
                    // description "required".
                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                        description = errValues[0];

                    // The caller receives the whole key-to-messages dictionary as well as the
                    // single description, so every field error stays visible.
                    return new ErrorResult(err, description);
                }

                // The empty value is never read; it is replaced right away by the token check's
                // error text.
                string error = "";

                // TokenKontrol returns a pair: an error string and a SecurityModel. A null
                // security is the only signal that the token was rejected, and the error string
                // then explains why.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                // This uses the ErrorResult overload that takes a bool flag together with the
                // token check's error text, unlike the message-only overload used for the other
                // failures.
                if (security == null)
                    return new ErrorResult(true, error);

                // Admin sessions skip the permission lookup entirely and may always save.
                if (!security.Admin)
                {
                    // The permission record is looked up by the session's user id and the module
                    // name "Ayarlar".
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    // A missing record counts the same as a record without InsertIslem. Insert
                    // permission is required even when the request ends up updating an existing
                    // row.
                    if (yetki == null || !yetki.InsertIslem)
                        return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullaniciGenelParametreOkuYetkiYok);
                }

                // A fresh database helper is created per request; nothing is shared between calls.
                MsSQLDatabase db = new MsSQLDatabase();
                // data holds the column values to write, keyed by "@" plus the column name.
                // parameters holds only the company and branch scope used for the lookup and the
                // update.
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();

                // Every property is copied whatever its value, so a save writes the full set. A
                // property the client leaves out arrives with its default value and is passed on
                // like any other.
                data["@PlasiyerUygulamasi"] = genelParametreler.PlasiyerUygulamasi;
                data["@ProjeUygulamasi"] = genelParametreler.ProjeUygulamasi;
                data["@MaliyetSistemi"] = genelParametreler.MaliyetSistemi;
                data["@MiktarOndalik"] = genelParametreler.MiktarOndalik;
                data["@FiyatOndalik"] = genelParametreler.FiyatOndalik;
                data["@TutarOndalik"] = genelParametreler.TutarOndalik;
                data["@DepoUygulamasi"] = genelParametreler.DepoUygulamasi;
                data["@VarsayilanDepo"] = genelParametreler.VarsayilanDepo;
                data["@DepoErpSubesiMi"] = genelParametreler.DepoErpSubesiMi;
                data["@KapaliFaturalarCariyeIslensin"] = genelParametreler.KapaliFaturalarCariHareketlerineIslensin;
                data["@SatisFiyat1Aciklama"] = genelParametreler.SatisFiyat1Aciklama;
                data["@SatisFiyat2Aciklama"] = genelParametreler.SatisFiyat2Aciklama;
                data["@SatisFiyat3Aciklama"] = genelParametreler.SatisFiyat3Aciklama;
                data["@SatisFiyat4Aciklama"] = genelParametreler.SatisFiyat4Aciklama;
                data["@AlisFiyat1Aciklama"] = genelParametreler.AlisFiyat1Aciklama;
                data["@AlisFiyat2Aciklama"] = genelParametreler.AlisFiyat2Aciklama;
                data["@AlisFiyat3Aciklama"] = genelParametreler.AlisFiyat3Aciklama;
                data["@AlisFiyat4Aciklama"] = genelParametreler.AlisFiyat4Aciklama;
                data["@SiparislerCariyeIslensin"] = genelParametreler.SiparislerCariyeIslensin;
                data["@OzelFiyatSistemi"] = genelParametreler.OzelFiyatSistemi;
                data["@KullanicilarSifreYenilesin"] = genelParametreler.KullanicilarSifreYenilesin;
                // The password-renewal switch and its interval are stored as separate columns, and
                // nothing here checks them against each other.
                data["@SifreYenilemeAralik"] = genelParametreler.SifreYenilemeAralik;
                data["@SmtpSunucu"] = genelParametreler.SmtpSunucu;
                data["@SmtpPort"] = genelParametreler.SmtpPort;
                data["@SmtpGuvenlik"] = genelParametreler.SmtpGuvenlik;
                data["@EmailAdres"] = genelParametreler.EmailAdres;
                data["@EmailSifre"] = genelParametreler.EmailSifre;
                // This key is spelled with "ö" while the model property uses a plain "o". The key
                // is the name handed to Update and Insert, so changing its spelling changes the
                // target name.
                data["@GönderilecekEmailAdresleri"] = genelParametreler.GonderilecekEmailAdresleri;
                // The customer-card custom-field switch is followed by nine alphanumeric and nine
                // numeric field settings, mirrored further down for the stock card.
                data["@CariKartiKullaniciTanimliSahaKullanilsinMi"] = genelParametreler.CariKartiKullaniciTanimliSahaKullanilsinMi;
                data["@CariKartiAlfaSayisalSaha1"] = genelParametreler.CariKartiAlfaSayisalSaha1;
                data["@CariKartiAlfaSayisalSaha2"] = genelParametreler.CariKartiAlfaSayisalSaha2;
                data["@CariKartiAlfaSayisalSaha3"] = genelParametreler.CariKartiAlfaSayisalSaha3;
                data["@CariKartiAlfaSayisalSaha4"] = genelParametreler.CariKartiAlfaSayisalSaha4;
                data["@CariKartiAlfaSayisalSaha5"] = genelParametreler.CariKartiAlfaSayisalSaha5;
                data["@CariKartiAlfaSayisalSaha6"] = genelParametreler.CariKartiAlfaSayisalSaha6;
                data["@CariKartiAlfaSayisalSaha7"] = genelParametreler.CariKartiAlfaSayisalSaha7;
                data["@CariKartiAlfaSayisalSaha8"] = genelParametreler.CariKartiAlfaSayisalSaha8;
                data["@CariKartiAlfaSayisalSaha9"] = genelParametreler.CariKartiAlfaSayisalSaha9;
                data["@CariKartiSayisalSaha1"] = genelParametreler.CariKartiSayisalSaha1;
                data["@CariKartiSayisalSaha2"] = genelParametreler.CariKartiSayisalSaha2;
                data["@CariKartiSayisalSaha3"] = genelParametreler.CariKartiSayisalSaha3;
                data["@CariKartiSayisalSaha4"] = genelParametreler.CariKartiSayisalSaha4;
                data["@CariKartiSayisalSaha5"] = genelParametreler.CariKartiSayisalSaha5;
                data["@CariKartiSayisalSaha6"] = genelParametreler.CariKartiSayisalSaha6;
                data["@CariKartiSayisalSaha7"] = genelParametreler.CariKartiSayisalSaha7;
                data["@CariKartiSayisalSaha8"] = genelParametreler.CariKartiSayisalSaha8;
                data["@CariKartiSayisalSaha9"] = genelParametreler.CariKartiSayisalSaha9;
                data["@ServisUygulamasiVarMi"] = genelParametreler.ServisUygulamasiVarMi;
                data["@VardiyaUygulamasiVarMi"] = genelParametreler.VardiyaUygulamasiVarMi;
                data["@StokKartiKullaniciTanimliSahaKullanilsinMi"] = genelParametreler.StokKartiKullaniciTanimliSahaKullanilsinMi;
                data["@StokKartiAlfaSayisalSaha1"] = genelParametreler.StokKartiAlfaSayisalSaha1;
                data["@StokKartiAlfaSayisalSaha2"] = genelParametreler.StokKartiAlfaSayisalSaha2;
                data["@StokKartiAlfaSayisalSaha3"] = genelParametreler.StokKartiAlfaSayisalSaha3;
                data["@StokKartiAlfaSayisalSaha4"] = genelParametreler.StokKartiAlfaSayisalSaha4;
                data["@StokKartiAlfaSayisalSaha5"] = genelParametreler.StokKartiAlfaSayisalSaha5;
                data["@StokKartiAlfaSayisalSaha6"] = genelParametreler.StokKartiAlfaSayisalSaha6;
                data["@StokKartiAlfaSayisalSaha7"] = genelParametreler.StokKartiAlfaSayisalSaha7;
                data["@StokKartiAlfaSayisalSaha8"] = genelParametreler.StokKartiAlfaSayisalSaha8;
                data["@StokKartiAlfaSayisalSaha9"] = genelParametreler.StokKartiAlfaSayisalSaha9;
                data["@StokKartiSayisalSaha1"] = genelParametreler.StokKartiSayisalSaha1;
                data["@StokKartiSayisalSaha2"] = genelParametreler.StokKartiSayisalSaha2;
                data["@StokKartiSayisalSaha3"] = genelParametreler.StokKartiSayisalSaha3;
                data["@StokKartiSayisalSaha4"] = genelParametreler.StokKartiSayisalSaha4;
                data["@StokKartiSayisalSaha5"] = genelParametreler.StokKartiSayisalSaha5;
                data["@StokKartiSayisalSaha6"] = genelParametreler.StokKartiSayisalSaha6;
                data["@StokKartiSayisalSaha7"] = genelParametreler.StokKartiSayisalSaha7;
                data["@StokKartiSayisalSaha8"] = genelParametreler.StokKartiSayisalSaha8;
                data["@StokKartiSayisalSaha9"] = genelParametreler.StokKartiSayisalSaha9;
                // The KVKK options, series values, SMS credentials, two-factor values, currency
                // and log-cleanup settings below are all taken directly from the body, with no
                // cross-checks in this method.
                data["@KVKKUygulansin"] = genelParametreler.KVKKUygulansin;
                data["@KVKKBelgenoSadeceBarkod"] = genelParametreler.KVKKBelgenoSadeceBarkod;
                data["@KVKKVerileriniSifrele"] = genelParametreler.KVKKVerileriniSifrele;
                data["@KVKKSeri"] = genelParametreler.KVKKSeri;
                data["@ETTKSeri"] = genelParametreler.ETTKSeri;
                data["@KullaniciRaporRead"] = genelParametreler.KullaniciRaporRead;
                data["@DinamikDepo"] = genelParametreler.DinamikDepo;
                data["@VarsayilanDepoHucre"] = genelParametreler.VarsayilanDepoHucre;
                data["@KVKKZorunluMu"] = genelParametreler.KVKKZorunluMu;
                data["@SmsSaglayici"] = genelParametreler.SmsSaglayici;
                data["@SmsKullaniciAdi"] = genelParametreler.SmsKullaniciAdi;
                data["@SmsSifre"] = genelParametreler.SmsSifre;
                data["@SmsBaslik"] = genelParametreler.SmsBaslik;
                data["@SayimKoduKullanilsin"] = genelParametreler.SayimKoduKullanilsin;
                data["@VarsayilanFiyatListesi"] = genelParametreler.VarsayilanFiyatListesi;
                data["@TwoFactorCode"] = genelParametreler.TwoFactorCode;
                data["@TwoFactorIslem"] = genelParametreler.TwoFactorIslem;
                data["@TwoFactorPass"] = genelParametreler.TwoFactorPass;
                data["@ParaBirimi"] = genelParametreler.ParaBirimi;
                data["@VarsayilanDovizKaynak"] = genelParametreler.VarsayilanDovizKaynak;
                data["@LogTakibi"] = genelParametreler.LogTakibi;
                data["@GecmisLogTemizle"] = genelParametreler.GecmisLogTemizle;
                data["@GecmisLogTemizleZaman"] = genelParametreler.GecmisLogTemizleZaman;
                data["@GuncelVersiyonZorunlu"] = genelParametreler.GuncelVersiyonZorunlu;
                // Thirty-six BoolMu flags follow, one for each custom field above: nine
                // alphanumeric and nine numeric for the customer card, then the same for the stock
                // card.
                data["@CariKartiAlfaSayisalSaha1BoolMu"] = genelParametreler.CariKartiAlfaSayisalSaha1BoolMu;
                data["@CariKartiAlfaSayisalSaha2BoolMu"] = genelParametreler.CariKartiAlfaSayisalSaha2BoolMu;
                data["@CariKartiAlfaSayisalSaha3BoolMu"] = genelParametreler.CariKartiAlfaSayisalSaha3BoolMu;
                data["@CariKartiAlfaSayisalSaha4BoolMu"] = genelParametreler.CariKartiAlfaSayisalSaha4BoolMu;
                data["@CariKartiAlfaSayisalSaha5BoolMu"] = genelParametreler.CariKartiAlfaSayisalSaha5BoolMu;
                data["@CariKartiAlfaSayisalSaha6BoolMu"] = genelParametreler.CariKartiAlfaSayisalSaha6BoolMu;
                data["@CariKartiAlfaSayisalSaha7BoolMu"] = genelParametreler.CariKartiAlfaSayisalSaha7BoolMu;
                data["@CariKartiAlfaSayisalSaha8BoolMu"] = genelParametreler.CariKartiAlfaSayisalSaha8BoolMu;
                data["@CariKartiAlfaSayisalSaha9BoolMu"] = genelParametreler.CariKartiAlfaSayisalSaha9BoolMu;
                data["@CariKartiSayisalSaha1BoolMu"] = genelParametreler.CariKartiSayisalSaha1BoolMu;
                data["@CariKartiSayisalSaha2BoolMu"] = genelParametreler.CariKartiSayisalSaha2BoolMu;
                data["@CariKartiSayisalSaha3BoolMu"] = genelParametreler.CariKartiSayisalSaha3BoolMu;
                data["@CariKartiSayisalSaha4BoolMu"] = genelParametreler.CariKartiSayisalSaha4BoolMu;
                data["@CariKartiSayisalSaha5BoolMu"] = genelParametreler.CariKartiSayisalSaha5BoolMu;
                data["@CariKartiSayisalSaha6BoolMu"] = genelParametreler.CariKartiSayisalSaha6BoolMu;
                data["@CariKartiSayisalSaha7BoolMu"] = genelParametreler.CariKartiSayisalSaha7BoolMu;
                data["@CariKartiSayisalSaha8BoolMu"] = genelParametreler.CariKartiSayisalSaha8BoolMu;
                data["@CariKartiSayisalSaha9BoolMu"] = genelParametreler.CariKartiSayisalSaha9BoolMu;
                data["@StokKartiAlfaSayisalSaha1BoolMu"] = genelParametreler.StokKartiAlfaSayisalSaha1BoolMu;
                data["@StokKartiAlfaSayisalSaha2BoolMu"] = genelParametreler.StokKartiAlfaSayisalSaha2BoolMu;
                data["@StokKartiAlfaSayisalSaha3BoolMu"] = genelParametreler.StokKartiAlfaSayisalSaha3BoolMu;
                data["@StokKartiAlfaSayisalSaha4BoolMu"] = genelParametreler.StokKartiAlfaSayisalSaha4BoolMu;
                data["@StokKartiAlfaSayisalSaha5BoolMu"] = genelParametreler.StokKartiAlfaSayisalSaha5BoolMu;
                data["@StokKartiAlfaSayisalSaha6BoolMu"] = genelParametreler.StokKartiAlfaSayisalSaha6BoolMu;
                data["@StokKartiAlfaSayisalSaha7BoolMu"] = genelParametreler.StokKartiAlfaSayisalSaha7BoolMu;
                data["@StokKartiAlfaSayisalSaha8BoolMu"] = genelParametreler.StokKartiAlfaSayisalSaha8BoolMu;
                data["@StokKartiAlfaSayisalSaha9BoolMu"] = genelParametreler.StokKartiAlfaSayisalSaha9BoolMu;
                data["@StokKartiSayisalSaha1BoolMu"] = genelParametreler.StokKartiSayisalSaha1BoolMu;
                data["@StokKartiSayisalSaha2BoolMu"] = genelParametreler.StokKartiSayisalSaha2BoolMu;
                data["@StokKartiSayisalSaha3BoolMu"] = genelParametreler.StokKartiSayisalSaha3BoolMu;
                data["@StokKartiSayisalSaha4BoolMu"] = genelParametreler.StokKartiSayisalSaha4BoolMu;
                data["@StokKartiSayisalSaha5BoolMu"] = genelParametreler.StokKartiSayisalSaha5BoolMu;
                data["@StokKartiSayisalSaha6BoolMu"] = genelParametreler.StokKartiSayisalSaha6BoolMu;
                data["@StokKartiSayisalSaha7BoolMu"] = genelParametreler.StokKartiSayisalSaha7BoolMu;
                data["@StokKartiSayisalSaha8BoolMu"] = genelParametreler.StokKartiSayisalSaha8BoolMu;
                data["@StokKartiSayisalSaha9BoolMu"] = genelParametreler.StokKartiSayisalSaha9BoolMu;

                // sonuc receives the count returned by Update or Insert, and any value above zero
                // is treated as success.
                int sonuc = 0;

                // The company and branch come from the token's security context, not from the
                // body, so a save is scoped to the caller's session.
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;

                // This read only decides between update and insert; its columns are not used.
                // WITH(NOLOCK) keeps it from waiting on locks held by other writers.
                string query = "SELECT * FROM GenelParametreler WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

                // GetDataTable receives the same scope hashtable that is later passed to Update.
                var gp = await db.GetDataTable(query, parameters);

                // One or more matching rows lead to an update; zero rows lead to an insert.
                if (gp.Rows.Count > 0)
                {
                    // Update receives the values and the company and branch scope separately.
                    // SirketKodu and SubeKodu are not in data on this path, so they are not among
                    // the values written.
                    sonuc = await db.Update("GenelParametreler", data, parameters);

                    // A zero count, for example when no row matched at update time, is reported as
                    // an unexpected update error rather than falling back to an insert.
                    if (sonuc > 0)
                        return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                    else
                        return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                }
                else
                {
                    // The scope columns are added to data only for an insert, because a new row
                    // must carry its own company and branch codes.
                    data["@SirketKodu"] = security.SirketKodu;
                    data["@SubeKodu"] = security.SubeKodu;
                    // Unlike Update, Insert also receives the whole security context.
                    sonuc = await db.Insert(security, "GenelParametreler", data);

                    // A zero count from Insert produces the insert-failure message, which differs
                    // from the update-failure message above.
                    if (sonuc > 0)
                        return new SuccessResult(Resources.Resource.KayitBasarili);
                    else
                        return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message reaches the caller; the exception type and stack trace are
                // dropped.
                return new ErrorResult(ex.Message);
            }
        }


        /// <summary>
        /// E-Fatura Parametreleri Kaydeder.
        /// </summary>
        /// <param name="token">Geçerli kullanıcı oturum anahtarı</param>
        /// <param name="eFaturaParametreleri">Kaydedilecek e-fatura parametreleri</param>
        /// <returns>İşlem sonucu döndürülür</returns>
        [HttpPost]
        [Route("api/ayarlar/{token}/eFaturaParametreleri/kaydet")]
        [ResponseType(typeof(Results.Result))]
        public async Task<IResult> EFaturaParametreleriKaydet(string token, [FromBody] EFaturaParametre eFaturaParametreleri)
        {
            // The same guard applies here: any exception, including one from the database helper,
            // is returned as an ErrorResult with its message.
            try
            {
                // Validation of the e-invoice model runs first and returns the same
                // key-to-messages structure as the general parameters endpoint.
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;
                    var err = ModelState
                              .ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors
                                                              .Select(e => e.ErrorMessage).ToArray());

                    // For example, {"EFaturaSeri": ["required"]} makes "required" the description.
                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                        description = errValues[0];

                    return new ErrorResult(err, description);
                }

                string error = "";

                // The token is resolved before any permission or database work; a null security
                // stops the request here.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                    return new ErrorResult(true, error);

                // Admins bypass the lookup; everyone else needs InsertIslem on the same "Ayarlar"
                // module that also guards the general parameters.
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    // The rejection text here names e-invoice saving specifically, which is the
                    // only difference from the other endpoint's permission branch.
                    if (yetki == null || !yetki.InsertIslem)
                        return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullaniciEFaturaKaydetmeYetkiYok);
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();

                // Integrator, credentials, document-type switches and series values are copied as
                // sent, one column per property.
                data["@Entegrator"] = eFaturaParametreleri.Entegrator;
                data["@KisaKod"] = eFaturaParametreleri.KisaKod;
                data["@KullaniciAdi"] = eFaturaParametreleri.KullaniciAdi;
                data["@Sifre"] = eFaturaParametreleri.Sifre;
                data["@EFatura"] = eFaturaParametreleri.EFatura;
                data["@EArsiv"] = eFaturaParametreleri.EArsiv;
                data["@EFaturaSeri"] = eFaturaParametreleri.EFaturaSeri;
                data["@EArsivSeri"] = eFaturaParametreleri.EArsivSeri;
                data["@EArsivInternetSeri"] = eFaturaParametreleri.EArsivInternetSeri;
                // The test switch is stored like any other column; nothing in this method acts on
                // it.
                data["@Test"] = eFaturaParametreleri.Test;
                data["@Aciklama1"] = eFaturaParametreleri.Aciklama1;
                data["@Aciklama2"] = eFaturaParametreleri.Aciklama2;
                data["@Aciklama3"] = eFaturaParametreleri.Aciklama3;
                data["@Aciklama4"] = eFaturaParametreleri.Aciklama4;
                data["@Aciklama5"] = eFaturaParametreleri.Aciklama5;
                data["@Aciklama6"] = eFaturaParametreleri.Aciklama6;
                data["@Aciklama7"] = eFaturaParametreleri.Aciklama7;
                data["@Aciklama8"] = eFaturaParametreleri.Aciklama8;
                data["@Aciklama9"] = eFaturaParametreleri.Aciklama9;
                data["@Aciklama10"] = eFaturaParametreleri.Aciklama10;
                data["@Plasiyer"] = eFaturaParametreleri.Plasiyer;
                data["@KamuIbanBilgiAlani"] = eFaturaParametreleri.KamuIbanBilgiAlani;
                data["@KamuOdemeAciklamaAlani"] = eFaturaParametreleri.KamuOdemeAciklamaAlani;
                data["@KamuOdemeKoduAlani"] = eFaturaParametreleri.KamuOdemeKoduAlani;
                // The taxpayer-update running flag and last update time are also taken from the
                // body, so a save replaces whatever values the row held with the client's values.
                data["@MukellefGuncellemeCalisiyor"] = eFaturaParametreleri.MukellefGuncellemeCalisiyor;
                data["@SonMukellefGuncelZaman"] = eFaturaParametreleri.SonMukellefGuncelZaman;
                data["@TahsilatBilgisi"] = eFaturaParametreleri.TahsilatBilgisi;
                data["@UrunSeri"] = eFaturaParametreleri.UrunSeri;
                data["@KurBilgisi"] = eFaturaParametreleri.KurBilgisi;
                // The e-waybill switch, its series and the send-price option are the last three
                // values; blank lines follow before the lookup.
                data["@EIrsaliye"] = eFaturaParametreleri.EIrsaliye;
                data["@EIrsaliyeSeri"] = eFaturaParametreleri.EIrsaliyeSeri;
                data["@EIrsaliyeFiyatGonderilsin"] = eFaturaParametreleri.EIrsaliyeFiyatGonderilsin;



                // As above, a positive count from Update or Insert is the success test.
                int sonuc = 0;

                // The scope again comes from the session rather than the body, so one company and
                // branch share a single e-invoice settings row.
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;

                // The lookup reads EFaturaParametreleri instead of GenelParametreler, but the
                // filter columns and the update-or-insert decision are the same.
                string query = "SELECT * FROM EFaturaParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

                var gp = await db.GetDataTable(query, parameters);

                if (gp.Rows.Count > 0)
                {
                    // On this path SirketKodu and SubeKodu are passed only as scope, not as values
                    // to write.
                    sonuc = await db.Update("EFaturaParametreleri", data, parameters);

                    if (sonuc > 0)
                        return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                    else
                        return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                }
                else
                {
                    // The company and branch codes are added to the values only when a new
                    // e-invoice row is created.
                    data["@SirketKodu"] = security.SirketKodu;
                    data["@SubeKodu"] = security.SubeKodu;
                    // Insert gets the security context and the table name EFaturaParametreleri.
                    sonuc = await db.Insert(security, "EFaturaParametreleri", data);

                    if (sonuc > 0)
                        return new SuccessResult(Resources.Resource.KayitBasarili);
                    else
                        return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
                }
            }
            catch (Exception ex)
            {
                // As in the general parameters endpoint, only the exception message is returned.
                return new ErrorResult(ex.Message);
            }
        }
    }
}
