/*
 * Two Web API actions correct and delete cash-box movements stored in KasaHareket, and a small
 * helper maps an OdemeTipi value to its one-letter Tip code. Both actions first turn the token
 * into a SecurityModel and check the caller's "Kasa Hareketleri" permission. They then load the
 * movement and build lists of table operations that MsSQLDatabase runs as transactions. The linked
 * CariHareket or BankaHesapHareket row is found through the movement's EntegreKey. A correction is
 * refused for Muhtelif, Senet, Çek and transfer movements. A deletion also removes the linked
 * rows, or updates the status of the related promissory note or cheque. Every failure is returned
 * as an ErrorResult instead of being thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Kasa;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
namespace Britevan.Center.RestApi.Controllers
{
    public partial class KasaController : ApiController
    {
        /// <summary>
        /// Kullanıcının belirlenen id'li Kasa hareketini düzeltir.
        /// <br/><b>Action:</b> PUT
        /// <br/><b>Url:</b>  /api/kasa/hareket/{token}/duzelt
        /// <br/><b>Veri Tipi:</b> application/json
        /// <br/><b>Örnek Veri</b><br/>
        /// {<br/>
        ///	  &nbsp;&nbsp;Tarih: "2021-01-01",<br/>
        ///	  &nbsp;&nbsp;VadeTarihi: "2021-01-01",<br/>
        ///	  &nbsp;&nbsp;KasaKodu: "100.01.0001",<br/>
        ///	  &nbsp;&nbsp;Kod: "120.01.0001",<br/>
        ///	  &nbsp;&nbsp;PlasiyerKodu: "",<br/>
        ///	  &nbsp;&nbsp;ProjeKodu: "",<br/>
        ///	  &nbsp;&nbsp;Tutar: 1000,<br/>
        ///	  &nbsp;&nbsp;KalanTutar: 1000,<br/>
        ///	  &nbsp;&nbsp;DovizTip: "TL",<br/>
        ///	  &nbsp;&nbsp;DovizTutar: 1000,<br/>
        ///	  &nbsp;&nbsp;Aciklama: "Kasa Gir Test 01",<br/>
        ///	  &nbsp;&nbsp;GCKod: "G",<br/>
        ///	  &nbsp;&nbsp;Tip: "C",<br/>
        ///	  &nbsp;&nbsp;FisNo: "SAY001"<br/>
        ///   &nbsp;&nbsp;AktarmaTarihi: "",<br/>
        ///	  &nbsp;&nbsp;AktarmaAdresi: "",<br/>
        ///	  &nbsp;&nbsp;Kaynak: "",<br/>
        ///	  &nbsp;&nbsp;OzelAlan1: "",<br/>
        ///	  &nbsp;&nbsp;OzelAlan2: ""<br/>
        /// }<br/>
        /// </summary>
        /// <returns></returns>
        [HttpPut]
        [Route("api/kasa/hareket/{token}/duzelt")]
        [ResponseType(typeof(Result))]
        public IResult KasaHareketDuzelt(string token, OdemeTipi odemeTipi, [FromBody] KasaHareketleriModel kasa)
        {
            // Any exception, including one from the blocking parameter read or a failed
            // conversion, is caught at the end and returned as ErrorResult(e) instead of reaching
            // Web API.
            try
            {
                // Binding and data-annotation errors on the body are reported before the token is
                // checked, so an invalid body is rejected even for an invalid token.
                if (!ModelState.IsValid)
                {
                    string hata = "Model Hata";
                    // Each model key maps to all of its error messages, and the whole dictionary
                    // is sent back so the client sees every failing field.
                    Dictionary<string, string[]> votes = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    // Keys with no messages are skipped. The first message found becomes the
                    // headline, and "Model Hata" stays only when no key has a message.
                    string[] vote = votes.Values.FirstOrDefault(q => q.Length > 0);
                    if (vote != null)
                    {
                        hata = vote[0];
                    }

                    return new ErrorResult(votes, hata);
                }


                string hataliToken = "";

                SecurityModel secModel;
                // TokenKontrol returns the caller's SecurityModel through the out parameter, or
                // null with the reason in hataliToken. The true flag in the ErrorResult marks the
                // failure as a token error.
                Helper.TokenKontrol(token, out hataliToken, out secModel);
                if (secModel == null)
                {
                    return new ErrorResult(true, hataliToken);
                }

                YetkiModel yetkiModel = null;
                // Admins skip the permission lookup. A non-admin is rejected only when a
                // permission record is found and its UpdateIslem is false; when no record is
                // returned, the request goes on.
                if (!secModel.Admin)
                {
                    yetkiModel = Helper.KullaniciYetkiKontrol(secModel.KullaniciId, "Kasa Hareketleri");
                    if (yetkiModel != null)
                    {
                        if (!yetkiModel.UpdateIslem)
                        {
                            return new ErrorResult("Yetkisiz İşlem: Kullanıcının kasa düzeltme yetkisi yoktur.");
                        }
                    }
                }
                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();

                // The company and branch parameters are read by blocking on the task. Their
                // PlasiyerUygulamasi and ProjeUygulamasi flags decide whether the salesperson and
                // project codes are required and checked.
                GenelParametreler genelParametreler = parametreIslemleri.GenelParametreOku(secModel.SirketKodu, secModel.SubeKodu).Result;
                // Field errors are collected here and returned together, so one request reports
                // every failing field instead of only the first.
                Dictionary<string, string[]> validationErrors = new Dictionary<string, string[]>();
                string[] tipList = { "G", "C" };
                // These letters are the same ones OdemeTipiKodu produces: C cari, M muhtelif, B
                // bank, S note, E cheque, T transfer.
                string[] odemeTipList = { "C", "M", "B", "S", "E", "T" };

                // When the salesperson feature is off, PlasiyerKodu is neither required nor
                // checked and is stored as sent.
                if (genelParametreler.PlasiyerUygulamasi)
                {
                    if (string.IsNullOrEmpty(kasa.PlasiyerKodu))
                    {
                        validationErrors.Add("PlasiyerKodu", new[] { "Plasiyer Kodu boş olamaz." });
                    }
                    else
                    {
                        if (!CariIslemler.PlasiyerKoduKontrol(kasa.PlasiyerKodu))
                        {
                            validationErrors.Add("PlasiyerKodu", new[] { "Hatalı Plasiyer Kodu" });
                        }
                    }
                }

                if (genelParametreler.ProjeUygulamasi)
                {
                    if (string.IsNullOrEmpty(kasa.ProjeKodu))
                    {
                        validationErrors.Add("ProjeKodu", new[] { "Proje Kodu boş olamaz." });
                    }
                    else
                    {
                        if (!CariIslemler.ProjeKoduKontrol(kasa.ProjeKodu))
                        {
                            validationErrors.Add("ProjeKodu", new[] { "Hatalı Proje Kodu" });
                        }
                    }
                }

                // Array Contains compares exactly, so a lowercase "g" or a null GCKod is rejected.
                // Later code depends on GCKod being exactly "G" or "C".
                if (!tipList.Contains(kasa.GCKod))
                {
                    validationErrors.Add("Kasa.GCKod", new[] { "GCKod Giriş için 'G' veya Çıkış için 'C' olmalıdır." });
                }

                if (!odemeTipList.Contains(kasa.Tip))
                {
                    validationErrors.Add("Kasa.Tip", new[] { "Hatalı Tip girişi. C: Cari, M: Muhtelif, B:Banka, S:Senet, E:Çek, T:Kasa Transfer tiplerinden biri olmalıdır." });
                }

                // These general errors are returned before the database is touched, so the
                // movement's existence is only checked for a well-formed request.
                if (validationErrors.Count > 0)
                {
                    return new ErrorResult(validationErrors, "Hata");
                }

                List<InsertList> insertLists = new List<InsertList>();
                List<UpdateList> updateLists = new List<UpdateList>();
                // Every update for this correction goes into updateLists and is sent together in
                // one UpdateTransaction call at the end.
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parms = new Hashtable();

                Hashtable kriter = new Hashtable();
                kriter["@Id"] = kasa.Id;
              
                // The movement is looked up by the body's Id only. WITH(NOLOCK) reads without
                // waiting for locks held by other transactions.
                string sql = "SELECT * FROM KasaHareket WITH(NOLOCK) WHERE Id = @Id";
                DataTable dt = db.GetDataTable(sql, kriter);
                if (dt.Rows.Count > 0)
                {
                 
                    bool error = false;
                    string hataStr = "";
                    // The query-string odemeTipi picks the branch, while the body's Tip is stored.
                    // Each case requires the two to agree, so a mismatch is reported as a Kasa.Tip
                    // error.
                    switch (odemeTipi)
                    {
                        case OdemeTipi.Cari:

                            // For cari, note and cheque movements, Kod must be an existing cari
                            // account code.
                            if (!CariIslemler.CariKoduKontrol(kasa.Kod))
                            {
                                validationErrors.Add("Kasa.Kod", new[] { "Cari Kodu bulunamadı..." });
                            }

                            if (kasa.Tip != "C")
                            {
                                validationErrors.Add("Kasa.Tip", new[] { "Cari ödemeleri için Kasa Tip bilgisini C göndermelisiniz." });
                            }

                            // Returning here means no update is queued while the request still has
                            // field errors.
                            if (validationErrors.Count > 0)
                            {
                                return new ErrorResult(validationErrors, "Hata");
                            }

                            #region Cari Hareket Ekle

                            DataRow dr2 = dt.Rows[0];
                            int CrHareketId = 0;
                            // EntegreKey on the cash row holds the Id of the linked CariHareket.
                            // When it is empty or not numeric, TryParse leaves 0 and the lookup
                            // below searches for Id 0.
                            int.TryParse(Convert.ToString(dr2["EntegreKey"]), out CrHareketId);
                            Hashtable kriterCr = new Hashtable();
                            kriterCr["@Id"] = CrHareketId; 
                            sql = "SELECT * FROM CariHareket WITH(NOLOCK) WHERE Id = @Id";
                            DataTable dtCari = db.GetDataTable(sql, kriterCr);
                            Hashtable parmsCr = new Hashtable();
                            // When no linked cari row is found, only the KasaHareket row below is
                            // updated and no error is raised.
                            if (dtCari.Rows.Count > 0)
                            {
                                parmsCr["@CariKodu"] = kasa.Kod;
                                parmsCr["@Tarih"] = kasa.Tarih;
                                parmsCr["@VadeTarihi"] = kasa.Tarih;
                                parmsCr["@Aciklama"] = kasa.Aciklama;
                                // Borc and Alacak mirror the cash direction. With GCKod "G" and
                                // Tutar 1000, Borc is 0 and Alacak is 1000; with "C", Borc is 1000
                                // and Alacak is 0.
                                parmsCr["@Borc"] = kasa.GCKod == "G" ? 0 : kasa.Tutar;
                                parmsCr["@Alacak"] = kasa.GCKod == "C" ? 0 : kasa.Tutar;
                                parmsCr["@PlasiyerKodu"] = kasa.PlasiyerKodu;
                                parmsCr["@ProjeKodu"] = kasa.ProjeKodu;
                                parmsCr["@HareketTuru"] = "D";
                                parmsCr["@OdemeKodu"] = kasa.KasaKodu;
                                parmsCr["@DovizTuru"] = kasa.DovizTip;
                                parmsCr["@DovizTutar"] = kasa.DovizTutar;
                                // The correction is stamped with server local time and the token
                                // user's name. The KasaHareket and BankaHesapHareket updates are
                                // stamped the same way.
                                parmsCr["@DuzeltmeTarihi"] = DateTime.Now;
                                parmsCr["@DuzeltmeYapan"] = secModel.KullaniciAdi;
                                updateLists.Add(new UpdateList
                                {
                                    TableName = "CariHareket",
                                    Data = parmsCr,
                                    Param = kriterCr
                                });
                            }
                            #endregion
                            break;
                        // Muhtelif, Senet, Çek and transfer cases only validate and then set
                        // hataStr. The check after the switch refuses them, so only cari and bank
                        // movements can be corrected in place.
                        case OdemeTipi.Muhtelif:
                            if (kasa.Tip != "M")
                            {
                                validationErrors.Add("Kasa.Tip", new[] { "Muhtelif ödemeleri için Kasa Tip bilgisini M göndermelisiniz." });
                            }

                            if (validationErrors.Count > 0)
                            {
                                return new ErrorResult(validationErrors, "Hata");
                            }
                            // Setting hataStr only takes effect after the switch, so a request
                            // with a wrong Tip still gets the specific field error first.
                            hataStr = "Muhtelif";
                            break;
                        case OdemeTipi.Senet:
                            if (!CariIslemler.CariKoduKontrol(kasa.Kod))
                            {
                                validationErrors.Add("Kasa.Kod", new[] { "Cari Kodu bulunamadı..." });
                            }

                            if (kasa.Tip != "S")
                            {
                                validationErrors.Add("Kasa.Tip", new[] { "Senet ödemeleri için Kasa Tip bilgisini S göndermelisiniz." });
                            }

                            if (validationErrors.Count > 0)
                            {
                                return new ErrorResult(validationErrors, "Hata");
                            }
                            hataStr = "Senet";
                            break;
                        case OdemeTipi.Cek:
                            if (!CariIslemler.CariKoduKontrol(kasa.Kod))
                            {
                                validationErrors.Add("Kasa.Kod", new[] { "Cari Kodu bulunamadı..." });
                            }

                            if (kasa.Tip != "E")
                            {
                                validationErrors.Add("Kasa.Tip", new[] { "Çek ödemeleri için Kasa Tip bilgisini E göndermelisiniz." });
                            }

                            if (validationErrors.Count > 0)
                            {
                                return new ErrorResult(validationErrors, "Hata");
                            }
                            hataStr = "Çek";
                            break;
                        case OdemeTipi.Banka:
                            // A bank movement's Kod must be an existing account of type
                            // VadesizMevduat; other bank account types fail here.
                            if (!BankaIslemler.BankaHesapKoduKontrol(BankaIslemler.BankaHesapTip.VadesizMevduat, kasa.Kod))
                            {
                                validationErrors.Add("Kasa.Kod", new[] { "Banka hesap Kodu bulunamadı..." });
                            }

                            if (kasa.Tip != "B")
                            {
                                validationErrors.Add("Kasa.Tip", new[] { "Banka ödemeleri için Kasa Tip bilgisini B göndermelisiniz." });
                            }

                            if (validationErrors.Count > 0)
                            {
                                return new ErrorResult(validationErrors, "Hata");
                            }
                            #region Banka Hesap Hareketi Olustur
                            DataRow dr3 = dt.Rows[0];
                            int BhHareketId = 0;
                            // As in the cari case, EntegreKey points to the linked
                            // BankaHesapHareket Id, and a non-numeric value falls back to 0.
                            int.TryParse(Convert.ToString(dr3["EntegreKey"]), out BhHareketId);
                            // A new Hashtable is created instead of clearing the old one, because
                            // the UpdateList queued below keeps a reference to this exact table as
                            // its criteria.
                            kriter = new Hashtable();
                            kriter["@Id"] = BhHareketId;

                            sql = "SELECT * FROM BankaHesapHareket WITH(NOLOCK) WHERE Id = @Id";
                            DataTable dtBankaHareketi = db.GetDataTable(sql, kriter);
                            parms = new Hashtable();
                            if (dtBankaHareketi.Rows.Count > 0)
                            {
                                parms["@Tarih"] = kasa.Tarih;
                                parms["@VadeTarihi"] = kasa.Tarih;
                                // The bank side takes the opposite letter of the cash direction: a
                                // cash entry "G" writes "A", and a cash exit "C" writes "B".
                                parms["@BorcAlacak"] = kasa.GCKod == "G" ? "A" : "B";
                                parms["@ProjeKodu"] = kasa.ProjeKodu;
                                parms["@PlasiyerKodu"] = kasa.PlasiyerKodu;
                                parms["@Tutar"] = kasa.Tutar;
                                parms["@DovizTipi"] = kasa.DovizTip;
                                parms["@DovizTutar"] = kasa.DovizTutar;
                                parms["@Aciklama"] = kasa.Aciklama;
                                parms["@HareketTipi"] = 1;
                                parms["@HareketTuru"] = 2;
                                parms["@DuzeltmeTarihi"] = DateTime.Now;
                                parms["@DuzeltmeYapan"] = secModel.KullaniciAdi;
                                updateLists.Add(new UpdateList
                                {
                                    TableName = "BankaHesapHareket",
                                    Data = parms,
                                    Param = kriter
                                });
                            }
                            #endregion
                            break;
                        case OdemeTipi.Transfer:
                            if (kasa.Tip != "T")
                            {
                                validationErrors.Add("Kasa.Tip", new[] { "transfer ödemeleri için Kasa Tip bilgisini T göndermelisiniz." });
                            }

                            if (validationErrors.Count > 0)
                            {
                                return new ErrorResult(validationErrors, "Hata");
                            }
                            hataStr = "Kasa Transfer";
                            break;
                    }

                    // A non-empty hataStr names the payment kind that cannot be corrected. The
                    // client is told to delete the movement and enter it again, and nothing is
                    // written.
                    if (error || !string.IsNullOrEmpty(hataStr))
                    {
                        return new ErrorResult($"{hataStr} ödemeleri düzenlenemez. Silip tekrar kaydediniz.");
                    }

                    #region Kasa Hareket Ekle

                    // Fresh tables again keep the bank update's Data and Param from being
                    // overwritten, since both the kriter and parms variables were reused in that
                    // case.
                    kriter = new Hashtable();
                    // A movement type matched by no case reaches this point with no linked update,
                    // so only the KasaHareket row itself is changed.
                    kriter["@Id"] = kasa.Id;
                    parms = new Hashtable();
                    parms["@FisNo"] = kasa.FisNo;
                    parms["@Tarih"] = kasa.Tarih;
                    parms["@KasaKodu"] = kasa.KasaKodu;
                    parms["@GCKod"] = kasa.GCKod;
                    parms["@Tip"] = kasa.Tip;
                    parms["@Kod"] = kasa.Kod;
                    parms["@Aciklama"] = kasa.Aciklama;
                    parms["@Tutar"] = kasa.Tutar;
                    parms["@DovizTip"] = kasa.DovizTip;
                    parms["@DovizTutar"] = kasa.DovizTutar;
                    parms["@PlasiyerKodu"] = kasa.PlasiyerKodu;
                    parms["@ProjeKodu"] = kasa.ProjeKodu;
                    parms["@DuzeltmeTarihi"] = DateTime.Now;
                    parms["@DuzeltmeYapan"] = secModel.KullaniciAdi;
                    updateLists.Add(new UpdateList
                    {
                        TableName = "KasaHareket",
                        Data = parms,
                        Param = kriter
                    });
                    #endregion

                    // The linked cari or bank update is queued first and the cash row last, and
                    // all of them run in one UpdateTransaction. A result above zero is treated as
                    // success.
                    int result = db.UpdateTransaction(updateLists);
                    if (result > 0)
                    {
                        return new SuccessResult("Kayıt düzeltildi.");
                    }
                    else
                    {
                        // A zero result is reported as a missing Id, even though the row was found
                        // by the SELECT above.
                        return new ErrorResult("Düzeltmek istediğiniz Id numaralı kasa hareketi bulunamadı. Lütfen doğruluğundan emin olunuz.");
                    }
                }
                else
                {
                    return new ErrorResult("Düzeltmek istediğiniz Id numaralı kasa hareketi bulunamadı. Lütfen doğruluğundan emin olunuz.");
                }
            }
            catch (Exception e)
            {
                return new ErrorResult(e);
            }
        }

        /// <summary>
        /// Maps a payment type to the one-letter Tip code stored on KasaHareket. The delete action
        /// uses it to check that the requested type matches the stored row.
        /// </summary>
        private static string OdemeTipiKodu(OdemeTipi tip)
        {
            switch (tip)
            {
                case OdemeTipi.Cari: return "C";
                case OdemeTipi.Muhtelif: return "M";
                case OdemeTipi.Banka: return "B";
                case OdemeTipi.Senet: return "S";
                case OdemeTipi.Cek: return "E";
                case OdemeTipi.Transfer: return "T";
                // An unlisted value maps to an empty string. It then passes the delete action's
                // Tip check only when the stored Tip is also empty, and Convert.ToString turns a
                // DBNull into an empty string.
                default: return "";
            }
        }

        /// <summary>
        /// Kullanıcının belirlenen id'li Kasa hareketini siler.
        /// <br/><b>Action:</b> DELETE
        /// <br/><b>Url:</b>  /api/kasa/hareket/{token}/sil?kayitId=""
        /// <br/><b>QueryString:</b>kayitId->kasaida
        /// <br/><b>Content-Type:</b> application/x-www-form-urlencoded;<br/><br/>
        /// </summary>
        /// <returns></returns>
        [HttpDelete]
        [Route("api/kasa/hareket/{token}/sil")]
        [ResponseType(typeof(Result))]
        public IResult KasaHareketSil(string token, OdemeTipi odemeTipi, int kayitId)
        {
            // As in the correction action, any exception, including a DBNull Tarih that
            // Convert.ToDateTime cannot convert, ends up as ErrorResult(e).
            try
            {
                string hataliToken = "";

                SecurityModel secModel;
                // There is no model-state step here because all inputs are route or query values.
                // Token handling matches the correction action.
                Helper.TokenKontrol(token, out hataliToken, out secModel);
                if (secModel == null)
                {
                    return new ErrorResult(true, hataliToken);
                }

                YetkiModel yetkiModel = null;
                // Same permission rule as the correction action, but checked against DeleteIslem.
                if (!secModel.Admin)
                {
                    yetkiModel = Helper.KullaniciYetkiKontrol(secModel.KullaniciId, "Kasa Hareketleri");
                    if (yetkiModel != null)
                    {
                        if (!yetkiModel.DeleteIslem)
                        {
                            return new ErrorResult("Yetkisiz İşlem: Kullanıcının kasa silme yetkisi yoktur.");
                        }
                    }
                }
                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();

                GenelParametreler genelParametreler = parametreIslemleri.GenelParametreOku(secModel.SirketKodu, secModel.SubeKodu).Result;

                List<UpdateList> updateLists = new List<UpdateList>();
                List<DeleteList> deleteLists = new List<DeleteList>();
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parms = new Hashtable();
                Hashtable kriter = new Hashtable();

                // Unlike the correction lookup, this one also filters on the token's company and
                // branch, so a row that belongs to another company or branch reads as not found.
                kriter["@Id"] = kayitId;
                kriter["@SirketKodu"] = secModel.SirketKodu;
                kriter["@SubeKodu"] = secModel.SubeKodu;
                string sql = "SELECT * FROM KasaHareket WITH(NOLOCK) WHERE Id = @Id AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                DataTable dt = db.GetDataTable(sql, kriter);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    // FisNo, Tarih and GCKod are read before anything is deleted, because the note
                    // and cheque branches need them to find and update the related document.
                    string fisNo = Convert.ToString(dr["FisNo"]);
                    DateTime tarih = Convert.ToDateTime(dr["Tarih"]);
                    string gcKod = Convert.ToString(dr["GCKod"]);
                    // The requested odemeTipi must produce the same letter as the stored Tip. For
                    // example, deleting a row stored with Tip "B" while passing Cari fails here
                    // before anything is queued.
                    if (Convert.ToString(dr["Tip"]) != OdemeTipiKodu(odemeTipi))
                    {
                        return new ErrorResult("Ödeme tipi, kasa hareketinin kayıtlı tipi ile uyuşmuyor.");
                    }
                    switch (odemeTipi)
                    {
                        case OdemeTipi.Cari:
                            int CrHareketId = 0;
                            // A missing or non-numeric EntegreKey becomes 0, so the CariHareket
                            // delete below targets Id 0.
                            int.TryParse(Convert.ToString(dr["EntegreKey"]), out CrHareketId);

                            kriter = new Hashtable();
                            kriter["@Id"] = CrHareketId;
                            // The linked cari row is queued before the cash row. Both deletes run
                            // in the single DeleteTransaction call below.
                            deleteLists.Add(new DeleteList
                            {
                                TableName = "CariHareket",
                                Data = kriter
                            });

                            kriter = new Hashtable();
                            kriter["@Id"] = kayitId;
                            deleteLists.Add(new DeleteList
                            {
                                TableName = "KasaHareket",
                                Data = kriter
                            });

                            break;
                        // A miscellaneous movement has no linked row, so only the cash row is
                        // removed.
                        case OdemeTipi.Muhtelif:

                            kriter = new Hashtable();
                            kriter["@Id"] = kayitId;
                            deleteLists.Add(new DeleteList
                            {
                                TableName = "KasaHareket",
                                Data = kriter
                            });

                            break;
                        case OdemeTipi.Senet:

                            // For notes, FisNo is used as the note number, limited to the caller's
                            // company and branch. A cash entry "G" updates the Senet table and a
                            // cash exit updates BorcSenet.
                            parms = new Hashtable();
                            kriter = new Hashtable();
                            kriter["@SenetNo"] = fisNo;
                            kriter["@SirketKodu"] = secModel.SirketKodu;
                            kriter["@SubeKodu"] = secModel.SubeKodu;
                            parms["@SonDurum"] = "B";
                            // The note's OdemeTarihi is set to the date of the cash movement being
                            // deleted, which was read from the row above.
                            parms["@OdemeTarihi"] = tarih;
                            parms["@DuzeltmeTarihi"] = DateTime.Now;
                            parms["@DuzeltmeYapan"] = secModel.KullaniciAdi;
                            updateLists.Add(new UpdateList
                            {
                                TableName = gcKod == "G" ? "Senet" : "BorcSenet",
                                Data = parms,
                                Param = kriter
                            });

                            // A separate table is used for the cash-row delete criteria, because
                            // the note UpdateList still refers to the previous parms and kriter
                            // instances.
                            parms = new Hashtable();
                            parms["@Id"] = kayitId;
                            deleteLists.Add(new DeleteList
                            {
                                TableName = "KasaHareket",
                                Data = parms
                            });
                            break;
                        case OdemeTipi.Cek:

                            // Cheques follow the note flow: FisNo is used as CekNo, and a cash
                            // entry "G" updates Cek while a cash exit updates BorcCek.
                            parms = new Hashtable();
                            kriter = new Hashtable();
                            kriter["@CekNo"] = fisNo;
                            kriter["@SirketKodu"] = secModel.SirketKodu;
                            kriter["@SubeKodu"] = secModel.SubeKodu;
                            parms["@SonDurum"] = "B";
                            parms["@OdemeTarihi"] = tarih;
                            parms["@DuzeltmeTarihi"] = DateTime.Now;
                            parms["@DuzeltmeYapan"] = secModel.KullaniciAdi;
                            updateLists.Add(new UpdateList
                            {
                                TableName = gcKod == "G" ? "Cek" : "BorcCek",
                                Data = parms,
                                Param = kriter
                            });

                            parms = new Hashtable();
                            parms["@Id"] = kayitId;
                            deleteLists.Add(new DeleteList
                            {
                                TableName = "KasaHareket",
                                Data = parms
                            });
                            break;
                        case OdemeTipi.Banka:
                            int BhHareketId = 0;
                            // The bank branch mirrors the cari branch. It deletes the linked
                            // BankaHesapHareket found through EntegreKey, then the cash row.
                            int.TryParse(Convert.ToString(dr["EntegreKey"]), out BhHareketId);
                            kriter = new Hashtable();
                            kriter["@Id"] = BhHareketId;
                            deleteLists.Add(new DeleteList
                            {
                                TableName = "BankaHesapHareket",
                                Data = kriter
                            });

                            kriter = new Hashtable();
                            kriter["@Id"] = kayitId;
                            deleteLists.Add(new DeleteList
                            {
                                TableName = "KasaHareket",
                                Data = kriter
                            });
                            break;
                        case OdemeTipi.Transfer:
                            // A transfer is matched by EntegreKey instead of Id, so every
                            // KasaHareket row sharing this key is deleted along with the requested
                            // one.
                            string entegreKey = Convert.ToString(dr["EntegreKey"]);
                            kriter = new Hashtable();
                            kriter["@EntegreKey"] = entegreKey;
                            deleteLists.Add(new DeleteList
                            {
                                TableName = "KasaHareket",
                                Data = kriter
                            });
                            break;
                        // No delete is queued for a type without a case, so DeleteTransaction gets
                        // an empty list.
                        default:
                            break;
                    }
                    // Deletes run first. The queued note or cheque updates run only when the
                    // delete result is above zero, in a separate UpdateTransaction call whose
                    // result is not checked.
                    int result = db.DeleteTransaction(deleteLists);
                    if (result > 0)
                    {
                        db.UpdateTransaction(updateLists);
                        return new SuccessResult("Kayıt silindi.");
                    }
                    else
                    {
                        // A zero delete result is reported with the same not-found message as a
                        // missing row.
                        return new ErrorResult("Silmek istediğiniz Id numaralı kasa hareketi bulunamadı. Lütfen doğruluğundan emin olunuz.");
                    }

                }
                else
                {
                    return new ErrorResult("Silmek istediğiniz Id numaralı kasa hareketi bulunamadı. Lütfen doğruluğundan emin olunuz.");
                }
            }
            catch (Exception e)
            {
                // The exception object itself is passed to ErrorResult, so the response shape for
                // unexpected failures is decided by ErrorResult.
                return new ErrorResult(e);
            }
        }
    }
}
