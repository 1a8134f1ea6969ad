/*
 * Corrects an existing quick-collection slip and the rows tied to it, through a PUT endpoint on
 * the Kasa controller. Before anything is read, the request is checked in this order: model
 * binding, then the token, then the user's permission, then salesperson, project and direction
 * codes. The header row in HizliTahsilat is found by direction, slip number, company and branch.
 * Each payment then looks up its own cash, bank, cheque, note or debt row and queues an update if
 * one exists or an insert if not, and it also queues a CariHareket row. All queued writes go
 * through one MsSQLDatabase instance: InsertTransaction runs first, then UpdateTransaction, then a
 * commit on its shared tr transaction, and finally its cnn connection is closed.
 */
using Britevan.Center.RestApi.Models.Kasa;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System.Web.Http.Description;
using System.Web.WebSockets;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class KasaController : ApiController
    {
        #region HızlıTahsilatDuzelt

        /// <summary>
        /// PUT api/kasa/hizli-tahsilat/{token}/duzelt takes the session token from the path and the
        /// corrected slip from the JSON body. The result is always an IResult: a SuccessResult when
        /// the correction is stored, or an ErrorResult carrying field errors, a message or a caught
        /// exception. ResponseType only tells Web API's description tools which type the response
        /// has.
        /// </summary>
        [HttpPut]
        [Route("api/kasa/hizli-tahsilat/{token}/duzelt")]
        [ResponseType(typeof(Result))]
        public IResult HizliTahsilatDuzelt(string token, [FromBody] HizliTahsilatModel hizliTahsilat)
        {
            // The whole body sits in one try, so any exception from validation helpers, parameter
            // reading, lookups or the transaction calls is turned into an ErrorResult by the catch
            // at the end instead of escaping the controller.
            try
            {
                // Binding and data-annotation errors on HizliTahsilatModel are handled before the
                // token is checked, so a malformed body is rejected without touching the token
                // store or the database.
                if (!ModelState.IsValid)
                {
                    var message = "Model Hata";
                    // Builds a map from each ModelState key to its error messages; keys that bound
                    // without errors still appear, with empty arrays, and the client receives that
                    // whole map.
                    var errors = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    // Despite its name this holds the first non-empty array of messages, not a
                    // key; for example, with Tarih having no errors and FisNo having ["required"],
                    // it picks ["required"], and the message becomes "required" instead of the
                    // generic "Model Hata".
                    var firstKey = errors.Values.FirstOrDefault(q => q.Length > 0);
                    if (firstKey != null)
                    {
                        message = firstKey[0];
                    }

                    // The default "Model Hata" message is kept only when every ModelState entry
                    // had an empty error list.
                    return new ErrorResult(errors, message);
                }

                string tokenHata;
                SecurityModel securityModel;
                // TokenKontrol reports through its out parameters; this method treats a null
                // securityModel as a failed token and returns tokenHata as the error text. On
                // success the model supplies the company, branch, user id and user name used for
                // every later filter and audit column.
                Helper.TokenKontrol(token, out tokenHata, out securityModel);
                if (securityModel == null)
                {
                    return new ErrorResult(true, tokenHata);
                }

                //Yetki Kontrol
                if (!securityModel.Admin)
                {
                    // Admin users skip this check entirely. Every other user needs a permission
                    // record for "Hızlı Tahsilat" with UpdateIslem set. A missing record, returned
                    // as null, is refused the same way as a record that lacks update rights.
                    var yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Hızlı Tahsilat");
                    if (yetki == null || !yetki.UpdateIslem)
                    {
                        return new ErrorResult("Yetkisiz İşlem: Kullanıcının Hızlı Tahsilat güncelleme yetkisi yoktur.");
                    }
                }

                var parametreler = new ParametreIslemleri();
                // GenelParametreOku returns a task and .Result blocks until it completes. The
                // company-and-branch settings read here decide whether salesperson and project
                // codes are mandatory. If the task faults, the exception arrives wrapped and is
                // reported by the outer catch.
                GenelParametreler genel = parametreler.GenelParametreOku(securityModel.SirketKodu, securityModel.SubeKodu).Result;

                //Kontroller
                var errorDic = new Dictionary<string, string[]>();
                // Only the single-letter codes "G" and "C" are accepted; Contains returns false
                // for null as well, so a missing GirisCikisKod is reported like a wrong one.
                var girisCikisKod = new[] { "G", "C" };
                // The salesperson code is checked only when the salesperson feature is enabled. In
                // that case it must be present and must pass PlasiyerKoduKontrol. When the feature
                // is off, any value, including null, is written through unchanged.
                if (genel.PlasiyerUygulamasi)
                {
                    if (string.IsNullOrEmpty(hizliTahsilat.PlasiyerKodu))
                    {
                        errorDic.Add("PlasiyerKodu", new[] { "Plasiyer Kodu boş olamaz." });
                    }
                    else
                    {
                        // The existence check runs only for a non-empty code, so the two messages
                        // for PlasiyerKodu are exclusive and the dictionary never gets the same
                        // key twice.
                        if (!CariIslemler.PlasiyerKoduKontrol(hizliTahsilat.PlasiyerKodu))
                        {
                            errorDic.Add("PlasiyerKodu", new[] { "Hatalı Plasiyer Kodu" });
                        }
                    }
                }
                // Project codes follow the same rule as salesperson codes: they are required and
                // verified through ProjeKoduKontrol only when the project feature is enabled.
                if (genel.ProjeUygulamasi)
                {
                    if (string.IsNullOrEmpty(hizliTahsilat.ProjeKodu))
                    {
                        errorDic.Add("ProjeKodu", new[] { "Proje Kodu boş olamaz." });
                    }
                    else
                    {
                        if (!CariIslemler.ProjeKoduKontrol(hizliTahsilat.ProjeKodu))
                        {
                            errorDic.Add("ProjeKodu", new[] { "Hatalı Proje Kodu" });
                        }
                    }
                }
                // This error key carries a "HizliTahsilat." prefix, unlike the PlasiyerKodu and
                // ProjeKodu keys, so a client that matches errors by key must use it exactly as
                // written here.
                if (!girisCikisKod.Contains(hizliTahsilat.GirisCikisKod))
                {
                    errorDic.Add("HizliTahsilat.GirisCikisKod", new[] { "GirisCikisKod Giriş için 'G' veya Çıkış için 'C' olmalıdır." });
                }
                // All three checks run before this return, so one response can carry errors for
                // the salesperson, the project and the direction together rather than stopping at
                // the first one.
                if (errorDic.Count > 0)
                {
                    return new ErrorResult(errorDic, "Hata");
                }

                // These two lists collect every write this method makes; nothing is written while
                // they are built, so a failure in a lookup before the transaction calls leaves the
                // tables as they were. Each list entry names its table and carries its own column
                // table, and update entries also carry the parameter table used for the matching
                // lookup.
                List<InsertList> insertList = new List<InsertList>();
                List<UpdateList> updateList = new List<UpdateList>();
                // This single MsSQLDatabase instance serves all the lookups and both transaction
                // calls, and its tr and cnn members are used directly at the end, so the same
                // instance has to be kept through the whole method.
                MsSQLDatabase msSQLDatabase = new MsSQLDatabase();
                Hashtable htUpdate = new Hashtable();
                Hashtable htParam = new Hashtable();

                // The header row is identified by direction, slip number, company and branch, so
                // the same FisNo can exist once as a "G" slip and once as a "C" slip without the
                // two being confused.
                htParam["@GirisCikisKod"] = hizliTahsilat.GirisCikisKod;
                htParam["@FisNo"] = hizliTahsilat.FisNo;
                htParam["@SirketKodu"] = securityModel.SirketKodu;
                htParam["@SubeKodu"] = securityModel.SubeKodu;
                // All lookups in this method use WITH(NOLOCK), so they read without waiting on
                // locks held by other sessions and run outside the write transaction opened later.
                string queryPriviel = "SELECT * FROM HizliTahsilat WITH(NOLOCK) WHERE GirisCikisKod = @GirisCikisKod AND FisNo = @FisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                // When no header row matches, nothing is queued and the else branch at the end
                // returns the "not found" error; a correction never creates a new slip.
                DataTable dataTable = msSQLDatabase.GetDataTable(queryPriviel, htParam);
                //Eğer Güncelleme ise
                if (dataTable.Rows.Count > 0)
                {
                    // The current-account code stored before this edit is kept here because the
                    // request may change CariKodu. The CariHareket lookup for each payment must
                    // find the existing ledger rows under the old code and then move them to the
                    // new one.
                    string eskiCariKodu = Convert.ToString(dataTable.Rows[0]["CariKodu"]);
                    htUpdate = new Hashtable();
                    // Only the date part of Tarih is stored, so a body value such as
                    // 2020-05-04T15:30 is written as midnight of that day; the same truncation is
                    // used for every date taken from the slip below.
                    htUpdate["@Tarih"] = hizliTahsilat.Tarih.Date;
                    htUpdate["@CariKodu"] = hizliTahsilat.CariKodu;
                    // The slip total is recomputed from the submitted payments, not taken from the
                    // body; payments of 100 and 50 give 150, and an empty list gives 0. A null
                    // Odemes makes Sum throw, which ends in the outer catch.
                    htUpdate["@ToplamTutar"] = hizliTahsilat.Odemes.Sum(q=>q.Tutar);
                    htUpdate["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                    htUpdate["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                    htUpdate["@DuzeltmeTarihi"] = DateTime.Now;
                    htUpdate["@DuzeltmeYapan"] = securityModel.KullaniciAdi;
                    htUpdate["@KayitAciklama"] = hizliTahsilat.KayitAciklama;
                    htUpdate["@BelgeNo"] = hizliTahsilat.BelgeNo;
                    htUpdate["@ExtraAlfaNumeric1"] = hizliTahsilat.ExtraAlfaNumeric1;
                    htUpdate["@ExtraAlfaNumeric2"] = hizliTahsilat.ExtraAlfaNumeric2;
                    htUpdate["@ExtraNumeric1"] = hizliTahsilat.ExtraNumeric1;
                    htUpdate["@ExtraNumeric2"] = hizliTahsilat.ExtraNumeric2;
                    // The header update reuses htParam, the same table that found the header row,
                    // so it targets that row; later steps give htParam a new table, which leaves
                    // this entry's parameters as they were.
                    updateList.Add(new UpdateList { TableName = "HizliTahsilat", Data = htUpdate, Param = htParam });

                    // hizliTahsilatHareketTuru and hizliTahsilatAciklama are declared outside the
                    // payment loop and reset by each case. A payment whose type matches no case
                    // carries the previous payment's values, or "H" and an empty description for
                    // the first payment, into its CariHareket row.
                    string hizliTahsilatHareketTuru = "H";
                    string hizliTahsilatAciklama = "";

                    // Each payment goes through two steps in order: first its type-specific row or
                    // rows are queued, then exactly one CariHareket entry for the payment. With an
                    // empty Odemes list, only the header update is queued.
                    foreach (var odeme in hizliTahsilat.Odemes)
                    {
                        //Nakit ödeme ise KasaHareket'den bak
                        switch (odeme.OdemeTipi)
                        {
                            case HizliSatisOdemeListModel.HizliOdemeTipi.Nakit:
                                // The cash-box name is used only to build the current-account
                                // description, for example "Nakit" plus a box name of "Merkez"
                                // gives "Nakit Merkez"; the cash movement itself gets the
                                // payment's own record description.
                                string kasaAdi = KasaIslemler.KasaAdiBul(odeme.OdemeKodu);
                                hizliTahsilatHareketTuru = "N";
                                hizliTahsilatAciklama = string.Format("{0} {1}", odeme.OdemeAciklama, kasaAdi);

                                // A cash movement is matched by box code, slip number, fixed Tip
                                // "H", direction, company and branch. The insert branch writes
                                // every one of these columns, so a later correction of the same
                                // slip finds that row again instead of adding a second one.
                                htParam = new Hashtable();
                                htParam["@KasaKodu"] = odeme.OdemeKodu;
                                htParam["@FisNo"] = hizliTahsilat.FisNo;
                                htParam["@Tip"] = "H";
                                htParam["@GCKod"] = hizliTahsilat.GirisCikisKod;
                                htParam["@SirketKodu"] = securityModel.SirketKodu;
                                htParam["@SubeKodu"] = securityModel.SubeKodu;
                                queryPriviel = "SELECT * FROM KasaHareket WITH(NOLOCK) WHERE KasaKodu = @KasaKodu AND FisNo = @FisNo AND Tip = @Tip AND GCKod = @GCKod AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                dataTable = msSQLDatabase.GetDataTable(queryPriviel, htParam);
                                //Update Edilecek Kayıt varsa
                                if (dataTable.Rows.Count > 0)
                                {
                                    htUpdate = new Hashtable();
                                    htUpdate["@Tarih"] = hizliTahsilat.Tarih.Date;
                                    htUpdate["@GCKod"] = hizliTahsilat.GirisCikisKod;
                                    // If the slip has a BelgeNo, it is appended in parentheses to
                                    // the payment's record description: "Tahsilat" with BelgeNo
                                    // "A12" becomes "Tahsilat (A12)"; an empty or null BelgeNo
                                    // leaves the description alone.
                                    htUpdate["@Aciklama"] = !string.IsNullOrEmpty(hizliTahsilat.BelgeNo) ? string.Format("{0} ({1})", odeme.KayitAciklama, hizliTahsilat.BelgeNo) : odeme.KayitAciklama;
                                    htUpdate["@Tutar"] = odeme.Tutar;
                                    htUpdate["@DovizTip"] = odeme.DovizTipi;
                                    htUpdate["@DovizTutar"] = odeme.DovizTutar;
                                    htUpdate["@Kod"] = hizliTahsilat.CariKodu;
                                    htUpdate["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                    htUpdate["@Zaman"] = DateTime.Now;
                                    htUpdate["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                                    htUpdate["@DuzeltmeTarihi"] = DateTime.Now;
                                    htUpdate["@DuzeltmeYapan"] = securityModel.KullaniciAdi;
                                    updateList.Add(new UpdateList { TableName = "KasaHareket", Data = htUpdate, Param = htParam });
                                }
                                else
                                {
                                    // This insert is needed when the slip previously had no cash
                                    // payment on this box, for example when the payment type or
                                    // box code was changed in this edit. Both registration columns
                                    // and company and branch are filled, which the update path
                                    // does not touch.
                                    htUpdate = new Hashtable();
                                    htUpdate["@KasaKodu"] = odeme.OdemeKodu;
                                    htUpdate["@Tarih"] = hizliTahsilat.Tarih.Date;
                                    htUpdate["@FisNo"] = hizliTahsilat.FisNo;
                                    htUpdate["@GCKod"] = hizliTahsilat.GirisCikisKod;
                                    htUpdate["@Tip"] = "H";
                                    htUpdate["@Aciklama"] = !string.IsNullOrEmpty(hizliTahsilat.BelgeNo) ? string.Format("{0} ({1})", odeme.KayitAciklama, hizliTahsilat.BelgeNo) : odeme.KayitAciklama;
                                    htUpdate["@Tutar"] = odeme.Tutar;
                                    htUpdate["@DovizTip"] = odeme.DovizTipi;
                                    htUpdate["@DovizTutar"] = odeme.DovizTutar;
                                    htUpdate["@Kod"] = hizliTahsilat.CariKodu;
                                    htUpdate["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                    htUpdate["@Zaman"] = DateTime.Now;
                                    htUpdate["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                                    htUpdate["@KayitTarihi"] = DateTime.Now;
                                    htUpdate["@KayitYapan"] = securityModel.KullaniciAdi;
                                    htUpdate["@SirketKodu"] = securityModel.SirketKodu;
                                    htUpdate["@SubeKodu"] = securityModel.SubeKodu;
                                    insertList.Add(new InsertList { TableName = "KasaHareket", Data = htUpdate });
                                }
                                break;
                            //Kredi Kart ise BankaHareket'den bak
                            case HizliSatisOdemeListModel.HizliOdemeTipi.Kredi:
                                // A credit-card payment is written to BankaHesapHareket with
                                // HareketTipi 0 and HareketTuru 1, and the account name feeds only
                                // the current-account description, as in the cash case.
                                var hesapAdi = BankaIslemler.BankaHesapAdiBul(odeme.OdemeKodu);
                                hizliTahsilatHareketTuru = "K";
                                hizliTahsilatAciklama = string.Format("{0} {1}", odeme.OdemeAciklama, hesapAdi);

                                htParam = new Hashtable();
                                htParam["@HesapKodu"] = odeme.OdemeKodu;
                                // The direction is mapped to a one-letter side: "G" gives "B" and
                                // anything else gives "A"; validation has already limited the
                                // direction to "G" or "C", so "C" always gives "A". The same
                                // mapping is written into the row so the lookup keeps matching
                                // after an edit.
                                htParam["@BorcAlacak"] = hizliTahsilat.GirisCikisKod == "G" ? "B" : "A";
                                htParam["@HareketTipi"] = 0;
                                htParam["@HareketTuru"] = 1;
                                htParam["@BelgeNo"] = hizliTahsilat.FisNo;
                                htParam["@SirketKodu"] = securityModel.SirketKodu;
                                htParam["@SubeKodu"] = securityModel.SubeKodu;
                                // The slip number is stored in BelgeNo on bank rows, and together
                                // with account, side, HareketTipi and HareketTuru it identifies
                                // the card row for this slip; the bank-transfer case below differs
                                // only by HareketTipi 1.
                                queryPriviel = "SELECT * FROM BankaHesapHareket WITH(NOLOCK) WHERE HesapKodu = @HesapKodu AND BorcAlacak = @BorcAlacak AND HareketTipi = @HareketTipi AND HareketTuru = @HareketTuru AND BelgeNo = @BelgeNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                dataTable = msSQLDatabase.GetDataTable(queryPriviel, htParam);
                                // htUpdate is created once, before the branch here, and then
                                // filled differently by each branch, instead of being created
                                // inside each branch as in the cash case.
                                htUpdate = new Hashtable();
                                if (dataTable.Rows.Count > 0)
                                {
                                    htUpdate["@Tarih"] = hizliTahsilat.Tarih.Date;
                                    htUpdate["@VadeTarihi"] = hizliTahsilat.Tarih.Date;
                                    htUpdate["@BorcAlacak"] = hizliTahsilat.GirisCikisKod == "G" ? "B" : "A";
                                    htUpdate["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                                    htUpdate["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                    htUpdate["@Tutar"] = odeme.Tutar;
                                    htUpdate["@DovizTipi"] = odeme.DovizTipi;
                                    htUpdate["@DovizTutar"] = odeme.DovizTutar;
                                    // On bank rows Aciklama holds the slip's current-account code
                                    // rather than a text description, so changing CariKodu in the
                                    // edit also updates this column.
                                    htUpdate["@Aciklama"] = hizliTahsilat.CariKodu;
                                    htUpdate["@HareketTipi"] = 0;
                                    htUpdate["@HareketTuru"] = 1;
                                    htUpdate["@DuzeltmeTarihi"] = DateTime.Now;
                                    htUpdate["@DuzeltmeYapan"] = securityModel.KullaniciAdi;
                                    updateList.Add(new UpdateList { TableName = "BankaHesapHareket", Data = htUpdate, Param = htParam });
                                }
                                else
                                {
                                    // A new card row receives every column that the lookup filters
                                    // on, with the slip number stored as BelgeNo, so a later
                                    // correction updates it instead of inserting again.
                                    htUpdate["@HesapKodu"] = odeme.OdemeKodu;
                                    htUpdate["@Tarih"] = hizliTahsilat.Tarih.Date;
                                    htUpdate["@VadeTarihi"] = hizliTahsilat.Tarih.Date;
                                    htUpdate["@BorcAlacak"] = hizliTahsilat.GirisCikisKod == "G" ? "B" : "A";
                                    htUpdate["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                                    htUpdate["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                    htUpdate["@Tutar"] = odeme.Tutar;
                                    htUpdate["@DovizTipi"] = odeme.DovizTipi;
                                    htUpdate["@DovizTutar"] = odeme.DovizTutar;
                                    htUpdate["@Aciklama"] = hizliTahsilat.CariKodu;
                                    htUpdate["@BelgeNo"] = hizliTahsilat.FisNo;
                                    htUpdate["@HareketTipi"] = 0;
                                    htUpdate["@HareketTuru"] = 1;
                                    htUpdate["@KayitTarihi"] = DateTime.Now;
                                    htUpdate["@KayitYapan"] = securityModel.KullaniciAdi;
                                    htUpdate["@SirketKodu"] = securityModel.SirketKodu;
                                    htUpdate["@SubeKodu"] = securityModel.SubeKodu;
                                    insertList.Add(new InsertList { TableName = "BankaHesapHareket", Data = htUpdate });
                                }
                                break;
                            //Çek Giriş ise Çekten bak
                            case HizliSatisOdemeListModel.HizliOdemeTipi.Cek:
                                // The current-account row for a cheque payment is built from
                                // OdemeAciklama alone, with no account or box name added, and the
                                // same holds for notes and debt cheques and notes below.
                                hizliTahsilatHareketTuru = "C";
                                hizliTahsilatAciklama = odeme.OdemeAciklama;
                                // Each cheque of the payment is handled separately; a null Cekler
                                // list makes foreach throw, which ends in the outer catch.
                                foreach (var cekSenetDTO in odeme.Cekler)
                                {
                                    // The location code decides which row is searched for: 'P'
                                    // cheques are looked up by cheque number together with this
                                    // slip's number, while any other value looks up the cheque by
                                    // its number alone, since such a cheque may already carry a
                                    // different slip's link.
                                    if (cekSenetDTO.Yeri == 'P') //Portföyde
                                    {
                                        htParam = new Hashtable();
                                        htParam["@CekNo"] = cekSenetDTO.CekNo;
                                        htParam["@HizliTahsilatFisNo"] = hizliTahsilat.FisNo;
                                        htParam["@SirketKodu"] = securityModel.SirketKodu;
                                        htParam["@SubeKodu"] = securityModel.SubeKodu;
                                        // A portfolio cheque is matched by cheque number, slip
                                        // number, company and branch; the insert branch sets
                                        // HizliTahsilatFisNo, so a newly added cheque is found and
                                        // updated when the slip is corrected again.
                                        queryPriviel = "SELECT * FROM Cek WITH(NOLOCK) WHERE CekNo = @CekNo AND HizliTahsilatFisNo = @HizliTahsilatFisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        var portfoyCekVeri = msSQLDatabase.GetDataTable(queryPriviel, htParam);

                                        htUpdate = new Hashtable();
                                        if (portfoyCekVeri.Rows.Count > 0)
                                        {
                                            htUpdate["@GirisTarihi"] = cekSenetDTO.GirisTarihi;
                                            htUpdate["@VadeTarihi"] = cekSenetDTO.VadeTarihi;
                                            htUpdate["@OdemeTarihi"] = cekSenetDTO.OdemeTarihi;
                                            htUpdate["@VerenKod"] = cekSenetDTO.VerenKod;
                                            htUpdate["@AsilBorclu"] = cekSenetDTO.AsilBorclu;
                                            // SonDurum and Yeri are char values on the DTO;
                                            // Convert.ToString turns each into a one-character
                                            // string before it is stored.
                                            htUpdate["@SonDurum"] = Convert.ToString(cekSenetDTO.SonDurum);
                                            htUpdate["@Yeri"] = Convert.ToString(cekSenetDTO.Yeri);
                                            htUpdate["@Tutar"] = cekSenetDTO.Tutar;
                                            htUpdate["@AlindiBodroNo"] = cekSenetDTO.AlindiBodroNo;
                                            htUpdate["@CekSeri"] = cekSenetDTO.CekSeri;
                                            htUpdate["@PlasiyerKodu"] = cekSenetDTO.PlasiyerKodu;
                                            htUpdate["@ProjeKodu"] = cekSenetDTO.ProjeKodu;
                                            htUpdate["@CekIl"] = cekSenetDTO.CekIl;
                                            htUpdate["@CekIlce"] = cekSenetDTO.CekIlce;
                                            htUpdate["@CekSube"] = cekSenetDTO.CekSube;
                                            htUpdate["@Iban"] = cekSenetDTO.Iban;
                                            htUpdate["@Aciklama1"] = cekSenetDTO.Aciklama1;
                                            htUpdate["@Aciklama2"] = cekSenetDTO.Aciklama2;
                                            htUpdate["@Aciklama3"] = cekSenetDTO.Aciklama3;
                                            htUpdate["@DuzeltmeTarihi"] = DateTime.Now;
                                            htUpdate["@DuzeltmeYapan"] = securityModel.KullaniciAdi;
                                            updateList.Add(new UpdateList { TableName = "Cek", Data = htUpdate, Param = htParam });
                                        }
                                        else
                                        {
                                            // The insert fills the same cheque columns as the
                                            // update and adds the identifying cheque number, the
                                            // link back to this slip, registration columns,
                                            // company and branch.
                                            htUpdate["@CekNo"] = cekSenetDTO.CekNo;
                                            htUpdate["@GirisTarihi"] = cekSenetDTO.GirisTarihi;
                                            htUpdate["@VadeTarihi"] = cekSenetDTO.VadeTarihi;
                                            htUpdate["@OdemeTarihi"] = cekSenetDTO.OdemeTarihi;
                                            htUpdate["@VerenKod"] = cekSenetDTO.VerenKod;
                                            htUpdate["@AsilBorclu"] = cekSenetDTO.AsilBorclu;
                                            htUpdate["@SonDurum"] = Convert.ToString(cekSenetDTO.SonDurum);
                                            htUpdate["@Yeri"] = Convert.ToString(cekSenetDTO.Yeri);
                                            htUpdate["@Tutar"] = cekSenetDTO.Tutar;
                                            htUpdate["@AlindiBodroNo"] = cekSenetDTO.AlindiBodroNo;
                                            htUpdate["@CekSeri"] = cekSenetDTO.CekSeri;
                                            htUpdate["@PlasiyerKodu"] = cekSenetDTO.PlasiyerKodu;
                                            htUpdate["@ProjeKodu"] = cekSenetDTO.ProjeKodu;
                                            htUpdate["@CekIl"] = cekSenetDTO.CekIl;
                                            htUpdate["@CekIlce"] = cekSenetDTO.CekIlce;
                                            htUpdate["@CekSube"] = cekSenetDTO.CekSube;
                                            htUpdate["@Iban"] = cekSenetDTO.Iban;
                                            htUpdate["@Aciklama1"] = cekSenetDTO.Aciklama1;
                                            htUpdate["@Aciklama2"] = cekSenetDTO.Aciklama2;
                                            htUpdate["@Aciklama3"] = cekSenetDTO.Aciklama3;
                                            htUpdate["@HizliTahsilatFisNo"] = hizliTahsilat.FisNo;
                                            htUpdate["@KayitTarihi"] = DateTime.Now;
                                            htUpdate["@KayitYapan"] = securityModel.KullaniciAdi;
                                            htUpdate["@SirketKodu"] = securityModel.SirketKodu;
                                            htUpdate["@SubeKodu"] = securityModel.SubeKodu;
                                            insertList.Add(new InsertList { TableName = "Cek", Data = htUpdate });
                                        }
                                    }
                                    else
                                    {
                                        //Portföyde değilse verildi fişine uğramıştır o yüzden kontrol edip Verildi alanlarını güncelliyelim
                                        htParam = new Hashtable();
                                        // A cheque outside the portfolio is looked up only by
                                        // number, company and branch, not by slip, so the same
                                        // cheque number in another slip of this company and branch
                                        // would also match this lookup.
                                        htParam["@CekNo"] = cekSenetDTO.CekNo;
                                        htParam["@SirketKodu"] = securityModel.SirketKodu;
                                        htParam["@SubeKodu"] = securityModel.SubeKodu;
                                        queryPriviel = "SELECT * FROM Cek WITH(NOLOCK) WHERE CekNo = @CekNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        var verildiCekVeri = msSQLDatabase.GetDataTable(queryPriviel, htParam);
                                        htUpdate = new Hashtable();
                                        // A non-portfolio cheque is only updated, never inserted,
                                        // so when no row is found for it nothing at all is queued
                                        // for that cheque. Its slip number goes into
                                        // VerildiHizliTahsilatNo, while HizliTahsilatFisNo is left
                                        // unchanged.
                                        if (verildiCekVeri.Rows.Count > 0)
                                        {
                                            htUpdate["@GirisTarihi"] = cekSenetDTO.GirisTarihi;
                                            htUpdate["@VadeTarihi"] = cekSenetDTO.VadeTarihi;
                                            htUpdate["@OdemeTarihi"] = cekSenetDTO.OdemeTarihi;
                                            htUpdate["@VerenKod"] = cekSenetDTO.VerenKod;
                                            // Unlike the portfolio case, this update also writes
                                            // the issued-side fields VerilenKod, CikisTarihi and
                                            // VerildiBodroNo from the DTO.
                                            htUpdate["@VerilenKod"] = cekSenetDTO.VerilenKod;
                                            htUpdate["@AsilBorclu"] = cekSenetDTO.AsilBorclu;
                                            htUpdate["@CikisTarihi"] = cekSenetDTO.CikisTarihi;
                                            htUpdate["@SonDurum"] = Convert.ToString(cekSenetDTO.SonDurum);
                                            htUpdate["@Yeri"] = Convert.ToString(cekSenetDTO.Yeri);
                                            htUpdate["@Tutar"] = cekSenetDTO.Tutar;
                                            htUpdate["@AlindiBodroNo"] = cekSenetDTO.AlindiBodroNo;
                                            htUpdate["@VerildiBodroNo"] = cekSenetDTO.VerildiBodroNo;
                                            htUpdate["@CekSeri"] = cekSenetDTO.CekSeri;
                                            htUpdate["@PlasiyerKodu"] = cekSenetDTO.PlasiyerKodu;
                                            htUpdate["@ProjeKodu"] = cekSenetDTO.ProjeKodu;
                                            htUpdate["@CekIl"] = cekSenetDTO.CekIl;
                                            htUpdate["@CekIlce"] = cekSenetDTO.CekIlce;
                                            htUpdate["@CekSube"] = cekSenetDTO.CekSube;
                                            htUpdate["@Iban"] = cekSenetDTO.Iban;
                                            htUpdate["@Aciklama1"] = cekSenetDTO.Aciklama1;
                                            htUpdate["@Aciklama2"] = cekSenetDTO.Aciklama2;
                                            htUpdate["@Aciklama3"] = cekSenetDTO.Aciklama3;
                                            htUpdate["@VerildiHizliTahsilatNo"] = hizliTahsilat.FisNo;
                                            htUpdate["@DuzeltmeTarihi"] = DateTime.Now;
                                            htUpdate["@DuzeltmeYapan"] = securityModel.KullaniciAdi;
                                            updateList.Add(new UpdateList { TableName = "Cek", Data = htUpdate, Param = htParam });
                                        }
                                    }
                                }
                                break;
                            //Senet Giriş ise Senetten bak
                            case HizliSatisOdemeListModel.HizliOdemeTipi.Senet:
                                hizliTahsilatHareketTuru = "S";
                                hizliTahsilatAciklama = odeme.OdemeAciklama;
                                // Notes follow the cheque logic with the Senet table; a null
                                // Senetler list makes foreach throw, which ends in the outer
                                // catch.
                                foreach (var senetDTO in odeme.Senetler)
                                {
                                    if (senetDTO.Yeri == 'P') //Portföyde
                                    {
                                        htParam = new Hashtable();
                                        // Note objects carry the cheque-named fields, so SenetNo
                                        // is filled from CekNo, and SenetSeri, SenetIl, SenetIlce
                                        // and SenetSube are filled from CekSeri, CekIl, CekIlce
                                        // and CekSube.
                                        htParam["@SenetNo"] = senetDTO.CekNo;
                                        htParam["@HizliTahsilatFisNo"] = hizliTahsilat.FisNo;
                                        htParam["@SirketKodu"] = securityModel.SirketKodu;
                                        htParam["@SubeKodu"] = securityModel.SubeKodu;
                                        // A portfolio note is matched by note number, slip number,
                                        // company and branch, the same key the insert branch
                                        // writes, so repeated corrections of the same slip keep
                                        // updating one row.
                                        queryPriviel = "SELECT * FROM Senet WITH(NOLOCK) WHERE SenetNo = @SenetNo AND HizliTahsilatFisNo = @HizliTahsilatFisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        var portfoySenetVeri = msSQLDatabase.GetDataTable(queryPriviel, htParam);

                                        htUpdate = new Hashtable();
                                        if (portfoySenetVeri.Rows.Count > 0)
                                        {
                                            htUpdate["@GirisTarihi"] = senetDTO.GirisTarihi;
                                            htUpdate["@VadeTarihi"] = senetDTO.VadeTarihi;
                                            htUpdate["@OdemeTarihi"] = senetDTO.OdemeTarihi;
                                            htUpdate["@VerenKod"] = senetDTO.VerenKod;
                                            htUpdate["@AsilBorclu"] = senetDTO.AsilBorclu;
                                            htUpdate["@SonDurum"] = Convert.ToString(senetDTO.SonDurum);
                                            htUpdate["@Yeri"] = Convert.ToString(senetDTO.Yeri);
                                            htUpdate["@Tutar"] = senetDTO.Tutar;
                                            htUpdate["@AlindiBodroNo"] = senetDTO.AlindiBodroNo;
                                            htUpdate["@SenetSeri"] = senetDTO.CekSeri;
                                            htUpdate["@PlasiyerKodu"] = senetDTO.PlasiyerKodu;
                                            htUpdate["@ProjeKodu"] = senetDTO.ProjeKodu;
                                            htUpdate["@SenetIl"] = senetDTO.CekIl;
                                            htUpdate["@SenetIlce"] = senetDTO.CekIlce;
                                            htUpdate["@SenetSube"] = senetDTO.CekSube;
                                            htUpdate["@Iban"] = senetDTO.Iban;
                                            htUpdate["@Aciklama1"] = senetDTO.Aciklama1;
                                            htUpdate["@Aciklama2"] = senetDTO.Aciklama2;
                                            htUpdate["@Aciklama3"] = senetDTO.Aciklama3;
                                            htUpdate["@DuzeltmeTarihi"] = DateTime.Now;
                                            htUpdate["@DuzeltmeYapan"] = securityModel.KullaniciAdi;
                                            updateList.Add(new UpdateList { TableName = "Senet", Data = htUpdate, Param = htParam });
                                        }
                                        else
                                        {
                                            // The insert mirrors the update and adds the
                                            // identifying note number, the link to this slip,
                                            // registration columns, company and branch.
                                            htUpdate["@SenetNo"] = senetDTO.CekNo;
                                            htUpdate["@GirisTarihi"] = senetDTO.GirisTarihi;
                                            htUpdate["@VadeTarihi"] = senetDTO.VadeTarihi;
                                            htUpdate["@OdemeTarihi"] = senetDTO.OdemeTarihi;
                                            htUpdate["@VerenKod"] = senetDTO.VerenKod;
                                            htUpdate["@AsilBorclu"] = senetDTO.AsilBorclu;
                                            htUpdate["@SonDurum"] = Convert.ToString(senetDTO.SonDurum);
                                            htUpdate["@Yeri"] = Convert.ToString(senetDTO.Yeri);
                                            htUpdate["@Tutar"] = senetDTO.Tutar;
                                            htUpdate["@AlindiBodroNo"] = senetDTO.AlindiBodroNo;
                                            htUpdate["@SenetSeri"] = senetDTO.CekSeri;
                                            htUpdate["@PlasiyerKodu"] = senetDTO.PlasiyerKodu;
                                            htUpdate["@ProjeKodu"] = senetDTO.ProjeKodu;
                                            htUpdate["@SenetIl"] = senetDTO.CekIl;
                                            htUpdate["@SenetIlce"] = senetDTO.CekIlce;
                                            htUpdate["@SenetSube"] = senetDTO.CekSube;
                                            htUpdate["@Iban"] = senetDTO.Iban;
                                            htUpdate["@Aciklama1"] = senetDTO.Aciklama1;
                                            htUpdate["@Aciklama2"] = senetDTO.Aciklama2;
                                            htUpdate["@Aciklama3"] = senetDTO.Aciklama3;
                                            htUpdate["@HizliTahsilatFisNo"] = hizliTahsilat.FisNo;
                                            htUpdate["@KayitTarihi"] = DateTime.Now;
                                            htUpdate["@KayitYapan"] = securityModel.KullaniciAdi;
                                            htUpdate["@SirketKodu"] = securityModel.SirketKodu;
                                            htUpdate["@SubeKodu"] = securityModel.SubeKodu;
                                            insertList.Add(new InsertList { TableName = "Senet", Data = htUpdate });
                                        }
                                    }
                                    else
                                    {
                                        //Portföyde değilse verildi fişine uğramıştır o yüzden kontrol edip Verildi alanlarını güncelliyelim
                                        htParam = new Hashtable();
                                        // As with cheques, a note outside the portfolio is
                                        // searched only by number, company and branch and is
                                        // updated only if found; an unmatched one adds nothing to
                                        // either list.
                                        htParam["@SenetNo"] = senetDTO.CekNo;
                                        htParam["@SirketKodu"] = securityModel.SirketKodu;
                                        htParam["@SubeKodu"] = securityModel.SubeKodu;
                                        queryPriviel = "SELECT * FROM Senet WITH(NOLOCK) WHERE SenetNo = @SenetNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        var verildiCekVeri = msSQLDatabase.GetDataTable(queryPriviel, htParam);
                                        htUpdate = new Hashtable();
                                        if (verildiCekVeri.Rows.Count > 0)
                                        {
                                            htUpdate["@GirisTarihi"] = senetDTO.GirisTarihi;
                                            htUpdate["@VadeTarihi"] = senetDTO.VadeTarihi;
                                            htUpdate["@OdemeTarihi"] = senetDTO.OdemeTarihi;
                                            htUpdate["@CikisTarihi"] = senetDTO.CikisTarihi;
                                            htUpdate["@VerenKod"] = senetDTO.VerenKod;
                                            htUpdate["@VerilenKod"] = senetDTO.VerilenKod;
                                            htUpdate["@AsilBorclu"] = senetDTO.AsilBorclu;
                                            htUpdate["@SonDurum"] = Convert.ToString(senetDTO.SonDurum);
                                            htUpdate["@Yeri"] = Convert.ToString(senetDTO.Yeri);
                                            htUpdate["@Tutar"] = senetDTO.Tutar;
                                            htUpdate["@AlindiBodroNo"] = senetDTO.AlindiBodroNo;
                                            htUpdate["@VerildiBodroNo"] = senetDTO.VerildiBodroNo;
                                            htUpdate["@SenetSeri"] = senetDTO.CekSeri;
                                            htUpdate["@PlasiyerKodu"] = senetDTO.PlasiyerKodu;
                                            htUpdate["@ProjeKodu"] = senetDTO.ProjeKodu;
                                            htUpdate["@SenetIl"] = senetDTO.CekIl;
                                            htUpdate["@SenetIlce"] = senetDTO.CekIlce;
                                            htUpdate["@SenetSube"] = senetDTO.CekSube;
                                            htUpdate["@Iban"] = senetDTO.Iban;
                                            htUpdate["@Aciklama1"] = senetDTO.Aciklama1;
                                            htUpdate["@Aciklama2"] = senetDTO.Aciklama2;
                                            htUpdate["@Aciklama3"] = senetDTO.Aciklama3;
                                            // The slip number is written to VerildiHizliTahsilatNo
                                            // on the note, leaving the note's HizliTahsilatFisNo
                                            // as it was.
                                            htUpdate["@VerildiHizliTahsilatNo"] = hizliTahsilat.FisNo;
                                            htUpdate["@DuzeltmeTarihi"] = DateTime.Now;
                                            htUpdate["@DuzeltmeYapan"] = securityModel.KullaniciAdi;
                                            updateList.Add(new UpdateList { TableName = "Senet", Data = htUpdate, Param = htParam });
                                        }
                                    }
                                }
                                break;
                            //Banka ise BankaHareket'den bak
                            case HizliSatisOdemeListModel.HizliOdemeTipi.Banka:
                                // A bank-transfer payment uses the same BankaHesapHareket logic as
                                // a card payment, with HareketTipi 1 instead of 0, so a card row
                                // and a transfer row for one account and slip stay apart.
                                var bankaHesapAdi = BankaIslemler.BankaHesapAdiBul(odeme.OdemeKodu);
                                hizliTahsilatHareketTuru = "X";
                                hizliTahsilatAciklama = string.Format("{0} {1}", odeme.OdemeAciklama, bankaHesapAdi);

                                htParam = new Hashtable();
                                htParam["@HesapKodu"] = odeme.OdemeKodu;
                                htParam["@BorcAlacak"] = hizliTahsilat.GirisCikisKod == "G" ? "B" : "A";
                                // HareketTipi must be 1 both in this lookup and in the written
                                // columns; if the two differed, the next correction would not find
                                // the row and would insert another one.
                                htParam["@HareketTipi"] = 1;
                                htParam["@HareketTuru"] = 1;
                                htParam["@BelgeNo"] = hizliTahsilat.FisNo;
                                htParam["@SirketKodu"] = securityModel.SirketKodu;
                                htParam["@SubeKodu"] = securityModel.SubeKodu;
                                queryPriviel = "SELECT * FROM BankaHesapHareket WITH(NOLOCK) WHERE HesapKodu = @HesapKodu AND BorcAlacak = @BorcAlacak AND HareketTipi = @HareketTipi AND HareketTuru = @HareketTuru AND BelgeNo = @BelgeNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                dataTable = msSQLDatabase.GetDataTable(queryPriviel, htParam);
                                htUpdate = new Hashtable();
                                if (dataTable.Rows.Count > 0)
                                {
                                    htUpdate["@Tarih"] = hizliTahsilat.Tarih.Date;
                                    htUpdate["@VadeTarihi"] = hizliTahsilat.Tarih.Date;
                                    htUpdate["@BorcAlacak"] = hizliTahsilat.GirisCikisKod == "G" ? "B" : "A";
                                    htUpdate["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                                    htUpdate["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                    htUpdate["@Tutar"] = odeme.Tutar;
                                    htUpdate["@DovizTipi"] = odeme.DovizTipi;
                                    htUpdate["@DovizTutar"] = odeme.DovizTutar;
                                    htUpdate["@Aciklama"] = hizliTahsilat.CariKodu;
                                    htUpdate["@HareketTipi"] = 1;
                                    htUpdate["@HareketTuru"] = 1;
                                    htUpdate["@DuzeltmeTarihi"] = DateTime.Now;
                                    htUpdate["@DuzeltmeYapan"] = securityModel.KullaniciAdi;
                                    updateList.Add(new UpdateList { TableName = "BankaHesapHareket", Data = htUpdate, Param = htParam });
                                }
                                else
                                {
                                    // A new transfer row stores the slip number in BelgeNo and all
                                    // other lookup columns, matching the lookup above for later
                                    // edits.
                                    htUpdate["@HesapKodu"] = odeme.OdemeKodu;
                                    htUpdate["@Tarih"] = hizliTahsilat.Tarih.Date;
                                    htUpdate["@VadeTarihi"] = hizliTahsilat.Tarih.Date;
                                    htUpdate["@BorcAlacak"] = hizliTahsilat.GirisCikisKod == "G" ? "B" : "A";
                                    htUpdate["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                                    htUpdate["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                    htUpdate["@Tutar"] = odeme.Tutar;
                                    htUpdate["@DovizTipi"] = odeme.DovizTipi;
                                    htUpdate["@DovizTutar"] = odeme.DovizTutar;
                                    htUpdate["@Aciklama"] = hizliTahsilat.CariKodu;
                                    htUpdate["@BelgeNo"] = hizliTahsilat.FisNo;
                                    htUpdate["@HareketTipi"] = 1;
                                    htUpdate["@HareketTuru"] = 1;
                                    htUpdate["@KayitTarihi"] = DateTime.Now;
                                    htUpdate["@KayitYapan"] = securityModel.KullaniciAdi;
                                    htUpdate["@SirketKodu"] = securityModel.SirketKodu;
                                    htUpdate["@SubeKodu"] = securityModel.SubeKodu;
                                    insertList.Add(new InsertList { TableName = "BankaHesapHareket", Data = htUpdate });
                                }
                                break;
                            //Borç Çek Giriş ise BorcCek Tablosundan bak
                            case HizliSatisOdemeListModel.HizliOdemeTipi.BorcCek:
                                hizliTahsilatHareketTuru = "R";
                                hizliTahsilatAciklama = odeme.OdemeAciklama;
                                // Each debt cheque is matched by cheque number and this slip's
                                // number in BorcCek, with no location-based branching; a null
                                // BorcCekler list makes foreach throw, which ends in the outer
                                // catch.
                                foreach (var borcCek in odeme.BorcCekler)
                                {
                                    htParam = new Hashtable();
                                    htParam["@CekNo"] = borcCek.CekNo;
                                    htParam["@HizliTahsilatFisNo"] = hizliTahsilat.FisNo;
                                    htParam["@SirketKodu"] = securityModel.SirketKodu;
                                    htParam["@SubeKodu"] = securityModel.SubeKodu;
                                    queryPriviel = "SELECT * FROM BorcCek WITH(NOLOCK) WHERE CekNo = @CekNo AND HizliTahsilatFisNo = @HizliTahsilatFisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                    var verildiBorcCekVeri = msSQLDatabase.GetDataTable(queryPriviel, htParam);
                                    htUpdate = new Hashtable();
                                    if (verildiBorcCekVeri.Rows.Count > 0)
                                    {
                                        // SonDurum and Yeri are not taken from the request for
                                        // debt cheques; every update and insert here writes the
                                        // fixed "B" and "C" values, whatever the client sent.
                                        htUpdate["@CikisTarihi"] = borcCek.CikisTarihi;
                                        htUpdate["@VadeTarihi"] = borcCek.VadeTarihi;
                                        htUpdate["@OdemeTarihi"] = borcCek.OdemeTarihi;
                                        htUpdate["@VerilenKodu"] = borcCek.VerilenKodu;
                                        htUpdate["@SonDurum"] = "B"; //Borç Çek Girişte Sıfır hareketi onaylanmıştır o yüzden Borçlu dan
                                        htUpdate["@Yeri"] = "C"; //Borç Çek Girişte Sıfır hareketi kasaya çıkmıştır o yüzden Cari'den
                                        htUpdate["@Tutar"] = borcCek.Tutar;
                                        htUpdate["@VerildiBodroNo"] = borcCek.VerildiBodroNo;
                                        htUpdate["@HesapNo"] = borcCek.HesapNo;
                                        htUpdate["@SeriNo"] = borcCek.SeriNo;
                                        htUpdate["@PlasiyerKodu"] = borcCek.PlasiyerKodu;
                                        htUpdate["@ProjeKodu"] = borcCek.ProjeKodu;
                                        htUpdate["@CekBanka"] = borcCek.CekBanka;
                                        htUpdate["@Iban"] = borcCek.Iban;
                                        htUpdate["@Aciklama1"] = borcCek.Aciklama1;
                                        htUpdate["@Aciklama2"] = borcCek.Aciklama2;
                                        htUpdate["@Aciklama3"] = borcCek.Aciklama3;
                                        htUpdate["@DuzeltmeTarihi"] = DateTime.Now;
                                        htUpdate["@DuzeltmeYapan"] = securityModel.KullaniciAdi;
                                        updateList.Add(new UpdateList { TableName = "BorcCek", Data = htUpdate, Param = htParam });
                                    }
                                    else
                                    {
                                        // A debt cheque not yet linked to this slip is inserted
                                        // with its number, the slip link, registration columns,
                                        // company and branch, so the lookup above matches it on
                                        // the next correction.
                                        htUpdate["@CekNo"] = borcCek.CekNo;
                                        htUpdate["@CikisTarihi"] = borcCek.CikisTarihi;
                                        htUpdate["@VadeTarihi"] = borcCek.VadeTarihi;
                                        htUpdate["@OdemeTarihi"] = borcCek.OdemeTarihi;
                                        htUpdate["@VerildiBodroNo"] = borcCek.VerildiBodroNo;
                                        htUpdate["@CekBanka"] = borcCek.CekBanka;
                                        htUpdate["@Yeri"] = "C"; //Borç Çek Girişte Sıfır hareketi kasaya çıkmıştır o yüzden Cari'den
                                        htUpdate["@SonDurum"] = "B"; //Borç Çek Girişte Sıfır hareketi onaylanmıştır o yüzden Borçlu dan
                                        htUpdate["@HesapNo"] = borcCek.HesapNo;
                                        htUpdate["@Iban"] = borcCek.Iban;
                                        htUpdate["@Tutar"] = borcCek.Tutar;
                                        htUpdate["@VerilenKodu"] = borcCek.VerilenKodu;
                                        htUpdate["@PlasiyerKodu"] = borcCek.PlasiyerKodu;
                                        htUpdate["@ProjeKodu"] = borcCek.ProjeKodu;
                                        htUpdate["@SeriNo"] = borcCek.SeriNo;
                                        htUpdate["@Aciklama1"] = borcCek.Aciklama1;
                                        htUpdate["@Aciklama2"] = borcCek.Aciklama2;
                                        htUpdate["@Aciklama3"] = borcCek.Aciklama3;
                                        htUpdate["@HizliTahsilatFisNo"] = hizliTahsilat.FisNo;
                                        htUpdate["@KayitTarihi"] = DateTime.Now;
                                        htUpdate["@KayitYapan"] = securityModel.KullaniciAdi;
                                        htUpdate["@SirketKodu"] = securityModel.SirketKodu;
                                        htUpdate["@SubeKodu"] = securityModel.SubeKodu;
                                        insertList.Add(new InsertList { TableName = "BorcCek", Data = htUpdate });
                                    }
                                }
                                break;
                            //Borç Senet Giriş ise BorcSenet Tablosundan bak
                            case HizliSatisOdemeListModel.HizliOdemeTipi.BorcSenet:
                                hizliTahsilatHareketTuru = "T";
                                hizliTahsilatAciklama = odeme.OdemeAciklama;
                                // Debt notes use the BorcSenet table and SenetNo, the note's own
                                // number field, unlike ordinary notes, which are keyed by CekNo; a
                                // null BorcSenetler list makes foreach throw, which ends in the
                                // outer catch.
                                foreach (var borcSenet in odeme.BorcSenetler)
                                {
                                    htParam = new Hashtable();
                                    htParam["@SenetNo"] = borcSenet.SenetNo;
                                    htParam["@HizliTahsilatFisNo"] = hizliTahsilat.FisNo;
                                    htParam["@SirketKodu"] = securityModel.SirketKodu;
                                    htParam["@SubeKodu"] = securityModel.SubeKodu;
                                    queryPriviel = "SELECT * FROM BorcSenet WITH(NOLOCK) WHERE SenetNo = @SenetNo AND HizliTahsilatFisNo = @HizliTahsilatFisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                    var verildiBorcSenetVeri = msSQLDatabase.GetDataTable(queryPriviel, htParam);
                                    htUpdate = new Hashtable();
                                    if (verildiBorcSenetVeri.Rows.Count > 0)
                                    {
                                        htUpdate["@CikisTarihi"] = borcSenet.CikisTarihi;
                                        htUpdate["@VadeTarihi"] = borcSenet.VadeTarihi;
                                        htUpdate["@OdemeTarihi"] = borcSenet.OdemeTarihi;
                                        htUpdate["@VerildiBodroNo"] = borcSenet.VerildiBodroNo;
                                        // SenetYeri comes from the request, while Yeri and
                                        // SonDurum are fixed to "C" and "B" as for debt cheques.
                                        htUpdate["@SenetYeri"] = borcSenet.SenetYeri;
                                        htUpdate["@Yeri"] = "C"; //Borç Senet Girişte Sıfır hareketi kasaya çıkmıştır o yüzden Cari'den
                                        htUpdate["@SonDurum"] = "B"; //Borç Senet Girişte Sıfır hareketi onaylanmıştır o yüzden Borçlu dan
                                        htUpdate["@VerilenKodu"] = borcSenet.VerilenKodu;
                                        htUpdate["@PlasiyerKodu"] = borcSenet.PlasiyerKodu;
                                        htUpdate["@ProjeKodu"] = borcSenet.ProjeKodu;
                                        htUpdate["@Tutar"] = borcSenet.Tutar;
                                        htUpdate["@Aciklama1"] = borcSenet.Aciklama1;
                                        htUpdate["@Aciklama2"] = borcSenet.Aciklama2;
                                        htUpdate["@Aciklama3"] = borcSenet.Aciklama3;
                                        htUpdate["@DuzeltmeTarihi"] = DateTime.Now;
                                        htUpdate["@DuzeltmeYapan"] = securityModel.KullaniciAdi;
                                        updateList.Add(new UpdateList { TableName = "BorcSenet", Data = htUpdate, Param = htParam });
                                    }
                                    else
                                    {
                                        // The insert writes the note number and slip link that the
                                        // lookup filters on, plus registration columns, company
                                        // and branch.
                                        htUpdate["@SenetNo"] = borcSenet.SenetNo;
                                        htUpdate["@CikisTarihi"] = borcSenet.CikisTarihi;
                                        htUpdate["@VadeTarihi"] = borcSenet.VadeTarihi;
                                        htUpdate["@OdemeTarihi"] = borcSenet.OdemeTarihi;
                                        htUpdate["@VerildiBodroNo"] = borcSenet.VerildiBodroNo;
                                        htUpdate["@SenetYeri"] = borcSenet.SenetYeri;
                                        htUpdate["@Yeri"] = "C"; //Borç Senet Girişte Sıfır hareketi kasaya çıkmıştır o yüzden Cari'den
                                        htUpdate["@SonDurum"] = "B"; //Borç Senet Girişte Sıfır hareketi onaylanmıştır o yüzden Borçlu dan
                                        htUpdate["@Tutar"] = borcSenet.Tutar;
                                        htUpdate["@VerilenKodu"] = borcSenet.VerilenKodu;
                                        htUpdate["@PlasiyerKodu"] = borcSenet.PlasiyerKodu;
                                        htUpdate["@ProjeKodu"] = borcSenet.ProjeKodu;
                                        htUpdate["@Aciklama1"] = borcSenet.Aciklama1;
                                        htUpdate["@Aciklama2"] = borcSenet.Aciklama2;
                                        htUpdate["@Aciklama3"] = borcSenet.Aciklama3;
                                        htUpdate["@HizliTahsilatFisNo"] = hizliTahsilat.FisNo;
                                        htUpdate["@KayitTarihi"] = DateTime.Now;
                                        htUpdate["@KayitYapan"] = securityModel.KullaniciAdi;
                                        htUpdate["@SirketKodu"] = securityModel.SirketKodu;
                                        htUpdate["@SubeKodu"] = securityModel.SubeKodu;
                                        insertList.Add(new InsertList { TableName = "BorcSenet", Data = htUpdate });
                                    }
                                }
                                break;
                        }

                        //Sırası ile Ödemede bulunan her para birimi için Cari Hareketlerde güncelleme yapıyor
                        htParam = new Hashtable();
                        // The current-account row for a payment is identified by slip number as
                        // BelgeNo, the payment-type letter, the payment code, the old
                        // current-account code, company and branch, plus a zero on the side that
                        // does not carry the amount.
                        htParam["@BelgeNo"] = hizliTahsilat.FisNo;
                        htParam["@HareketTuru"] = hizliTahsilatHareketTuru;
                        htParam["@OdemeKodu"] = odeme.OdemeKodu;
                        // Filtering on the old code is what lets a change of CariKodu move the
                        // existing ledger row instead of leaving it behind; the update then writes
                        // the new code into the row.
                        htParam["@CariKodu"] = eskiCariKodu;
                        htParam["@SirketKodu"] = securityModel.SirketKodu;
                        htParam["@SubeKodu"] = securityModel.SubeKodu;
                        var ayir = "";
                        // For a "G" slip the row searched for has Borc = 0, since incoming
                        // payments put their amount in Alacak; for "C" it has Alacak = 0. The
                        // extra condition is appended as ayir with its own parameter.
                        if (hizliTahsilat.GirisCikisKod == "G")
                        {
                            htParam["@Borc"] = 0;
                            ayir = " AND Borc = @Borc";
                        }
                        else
                        {
                            htParam["@Alacak"] = 0;
                            ayir = " AND Alacak = @Alacak";
                        }
                        queryPriviel = "SELECT * FROM CariHareket WITH(NOLOCK) WHERE BelgeNo = @BelgeNo AND HareketTuru = @HareketTuru AND OdemeKodu = @OdemeKodu AND CariKodu = @CariKodu AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu" + ayir;
                        var dtPriviel = msSQLDatabase.GetDataTable(queryPriviel, htParam);
                        htUpdate = new Hashtable();
                        // If the payment type or code changed in this edit, the new letter or code
                        // no longer matches the old ledger row, so a new CariHareket row is
                        // inserted and the old one is not part of this lookup.
                        if (dtPriviel.Rows.Count > 0)
                        {
                            htUpdate["@CariKodu"] = hizliTahsilat.CariKodu;
                            htUpdate["@Tarih"] = hizliTahsilat.Tarih.Date;
                            htUpdate["@VadeTarihi"] = hizliTahsilat.Tarih.Date;
                            // The description joins the type text from the switch with the record
                            // description and optional BelgeNo: "Nakit Merkez", "Tahsilat" and
                            // BelgeNo "A12" give "Nakit Merkez Tahsilat (A12)".
                            htUpdate["@Aciklama"] = string.Format("{0} {1}", hizliTahsilatAciklama, (!string.IsNullOrEmpty(hizliTahsilat.BelgeNo) ? string.Format("{0} ({1})", odeme.KayitAciklama, hizliTahsilat.BelgeNo) : odeme.KayitAciklama));
                            // The amount goes on one side only: a "G" slip with Tutar 150 gives
                            // Borc 0 and Alacak 150, a "C" slip gives Borc 150 and Alacak 0, which
                            // keeps the zero-side filter above matching on the next correction.
                            htUpdate["@Borc"] = hizliTahsilat.GirisCikisKod == "G" ? 0 : odeme.Tutar;
                            htUpdate["@Alacak"] = hizliTahsilat.GirisCikisKod == "C" ? 0 : odeme.Tutar;
                            htUpdate["@DovizTuru"] = odeme.DovizTipi;
                            htUpdate["@DovizTutar"] = odeme.DovizTutar;
                            htUpdate["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                            htUpdate["@HareketTuru"] = hizliTahsilatHareketTuru;
                            htUpdate["@OdemeKodu"] = odeme.OdemeKodu;
                            htUpdate["@DuzeltmeTarihi"] = DateTime.Now;
                            htUpdate["@DuzeltmeYapan"] = securityModel.KullaniciAdi;
                            updateList.Add(new UpdateList { TableName = "CariHareket", Data = htUpdate, Param = htParam });
                        }
                        else
                        {
                            // The new ledger row is given the new current-account code and the
                            // slip number as BelgeNo, so a later correction finds it once the
                            // header's CariKodu has been updated to the same code.
                            htUpdate["@CariKodu"] = hizliTahsilat.CariKodu;
                            htUpdate["@Tarih"] = hizliTahsilat.Tarih.Date;
                            htUpdate["@VadeTarihi"] = hizliTahsilat.Tarih.Date;
                            htUpdate["@BelgeNo"] = hizliTahsilat.FisNo;
                            htUpdate["@Aciklama"] = string.Format("{0} {1}", hizliTahsilatAciklama, (!string.IsNullOrEmpty(hizliTahsilat.BelgeNo) ? string.Format("{0} ({1})", odeme.KayitAciklama, hizliTahsilat.BelgeNo) : odeme.KayitAciklama));
                            htUpdate["@Borc"] = hizliTahsilat.GirisCikisKod == "G" ? 0 : odeme.Tutar;
                            htUpdate["@Alacak"] = hizliTahsilat.GirisCikisKod == "C" ? 0 : odeme.Tutar;
                            htUpdate["@DovizTuru"] = odeme.DovizTipi;
                            htUpdate["@DovizTutar"] = odeme.DovizTutar;
                            htUpdate["@HareketTuru"] = hizliTahsilatHareketTuru;
                            htUpdate["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                            htUpdate["@OdemeKodu"] = odeme.OdemeKodu;
                            htUpdate["@KayitTarihi"] = DateTime.Now;
                            htUpdate["@KayitYapan"] = securityModel.KullaniciAdi;
                            htUpdate["@SirketKodu"] = securityModel.SirketKodu;
                            htUpdate["@SubeKodu"] = securityModel.SubeKodu;
                            insertList.Add(new InsertList { TableName = "CariHareket", Data = htUpdate });
                        }
                    }

                    // Inserts run before updates, in one transaction that is committed only when
                    // neither failed; closing the connection otherwise rolls it back. The two counts
                    // are added together, so success only needs at least one row to have been
                    // inserted or updated.
                    var insert = msSQLDatabase.InsertTransaction(securityModel, insertList, false);
                    // Updates run only if the inserts succeeded or there were none to run. For
                    // example, with no inserts and three updates that report 3, the transaction is
                    // committed and the total becomes 3. With two inserts that report 0,
                    // UpdateTransaction is never called and the total stays 0.
                    if (insertList.Count == 0 || insert > 0)
                    {
                        // If the updates report 0 while updateList is not empty, insert is forced
                        // to 0, so a successful insert count alone cannot turn a failed update
                        // into a success.
                        var update = msSQLDatabase.UpdateTransaction(updateList, false);
                        if (updateList.Count == 0 || update > 0)
                        {
                            // Commit goes through the tr member that both transaction calls used
                            // on this same MsSQLDatabase instance, so inserts and updates are
                            // committed together or not at all.
                            msSQLDatabase.tr.Commit();
                            insert += update;
                        }
                        else
                            insert = 0;
                    }
                    // The connection is closed on both the committed and the uncommitted path
                    // before the response is built.
                    msSQLDatabase.cnn.Close();

                    // A zero total, meaning nothing was inserted or updated or a write failed, is
                    // reported as a failure.
                    if (insert > 0)
                    {
                        // Success is reported only when the combined count is positive, that is
                        // when a commit happened and at least one row was inserted or updated.
                        return new SuccessResult("Düzeltme yapıldı.");
                    }
                    else
                    {
                        // This covers both a failed insert or update and a transaction that
                        // changed no rows; the client gets only this message, with no details
                        // about which write failed.
                        return new ErrorResult("Düzeltme yapılamadı. Lütfen verilerinizin doğruluğundan emin olduktann sonra tekrar deneyiniz.");
                    }
                }
                else
                {
                    // Reached when the slip header lookup found no row for this direction, slip
                    // number, company and branch; nothing was queued or written.
                    return new ErrorResult("Düzeltme yapılamadı. İlgili parametrelere uygun kayıt bulunamadı.");
                }
            }
            catch (Exception e)
            {
                // Exceptions from any step, including a faulted parameter task, a null payment
                // list or a database error, are returned as an ErrorResult built from the
                // exception rather than being rethrown.
                return new ErrorResult(e);
            }
        }

        #endregion
        
    }
}
