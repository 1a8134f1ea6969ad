/*
 * Handles creating, updating and deleting stock cards over HTTP (POST, PUT and DELETE on routes
 * under api/stok/{token}). Every endpoint runs the same guard chain before touching the database:
 * model validation where there is a body, then the token check that yields the caller's
 * SecurityModel, then a per-user permission check skipped for admins. Create and update write the
 * main columns to StokKarti through MsSQLDatabase and then upsert the user-defined fields into
 * StokKartiEk, keyed by the same StokKodu. Delete removes only the StokKarti row. Any exception
 * thrown along the way is turned into an ErrorResult rather than escaping the action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using static Britevan.Center.RestApi.Helper;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
        /// <summary>
        /// Sistemdeki stoğu kaydeder
        /// </summary>
        /// <param name="token"></param>
        /// <param name="stok"></param>
        /// <response code="200" type="Britevan.Center.RestApi.Results.Result">Başarılı sonuç döner</response>
        /// <response code="400" type="Britevan.Center.RestApi.Results.Result">Kayıt yapılamadı hatası,
        /// Yetkisiz işlem hatası
        /// </response>
        /// <response code="401" type="Britevan.Center.RestApi.Results.Result">Token geçerli değil hatası</response>
        /// <response code="402" type="Britevan.Center.RestApi.Results.Result">İşlem detayları hatası</response>
        /// <response code="500" type="Britevan.Center.RestApi.Results.Result">Situation Wrong</response>
        [HttpPost]
        [Route("api/stok/{token}/kaydet")]
        [ResponseType(typeof(Result))]
        public IResult StokKaydet(string token, [FromBody] StokModel stok)
        {
            // The whole action sits in one try block, so failures from token, permission, lookup
            // or database calls all end in the catch and return an ErrorResult built from the
            // exception.
            try
            {
                // Binding and validation problems in the posted StokModel are reported before the
                // token is examined. An invalid body therefore never reaches the database, even
                // when the token is also bad.
                if (ModelState.IsValid == false)
                {
                    string errormessage_ = Resources.Resource.ModelHata;
                    // Flattens ModelState into a map from field key to its error texts. Keys with
                    // no errors still appear, each mapped to an empty array.
                    Dictionary<string, string[]> dicmodelstate_ = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    // Picks the first key that actually has errors, so that one concrete message
                    // can become the headline. If no key has any messages, this returns null.
                    string[] modelstatemessage_ = dicmodelstate_.Values.FirstOrDefault(q => q.Length > 0);
                    if (modelstatemessage_ != null)
                    {
                        // Replaces the generic ModelHata text with the first concrete message. For
                        // example, if only "stok.StokKodu" carries ["required"], the headline
                        // becomes "required" and the full map is still returned alongside it.
                        errormessage_ = modelstatemessage_[0];
                    }

                    return new ErrorResult(dicmodelstate_, errormessage_);
                }
                else
                {
                    #region TokenKontrol
                    var TokenMessage_ = "";
                    SecurityModel sec_ = null;
                    // TokenKontrol reports through out parameters. A null sec_ is the only failure
                    // signal this code checks, and TokenMessage_ carries the text returned to the
                    // caller.
                    Helper.TokenKontrol(token, out TokenMessage_, out sec_);
                    if (sec_ == null)
                    {
                        // Uses the ErrorResult overload that takes true and the token message,
                        // which keeps token failures apart from the other error shapes in this
                        // action.
                        return new ErrorResult(true, TokenMessage_);
                    }
                    #endregion

                    #region YetkiKontrol
                    YetkiModel yetki_ = null;
                    // Admins skip the permission lookup entirely. For everyone else, the "Stok
                    // Kart" permission record decides.
                    if (sec_.Admin == false)
                    {
                        yetki_ = Helper.KullaniciYetkiKontrol(sec_.KullaniciId, "Stok Kart");
                        // The request is refused only when a permission record comes back and its
                        // InsertIslem flag is false. A null record lets the request continue to
                        // the insert.
                        if (yetki_ != null && yetki_.InsertIslem == false)//yetki izinleri uygun değilse
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.StokKaydetmeYetkisiYok);
                        }
                    }
                    #endregion
                    #region Kayıt
                    // A new MsSQLDatabase is created per request and reused for the insert, the
                    // StokKartiEk lookup and the follow-up write below.
                    MsSQLDatabase mdb_ = new MsSQLDatabase();

                    Hashtable ht_ = new Hashtable();
                    // No existence check precedes this insert, so a duplicate StokKodu is handled
                    // only by what Insert does. It surfaces either through the res_ <= 0 branch or
                    // through the catch.
                    ht_["@StokKodu"] = stok.StokKodu;
                    ht_["@StokAdi"] = stok.StokAdi;
                    ht_["@GrupKodu"] = stok.GrupKodu;
                    ht_["@Kod1"] = stok.Kod1;
                    ht_["@Kod2"] = stok.Kod2;
                    ht_["@Kod3"] = stok.Kod3;
                    ht_["@Kod4"] = stok.Kod4;
                    ht_["@Kod5"] = stok.Kod5;
                    ht_["@OlcuBirim1"] = stok.OlcuBirim1;
                    ht_["@OlcuBirim2"] = stok.OlcuBirim2;
                    ht_["@Pay1"] = stok.Pay1;
                    ht_["@Payda1"] = stok.Payda1;
                    ht_["@OlcuBirim3"] = stok.OlcuBirim3;
                    ht_["@Pay2"] = stok.Pay2;
                    ht_["@Payda2"] = stok.Payda2;
                    ht_["@AzemiStok"] = stok.AzemiStok;
                    ht_["@AsgariStok"] = stok.AsgariStok;
                    ht_["@SatisFiyat1"] = stok.SatisFiyat1;
                    ht_["@SatisFiyat2"] = stok.SatisFiyat2;
                    ht_["@SatisFiyat3"] = stok.SatisFiyat3;
                    ht_["@SatisFiyat4"] = stok.SatisFiyat4;
                    ht_["@SatisDovizTipi"] = stok.SatisDovizTipi;
                    ht_["@SatisDovizFiyat"] = stok.SatisDovizFiyat;
                    ht_["@AlisDovizTipi"] = stok.AlisDovizTipi;
                    ht_["@AlisDovizFiyat"] = stok.AlisDovizFiyat;
                    ht_["@SatisKdvOran"] = stok.SatisKdvOran;
                    ht_["@AlisKdvOran"] = stok.AlisKdvOran;
                    ht_["@DepoKodu"] = stok.DepoKodu;
                    ht_["@Barkod1"] = stok.Barkod1;
                    ht_["@Barkod2"] = stok.Barkod2;
                    ht_["@Barkod3"] = stok.Barkod3;
                    ht_["@AlisFiyat1"] = stok.AlisFiyat1;
                    ht_["@AlisFiyat2"] = stok.AlisFiyat2;
                    ht_["@AlisFiyat3"] = stok.AlisFiyat3;
                    ht_["@AlisFiyat4"] = stok.AlisFiyat4;
                    ht_["@GirisSeri"] = stok.GirisSeri;
                    ht_["@CikisSeri"] = stok.CikisSeri;
                    ht_["@SeriBakiye"] = stok.SeriBakiye;
                    ht_["@SeriMiktar"] = stok.SeriMiktar;
                    ht_["@Tartili"] = stok.Tartili;
                    // The creation time comes from the server clock and the creator from the
                    // token's KullaniciAdi, not from the request body. A client cannot set either
                    // value.
                    ht_["@KayitTarihi"] = System.DateTime.Now;
                    ht_["@KayitYapan"] = sec_.KullaniciAdi;
                    ht_["@Aktarildi"] = stok.Aktarildi;
                    ht_["@YazarkasaAktarildi"] = stok.YazarkasaAktarildi;
                    ht_["@Sira"] = stok.Sira;
                    ht_["@BiletMi"] = stok.BiletMi;
                    ht_["@BiletTipi"] = stok.BiletTipi;
                    ht_["@BiletGecisCarpan"] = stok.BiletGecisCarpan;
                    ht_["@RiskAdedi"] = stok.RiskAdedi;
                    ht_["@RiskSuresi"] = stok.RiskSuresi;
                    ht_["@EksiBakiyeKisit"] = stok.EksiBakiyeKisit;
                    ht_["@SirketKodu"] = stok.SirketKodu;
                    ht_["@SubeKodu"] = stok.SubeKodu;
                    ht_["@UreticiKodu"] = stok.UreticiKodu;
                    ht_["@YazarkasaDepartman"] = stok.YazarkasaDepartman;
                    ht_["@ToptanSatisKdvOrani"] = stok.ToptanSatisKdvOrani;
                    ht_["@ToptanAlisKdvOrani"] = stok.ToptanAlisKdvOrani;
                    ht_["@KarmaKoli"] = stok.KarmaKoli;
                    ht_["@Puan"] = stok.Puan;
                    ht_["@Aktif"] = stok.Aktif;
                    ht_["@Tipi"] = stok.Tipi;
                    // Insert takes the caller's SecurityModel, the table name and the parameter
                    // map. The returned count decides success: any value above zero counts as
                    // saved, and zero or less goes to the error branch.
                    int res_ = mdb_.Insert(sec_, "StokKarti", ht_);
                    if (res_ > 0)
                    {
                        // A fresh Hashtable keeps the StokKarti columns out of the StokKartiEk
                        // write. Only the extension fields listed next are sent.
                        ht_ = new Hashtable();

                        ht_["@KullaniciTanimliAlfaSaha1"] = stok.KullaniciTanimliAlfaSaha1;
                        ht_["@KullaniciTanimliAlfaSaha2"] = stok.KullaniciTanimliAlfaSaha2;
                        ht_["@KullaniciTanimliAlfaSaha3"] = stok.KullaniciTanimliAlfaSaha3;
                        ht_["@KullaniciTanimliAlfaSaha4"] = stok.KullaniciTanimliAlfaSaha4;
                        ht_["@KullaniciTanimliAlfaSaha5"] = stok.KullaniciTanimliAlfaSaha5;
                        ht_["@KullaniciTanimliAlfaSaha6"] = stok.KullaniciTanimliAlfaSaha6;
                        ht_["@KullaniciTanimliAlfaSaha7"] = stok.KullaniciTanimliAlfaSaha7;
                        ht_["@KullaniciTanimliAlfaSaha8"] = stok.KullaniciTanimliAlfaSaha8;
                        ht_["@KullaniciTanimliAlfaSaha9"] = stok.KullaniciTanimliAlfaSaha9;
                        ht_["@KullaniciTanimliNumericSaha1"] = stok.KullaniciTanimliNumericSaha1;
                        ht_["@KullaniciTanimliNumericSaha2"] = stok.KullaniciTanimliNumericSaha2;
                        ht_["@KullaniciTanimliNumericSaha3"] = stok.KullaniciTanimliNumericSaha3;
                        ht_["@KullaniciTanimliNumericSaha4"] = stok.KullaniciTanimliNumericSaha4;
                        ht_["@KullaniciTanimliNumericSaha5"] = stok.KullaniciTanimliNumericSaha5;
                        ht_["@KullaniciTanimliNumericSaha6"] = stok.KullaniciTanimliNumericSaha6;
                        ht_["@KullaniciTanimliNumericSaha7"] = stok.KullaniciTanimliNumericSaha7;
                        ht_["@KullaniciTanimliNumericSaha8"] = stok.KullaniciTanimliNumericSaha8;
                        ht_["@KullaniciTanimliNumericSaha9"] = stok.KullaniciTanimliNumericSaha9;
                        ht_["@GTIP"] = stok.GTIP;
                        ht_["@Mensei"] = stok.Mensei;
                        ht_["@VadeGunu"] = stok.VadeGunu;
                        // ht2_ does two jobs here: it supplies the parameter for the existence
                        // query and serves as the WHERE map for the update branch.
                        Hashtable ht2_ = new Hashtable();
                        ht2_["@StokKodu"] = stok.StokKodu;
                        string queryKontrol_ = "select StokKodu from StokKartiEk WITH(NOLOCK) where StokKodu = @StokKodu";
                        // Reads the row with NOLOCK just to learn whether an extension row already
                        // exists for this StokKodu. Only the row count is used.
                        DataTable dtKontrol_ = mdb_.GetDataTable(queryKontrol_, ht2_);
                        // Upsert choice: one or more rows means the existing extension row is
                        // updated, and zero rows means a new one is inserted.
                        if (dtKontrol_.Rows.Count > 0)
                        {
                            mdb_.Update("StokKartiEk", ht_, ht2_);
                        }
                        else
                        {
                            // StokKodu is added to the column map only on the insert path. On the
                            // update path it is the match key in ht2_, so it is not written as a
                            // column.
                            ht_["@StokKodu"] = stok.StokKodu;
                            mdb_.Insert(sec_, "StokKartiEk", ht_);
                        }

                        // The success result depends only on the StokKarti insert count. The
                        // StokKartiEk update or insert above is not checked for its affected-row
                        // count.
                        return new SuccessResult(Resources.Resource.KayitBasarili);
                    }
                    else
                    {
                        // Reached when Insert returns zero or less without throwing. The caller
                        // gets the fixed KayitYapilamadi and KayitBeklenmeyenHata texts joined
                        // with ": ".
                        return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                // Any exception becomes an ErrorResult built from the exception object. This
                // includes one from the extension write after the main row was already inserted.
                return new ErrorResult(ex);
            }
        }
        /// <summary>
        /// Sistemdeki stoğu düzenler
        /// </summary>
        /// <param name="token"></param>
        /// <param name="stok"></param>
        /// <response code="200" type="Britevan.Center.RestApi.Results.Result">Başarılı sonuç döner</response>
        /// <response code="400" type="Britevan.Center.RestApi.Results.Result">Stok kodu bulunamadı hatası,
        /// Düzeltme yapılamadı hatası,
        /// Yetkisiz işlem hatası
        /// </response>
        /// <response code="401" type="Britevan.Center.RestApi.Results.Result">Token geçerli değil hatası</response>
        /// <response code="402" type="Britevan.Center.RestApi.Results.Result">İşlem detayları hatası</response>
        /// <response code="500" type="Britevan.Center.RestApi.Results.Result">Situation Wrong</response>
        [HttpPut]
        [Route("api/stok/{token}/duzelt")]
        [ResponseType(typeof(Result))]
        public IResult StokDuzelt(string token, [FromBody] StokModel stok)
        {
            // Follows the same try, validate, token and permission sequence as StokKaydet, so the
            // two actions report model and token errors the same way.
            try
            {
                if (ModelState.IsValid == false)
                {
                    string errormessage_ = Resources.Resource.ModelHata;
                    // Builds the same key-to-messages map as in StokKaydet, so clients see an
                    // identical error shape for create and update.
                    Dictionary<string, string[]> dicmodelstate_ = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    string[] modelstatemessage_ = dicmodelstate_.Values.FirstOrDefault(q => q.Length > 0);
                    if (modelstatemessage_ != null)
                    {
                        // The headline message is the first error of the first field that has any.
                        // The generic ModelHata text is kept when none of the fields carries a
                        // message.
                        errormessage_ = modelstatemessage_[0];
                    }

                    return new ErrorResult(dicmodelstate_, errormessage_);
                }
                else
                {
                    #region TokenKontrol
                    var TokenMessage_ = "";
                    SecurityModel sec_ = null;
                    // As in StokKaydet, a null sec_ after TokenKontrol is the failure signal, and
                    // TokenMessage_ is returned to the caller unchanged.
                    Helper.TokenKontrol(token, out TokenMessage_, out sec_);
                    if (sec_ == null)
                    {
                        return new ErrorResult(true, TokenMessage_);
                    }
                    #endregion

                    #region YetkiKontrol
                    YetkiModel yetki_ = null;
                    if (sec_.Admin == false)
                    {
                        yetki_ = Helper.KullaniciYetkiKontrol(sec_.KullaniciId, "Stok Kart");
                        // The gate uses UpdateIslem here instead of InsertIslem. As before, a null
                        // permission record does not block the request.
                        if (yetki_ != null && yetki_.UpdateIslem == false)//yetki izinleri uygun değilse
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.StokDuzeltmeYetkisiYok);
                        }
                    }
                    #endregion
                    #region StokKoduKontrol
                    Dictionary<string, string[]> errors_ = new Dictionary<string, string[]>();
                    // Update requires the stock code to exist first. When it does not, the error
                    // comes back keyed "Stok.StokKodu", matching the shape of model-state errors.
                    if (StokIslemler.StokKoduKontrol(stok.StokKodu) == false)
                    {
                        errors_.Add("Stok.StokKodu", new string[] { Resources.Resource.StokKoduBulunamadi });
                        // Uses the dictionary overload with the general Hata headline, so clients
                        // can read the field-level reason from the map.
                        return new ErrorResult(errors_, Resources.Resource.Hata);
                    }
                    #endregion
                    #region Düzelt
                    MsSQLDatabase mdb_ = new MsSQLDatabase();

                    Hashtable ht_ = new Hashtable();
                    // where_ carries only StokKodu, so the update targets the StokKarti row with
                    // that code and never changes the code itself.
                    Hashtable where_ = new Hashtable();

                    // StokKodu is deliberately absent from the column map. Every other StokKarti
                    // column is overwritten with the posted value, including nulls for any fields
                    // the client omitted.
                    ht_["@StokAdi"] = stok.StokAdi;
                    ht_["@GrupKodu"] = stok.GrupKodu;
                    ht_["@Kod1"] = stok.Kod1;
                    ht_["@Kod2"] = stok.Kod2;
                    ht_["@Kod3"] = stok.Kod3;
                    ht_["@Kod4"] = stok.Kod4;
                    ht_["@Kod5"] = stok.Kod5;
                    ht_["@OlcuBirim1"] = stok.OlcuBirim1;
                    ht_["@OlcuBirim2"] = stok.OlcuBirim2;
                    ht_["@Pay1"] = stok.Pay1;
                    ht_["@Payda1"] = stok.Payda1;
                    ht_["@OlcuBirim3"] = stok.OlcuBirim3;
                    ht_["@Pay2"] = stok.Pay2;
                    ht_["@Payda2"] = stok.Payda2;
                    ht_["@AzemiStok"] = stok.AzemiStok;
                    ht_["@AsgariStok"] = stok.AsgariStok;
                    ht_["@SatisFiyat1"] = stok.SatisFiyat1;
                    ht_["@SatisFiyat2"] = stok.SatisFiyat2;
                    ht_["@SatisFiyat3"] = stok.SatisFiyat3;
                    ht_["@SatisFiyat4"] = stok.SatisFiyat4;
                    ht_["@SatisDovizTipi"] = stok.SatisDovizTipi;
                    ht_["@SatisDovizFiyat"] = stok.SatisDovizFiyat;
                    ht_["@AlisDovizTipi"] = stok.AlisDovizTipi;
                    ht_["@AlisDovizFiyat"] = stok.AlisDovizFiyat;
                    ht_["@SatisKdvOran"] = stok.SatisKdvOran;
                    ht_["@AlisKdvOran"] = stok.AlisKdvOran;
                    ht_["@DepoKodu"] = stok.DepoKodu;
                    ht_["@Barkod1"] = stok.Barkod1;
                    ht_["@Barkod2"] = stok.Barkod2;
                    ht_["@Barkod3"] = stok.Barkod3;
                    ht_["@AlisFiyat1"] = stok.AlisFiyat1;
                    ht_["@AlisFiyat2"] = stok.AlisFiyat2;
                    ht_["@AlisFiyat3"] = stok.AlisFiyat3;
                    ht_["@AlisFiyat4"] = stok.AlisFiyat4;
                    ht_["@GirisSeri"] = stok.GirisSeri;
                    ht_["@CikisSeri"] = stok.CikisSeri;
                    ht_["@SeriBakiye"] = stok.SeriBakiye;
                    ht_["@SeriMiktar"] = stok.SeriMiktar;
                    ht_["@Tartili"] = stok.Tartili;
                    // KayitTarihi and KayitYapan are reset on every update to the current server
                    // time and the current user. After an edit they therefore hold the last
                    // writer, not the original creator.
                    ht_["@KayitTarihi"] = System.DateTime.Now;
                    ht_["@KayitYapan"] = sec_.KullaniciAdi;
                    ht_["@Aktarildi"] = stok.Aktarildi;
                    ht_["@YazarkasaAktarildi"] = stok.YazarkasaAktarildi;
                    ht_["@Sira"] = stok.Sira;
                    ht_["@BiletMi"] = stok.BiletMi;
                    ht_["@BiletTipi"] = stok.BiletTipi;
                    ht_["@BiletGecisCarpan"] = stok.BiletGecisCarpan;
                    ht_["@RiskAdedi"] = stok.RiskAdedi;
                    ht_["@RiskSuresi"] = stok.RiskSuresi;
                    ht_["@EksiBakiyeKisit"] = stok.EksiBakiyeKisit;
                    ht_["@SirketKodu"] = stok.SirketKodu;
                    ht_["@SubeKodu"] = stok.SubeKodu;
                    ht_["@UreticiKodu"] = stok.UreticiKodu;
                    ht_["@YazarkasaDepartman"] = stok.YazarkasaDepartman;
                    ht_["@ToptanSatisKdvOrani"] = stok.ToptanSatisKdvOrani;
                    ht_["@ToptanAlisKdvOrani"] = stok.ToptanAlisKdvOrani;
                    ht_["@KarmaKoli"] = stok.KarmaKoli;
                    ht_["@Puan"] = stok.Puan;
                    ht_["@Aktif"] = stok.Aktif;
                    ht_["@Tipi"] = stok.Tipi;

                    where_["@StokKodu"] = stok.StokKodu;
                    // Update returns the affected-row count. Zero lands in the DuzeltmeYapilamadi
                    // branch even though StokKoduKontrol passed a moment earlier.
                    int res_ = mdb_.Update("StokKarti", ht_, where_);
                    if (res_ > 0)
                    {
                        // Starts a new map for the extension table so that no StokKarti column
                        // values are carried into the StokKartiEk write.
                        ht_ = new Hashtable();

                        ht_["@KullaniciTanimliAlfaSaha1"] = stok.KullaniciTanimliAlfaSaha1;
                        ht_["@KullaniciTanimliAlfaSaha2"] = stok.KullaniciTanimliAlfaSaha2;
                        ht_["@KullaniciTanimliAlfaSaha3"] = stok.KullaniciTanimliAlfaSaha3;
                        ht_["@KullaniciTanimliAlfaSaha4"] = stok.KullaniciTanimliAlfaSaha4;
                        ht_["@KullaniciTanimliAlfaSaha5"] = stok.KullaniciTanimliAlfaSaha5;
                        ht_["@KullaniciTanimliAlfaSaha6"] = stok.KullaniciTanimliAlfaSaha6;
                        ht_["@KullaniciTanimliAlfaSaha7"] = stok.KullaniciTanimliAlfaSaha7;
                        ht_["@KullaniciTanimliAlfaSaha8"] = stok.KullaniciTanimliAlfaSaha8;
                        ht_["@KullaniciTanimliAlfaSaha9"] = stok.KullaniciTanimliAlfaSaha9;
                        ht_["@KullaniciTanimliNumericSaha1"] = stok.KullaniciTanimliNumericSaha1;
                        ht_["@KullaniciTanimliNumericSaha2"] = stok.KullaniciTanimliNumericSaha2;
                        ht_["@KullaniciTanimliNumericSaha3"] = stok.KullaniciTanimliNumericSaha3;
                        ht_["@KullaniciTanimliNumericSaha4"] = stok.KullaniciTanimliNumericSaha4;
                        ht_["@KullaniciTanimliNumericSaha5"] = stok.KullaniciTanimliNumericSaha5;
                        ht_["@KullaniciTanimliNumericSaha6"] = stok.KullaniciTanimliNumericSaha6;
                        ht_["@KullaniciTanimliNumericSaha7"] = stok.KullaniciTanimliNumericSaha7;
                        ht_["@KullaniciTanimliNumericSaha8"] = stok.KullaniciTanimliNumericSaha8;
                        ht_["@KullaniciTanimliNumericSaha9"] = stok.KullaniciTanimliNumericSaha9;
                        ht_["@GTIP"] = stok.GTIP;
                        ht_["@Mensei"] = stok.Mensei;
                        ht_["@VadeGunu"] = stok.VadeGunu;
                        Hashtable ht2_ = new Hashtable();
                        ht2_["@StokKodu"] = stok.StokKodu;
                        string queryKontrol_ = "select StokKodu from StokKartiEk WITH(NOLOCK) where StokKodu = @StokKodu";
                        // The same existence probe as in StokKaydet decides whether the extension
                        // row is updated or created. An extension row that was never made at
                        // creation time gets created here.
                        DataTable dtKontrol_ = mdb_.GetDataTable(queryKontrol_, ht2_);
                        if (dtKontrol_.Rows.Count > 0)
                        {
                            mdb_.Update("StokKartiEk", ht_, ht2_);
                        }
                        else
                        {
                            // StokKodu goes into the column map only when a new extension row is
                            // inserted. For an existing row it is used only as the WHERE key.
                            ht_["@StokKodu"] = stok.StokKodu;
                            mdb_.Insert(sec_,"StokKartiEk", ht_);
                        }
                        // As with create, success rests only on the StokKarti update count. The
                        // extension write's own count is not consulted.
                        return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                    }
                    else
                    {
                        // Reached when Update affects no rows without throwing. The caller gets
                        // the DuzeltmeYapilamadi and DuzeltmeBeklenmeyenHata texts joined with ":
                        // ".
                        return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                // Exceptions from the existence check, either database write, or the guards become
                // an ErrorResult built from the exception object.
                return new ErrorResult(ex);
            }
        }
        /// <summary>
        /// Sistemdeki stoğu siler
        /// </summary>
        /// <param name="token"></param>
        /// <param name="stokKodu"></param>
        /// <response code="200" type="Britevan.Center.RestApi.Results.Result">Başarılı sonuç döner</response>
        /// <response code="400" type="Britevan.Center.RestApi.Results.Result">Stok kodu bulunamadı hatası,
        /// Silme yapılamadı hatası,
        /// Yetkisiz işlem hatası
        /// </response>
        /// <response code="401" type="Britevan.Center.RestApi.Results.Result">Token geçerli değil hatası</response>
        /// <response code="403" type="Britevan.Center.RestApi.Results.Result">Parametreler hatası</response>
        /// <response code="500" type="Britevan.Center.RestApi.Results.Result">Situation Wrong</response>
        [HttpDelete]
        [Route("api/stok/{token}/sil")]
        [ResponseType(typeof(Result))]
        public IResult StokSil(string token, string stokKodu)
        {

            // There is no ModelState step here because the only inputs are the route token and the
            // simple stokKodu parameter, which Web API binds from the URI by default.
            try
            {


                #region TokenKontrol
                var TokenMessage_ = "";
                SecurityModel sec_ = null;
                // A null sec_ after TokenKontrol is the failure signal, as in the other two
                // actions.
                Helper.TokenKontrol(token, out TokenMessage_, out sec_);
                if (sec_ == null)
                {
                    // The token-failure response uses the same ErrorResult overload as in create
                    // and update.
                    return new ErrorResult(true, TokenMessage_);
                }
                #endregion

                #region YetkiKontrol
                YetkiModel yetki_ = null;
                if (sec_.Admin == false)
                {
                    yetki_ = Helper.KullaniciYetkiKontrol(sec_.KullaniciId, "Stok Kart");
                    // Deletion is gated on DeleteIslem. Admins bypass the check, and a null
                    // permission record lets the call through.
                    if (yetki_ != null && yetki_.DeleteIslem == false)//yetki izinleri uygun değilse
                    {
                        return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.StokSilmeYetkisiYok);
                    }
                }
                #endregion
                #region StokKoduKontrol
                Dictionary<string, string[]> errors_ = new Dictionary<string, string[]>();
                // A null, empty or unknown code is rejected here only if StokKoduKontrol returns
                // false for it. The result is the same keyed "Stok.StokKodu" error that update
                // uses.
                if (StokIslemler.StokKoduKontrol(stokKodu) == false)
                {
                    errors_.Add("Stok.StokKodu", new string[] { Resources.Resource.StokKoduBulunamadi });
                    return new ErrorResult(errors_, Resources.Resource.Hata);
                }
                #endregion
                #region Sil
                MsSQLDatabase mdb_ = new MsSQLDatabase();
                Hashtable where_ = new Hashtable();
                where_["@StokKodu"] = stokKodu;
                // Delete removes only the StokKarti row matching StokKodu. This action issues no
                // delete against StokKartiEk.
                int res_ = mdb_.Delete("StokKarti", where_);
                // A positive affected-row count means the row was removed. Zero means nothing
                // matched at delete time, despite the earlier existence check.
                if (res_ > 0)
                {
                    return new SuccessResult(Resources.Resource.SilmeBasarili);
                }
                else
                {

                    // The fixed SilmeYapilamadi and SilmeBeklenmeyenHata texts are joined with ":
                    // " and returned as the error message.
                    return new ErrorResult(Resources.Resource.SilmeYapilamadi + ": " + Resources.Resource.SilmeBeklenmeyenHata);
                }
                #endregion


            }
            catch (Exception ex)
            {
                // Any failure in the token, permission, existence or delete calls ends here and is
                // returned as an ErrorResult built from the exception.
                return new ErrorResult(ex);
            }
        }
    }
}
