/*
 * Edits an existing invoice, waybill, inter-warehouse transfer or order sent as a FaturaModel over
 * HTTP PUT. It rewrites the record's header, extra notes, stock or order lines, serials,
 * mixed-package components, account movements and payments to match the request. Checks run first
 * in a fixed order, and the first one that fails returns an ErrorDataResult. The stored record is
 * then found by Id within the caller's company and branch, and its stored number and account
 * replace the ones in the request. Some deletes run at once through DeleteTransaction, while the
 * other changes collect in shared delete, update and insert lists that are applied together at the
 * end; FaturaOku then rereads the document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO.Compression;

namespace Britevan.Center.RestApi.Controllers
{
    /// <summary>
    /// Satış Faturası, Alış Faturası, Satış İrsaliyesi, Alış İrsaliyesi
    /// </summary>
    public partial class FaturaController : ApiController
    {
        /// <summary>
        /// Fatura guncelleme
        /// </summary>
        /// <param name="token">GeneratedToken</param>
        /// <param name="fatura">Guncelenecek fatura bilgileri</param>
        /// <returns>Guncellenen faturanın son halini döndrür.</returns>
        [HttpPut]
        [Route("api/fatura/{token}/duzelt")]
        [ResponseType(typeof(FaturaModel))]
        public IDataResult<FaturaModel> FaturaDuzelt(string token, [FromBody]FaturaModel fatura)
        {

            // Everything below runs inside this try. An exception thrown by a database call, a
            // parameter read, a Convert call or a decimal division ends in the catch at the bottom
            // and comes back to the client as an ErrorDataResult built from the exception, not as
            // an unhandled server error.
            try
            {
                // ModelState is filled by ASP.NET Web API while it binds the request body to
                // FaturaModel. Validation attributes on the model are therefore enforced here,
                // before the token is examined or anything is read from the database.
                if (!ModelState.IsValid)
                {
                    // Summary text used only when no entry in ModelState carries a message of its
                    // own.
                    string m = "Model Hata";
                    // Builds a map from each ModelState key to the array of its error messages. A
                    // key whose entry has no errors still appears, with an empty array. The whole
                    // map goes back to the caller, so a client can show a message next to every
                    // failing field and not just the headline one.
                    var modelErrorStructure = ModelState.ToDictionary(
                        kvp => kvp.Key,
                        kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                    );
                    // FirstOrDefault takes the first key, in the dictionary's enumeration order,
                    // whose array is not empty, and that key's first message becomes the headline.
                    // Example: {A: [], B: ["x", "y"]} gives "x". If every array is empty, mm is
                    // null and "Model Hata" stays.
                    var mm = modelErrorStructure.Values.FirstOrDefault(q => q.Length > 0);
                    if (mm != null) m = mm[0];
                    // The response carries both the per-field map and the single headline message
                    // chosen above.
                    return new ErrorDataResult<FaturaModel>(modelErrorStructure, m);
                }

                string str;
                SecurityModel security;
                // TokenKontrol hands back its message and the caller's SecurityModel through out
                // parameters. The decision here rests on security alone: a null model ends the
                // request with str as the message. Every later step reads the company, branch,
                // user name, user Id and admin flag from this model.
                bool tokenKontrol = Helper.TokenKontrol(token, out str, out security);
                if (security == null)
                    return new ErrorDataResult<FaturaModel>(true, str);

                // yetki stays null for admins. It also stays null for a non-admin when the
                // document type has no case in the switch below, and a null yetki never blocks the
                // edit.
                YetkiModel yetki = null;
                // Admin users skip the per-screen lookup entirely, so they may edit every document
                // type.
                if (!security.Admin)
                {
                    string yetkiYok = "";
                    // Each document type chooses the screen name handed to KullaniciYetkiKontrol
                    // for this user, and the text shown if that screen forbids updates. The screen
                    // name is a literal with Turkish letters, and it is the only thing that tells
                    // the lookup which document area is being edited.
                    switch (fatura.FaturaTip)
                    {
                        case FaturaTip.SatisFaturasi:
                            yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Satış Faturası");
                            yetkiYok = "Kullanıcının Satış Faturası düzeltme yetkisi yoktur.";
                            break;
                        case FaturaTip.AlisFaturasi:
                            yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Alış Faturası");
                            yetkiYok = "Kullanıcının Alış Faturası düzeltme yetkisi yoktur.";
                            break;
                        case FaturaTip.SatisIrsaliyesi:
                            yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Satış İrsaliyesi");
                            yetkiYok = "Kullanıcının Satış İrsaliyesi düzeltme yetkisi yoktur.";
                            break;
                        case FaturaTip.AlisIrsaliyesi:
                            yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Alış İrsaliyesi");
                            yetkiYok = "Kullanıcının Alış İrsaliyesi düzeltme yetkisi yoktur.";
                            break;
                        case FaturaTip.MusteriSiparisi:
                            yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Müşteri Siparişi");
                            yetkiYok = "Kullanıcının Müşteri Siparişi düzeltme yetkisi yoktur.";
                            break;
                        case FaturaTip.SaticiSiparisi:
                            yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Satıcı Siparişi");
                            yetkiYok = "Kullanıcının Satıcı Siparişi düzeltme yetkisi yoktur.";
                            break;
                        case FaturaTip.DepolarArasiTransfer:
                            yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Depolar arası transfer");
                            yetkiYok = "Kullanıcının Depolar arası transfer düzeltme yetkisi yoktur.";
                            break;
                    }

                    // The edit is refused only when a permission record came back and its
                    // UpdateIslem flag is false. When KullaniciYetkiKontrol returns null the user
                    // is not stopped here. Example: a record with UpdateIslem false for "Alış
                    // Faturası" blocks purchase-invoice edits, and the reply is "Yetkisiz İşlem:"
                    // followed by the matching yetkiYok text on the next line.
                    if (yetki != null && !yetki.UpdateIslem)
                    {
                        return new ErrorDataResult<FaturaModel>("Yetkisiz İşlem:\n" + yetkiYok);
                    }
                }

                // Both reads return tasks, and .Result blocks the request thread until the general
                // and sales settings of the caller's company and branch are loaded. The general
                // settings steer the salesperson, project, depot, transfer and account-movement
                // rules below. The sales settings only feed the mandatory-note checks.
                var parametre = new ParametreIslemleri();
                var genelParametre = parametre.GenelParametreOku(security.SirketKodu, security.SubeKodu).Result;
                var satisParametre = parametre.SatisParametreOku(security.SirketKodu, security.SubeKodu).Result;
                // fatura is replaced by the model that HesaplamalariYap returns before any total
                // is read. The GenelToplam used by the risk check, the payment-sum checks, the
                // saved header and the account movements is therefore the value in that returned
                // model, not the posted one.
                fatura = HesaplamalariYap(genelParametre, fatura);
                // validList is shared by every later check. Each check adds exactly one entry and
                // then returns at once, so an error built from this list always names a single
                // field.
                var validList = new Dictionary<string, string[]>();
                // With the salesperson setting on, a document without PlasiyerKodu is refused.
                // This is the first check on the document's content after the totals are computed.
                if (genelParametre.PlasiyerUygulamasi && string.IsNullOrEmpty(fatura.PlasiyerKodu))
                {
                    validList.Add("Fatura.PlasiyerKodu", new[] { "Plasiyer Kodu boş olamaz." });
                    return new ErrorDataResult<FaturaModel>(validList, "Hata");
                }

                // The same rule applies to the project code when ProjeUygulamasi is on. The
                // salesperson check runs first, so a document missing both codes reports only
                // PlasiyerKodu.
                if (genelParametre.ProjeUygulamasi && string.IsNullOrEmpty(fatura.ProjeKodu))
                {
                    validList.Add("Fatura.ProjeKodu", new[] { "Proje Kodu boş olamaz." });
                    return new ErrorDataResult<FaturaModel>(validList, "Hata");
                }


                // The customer-risk check applies only to documents of Tipi Acik. Documents of any
                // other Tipi go straight on to the note checks.
                if (fatura.Tipi == Models.Fatura.Tipi.Acik)
                {
                    bool siparisRisklimi = false;
                    bool irsaliyeRisklimi = false;
                    bool faturaRisklimi = false;
                    decimal riskDegeri = 0;
                    // CariRiskKontrol reports through out parameters whether the account is
                    // flagged as risky for orders, for waybills and for invoices, each separately,
                    // and what the account's current risk value is.
                    CariIslemler.CariRiskKontrol(fatura.CariKodu, out siparisRisklimi, out irsaliyeRisklimi, out faturaRisklimi, out riskDegeri);
                    // The document's total is added to the account's current risk value. Example:
                    // riskDegeri -500 with GenelToplam 300 gives -200, which passes. riskDegeri
                    // -100 with GenelToplam 300 gives 200, which is refused if the flag for this
                    // document type is set.
                    decimal totalRisk = riskDegeri + fatura.GenelToplam;
                    // The {0:n2} format follows the thread's current culture and uses group
                    // separators and two decimals. So 1234.5 shows as 1,234.50 under an English
                    // culture and as 1.234,50 under a Turkish one.
                    string riskMsg = string.Format("Dikkat! MÜŞTERİ RİSKLİ\n\nBelge Tutarı: {0:n2}\nRisk Değeri: {1:n2}\nToplam Riski: {2:n2}", fatura.GenelToplam, riskDegeri, totalRisk);
                    // Only sales invoices, sales waybills and customer orders are checked, each
                    // against its own flag. Purchases, transfers and supplier orders pass even for
                    // a flagged account. A refusal returns the risk text under the "Risk" key with
                    // "Müşteri Risk" as the headline.
                    switch (fatura.FaturaTip)
                    {
                        case FaturaTip.SatisFaturasi:
                            if (faturaRisklimi && totalRisk > 0)
                            {
                                validList.Add("Risk", new[] { riskMsg });
                                return new ErrorDataResult<FaturaModel>(validList, "Müşteri Risk");
                            }
                            break;
                        case FaturaTip.SatisIrsaliyesi:
                            if (irsaliyeRisklimi && totalRisk > 0)
                            {
                                validList.Add("Risk", new[] { riskMsg });
                                return new ErrorDataResult<FaturaModel>(validList, "Müşteri Risk");
                            }
                            break;
                        case FaturaTip.MusteriSiparisi:
                            if (siparisRisklimi && totalRisk > 0)
                            {
                                validList.Add("Risk", new[] { riskMsg });
                                return new ErrorDataResult<FaturaModel>(validList, "Müşteri Risk");
                            }
                            break;
                    }
                }

                // The mandatory extra-note rules apply only to the three sales-side types: sales
                // invoice, sales waybill and customer order.
                if (fatura.FaturaTip == FaturaTip.SatisFaturasi || fatura.FaturaTip == FaturaTip.SatisIrsaliyesi || fatura.FaturaTip == FaturaTip.MusteriSiparisi)
                {
                    // Each of the ten ZorunluAcik flags makes the matching FaturaEk note required.
                    // The checks run from 1 to 10 and stop at the first empty note. The message
                    // quotes the label configured as EkAciklamaN in the sales settings, so the
                    // user sees the field under its own name.
                    if (satisParametre.ZorunluAcik1 && string.IsNullOrEmpty(fatura.FaturaEk.EkAciklama1))
                    {
                        validList.Add("Fatura.EkAciklama1", new[] { "Açıklama-1: " + satisParametre.EkAciklama1 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(validList, "Hata");
                    }
                    if (satisParametre.ZorunluAcik2 && string.IsNullOrEmpty(fatura.FaturaEk.EkAciklama2))
                    {
                        validList.Add("Fatura.EkAciklama2", new[] { "Açıklama-2: " + satisParametre.EkAciklama2 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(validList, "Hata");
                    }
                    if (satisParametre.ZorunluAcik3 && string.IsNullOrEmpty(fatura.FaturaEk.EkAciklama3))
                    {
                        validList.Add("Fatura.EkAciklama3", new[] { "Açıklama-3: " + satisParametre.EkAciklama3 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(validList, "Hata");
                    }
                    if (satisParametre.ZorunluAcik4 && string.IsNullOrEmpty(fatura.FaturaEk.EkAciklama4))
                    {
                        validList.Add("Fatura.EkAciklama4", new[] { "Açıklama-4: " + satisParametre.EkAciklama4 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(validList, "Hata");
                    }
                    if (satisParametre.ZorunluAcik5 && string.IsNullOrEmpty(fatura.FaturaEk.EkAciklama5))
                    {
                        validList.Add("Fatura.EkAciklama5", new[] { "Açıklama-5: " + satisParametre.EkAciklama5 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(validList, "Hata");
                    }
                    if (satisParametre.ZorunluAcik6 && string.IsNullOrEmpty(fatura.FaturaEk.EkAciklama6))
                    {
                        validList.Add("Fatura.EkAciklama6", new[] { "Açıklama-6: " + satisParametre.EkAciklama6 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(validList, "Hata");
                    }
                    if (satisParametre.ZorunluAcik7 && string.IsNullOrEmpty(fatura.FaturaEk.EkAciklama7))
                    {
                        validList.Add("Fatura.EkAciklama7", new[] { "Açıklama-7: " + satisParametre.EkAciklama7 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(validList, "Hata");
                    }
                    if (satisParametre.ZorunluAcik8 && string.IsNullOrEmpty(fatura.FaturaEk.EkAciklama8))
                    {
                        validList.Add("Fatura.EkAciklama8", new[] { "Açıklama-8: " + satisParametre.EkAciklama8 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(validList, "Hata");
                    }
                    if (satisParametre.ZorunluAcik9 && string.IsNullOrEmpty(fatura.FaturaEk.EkAciklama9))
                    {
                        validList.Add("Fatura.EkAciklama9", new[] { "Açıklama-9: " + satisParametre.EkAciklama9 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(validList, "Hata");
                    }
                    if (satisParametre.ZorunluAcik10 && string.IsNullOrEmpty(fatura.FaturaEk.EkAciklama10))
                    {
                        validList.Add("Fatura.EkAciklama10", new[] { "Açıklama-10: " + satisParametre.EkAciklama10 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(validList, "Hata");
                    }
                }

                // The number must be exactly 15 characters. This check reads the posted number,
                // but once the stored record is found its own number replaces the posted one. That
                // stored value is the one keys, movements and the derived GIB number are built
                // from.
                if (fatura.FaturaNo.Length != 15)
                {
                    validList.Add("Fatura.FaturaNo", new[] { "Belge Numarası 15 karakter uzunluğunda olmalıdır." });
                    return new ErrorDataResult<FaturaModel>(validList, "Hata");
                }
                // GibFaturaNo may be null or empty; in that case it is derived from the document
                // number when the header is saved. When it is given, it must be exactly 16
                // characters long.
                if (!string.IsNullOrEmpty(fatura.GibFaturaNo) && fatura.GibFaturaNo.Length != 16)
                {
                    validList.Add("Fatura.GibFaturaNo", new[] { "Gib Belge Numarası 16 karakter uzunluğunda olmalıdır." });
                    return new ErrorDataResult<FaturaModel>(validList, "Hata");
                }

                // An empty account code is refused for every document type, including the types
                // below that accept the fifteen-zero code.
                if (string.IsNullOrEmpty(fatura.CariKodu))
                {
                    validList.Add("Fatura.CariKodu", new[] { "Cari Kodu boş olamaz." });
                    return new ErrorDataResult<FaturaModel>(validList, "Hata");
                }

                // For waybills, orders and transfers, the fifteen-zero account code is accepted
                // without a lookup. Any other code must be found by CariKoduKontrol.
                if (fatura.FaturaTip == FaturaTip.SatisIrsaliyesi || fatura.FaturaTip == FaturaTip.AlisIrsaliyesi || fatura.FaturaTip == FaturaTip.MusteriSiparisi || fatura.FaturaTip == FaturaTip.SaticiSiparisi || fatura.FaturaTip == FaturaTip.DepolarArasiTransfer)
                {

                    if (fatura.CariKodu != "000000000000000")
                    {

                        if (!CariIslemler.CariKoduKontrol(fatura.CariKodu))
                        {
                            validList.Add("Fatura.CariKodu", new[] { string.Format("CariKodu: {0} bulunamadı.", fatura.CariKodu) });
                            return new ErrorDataResult<FaturaModel>(validList, "Hata");
                        }
                    }
                }
                else
                {
                    // For the invoice types the lookup runs first, and the fifteen-zero code is
                    // accepted when it is not found. The outcome matches the branch above: only a
                    // code that is neither found nor the fifteen-zero code is refused, and the
                    // code is quoted in the message.
                    if (!CariIslemler.CariKoduKontrol(fatura.CariKodu) && fatura.CariKodu != "000000000000000")
                    {
                        validList.Add("Fatura.CariKodu", new[] { string.Format("CariKodu: {0} bulunamadı.", fatura.CariKodu) });
                        return new ErrorDataResult<FaturaModel>(validList, "Hata");
                    }
                }

                // These lists gather the work handed to the final DeleteTransaction,
                // UpdateTransaction and InsertTransaction calls. Only one of the two document
                // branches runs per request, so the lists never mix invoice and order records.
                var insertList = new List<InsertList>();
                var updateList = new List<UpdateList>();
                var deleteList = new List<DeleteList>();
                // One MsSQLDatabase instance serves every lookup and every transaction call made
                // by this request.
                var databaseApi = new MsSQLDatabase();

                // parameter carries column values, and newItem carries lookup or key values.
                // Before each use that ends up in a queued entry, both are reassigned to a new
                // Hashtable. The queued UpdateList, InsertList and DeleteList objects keep
                // references to these tables, so writing into an old table would silently change
                // an entry that is already queued.
                var parameter = new Hashtable();
                var newItem = new Hashtable();

                // The lines and the payments are checked as below before anything is deleted, so a
                // refused update leaves the stored document and its movements as they were.
                foreach (var item in fatura.FaturaKalem)
                {
                    // Reusing newItem across lines is harmless here because it is only passed to
                    // GetDataTable and is never queued.
                    newItem["@StokKodu"] = item.StokKodu;
                    string msg = null;
                    // A line whose stock code has no StokKarti row is refused. For types other
                    // than the two order types, a line that sends an empty serial list for stock
                    // that SeriKontrol reports as serial-tracked is refused; a null list is not
                    // checked. With depots in use in a branch that is not DepoErpSubesi, a depot
                    // code of zero is refused. The first failing line decides the message.
                    if (databaseApi.GetDataTable("SELECT StokKodu FROM StokKarti WITH(NOLOCK) WHERE StokKodu = @StokKodu", newItem).Rows.Count == 0)
                        msg = "Stok Kodu: {0}\nKalem bilgisi bulunamadı.";
                    else if (fatura.FaturaTip != FaturaTip.MusteriSiparisi && fatura.FaturaTip != FaturaTip.SaticiSiparisi && item.KalemSeri != null && item.KalemSeri.Count == 0 && StokIslemler.SeriKontrol(fatura.FaturaTip, item.StokKodu))
                        msg = "Stok Kodu: {0}\nKalem bilgileinde seri girilmemiş ürün var.";
                    else if (genelParametre.DepoUygulamasi && !genelParametre.DepoErpSubesiMi && item.DepoKodu == 0)
                        msg = "Stok Kodu: {0}\nKalem bilgileinde depo kodu girilmemiş ürün var.";
                    // msg stays null when the line passed all three checks. Otherwise its template
                    // receives the line's stock code, and the whole edit stops.
                    if (msg != null)
                        return new ErrorDataResult<FaturaModel>(string.Format(msg, item.StokKodu));
                }
                // This applies only when payments are sent: the document total must equal the sum
                // of their Tutar values exactly. Example: a total of 1000 with payments of 600 and
                // 400 passes, while 600 and 300 is refused, with the document number in the
                // message.
                if (fatura.FaturaTahsilat != null && fatura.FaturaTahsilat.Count > 0 && fatura.GenelToplam != fatura.FaturaTahsilat.Sum(s => s.Tutar))
                    return new ErrorDataResult<FaturaModel>(string.Format("Belge No: {0}, Fatura toplamı ile tahsilat toplamı farklı.", fatura.FaturaNo));

                // The invoice, waybill and transfer types are kept in the Fatura table. The two
                // order types are handled further down against Siparis.
                if (fatura.FaturaTip == FaturaTip.SatisFaturasi || fatura.FaturaTip == FaturaTip.SatisIrsaliyesi ||
                    fatura.FaturaTip == FaturaTip.AlisFaturasi || fatura.FaturaTip == FaturaTip.AlisIrsaliyesi || fatura.FaturaTip == FaturaTip.DepolarArasiTransfer)
                {

                    parameter = new Hashtable();
                    newItem = new Hashtable();
                    // newItem keeps only @Id and becomes the key of the header update queued
                    // below. belgeParam carries the fuller filter that is used for the lookup.
                    newItem["@Id"] = fatura.Id;
                    // Filtering by SirketKodu and SubeKodu means an Id that belongs to another
                    // company or branch counts as not found. The request then ends with "Fatura
                    // bulunamadı", and none of the delete, update or insert calls has run.
                    var sql = "SELECT TOP 1 * FROM Fatura WITH(NOLOCK) WHERE Id = @Id AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                    var belgeParam = new Hashtable();
                    belgeParam["@Id"] = fatura.Id;
                    belgeParam["@SirketKodu"] = security.SirketKodu;
                    belgeParam["@SubeKodu"] = security.SubeKodu;
                    var dt = databaseApi.GetDataTable(sql, belgeParam);
                    if (dt.Rows.Count > 0)
                    {
                        // The stored Id, number and account code overwrite the posted ones, so
                        // this endpoint cannot renumber a document or move it to another account.
                        // Every key, every movement and the final reread below use these stored
                        // values.
                        fatura.Id = Convert.ToInt32(dt.Rows[0]["Id"]);
                        fatura.FaturaNo = Convert.ToString(dt.Rows[0]["FaturaNo"]);
                        fatura.CariKodu = Convert.ToString(dt.Rows[0]["CariKodu"]);

                        // These are the header columns to overwrite. FaturaNo, CariKodu and the
                        // record-creation columns are not in this table, so the update leaves them
                        // as they are stored.
                        parameter = new Hashtable();
                        parameter["@Tarih"] = fatura.Tarih;
                        parameter["@Tipi"] = fatura.Tipi;
                        parameter["@BrutTutar"] = fatura.BrutTutar;
                        parameter["@SatirIskontoTutar"] = fatura.SatirIskontoTutar;
                        parameter["@MalFazlasiIskontoTutar"] = fatura.MalFazlasiIskontoTutar;
                        parameter["@GenelIskonto1Tutar"] = fatura.GenelIskonto1Tutar;
                        parameter["@GenelIskonto2Tutar"] = fatura.GenelIskonto2Tutar;
                        parameter["@GenelIskonto3Tutar"] = fatura.GenelIskonto3Tutar;
                        parameter["@GenelIskonto1Oran"] = fatura.GenelIskonto1Oran;
                        parameter["@GenelIskonto2Oran"] = fatura.GenelIskonto2Oran;
                        parameter["@GenelIskonto3Oran"] = fatura.GenelIskonto3Oran;
                        parameter["@Kdv"] = fatura.Kdv;
                        parameter["@Aciklama"] = fatura.Aciklama;
                        parameter["@OdemeGunu"] = fatura.OdemeGunu;
                        parameter["@OdemeTarihi"] = fatura.OdemeTarihi;
                        parameter["@KdvDahilMi"] = fatura.KdvDahilMi;
                        // The line count written to the header is the number of lines in the
                        // request as edited.
                        parameter["@FaturaKalemAdedi"] = fatura.FaturaKalem.Count;
                        // A missing delivery date falls back to the document date. The price date
                        // two lines down falls back the same way.
                        parameter["@TeslimTarihi"] = (fatura.TeslimTarihi == null) ? fatura.Tarih : fatura.TeslimTarihi.Value;
                        parameter["@GenelToplam"] = fatura.GenelToplam;
                        parameter["@TevkifatTutar"] = fatura.TevkifatTutar;
                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                        parameter["@DovizTip"] = fatura.DovizTip;
                        parameter["@DovizTutar"] = fatura.DovizTutar;
                        parameter["@KasaKodu"] = fatura.KasaKodu;
                        parameter["@ProjeKodu"] = fatura.ProjeKodu;
                        parameter["@FiyatTarihi"] = (fatura.FiyatTarihi == null) ? fatura.Tarih : fatura.FiyatTarihi.Value;
                        // A non-empty GibFaturaNo has already been held to 16 characters and is
                        // used as sent. An empty one is built from the stored 15-character number
                        // by inserting "0" after its eighth character. Example: "ABCDEFGH1234567"
                        // becomes "ABCDEFGH01234567", which is 16 characters.
                        parameter["@GibFaturaNo"] = (!string.IsNullOrEmpty(fatura.GibFaturaNo)) ? (fatura.GibFaturaNo.Length < 16) ? fatura.GibFaturaNo.Insert(8, "0") : fatura.GibFaturaNo : fatura.FaturaNo.Insert(8, "0");
                        // The edit stamp is the server's local time, together with the caller's
                        // user name from the token.
                        parameter["@DuzeltmeTarihi"] = DateTime.Now;
                        parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                        parameter["@IadeFaturaId"] = fatura.IadeFaturaId;
                        parameter["@IptalTarih"] = fatura.IptalTarih;
                        parameter["@IptalFaturaNo"] = fatura.IptalFaturaNo;
                        parameter["@FisMi"] = fatura.FisMi;
                        parameter["@InternetSatisi"] = fatura.InternetSatisi;
                        parameter["@SirketKodu"] = security.SirketKodu;
                        parameter["@SubeKodu"] = security.SubeKodu;
                        parameter["@SubelerArasiTransfer"] = fatura.SubelerArasiTransfer;
                        parameter["@GidenSubeKodu"] = fatura.GidenSubeKodu;
                        parameter["@FiyatKodu"] = fatura.FiyatKodu;
                        parameter["@ToplamPuan"] = fatura.ToplamPuan;
                        // Every edit writes @Islem as false, whatever value it held before.
                        parameter["@Islem"] = false;

                        // The header update is only queued here. UpdateTransaction applies it at
                        // the end, after the deletes that run immediately in the steps below.
                        updateList.Add(new UpdateList { TableName = "Fatura", Data = parameter, Param = newItem });
                        // An absent FaturaEk is replaced by an empty model, so the ten note reads
                        // below always have an object to read from.
                        if (fatura.FaturaEk == null)
                        {
                            fatura.FaturaEk = new FaturaEkModel();
                        }

                        parameter = new Hashtable();
                        newItem = new Hashtable();
                        newItem["@FaturaId"] = fatura.Id;
                        // Whether a FaturaEk row already exists for the document decides between
                        // an update keyed by FaturaId and an insert.
                        sql = "SELECT * FROM FaturaEk WITH(NOLOCK) WHERE FaturaId = @FaturaId";
                        var dt1 = databaseApi.GetDataTable(sql, newItem);
                        if (dt1.Rows.Count > 0)
                        {
                            parameter["@EkAciklama1"] = fatura.FaturaEk.EkAciklama1;
                            parameter["@EkAciklama2"] = fatura.FaturaEk.EkAciklama2;
                            parameter["@EkAciklama3"] = fatura.FaturaEk.EkAciklama3;
                            parameter["@EkAciklama4"] = fatura.FaturaEk.EkAciklama4;
                            parameter["@EkAciklama5"] = fatura.FaturaEk.EkAciklama5;
                            parameter["@EkAciklama6"] = fatura.FaturaEk.EkAciklama6;
                            parameter["@EkAciklama7"] = fatura.FaturaEk.EkAciklama7;
                            parameter["@EkAciklama8"] = fatura.FaturaEk.EkAciklama8;
                            parameter["@EkAciklama9"] = fatura.FaturaEk.EkAciklama9;
                            parameter["@EkAciklama10"] = fatura.FaturaEk.EkAciklama10;

                            updateList.Add(new UpdateList { TableName = "FaturaEk", Data = parameter, Param = newItem });
                        }
                        else
                        {
                            // The insert needs FaturaId among its columns to link the new notes
                            // row to the document. In the update branch the same value serves only
                            // as the key.
                            parameter["@FaturaId"] = fatura.Id;
                            parameter["@EkAciklama1"] = fatura.FaturaEk.EkAciklama1;
                            parameter["@EkAciklama2"] = fatura.FaturaEk.EkAciklama2;
                            parameter["@EkAciklama3"] = fatura.FaturaEk.EkAciklama3;
                            parameter["@EkAciklama4"] = fatura.FaturaEk.EkAciklama4;
                            parameter["@EkAciklama5"] = fatura.FaturaEk.EkAciklama5;
                            parameter["@EkAciklama6"] = fatura.FaturaEk.EkAciklama6;
                            parameter["@EkAciklama7"] = fatura.FaturaEk.EkAciklama7;
                            parameter["@EkAciklama8"] = fatura.FaturaEk.EkAciklama8;
                            parameter["@EkAciklama9"] = fatura.FaturaEk.EkAciklama9;
                            parameter["@EkAciklama10"] = fatura.FaturaEk.EkAciklama10;


                            insertList.Add(new InsertList { TableName = "FaturaEk", Data = parameter });
                        }

                        // Queues removal of the type-B account movements recorded under this
                        // document number and account in the caller's company and branch. The
                        // document's own movement is rebuilt from the current totals further down
                        // when the posting rules allow it.
                        newItem = new Hashtable();
                        newItem["@CariKodu"] = fatura.CariKodu;
                        newItem["@BelgeNo"] = fatura.FaturaNo;
                        newItem["@HareketTuru"] = "B";
                        newItem["@SirketKodu"] = security.SirketKodu;
                        newItem["@SubeKodu"] = security.SubeKodu;

                        deleteList.Add(new DeleteList { TableName = "CariHareket", Data = newItem });
                        // Lines that came from an order carry SiparisHareketId. For each such
                        // line, the order's FisNo is read so that the order's type-S account
                        // movement for this account can be removed as well.
                        var sevkiyat = fatura.FaturaKalem.Where(q => q.SiparisHareketId != null).ToList();
                        foreach (var item in sevkiyat)
                        {
                            newItem = new Hashtable();
                            newItem["@Id"] = item.SiparisHareketId;
                            var sqlSevkiyat = "select FisNo from SiparisHareket WITH(NOLOCK) WHERE Id = @Id";
                            var dtSevkiyat = databaseApi.GetDataTable(sqlSevkiyat, newItem);
                            // A line whose order movement no longer exists adds nothing to the
                            // delete list.
                            if (dtSevkiyat.Rows.Count > 0)
                            {
                                var fisNo = Convert.ToString(dtSevkiyat.Rows[0][0]);

                                newItem = new Hashtable();
                                newItem["@CariKodu"] = fatura.CariKodu;
                                newItem["@BelgeNo"] = fisNo;
                                newItem["@HareketTuru"] = "S";
                                newItem["@SirketKodu"] = security.SirketKodu;
                                newItem["@SubeKodu"] = security.SubeKodu;

                                deleteList.Add(new DeleteList { TableName = "CariHareket", Data = newItem });
                            }
                        }

                        // These deletes run at once, in their own call, instead of waiting for the
                        // final batch. Clear then empties the list, so the same keys are not sent
                        // again with later deletes.
                        databaseApi.DeleteTransaction(deleteList);
                        deleteList.Clear();

                        newItem = new Hashtable();
                        newItem["@FisNo"] = fatura.FaturaNo;
                        newItem["@CariKod"] = fatura.CariKodu;
                        newItem["@FaturaTip"] = fatura.FaturaTip;
                        newItem["@SirketKodu"] = security.SirketKodu;
                        newItem["@SubeKodu"] = security.SubeKodu;

                        // Lists this document's stored stock movements. KoliStokId IS NULL leaves
                        // out the component rows of mixed packages, so only main lines are
                        // compared with the request's lines. FaturaTip in the filter keeps
                        // movements of another type that share the number out of the comparison.
                        var sqlStokHareket = "SELECT * FROM StokHareket WITH(NOLOCK) WHERE FaturaTip = @FaturaTip AND CariKod = @CariKod AND FisNo = @FisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu AND KoliStokId IS NULL";
                        var sqlStokHareketDt = databaseApi.GetDataTable(sqlStokHareket, newItem);

                        // Only the Ids are kept. They drive both the removal of dropped lines and
                        // the check that an incoming line Id belongs to this document.
                        var faturaStokHareketIdList = sqlStokHareketDt.AsEnumerable()
                            .Select(seri => new { Id = Convert.ToInt32(seri["Id"]) }).ToList();

                        // Each line is converted to the stock card's base unit and checked again.
                        // It is then given its direction and type codes, and either updates its
                        // stored movement or becomes a new one. Its serials, its mixed-package
                        // components and, for transfers, its receiving-side rows are handled along
                        // with it.
                        foreach (var item in fatura.FaturaKalem)
                        {
                            newItem = new Hashtable();
                            newItem["@StokKodu"] = item.StokKodu;
                            // Pay1/Payda1 and Pay2/Payda2 are the card's ratios, used when a line
                            // is entered with OlcuBirim 1 or 2.
                            var sqlStokKarti = "SELECT Pay1, Payda1, Pay2, Payda2 FROM StokKarti WITH(NOLOCK) WHERE StokKodu = @StokKodu";
                            var sqlStokKartiDt = databaseApi.GetDataTable(sqlStokKarti, newItem);



                            if (sqlStokKartiDt.Rows.Count > 0)
                            {
                                var dr = sqlStokKartiDt.Rows[0];
                                var pay1 = Convert.ToDecimal(dr["Pay1"]);
                                var payda1 = Convert.ToDecimal(dr["Payda1"]);
                                var pay2 = Convert.ToDecimal(dr["Pay2"]);
                                var payda2 = Convert.ToDecimal(dr["Payda2"]);
                                // Both ratios are computed for every line whatever its unit. A
                                // card with Payda1 or Payda2 of zero therefore raises a
                                // DivideByZeroException here, and the outer catch turns it into an
                                // error result.
                                var birimCarpani1 = pay1 / payda1;
                                var birimCarpani2 = pay2 / payda2;
                                decimal miktar = 1, miktar2 = 1;
                                // With OlcuBirim 0 the line is stored as sent: its quantity and
                                // prices are not rewritten.
                                if (item.OlcuBirim == 0)
                                {
                                    miktar = item.Miktar * pay1 / payda1;
                                    miktar2 = item.Miktar * pay2 / payda2;
                                }
                                else if (item.OlcuBirim == 1)
                                {
                                    // For unit 1 the quantity becomes Miktar × Payda1 / Pay1, and
                                    // both prices are scaled by entered over converted quantity,
                                    // so the line amount is unchanged. Example: Pay1 1, Payda1 12,
                                    // Miktar 2 and NetFiyat 120 give miktar 24 and NetFiyat 120 ×
                                    // 2 / 24 = 10, still 240 in total.
                                    miktar = item.Miktar * (payda1 / pay1);
                                    miktar2 = miktar * pay2 / payda2;
                                    // Prices are rescaled before Miktar is overwritten because the
                                    // formula needs the entered quantity. With the order swapped,
                                    // the factor would be miktar / miktar and the prices would
                                    // stay unscaled.
                                    item.NetFiyat = item.NetFiyat * item.Miktar / miktar;
                                    item.BrutFiyat = item.BrutFiyat * item.Miktar / miktar;
                                    item.Miktar = miktar;
                                }
                                else if (item.OlcuBirim == 2)
                                {
                                    // Unit 2 uses the second ratio the same way. Example: Pay2 1,
                                    // Payda2 6, Miktar 3 and BrutFiyat 60 give miktar 18 and
                                    // BrutFiyat 60 × 3 / 18 = 10, so the line amount stays 180.
                                    miktar = item.Miktar * (payda2 / pay2);
                                    miktar2 = miktar * pay1 / payda1;
                                    item.NetFiyat = item.NetFiyat * item.Miktar / miktar;
                                    item.BrutFiyat = item.BrutFiyat * item.Miktar / miktar;
                                    item.Miktar = miktar;
                                }
                            }
                            else
                            {
                                // A line whose card is missing stops the edit with its stock code
                                // in the message. The pre-check loop refuses the same case, so
                                // this branch is reached only if the card vanishes between the two
                                // reads.
                                var msg = string.Format("Stok Kodu: {0}\nKalem bilgisi bulunamadı.", item.StokKodu);
                                return new ErrorDataResult<FaturaModel>(msg);
                            }

                            // A line that SeriKontrol reports as serial-tracked for this document
                            // type must send at least one serial. A null KalemSeri skips the check
                            // entirely.
                            if (item.KalemSeri != null)
                            {
                                var seriUrun = StokIslemler.SeriKontrol(fatura.FaturaTip, item.StokKodu);
                                if (seriUrun && item.KalemSeri.Count == 0)
                                {
                                    var msg = string.Format("Stok Kodu: {0}\nKalem bilgileinde seri girilmemiş ürün var.", item.StokKodu);
                                    return new ErrorDataResult<FaturaModel>(msg);
                                }
                            }

                            // With depots in use outside a DepoErpSubesi branch, every line needs
                            // a non-zero depot code. This repeats the pre-check with the same
                            // values.
                            if (genelParametre.DepoUygulamasi && !genelParametre.DepoErpSubesiMi && item.DepoKodu == 0)
                            {
                                var msg = string.Format("Stok Kodu: {0}\nKalem bilgileinde depo kodu girilmemiş ürün var.", item.StokKodu);
                                return new ErrorDataResult<FaturaModel>(msg);
                            }

                            // Sales invoices, sales waybills and transfers get GCKod C, and
                            // purchases get G. Tip is J for invoices, H for waybills and B for
                            // transfers, and BelgeTipi is F for all five. These codes are written
                            // into the movement and serial rows below.
                            switch (fatura.FaturaTip)
                            {
                                case FaturaTip.SatisFaturasi:
                                    item.GCKod = "C";
                                    item.BelgeTipi = "F";
                                    item.Tip = "J";
                                    break;
                                case FaturaTip.AlisFaturasi:
                                    item.GCKod = "G";
                                    item.BelgeTipi = "F";
                                    item.Tip = "J";
                                    break;
                                case FaturaTip.SatisIrsaliyesi:
                                    item.GCKod = "C";
                                    item.BelgeTipi = "F";
                                    item.Tip = "H";
                                    break;
                                case FaturaTip.AlisIrsaliyesi:
                                    item.GCKod = "G";
                                    item.BelgeTipi = "F";
                                    item.Tip = "H";
                                    break;
                                case FaturaTip.DepolarArasiTransfer:
                                    item.GCKod = "C";
                                    item.BelgeTipi = "F";
                                    item.Tip = "B";
                                    break;
                            }

                            // The line description is the account's name from CariAdiBul, or
                            // MUHTELIF for the fifteen-zero code, for which no name is looked up.
                            item.Aciklama = fatura.CariKodu == "000000000000000" ? "MUHTELIF" : CariIslemler.CariAdiBul(fatura.CariKodu);

                            // Dropped lines: a stored movement whose Id matches no line in the
                            // request is removed. Its serial rows, keyed by StokHareketId, are
                            // queued first and the movement itself second, so the serials go
                            // before the row they point to.
                            foreach (var seri in faturaStokHareketIdList)
                            {
                                if (!fatura.FaturaKalem.Select(s => s.Id).Contains(seri.Id))
                                {
                                    newItem = new Hashtable();
                                    newItem["@StokHareketId"] = seri.Id;
                                    deleteList.Add(new DeleteList { TableName = "StokSeri", Data = newItem });
                                    newItem = new Hashtable();
                                    newItem["@Id"] = seri.Id;
                                    deleteList.Add(new DeleteList { TableName = "StokHareket", Data = newItem });
                                }
                            }

                            // The deletes run at once, from inside the per-line loop. An edit that
                            // sends no lines never enters the loop, so none of its stored
                            // movements are removed.
                            databaseApi.DeleteTransaction(deleteList);
                            deleteList.Clear();

                            parameter = new Hashtable();
                            newItem = new Hashtable();
                            newItem["@Id"] = item.Id;
                            var sqlId = "SELECT * FROM StokHareket WITH(NOLOCK) WHERE Id = @Id";
                            var stokHareketId = databaseApi.GetDataTable(sqlId, newItem);
                            // A line updates its stored movement only when the Id exists and is
                            // one of this document's main movements. A line Id that is unknown or
                            // owned by another document falls to the insert branch and becomes a
                            // new row, so another document's movement is never the target of this
                            // update.
                            if (stokHareketId.Rows.Count > 0 && faturaStokHareketIdList.Any(s => s.Id == item.Id))
                            {
                                parameter = new Hashtable();
                                parameter["@StokKodu"] = item.StokKodu;
                                parameter["@FisNo"] = fatura.FaturaNo;
                                parameter["@Miktar"] = item.Miktar;
                                parameter["@GCKod"] = item.GCKod;
                                parameter["@Tarih"] = fatura.Tarih;
                                parameter["@NetFiyat"] = item.NetFiyat;
                                parameter["@BrutFiyat"] = item.BrutFiyat;
                                parameter["@Kdv"] = item.Kdv;
                                parameter["@DepoKodu"] = item.DepoKodu;
                                parameter["@Aciklama"] = item.Aciklama;
                                parameter["@Iskonto1"] = item.Iskonto1;
                                parameter["@Iskonto2"] = item.Iskonto2;
                                parameter["@Iskonto3"] = item.Iskonto3;
                                parameter["@Iskonto4"] = item.Iskonto4;
                                parameter["@Iskonto5"] = item.Iskonto5;
                                parameter["@Iskonto6"] = item.Iskonto6;
                                parameter["@MalFazlasi"] = item.MalFazlasi;
                                parameter["@DovizTipi"] = item.DovizTipi;
                                parameter["@DovizFiyat"] = item.DovizFiyat;
                                parameter["@DovizKur"] = item.DovizKur;
                                parameter["@CariKod"] = fatura.CariKodu;
                                parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                parameter["@EkAlan"] = item.EkALan;
                                parameter["@EkAlan2"] = item.EkAlan2;
                                parameter["@Tip"] = item.Tip;
                                parameter["@BelgeTipi"] = item.BelgeTipi;
                                parameter["@OlcuBirim"] = item.OlcuBirim;
                                parameter["@FaturaTip"] = (int)fatura.FaturaTip;
                                parameter["@GidenDepo"] = item.GidenDepo;
                                parameter["@IrsaliyeNo"] = item.IrsaliyeNo;
                                parameter["@IrsaliyeTarihi"] = item.IrsaliyeTarihi;
                                // The update path writes KayitTarihi and KayitYapan with the
                                // current time and user. On every edit it also sets Onay to true
                                // and Red to false.
                                parameter["@KayitTarihi"] = DateTime.Now;
                                parameter["@KayitYapan"] = security.KullaniciAdi;
                                parameter["@Onay"] = true;
                                parameter["@Red"] = false;
                                parameter["@KampanyaKodu"] = item.KampanyaKodu;
                                parameter["@VergiMuafiyet"] = item.VergiMuafiyet;
                                parameter["@TeslimTarihi"] = item.TeslimTarihi;
                                parameter["@SirketKodu"] = security.SirketKodu;
                                parameter["@SubeKodu"] = security.SubeKodu;
                                parameter["@SiparisHareketId"] = item.SiparisHareketId;
                                parameter["@FiyatKodu"] = item.FiyatKodu;
                                parameter["@Puan"] = item.Puan;
                                // The key holds only @Id, so the update targets exactly this
                                // movement.
                                updateList.Add(new UpdateList { TableName = "StokHareket", Data = parameter, Param = newItem });
                                // Each serial whose Id has a stored StokSeri row is updated in
                                // place. Any other serial is inserted with StokHareketId set
                                // directly to the line's Id, because that movement row already
                                // exists.
                                if (item.KalemSeri != null)
                                foreach (var serial in item.KalemSeri)
                                {
                                    var serialList = new Hashtable();
                                    // newItem is replaced before the lookup because the previous
                                    // table is still the key of the StokHareket update that was
                                    // just queued.
                                    newItem = new Hashtable();
                                    newItem["@Id"] = serial.Id;
                                    var stokSeriId = "SELECT * FROM StokSeri WITH(NOLOCK) WHERE Id = @Id";
                                    var sqlStokSeriId = databaseApi.GetDataTable(stokSeriId, newItem);
                                    if (sqlStokSeriId.Rows.Count > 0)
                                    {
                                        serialList = new Hashtable();
                                        serialList["@SeriNo"] = serial.SeriNo;
                                        serialList["@StokKodu"] = item.StokKodu;
                                        // The serial's date is the line's Tarih. Its GCKod,
                                        // DepoKodu and expiry come from the serial as sent, not
                                        // from the line.
                                        serialList["@Tarih"] = item.Tarih;
                                        serialList["@Aciklama1"] = serial.Aciklama1;
                                        serialList["@Aciklama2"] = serial.Aciklama2;
                                        serialList["@Aciklama3"] = serial.Aciklama3;
                                        serialList["@GCKod"] = serial.GCKod;
                                        serialList["@Miktar"] = serial.Miktar;
                                        serialList["@DepoKodu"] = serial.DepoKodu;
                                        serialList["@SonKullanmaTarihi"] = serial.SonKullanmaTarihi;
                                        serialList["@DuzeltmeTarihi"] = DateTime.Now;
                                        serialList["@DuzeltmeYapan"] = security.KullaniciAdi;
                                        updateList.Add(new UpdateList { TableName = "StokSeri", Data = serialList, Param = newItem });

                                    }
                                    else
                                    {
                                        serialList = new Hashtable();
                                        serialList["@SeriNo"] = serial.SeriNo;
                                        serialList["@StokKodu"] = item.StokKodu;
                                        serialList["@Tarih"] = item.Tarih;
                                        serialList["@Aciklama1"] = serial.Aciklama1;
                                        serialList["@Aciklama2"] = serial.Aciklama2;
                                        serialList["@Aciklama3"] = serial.Aciklama3;
                                        serialList["@StokHareketId"] = item.Id;
                                        serialList["@GCKod"] = serial.GCKod;
                                        serialList["@Miktar"] = serial.Miktar;
                                        serialList["@DepoKodu"] = serial.DepoKodu;
                                        serialList["@SonKullanmaTarihi"] = serial.SonKullanmaTarihi;
                                        serialList["@KayitTarihi"] = DateTime.Now;
                                        serialList["@KayitYapan"] = security.KullaniciAdi;
                                        serialList["@SirketKodu"] = security.SirketKodu;
                                        serialList["@SubeKodu"] = security.SubeKodu;
                                        insertList.Add(new InsertList { TableName = "StokSeri", Data = serialList });
                                    }
                                }

                                // For a transfer outside a DepoErpSubesi branch, the receiving
                                // side is kept as a second set of rows stored as a purchase
                                // invoice. Here they are rebuilt for a line whose movement already
                                // existed.
                                if (fatura.FaturaTip == FaturaTip.DepolarArasiTransfer)
                                {
                                    if (!genelParametre.DepoErpSubesiMi)
                                    {
                                        newItem = new Hashtable();
                                        newItem["@FisNo"] = fatura.FaturaNo;
                                        newItem["@CariKod"] = fatura.CariKodu;
                                        // The receiving rows share the document number and
                                        // account, and only FaturaTip AlisFaturasi tells them
                                        // apart from the transfer's own rows.
                                        newItem["@FaturaTip"] = (int)FaturaTip.AlisFaturasi;
                                        // In a transfer between branches the receiving rows belong
                                        // to GidenSirketKodu and GidenSubeKodu; otherwise they
                                        // belong to the caller's own company and branch.
                                        if (fatura.SubelerArasiTransfer)
                                        {
                                            newItem["@SirketKodu"] = fatura.GidenSirketKodu;
                                            newItem["@SubeKodu"] = fatura.GidenSubeKodu;
                                        }
                                        else
                                        {
                                            newItem["@SirketKodu"] = security.SirketKodu;
                                            newItem["@SubeKodu"] = security.SubeKodu;
                                        }


                                        sqlStokHareket = "SELECT * FROM StokHareket WITH(NOLOCK) WHERE FaturaTip = @FaturaTip AND CariKod = @CariKod AND FisNo = @FisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu AND KoliStokId IS NULL";
                                        // This is the same query as for the document's own
                                        // movements, run with the receiving side's type, company
                                        // and branch.
                                        sqlStokHareketDt = databaseApi.GetDataTable(sqlStokHareket, newItem);

                                        var girisFaturaStokHareketIdList = sqlStokHareketDt.AsEnumerable()
                                            .Select(seri => new { Id = Convert.ToInt32(seri["Id"]) }).ToList();


                                        // Every receiving-side row of the document is removed
                                        // together with its serials and then rebuilt from the
                                        // current line. The deletes run at once while the new rows
                                        // wait in insertList until the end, so repeating this for
                                        // each line removes only rows already stored, never the
                                        // rows queued for earlier lines.
                                        foreach (var seriId in girisFaturaStokHareketIdList)
                                        {
                                            newItem = new Hashtable();
                                            newItem["@StokHareketId"] = seriId.Id;
                                            deleteList.Add(new DeleteList { TableName = "StokSeri", Data = newItem });
                                            newItem = new Hashtable();
                                            newItem["@Id"] = seriId.Id;
                                            deleteList.Add(new DeleteList { TableName = "StokHareket", Data = newItem });
                                        }

                                        databaseApi.DeleteTransaction(deleteList);
                                        deleteList.Clear();

                                        // The receiving row copies the line but is written as G
                                        // into the target depot GidenDepo, with FaturaTip
                                        // AlisFaturasi.
                                        parameter = new Hashtable();
                                        parameter["@StokKodu"] = item.StokKodu;
                                        parameter["@FisNo"] = fatura.FaturaNo;
                                        parameter["@Miktar"] = item.Miktar;
                                        parameter["@GCKod"] = "G";
                                        parameter["@Tarih"] = fatura.Tarih;
                                        parameter["@NetFiyat"] = item.NetFiyat;
                                        parameter["@BrutFiyat"] = item.BrutFiyat;
                                        parameter["@Kdv"] = item.Kdv;
                                        parameter["@DepoKodu"] = item.GidenDepo;
                                        parameter["@Aciklama"] = item.Aciklama;
                                        parameter["@Iskonto1"] = item.Iskonto1;
                                        parameter["@Iskonto2"] = item.Iskonto2;
                                        parameter["@Iskonto3"] = item.Iskonto3;
                                        parameter["@Iskonto4"] = item.Iskonto4;
                                        parameter["@Iskonto5"] = item.Iskonto5;
                                        parameter["@Iskonto6"] = item.Iskonto6;
                                        parameter["@MalFazlasi"] = item.MalFazlasi;
                                        parameter["@DovizTipi"] = item.DovizTipi;
                                        parameter["@DovizFiyat"] = item.DovizFiyat;
                                        parameter["@DovizKur"] = item.DovizKur;
                                        parameter["@CariKod"] = fatura.CariKodu;
                                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                        parameter["@EkAlan"] = item.EkALan;
                                        parameter["@EkAlan2"] = item.EkAlan2;
                                        parameter["@Tip"] = item.Tip;
                                        parameter["@BelgeTipi"] = item.BelgeTipi;
                                        parameter["@OlcuBirim"] = item.OlcuBirim;
                                        parameter["@FaturaTip"] = (int)FaturaTip.AlisFaturasi;
                                        parameter["@KayitTarihi"] = DateTime.Now;
                                        parameter["@KayitYapan"] = security.KullaniciAdi;
                                        parameter["@Onay"] = true;
                                        parameter["@Red"] = false;
                                        parameter["@KampanyaKodu"] = item.KampanyaKodu;
                                        parameter["@VergiMuafiyet"] = item.VergiMuafiyet;
                                        parameter["@TeslimTarihi"] = item.TeslimTarihi;
                                        parameter["@SiparisHareketId"] = item.SiparisHareketId;
                                        parameter["@FiyatKodu"] = item.FiyatKodu;
                                        parameter["@Puan"] = item.Puan;
                                        // The company and branch of the receiving row follow the
                                        // same rule as the lookup above, so a later edit finds it
                                        // again.
                                        if (fatura.SubelerArasiTransfer)
                                        {
                                            parameter["@SirketKodu"] = fatura.GidenSirketKodu;
                                            parameter["@SubeKodu"] = fatura.GidenSubeKodu;
                                        }
                                        else
                                        {
                                            parameter["@SirketKodu"] = security.SirketKodu;
                                            parameter["@SubeKodu"] = security.SubeKodu;
                                        }

                                        insertList.Add(new InsertList { TableName = "StokHareket", Data = parameter });
                                        // Receiving serials are written as G into GidenDepo, in
                                        // the receiving company and branch.
                                        foreach (var serial in item.KalemSeri)
                                        {
                                            var serialList = new Hashtable();
                                            serialList["@SeriNo"] = serial.SeriNo;
                                            serialList["@StokKodu"] = item.StokKodu;
                                            serialList["@Tarih"] = item.Tarih;
                                            serialList["@Aciklama1"] = serial.Aciklama1;
                                            serialList["@Aciklama2"] = serial.Aciklama2;
                                            serialList["@Aciklama3"] = serial.Aciklama3;
                                            serialList["@StokHareketId"] = null;
                                            serialList["@GCKod"] = "G";
                                            serialList["@Miktar"] = serial.Miktar;
                                            serialList["@DepoKodu"] = item.GidenDepo;
                                            serialList["@SonKullanmaTarihi"] = serial.SonKullanmaTarihi;
                                            serialList["@KayitTarihi"] = DateTime.Now;
                                            serialList["@KayitYapan"] = security.KullaniciAdi;
                                            if (fatura.SubelerArasiTransfer)
                                            {
                                                serialList["@SirketKodu"] = fatura.GidenSirketKodu;
                                                serialList["@SubeKodu"] = fatura.GidenSubeKodu;
                                            }
                                            else
                                            {
                                                serialList["@SirketKodu"] = security.SirketKodu;
                                                serialList["@SubeKodu"] = security.SubeKodu;
                                            }

                                            // The receiving movement is still only queued, so no
                                            // Id is known for it here. @StokHareketId is null in
                                            // the data and is named in LastRows, with LastRowTable
                                            // StokHareket.
                                            var lastList = new Hashtable();
                                            lastList["@StokHareketId"] = null;
                                            insertList.Add(new InsertList { TableName = "StokSeri", Data = serialList, LastRows = lastList, LastRowTable = "StokHareket" });
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A line without a matching stored movement becomes a new
                                // StokHareket row. Its own Id is not among the written columns.
                                parameter = new Hashtable();
                                parameter["@StokKodu"] = item.StokKodu;
                                parameter["@FisNo"] = fatura.FaturaNo;
                                parameter["@Miktar"] = item.Miktar;
                                parameter["@GCKod"] = item.GCKod;
                                parameter["@Tarih"] = fatura.Tarih;
                                parameter["@NetFiyat"] = item.NetFiyat;
                                parameter["@BrutFiyat"] = item.BrutFiyat;
                                parameter["@Kdv"] = item.Kdv;
                                parameter["@DepoKodu"] = item.DepoKodu;
                                parameter["@Aciklama"] = item.Aciklama;
                                parameter["@Iskonto1"] = item.Iskonto1;
                                parameter["@Iskonto2"] = item.Iskonto2;
                                parameter["@Iskonto3"] = item.Iskonto3;
                                parameter["@Iskonto4"] = item.Iskonto4;
                                parameter["@Iskonto5"] = item.Iskonto5;
                                parameter["@Iskonto6"] = item.Iskonto6;
                                parameter["@MalFazlasi"] = item.MalFazlasi;
                                parameter["@DovizTipi"] = item.DovizTipi;
                                parameter["@DovizFiyat"] = item.DovizFiyat;
                                parameter["@DovizKur"] = item.DovizKur;
                                parameter["@CariKod"] = fatura.CariKodu;
                                parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                parameter["@EkAlan"] = item.EkALan;
                                parameter["@EkAlan2"] = item.EkAlan2;
                                parameter["@Tip"] = item.Tip;
                                parameter["@BelgeTipi"] = item.BelgeTipi;
                                parameter["@OlcuBirim"] = item.OlcuBirim;
                                parameter["@FaturaTip"] = (int)fatura.FaturaTip;
                                parameter["@GidenDepo"] = item.GidenDepo;
                                parameter["@IrsaliyeNo"] = item.IrsaliyeNo;
                                parameter["@IrsaliyeTarihi"] = item.IrsaliyeTarihi;
                                parameter["@KayitTarihi"] = DateTime.Now;
                                parameter["@KayitYapan"] = security.KullaniciAdi;
                                parameter["@Onay"] = true;
                                parameter["@Red"] = false;
                                parameter["@KampanyaKodu"] = item.KampanyaKodu;
                                parameter["@VergiMuafiyet"] = item.VergiMuafiyet;
                                parameter["@TeslimTarihi"] = item.TeslimTarihi;
                                parameter["@SirketKodu"] = security.SirketKodu;
                                parameter["@SubeKodu"] = security.SubeKodu;
                                parameter["@SiparisHareketId"] = item.SiparisHareketId;
                                parameter["@FiyatKodu"] = item.FiyatKodu;
                                parameter["@Puan"] = item.Puan;
                                insertList.Add(new InsertList { TableName = "StokHareket", Data = parameter });
                                // New serials carry no movement Id because their movement is only
                                // queued. @StokHareketId is null in the data and is named in
                                // LastRows with LastRowTable StokHareket.
                                if (item.KalemSeri != null)
                                {
                                    foreach (var serial in item.KalemSeri)
                                    {
                                        var serialList = new Hashtable();
                                        serialList["@SeriNo"] = serial.SeriNo;
                                        serialList["@StokKodu"] = item.StokKodu;
                                        serialList["@Tarih"] = item.Tarih;
                                        serialList["@Aciklama1"] = serial.Aciklama1;
                                        serialList["@Aciklama2"] = serial.Aciklama2;
                                        serialList["@Aciklama3"] = serial.Aciklama3;
                                        serialList["@StokHareketId"] = null;
                                        // Serials of a new line take GCKod and DepoKodu from the
                                        // line. The update path instead keeps the serial's own
                                        // values.
                                        serialList["@GCKod"] = item.GCKod;
                                        serialList["@Miktar"] = serial.Miktar;
                                        serialList["@DepoKodu"] = item.DepoKodu;
                                        serialList["@SonKullanmaTarihi"] = serial.SonKullanmaTarihi;
                                        serialList["@KayitTarihi"] = DateTime.Now;
                                        serialList["@KayitYapan"] = security.KullaniciAdi;
                                        serialList["@SirketKodu"] = security.SirketKodu;
                                        serialList["@SubeKodu"] = security.SubeKodu;
                                        var lastList = new Hashtable();
                                        lastList["@StokHareketId"] = null;
                                        insertList.Add(new InsertList { TableName = "StokSeri", Data = serialList, LastRows = lastList, LastRowTable = "StokHareket" });
                                    }
                                }

                                // A newly added transfer line also gets its receiving-side row.
                                // Stored receiving rows are not searched or removed on this path.
                                if (fatura.FaturaTip == FaturaTip.DepolarArasiTransfer)
                                {
                                    if (!genelParametre.DepoErpSubesiMi)
                                    {
                                        parameter = new Hashtable();
                                        parameter["@StokKodu"] = item.StokKodu;
                                        parameter["@FisNo"] = fatura.FaturaNo;
                                        parameter["@Miktar"] = item.Miktar;
                                        parameter["@GCKod"] = "G";
                                        parameter["@Tarih"] = fatura.Tarih;
                                        parameter["@NetFiyat"] = item.NetFiyat;
                                        parameter["@BrutFiyat"] = item.BrutFiyat;
                                        parameter["@Kdv"] = item.Kdv;
                                        parameter["@DepoKodu"] = item.GidenDepo;
                                        // The receiving row's description names the route: branch
                                        // to branch for a transfer between branches, otherwise
                                        // depot to depot. Example: DepoKodu 1 and GidenDepo 3 give
                                        // "1-3".
                                        parameter["@Aciklama"] = fatura.SubelerArasiTransfer ? $"{security.SubeKodu}-{fatura.GidenSubeKodu}" : $"{item.DepoKodu}-{item.GidenDepo}";
                                        parameter["@Iskonto1"] = item.Iskonto1;
                                        parameter["@Iskonto2"] = item.Iskonto2;
                                        parameter["@Iskonto3"] = item.Iskonto3;
                                        parameter["@Iskonto4"] = item.Iskonto4;
                                        parameter["@Iskonto5"] = item.Iskonto5;
                                        parameter["@Iskonto6"] = item.Iskonto6;
                                        parameter["@MalFazlasi"] = item.MalFazlasi;
                                        parameter["@DovizTipi"] = item.DovizTipi;
                                        parameter["@DovizFiyat"] = item.DovizFiyat;
                                        parameter["@DovizKur"] = item.DovizKur;
                                        parameter["@CariKod"] = fatura.CariKodu;
                                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                        parameter["@EkAlan"] = item.EkALan;
                                        parameter["@EkAlan2"] = item.EkAlan2;
                                        parameter["@Tip"] = item.Tip;
                                        parameter["@BelgeTipi"] = item.BelgeTipi;
                                        parameter["@OlcuBirim"] = item.OlcuBirim;
                                        parameter["@FaturaTip"] = (int)FaturaTip.AlisFaturasi;
                                        parameter["@KayitTarihi"] = DateTime.Now;
                                        parameter["@KayitYapan"] = security.KullaniciAdi;
                                        parameter["@Onay"] = true;
                                        parameter["@Red"] = false;
                                        parameter["@KampanyaKodu"] = item.KampanyaKodu;
                                        parameter["@VergiMuafiyet"] = item.VergiMuafiyet;
                                        parameter["@TeslimTarihi"] = item.TeslimTarihi;
                                        parameter["@SiparisHareketId"] = item.SiparisHareketId;
                                        parameter["@FiyatKodu"] = item.FiyatKodu;
                                        parameter["@Puan"] = item.Puan;
                                        if (fatura.SubelerArasiTransfer)
                                        {
                                            parameter["@SirketKodu"] = fatura.GidenSirketKodu;
                                            parameter["@SubeKodu"] = fatura.GidenSubeKodu;
                                        }
                                        else
                                        {
                                            parameter["@SirketKodu"] = security.SirketKodu;
                                            parameter["@SubeKodu"] = security.SubeKodu;
                                        }

                                        insertList.Add(new InsertList { TableName = "StokHareket", Data = parameter });
                                        foreach (var serial in item.KalemSeri)
                                        {
                                            var serialList = new Hashtable();
                                            serialList["@SeriNo"] = serial.SeriNo;
                                            serialList["@StokKodu"] = item.StokKodu;
                                            serialList["@Tarih"] = item.Tarih;
                                            serialList["@Aciklama1"] = serial.Aciklama1;
                                            serialList["@Aciklama2"] = serial.Aciklama2;
                                            serialList["@Aciklama3"] = serial.Aciklama3;
                                            serialList["@StokHareketId"] = null;
                                            serialList["@GCKod"] = "G";
                                            serialList["@Miktar"] = serial.Miktar;
                                            serialList["@DepoKodu"] = item.GidenDepo;
                                            serialList["@SonKullanmaTarihi"] = serial.SonKullanmaTarihi;
                                            serialList["@KayitTarihi"] = DateTime.Now;
                                            serialList["@KayitYapan"] = security.KullaniciAdi;
                                            if (fatura.SubelerArasiTransfer)
                                            {
                                                serialList["@SirketKodu"] = fatura.GidenSirketKodu;
                                                serialList["@SubeKodu"] = fatura.GidenSubeKodu;
                                            }
                                            else
                                            {
                                                serialList["@SirketKodu"] = security.SirketKodu;
                                                serialList["@SubeKodu"] = security.SubeKodu;
                                            }

                                            var lastList = new Hashtable();
                                            lastList["@StokHareketId"] = null;
                                            insertList.Add(new InsertList { TableName = "StokSeri", Data = serialList, LastRows = lastList, LastRowTable = "StokHareket" });
                                        }
                                    }
                                }
                            }

                            // Components of a mixed package are written as extra movements whose
                            // KoliStokId is the parent line's Id. The KoliStokId IS NULL filter
                            // above keeps them out of the dropped-line comparison.
                            if (item.KarmaKoli != null)
                            {
                                foreach (var koli in item.KarmaKoli)
                                {
                                    parameter = new Hashtable();
                                    newItem = new Hashtable();
                                    // A stored component is matched by the parent line's Id and
                                    // the component's stock code together. The same two values
                                    // form the key of the update queued below.
                                    newItem["@KoliStokId"] = item.Id;
                                    newItem["@StokKodu"] = koli.BilesenStokKodu;
                                    var sqlKoli = "SELECT * FROM StokHareket WITH(NOLOCK) WHERE KoliStokId = @KoliStokId AND StokKodu = @StokKodu";
                                    var dtKoli = databaseApi.GetDataTable(sqlKoli, newItem);

                                    // An existing component row is updated with the component's
                                    // code, quantity and price. Its depot, discounts, currency and
                                    // remaining fields are copied from the parent line.
                                    if (dtKoli.Rows.Count > 0)
                                    {
                                        parameter = new Hashtable();
                                        parameter["@StokKodu"] = koli.BilesenStokKodu;
                                        parameter["@FisNo"] = fatura.FaturaNo;
                                        parameter["@Miktar"] = koli.BilesenMiktar;
                                        parameter["@GCKod"] = item.GCKod;
                                        parameter["@Tarih"] = fatura.Tarih;
                                        // Both net and gross price take BilesenFiyat, while the
                                        // parent's six discount rates are copied alongside
                                        // unchanged.
                                        parameter["@NetFiyat"] = koli.BilesenFiyat;
                                        parameter["@BrutFiyat"] = koli.BilesenFiyat;
                                        parameter["@Kdv"] = item.Kdv;
                                        parameter["@DepoKodu"] = item.DepoKodu;
                                        parameter["@Aciklama"] = item.Aciklama;
                                        parameter["@Iskonto1"] = item.Iskonto1;
                                        parameter["@Iskonto2"] = item.Iskonto2;
                                        parameter["@Iskonto3"] = item.Iskonto3;
                                        parameter["@Iskonto4"] = item.Iskonto4;
                                        parameter["@Iskonto5"] = item.Iskonto5;
                                        parameter["@Iskonto6"] = item.Iskonto6;
                                        parameter["@MalFazlasi"] = item.MalFazlasi;
                                        parameter["@DovizTipi"] = item.DovizTipi;
                                        parameter["@DovizFiyat"] = item.DovizFiyat;
                                        parameter["@DovizKur"] = item.DovizKur;
                                        parameter["@CariKod"] = fatura.CariKodu;
                                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                        parameter["@EkAlan"] = item.EkALan;
                                        parameter["@EkAlan2"] = item.EkAlan2;
                                        parameter["@OlcuBirim"] = item.OlcuBirim;
                                        parameter["@FaturaTip"] = (int)fatura.FaturaTip;
                                        parameter["@GidenDepo"] = item.GidenDepo;
                                        parameter["@IrsaliyeNo"] = item.IrsaliyeNo;
                                        parameter["@IrsaliyeTarihi"] = item.IrsaliyeTarihi;
                                        parameter["@DuzeltmeTarihi"] = DateTime.Now;
                                        parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                                        parameter["@Onay"] = true;
                                        parameter["@Red"] = false;
                                        parameter["@KampanyaKodu"] = item.KampanyaKodu;
                                        parameter["@VergiMuafiyet"] = item.VergiMuafiyet;
                                        parameter["@TeslimTarihi"] = item.TeslimTarihi;
                                        parameter["@SirketKodu"] = security.SirketKodu;
                                        parameter["@SubeKodu"] = security.SubeKodu;
                                        parameter["@SiparisHareketId"] = item.SiparisHareketId;
                                        parameter["@FiyatKodu"] = item.FiyatKodu;
                                        parameter["@KoliStokId"] = item.Id;
                                        updateList.Add(new UpdateList { TableName = "StokHareket", Data = parameter, Param = newItem });
                                        // The parent line's serials are written again, under the
                                        // parent's stock code and the document date. Each one is
                                        // updated when its Id exists, and otherwise inserted with
                                        // a null StokHareketId named in LastRows.
                                        foreach (var serial in item.KalemSeri)
                                        {
                                            var serialList = new Hashtable();
                                            newItem = new Hashtable();
                                            newItem["@Id"] = serial.Id;
                                            var stokSeriId = "SELECT * FROM StokSeri WITH(NOLOCK) WHERE Id = @Id";
                                            var sqlStokSeriId = databaseApi.GetDataTable(stokSeriId, newItem);
                                            if (sqlStokSeriId.Rows.Count > 0)
                                            {
                                                serialList = new Hashtable();
                                                serialList["@SeriNo"] = serial.SeriNo;
                                                serialList["@StokKodu"] = item.StokKodu;
                                                serialList["@Tarih"] = fatura.Tarih;
                                                serialList["@Aciklama1"] = serial.Aciklama1;
                                                serialList["@Aciklama2"] = serial.Aciklama2;
                                                serialList["@Aciklama3"] = serial.Aciklama3;
                                                serialList["@GCKod"] = serial.GCKod;
                                                serialList["@Miktar"] = serial.Miktar;
                                                serialList["@DepoKodu"] = serial.DepoKodu;
                                                serialList["@SonKullanmaTarihi"] = serial.SonKullanmaTarihi;
                                                serialList["@DuzeltmeTarihi"] = DateTime.Now;
                                                serialList["@DuzeltmeYapan"] = security.KullaniciAdi;
                                                serialList["@SirketKodu"] = security.SirketKodu;
                                                serialList["@SubeKodu"] = security.SubeKodu;
                                                updateList.Add(new UpdateList { TableName = "StokSeri", Data = serialList, Param = newItem });
                                            }
                                            else
                                            {
                                                serialList = new Hashtable();
                                                serialList["@SeriNo"] = serial.SeriNo;
                                                serialList["@StokKodu"] = item.StokKodu;
                                                serialList["@Tarih"] = fatura.Tarih;
                                                serialList["@Aciklama1"] = serial.Aciklama1;
                                                serialList["@Aciklama2"] = serial.Aciklama2;
                                                serialList["@Aciklama3"] = serial.Aciklama3;
                                                serialList["@StokHareketId"] = null;
                                                serialList["@GCKod"] = serial.GCKod;
                                                serialList["@Miktar"] = serial.Miktar;
                                                serialList["@DepoKodu"] = serial.DepoKodu;
                                                serialList["@SonKullanmaTarihi"] = serial.SonKullanmaTarihi;
                                                serialList["@KayitTarihi"] = DateTime.Now;
                                                serialList["@KayitYapan"] = security.KullaniciAdi;
                                                serialList["@SirketKodu"] = security.SirketKodu;
                                                serialList["@SubeKodu"] = security.SubeKodu;
                                                var lastListKoliSeri = new Hashtable();
                                                lastListKoliSeri["@StokHareketId"] = null;
                                                insertList.Add(new InsertList { TableName = "StokSeri", Data = serialList, LastRows = lastListKoliSeri, LastRowTable = "StokHareket" });
                                            }


                                        }
                                        // continue skips the insert code below. An existing
                                        // component is therefore only updated, and its
                                        // receiving-side row for transfers is not rebuilt.
                                        continue;
                                    }

                                    // A component with no stored row is inserted as a new movement
                                    // that carries the parent line's Id in KoliStokId.
                                    parameter = new Hashtable();
                                    parameter["@StokKodu"] = koli.BilesenStokKodu;
                                    parameter["@FisNo"] = fatura.FaturaNo;
                                    parameter["@Miktar"] = koli.BilesenMiktar;
                                    parameter["@GCKod"] = item.GCKod;
                                    parameter["@Tarih"] = fatura.Tarih;
                                    parameter["@NetFiyat"] = koli.BilesenFiyat;
                                    parameter["@BrutFiyat"] = koli.BilesenFiyat;
                                    parameter["@Kdv"] = item.Kdv;
                                    parameter["@DepoKodu"] = item.DepoKodu;
                                    parameter["@Aciklama"] = item.Aciklama;
                                    parameter["@Iskonto1"] = item.Iskonto1;
                                    parameter["@Iskonto2"] = item.Iskonto2;
                                    parameter["@Iskonto3"] = item.Iskonto3;
                                    parameter["@Iskonto4"] = item.Iskonto4;
                                    parameter["@Iskonto5"] = item.Iskonto5;
                                    parameter["@Iskonto6"] = item.Iskonto6;
                                    parameter["@MalFazlasi"] = item.MalFazlasi;
                                    parameter["@DovizTipi"] = item.DovizTipi;
                                    parameter["@DovizFiyat"] = item.DovizFiyat;
                                    parameter["@DovizKur"] = item.DovizKur;
                                    parameter["@CariKod"] = fatura.CariKodu;
                                    // Here the salesperson comes from the line, while main
                                    // movements take the header's PlasiyerKodu.
                                    parameter["@PlasiyerKodu"] = item.PlasiyerKodu;
                                    parameter["@EkAlan"] = item.EkALan;
                                    parameter["@EkAlan2"] = item.EkAlan2;
                                    parameter["@Tip"] = item.Tip;
                                    parameter["@BelgeTipi"] = item.BelgeTipi;
                                    parameter["@OlcuBirim"] = item.OlcuBirim;
                                    parameter["@FaturaTip"] = (int)fatura.FaturaTip;
                                    parameter["@GidenDepo"] = item.GidenDepo;
                                    parameter["@IrsaliyeNo"] = item.IrsaliyeNo;
                                    parameter["@IrsaliyeTarihi"] = item.IrsaliyeTarihi;
                                    parameter["@KayitTarihi"] = DateTime.Now;
                                    parameter["@KayitYapan"] = security.KullaniciAdi;
                                    parameter["@Onay"] = true;
                                    parameter["@Red"] = false;
                                    parameter["@KampanyaKodu"] = item.KampanyaKodu;
                                    parameter["@VergiMuafiyet"] = item.VergiMuafiyet;
                                    parameter["@TeslimTarihi"] = item.TeslimTarihi;
                                    parameter["@SirketKodu"] = security.SirketKodu;
                                    parameter["@SubeKodu"] = security.SubeKodu;
                                    parameter["@SiparisHareketId"] = item.SiparisHareketId;
                                    parameter["@FiyatKodu"] = item.FiyatKodu;
                                    parameter["@KoliStokId"] = item.Id;
                                    var lastList = new Hashtable();
                                    lastList["@KoliStokId"] = null;
                                    // @KoliStokId is given twice: as item.Id in the data, and as a
                                    // null entry in LastRows with LastRowTable StokHareket and
                                    // LastRowEkleme true. Which of the two ends up stored is
                                    // decided inside InsertTransaction.
                                    insertList.Add(new InsertList { TableName = "StokHareket", Data = parameter, LastRows = lastList, LastRowTable = "StokHareket", LastRowEkleme = true });
                                    // The parent line's serials are queued once more for this new
                                    // component, each with a null StokHareketId named in LastRows.
                                    foreach (var serial in item.KalemSeri)
                                    {
                                        var serialList = new Hashtable();
                                        serialList["@SeriNo"] = serial.SeriNo;
                                        serialList["@StokKodu"] = item.StokKodu;
                                        serialList["@Tarih"] = fatura.Tarih;
                                        serialList["@Aciklama1"] = serial.Aciklama1;
                                        serialList["@Aciklama2"] = serial.Aciklama2;
                                        serialList["@Aciklama3"] = serial.Aciklama3;
                                        serialList["@StokHareketId"] = null;
                                        serialList["@GCKod"] = serial.GCKod;
                                        serialList["@Miktar"] = serial.Miktar;
                                        serialList["@DepoKodu"] = serial.DepoKodu;
                                        serialList["@SonKullanmaTarihi"] = serial.SonKullanmaTarihi;
                                        serialList["@KayitTarihi"] = DateTime.Now;
                                        serialList["@KayitYapan"] = security.KullaniciAdi;
                                        serialList["@SirketKodu"] = security.SirketKodu;
                                        serialList["@SubeKodu"] = security.SubeKodu;
                                        var lastListSeri = new Hashtable();
                                        lastListSeri["@StokHareketId"] = null;
                                        insertList.Add(new InsertList { TableName = "StokSeri", Data = serialList, LastRows = lastListSeri, LastRowTable = "StokHareket" });
                                    }


                                    // For transfers outside a DepoErpSubesi branch, each new
                                    // component also gets a receiving-side G row in GidenDepo.
                                    // That row is tagged with the parent's stock code in
                                    // KoliStokKodu instead of a KoliStokId.
                                    if (fatura.FaturaTip == FaturaTip.DepolarArasiTransfer)
                                    {
                                        if (!genelParametre.DepoErpSubesiMi)
                                        {
                                            parameter = new Hashtable();
                                            parameter["@StokKodu"] = koli.BilesenStokKodu;
                                            parameter["@FisNo"] = fatura.FaturaNo;
                                            parameter["@Miktar"] = koli.BilesenMiktar;
                                            parameter["@GCKod"] = "G";
                                            parameter["@Tarih"] = fatura.Tarih;
                                            parameter["@NetFiyat"] = koli.BilesenFiyat;
                                            parameter["@BrutFiyat"] = koli.BilesenFiyat;
                                            parameter["@Kdv"] = item.Kdv;
                                            parameter["@DepoKodu"] = item.GidenDepo;
                                            parameter["@Aciklama"] = item.Aciklama;
                                            parameter["@Iskonto1"] = item.Iskonto1;
                                            parameter["@Iskonto2"] = item.Iskonto2;
                                            parameter["@Iskonto3"] = item.Iskonto3;
                                            parameter["@Iskonto4"] = item.Iskonto4;
                                            parameter["@Iskonto5"] = item.Iskonto5;
                                            parameter["@Iskonto6"] = item.Iskonto6;
                                            parameter["@MalFazlasi"] = item.MalFazlasi;
                                            parameter["@DovizTipi"] = item.DovizTipi;
                                            parameter["@DovizFiyat"] = item.DovizFiyat;
                                            parameter["@DovizKur"] = item.DovizKur;
                                            parameter["@CariKod"] = fatura.CariKodu;
                                            parameter["@PlasiyerKodu"] = item.PlasiyerKodu;
                                            parameter["@EkAlan"] = item.EkALan;
                                            parameter["@EkAlan2"] = item.EkAlan2;
                                            parameter["@Tip"] = item.Tip;
                                            parameter["@BelgeTipi"] = item.BelgeTipi;
                                            parameter["@OlcuBirim"] = item.OlcuBirim;
                                            parameter["@FaturaTip"] = (int)FaturaTip.AlisFaturasi;
                                            parameter["@KayitTarihi"] = DateTime.Now;
                                            parameter["@KayitYapan"] = security.KullaniciAdi;
                                            parameter["@Onay"] = true;
                                            parameter["@Red"] = false;
                                            parameter["@KampanyaKodu"] = item.KampanyaKodu;
                                            parameter["@VergiMuafiyet"] = item.VergiMuafiyet;
                                            parameter["@TeslimTarihi"] = item.TeslimTarihi;
                                            parameter["@SiparisHareketId"] = item.SiparisHareketId;
                                            parameter["@FiyatKodu"] = item.FiyatKodu;
                                            parameter["@KoliStokKodu"] = item.StokKodu;
                                            if (fatura.SubelerArasiTransfer)
                                            {
                                                parameter["@SirketKodu"] = fatura.GidenSirketKodu;
                                                parameter["@SubeKodu"] = fatura.GidenSubeKodu;
                                            }
                                            else
                                            {
                                                parameter["@SirketKodu"] = security.SirketKodu;
                                                parameter["@SubeKodu"] = security.SubeKodu;
                                            }

                                            insertList.Add(new InsertList { TableName = "StokHareket", Data = parameter });
                                            foreach (var serial in item.KalemSeri)
                                            {
                                                var serialList = new Hashtable();
                                                serialList["@SeriNo"] = serial.SeriNo;
                                                serialList["@StokKodu"] = item.StokKodu;
                                                serialList["@Tarih"] = fatura.Tarih;
                                                serialList["@Aciklama1"] = serial.Aciklama1;
                                                serialList["@Aciklama2"] = serial.Aciklama2;
                                                serialList["@Aciklama3"] = serial.Aciklama3;
                                                serialList["@StokHareketId"] = null;
                                                serialList["@GCKod"] = "G";
                                                serialList["@Miktar"] = serial.Miktar;
                                                serialList["@DepoKodu"] = item.GidenDepo;
                                                serialList["@SonKullanmaTarihi"] = serial.SonKullanmaTarihi;
                                                serialList["@KayitTarihi"] = DateTime.Now;
                                                serialList["@KayitYapan"] = security.KullaniciAdi;
                                                serialList["@SirketKodu"] = security.SirketKodu;
                                                serialList["@SubeKodu"] = security.SubeKodu;

                                                var lastListDat = new Hashtable();
                                                lastListDat["@StokHareketId"] = null;
                                                insertList.Add(new InsertList { TableName = "StokSeri", Data = serialList, LastRows = lastListDat, LastRowTable = "StokHareket" });
                                            }
                                        }
                                    }
                                }

                            }



                        }

                        // An account movement is written only for a real account, not the
                        // fifteen-zero code, and only when the document is Tipi Acik or the
                        // setting to post closed invoices to accounts is on. Example: a closed
                        // invoice with that setting off leaves the account without a movement, and
                        // its type-B movement removed earlier is not recreated.
                        if ((fatura.Tipi == Models.Fatura.Tipi.Acik && fatura.CariKodu != "000000000000000") || (fatura.CariKodu != "000000000000000" && genelParametre.KapaliFaturalarCariHareketlerineIslensin))
                        {
                            parameter = new Hashtable();
                            newItem = new Hashtable();
                            newItem["@CariKodu"] = fatura.CariKodu;
                            newItem["@HareketTuru"] = "B";
                            newItem["@BelgeNo"] = fatura.FaturaNo;
                            newItem["@SirketKodu"] = security.SirketKodu;
                            newItem["@SubeKodu"] = security.SubeKodu;
                            string aciklama = "";
                            // The search pattern and the new description both depend on the type.
                            // The % around each pattern lets LIKE match both the plain and the
                            // İADE form, so the row is found even if the document's return status
                            // changed after it was written.
                            switch (fatura.FaturaTip)
                            {
                                case FaturaTip.SatisFaturasi:
                                    newItem["@Aciklama"] = "%FATURAMIZ%";
                                    aciklama = fatura.Tipi == Models.Fatura.Tipi.Iade ? "İADE FATURAMIZ" : "FATURAMIZ";
                                    break;
                                case FaturaTip.AlisFaturasi:
                                    newItem["@Aciklama"] = "%FATURANIZ%";
                                    aciklama = fatura.Tipi == Models.Fatura.Tipi.Iade ? "İADE FATURANIZ" : "FATURANIZ";
                                    break;
                                case FaturaTip.SatisIrsaliyesi:
                                    newItem["@Aciklama"] = "%İRSALİYEMİZ%";
                                    aciklama = "İRSALİYEMİZ";
                                    break;
                                case FaturaTip.AlisIrsaliyesi:
                                    newItem["@Aciklama"] = "%İRSALİYENİZ%";
                                    aciklama = "İRSALİYENİZ";
                                    break;
                                case FaturaTip.DepolarArasiTransfer:
                                    newItem["@Aciklama"] = "%DAT FİŞİ%";
                                    aciklama = "DAT FİŞİ";
                                    break;
                            }
                            var sqlCariHareket = "SELECT * FROM CariHareket WITH(NOLOCK) WHERE CariKodu = @CariKodu AND HareketTuru = @HareketTuru AND BelgeNo = @BelgeNo AND Aciklama LIKE @Aciklama AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                            var sqlCariHareketDt = databaseApi.GetDataTable(sqlCariHareket, newItem);

                            // When a row is found, the key's @Aciklama is replaced with the stored
                            // text, so the update keyed on it matches that exact row. The new
                            // description written may differ from it, for example after a change
                            // to or from Tipi Iade.
                            if (sqlCariHareketDt.Rows.Count > 0)
                            {
                                var ac = Convert.ToString(sqlCariHareketDt.Rows[0]["Aciklama"]);
                                newItem["@Aciklama"] = ac;
                                parameter = new Hashtable();
                                parameter["@Tarih"] = fatura.Tarih;
                                parameter["@VadeTarihi"] = fatura.OdemeTarihi;
                                parameter["@BelgeNo"] = fatura.FaturaNo;
                                parameter["@Aciklama"] = aciklama;
                                parameter["@SirketKodu"] = security.SirketKodu;
                                parameter["@SubeKodu"] = security.SubeKodu;
                                // Sales invoices, sales waybills and transfers put the total on
                                // the Borc side. Purchase invoices and purchase waybills put it on
                                // the Alacak side.
                                switch (fatura.FaturaTip)
                                {
                                    case FaturaTip.SatisFaturasi:
                                        parameter["@Borc"] = fatura.GenelToplam;
                                        parameter["@Alacak"] = 0;
                                        break;
                                    case FaturaTip.AlisFaturasi:
                                        parameter["@Borc"] = 0;
                                        parameter["@Alacak"] = fatura.GenelToplam;
                                        break;
                                    case FaturaTip.SatisIrsaliyesi:
                                        parameter["@Borc"] = fatura.GenelToplam;
                                        parameter["@Alacak"] = 0;
                                        break;
                                    case FaturaTip.AlisIrsaliyesi:
                                        parameter["@Borc"] = 0;
                                        parameter["@Alacak"] = fatura.GenelToplam;
                                        break;
                                    case FaturaTip.DepolarArasiTransfer:
                                        parameter["@Borc"] = fatura.GenelToplam;
                                        parameter["@Alacak"] = 0;
                                        break;
                                }
                                parameter["@DovizTuru"] = fatura.DovizTip;
                                parameter["@DovizTutar"] = fatura.DovizTutar;
                                parameter["@HareketTuru"] = "B";
                                parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                parameter["@Puan"] = fatura.ToplamPuan;
                                parameter["@DuzeltmeTarihi"] = DateTime.Now;
                                parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                                updateList.Add(new UpdateList { TableName = "CariHareket", Data = parameter, Param = newItem });
                            }
                            else
                            {
                                // With no stored movement, a new type-B row is inserted with the
                                // same amounts and description as the update would have written.
                                parameter = new Hashtable();
                                parameter["@CariKodu"] = fatura.CariKodu;
                                parameter["@Tarih"] = fatura.Tarih;
                                parameter["@VadeTarihi"] = fatura.OdemeTarihi;
                                parameter["@BelgeNo"] = fatura.FaturaNo;
                                parameter["@Aciklama"] = aciklama;

                                switch (fatura.FaturaTip)
                                {
                                    case FaturaTip.SatisFaturasi:
                                        parameter["@Borc"] = fatura.GenelToplam;
                                        parameter["@Alacak"] = 0;
                                        break;
                                    case FaturaTip.AlisFaturasi:
                                        parameter["@Borc"] = 0;
                                        parameter["@Alacak"] = fatura.GenelToplam;
                                        break;
                                    case FaturaTip.SatisIrsaliyesi:
                                        parameter["@Borc"] = fatura.GenelToplam;
                                        parameter["@Alacak"] = 0;
                                        break;
                                    case FaturaTip.AlisIrsaliyesi:
                                        parameter["@Borc"] = 0;
                                        parameter["@Alacak"] = fatura.GenelToplam;
                                        break;
                                    case FaturaTip.DepolarArasiTransfer:
                                        parameter["@Borc"] = fatura.GenelToplam;
                                        parameter["@Alacak"] = 0;
                                        break;
                                }
                                parameter["@DovizTuru"] = fatura.DovizTip;
                                parameter["@DovizTutar"] = fatura.DovizTutar;
                                parameter["@HareketTuru"] = "B";
                                parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                parameter["@Puan"] = fatura.ToplamPuan;
                                parameter["@KayitTarihi"] = DateTime.Now;
                                parameter["@KayitYapan"] = security.KullaniciAdi;
                                parameter["@SirketKodu"] = security.SirketKodu;
                                parameter["@SubeKodu"] = security.SubeKodu;
                                insertList.Add(new InsertList { TableName = "CariHareket", Data = parameter });
                            }
                        }


                        // Payments are reconciled one by one against the document's stored
                        // Tahsilat rows.
                        if (fatura.FaturaTahsilat != null && fatura.FaturaTahsilat.Count > 0)
                        {

                            // This repeats the earlier total check with the same values.
                            if (fatura.GenelToplam !=
                                fatura.FaturaTahsilat.Sum(s => s.Tutar))
                            {
                                var msgTah = string.Format("Belge No: {0}, Fatura toplamı ile tahsilat toplamı farklı.", fatura.FaturaNo);
                                return new ErrorDataResult<FaturaModel>(msgTah);
                            }


                            foreach (var tahsilat in fatura.FaturaTahsilat)
                            {
                                newItem = new Hashtable();
                                // The document's stored payments are reread for every posted
                                // payment.
                                newItem["@FaturaId"] = fatura.Id;
                                var sqlTahsilat = "SELECT * FROM Tahsilat WITH(NOLOCK) WHERE FaturaId = @FaturaId";
                                var sqlTahsilatDt = databaseApi.GetDataTable(sqlTahsilat, newItem);

                                var tahsilatList = sqlTahsilatDt.AsEnumerable()
                                .Select(t => new { Id = Convert.ToInt32(t["Id"]) }).ToList();


                                foreach (var tahsilatId in tahsilatList)
                                {
                                    // A stored payment that is missing from the request has its
                                    // cash or bank movement removed. The stored payment's
                                    // SozlesmeKodu decides which of the two.
                                    if (!fatura.FaturaTahsilat.Select(s => s.Id).Contains(tahsilatId.Id))
                                    {
                                        // NAKİT selects the cash-desk entry, found by the stored
                                        // KasaKodu, the number, the account, type F and the
                                        // direction. Any other value is taken as a bank account
                                        // code for BankaHesapHareket.
                                        var sozlesmeKodu = sqlTahsilatDt.AsEnumerable().Where(t => Convert.ToInt32(t["Id"]) == tahsilatId.Id).Select(s => new { SozlesmeKodu = Convert.ToString(s["SozlesmeKodu"]) }).FirstOrDefault().SozlesmeKodu;
                                        if (sozlesmeKodu == "NAKİT")
                                        {
                                            var kasaKodu = sqlTahsilatDt.AsEnumerable().Where(t => Convert.ToInt32(t["Id"]) == tahsilatId.Id).Select(s => new { KasaKodu = Convert.ToString(s["KasaKodu"]) }).FirstOrDefault().KasaKodu;
                                            newItem = new Hashtable();
                                            newItem["@KasaKodu"] = kasaKodu;
                                            newItem["@FisNo"] = fatura.FaturaNo;
                                            newItem["@Tip"] = "F";
                                            newItem["@Kod"] = fatura.CariKodu;
                                            // Direction is G for sales invoices and sales waybills
                                            // and C for the other types, the same rule the cash
                                            // entries below are written with.
                                            newItem["@GCKod"] = (fatura.FaturaTip == FaturaTip.SatisFaturasi || fatura.FaturaTip == FaturaTip.SatisIrsaliyesi) ? "G" : "C";
                                            newItem["@SirketKodu"] = security.SirketKodu;
                                            newItem["@SubeKodu"] = security.SubeKodu;
                                            deleteList.Add(new DeleteList { TableName = "KasaHareket", Data = newItem });
                                        }
                                        else
                                        {
                                            newItem = new Hashtable();
                                            newItem["@HesapKodu"] = sozlesmeKodu;
                                            newItem["@BelgeNo"] = fatura.FaturaNo;
                                            // Bank entries are matched as HareketTipi Giris with
                                            // HareketTuru 0, the same values that new bank entries
                                            // below are written with.
                                            newItem["@HareketTipi"] = (int)HareketTipi.Giris;
                                            newItem["@HareketTuru"] = 0;
                                            newItem["@SirketKodu"] = security.SirketKodu;
                                            newItem["@SubeKodu"] = security.SubeKodu;
                                            deleteList.Add(new DeleteList { TableName = "BankaHesapHareket", Data = newItem });
                                        }

                                    }
                                }

                                // The removals run at once, once for each posted payment.
                                databaseApi.DeleteTransaction(deleteList);
                                deleteList.Clear();

                                parameter = new Hashtable();
                                newItem = new Hashtable();
                                newItem["@Id"] = tahsilat.Id;
                                var sqlTahsilatId = "SELECT * FROM Tahsilat WITH(NOLOCK) WHERE Id = @Id";
                                var stokTahsilatId = databaseApi.GetDataTable(sqlTahsilatId, newItem);
                                // A payment updates its stored row only when the Id exists and
                                // belongs to this document. Otherwise it is inserted as a new
                                // payment.
                                if (stokTahsilatId.Rows.Count > 0 && tahsilatList.Any(t => t.Id == tahsilat.Id))
                                {
                                    parameter = new Hashtable();
                                    parameter["@SozlesmeKodu"] = tahsilat.SozlesmeKodu;
                                    parameter["@TaksitSayisi"] = tahsilat.TaksitSayisi;
                                    parameter["@DovizTip"] = tahsilat.DovizTip;
                                    parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                    parameter["@Kur"] = tahsilat.Kur;
                                    parameter["@Tutar"] = tahsilat.Tutar;
                                    parameter["@KartNo"] = tahsilat.KartNo;
                                    parameter["@ProjeKodu"] = tahsilat.ProjeKodu;
                                    parameter["@PlasiyerKodu"] = tahsilat.PlasiyerKodu;
                                    // The stored description is NAKİT for the cash contract code
                                    // and KREDİ KARTI for every other code.
                                    parameter["@Aciklama"] = (tahsilat.SozlesmeKodu == "NAKİT") ? "NAKİT" : "KREDİ KARTI";
                                    parameter["@KasaKodu"] = tahsilat.KasaKodu;
                                    // FaturaId is written as the payment sent it, not taken from
                                    // the stored document Id.
                                    parameter["@FaturaId"] = tahsilat.FaturaId;
                                    parameter["@DuzeltmeTarihi"] = DateTime.Now;
                                    parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                                    parameter["@Iptal"] = false;
                                    parameter["@SirketKodu"] = security.SirketKodu;
                                    parameter["@SubeKodu"] = security.SubeKodu;
                                    updateList.Add(new UpdateList { TableName = "Tahsilat", Data = parameter, Param = newItem });
                                }
                                else
                                {
                                    parameter = new Hashtable();
                                    parameter["@SozlesmeKodu"] = tahsilat.SozlesmeKodu;
                                    parameter["@TaksitSayisi"] = tahsilat.TaksitSayisi;
                                    parameter["@DovizTip"] = tahsilat.DovizTip;
                                    parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                    parameter["@Kur"] = tahsilat.Kur;
                                    parameter["@Tutar"] = tahsilat.Tutar;
                                    parameter["@KartNo"] = tahsilat.KartNo;
                                    parameter["@ProjeKodu"] = tahsilat.ProjeKodu;
                                    parameter["@PlasiyerKodu"] = tahsilat.PlasiyerKodu;
                                    parameter["@Aciklama"] = (tahsilat.SozlesmeKodu == "NAKİT") ? "NAKİT" : "KREDİ KARTI";
                                    parameter["@KasaKodu"] = tahsilat.KasaKodu;
                                    parameter["@FaturaId"] = tahsilat.FaturaId;
                                    parameter["@KayitTarihi"] = DateTime.Now;
                                    parameter["@KayitYapan"] = security.KullaniciAdi;
                                    parameter["@Iptal"] = false;
                                    parameter["@SirketKodu"] = security.SirketKodu;
                                    parameter["@SubeKodu"] = security.SubeKodu;
                                    var lastList = new Hashtable();
                                    lastList["@FaturaId"] = null;
                                    // The new payment's FaturaId is also named as null in
                                    // LastRows, with LastRowTable Fatura.
                                    insertList.Add(new InsertList { TableName = "Tahsilat", Data = parameter, LastRows = lastList, LastRowTable = "Fatura" });
                                }

                                // A cash payment writes a cash-desk entry; any other contract code
                                // writes a bank-account entry.
                                if (tahsilat.SozlesmeKodu == "NAKİT")
                                {
                                    parameter = new Hashtable();
                                    newItem = new Hashtable();
                                    newItem["@KasaKodu"] = fatura.KasaKodu;
                                    newItem["@FisNo"] = fatura.FaturaNo;
                                    newItem["@Kod"] = fatura.CariKodu;
                                    newItem["@Tip"] = "F";
                                    newItem["@SirketKodu"] = security.SirketKodu;
                                    newItem["@SubeKodu"] = security.SubeKodu;
                                    // The first lookup ties the cash entry to this payment through
                                    // EntegreKey, the payment Id. When no stored entry carries
                                    // that Id, the second lookup below, without EntegreKey, takes
                                    // over.
                                    newItem["@EntegreKey"] = tahsilat.Id;

                                    var sqlKasa = "SELECT * FROM KasaHareket WITH(NOLOCK) WHERE EntegreKey = @EntegreKey AND KasaKodu = @KasaKodu AND FisNo = @FisNo AND Kod = @Kod AND Tip = @Tip AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                    var sqlKasaDt = databaseApi.GetDataTable(sqlKasa, newItem);

                                    // The fallback matches any type-F cash entry with this desk,
                                    // number and account.
                                    if (sqlKasaDt.Rows.Count == 0)
                                    {
                                        newItem = new Hashtable();
                                        newItem["@KasaKodu"] = fatura.KasaKodu;
                                        newItem["@FisNo"] = fatura.FaturaNo;
                                        newItem["@Kod"] = fatura.CariKodu;
                                        newItem["@Tip"] = "F";
                                        newItem["@SirketKodu"] = security.SirketKodu;
                                        newItem["@SubeKodu"] = security.SubeKodu;
                                        sqlKasa = "SELECT * FROM KasaHareket WITH(NOLOCK) WHERE  KasaKodu = @KasaKodu AND FisNo = @FisNo AND Kod = @Kod AND Tip = @Tip AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        sqlKasaDt = databaseApi.GetDataTable(sqlKasa, newItem);
                                    }

                                    // The update key is whichever lookup found rows. After the
                                    // fallback, the update therefore applies to every entry that
                                    // the fallback matched.
                                    if (sqlKasaDt.Rows.Count > 0)
                                    {
                                        parameter = new Hashtable();
                                        parameter["@KasaKodu"] = fatura.KasaKodu;
                                        parameter["@Tarih"] = fatura.Tarih;
                                        parameter["@FisNo"] = fatura.FaturaNo;
                                        // G for sales invoices and sales waybills and C otherwise,
                                        // as in the removal above.
                                        parameter["@GCKod"] = (fatura.FaturaTip == FaturaTip.SatisFaturasi || fatura.FaturaTip == FaturaTip.SatisIrsaliyesi) ? "G" : "C";
                                        parameter["@Tip"] = "F";
                                        // Both Aciklama and Kod hold the account code.
                                        parameter["@Aciklama"] = fatura.CariKodu;
                                        parameter["@Tutar"] = tahsilat.Tutar;
                                        parameter["@Kod"] = fatura.CariKodu;
                                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                        parameter["@Zaman"] = DateTime.Now;
                                        parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                        parameter["@DuzeltmeTarihi"] = DateTime.Now;
                                        parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                                        parameter["@SirketKodu"] = security.SirketKodu;
                                        parameter["@SubeKodu"] = security.SubeKodu;
                                        parameter["@DovizTip"] = tahsilat.DovizTip;
                                        parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                        updateList.Add(new UpdateList { TableName = "KasaHareket", Data = parameter, Param = newItem });
                                    }
                                    else
                                    {
                                        parameter = new Hashtable();
                                        parameter["@KasaKodu"] = fatura.KasaKodu;
                                        parameter["@Tarih"] = fatura.Tarih;
                                        parameter["@FisNo"] = fatura.FaturaNo;
                                        parameter["@GCKod"] = (fatura.FaturaTip == FaturaTip.SatisFaturasi || fatura.FaturaTip == FaturaTip.SatisIrsaliyesi) ? "G" : "C";
                                        parameter["@Tip"] = "F";
                                        parameter["@Aciklama"] = fatura.CariKodu;
                                        parameter["@Tutar"] = tahsilat.Tutar;
                                        parameter["@Kod"] = fatura.CariKodu;
                                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                        parameter["@Zaman"] = DateTime.Now;
                                        parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                        parameter["@KayitTarihi"] = DateTime.Now;
                                        parameter["@KayitYapan"] = security.KullaniciAdi;
                                        parameter["@SirketKodu"] = security.SirketKodu;
                                        parameter["@SubeKodu"] = security.SubeKodu;
                                        parameter["@DovizTip"] = tahsilat.DovizTip;
                                        parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                        // A new cash entry has EntegreKey null in the data, and
                                        // EntegreKey is named in LastRows with LastRowTable
                                        // Tahsilat.
                                        parameter["@EntegreKey"] = null;
                                        var lastList = new Hashtable();
                                        lastList["@EntegreKey"] = null;
                                        insertList.Add(new InsertList { TableName = "KasaHareket", Data = parameter, LastRowTable = "Tahsilat", LastRows = lastList });
                                    }
                                }
                                else
                                {
                                    parameter = new Hashtable();
                                    newItem = new Hashtable();
                                    newItem["@HesapKodu"] = tahsilat.SozlesmeKodu;
                                    newItem["@BelgeNo"] = fatura.FaturaNo;
                                    newItem["@HareketTipi"] = (int)HareketTipi.Giris;
                                    newItem["@HareketTuru"] = 0;
                                    newItem["@Aciklama"] = fatura.CariKodu;
                                    newItem["@SirketKodu"] = security.SirketKodu;
                                    newItem["@SubeKodu"] = security.SubeKodu;
                                    // The bank entry is first matched through ReferansNo, the
                                    // payment Id, and then, if nothing is found, without it.
                                    newItem["@ReferansNo"] = tahsilat.Id;

                                    var sqlBanka = @"SELECT * FROM BankaHesapHareket  WITH(NOLOCK)
                                        WHERE HesapKodu = @HesapKodu 
                                        AND BelgeNo = @BelgeNo 
                                        AND HareketTipi = @HareketTipi 
                                        AND HareketTuru = @HareketTuru
                                        AND Aciklama = @Aciklama
                                        AND SirketKodu = @SirketKodu
                                        AND SubeKodu = @SubeKodu
                                        AND ReferansNo = @ReferansNo";
                                    var sqlBankaDt = databaseApi.GetDataTable(sqlBanka, newItem);

                                    if (sqlBankaDt.Rows.Count == 0)
                                    {
                                        newItem = new Hashtable();
                                        newItem["@HesapKodu"] = tahsilat.SozlesmeKodu;
                                        newItem["@BelgeNo"] = fatura.FaturaNo;
                                        newItem["@HareketTipi"] = (int)HareketTipi.Giris;
                                        newItem["@HareketTuru"] = 0;
                                        newItem["@Aciklama"] = fatura.CariKodu;
                                        newItem["@SirketKodu"] = security.SirketKodu;
                                        newItem["@SubeKodu"] = security.SubeKodu;
                                        sqlBanka = @"SELECT * FROM BankaHesapHareket  WITH(NOLOCK)
                                        WHERE HesapKodu = @HesapKodu 
                                        AND BelgeNo = @BelgeNo 
                                        AND HareketTipi = @HareketTipi 
                                        AND HareketTuru = @HareketTuru
                                        AND Aciklama = @Aciklama
                                        AND SirketKodu = @SirketKodu
                                        AND SubeKodu = @SubeKodu";
                                        sqlBankaDt = databaseApi.GetDataTable(sqlBanka, newItem);
                                    }

                                    // The update key is the one from the lookup that found rows.
                                    if (sqlBankaDt.Rows.Count > 0)
                                    {
                                        parameter = new Hashtable();
                                        parameter["@Tarih"] = fatura.Tarih;
                                        parameter["@VadeTarihi"] = fatura.OdemeTarihi;
                                        // B for sales invoices and sales waybills, A for the other
                                        // types.
                                        parameter["@BorcAlacak"] = (fatura.FaturaTip == FaturaTip.SatisFaturasi || fatura.FaturaTip == FaturaTip.SatisIrsaliyesi) ? "B" : "A";
                                        parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                        parameter["@Tutar"] = tahsilat.Tutar;
                                        parameter["@DovizTipi"] = tahsilat.DovizTip;
                                        parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                        parameter["@DuzeltmeTarihi"] = DateTime.Now;
                                        parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                                        parameter["@SirketKodu"] = security.SirketKodu;
                                        parameter["@SubeKodu"] = security.SubeKodu;
                                        parameter["@DovizTipi"] = tahsilat.DovizTip;
                                        parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                        updateList.Add(new UpdateList { TableName = "BankaHesapHareket", Data = parameter, Param = newItem });
                                    }
                                    else
                                    {
                                        parameter = new Hashtable();
                                        parameter["@HesapKodu"] = tahsilat.SozlesmeKodu;
                                        parameter["@Tarih"] = fatura.Tarih;
                                        parameter["@VadeTarihi"] = fatura.OdemeTarihi;
                                        parameter["@BorcAlacak"] = (fatura.FaturaTip == FaturaTip.SatisFaturasi || fatura.FaturaTip == FaturaTip.SatisIrsaliyesi) ? "B" : "A";
                                        parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                        parameter["@Tutar"] = tahsilat.Tutar;
                                        parameter["@DovizTipi"] = tahsilat.DovizTip;
                                        parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                        parameter["@Aciklama"] = fatura.CariKodu;
                                        parameter["@BelgeNo"] = fatura.FaturaNo;
                                        parameter["@HareketTipi"] = (int)HareketTipi.Giris;
                                        parameter["@HareketTuru"] = 0;
                                        parameter["@KayitTarihi"] = DateTime.Now;
                                        parameter["@KayitYapan"] = security.KullaniciAdi;
                                        parameter["@SirketKodu"] = security.SirketKodu;
                                        parameter["@SubeKodu"] = security.SubeKodu;
                                        parameter["@DovizTipi"] = tahsilat.DovizTip;
                                        parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                        // A new bank entry has ReferansNo null in the data, and
                                        // ReferansNo is named in LastRows with LastRowTable
                                        // Tahsilat.
                                        parameter["@ReferansNo"] = null;
                                        var lastList = new Hashtable();
                                        lastList["@ReferansNo"] = null;
                                        insertList.Add(new InsertList { TableName = "BankaHesapHareket", Data = parameter, LastRowTable = "Tahsilat", LastRows = lastList });
                                    }
                                }
                                // Payments whose contract code is exactly ACIK produce no account
                                // movement. The == comparison on strings is ordinal, so case and
                                // letters must match.
                                if (tahsilat.SozlesmeKodu != "ACIK")
                                {
                                    // Unlike the document's own movement, Tipi Acik alone is
                                    // enough here, even with the fifteen-zero code. Otherwise a
                                    // real account and the closed-invoice setting are both
                                    // required.
                                    if (fatura.Tipi == Models.Fatura.Tipi.Acik || (fatura.CariKodu != "000000000000000" && genelParametre.KapaliFaturalarCariHareketlerineIslensin))
                                    {
                                        parameter = new Hashtable();
                                        newItem = new Hashtable();
                                        newItem["@CariKodu"] = fatura.CariKodu;
                                        newItem["@HareketTuru"] = "B";
                                        newItem["@BelgeNo"] = fatura.FaturaNo;
                                        // Payment movements are type B under the same number, and
                                        // they are matched by the payment's own Aciklama exactly
                                        // rather than by a pattern.
                                        newItem["@Aciklama"] = tahsilat.Aciklama;
                                        newItem["@SirketKodu"] = security.SirketKodu;
                                        newItem["@SubeKodu"] = security.SubeKodu;
                                        var sqlCari = "SELECT * FROM CariHareket WITH(NOLOCK) WHERE CariKodu = @CariKodu AND HareketTuru = @HareketTuru AND BelgeNo = @BelgeNo AND Aciklama = @Aciklama AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        var sqlCariHareketDt = databaseApi.GetDataTable(sqlCari, newItem);

                                        if (sqlCariHareketDt.Rows.Count > 0)
                                        {
                                            parameter = new Hashtable();
                                            parameter["@Tarih"] = fatura.Tarih;
                                            parameter["@VadeTarihi"] = fatura.OdemeTarihi;
                                            // For a sales invoice or sales waybill the payment
                                            // goes to Alacak, and for a purchase invoice to Borc.
                                            // Purchase waybills and transfers set neither column.
                                            switch (fatura.FaturaTip)
                                            {
                                                case FaturaTip.SatisFaturasi:
                                                    parameter["@Borc"] = 0;
                                                    parameter["@Alacak"] = tahsilat.Tutar;
                                                    break;
                                                case FaturaTip.SatisIrsaliyesi:
                                                    parameter["@Borc"] = 0;
                                                    parameter["@Alacak"] = tahsilat.Tutar;
                                                    break;
                                                case FaturaTip.AlisFaturasi:
                                                    parameter["@Borc"] = tahsilat.Tutar;
                                                    parameter["@Alacak"] = 0;
                                                    break;
                                            }
                                            parameter["@DovizTuru"] = tahsilat.DovizTip;
                                            parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                            parameter["@HareketTuru"] = "B";
                                            parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                            parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                            parameter["@DuzeltmeTarihi"] = DateTime.Now;
                                            parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                                            parameter["@SirketKodu"] = security.SirketKodu;
                                            parameter["@SubeKodu"] = security.SubeKodu;
                                            updateList.Add(new UpdateList { TableName = "CariHareket", Data = parameter, Param = newItem });
                                        }
                                        else
                                        {
                                            parameter = new Hashtable();
                                            parameter["@CariKodu"] = fatura.CariKodu;
                                            parameter["@Tarih"] = fatura.Tarih;
                                            parameter["@VadeTarihi"] = fatura.OdemeTarihi;
                                            parameter["@BelgeNo"] = fatura.FaturaNo;
                                            parameter["@Aciklama"] = tahsilat.Aciklama;
                                            switch (fatura.FaturaTip)
                                            {
                                                case FaturaTip.SatisFaturasi:
                                                    parameter["@Borc"] = 0;
                                                    parameter["@Alacak"] = tahsilat.Tutar;
                                                    break;
                                                case FaturaTip.SatisIrsaliyesi:
                                                    parameter["@Borc"] = 0;
                                                    parameter["@Alacak"] = tahsilat.Tutar;
                                                    break;
                                                case FaturaTip.AlisFaturasi:
                                                    parameter["@Borc"] = tahsilat.Tutar;
                                                    parameter["@Alacak"] = 0;
                                                    break;
                                            }
                                            parameter["@DovizTuru"] = tahsilat.DovizTip;
                                            parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                            parameter["@HareketTuru"] = "B";
                                            parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                            parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                            parameter["@KayitTarihi"] = DateTime.Now;
                                            parameter["@KayitYapan"] = security.KullaniciAdi;
                                            parameter["@SirketKodu"] = security.SirketKodu;
                                            parameter["@SubeKodu"] = security.SubeKodu;
                                            insertList.Add(new InsertList { TableName = "CariHareket", Data = parameter });
                                        }
                                    }

                                }


                            }
                        }


                        // The remaining queued work runs in three calls: deletes, then updates,
                        // then inserts. Each call returns a count.
                        var resultDelete = databaseApi.DeleteTransaction(deleteList);
                        var resultUpdate = databaseApi.UpdateTransaction(updateList);
                        var resultInsert = databaseApi.InsertTransaction(security, insertList, true);



                        // Any positive total counts as success, even when only one of the three
                        // calls changed rows.
                        var result = resultDelete + resultUpdate + resultInsert;


                        if (result > 0)
                        {
                            // The document is reread with its stored number and account, so the
                            // response reflects the database after the edit.
                            return FaturaOku(token, fatura.FaturaTip, fatura.FaturaNo, fatura.CariKodu, false);
                        }

                        // All three calls together reported nothing done.
                        return new ErrorDataResult<FaturaModel>(string.Format("Belge No: {0} Kayıt Yapılamadı.", fatura.FaturaNo));
                    }
                    // No Fatura row has this Id in the caller's company and branch.
                    validList.Add("Fatura", new string[] { "Fatura bulunamadı." });
                    return new ErrorDataResult<FaturaModel>(validList, "Hata");

                }

                // Orders are edited in Siparis, SiparisEk and SiparisHareket, following the same
                // steps as the invoice branch but without serials or receiving-side transfer rows.
                if (fatura.FaturaTip == FaturaTip.MusteriSiparisi || fatura.FaturaTip == FaturaTip.SaticiSiparisi)
                {
                    parameter = new Hashtable();
                    newItem = new Hashtable();
                    newItem["@Id"] = fatura.Id;
                    // The same company and branch filter as for invoices applies, so an order from
                    // elsewhere counts as not found.
                    var sql = "SELECT TOP 1 * FROM Siparis WITH(NOLOCK) WHERE Id = @Id AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                    var belgeParam = new Hashtable();
                    belgeParam["@Id"] = fatura.Id;
                    belgeParam["@SirketKodu"] = security.SirketKodu;
                    belgeParam["@SubeKodu"] = security.SubeKodu;
                    var dt = databaseApi.GetDataTable(sql, belgeParam);
                    if (dt.Rows.Count > 0)
                    {
                        // The stored order number, read from SiparisNo, replaces FaturaNo, and it
                        // is used as FisNo and BelgeNo everywhere below.
                        fatura.Id = Convert.ToInt32(dt.Rows[0]["Id"]);
                        fatura.FaturaNo = Convert.ToString(dt.Rows[0]["SiparisNo"]);
                        fatura.CariKodu = Convert.ToString(dt.Rows[0]["CariKodu"]);

                        parameter = new Hashtable();
                        parameter["@Tarih"] = fatura.Tarih;
                        parameter["@Tipi"] = fatura.Tipi;
                        parameter["@BrutTutar"] = fatura.BrutTutar;
                        parameter["@SatirIskontoTutar"] = fatura.SatirIskontoTutar;
                        parameter["@MalFazlasiIskontoTutar"] = fatura.MalFazlasiIskontoTutar;
                        parameter["@GenelIskonto1Tutar"] = fatura.GenelIskonto1Tutar;
                        parameter["@GenelIskonto2Tutar"] = fatura.GenelIskonto2Tutar;
                        parameter["@GenelIskonto3Tutar"] = fatura.GenelIskonto3Tutar;
                        parameter["@GenelIskonto1Oran"] = fatura.GenelIskonto1Oran;
                        parameter["@GenelIskonto2Oran"] = fatura.GenelIskonto2Oran;
                        parameter["@GenelIskonto3Oran"] = fatura.GenelIskonto3Oran;
                        parameter["@Kdv"] = fatura.Kdv;
                        parameter["@Aciklama"] = fatura.Aciklama;
                        parameter["@OdemeGunu"] = fatura.OdemeGunu;
                        parameter["@OdemeTarihi"] = fatura.OdemeTarihi;
                        parameter["@KdvDahilMi"] = fatura.KdvDahilMi;
                        // The order header stores the line count in SiparisKalemAdedi.
                        parameter["@SiparisKalemAdedi"] = fatura.FaturaKalem.Count;
                        parameter["@TeslimTarihi"] = (fatura.TeslimTarihi == null) ? fatura.Tarih : fatura.TeslimTarihi.Value;
                        parameter["@GenelToplam"] = fatura.GenelToplam;
                        parameter["@TevkifatTutar"] = fatura.TevkifatTutar;
                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                        parameter["@DovizTip"] = fatura.DovizTip;
                        parameter["@DovizTutar"] = fatura.DovizTutar;
                        parameter["@KasaKodu"] = fatura.KasaKodu;
                        parameter["@ProjeKodu"] = fatura.ProjeKodu;
                        parameter["@FiyatTarihi"] = (fatura.FiyatTarihi == null) ? fatura.Tarih : fatura.FiyatTarihi.Value;
                        parameter["@GibFaturaNo"] = (!string.IsNullOrEmpty(fatura.GibFaturaNo)) ? (fatura.GibFaturaNo.Length < 16) ? fatura.GibFaturaNo.Insert(8, "0") : fatura.GibFaturaNo : fatura.FaturaNo.Insert(8, "0");
                        parameter["@DuzeltmeTarihi"] = DateTime.Now;
                        parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                        parameter["@IadeFaturaId"] = fatura.IadeFaturaId;
                        parameter["@IptalTarih"] = fatura.IptalTarih;
                        parameter["@IptalFaturaNo"] = fatura.IptalFaturaNo;
                        parameter["@FisMi"] = fatura.FisMi;
                        parameter["@InternetSatisi"] = fatura.InternetSatisi;
                        parameter["@SirketKodu"] = security.SirketKodu;
                        parameter["@SubeKodu"] = security.SubeKodu;
                        parameter["@SubelerArasiTransfer"] = fatura.SubelerArasiTransfer;
                        parameter["@GidenSubeKodu"] = fatura.GidenSubeKodu;
                        parameter["@FiyatKodu"] = fatura.FiyatKodu;
                        parameter["@ToplamPuan"] = fatura.ToplamPuan;
                        parameter["@Islem"] = false;

                        updateList.Add(new UpdateList { TableName = "Siparis", Data = parameter, Param = newItem });

                        if (fatura.FaturaEk == null)
                        {
                            fatura.FaturaEk = new FaturaEkModel();
                        }

                        parameter = new Hashtable();
                        newItem = new Hashtable();
                        // Whether a SiparisEk row exists decides between an update keyed by
                        // SiparisId and an insert that carries SiparisId as a column.
                        newItem["@SiparisId"] = fatura.Id;
                        sql = "SELECT * FROM SiparisEk WITH(NOLOCK) WHERE SiparisId = @SiparisId";
                        var dt1 = databaseApi.GetDataTable(sql, newItem);
                        if (dt1.Rows.Count > 0)
                        {
                            parameter["@EkAciklama1"] = fatura.FaturaEk.EkAciklama1;
                            parameter["@EkAciklama2"] = fatura.FaturaEk.EkAciklama2;
                            parameter["@EkAciklama3"] = fatura.FaturaEk.EkAciklama3;
                            parameter["@EkAciklama4"] = fatura.FaturaEk.EkAciklama4;
                            parameter["@EkAciklama5"] = fatura.FaturaEk.EkAciklama5;
                            parameter["@EkAciklama6"] = fatura.FaturaEk.EkAciklama6;
                            parameter["@EkAciklama7"] = fatura.FaturaEk.EkAciklama7;
                            parameter["@EkAciklama8"] = fatura.FaturaEk.EkAciklama8;
                            parameter["@EkAciklama9"] = fatura.FaturaEk.EkAciklama9;
                            parameter["@EkAciklama10"] = fatura.FaturaEk.EkAciklama10;

                            updateList.Add(new UpdateList { TableName = "SiparisEk", Data = parameter, Param = newItem });
                        }
                        else
                        {
                            parameter["@SiparisId"] = fatura.Id;
                            parameter["@EkAciklama1"] = fatura.FaturaEk.EkAciklama1;
                            parameter["@EkAciklama2"] = fatura.FaturaEk.EkAciklama2;
                            parameter["@EkAciklama3"] = fatura.FaturaEk.EkAciklama3;
                            parameter["@EkAciklama4"] = fatura.FaturaEk.EkAciklama4;
                            parameter["@EkAciklama5"] = fatura.FaturaEk.EkAciklama5;
                            parameter["@EkAciklama6"] = fatura.FaturaEk.EkAciklama6;
                            parameter["@EkAciklama7"] = fatura.FaturaEk.EkAciklama7;
                            parameter["@EkAciklama8"] = fatura.FaturaEk.EkAciklama8;
                            parameter["@EkAciklama9"] = fatura.FaturaEk.EkAciklama9;
                            parameter["@EkAciklama10"] = fatura.FaturaEk.EkAciklama10;


                            insertList.Add(new InsertList { TableName = "SiparisEk", Data = parameter });
                        }

                        // Order account movements are type S. All of them under this number and
                        // account are removed now and rebuilt below when the setting allows it.
                        newItem = new Hashtable();
                        newItem["@CariKodu"] = fatura.CariKodu;
                        newItem["@BelgeNo"] = fatura.FaturaNo;
                        newItem["@HareketTuru"] = "S";
                        newItem["@SirketKodu"] = security.SirketKodu;
                        newItem["@SubeKodu"] = security.SubeKodu;

                        deleteList.Add(new DeleteList { TableName = "CariHareket", Data = newItem });

                        databaseApi.DeleteTransaction(deleteList);
                        deleteList.Clear();

                        newItem = new Hashtable();
                        newItem["@FisNo"] = fatura.FaturaNo;
                        newItem["@CariKod"] = fatura.CariKodu;
                        newItem["@SiparisTip"] = fatura.FaturaTip;
                        newItem["@SirketKodu"] = security.SirketKodu;
                        newItem["@SubeKodu"] = security.SubeKodu;

                        // The stored order lines are filtered by SiparisTip and KoliStokId IS
                        // NULL, so component rows stay out of the dropped-line comparison.
                        var sqlSiparisHareket = "SELECT * FROM SiparisHareket WITH(NOLOCK) WHERE SiparisTip = @SiparisTip AND CariKod = @CariKod AND FisNo = @FisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu AND KoliStokId IS NULL";
                        var sqlSiparisHareketDt = databaseApi.GetDataTable(sqlSiparisHareket, newItem);

                        var siparisHareketIdList = sqlSiparisHareketDt.AsEnumerable()
                            .Select(seri => new { Id = Convert.ToInt32(seri["Id"]) }).ToList();

                        foreach (var item in fatura.FaturaKalem)
                        {

                            newItem = new Hashtable();
                            newItem["@StokKodu"] = item.StokKodu;
                            var sqlStokKarti = "SELECT Pay1, Payda1, Pay2, Payda2 FROM StokKarti WITH(NOLOCK) WHERE StokKodu = @StokKodu";
                            var sqlStokKartiDt = databaseApi.GetDataTable(sqlStokKarti, newItem);

                            // The same unit conversion as for stock movements: OlcuBirim 1 and 2
                            // are converted with the card's ratios and their prices rescaled,
                            // while 0 is stored as sent.
                            if (sqlStokKartiDt.Rows.Count > 0)
                            {
                                var dr = sqlStokKartiDt.Rows[0];
                                var pay1 = Convert.ToDecimal(dr["Pay1"]);
                                var payda1 = Convert.ToDecimal(dr["Payda1"]);
                                var pay2 = Convert.ToDecimal(dr["Pay2"]);
                                var payda2 = Convert.ToDecimal(dr["Payda2"]);
                                var birimCarpani1 = pay1 / payda1;
                                var birimCarpani2 = pay2 / payda2;
                                decimal miktar = 1, miktar2 = 1;
                                if (item.OlcuBirim == 0)
                                {
                                    miktar = item.Miktar * pay1 / payda1;
                                    miktar2 = item.Miktar * pay2 / payda2;
                                }
                                else if (item.OlcuBirim == 1)
                                {
                                    miktar = item.Miktar * (payda1 / pay1);
                                    miktar2 = miktar * pay2 / payda2;
                                    item.NetFiyat = item.NetFiyat * item.Miktar / miktar;
                                    item.BrutFiyat = item.BrutFiyat * item.Miktar / miktar;
                                    item.Miktar = miktar;
                                }
                                else if (item.OlcuBirim == 2)
                                {
                                    miktar = item.Miktar * (payda2 / pay2);
                                    miktar2 = miktar * pay1 / payda1;
                                    item.NetFiyat = item.NetFiyat * item.Miktar / miktar;
                                    item.BrutFiyat = item.BrutFiyat * item.Miktar / miktar;
                                    item.Miktar = miktar;
                                }
                            }
                            else
                            {
                                var msg = string.Format("Stok Kodu: {0}\nKalem bilgisi bulunamadı.", item.StokKodu);
                                return new ErrorDataResult<FaturaModel>(msg);
                            }

                            // Order lines need a depot code under the same setting; they have no
                            // serial check.
                            if (genelParametre.DepoUygulamasi && !genelParametre.DepoErpSubesiMi && item.DepoKodu == 0)
                            {
                                var msg = string.Format("Stok Kodu: {0}\nKalem bilgileinde depo kodu girilmemiş ürün var.", item.StokKodu);
                                return new ErrorDataResult<FaturaModel>(msg);
                            }
                            // Customer orders get GCKod C and supplier orders G; both get
                            // BelgeTipi S and Tip A.
                            switch (fatura.FaturaTip)
                            {
                                case FaturaTip.MusteriSiparisi:
                                    item.GCKod = "C";
                                    item.BelgeTipi = "S";
                                    item.Tip = "A";
                                    break;
                                case FaturaTip.SaticiSiparisi:
                                    item.GCKod = "G";
                                    item.BelgeTipi = "S";
                                    item.Tip = "A";
                                    break;
                            }

                            // Here the account name is always looked up, with no special case for
                            // the fifteen-zero code.
                            item.Aciklama = CariIslemler.CariAdiBul(fatura.CariKodu);

                            // Stored order lines missing from the request are removed at once.
                            // Order lines have no serial rows to remove first.
                            foreach (var seri in siparisHareketIdList)
                            {
                                if (!fatura.FaturaKalem.Select(s => s.Id).Contains(seri.Id))
                                {
                                    newItem = new Hashtable();
                                    newItem["@Id"] = seri.Id;
                                    deleteList.Add(new DeleteList { TableName = "SiparisHareket", Data = newItem });
                                }
                            }

                            databaseApi.DeleteTransaction(deleteList);
                            deleteList.Clear();

                            parameter = new Hashtable();
                            newItem = new Hashtable();
                            newItem["@Id"] = item.Id;
                            var sqlId = "SELECT * FROM SiparisHareket WITH(NOLOCK) WHERE Id = @Id";
                            var siparisHareketId = databaseApi.GetDataTable(sqlId, newItem);
                            // The update here needs only a SiparisHareket row with this Id.
                            // Membership in siparisHareketIdList is not checked here, as it is for
                            // StokHareket.
                            if (siparisHareketId.Rows.Count > 0)
                            {
                                parameter = new Hashtable();
                                parameter["@StokKodu"] = item.StokKodu;
                                parameter["@FisNo"] = fatura.FaturaNo;
                                parameter["@Miktar"] = item.Miktar;
                                parameter["@GCKod"] = item.GCKod;
                                parameter["@Tarih"] = fatura.Tarih;
                                parameter["@NetFiyat"] = item.NetFiyat;
                                parameter["@BrutFiyat"] = item.BrutFiyat;
                                parameter["@Kdv"] = item.Kdv;
                                parameter["@DepoKodu"] = item.DepoKodu;
                                parameter["@Aciklama"] = item.Aciklama;
                                parameter["@Iskonto1"] = item.Iskonto1;
                                parameter["@Iskonto2"] = item.Iskonto2;
                                parameter["@Iskonto3"] = item.Iskonto3;
                                parameter["@Iskonto4"] = item.Iskonto4;
                                parameter["@Iskonto5"] = item.Iskonto5;
                                parameter["@Iskonto6"] = item.Iskonto6;
                                parameter["@MalFazlasi"] = item.MalFazlasi;
                                parameter["@DovizTipi"] = item.DovizTipi;
                                parameter["@DovizFiyat"] = item.DovizFiyat;
                                parameter["@DovizKur"] = item.DovizKur;
                                parameter["@CariKod"] = fatura.CariKodu;
                                parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                parameter["@EkAlan"] = item.EkALan;
                                parameter["@EkAlan2"] = item.EkAlan2;
                                parameter["@Tip"] = item.Tip;
                                parameter["@BelgeTipi"] = item.BelgeTipi;
                                parameter["@OlcuBirim"] = item.OlcuBirim;
                                parameter["@FaturaTip"] = (int)fatura.FaturaTip;
                                parameter["@GidenDepo"] = item.GidenDepo;
                                parameter["@IrsaliyeNo"] = item.IrsaliyeNo;
                                parameter["@IrsaliyeTarihi"] = item.IrsaliyeTarihi;
                                parameter["@KayitTarihi"] = DateTime.Now;
                                parameter["@KayitYapan"] = security.KullaniciAdi;
                                parameter["@Onay"] = true;
                                parameter["@Red"] = false;
                                parameter["@KampanyaKodu"] = item.KampanyaKodu;
                                parameter["@VergiMuafiyet"] = item.VergiMuafiyet;
                                parameter["@TeslimTarihi"] = item.TeslimTarihi;
                                parameter["@SirketKodu"] = security.SirketKodu;
                                parameter["@SubeKodu"] = security.SubeKodu;
                                parameter["@FiyatKodu"] = item.FiyatKodu;
                                parameter["@Puan"] = item.Puan;
                                updateList.Add(new UpdateList { TableName = "SiparisHareket", Data = parameter, Param = newItem });
                            }
                            else
                            {
                                parameter = new Hashtable();
                                parameter["@StokKodu"] = item.StokKodu;
                                parameter["@FisNo"] = fatura.FaturaNo;
                                parameter["@Miktar"] = item.Miktar;
                                parameter["@GCKod"] = item.GCKod;
                                parameter["@Tarih"] = fatura.Tarih;
                                parameter["@NetFiyat"] = item.NetFiyat;
                                parameter["@BrutFiyat"] = item.BrutFiyat;
                                parameter["@Kdv"] = item.Kdv;
                                parameter["@DepoKodu"] = item.DepoKodu;
                                parameter["@Aciklama"] = item.Aciklama;
                                parameter["@Iskonto1"] = item.Iskonto1;
                                parameter["@Iskonto2"] = item.Iskonto2;
                                parameter["@Iskonto3"] = item.Iskonto3;
                                parameter["@Iskonto4"] = item.Iskonto4;
                                parameter["@Iskonto5"] = item.Iskonto5;
                                parameter["@Iskonto6"] = item.Iskonto6;
                                parameter["@MalFazlasi"] = item.MalFazlasi;
                                parameter["@DovizTipi"] = item.DovizTipi;
                                parameter["@DovizFiyat"] = item.DovizFiyat;
                                parameter["@DovizKur"] = item.DovizKur;
                                parameter["@CariKod"] = fatura.CariKodu;
                                parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                parameter["@EkAlan"] = item.EkALan;
                                parameter["@EkAlan2"] = item.EkAlan2;
                                parameter["@Tip"] = item.Tip;
                                parameter["@BelgeTipi"] = item.BelgeTipi;
                                parameter["@OlcuBirim"] = item.OlcuBirim;
                                parameter["@FaturaTip"] = (int)fatura.FaturaTip;
                                parameter["@GidenDepo"] = item.GidenDepo;
                                parameter["@IrsaliyeNo"] = item.IrsaliyeNo;
                                parameter["@IrsaliyeTarihi"] = item.IrsaliyeTarihi;
                                parameter["@KayitTarihi"] = DateTime.Now;
                                parameter["@KayitYapan"] = security.KullaniciAdi;
                                parameter["@Onay"] = true;
                                parameter["@Red"] = false;
                                parameter["@KampanyaKodu"] = item.KampanyaKodu;
                                parameter["@VergiMuafiyet"] = item.VergiMuafiyet;
                                parameter["@TeslimTarihi"] = item.TeslimTarihi;
                                parameter["@SirketKodu"] = security.SirketKodu;
                                parameter["@SubeKodu"] = security.SubeKodu;
                                parameter["@FiyatKodu"] = item.FiyatKodu;
                                parameter["@Puan"] = item.Puan;
                                insertList.Add(new InsertList { TableName = "SiparisHareket", Data = parameter });
                            }

                            // Components of an order line are matched by the parent line's Id and
                            // the component's stock code, like stock components.
                            if (item.KarmaKoli != null)
                            {
                                foreach (var koli in item.KarmaKoli)
                                {
                                    parameter = new Hashtable();
                                    newItem = new Hashtable();
                                    newItem["@KoliStokId"] = item.Id;
                                    newItem["@StokKodu"] = koli.BilesenStokKodu;
                                    var sqlKoli = "SELECT * FROM SiparisHareket WITH(NOLOCK) WHERE KoliStokId = @KoliStokId AND StokKodu = @StokKodu";
                                    var dtKoli = databaseApi.GetDataTable(sqlKoli, newItem);
                                    if (dtKoli.Rows.Count > 0)
                                    {
                                        parameter = new Hashtable();
                                        parameter["@StokKodu"] = koli.BilesenStokKodu;
                                        parameter["@FisNo"] = fatura.FaturaNo;
                                        parameter["@Miktar"] = koli.BilesenMiktar;
                                        parameter["@GCKod"] = item.GCKod;
                                        parameter["@Tarih"] = fatura.Tarih;
                                        parameter["@NetFiyat"] = koli.BilesenFiyat;
                                        parameter["@BrutFiyat"] = koli.BilesenFiyat;
                                        parameter["@Kdv"] = item.Kdv;
                                        parameter["@DepoKodu"] = item.DepoKodu;
                                        parameter["@Aciklama"] = item.Aciklama;
                                        parameter["@Iskonto1"] = item.Iskonto1;
                                        parameter["@Iskonto2"] = item.Iskonto2;
                                        parameter["@Iskonto3"] = item.Iskonto3;
                                        parameter["@Iskonto4"] = item.Iskonto4;
                                        parameter["@Iskonto5"] = item.Iskonto5;
                                        parameter["@Iskonto6"] = item.Iskonto6;
                                        parameter["@MalFazlasi"] = item.MalFazlasi;
                                        parameter["@DovizTipi"] = item.DovizTipi;
                                        parameter["@DovizFiyat"] = item.DovizFiyat;
                                        parameter["@DovizKur"] = item.DovizKur;
                                        parameter["@CariKod"] = fatura.CariKodu;
                                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                        parameter["@EkAlan"] = item.EkALan;
                                        parameter["@EkAlan2"] = item.EkAlan2;
                                        parameter["@OlcuBirim"] = item.OlcuBirim;
                                        parameter["@FaturaTip"] = (int)fatura.FaturaTip;
                                        parameter["@GidenDepo"] = item.GidenDepo;
                                        parameter["@IrsaliyeNo"] = item.IrsaliyeNo;
                                        parameter["@IrsaliyeTarihi"] = item.IrsaliyeTarihi;
                                        parameter["@DuzeltmeTarihi"] = DateTime.Now;
                                        parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                                        parameter["@Onay"] = true;
                                        parameter["@Red"] = false;
                                        parameter["@KampanyaKodu"] = item.KampanyaKodu;
                                        parameter["@VergiMuafiyet"] = item.VergiMuafiyet;
                                        parameter["@TeslimTarihi"] = item.TeslimTarihi;
                                        parameter["@SirketKodu"] = security.SirketKodu;
                                        parameter["@SubeKodu"] = security.SubeKodu;
                                        parameter["@FiyatKodu"] = item.FiyatKodu;
                                        parameter["@KoliStokId"] = item.Id;
                                        // An existing component row is updated under that two-part
                                        // key. Tip and BelgeTipi are not among the updated
                                        // columns.
                                        updateList.Add(new UpdateList { TableName = "SiparisHareket", Data = parameter, Param = newItem });

                                    }
                                    else
                                    {
                                        parameter = new Hashtable();
                                        parameter["@StokKodu"] = koli.BilesenStokKodu;
                                        parameter["@FisNo"] = fatura.FaturaNo;
                                        parameter["@Miktar"] = koli.BilesenMiktar;
                                        parameter["@GCKod"] = item.GCKod;
                                        parameter["@Tarih"] = fatura.Tarih;
                                        parameter["@NetFiyat"] = koli.BilesenFiyat;
                                        parameter["@BrutFiyat"] = koli.BilesenFiyat;
                                        parameter["@Kdv"] = item.Kdv;
                                        parameter["@DepoKodu"] = item.DepoKodu;
                                        parameter["@Aciklama"] = item.Aciklama;
                                        parameter["@Iskonto1"] = item.Iskonto1;
                                        parameter["@Iskonto2"] = item.Iskonto2;
                                        parameter["@Iskonto3"] = item.Iskonto3;
                                        parameter["@Iskonto4"] = item.Iskonto4;
                                        parameter["@Iskonto5"] = item.Iskonto5;
                                        parameter["@Iskonto6"] = item.Iskonto6;
                                        parameter["@MalFazlasi"] = item.MalFazlasi;
                                        parameter["@DovizTipi"] = item.DovizTipi;
                                        parameter["@DovizFiyat"] = item.DovizFiyat;
                                        parameter["@DovizKur"] = item.DovizKur;
                                        parameter["@CariKod"] = fatura.CariKodu;
                                        parameter["@PlasiyerKodu"] = item.PlasiyerKodu;
                                        parameter["@EkAlan"] = item.EkALan;
                                        parameter["@EkAlan2"] = item.EkAlan2;
                                        parameter["@Tip"] = item.Tip;
                                        parameter["@BelgeTipi"] = item.BelgeTipi;
                                        parameter["@OlcuBirim"] = item.OlcuBirim;
                                        parameter["@FaturaTip"] = (int)fatura.FaturaTip;
                                        parameter["@GidenDepo"] = item.GidenDepo;
                                        parameter["@IrsaliyeNo"] = item.IrsaliyeNo;
                                        parameter["@IrsaliyeTarihi"] = item.IrsaliyeTarihi;
                                        parameter["@KayitTarihi"] = DateTime.Now;
                                        parameter["@KayitYapan"] = security.KullaniciAdi;
                                        parameter["@Onay"] = true;
                                        parameter["@Red"] = false;
                                        parameter["@KampanyaKodu"] = item.KampanyaKodu;
                                        parameter["@VergiMuafiyet"] = item.VergiMuafiyet;
                                        parameter["@TeslimTarihi"] = item.TeslimTarihi;
                                        parameter["@SirketKodu"] = security.SirketKodu;
                                        parameter["@SubeKodu"] = security.SubeKodu;
                                        parameter["@SiparisHareketId"] = item.SiparisHareketId;
                                        parameter["@FiyatKodu"] = item.FiyatKodu;
                                        parameter["@KoliStokId"] = item.Id;
                                        var lastList = new Hashtable();
                                        lastList["@KoliStokId"] = null;
                                        // A new component gets KoliStokId from the parent line,
                                        // and KoliStokId is also named in LastRows with
                                        // LastRowTable SiparisHareket and LastRowEkleme true.
                                        insertList.Add(new InsertList { TableName = "SiparisHareket", Data = parameter, LastRows = lastList, LastRowTable = "SiparisHareket", LastRowEkleme = true });
                                    }
                                }
                            }
                        }

                        // The order's account movement is written only when
                        // SiparislerCariyeIslensin is on. Neither Tipi nor the fifteen-zero code
                        // plays a part here.
                        if (genelParametre.SiparislerCariyeIslensin)
                        {
                            parameter = new Hashtable();
                            newItem = new Hashtable();
                            newItem["@CariKodu"] = fatura.CariKodu;
                            newItem["@HareketTuru"] = "S";
                            newItem["@BelgeNo"] = fatura.FaturaNo;
                            newItem["@SirketKodu"] = security.SirketKodu;
                            newItem["@SubeKodu"] = security.SubeKodu;
                            string aciklama = "";
                            switch (fatura.FaturaTip)
                            {
                                case FaturaTip.MusteriSiparisi:
                                    // The patterns match both the plain and the İADE form of the
                                    // description.
                                    newItem["@Aciklama"] = "%SİPARİŞİMİZ%";
                                    aciklama = fatura.Tipi == Models.Fatura.Tipi.Iade ? "İADE SİPARİŞİMİZ" : "SİPARİŞİMİZ";
                                    break;
                                case FaturaTip.SaticiSiparisi:
                                    newItem["@Aciklama"] = "%SİPARİŞİNİZ%";
                                    aciklama = fatura.Tipi == Models.Fatura.Tipi.Iade ? "İADE SİPARİŞİNİZ" : "SİPARİŞİNİZ";
                                    break;
                            }
                            var sqlCariHareket = "SELECT * FROM CariHareket WITH(NOLOCK) WHERE CariKodu = @CariKodu AND HareketTuru = @HareketTuru AND BelgeNo = @BelgeNo AND Aciklama LIKE @Aciklama AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                            var sqlCariHareketDt = databaseApi.GetDataTable(sqlCariHareket, newItem);

                            if (sqlCariHareketDt.Rows.Count > 0)
                            {
                                var ac = Convert.ToString(sqlCariHareketDt.Rows[0]["Aciklama"]);
                                newItem["@Aciklama"] = ac;
                                parameter = new Hashtable();
                                parameter["@Tarih"] = fatura.Tarih;
                                parameter["@VadeTarihi"] = fatura.OdemeTarihi;
                                parameter["@BelgeNo"] = fatura.FaturaNo;
                                parameter["@Aciklama"] = aciklama;
                                parameter["@SirketKodu"] = security.SirketKodu;
                                parameter["@SubeKodu"] = security.SubeKodu;
                                switch (fatura.FaturaTip)
                                {
                                    // Customer orders put the total on Borc, and supplier orders
                                    // on Alacak.
                                    case FaturaTip.MusteriSiparisi:
                                        parameter["@Borc"] = fatura.GenelToplam;
                                        parameter["@Alacak"] = 0;
                                        break;
                                    case FaturaTip.SaticiSiparisi:
                                        parameter["@Borc"] = 0;
                                        parameter["@Alacak"] = fatura.GenelToplam;
                                        break;
                                }
                                parameter["@DovizTuru"] = fatura.DovizTip;
                                parameter["@DovizTutar"] = fatura.DovizTutar;
                                parameter["@HareketTuru"] = "S";
                                parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                parameter["@Puan"] = fatura.ToplamPuan;
                                parameter["@DuzeltmeTarihi"] = DateTime.Now;
                                parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                                updateList.Add(new UpdateList { TableName = "CariHareket", Data = parameter, Param = newItem });
                            }
                            else
                            {
                                parameter = new Hashtable();
                                parameter["@CariKodu"] = fatura.CariKodu;
                                parameter["@Tarih"] = fatura.Tarih;
                                parameter["@VadeTarihi"] = fatura.OdemeTarihi;
                                parameter["@BelgeNo"] = fatura.FaturaNo;
                                parameter["@Aciklama"] = aciklama;

                                switch (fatura.FaturaTip)
                                {
                                    case FaturaTip.MusteriSiparisi:
                                        parameter["@Borc"] = fatura.GenelToplam;
                                        parameter["@Alacak"] = 0;
                                        break;
                                    case FaturaTip.SaticiSiparisi:
                                        parameter["@Borc"] = 0;
                                        parameter["@Alacak"] = fatura.GenelToplam;
                                        break;
                                }
                                parameter["@DovizTuru"] = fatura.DovizTip;
                                parameter["@DovizTutar"] = fatura.DovizTutar;
                                parameter["@HareketTuru"] = "S";
                                parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                parameter["@Puan"] = fatura.ToplamPuan;
                                parameter["@KayitTarihi"] = DateTime.Now;
                                parameter["@KayitYapan"] = security.KullaniciAdi;
                                parameter["@SirketKodu"] = security.SirketKodu;
                                parameter["@SubeKodu"] = security.SubeKodu;
                                insertList.Add(new InsertList { TableName = "CariHareket", Data = parameter });
                            }
                        }


                        // Order payments are reconciled like invoice payments, against Tahsilat
                        // rows linked by SiparisId.
                        if (fatura.FaturaTahsilat != null && fatura.FaturaTahsilat.Count > 0)
                        {
                            if (fatura.GenelToplam !=
                                fatura.FaturaTahsilat.Sum(s => s.Tutar))
                            {
                                var msgTah = string.Format("Belge No: {0}, Fatura toplamı ile tahsilat toplamı farklı.", fatura.FaturaNo);
                                return new ErrorDataResult<FaturaModel>(msgTah);
                            }


                            foreach (var tahsilat in fatura.FaturaTahsilat)
                            {
                                newItem = new Hashtable();
                                // The stored payments of the order are reread for every posted
                                // payment.
                                newItem["@SiparisId"] = fatura.Id;
                                var sqlTahsilat = "SELECT * FROM Tahsilat WITH(NOLOCK) WHERE SiparisId = @SiparisId";
                                var sqlTahsilatDt = databaseApi.GetDataTable(sqlTahsilat, newItem);

                                var tahsilatList = sqlTahsilatDt.AsEnumerable()
                                .Select(t => new { Id = Convert.ToInt32(t["Id"]) }).ToList();


                                foreach (var tahsilatId in tahsilatList)
                                {
                                    if (!fatura.FaturaTahsilat.Select(s => s.Id).Contains(tahsilatId.Id))
                                    {
                                        var sozlesmeKodu = sqlTahsilatDt.AsEnumerable().Where(t => Convert.ToInt32(t["Id"]) == tahsilatId.Id).Select(s => new { SozlesmeKodu = Convert.ToString(s["SozlesmeKodu"]) }).FirstOrDefault().SozlesmeKodu;
                                        if (sozlesmeKodu == "NAKİT")
                                        {
                                            var kasaKodu = sqlTahsilatDt.AsEnumerable().Where(t => Convert.ToInt32(t["Id"]) == tahsilatId.Id).Select(s => new { KasaKodu = Convert.ToString(s["KasaKodu"]) }).FirstOrDefault().KasaKodu;
                                            newItem = new Hashtable();
                                            newItem["@KasaKodu"] = kasaKodu;
                                            newItem["@FisNo"] = fatura.FaturaNo;
                                            newItem["@Tip"] = "F";
                                            newItem["@Kod"] = fatura.CariKodu;
                                            // Cash direction is G for customer orders and C for
                                            // supplier orders.
                                            newItem["@GCKod"] = (fatura.FaturaTip == FaturaTip.MusteriSiparisi) ? "G" : "C";
                                            newItem["@SirketKodu"] = security.SirketKodu;
                                            newItem["@SubeKodu"] = security.SubeKodu;
                                            deleteList.Add(new DeleteList { TableName = "KasaHareket", Data = newItem });
                                        }
                                        else
                                        {
                                            newItem = new Hashtable();
                                            newItem["@HesapKodu"] = sozlesmeKodu;
                                            newItem["@BelgeNo"] = fatura.FaturaNo;
                                            newItem["@HareketTipi"] = (int)HareketTipi.Giris;
                                            newItem["@HareketTuru"] = 0;
                                            newItem["@SirketKodu"] = security.SirketKodu;
                                            newItem["@SubeKodu"] = security.SubeKodu;
                                            deleteList.Add(new DeleteList { TableName = "BankaHesapHareket", Data = newItem });
                                        }

                                    }
                                }

                                databaseApi.DeleteTransaction(deleteList);
                                deleteList.Clear();

                                parameter = new Hashtable();
                                newItem = new Hashtable();
                                newItem["@Id"] = tahsilat.Id;
                                var sqlTahsilatId = "SELECT * FROM Tahsilat WITH(NOLOCK) WHERE Id = @Id";
                                var stokTahsilatId = databaseApi.GetDataTable(sqlTahsilatId, newItem);
                                // The update here needs only a Tahsilat row with this Id;
                                // membership in the order's payment list is not checked.
                                if (stokTahsilatId.Rows.Count > 0)
                                {
                                    parameter = new Hashtable();
                                    parameter["@SozlesmeKodu"] = tahsilat.SozlesmeKodu;
                                    parameter["@TaksitSayisi"] = tahsilat.TaksitSayisi;
                                    parameter["@DovizTip"] = tahsilat.DovizTip;
                                    parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                    parameter["@Kur"] = tahsilat.Kur;
                                    parameter["@Tutar"] = tahsilat.Tutar;
                                    parameter["@KartNo"] = tahsilat.KartNo;
                                    parameter["@ProjeKodu"] = tahsilat.ProjeKodu;
                                    parameter["@PlasiyerKodu"] = tahsilat.PlasiyerKodu;
                                    parameter["@Aciklama"] = (tahsilat.SozlesmeKodu == "NAKİT") ? "NAKİT" : "KREDİ KARTI";
                                    parameter["@KasaKodu"] = tahsilat.KasaKodu;
                                    // The payment's FaturaId value is written into the SiparisId
                                    // column.
                                    parameter["@SiparisId"] = tahsilat.FaturaId;
                                    parameter["@DuzeltmeTarihi"] = DateTime.Now;
                                    parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                                    parameter["@Iptal"] = false;
                                    parameter["@SirketKodu"] = security.SirketKodu;
                                    parameter["@SubeKodu"] = security.SubeKodu;
                                    updateList.Add(new UpdateList { TableName = "Tahsilat", Data = parameter, Param = newItem });
                                }
                                else
                                {
                                    parameter = new Hashtable();
                                    parameter["@SozlesmeKodu"] = tahsilat.SozlesmeKodu;
                                    parameter["@TaksitSayisi"] = tahsilat.TaksitSayisi;
                                    parameter["@DovizTip"] = tahsilat.DovizTip;
                                    parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                    parameter["@Kur"] = tahsilat.Kur;
                                    parameter["@Tutar"] = tahsilat.Tutar;
                                    parameter["@KartNo"] = tahsilat.KartNo;
                                    parameter["@ProjeKodu"] = tahsilat.ProjeKodu;
                                    parameter["@PlasiyerKodu"] = tahsilat.PlasiyerKodu;
                                    parameter["@Aciklama"] = (tahsilat.SozlesmeKodu == "NAKİT") ? "NAKİT" : "KREDİ KARTI";
                                    parameter["@KasaKodu"] = tahsilat.KasaKodu;
                                    parameter["@SiparisId"] = tahsilat.FaturaId;
                                    parameter["@KayitTarihi"] = DateTime.Now;
                                    parameter["@KayitYapan"] = security.KullaniciAdi;
                                    parameter["@Iptal"] = false;
                                    parameter["@SirketKodu"] = security.SirketKodu;
                                    parameter["@SubeKodu"] = security.SubeKodu;
                                    var lastList = new Hashtable();
                                    lastList["@SiparisId"] = null;
                                    // A new payment names SiparisId in LastRows, with LastRowTable
                                    // Siparis.
                                    insertList.Add(new InsertList { TableName = "Tahsilat", Data = parameter, LastRows = lastList, LastRowTable = "Siparis" });
                                }

                                if (tahsilat.SozlesmeKodu == "NAKİT")
                                {
                                    parameter = new Hashtable();
                                    newItem = new Hashtable();
                                    newItem["@KasaKodu"] = fatura.KasaKodu;
                                    newItem["@FisNo"] = fatura.FaturaNo;
                                    newItem["@Kod"] = fatura.CariKodu;
                                    newItem["@Tip"] = "F";
                                    newItem["@SirketKodu"] = security.SirketKodu;
                                    newItem["@SubeKodu"] = security.SubeKodu;
                                    newItem["@EntegreKey"] = tahsilat.Id;

                                    // The same two-step lookup as for invoices: first by
                                    // EntegreKey, the payment Id, then without it.
                                    var sqlKasa = "SELECT * FROM KasaHareket WITH(NOLOCK) WHERE EntegreKey = @EntegreKey AND KasaKodu = @KasaKodu AND FisNo = @FisNo AND Kod = @Kod AND Tip = @Tip AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                    var sqlKasaDt = databaseApi.GetDataTable(sqlKasa, newItem);

                                    if (sqlKasaDt.Rows.Count == 0)
                                    {
                                        newItem = new Hashtable();
                                        newItem["@KasaKodu"] = fatura.KasaKodu;
                                        newItem["@FisNo"] = fatura.FaturaNo;
                                        newItem["@Kod"] = fatura.CariKodu;
                                        newItem["@Tip"] = "F";
                                        newItem["@SirketKodu"] = security.SirketKodu;
                                        newItem["@SubeKodu"] = security.SubeKodu;
                                        sqlKasa = "SELECT * FROM KasaHareket WITH(NOLOCK) WHERE  KasaKodu = @KasaKodu AND FisNo = @FisNo AND Kod = @Kod AND Tip = @Tip AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        sqlKasaDt = databaseApi.GetDataTable(sqlKasa, newItem);
                                    }

                                    if (sqlKasaDt.Rows.Count > 0)
                                    {
                                        parameter = new Hashtable();
                                        parameter["@KasaKodu"] = fatura.KasaKodu;
                                        parameter["@Tarih"] = fatura.Tarih;
                                        parameter["@FisNo"] = fatura.FaturaNo;
                                        parameter["@GCKod"] = (fatura.FaturaTip == FaturaTip.MusteriSiparisi) ? "G" : "C";
                                        parameter["@Tip"] = "F";
                                        parameter["@Aciklama"] = fatura.CariKodu;
                                        parameter["@Tutar"] = tahsilat.Tutar;
                                        parameter["@Kod"] = fatura.CariKodu;
                                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                        parameter["@Zaman"] = DateTime.Now;
                                        parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                        parameter["@DuzeltmeTarihi"] = DateTime.Now;
                                        parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                                        parameter["@SirketKodu"] = security.SirketKodu;
                                        parameter["@SubeKodu"] = security.SubeKodu;
                                        parameter["@DovizTip"] = tahsilat.DovizTip;
                                        parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                        updateList.Add(new UpdateList { TableName = "KasaHareket", Data = parameter, Param = newItem });
                                    }
                                    else
                                    {
                                        parameter = new Hashtable();
                                        parameter["@KasaKodu"] = fatura.KasaKodu;
                                        parameter["@Tarih"] = fatura.Tarih;
                                        parameter["@FisNo"] = fatura.FaturaNo;
                                        parameter["@GCKod"] = (fatura.FaturaTip == FaturaTip.MusteriSiparisi) ? "G" : "C";
                                        parameter["@Tip"] = "F";
                                        parameter["@Aciklama"] = fatura.CariKodu;
                                        parameter["@Tutar"] = tahsilat.Tutar;
                                        parameter["@Kod"] = fatura.CariKodu;
                                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                        parameter["@Zaman"] = DateTime.Now;
                                        parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                        parameter["@KayitTarihi"] = DateTime.Now;
                                        parameter["@KayitYapan"] = security.KullaniciAdi;
                                        parameter["@SirketKodu"] = security.SirketKodu;
                                        parameter["@SubeKodu"] = security.SubeKodu;
                                        parameter["@DovizTip"] = tahsilat.DovizTip;
                                        parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                        parameter["@EntegreKey"] = null;
                                        var lastList = new Hashtable();
                                        lastList["@EntegreKey"] = null;
                                        insertList.Add(new InsertList { TableName = "KasaHareket", Data = parameter, LastRowTable = "Tahsilat", LastRows = lastList });
                                    }
                                }
                                else
                                {
                                    parameter = new Hashtable();
                                    newItem = new Hashtable();
                                    newItem["@HesapKodu"] = tahsilat.SozlesmeKodu;
                                    newItem["@BelgeNo"] = fatura.FaturaNo;
                                    newItem["@HareketTipi"] = (int)HareketTipi.Giris;
                                    newItem["@HareketTuru"] = 0;
                                    newItem["@Aciklama"] = fatura.CariKodu;
                                    newItem["@SirketKodu"] = security.SirketKodu;
                                    newItem["@SubeKodu"] = security.SubeKodu;
                                    newItem["@ReferansNo"] = tahsilat.Id;

                                    var sqlBanka = @"SELECT * FROM BankaHesapHareket  WITH(NOLOCK)
                                        WHERE HesapKodu = @HesapKodu 
                                        AND BelgeNo = @BelgeNo 
                                        AND HareketTipi = @HareketTipi 
                                        AND HareketTuru = @HareketTuru
                                        AND Aciklama = @Aciklama
                                        AND SirketKodu = @SirketKodu
                                        AND SubeKodu = @SubeKodu
                                        AND ReferansNo = @ReferansNo";
                                    var sqlBankaDt = databaseApi.GetDataTable(sqlBanka, newItem);

                                    if (sqlBankaDt.Rows.Count == 0)
                                    {
                                        newItem = new Hashtable();
                                        newItem["@HesapKodu"] = tahsilat.SozlesmeKodu;
                                        newItem["@BelgeNo"] = fatura.FaturaNo;
                                        newItem["@HareketTipi"] = (int)HareketTipi.Giris;
                                        newItem["@HareketTuru"] = 0;
                                        newItem["@Aciklama"] = fatura.CariKodu;
                                        newItem["@SirketKodu"] = security.SirketKodu;
                                        newItem["@SubeKodu"] = security.SubeKodu;
                                        sqlBanka = @"SELECT * FROM BankaHesapHareket  WITH(NOLOCK)
                                        WHERE HesapKodu = @HesapKodu 
                                        AND BelgeNo = @BelgeNo 
                                        AND HareketTipi = @HareketTipi 
                                        AND HareketTuru = @HareketTuru
                                        AND Aciklama = @Aciklama
                                        AND SirketKodu = @SirketKodu
                                        AND SubeKodu = @SubeKodu";
                                        sqlBankaDt = databaseApi.GetDataTable(sqlBanka, newItem);
                                    }

                                    if (sqlBankaDt.Rows.Count > 0)
                                    {
                                        parameter = new Hashtable();
                                        parameter["@Tarih"] = fatura.Tarih;
                                        parameter["@VadeTarihi"] = fatura.OdemeTarihi;
                                        // B for customer orders, A for supplier orders.
                                        parameter["@BorcAlacak"] = (fatura.FaturaTip == FaturaTip.MusteriSiparisi) ? "B" : "A";
                                        parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                        parameter["@Tutar"] = tahsilat.Tutar;
                                        parameter["@DovizTipi"] = tahsilat.DovizTip;
                                        parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                        parameter["@DuzeltmeTarihi"] = DateTime.Now;
                                        parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                                        parameter["@SirketKodu"] = security.SirketKodu;
                                        parameter["@SubeKodu"] = security.SubeKodu;
                                        parameter["@DovizTipi"] = tahsilat.DovizTip;
                                        parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                        updateList.Add(new UpdateList { TableName = "BankaHesapHareket", Data = parameter, Param = newItem });
                                    }
                                    else
                                    {
                                        parameter = new Hashtable();
                                        parameter["@HesapKodu"] = tahsilat.SozlesmeKodu;
                                        parameter["@Tarih"] = fatura.Tarih;
                                        parameter["@VadeTarihi"] = fatura.OdemeTarihi;
                                        parameter["@BorcAlacak"] = (fatura.FaturaTip == FaturaTip.MusteriSiparisi) ? "B" : "A";
                                        parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                        parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                        parameter["@Tutar"] = tahsilat.Tutar;
                                        parameter["@DovizTipi"] = tahsilat.DovizTip;
                                        parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                        parameter["@Aciklama"] = fatura.CariKodu;
                                        parameter["@BelgeNo"] = fatura.FaturaNo;
                                        parameter["@HareketTipi"] = (int)HareketTipi.Giris;
                                        parameter["@HareketTuru"] = 0;
                                        parameter["@KayitTarihi"] = DateTime.Now;
                                        parameter["@KayitYapan"] = security.KullaniciAdi;
                                        parameter["@SirketKodu"] = security.SirketKodu;
                                        parameter["@SubeKodu"] = security.SubeKodu;
                                        parameter["@DovizTipi"] = tahsilat.DovizTip;
                                        parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                        parameter["@ReferansNo"] = null;
                                        var lastList = new Hashtable();
                                        lastList["@ReferansNo"] = null;
                                        insertList.Add(new InsertList { TableName = "BankaHesapHareket", Data = parameter, LastRowTable = "Tahsilat", LastRows = lastList });
                                    }
                                }
                                if (tahsilat.SozlesmeKodu != "ACIK")
                                {
                                    // Tipi Acik alone is enough; otherwise a real account and
                                    // SiparislerCariyeIslensin are both required.
                                    if (fatura.Tipi == Models.Fatura.Tipi.Acik || (fatura.CariKodu != "000000000000000" && genelParametre.SiparislerCariyeIslensin))
                                    {
                                        parameter = new Hashtable();
                                        newItem = new Hashtable();
                                        newItem["@CariKodu"] = fatura.CariKodu;
                                        newItem["@HareketTuru"] = "S";
                                        newItem["@BelgeNo"] = fatura.FaturaNo;
                                        newItem["@Aciklama"] = tahsilat.Aciklama;
                                        newItem["@SirketKodu"] = security.SirketKodu;
                                        newItem["@SubeKodu"] = security.SubeKodu;
                                        var sqlCari = "SELECT * FROM CariHareket WITH(NOLOCK) WHERE CariKodu = @CariKodu AND HareketTuru = @HareketTuru AND BelgeNo = @BelgeNo AND Aciklama = @Aciklama AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                                        var sqlCariHareketDt = databaseApi.GetDataTable(sqlCari, newItem);

                                        if (sqlCariHareketDt.Rows.Count > 0)
                                        {
                                            parameter = new Hashtable();
                                            parameter["@Tarih"] = fatura.Tarih;
                                            parameter["@VadeTarihi"] = fatura.OdemeTarihi;
                                            switch (fatura.FaturaTip)
                                            {
                                                // Customer-order payments go to Alacak, and
                                                // supplier-order payments to Borc.
                                                case FaturaTip.MusteriSiparisi:
                                                    parameter["@Borc"] = 0;
                                                    parameter["@Alacak"] = tahsilat.Tutar;
                                                    break;
                                                case FaturaTip.SaticiSiparisi:
                                                    parameter["@Borc"] = tahsilat.Tutar;
                                                    parameter["@Alacak"] = 0;
                                                    break;
                                            }
                                            parameter["@DovizTuru"] = tahsilat.DovizTip;
                                            parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                            parameter["@HareketTuru"] = "S";
                                            parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                            parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                            parameter["@DuzeltmeTarihi"] = DateTime.Now;
                                            parameter["@DuzeltmeYapan"] = security.KullaniciAdi;
                                            parameter["@SirketKodu"] = security.SirketKodu;
                                            parameter["@SubeKodu"] = security.SubeKodu;
                                            updateList.Add(new UpdateList { TableName = "CariHareket", Data = parameter, Param = newItem });
                                        }
                                        else
                                        {
                                            parameter = new Hashtable();
                                            parameter["@CariKodu"] = fatura.CariKodu;
                                            parameter["@Tarih"] = fatura.Tarih;
                                            parameter["@VadeTarihi"] = fatura.OdemeTarihi;
                                            parameter["@BelgeNo"] = fatura.FaturaNo;
                                            parameter["@Aciklama"] = tahsilat.Aciklama;
                                            switch (fatura.FaturaTip)
                                            {
                                                case FaturaTip.MusteriSiparisi:
                                                    parameter["@Borc"] = 0;
                                                    parameter["@Alacak"] = tahsilat.Tutar;
                                                    break;
                                                case FaturaTip.SaticiSiparisi:
                                                    parameter["@Borc"] = tahsilat.Tutar;
                                                    parameter["@Alacak"] = 0;
                                                    break;
                                            }
                                            parameter["@DovizTuru"] = tahsilat.DovizTip;
                                            parameter["@DovizTutar"] = tahsilat.DovizTutar;
                                            parameter["@HareketTuru"] = "S";
                                            parameter["@PlasiyerKodu"] = fatura.PlasiyerKodu;
                                            parameter["@ProjeKodu"] = fatura.ProjeKodu;
                                            parameter["@KayitTarihi"] = DateTime.Now;
                                            parameter["@KayitYapan"] = security.KullaniciAdi;
                                            parameter["@SirketKodu"] = security.SirketKodu;
                                            parameter["@SubeKodu"] = security.SubeKodu;
                                            insertList.Add(new InsertList { TableName = "CariHareket", Data = parameter });
                                        }
                                    }

                                }


                            }
                        }



                        // The same three-call sequence and success rule as the invoice branch.
                        var resultDelete = databaseApi.DeleteTransaction(deleteList);
                        var resultUpdate = databaseApi.UpdateTransaction(updateList);
                        var resultInsert = databaseApi.InsertTransaction(security, insertList, true);


                        var result = resultDelete + resultUpdate + resultInsert;

                        if (result > 0)
                        {
                            // The reread uses the stored order number and account.
                            return FaturaOku(token, fatura.FaturaTip, fatura.FaturaNo, fatura.CariKodu, false);
                        }

                        return new ErrorDataResult<FaturaModel>(string.Format("Belge No: {0} Kayıt Yapılamadı.", fatura.FaturaNo));
                    }
                    // No Siparis row has this Id in the caller's company and branch.
                    validList.Add("Fatura", new string[] { "Fatura bulunamadı." });
                    return new ErrorDataResult<FaturaModel>(validList, "Hata");

                }

                // Types that belong to neither group end here, before any delete, update or insert
                // call of this method has run.
                validList.Add("Fatura.FaturaTip", new string[] { "Geçersiz belge tipi" });
                return new ErrorDataResult<FaturaModel>(validList, "Hata");

            }
            catch (Exception e)
            {
                // Any exception from the steps above becomes an error result built from the
                // exception. Deletes that already ran through DeleteTransaction stay in effect.
                return new ErrorDataResult<FaturaModel>(e);
            }
        }

    }

}
