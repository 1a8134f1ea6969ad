/*
 * Saves one KasaHareket movement sent to an authenticated endpoint, together with any related
 * record that its payment type implies. Checks run in a fixed order: model binding, token, user
 * permission, the company and branch parameters with the code lists, then the rules for the chosen
 * payment type; the first failing stage returns an ErrorResult and nothing is written. Each
 * payment type fills Hashtables keyed by @-prefixed column names and queues them as InsertList or
 * UpdateList entries for an MsSQLDatabase instance. Cari and Banka add a current-account or bank
 * row, Senet and Cek mark a note or cheque, and Transfer writes two mirrored KasaHareket rows. A
 * positive saveResult is reported as success.
 */
using Britevan.Center.RestApi.Models.Kasa;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.Models.Kernel;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class KasaController : ApiController
    {
        /// <summary>
        /// odemeTipi picks the write path, and kasa carries the movement. kasa.Tip must both appear
        /// in the allowed list and match the letter that odemeTipi expects. For example,
        /// OdemeTipi.Banka with Tip "C" passes the general list check but fails inside the Banka
        /// case.
        /// </summary>
        [HttpPost]
        [Route("api/kasa/hareket/{token}/kaydet")]
        [ResponseType(typeof(Result))]
        public IResult KasaHareketKaydet(string token, OdemeTipi odemeTipi, [FromBody] KasaHareketleriModel kasa)
        {
            // Any exception thrown below, including from the parameter read or the database calls,
            // is turned into an ErrorResult by the catch at the end rather than reaching the
            // caller.
            try
            {
                if (!ModelState.IsValid)
                {
                    string message = "Model Hata";
                    // Builds a map from each ModelState key to its error messages. Keys with no
                    // errors still appear, with an empty array, so the whole map is sent back in
                    // the ErrorResult.
                    var gelenHatalar = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    // Takes the first key that actually has errors, and its first message becomes
                    // the summary text. If every array is empty, the summary stays "Model Hata".
                    var mesaj = gelenHatalar.Values.FirstOrDefault(q => q.Length > 0);
                    if (mesaj != null)
                        message = mesaj[0];
                    return new ErrorResult(gelenHatalar, message);
                }

                #region Token Kontrol

                string HataMesaji;
                SecurityModel sModel;
                // TokenKontrol reports its outcome only through the out parameters. A null sModel
                // means the token was rejected, and HataMesaji then carries the reason passed back
                // to the caller.
                Helper.TokenKontrol(token, out HataMesaji, out sModel);

                if (sModel == null)
                    return new ErrorResult(true, HataMesaji);

                #endregion

                #region Yetki Kontrol

                // This stays null for admins, because they skip the permission lookup entirely.
                YetkiModel yetkiModel = null;

                if (!sModel.Admin)
                {
                    // Non-admin users need a permission record for "Kasa Hareketleri" with
                    // InsertIslem set. A missing record is refused the same way as one without
                    // insert rights.
                    yetkiModel = Helper.KullaniciYetkiKontrol(sModel.KullaniciId, "Kasa Hareketleri");
                    if (yetkiModel == null || !yetkiModel.InsertIslem)
                        return new ErrorResult("Yetkisiz İşlem: Kullanıcının kasa kaydetme yetkisi yoktur.");
                }
                #endregion

                #region Kaydet

                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                // Reads the general parameters for the session's company and branch, blocking on
                // the task through Result. The Plasiyer and Proje checks below depend on these
                // flags.
                Models.Ayarlar.GenelParametreler genelParametreler = parametreIslemleri.GenelParametreOku(sModel.SirketKodu, sModel.SubeKodu).Result;

                #region Validasyonlar

                // Collects every failure from the checks below so that one response can report all
                // of them, not only the first.
                Dictionary<string, string[]> errors = new Dictionary<string, string[]>();

                // Matching is case-sensitive, so "g" or a null GCKod fails the check.
                string[] kasaGCKodList = { "G", "C" };
                // These are the only Tip letters the API accepts. The switch further down narrows
                // this to the single letter that fits the chosen odemeTipi.
                string[] gelenKasaTipList = { "C", "M", "B", "S", "E", "T" };

                // Only an explicit true turns on the Plasiyer requirement. When it is on, an empty
                // code and an unknown code fill the same key with different messages.
                if (genelParametreler.PlasiyerUygulamasi == true)                 //plasiyer uygulamasi genel parametrelerde aktif mi ?
                {
                    if (String.IsNullOrEmpty(kasa.PlasiyerKodu))                  //plasiyer kodu boş mu gelmiş ? boş ise hata ver
                    {
                        errors.Add("PlasiyerKodu", new[] { "Plasiyer Kodu boş olamaz." });
                    }
                    else if (!CariIslemler.PlasiyerKoduKontrol(kasa.PlasiyerKodu))  //Plasiyer Kodu'nun tanımlarda tanımlı olup olmadığını kontrol eden metoda gidiyor.
                    {
                        errors.Add("PlasiyerKodu", new[] { "Hatalı Plasiyer Kodu" });
                    }
                }

                // The Proje check follows the same pattern as the Plasiyer check above: it applies
                // only when the ProjeUygulamasi flag is explicitly true.
                if (genelParametreler.ProjeUygulamasi == true)                    //proje uygulamasi genel parametrelerde aktif mi ?
                {
                    if (String.IsNullOrEmpty(kasa.ProjeKodu))                     //proje kodu boş mu gelmiş ? boş ise hata ver
                    {
                        errors.Add("ProjeKodu", new[] { "Proje Kodu boş olamaz." });
                    }
                    else if (!CariIslemler.ProjeKoduKontrol(kasa.ProjeKodu))       //proje Kodu'nun tanımlarda tanımlı olup olmadığını kontrol eden metoda gidiyor.
                    {
                        errors.Add("ProjeKodu", new[] { "Hatalı Proje Kodu" });
                    }
                }

                if (!kasaGCKodList.Contains(kasa.GCKod))
                {
                    errors.Add("Kasa.GCKod", new[] { "GCKod Giriş için 'G' veya Çıkış için 'C' olmalıdır." });
                }

                if (!gelenKasaTipList.Contains(kasa.Tip))
                {
                    errors.Add("Kasa.Tip", new[] { "Hatalı Tip girişi. C: Cari, M: Muhtelif, B:Banka, S:Senet, E:Çek, T:Kasa Transfer tiplerinden biri olmalıdır." });
                }

                // Returns once with every collected field error, before any database object is
                // created.
                if (errors.Count > 0)
                {
                    return new ErrorResult(errors, "Hata");
                }
                #endregion


                // insertList and updateList gather the rows for a single save call. Each case adds
                // its rows in the order they must be written.
                List<InsertList> insertList = new List<InsertList>();
                List<UpdateList> updateList = new List<UpdateList>();
                MsSQLDatabase mssqlDb = new MsSQLDatabase();
                // This Hashtable is reused for different purposes. It holds the LastRows keys in
                // the Cari and Banka cases and the WHERE parameters of the update in the Senet and
                // Cek cases.
                Hashtable cekHashtable = new Hashtable();
                Hashtable transWriteHash = new Hashtable();
                // From here the same dictionary collects the per-payment-type errors. It is empty
                // at this point, because any earlier error has already returned.
                errors = new Dictionary<string, string[]>();
                // Stays 0 when odemeTipi matches no case. The request then falls through to the
                // "Kayıt yapılamadı" error without writing anything.
                int saveResult = 0;

                switch (odemeTipi)
                {
                    case OdemeTipi.Cari:

                        // Cari, Senet and Cek all require kasa.Kod to be an existing
                        // current-account code. Muhtelif and Transfer do not check Kod at all.
                        if (!CariIslemler.CariKoduKontrol(kasa.Kod))
                        {
                            errors.Add("Kasa.Kod", new[] { "Cari Kodu bulunamadı..." });
                        }
                        if (kasa.Tip != "C")
                        {
                            errors.Add("Kasa.Tip", new[] { "Cari ödemeleri için Kasa Tip bilgisini C göndermelisiniz." });
                        }

                        if (errors.Count > 0)
                            return new ErrorResult(errors, "Hata");

                        // The CariHareket row reuses kasa.Tarih as its due date, and FisNo as its
                        // document number, so the two rows can be matched by document number.
                        Hashtable cariHareketHashtable = new Hashtable();
                        cariHareketHashtable["@CariKodu"] = kasa.Kod;
                        cariHareketHashtable["@Tarih"] = kasa.Tarih;
                        cariHareketHashtable["@VadeTarihi"] = kasa.Tarih;
                        cariHareketHashtable["@BelgeNo"] = kasa.FisNo;
                        cariHareketHashtable["@Aciklama"] = kasa.Aciklama;
                        // Borc and Alacak mirror the direction of the cash movement. With Tutar
                        // 100, GCKod "G" gives Borc 0 and Alacak 100, while GCKod "C" gives Borc
                        // 100 and Alacak 0.
                        cariHareketHashtable["@Borc"] = kasa.GCKod == "G" ? 0 : kasa.Tutar;
                        cariHareketHashtable["@Alacak"] = kasa.GCKod == "C" ? 0 : kasa.Tutar;
                        cariHareketHashtable["@HareketTuru"] = "D";
                        cariHareketHashtable["@PlasiyerKodu"] = kasa.PlasiyerKodu;
                        cariHareketHashtable["@ProjeKodu"] = kasa.ProjeKodu;
                        // The Kasa code is stored as the payment code on the current-account row.
                        // This links it to the KasaHareket row that follows.
                        cariHareketHashtable["@OdemeKodu"] = kasa.KasaKodu;
                        cariHareketHashtable["@DovizTuru"] = kasa.DovizTip;
                        cariHareketHashtable["@DovizTutar"] = kasa.DovizTutar;
                        cariHareketHashtable["@KayitTarihi"] = DateTime.Now;
                        cariHareketHashtable["@KayitYapan"] = sModel.KullaniciAdi;
                        cariHareketHashtable["@SirketKodu"] = sModel.SirketKodu;
                        cariHareketHashtable["@SubeKodu"] = sModel.SubeKodu;

                        // This row is added before the KasaHareket row that names CariHareket as
                        // its LastRowTable, so it comes first in the list.
                        insertList.Add(new InsertList()
                        {
                            TableName = "CariHareket",
                            Data = cariHareketHashtable
                        });

                        transWriteHash = new Hashtable();
                        transWriteHash["@KasaKodu"] = kasa.KasaKodu;
                        transWriteHash["@Tarih"] = kasa.Tarih;
                        transWriteHash["@FisNo"] = kasa.FisNo;
                        transWriteHash["@GCKod"] = kasa.GCKod;                  //GCKod giriş için G çıkış için C olarak tutulmaktadır.
                        transWriteHash["@Tip"] = kasa.Tip;
                        transWriteHash["@Kod"] = kasa.Kod;
                        transWriteHash["@Aciklama"] = kasa.Aciklama;
                        transWriteHash["@Tutar"] = kasa.Tutar;
                        transWriteHash["@PlasiyerKodu"] = kasa.PlasiyerKodu;
                        transWriteHash["@ProjeKodu"] = kasa.ProjeKodu;
                        transWriteHash["@Zaman"] = DateTime.Now;
                        transWriteHash["@DovizTip"] = kasa.DovizTip;
                        transWriteHash["@DovizTutar"] = kasa.DovizTutar;
                        transWriteHash["@KayitTarihi"] = DateTime.Now;
                        transWriteHash["@KayitYapan"] = sModel.KullaniciAdi;
                        // EntegreKey is left null here, and the same key appears with null in
                        // cekHashtable, which is passed as LastRows below.
                        transWriteHash["@EntegreKey"] = null;
                        transWriteHash["@SirketKodu"] = sModel.SirketKodu;
                        transWriteHash["@SubeKodu"] = sModel.SubeKodu;

                        cekHashtable = new Hashtable();
                        cekHashtable["@EntegreKey"] = null;

                        insertList.Add(new InsertList()
                        {
                            TableName = "KasaHareket",
                            Data = transWriteHash,
                            LastRowTable = "CariHareket",    // hangi tablodan son veriyi almak istiyorsak veriyoruz...
                            LastRows = cekHashtable
                        });
                        // Cari, Muhtelif, Banka and Transfer pass true as the third argument and
                        // do no further transaction handling here. Senet and Cek pass false and
                        // commit or close the connection themselves.
                        saveResult = mssqlDb.InsertTransaction(sModel, insertList, true);
                        break;
                    // Muhtelif writes only the KasaHareket row. It performs no Kod lookup and has
                    // no Kod column, so any Kod sent with it is ignored.
                    case OdemeTipi.Muhtelif:

                        if (kasa.Tip != "M")
                        {
                            errors.Add("Kasa.Tip", new[] { "Muhtelif ödemeleri için Kasa Tip bilgisini M göndermelisiniz." });
                        }

                        if (errors.Count > 0)
                            return new ErrorResult(errors, "Hata");

                        transWriteHash = new Hashtable();
                        transWriteHash["@KasaKodu"] = kasa.KasaKodu;
                        transWriteHash["@Tarih"] = kasa.Tarih;
                        transWriteHash["@FisNo"] = kasa.FisNo;
                        transWriteHash["@GCKod"] = kasa.GCKod;                  //GCKod giriş için G çıkış için C olarak tutulmaktadır.
                        transWriteHash["@Tip"] = kasa.Tip;
                        transWriteHash["@Aciklama"] = kasa.Aciklama;
                        transWriteHash["@Tutar"] = kasa.Tutar;
                        transWriteHash["@DovizTip"] = kasa.DovizTip;
                        transWriteHash["@DovizTutar"] = kasa.DovizTutar;
                        transWriteHash["@PlasiyerKodu"] = kasa.PlasiyerKodu;
                        transWriteHash["@ProjeKodu"] = kasa.ProjeKodu;
                        transWriteHash["@Zaman"] = DateTime.Now;
                        transWriteHash["@KayitTarihi"] = DateTime.Now;
                        transWriteHash["@KayitYapan"] = sModel.KullaniciAdi;
                        transWriteHash["@SirketKodu"] = sModel.SirketKodu;
                        transWriteHash["@SubeKodu"] = sModel.SubeKodu;

                        insertList.Add(new InsertList()
                        {
                            TableName = "KasaHareket",
                            Data = transWriteHash
                        });
                        saveResult = mssqlDb.InsertTransaction(sModel, insertList, true);
                        break;

                    case OdemeTipi.Senet:

                        if (!CariIslemler.CariKoduKontrol(kasa.Kod))
                        {
                            errors.Add("Kasa.Kod", new[] { "Cari Kodu bulunamadı..." });
                        }
                        if (kasa.Tip != "S")
                        {
                            errors.Add("Kasa.Tip", new[] { "Senet ödemeleri için Kasa Tip bilgisini S göndermelisiniz." });
                        }

                        if (errors.Count > 0)
                            return new ErrorResult(errors, "Hata");
                        // Two Hashtables are built for the update: transWriteHash holds the new
                        // column values, and cekHashtable holds the key that selects the row.
                        transWriteHash = new Hashtable();
                        cekHashtable = new Hashtable();
                        // The note to close is identified by the receipt number. FisNo therefore
                        // has to be the SenetNo of an existing note.
                        cekHashtable["@SenetNo"] = kasa.FisNo;
                        // Sets SonDurum to "O" and OdemeTarihi to the movement date, and stamps
                        // DuzeltmeTarihi and DuzeltmeYapan as the edit time and user.
                        transWriteHash["@SonDurum"] = "O";
                        transWriteHash["@OdemeTarihi"] = kasa.Tarih;
                        transWriteHash["@DuzeltmeTarihi"] = DateTime.Now;
                        transWriteHash["@DuzeltmeYapan"] = sModel.KullaniciAdi;

                        // The direction picks the table. GCKod "G" updates Senet, and any other
                        // value, which after validation can only be "C", updates BorcSenet.
                        updateList.Add(new UpdateList()
                        {
                            TableName = kasa.GCKod == "G" ? "Senet" : "BorcSenet",
                            Data = transWriteHash,
                            Param = cekHashtable
                        });

                        transWriteHash = new Hashtable();
                        transWriteHash["@KasaKodu"] = kasa.KasaKodu;
                        transWriteHash["@Tarih"] = kasa.Tarih;
                        transWriteHash["@FisNo"] = kasa.FisNo;
                        transWriteHash["@GCKod"] = kasa.GCKod;                  //GCKod giriş için G çıkış için C olarak tutulmaktadır.
                        transWriteHash["@Tip"] = kasa.Tip;
                        transWriteHash["@Aciklama"] = kasa.Aciklama;
                        transWriteHash["@Tutar"] = kasa.Tutar;
                        transWriteHash["@Kod"] = kasa.Kod;
                        transWriteHash["@PlasiyerKodu"] = kasa.PlasiyerKodu;
                        transWriteHash["@Zaman"] = DateTime.Now;
                        transWriteHash["@ProjeKodu"] = kasa.ProjeKodu;
                        // EntegreKey is set to FisNo, the same value used to find the note, which
                        // ties the KasaHareket row to it.
                        transWriteHash["@EntegreKey"] = kasa.FisNo;
                        transWriteHash["@KayitTarihi"] = DateTime.Now;
                        transWriteHash["@KayitYapan"] = sModel.KullaniciAdi;
                        transWriteHash["@SirketKodu"] = sModel.SirketKodu;
                        transWriteHash["@SubeKodu"] = sModel.SubeKodu;

                        insertList.Add(new InsertList()
                        {
                            TableName = "KasaHareket",
                            Data = transWriteHash
                        });
                        // The cash row is committed only together with the status update, and only
                        // when that update finds the note; closing the connection otherwise rolls it back.
                        saveResult = mssqlDb.InsertTransaction(sModel, insertList, false);
                        // When the insert reports 0, the update is never attempted and saveResult
                        // stays 0, so the response is an error.
                        if (saveResult > 0)
                        {
                            // saveResult is overwritten with the update result. The final success
                            // check therefore depends on the update having matched the note.
                            saveResult = mssqlDb.UpdateTransaction(updateList, false);
                            if (saveResult > 0)
                                mssqlDb.tr.Commit();
                        }
                        // Runs whether or not Commit was reached, which ends the work on this
                        // connection in every outcome of this path.
                        mssqlDb.cnn.Close();
                        break;
                    // Cek follows the Senet path exactly, except that it requires Tip "E" and
                    // writes to the Cek or BorcCek tables keyed by @CekNo.
                    case OdemeTipi.Cek:
                        if (!CariIslemler.CariKoduKontrol(kasa.Kod))
                        {
                            errors.Add("Kasa.Kod", new[] { "Cari Kodu bulunamadı..." });
                        }
                        if (kasa.Tip != "E")
                        {
                            errors.Add("Kasa.Tip", new[] { "Çek ödemeleri için Kasa Tip bilgisini E göndermelisiniz." });
                        }

                        if (errors.Count > 0)
                            return new ErrorResult(errors, "Hata");
                        transWriteHash = new Hashtable();
                        cekHashtable = new Hashtable();
                        // FisNo must equal the CekNo of an existing cheque, or the update below
                        // has no row to change.
                        cekHashtable["@CekNo"] = kasa.FisNo;
                        transWriteHash["@SonDurum"] = "O";
                        transWriteHash["@OdemeTarihi"] = kasa.Tarih;
                        transWriteHash["@DuzeltmeTarihi"] = DateTime.Now;
                        transWriteHash["@DuzeltmeYapan"] = sModel.KullaniciAdi;

                        // GCKod "G" updates Cek, and "C" updates BorcCek.
                        updateList.Add(new UpdateList()
                        {
                            TableName = kasa.GCKod == "G" ? "Cek" : "BorcCek",
                            Data = transWriteHash,
                            Param = cekHashtable
                        });

                        transWriteHash = new Hashtable();
                        transWriteHash["@KasaKodu"] = kasa.KasaKodu;
                        transWriteHash["@Tarih"] = kasa.Tarih;
                        transWriteHash["@FisNo"] = kasa.FisNo;
                        transWriteHash["@GCKod"] = kasa.GCKod;                  //GCKod giriş için G çıkış için C olarak tutulmaktadır.
                        transWriteHash["@Tip"] = kasa.Tip;
                        transWriteHash["@Aciklama"] = kasa.Aciklama;
                        transWriteHash["@Tutar"] = kasa.Tutar;
                        transWriteHash["@Kod"] = kasa.Kod;
                        transWriteHash["@PlasiyerKodu"] = kasa.PlasiyerKodu;
                        transWriteHash["@Zaman"] = DateTime.Now;
                        transWriteHash["@ProjeKodu"] = kasa.ProjeKodu;
                        transWriteHash["@EntegreKey"] = kasa.FisNo;
                        transWriteHash["@KayitTarihi"] = DateTime.Now;
                        transWriteHash["@KayitYapan"] = sModel.KullaniciAdi;
                        transWriteHash["@SirketKodu"] = sModel.SirketKodu;
                        transWriteHash["@SubeKodu"] = sModel.SubeKodu;

                        insertList.Add(new InsertList()
                        {
                            TableName = "KasaHareket",
                            Data = transWriteHash
                        });
                        // The cash row is committed only together with the status update, and only
                        // when that update finds the cheque; closing the connection otherwise rolls it back.
                        saveResult = mssqlDb.InsertTransaction(sModel, insertList, false);
                        if (saveResult > 0)
                        {
                            // As in the Senet path, the update count replaces the insert count as
                            // the value that decides success.
                            saveResult = mssqlDb.UpdateTransaction(updateList, false);
                            if (saveResult > 0)
                                mssqlDb.tr.Commit();
                        }
                        mssqlDb.cnn.Close();
                        break;

                    case OdemeTipi.Banka:

                        // Kod must be an account of type BankaHesapTip.VadesizMevduat. An existing
                        // account of another type is rejected with the same "bulunamadı" message.
                        if (!BankaIslemler.BankaHesapKoduKontrol(BankaIslemler.BankaHesapTip.VadesizMevduat, kasa.Kod))
                        {
                            errors.Add("Kasa.Kod", new[] { "Banka hesap Kodu bulunamadı..." });
                        }
                        if (kasa.Tip != "B")
                        {
                            errors.Add("Kasa.Tip", new[] { "Banka ödemeleri için Kasa Tip bilgisini B göndermelisiniz." });
                        }

                        if (errors.Count > 0)
                            return new ErrorResult(errors, "Hata");

                        Hashtable bankaHesapHareketHashtable = new Hashtable();
                        bankaHesapHareketHashtable["@HesapKodu"] = kasa.Kod;
                        bankaHesapHareketHashtable["@Tarih"] = kasa.Tarih;
                        bankaHesapHareketHashtable["@VadeTarihi"] = kasa.Tarih;
                        // The bank row's BorcAlacak letter follows the cash direction. GCKod "G"
                        // gives "A", and "C" gives "B".
                        bankaHesapHareketHashtable["@BorcAlacak"] = kasa.GCKod == "G" ? "A" : "B";
                        bankaHesapHareketHashtable["@ProjeKodu"] = kasa.ProjeKodu;
                        bankaHesapHareketHashtable["@PlasiyerKodu"] = kasa.PlasiyerKodu;
                        bankaHesapHareketHashtable["@Tutar"] = kasa.Tutar;
                        bankaHesapHareketHashtable["@DovizTipi"] = kasa.DovizTip;
                        bankaHesapHareketHashtable["@DovizTutar"] = kasa.DovizTutar;
                        bankaHesapHareketHashtable["@Aciklama"] = kasa.Aciklama;
                        bankaHesapHareketHashtable["@BelgeNo"] = kasa.FisNo;
                        bankaHesapHareketHashtable["@HareketTipi"] = 1;
                        bankaHesapHareketHashtable["@HareketTuru"] = 2;
                        bankaHesapHareketHashtable["@KayitTarihi"] = DateTime.Now;
                        bankaHesapHareketHashtable["@KayitYapan"] = sModel.KullaniciAdi;
                        bankaHesapHareketHashtable["@SirketKodu"] = sModel.SirketKodu;
                        bankaHesapHareketHashtable["@SubeKodu"] = sModel.SubeKodu;

                        // The bank row is queued ahead of the KasaHareket row that references
                        // BankaHesapHareket through LastRowTable, following the same layout as the
                        // Cari path.
                        insertList.Add(new InsertList()
                        {
                            TableName = "BankaHesapHareket",
                            Data = bankaHesapHareketHashtable
                        });

                        transWriteHash = new Hashtable();
                        transWriteHash["@KasaKodu"] = kasa.KasaKodu;
                        transWriteHash["@Tarih"] = kasa.Tarih;
                        transWriteHash["@FisNo"] = kasa.FisNo;
                        transWriteHash["@GCKod"] = kasa.GCKod;                  //GCKod giriş için G çıkış için C olarak tutulmaktadır.
                        transWriteHash["@Tip"] = kasa.Tip;
                        transWriteHash["@Kod"] = kasa.Kod;
                        transWriteHash["@Aciklama"] = kasa.Aciklama;
                        transWriteHash["@Tutar"] = kasa.Tutar;
                        transWriteHash["@DovizTip"] = kasa.DovizTip;
                        transWriteHash["@DovizTutar"] = kasa.DovizTutar;
                        transWriteHash["@PlasiyerKodu"] = kasa.PlasiyerKodu;
                        transWriteHash["@ProjeKodu"] = kasa.ProjeKodu;
                        transWriteHash["@Zaman"] = DateTime.Now;
                        transWriteHash["@KayitTarihi"] = DateTime.Now;
                        transWriteHash["@KayitYapan"] = sModel.KullaniciAdi;
                        transWriteHash["@EntegreKey"] = null;
                        transWriteHash["@SirketKodu"] = sModel.SirketKodu;
                        transWriteHash["@SubeKodu"] = sModel.SubeKodu;

                        // These values match the Cari path: EntegreKey is null both in the row
                        // data and in LastRows.
                        cekHashtable = new Hashtable();
                        cekHashtable["@EntegreKey"] = null;

                        insertList.Add(new InsertList()
                        {
                            TableName = "KasaHareket",
                            Data = transWriteHash,
                            LastRowTable = "BankaHesapHareket",    // hangi tablodan son veriyi almak istiyorsak veriyoruz...
                            LastRows = cekHashtable
                        });
                        saveResult = mssqlDb.InsertTransaction(sModel, insertList, true);
                        break;
                    // Transfer moves an amount between two Kasa codes. kasa.KasaKodu is the
                    // source, and kasa.Kod is the other Kasa.
                    case OdemeTipi.Transfer:


                        if (kasa.Tip != "T")
                        {
                            errors.Add("Kasa.Tip", new[] { "transfer ödemeleri için Kasa Tip bilgisini T göndermelisiniz." });
                        }

                        if (errors.Count > 0)
                            return new ErrorResult(errors, "Hata");

                        // A single GUID is shared by both rows as EntegreKey, which is the only
                        // value that pairs the two halves of the transfer.
                        Guid newGuidText = Guid.NewGuid();
                        transWriteHash = new Hashtable();
                        transWriteHash["@KasaKodu"] = kasa.KasaKodu;
                        transWriteHash["@Tarih"] = kasa.Tarih;
                        transWriteHash["@FisNo"] = kasa.FisNo;
                        transWriteHash["@GCKod"] = kasa.GCKod;                  //GCKod giriş için G çıkış için C olarak tutulmaktadır.
                        transWriteHash["@Tip"] = kasa.Tip;
                        transWriteHash["@Aciklama"] = kasa.Aciklama;
                        transWriteHash["@Tutar"] = kasa.Tutar;
                        transWriteHash["@DovizTip"] = kasa.DovizTip;
                        transWriteHash["@DovizTutar"] = kasa.DovizTutar;
                        transWriteHash["@Kod"] = kasa.Kod;
                        transWriteHash["@PlasiyerKodu"] = kasa.PlasiyerKodu;
                        transWriteHash["@Zaman"] = DateTime.Now;
                        transWriteHash["@EntegreKey"] = newGuidText.ToString();
                        transWriteHash["@ProjeKodu"] = kasa.ProjeKodu;
                        transWriteHash["@KayitTarihi"] = DateTime.Now;
                        transWriteHash["@KayitYapan"] = sModel.KullaniciAdi;
                        transWriteHash["@SirketKodu"] = sModel.SirketKodu;
                        transWriteHash["@SubeKodu"] = sModel.SubeKodu;

                        insertList.Add(new InsertList()
                        {
                            TableName = "KasaHareket",
                            Data = transWriteHash
                        });

                        // The second row mirrors the first. Say KasaKodu is "K1", Kod is "K2" and
                        // GCKod is "C": the first row is K1/C with Kod K2, and this row is K2/G
                        // with Kod K1.
                        transWriteHash = new Hashtable();
                        // Kod is written as the Kasa code of the mirrored row without any
                        // existence check, because Transfer skips the Kod validation.
                        transWriteHash["@KasaKodu"] = kasa.Kod;
                        transWriteHash["@Tarih"] = kasa.Tarih;
                        transWriteHash["@FisNo"] = kasa.FisNo;
                        // The direction flips, so "G" becomes "C". Any other value becomes "G",
                        // though after validation that can only be "C".
                        transWriteHash["@GCKod"] = kasa.GCKod == "G" ? "C" : "G";                  //GCKod giriş için G çıkış için C olarak tutulmaktadır.
                        transWriteHash["@Tip"] = kasa.Tip;
                        transWriteHash["@Aciklama"] = kasa.Aciklama;
                        transWriteHash["@Tutar"] = kasa.Tutar;
                        transWriteHash["@DovizTip"] = kasa.DovizTip;
                        transWriteHash["@DovizTutar"] = kasa.DovizTutar;
                        transWriteHash["@Kod"] = kasa.KasaKodu;
                        transWriteHash["@PlasiyerKodu"] = kasa.PlasiyerKodu;
                        transWriteHash["@Zaman"] = DateTime.Now;
                        transWriteHash["@EntegreKey"] = newGuidText.ToString();
                        transWriteHash["@ProjeKodu"] = kasa.ProjeKodu;
                        transWriteHash["@KayitTarihi"] = DateTime.Now;
                        transWriteHash["@KayitYapan"] = sModel.KullaniciAdi;
                        transWriteHash["@SirketKodu"] = sModel.SirketKodu;
                        // For a transfer between branches, the receiving row takes the branch from
                        // the request. Otherwise both rows use the session's branch, and the first
                        // row always uses the session's branch.
                        transWriteHash["@SubeKodu"] = kasa.SubelerArasiTransfer ? kasa.SubeKodu : sModel.SubeKodu;

                        insertList.Add(new InsertList()
                        {
                            TableName = "KasaHareket",
                            Data = transWriteHash
                        });
                        // Both mirrored rows go in a single InsertTransaction call, just as in the
                        // Cari and Banka paths.
                        saveResult = mssqlDb.InsertTransaction(sModel, insertList, true);

                        break;
                }

                // A positive count, from the insert or, for Senet and Cek, from the update, is the
                // only thing that signals success.
                if (saveResult > 0)
                    return new SuccessResult("Kayıt yapıldı.");
                else
                    return new ErrorResult("Kayıt yapılamadı. Lütfen verilerinizin doğruluğundan emin olduktann sonra tekrar deneyiniz.");
                #endregion
            }
            catch (Exception ex)
            {
                // The exception itself is wrapped in the response. Validation errors, by contrast,
                // are returned above as field-to-message maps.
                return new ErrorResult(ex);
            }
        }
    }
}
