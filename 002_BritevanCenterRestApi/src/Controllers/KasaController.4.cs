/*
 * Records a quick collection or payment posted to a token-authenticated Web API route and spreads
 * it across the ledger tables. The action validates the model, resolves the session from the
 * token, checks the user's insert right unless the user is an admin, and enforces the salesperson,
 * project and direction codes that the general parameters require. It then picks an unused voucher
 * number and queues one HizliTahsilat header row. For each payment it also queues rows in
 * KasaHareket, BankaHesapHareket, Cek, Senet, BorcCek or BorcSenet, plus a CariHareket movement.
 * All queued inserts and updates are written at the end. Validation failures return before any
 * write, and any exception becomes an error result.
 */
namespace Britevan.Center.RestApi.Controllers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web.Http;
    using System.Web.Http.Description;
    using Britevan.Center.RestApi.Models.Ayarlar;
    using Britevan.Center.RestApi.Models.Kasa;
    using Britevan.Center.RestApi.Models.Kernel;
    using Britevan.Center.RestApi.Results;
    using Britevan.Center.RestApi.Results.Interface;

    public partial class KasaController : ApiController
    {
        /// <summary>
        /// POST api/kasa/hizli-tahsilat/{token}/kaydet. The token travels in the URL and the body
        /// binds to HizliTahsilatModel. Every outcome, including exceptions, is returned as an
        /// IResult rather than thrown. Callers see a SuccessResult only when the final write
        /// reports a positive total.
        /// </summary>
        [HttpPost]
        [Route("api/kasa/hizli-tahsilat/{token}/kaydet")]
        [ResponseType(typeof(Result))]
        public IResult HizliTahsilatKaydet(string token, [FromBody]HizliTahsilatModel hizliTahsilat)
        {
            // The whole body is wrapped so that any exception ends in the catch and comes back as
            // ErrorResult(e) instead of an HTTP fault. Examples are a database failure, a null
            // Odemes list reached by Sum, or a failing lookup helper.
            try
            {
                // Binding and annotation failures are reported first, before the token is checked,
                // so an invalid body never reaches the session or the database.
                if (!ModelState.IsValid)
                {
                    // Fallback headline, kept only when no field carries a message.
                    var hataMesaji = "Model Hata";
                    // Turns ModelState into a map from key to an array of messages. A key whose
                    // entry has no errors maps to an empty array, which is why the next step
                    // searches for the first non-empty one.
                    var hatalar = ModelState.ToDictionary(
                    kvp => kvp.Key,
                    kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());

                    // Picks the message shown to the user: the first error of the first key that
                    // has any. Example: {"Tarih": [], "CariKodu": ["Required"]} gives "Required".
                    // If every array is empty, "Model Hata" stays.
                    var dizilist = hatalar.Values.FirstOrDefault(q => q.Length != 0);
                    if (dizilist != null)
                    {
                        hataMesaji = dizilist[0];
                    }

                    // The full dictionary is returned alongside the single headline so a client
                    // can still show errors per field.
                    return new ErrorResult(hatalar, hataMesaji);
                }
                var hata = "";
                SecurityModel session = null;
                // TokenKontrol fills hata and session through out parameters. Only a null session
                // is treated as failure here, and hata then carries the reason passed back to the
                // caller.
                Helper.TokenKontrol(token, out hata, out session);
                if (session == null)
                {
                    return new ErrorResult(true, hata);
                }
                YetkiModel yetki = null;
                // Administrators skip the permission lookup entirely, so yetki stays null for
                // them. It is not read again later in this method.
                if (!session.Admin)
                {
                    // Permission is looked up by user id and the screen name "Hızlı Tahsilat". A
                    // missing record and a record without InsertIslem are both refused with the
                    // same message.
                    yetki = Helper.KullaniciYetkiKontrol(session.KullaniciId, "Hızlı Tahsilat");
                    if (yetki == null || !yetki.InsertIslem)
                    {
                        return new ErrorResult("Yetkisiz İşlem: Kullanıcının Hızlı Tahsilat kaydetme yetkisi yoktur.");
                    }
                }
                var parametreIslemleri = new ParametreIslemleri();
                // .Result waits synchronously on the parameter read for the session's company and
                // branch. Its flags decide whether the salesperson and project codes are mandatory
                // below.
                var genelParametreler = parametreIslemleri.GenelParametreOku(session.SirketKodu, session.SubeKodu).Result;
                // Collects business-rule errors keyed by field. It is reused later for duplicate
                // cheque and note numbers, so anything added there also aborts before the write.
                var hiz = new Dictionary<string, string[]>();
                // The only accepted values for GirisCikisKod: "G" for an entry and "C" for an
                // exit.
                var girisCikisKodlari = new[] { "G", "C" };
                // With PlasiyerUygulamasi on, an empty code and an unknown code give different
                // messages. With it off, PlasiyerKodu is not checked at all and is stored exactly
                // as sent.
                if (genelParametreler.PlasiyerUygulamasi)
                {
                    if (string.IsNullOrEmpty(hizliTahsilat.PlasiyerKodu))
                    {
                        hiz.Add("PlasiyerKodu", new[] { "Plasiyer Kodu boş olamaz." });
                    }
                    else if (!CariIslemler.PlasiyerKoduKontrol(hizliTahsilat.PlasiyerKodu))
                    {
                        hiz.Add("PlasiyerKodu", new[] { "Hatalı Plasiyer Kodu" });
                    }
                }

                // Same rule as the salesperson block, driven by ProjeUygulamasi and checked
                // through CariIslemler.ProjeKoduKontrol.
                if (genelParametreler.ProjeUygulamasi)
                {
                    if (string.IsNullOrEmpty(hizliTahsilat.ProjeKodu))
                    {
                        hiz.Add("ProjeKodu", new[] { "Proje Kodu boş olamaz." });
                    }
                    else if (!CariIslemler.ProjeKoduKontrol(hizliTahsilat.ProjeKodu))
                    {
                        hiz.Add("ProjeKodu", new[] { "Hatalı Proje Kodu" });
                    }
                }

                // Contains on a string array compares case-sensitively, so "g" or "c" are rejected
                // too. Everything below relies on this check: "G" means entry, and any other value
                // reaching the later code is handled as "C".
                if (!girisCikisKodlari.Contains(hizliTahsilat.GirisCikisKod))
                {
                    hiz.Add("HizliTahsilat.GirisCikisKod", new[] { "GirisCikisKod Giriş için 'G' veya Çıkış için 'C' olmalıdır." });
                }

                // All three checks run before this return, so the response lists every failing
                // field at once rather than only the first.
                if (hiz.Count > 0)
                {
                    return new ErrorResult(hiz, "Hata");
                }
                // belgeNo is the generated voucher number (FisNo) that ties every row of this save
                // together. It is distinct from hizliTahsilat.BelgeNo, the caller's own document
                // number. That number only goes into the header's BelgeNo column and into
                // description texts.
                string belgeNo;
                // Repeats until YeniBelgeNo yields a number not yet present in HizliTahsilat for
                // this direction, company and branch. A pass that finds the number free always
                // returns from inside the loop, so the loop repeats only when the generated number
                // is already taken.
                do
                {
                    // Entries draw from the Gelir sequence and exits from the Gider sequence. The
                    // lookup below includes GirisCikisKod so that each direction is checked only
                    // against its own numbers.
                    belgeNo = hizliTahsilat.GirisCikisKod == "G" ? YeniBelgeNo(HizliTahsilatTipi.Gelir) : YeniBelgeNo(HizliTahsilatTipi.Gider);
                    // Both lists are rebuilt on every pass, so a retried number starts with
                    // nothing queued. They are executed only at the end, which lets later
                    // validation failures return without writing anything.
                    var insertLists = new List<InsertList>();
                    var updateList = new List<UpdateList>();
                    // One database object serves every existence check of this pass and the final
                    // insert and update transactions.
                    var db = new MsSQLDatabase();
                    var param = new Hashtable();
                    var data = new Hashtable();
                    param["@GirisCikisKod"] = hizliTahsilat.GirisCikisKod;
                    param["@FisNo"] = belgeNo;
                    param["@SirketKodu"] = session.SirketKodu;
                    param["@SubeKodu"] = session.SubeKodu;
                    // WITH(NOLOCK) reads without taking shared locks. A match means the number is
                    // already used; control skips the block and the loop draws another number.
                    var chkSql = "SELECT * FROM HizliTahsilat WITH(NOLOCK) WHERE GirisCikisKod = @GirisCikisKod AND FisNo = @FisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                    var chkRslt = db.GetDataTable(chkSql, param);
                    // Only this branch returns. When the number is taken, the pass ends here with
                    // nothing queued or written.
                    if (chkRslt.Rows.Count <= 0)
                    {
                        // Header row. data is replaced with a fresh Hashtable before each queued
                        // row, because every InsertList or UpdateList keeps a reference to the
                        // table it was given.
                        data = new Hashtable();
                        data["@GirisCikisKod"] = hizliTahsilat.GirisCikisKod;
                        data["@FisNo"] = belgeNo;
                        data["@Tarih"] = hizliTahsilat.Tarih.Date;
                        data["@CariKodu"] = hizliTahsilat.CariKodu;
                        // The header total is the sum of the payment amounts. For example,
                        // payments of 100 and 50 give 150. Nothing else in this method compares
                        // this total with the cheque or note amounts.
                        data["@ToplamTutar"] = hizliTahsilat.Odemes.Sum(q => q.Tutar);
                        data["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                        data["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                        // Audit fields come from the server clock and the session user, never from
                        // the request body.
                        data["@KayitTarihi"] = DateTime.Now;
                        data["@KayitYapan"] = session.KullaniciAdi;
                        data["@KayitAciklama"] = hizliTahsilat.KayitAciklama;
                        // The caller's own document number, stored as sent, even when empty.
                        data["@BelgeNo"] = hizliTahsilat.BelgeNo;
                        data["@SirketKodu"] = session.SirketKodu;
                        data["@SubeKodu"] = session.SubeKodu;
                        data["@ExtraAlfaNumeric1"] = hizliTahsilat.ExtraAlfaNumeric1;
                        data["@ExtraAlfaNumeric2"] = hizliTahsilat.ExtraAlfaNumeric2;
                        data["@ExtraNumeric1"] = hizliTahsilat.ExtraNumeric1;
                        data["@ExtraNumeric2"] = hizliTahsilat.ExtraNumeric2;
                        // The header is queued first, so it precedes every payment row in
                        // insertLists.
                        insertLists.Add(new InsertList() { TableName = "HizliTahsilat", Data = data });
                        // hareketTuru and odemeAciklama are declared outside the loop, and the
                        // matched case overwrites them before this payment's CariHareket row is
                        // built. The letters are N for Nakit, K for Kredi, C for Cek, S for Senet,
                        // X for Banka, R for BorcCek and T for BorcSenet, starting from "H".
                        var hareketTuru = "H";
                        var odemeAciklama = "";
                        // Each payment is handled in two steps. First the switch queues the rows
                        // for its instrument, then a CariHareket row is queued for the payment's
                        // Tutar.
                        foreach (var odm in hizliTahsilat.Odemes)
                        {
                            // Each case looks for an existing row with the same key and queues an
                            // update when one is found, otherwise an insert. For Cek and Senet,
                            // Yeri also decides which path is taken.
                            switch (odm.OdemeTipi)
                            {
                                case HizliSatisOdemeListModel.HizliOdemeTipi.Nakit:
                                    {
                                        // The cash box name is appended to the payment's own
                                        // description, e.g. "Nakit" plus "Merkez Kasa". The
                                        // resulting text is used only in the CariHareket
                                        // description.
                                        var kasaAdi = KasaIslemler.KasaAdiBul(odm.OdemeKodu);
                                        hareketTuru = "N";
                                        odemeAciklama = odm.OdemeAciklama + " " + kasaAdi;
                                        // The lookup key is box code, voucher number, type "H",
                                        // direction, company and branch. The same param table is
                                        // attached to the update entry below, pairing the update
                                        // with the lookup key.
                                        param = new Hashtable();
                                        param["@KasaKodu"] = odm.OdemeKodu;
                                        param["@FisNo"] = belgeNo;
                                        param["@Tip"] = "H";
                                        param["@GCKod"] = hizliTahsilat.GirisCikisKod;
                                        param["@SirketKodu"] = session.SirketKodu;
                                        param["@SubeKodu"] = session.SubeKodu;
                                        chkSql =
                                            "SELECT * FROM KasaHareket WITH(NOLOCK) WHERE KasaKodu = @KasaKodu AND FisNo = @FisNo AND Tip = @Tip AND GCKod = @GCKod AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        var result = db.GetDataTable(chkSql, param);
                                        // When a row matches, date, amounts, currency, account,
                                        // salesperson, project and the Duzeltme audit fields are
                                        // rewritten. The key columns are left as they are.
                                        if (result.Rows.Count > 0)
                                        {
                                            data = new Hashtable();
                                            data["@Tarih"] = hizliTahsilat.Tarih.Date;
                                            data["@GCKod"] = hizliTahsilat.GirisCikisKod;
                                            // The description gets the caller's document number in
                                            // parentheses when one is sent. For example,
                                            // KayitAciklama "Tahsilat" with BelgeNo "A-17" gives
                                            // "Tahsilat (A-17)"; without a BelgeNo, KayitAciklama
                                            // is used alone.
                                            data["@Aciklama"] = !string.IsNullOrEmpty(hizliTahsilat.BelgeNo)
                                                ? string.Format("{0} ({1})", odm.KayitAciklama, hizliTahsilat.BelgeNo)
                                                : odm.KayitAciklama;
                                            data["@Tutar"] = odm.Tutar;
                                            data["@DovizTip"] = odm.DovizTipi;
                                            data["@DovizTutar"] = odm.DovizTutar;
                                            data["@Kod"] = hizliTahsilat.CariKodu;
                                            data["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                            data["@Zaman"] = DateTime.Now;
                                            data["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                                            data["@DuzeltmeTarihi"] = DateTime.Now;
                                            data["@DuzeltmeYapan"] = session.KullaniciAdi;
                                            updateList.Add(new UpdateList()
                                            {
                                                TableName = "KasaHareket",
                                                Data = data,
                                                Param = param
                                            });
                                        }
                                        else
                                        {
                                            // The insert path adds the key columns (KasaKodu,
                                            // FisNo, Tip, company, branch) and the Kayit audit
                                            // fields, which the update path leaves out.
                                            data = new Hashtable();
                                            data["@KasaKodu"] = odm.OdemeKodu;
                                            data["@Tarih"] = hizliTahsilat.Tarih.Date;
                                            data["@FisNo"] = belgeNo;
                                            data["@GCKod"] = hizliTahsilat.GirisCikisKod;
                                            data["@Tip"] = "H";
                                            data["@Aciklama"] = !string.IsNullOrEmpty(hizliTahsilat.BelgeNo)
                                                ? string.Format("{0} ({1})", odm.KayitAciklama, hizliTahsilat.BelgeNo)
                                                : odm.KayitAciklama;
                                            data["@Tutar"] = odm.Tutar;
                                            data["@DovizTip"] = odm.DovizTipi;
                                            data["@DovizTutar"] = odm.DovizTutar;
                                            data["@Kod"] = hizliTahsilat.CariKodu;
                                            data["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                            data["@Zaman"] = DateTime.Now;
                                            data["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                                            data["@KayitTarihi"] = DateTime.Now;
                                            data["@KayitYapan"] = session.KullaniciAdi;
                                            data["@SirketKodu"] = session.SirketKodu;
                                            data["@SubeKodu"] = session.SubeKodu;
                                            insertLists.Add(new InsertList() { TableName = "KasaHareket", Data = data });
                                        }
                                    }

                                    break;
                                // Kredi payment: the account name goes into the description and a
                                // BankaHesapHareket row is upserted.
                                case HizliSatisOdemeListModel.HizliOdemeTipi.Kredi:
                                    {
                                        // Kredi rows use HareketTipi 0. The Banka case below
                                        // writes the same table and columns with HareketTipi 1,
                                        // and that value is what keeps the two kinds apart in the
                                        // lookups.
                                        var bankaAdi = BankaIslemler.BankaHesapAdiBul(odm.OdemeKodu);
                                        hareketTuru = "K";
                                        odemeAciklama = odm.OdemeAciklama + " " + bankaAdi;
                                        param = new Hashtable();
                                        param["@HesapKodu"] = odm.OdemeKodu;
                                        // Direction mapping: "G" becomes "B" in BorcAlacak and "C"
                                        // becomes "A". The same mapping is repeated in the row
                                        // data.
                                        param["@BorcAlacak"] = hizliTahsilat.GirisCikisKod == "G" ? "B" : "A";
                                        param["@HareketTipi"] = 0;
                                        param["@HareketTuru"] = 1;
                                        param["@BelgeNo"] = belgeNo;
                                        param["@SirketKodu"] = session.SirketKodu;
                                        param["@SubeKodu"] = session.SubeKodu;
                                        chkSql =
                                            "SELECT * FROM BankaHesapHareket WITH(NOLOCK) WHERE HesapKodu = @HesapKodu AND BorcAlacak = @BorcAlacak AND HareketTipi = @HareketTipi AND HareketTuru = @HareketTuru AND BelgeNo = @BelgeNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        var result = db.GetDataTable(chkSql, param);
                                        // Unlike the cash case, data is created once before the
                                        // branch and filled by whichever path runs.
                                        data = new Hashtable();

                                        // Same upsert split as cash: a match is updated with the
                                        // Duzeltme fields, otherwise a row is inserted with the
                                        // Kayit fields.
                                        if (result.Rows.Count > 0)
                                        {
                                            data["@Tarih"] = hizliTahsilat.Tarih.Date;
                                            data["@VadeTarihi"] = hizliTahsilat.Tarih.Date;
                                            data["@BorcAlacak"] = hizliTahsilat.GirisCikisKod == "G" ? "B" : "A";
                                            data["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                                            data["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                            data["@Tutar"] = odm.Tutar;
                                            data["@DovizTipi"] = odm.DovizTipi;
                                            data["@DovizTutar"] = odm.DovizTutar;
                                            // Aciklama receives the current-account code here, not
                                            // a free-text description.
                                            data["@Aciklama"] = hizliTahsilat.CariKodu;
                                            data["@HareketTipi"] = 0;
                                            data["@HareketTuru"] = 1;
                                            data["@DuzeltmeTarihi"] = DateTime.Now;
                                            data["@DuzeltmeYapan"] = session.KullaniciAdi;
                                            updateList.Add(new UpdateList()
                                            {
                                                TableName = "BankaHesapHareket",
                                                Data = data,
                                                Param = param
                                            });
                                        }
                                        else
                                        {
                                            // The insert path adds HesapKodu, BelgeNo (set to the
                                            // generated voucher number), the Kayit fields, and
                                            // company and branch.
                                            data["@HesapKodu"] = odm.OdemeKodu;
                                            data["@Tarih"] = hizliTahsilat.Tarih.Date;
                                            data["@VadeTarihi"] = hizliTahsilat.Tarih.Date;
                                            data["@BorcAlacak"] = hizliTahsilat.GirisCikisKod == "G" ? "B" : "A";
                                            data["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                                            data["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                            data["@Tutar"] = odm.Tutar;
                                            data["@DovizTipi"] = odm.DovizTipi;
                                            data["@DovizTutar"] = odm.DovizTutar;
                                            data["@Aciklama"] = hizliTahsilat.CariKodu;
                                            data["@BelgeNo"] = belgeNo;
                                            data["@HareketTipi"] = 0;
                                            data["@HareketTuru"] = 1;
                                            data["@KayitTarihi"] = DateTime.Now;
                                            data["@KayitYapan"] = session.KullaniciAdi;
                                            data["@SirketKodu"] = session.SirketKodu;
                                            data["@SubeKodu"] = session.SubeKodu;
                                            insertLists.Add(new InsertList()
                                            {
                                                TableName = "BankaHesapHareket",
                                                Data = data
                                            });
                                        }
                                    }

                                    break;
                                // A cheque payment carries its own list of cheques. Only each
                                // cheque's Tutar is written to Cek; the payment's Tutar is used
                                // for CariHareket.
                                case HizliSatisOdemeListModel.HizliOdemeTipi.Cek:
                                    hareketTuru = "C";
                                    odemeAciklama = odm.OdemeAciklama;
                                    foreach (var cek in odm.Cekler)
                                    {
                                        // Yeri 'P' is handled as a new cheque whose number must
                                        // not exist yet. Any other Yeri updates an existing
                                        // cheque, and an unknown number then queues nothing and
                                        // raises no error.
                                        switch (cek.Yeri)
                                        {
                                            case 'P':
                                                param = new Hashtable();
                                                param["@CekNo"] = cek.CekNo;
                                                param["@SirketKodu"] = session.SirketKodu;
                                                param["@SubeKodu"] = session.SubeKodu;
                                                chkSql = "SELECT * FROM Cek WITH(NOLOCK) WHERE CekNo = @CekNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                                var result = db.GetDataTable(chkSql, param);
                                                data = new Hashtable();
                                                // A reused number is recorded in hiz rather than
                                                // returned at once, so the remaining cheques of this
                                                // payment are still checked. The check after the
                                                // switch then aborts before any write.
                                                if (result.Rows.Count > 0)
                                                {
                                                    hiz.Add(cek.CekNo, new[] { "Çek numarası daha önceden kullanılmış. Lütfen yeni bir çek numarası gönderiniz." });
                                                }
                                                else
                                                {
                                                    data["@CekNo"] = cek.CekNo;
                                                    data["@GirisTarihi"] = cek.GirisTarihi;
                                                    data["@VadeTarihi"] = cek.VadeTarihi;
                                                    data["@OdemeTarihi"] = cek.OdemeTarihi;
                                                    data["@VerenKod"] = cek.VerenKod;
                                                    data["@AsilBorclu"] = cek.AsilBorclu;
                                                    // SonDurum and Yeri are chars on the model and are
                                                    // stored as one-character strings.
                                                    data["@SonDurum"] = Convert.ToString(cek.SonDurum);
                                                    data["@Yeri"] = Convert.ToString(cek.Yeri);
                                                    data["@Tutar"] = cek.Tutar;
                                                    data["@AlindiBodroNo"] = cek.AlindiBodroNo;
                                                    data["@CekSeri"] = cek.CekSeri;
                                                    data["@PlasiyerKodu"] = cek.PlasiyerKodu;
                                                    data["@ProjeKodu"] = cek.ProjeKodu;
                                                    data["@CekIl"] = cek.CekIl;
                                                    data["@CekIlce"] = cek.CekIlce;
                                                    data["@CekSube"] = cek.CekSube;
                                                    data["@Iban"] = cek.Iban;
                                                    data["@Aciklama1"] = cek.Aciklama1;
                                                    data["@Aciklama2"] = cek.Aciklama2;
                                                    data["@Aciklama3"] = cek.Aciklama3;
                                                    // Links the new cheque to this save through the
                                                    // generated voucher number.
                                                    data["@HizliTahsilatFisNo"] = belgeNo;
                                                    data["@KayitTarihi"] = DateTime.Now;
                                                    data["@KayitYapan"] = session.KullaniciAdi;
                                                    data["@SirketKodu"] = session.SirketKodu;
                                                    data["@SubeKodu"] = session.SubeKodu;
                                                    insertLists.Add(new InsertList() { TableName = "Cek", Data = data });
                                                }
                                                break;
                                            // Reached for every Yeri other than 'P'.
                                            default:
                                                param = new Hashtable();
                                                param["@CekNo"] = cek.CekNo;
                                                param["@SirketKodu"] = session.SirketKodu;
                                                param["@SubeKodu"] = session.SubeKodu;
                                                chkSql = "SELECT * FROM Cek WITH(NOLOCK) WHERE CekNo = @CekNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                                var r = db.GetDataTable(chkSql, param);
                                                data = new Hashtable();
                                                // The update path also writes the outgoing fields
                                                // VerilenKod, CikisTarihi and VerildiBodroNo. It
                                                // stamps VerildiHizliTahsilatNo with the voucher
                                                // number and leaves HizliTahsilatFisNo untouched.
                                                if (r.Rows.Count > 0)
                                                {
                                                    data["@GirisTarihi"] = cek.GirisTarihi;
                                                    data["@VadeTarihi"] = cek.VadeTarihi;
                                                    data["@OdemeTarihi"] = cek.OdemeTarihi;
                                                    data["@VerenKod"] = cek.VerenKod;
                                                    data["@VerilenKod"] = cek.VerilenKod;
                                                    data["@AsilBorclu"] = cek.AsilBorclu;
                                                    data["@CikisTarihi"] = cek.CikisTarihi;
                                                    data["@SonDurum"] = Convert.ToString(cek.SonDurum);
                                                    data["@Yeri"] = Convert.ToString(cek.Yeri);
                                                    data["@Tutar"] = cek.Tutar;
                                                    data["@AlindiBodroNo"] = cek.AlindiBodroNo;
                                                    data["@VerildiBodroNo"] = cek.VerildiBodroNo;
                                                    data["@CekSeri"] = cek.CekSeri;
                                                    data["@PlasiyerKodu"] = cek.PlasiyerKodu;
                                                    data["@ProjeKodu"] = cek.ProjeKodu;
                                                    data["@CekIl"] = cek.CekIl;
                                                    data["@CekIlce"] = cek.CekIlce;
                                                    data["@CekSube"] = cek.CekSube;
                                                    data["@Iban"] = cek.Iban;
                                                    data["@Aciklama1"] = cek.Aciklama1;
                                                    data["@Aciklama2"] = cek.Aciklama2;
                                                    data["@Aciklama3"] = cek.Aciklama3;
                                                    data["@VerildiHizliTahsilatNo"] = belgeNo;
                                                    data["@DuzeltmeTarihi"] = DateTime.Now;
                                                    data["@DuzeltmeYapan"] = session.KullaniciAdi;
                                                    updateList.Add(new UpdateList()
                                                    {
                                                        TableName = "Cek",
                                                        Data = data,
                                                        Param = param
                                                    });
                                                }

                                                break;
                                        }
                                    }

                                    break;
                                // Senet payments use movement letter "S", and the description
                                // comes from the payment alone, with no account name appended.
                                case HizliSatisOdemeListModel.HizliOdemeTipi.Senet:
                                    hareketTuru = "S";
                                    odemeAciklama = odm.OdemeAciklama;
                                    // Notes follow the cheque rules against the Senet table. The
                                    // note model's CekNo, CekSeri, CekIl, CekIlce and CekSube are
                                    // written to the matching Senet columns.
                                    foreach (var senet in odm.Senetler)
                                    {
                                        switch (senet.Yeri)
                                        {
                                            case 'P':
                                                param = new Hashtable();
                                                param["@SenetNo"] = senet.CekNo;
                                                param["@SirketKodu"] = session.SirketKodu;
                                                param["@SubeKodu"] = session.SubeKodu;
                                                chkSql = "SELECT * FROM Senet WITH(NOLOCK) WHERE SenetNo = @SenetNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                                var result = db.GetDataTable(chkSql, param);
                                                data = new Hashtable();
                                                if (result.Rows.Count > 0)
                                                {
                                                    // Keyed by the note number, so the error appears
                                                    // under that number in the returned dictionary.
                                                    hiz.Add(senet.CekNo, new[] { "Senet numarası daha önceden kullanılmış. Lütfen yeni bir çek numarası gönderiniz." });
                                                }
                                                else
                                                {
                                                    // The note number is read from the model's CekNo
                                                    // property and stored as SenetNo.
                                                    data["@SenetNo"] = senet.CekNo;
                                                    data["@GirisTarihi"] = senet.GirisTarihi;
                                                    data["@VadeTarihi"] = senet.VadeTarihi;
                                                    data["@OdemeTarihi"] = senet.OdemeTarihi;
                                                    data["@VerenKod"] = senet.VerenKod;
                                                    data["@AsilBorclu"] = senet.AsilBorclu;
                                                    data["@SonDurum"] = Convert.ToString(senet.SonDurum);
                                                    data["@Yeri"] = Convert.ToString(senet.Yeri);
                                                    data["@Tutar"] = senet.Tutar;
                                                    data["@AlindiBodroNo"] = senet.AlindiBodroNo;
                                                    data["@SenetSeri"] = senet.CekSeri;
                                                    data["@PlasiyerKodu"] = senet.PlasiyerKodu;
                                                    data["@ProjeKodu"] = senet.ProjeKodu;
                                                    data["@SenetIl"] = senet.CekIl;
                                                    data["@SenetIlce"] = senet.CekIlce;
                                                    data["@SenetSube"] = senet.CekSube;
                                                    data["@Iban"] = senet.Iban;
                                                    data["@Aciklama1"] = senet.Aciklama1;
                                                    data["@Aciklama2"] = senet.Aciklama2;
                                                    data["@Aciklama3"] = senet.Aciklama3;
                                                    data["@HizliTahsilatFisNo"] = belgeNo;
                                                    data["@KayitTarihi"] = DateTime.Now;
                                                    data["@KayitYapan"] = session.KullaniciAdi;
                                                    data["@SirketKodu"] = session.SirketKodu;
                                                    data["@SubeKodu"] = session.SubeKodu;
                                                    insertLists.Add(new InsertList() { TableName = "Senet", Data = data });
                                                }

                                                break;
                                            // Same as the cheque default path: an unknown note
                                            // number is skipped silently, and a known one is
                                            // updated.
                                            default:
                                                param = new Hashtable();
                                                param["@SenetNo"] = senet.CekNo;
                                                param["@SirketKodu"] = session.SirketKodu;
                                                param["@SubeKodu"] = session.SubeKodu;
                                                chkSql = "SELECT * FROM Senet WITH(NOLOCK) WHERE SenetNo = @SenetNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                                var r = db.GetDataTable(chkSql, param);
                                                data = new Hashtable();
                                                if (r.Rows.Count > 0)
                                                {
                                                    data["@GirisTarihi"] = senet.GirisTarihi;
                                                    data["@VadeTarihi"] = senet.VadeTarihi;
                                                    data["@OdemeTarihi"] = senet.OdemeTarihi;
                                                    data["@CikisTarihi"] = senet.CikisTarihi;
                                                    data["@VerenKod"] = senet.VerenKod;
                                                    data["@VerilenKod"] = senet.VerilenKod;
                                                    data["@AsilBorclu"] = senet.AsilBorclu;
                                                    data["@SonDurum"] = Convert.ToString(senet.SonDurum);
                                                    data["@Yeri"] = Convert.ToString(senet.Yeri);
                                                    data["@Tutar"] = senet.Tutar;
                                                    data["@AlindiBodroNo"] = senet.AlindiBodroNo;
                                                    data["@VerildiBodroNo"] = senet.VerildiBodroNo;
                                                    data["@SenetSeri"] = senet.CekSeri;
                                                    data["@PlasiyerKodu"] = senet.PlasiyerKodu;
                                                    data["@ProjeKodu"] = senet.ProjeKodu;
                                                    data["@SenetIl"] = senet.CekIl;
                                                    data["@SenetIlce"] = senet.CekIlce;
                                                    data["@SenetSube"] = senet.CekSube;
                                                    data["@Iban"] = senet.Iban;
                                                    data["@Aciklama1"] = senet.Aciklama1;
                                                    data["@Aciklama2"] = senet.Aciklama2;
                                                    data["@Aciklama3"] = senet.Aciklama3;
                                                    // Mirrors the cheque update by stamping the voucher
                                                    // number into VerildiHizliTahsilatNo.
                                                    data["@VerildiHizliTahsilatNo"] = belgeNo;
                                                    data["@DuzeltmeTarihi"] = DateTime.Now;
                                                    data["@DuzeltmeYapan"] = session.KullaniciAdi;
                                                    updateList.Add(new UpdateList()
                                                    {
                                                        TableName = "Senet",
                                                        Data = data,
                                                        Param = param
                                                    });
                                                }

                                                break;
                                        }
                                    }

                                    break;
                                // Banka payment: movement letter "X", with the account name
                                // appended to the description as in the Kredi case.
                                case HizliSatisOdemeListModel.HizliOdemeTipi.Banka:
                                    {
                                        var bankaHesapAdi = BankaIslemler.BankaHesapAdiBul(odm.OdemeKodu);
                                        hareketTuru = "X";
                                        odemeAciklama = odm.OdemeAciklama + " " + bankaHesapAdi;
                                        param = new Hashtable();
                                        param["@HesapKodu"] = odm.OdemeKodu;
                                        param["@BorcAlacak"] = hizliTahsilat.GirisCikisKod == "G" ? "B" : "A";
                                        // HareketTipi 1 is the only difference from the Kredi key.
                                        // Making the two values equal would let a Kredi row and a
                                        // Banka row with the same account and voucher number match
                                        // each other.
                                        param["@HareketTipi"] = 1;
                                        param["@HareketTuru"] = 1;
                                        param["@BelgeNo"] = belgeNo;
                                        param["@SirketKodu"] = session.SirketKodu;
                                        param["@SubeKodu"] = session.SubeKodu;
                                        chkSql =
                                            "SELECT * FROM BankaHesapHareket WITH(NOLOCK) WHERE HesapKodu = @HesapKodu AND BorcAlacak = @BorcAlacak AND HareketTipi = @HareketTipi AND HareketTuru = @HareketTuru AND BelgeNo = @BelgeNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        var result = db.GetDataTable(chkSql, param);
                                        data = new Hashtable();

                                        // Same upsert split as Kredi: the update keeps the key
                                        // columns, and the insert adds HesapKodu, BelgeNo, and
                                        // company and branch.
                                        if (result.Rows.Count > 0)
                                        {
                                            data["@Tarih"] = hizliTahsilat.Tarih.Date;
                                            data["@VadeTarihi"] = hizliTahsilat.Tarih.Date;
                                            data["@BorcAlacak"] = hizliTahsilat.GirisCikisKod == "G" ? "B" : "A";
                                            data["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                                            data["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                            data["@Tutar"] = odm.Tutar;
                                            data["@DovizTipi"] = odm.DovizTipi;
                                            data["@DovizTutar"] = odm.DovizTutar;
                                            data["@Aciklama"] = hizliTahsilat.CariKodu;
                                            data["@HareketTipi"] = 1;
                                            data["@HareketTuru"] = 1;
                                            data["@DuzeltmeTarihi"] = DateTime.Now;
                                            data["@DuzeltmeYapan"] = session.KullaniciAdi;
                                            updateList.Add(new UpdateList()
                                            {
                                                TableName = "BankaHesapHareket",
                                                Data = data,
                                                Param = param
                                            });
                                        }
                                        else
                                        {
                                            data["@HesapKodu"] = odm.OdemeKodu;
                                            data["@Tarih"] = hizliTahsilat.Tarih.Date;
                                            data["@VadeTarihi"] = hizliTahsilat.Tarih.Date;
                                            data["@BorcAlacak"] = hizliTahsilat.GirisCikisKod == "G" ? "B" : "A";
                                            data["@ProjeKodu"] = hizliTahsilat.ProjeKodu;
                                            data["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                            data["@Tutar"] = odm.Tutar;
                                            data["@DovizTipi"] = odm.DovizTipi;
                                            data["@DovizTutar"] = odm.DovizTutar;
                                            data["@Aciklama"] = hizliTahsilat.CariKodu;
                                            data["@BelgeNo"] = belgeNo;
                                            data["@HareketTipi"] = 1;
                                            data["@HareketTuru"] = 1;
                                            data["@KayitTarihi"] = DateTime.Now;
                                            data["@KayitYapan"] = session.KullaniciAdi;
                                            data["@SirketKodu"] = session.SirketKodu;
                                            data["@SubeKodu"] = session.SubeKodu;
                                            insertLists.Add(new InsertList()
                                            {
                                                TableName = "BankaHesapHareket",
                                                Data = data
                                            });
                                        }
                                    }

                                    break;
                                // BorcCek payment: movement letter "R", with the description taken
                                // from the payment alone.
                                case HizliSatisOdemeListModel.HizliOdemeTipi.BorcCek:
                                    hareketTuru = "R";
                                    odemeAciklama = odm.OdemeAciklama;
                                    // Each cheque in the payment is upserted. Unlike Cek, there is
                                    // no duplicate-number error here.
                                    foreach (var borcCek in odm.BorcCekler)
                                    {
                                        // Rows are found by cheque number together with this
                                        // voucher number, so the same cheque number under another
                                        // voucher counts as new.
                                        param = new Hashtable();
                                        param["@CekNo"] = borcCek.CekNo;
                                        param["@HizliTahsilatFisNo"] = belgeNo;
                                        param["@SirketKodu"] = session.SirketKodu;
                                        param["@SubeKodu"] = session.SubeKodu;
                                        chkSql =
                                            "SELECT * FROM BorcCek WITH(NOLOCK) WHERE CekNo = @CekNo AND HizliTahsilatFisNo = @HizliTahsilatFisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        var result = db.GetDataTable(chkSql, param);
                                        data = new Hashtable();

                                        if (result.Rows.Count > 0)
                                        {
                                            data["@CikisTarihi"] = borcCek.CikisTarihi;
                                            data["@VadeTarihi"] = borcCek.VadeTarihi;
                                            data["@OdemeTarihi"] = borcCek.OdemeTarihi;
                                            data["@VerilenKodu"] = borcCek.VerilenKodu;
                                            // Every row written here gets SonDurum "B" and Yeri
                                            // "C", regardless of the request.
                                            data["@SonDurum"] = "B";
                                            data["@Yeri"] = "C";
                                            data["@Tutar"] = borcCek.Tutar;
                                            data["@VerildiBodroNo"] = borcCek.VerildiBodroNo;
                                            data["@HesapNo"] = borcCek.HesapNo;
                                            data["@SeriNo"] = borcCek.SeriNo;
                                            data["@PlasiyerKodu"] = borcCek.PlasiyerKodu;
                                            data["@ProjeKodu"] = borcCek.ProjeKodu;
                                            data["@CekBanka"] = borcCek.CekBanka;
                                            data["@Iban"] = borcCek.Iban;
                                            data["@Aciklama1"] = borcCek.Aciklama1;
                                            data["@Aciklama2"] = borcCek.Aciklama2;
                                            data["@Aciklama3"] = borcCek.Aciklama3;
                                            data["@DuzeltmeTarihi"] = DateTime.Now;
                                            data["@DuzeltmeYapan"] = session.KullaniciAdi;
                                            updateList.Add(new UpdateList()
                                            {
                                                TableName = "BorcCek",
                                                Data = data,
                                                Param = param
                                            });
                                        }
                                        else
                                        {
                                            // New rows store the voucher number in
                                            // HizliTahsilatFisNo, the same column the lookup above
                                            // filters on.
                                            data["@CekNo"] = borcCek.CekNo;
                                            data["@CikisTarihi"] = borcCek.CikisTarihi;
                                            data["@VadeTarihi"] = borcCek.VadeTarihi;
                                            data["@OdemeTarihi"] = borcCek.OdemeTarihi;
                                            data["@VerildiBodroNo"] = borcCek.VerildiBodroNo;
                                            data["@CekBanka"] = borcCek.CekBanka;
                                            data["@Yeri"] = "C";
                                            data["@SonDurum"] = "B";
                                            data["@HesapNo"] = borcCek.HesapNo;
                                            data["@Iban"] = borcCek.Iban;
                                            data["@Tutar"] = borcCek.Tutar;
                                            data["@VerilenKodu"] = borcCek.VerilenKodu;
                                            data["@PlasiyerKodu"] = borcCek.PlasiyerKodu;
                                            data["@ProjeKodu"] = borcCek.ProjeKodu;
                                            data["@SeriNo"] = borcCek.SeriNo;
                                            data["@Aciklama1"] = borcCek.Aciklama1;
                                            data["@Aciklama2"] = borcCek.Aciklama2;
                                            data["@Aciklama3"] = borcCek.Aciklama3;
                                            data["@HizliTahsilatFisNo"] = belgeNo;
                                            data["@KayitTarihi"] = DateTime.Now;
                                            data["@KayitYapan"] = session.KullaniciAdi;
                                            data["@SirketKodu"] = session.SirketKodu;
                                            data["@SubeKodu"] = session.SubeKodu;
                                            insertLists.Add(new InsertList()
                                            {
                                                TableName = "BorcCek",
                                                Data = data
                                            });
                                        }
                                    }

                                    break;
                                // Same pattern as BorcCek against BorcSenet, keyed by SenetNo and
                                // the voucher number, with movement letter "T".
                                case HizliSatisOdemeListModel.HizliOdemeTipi.BorcSenet:
                                    hareketTuru = "T";
                                    odemeAciklama = odm.OdemeAciklama;
                                    foreach (var borcSenet in odm.BorcSenetler)
                                    {
                                        param = new Hashtable();
                                        param["@SenetNo"] = borcSenet.SenetNo;
                                        param["@HizliTahsilatFisNo"] = belgeNo;
                                        param["@SirketKodu"] = session.SirketKodu;
                                        param["@SubeKodu"] = session.SubeKodu;
                                        chkSql =
                                            "SELECT * FROM BorcSenet WITH(NOLOCK) WHERE SenetNo = @SenetNo AND HizliTahsilatFisNo = @HizliTahsilatFisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        var result = db.GetDataTable(chkSql, param);
                                        data = new Hashtable();

                                        if (result.Rows.Count > 0)
                                        {
                                            data["@CikisTarihi"] = borcSenet.CikisTarihi;
                                            data["@VadeTarihi"] = borcSenet.VadeTarihi;
                                            data["@OdemeTarihi"] = borcSenet.OdemeTarihi;
                                            data["@VerildiBodroNo"] = borcSenet.VerildiBodroNo;
                                            // SenetYeri comes from the request, while Yeri and
                                            // SonDurum are fixed, as in BorcCek.
                                            data["@SenetYeri"] = borcSenet.SenetYeri;
                                            data["@Yeri"] = "C";
                                            data["@SonDurum"] = "B";
                                            data["@VerilenKodu"] = borcSenet.VerilenKodu;
                                            data["@PlasiyerKodu"] = borcSenet.PlasiyerKodu;
                                            data["@ProjeKodu"] = borcSenet.ProjeKodu;
                                            data["@Tutar"] = borcSenet.Tutar;
                                            data["@Aciklama1"] = borcSenet.Aciklama1;
                                            data["@Aciklama2"] = borcSenet.Aciklama2;
                                            data["@Aciklama3"] = borcSenet.Aciklama3;
                                            data["@DuzeltmeTarihi"] = DateTime.Now;
                                            data["@DuzeltmeYapan"] = session.KullaniciAdi;
                                            updateList.Add(new UpdateList()
                                            {
                                                TableName = "BorcSenet",
                                                Data = data,
                                                Param = param
                                            });
                                        }
                                        else
                                        {
                                            data["@SenetNo"] = borcSenet.SenetNo;
                                            data["@CikisTarihi"] = borcSenet.CikisTarihi;
                                            data["@VadeTarihi"] = borcSenet.VadeTarihi;
                                            data["@OdemeTarihi"] = borcSenet.OdemeTarihi;
                                            data["@VerildiBodroNo"] = borcSenet.VerildiBodroNo;
                                            data["@SenetYeri"] = borcSenet.SenetYeri;
                                            data["@Yeri"] = "C";
                                            data["@SonDurum"] = "B";
                                            data["@Tutar"] = borcSenet.Tutar;
                                            data["@VerilenKodu"] = borcSenet.VerilenKodu;
                                            data["@PlasiyerKodu"] = borcSenet.PlasiyerKodu;
                                            data["@ProjeKodu"] = borcSenet.ProjeKodu;
                                            data["@Aciklama1"] = borcSenet.Aciklama1;
                                            data["@Aciklama2"] = borcSenet.Aciklama2;
                                            data["@Aciklama3"] = borcSenet.Aciklama3;
                                            data["@HizliTahsilatFisNo"] = belgeNo;
                                            data["@KayitTarihi"] = DateTime.Now;
                                            data["@KayitYapan"] = session.KullaniciAdi;
                                            data["@SirketKodu"] = session.SirketKodu;
                                            data["@SubeKodu"] = session.SubeKodu;
                                            insertLists.Add(new InsertList()
                                            {
                                                TableName = "BorcSenet",
                                                Data = data
                                            });
                                        }
                                    }

                                    break;
                            }

                            // Reached after each payment's switch. Any duplicate cheque or note
                            // number found so far returns the error list, and because nothing has
                            // been executed yet, the queued rows are simply discarded.
                            if (hiz.Count > 0)
                            {
                                return new ErrorResult(hiz, "Hata");
                            }
                            // Key for this payment's CariHareket row: voucher number, movement
                            // letter, payment code, account, company and branch.
                            param = new Hashtable();
                            param["@BelgeNo"] = belgeNo;
                            param["@HareketTuru"] = hareketTuru;
                            param["@OdemeKodu"] = odm.OdemeKodu;
                            param["@CariKodu"] = hizliTahsilat.CariKodu;
                            param["@SirketKodu"] = session.SirketKodu;
                            param["@SubeKodu"] = session.SubeKodu;
                            var bTur = "";
                            // The direction decides which side must be zero in the lookup. With
                            // "G" an existing row must have Borc = 0, and with "C" it must have
                            // Alacak = 0, matching the amounts written below.
                            if (hizliTahsilat.GirisCikisKod == "G")
                            {
                                param["@Borc"] = 0;
                                bTur = " AND Borc = @Borc";
                            }
                            else
                            {
                                param["@Alacak"] = 0;
                                bTur = " AND Alacak = @Alacak";
                            }

                            // The extra condition is appended as text, but its value still goes
                            // through a parameter.
                            chkSql = "SELECT * FROM CariHareket WITH(NOLOCK) WHERE BelgeNo = @BelgeNo AND HareketTuru = @HareketTuru AND OdemeKodu = @OdemeKodu AND CariKodu = @CariKodu AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu" + bTur;
                            var result2 = db.GetDataTable(chkSql, param);
                            data = new Hashtable();
                            // Upsert as elsewhere: a match is updated in place with the Duzeltme
                            // fields, otherwise a new movement is inserted with the Kayit fields.
                            if (result2.Rows.Count > 0)
                            {
                                data["@CariKodu"] = hizliTahsilat.CariKodu;
                                data["@Tarih"] = hizliTahsilat.Tarih.Date;
                                data["@VadeTarihi"] = hizliTahsilat.Tarih.Date;
                                // The account description is the payment description followed by
                                // the same "KayitAciklama (BelgeNo)" text used for cash, e.g.
                                // "Nakit Merkez Kasa Tahsilat (A-17)".
                                data["@Aciklama"] = string.Format("{0} {1}", odemeAciklama, !string.IsNullOrEmpty(hizliTahsilat.BelgeNo)
                                                ? string.Format("{0} ({1})", odm.KayitAciklama, hizliTahsilat.BelgeNo)
                                                : odm.KayitAciklama);
                                // An entry puts the amount in Alacak and leaves Borc 0; an exit
                                // does the opposite. Example: "G" with Tutar 150 gives Borc 0 and
                                // Alacak 150, while "C" gives Borc 150 and Alacak 0.
                                data["@Borc"] = hizliTahsilat.GirisCikisKod == "G" ? 0 : odm.Tutar;
                                data["@Alacak"] = hizliTahsilat.GirisCikisKod == "C" ? 0 : odm.Tutar;
                                data["@DovizTuru"] = odm.DovizTipi;
                                data["@DovizTutar"] = odm.DovizTutar;
                                data["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                data["@HareketTuru"] = hareketTuru;
                                data["@OdemeKodu"] = odm.OdemeKodu;
                                data["@DuzeltmeTarihi"] = DateTime.Now;
                                data["@DuzeltmeYapan"] = session.KullaniciAdi;
                                updateList.Add(new UpdateList()
                                {
                                    TableName = "CariHareket",
                                    Data = data,
                                    Param = param
                                });
                            }
                            else
                            {
                                // The insert path adds BelgeNo, company and branch, and the Kayit
                                // audit fields. Otherwise it carries the same values as the update
                                // path.
                                data["@CariKodu"] = hizliTahsilat.CariKodu;
                                data["@Tarih"] = hizliTahsilat.Tarih.Date;
                                data["@VadeTarihi"] = hizliTahsilat.Tarih.Date;
                                data["@BelgeNo"] = belgeNo;
                                data["@Aciklama"] = string.Format("{0} {1}", odemeAciklama, !string.IsNullOrEmpty(hizliTahsilat.BelgeNo)
                                                ? string.Format("{0} ({1})", odm.KayitAciklama, hizliTahsilat.BelgeNo)
                                                : odm.KayitAciklama);
                                data["@Borc"] = hizliTahsilat.GirisCikisKod == "G" ? 0 : odm.Tutar;
                                data["@Alacak"] = hizliTahsilat.GirisCikisKod == "C" ? 0 : odm.Tutar;
                                data["@DovizTuru"] = odm.DovizTipi;
                                data["@DovizTutar"] = odm.DovizTutar;
                                data["@HareketTuru"] = hareketTuru;
                                data["@PlasiyerKodu"] = hizliTahsilat.PlasiyerKodu;
                                data["@OdemeKodu"] = odm.OdemeKodu;
                                data["@KayitTarihi"] = DateTime.Now;
                                data["@KayitYapan"] = session.KullaniciAdi;
                                data["@SirketKodu"] = session.SirketKodu;
                                data["@SubeKodu"] = session.SubeKodu;
                                insertLists.Add(new InsertList()
                                {
                                    TableName = "CariHareket",
                                    Data = data
                                });
                            }
                        }
                        // Queued rows are written only here, inserts first and then updates, after
                        // every payment has passed its checks.
                        var ins = db.InsertTransaction(session, insertLists, true);
                        // The two returned values are added together, so one positive result is
                        // enough. For example, 0 from the inserts and 2 from the updates still
                        // counts as success.
                        ins += db.UpdateTransaction(updateList);
                        // default(long) is 0, so this tests for a positive total. A total of zero
                        // or less returns the generic failure message.
                        if (ins > default(long))
                        {
                            return new SuccessResult("Kayıt yapıldı.");
                        }
                        else
                        {
                            return new ErrorResult("Kayıt yapılamadı. Lütfen verilerinizin doğruluğundan emin olduktann sonra tekrar deneyiniz.");
                        }
                    }
                }
                while (true);
            }
            catch (Exception e)
            {
                // Every failure, including errors thrown by the two transactions, comes back as
                // the exception wrapped in an ErrorResult.
                return new ErrorResult(e);
            }
        }
    }
}
