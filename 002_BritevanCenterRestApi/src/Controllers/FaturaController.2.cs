/*
 * Saves an invoice, waybill, warehouse transfer or order posted to the API as one batch of
 * database rows. FaturaKaydet first checks the model, the token and the user's insert permission.
 * It then reads the company and branch parameters, recomputes totals through HesaplamalariYap, and
 * runs risk, mandatory-field, numbering and CariKodu checks, each returning an ErrorDataResult at
 * the first failure. Invoice-like types and order types then take separate branches that look up
 * stock cards and queue Hashtable rows in an InsertList, with each child row queued after the
 * parent named by its LastRowTable. InsertTransaction writes the whole queue in one call, and on
 * success the stored document is read back through FaturaOku and returned.
 */
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;


namespace Britevan.Center.RestApi.Controllers
{
    public partial class FaturaController : ApiController
    {
        /// <summary>
        /// Entry point for POST api/fatura/{token}/kaydet. The route token identifies the session,
        /// and the body is the document with its lines, payments and optional account card. Every
        /// planned early exit returns an ErrorDataResult instead of throwing. Any exception raised
        /// anywhere in the body, such as a null dereference or a division by zero in unit
        /// conversion, is caught by the outer catch and also returned as an ErrorDataResult. On
        /// success the caller gets the document as FaturaOku reads it back from the database, not
        /// the posted model.
        /// </summary>
        [HttpPost]
        [Route("api/fatura/{token}/kaydet")]
        [ResponseType(typeof(FaturaModel))]
        public IDataResult<FaturaModel> FaturaKaydet(string token, [FromBody] FaturaModel fatura)
        {
            try
            {
                // Model binding runs before anything else, so a request with binding errors never
                // reaches the token check, the parameter reads or any database lookup.
                if (!ModelState.IsValid)
                {
                    string message = "Model Hata";
                    // Builds the error payload per property: each ModelState key maps to the array
                    // of its error messages, so keys that bound cleanly appear with an empty
                    // array.
                    var errors = ModelState.ToDictionary(
                        kvp => kvp.Key,
                        kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                    );
                    // The headline message is the first message of the first key, in dictionary
                    // order, that has any error. For example, Fatura.CariKodu with no errors
                    // followed by Fatura.Tarih with two errors gives the first Tarih message.
                    // "Model Hata" stays only when no key has a message.
                    string[] firstError = errors.Values.FirstOrDefault(q => q.Length > 0);
                    if (firstError != null)
                    {
                        message = firstError[0];
                    }
                    return new ErrorDataResult<FaturaModel>(errors, message);
                }
                string message1 = "";
                SecurityModel s;
                // TokenKontrol signals failure through a null SecurityModel plus a message in
                // message1. Once set, s supplies the user id, admin flag, company and branch codes
                // and the user name that every row written below uses.
                Helper.TokenKontrol(token, out message1, out s);
                if (s == null)
                {
                    // The caller gets TokenKontrol's message unchanged; nothing past this point
                    // runs without a session.
                    return new ErrorDataResult<FaturaModel>(true, message1);
                }
                // Admins skip the permission lookup entirely. For other users the switch picks the
                // permission name and refusal text for the document type. A type that matches no
                // case leaves yetkiModel null and yetkiMesaj empty.
                YetkiModel yetkiModel = null;
                if (!s.Admin)
                {
                    string yetkiMesaj = "";
                    switch (fatura.FaturaTip)
                    {
                        case FaturaTip.SatisFaturasi:
                            yetkiModel = Helper.KullaniciYetkiKontrol(s.KullaniciId, "Satış Faturası");
                            yetkiMesaj = "Kullanıcının Satış Faturası kaydetme yetkisi yoktur.";
                            break;
                        case FaturaTip.AlisFaturasi:
                            yetkiModel = Helper.KullaniciYetkiKontrol(s.KullaniciId, "Alış Faturası");
                            yetkiMesaj = "Kullanıcının Alış Faturası kaydetme yetkisi yoktur.";
                            break;
                        case FaturaTip.SatisIrsaliyesi:
                            yetkiModel = Helper.KullaniciYetkiKontrol(s.KullaniciId, "Satış İrsaliyesi");
                            yetkiMesaj = "Kullanıcının Satış İrsaliyesi kaydetme yetkisi yoktur.";
                            break;
                        case FaturaTip.AlisIrsaliyesi:
                            yetkiModel = Helper.KullaniciYetkiKontrol(s.KullaniciId, "Alış İrsaliyesi");
                            yetkiMesaj = "Kullanıcının Alış İrsaliyesi kaydetme yetkisi yoktur.";
                            break;
                        case FaturaTip.MusteriSiparisi:
                            yetkiModel = Helper.KullaniciYetkiKontrol(s.KullaniciId, "Müşteri Siparişi");
                            yetkiMesaj = "Kullanıcının Müşteri Siparişi kaydetme yetkisi yoktur.";
                            break;
                        case FaturaTip.SaticiSiparisi:
                            yetkiModel = Helper.KullaniciYetkiKontrol(s.KullaniciId, "Satıcı Siparişi");
                            yetkiMesaj = "Kullanıcının Satıcı Siparişi kaydetme yetkisi yoktur.";
                            break;
                        case FaturaTip.DepolarArasiTransfer:
                            yetkiModel = Helper.KullaniciYetkiKontrol(s.KullaniciId, "Depolar arası transfer");
                            yetkiMesaj = "Kullanıcının Depolar arası transfer kaydetme yetkisi yoktur.";
                            break;
                    }
                    // Only an existing permission record with InsertIslem false blocks the save. A
                    // null record, whether KullaniciYetkiKontrol returned none or the type matched
                    // no case, lets the request through.
                    if (yetkiModel != null && !yetkiModel.InsertIslem)
                    {
                        // The refusal text is prefixed with a newline-separated heading; for an
                        // unmatched type it could only be reached with an empty yetkiMesaj, but
                        // that path leaves yetkiModel null and never gets here.
                        return new ErrorDataResult<FaturaModel>("Yetkisiz İşlem:\n" + yetkiMesaj);
                    }
                }
                // The four parameter sets are read synchronously by blocking on .Result, all keyed
                // by the session's company and branch. genelParametreler and satisParametre are
                // dereferenced below without null checks. eFaturaParametre and defaultMapping are
                // tested for null before use, because the numbering rules fall back from one to
                // the other.
                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                GenelParametreler genelParametreler = parametreIslemleri.GenelParametreOku(s.SirketKodu, s.SubeKodu).Result;
                SatisParametre satisParametre = parametreIslemleri.SatisParametreOku(s.SirketKodu, s.SubeKodu).Result;
                DefaultMappingDTO defaultMapping = parametreIslemleri.DefaultMappingOku(s.SirketKodu, s.SubeKodu).Result;
                EFaturaParametre eFaturaParametre = parametreIslemleri.EFaturaParametreOku(s.SirketKodu, s.SubeKodu).Result;

                // From here on only faturaModel, the result of HesaplamalariYap, is read; the
                // posted fatura is not consulted again. Totals such as GenelToplam used by the
                // risk check, the ledger rows and the payment sum check are therefore the
                // recomputed ones.
                FaturaModel faturaModel = HesaplamalariYap(genelParametreler, fatura);

                // errors1 is shared by every validation below. Each failing check adds one key and
                // returns at once, so a response never carries more than one field error from this
                // dictionary.
                Dictionary<string, string[]> errors1 = new Dictionary<string, string[]>();

                // The salesperson code becomes mandatory only when PlasiyerUygulamasi is on in the
                // general parameters; otherwise an empty code is stored as sent.
                if (genelParametreler.PlasiyerUygulamasi && string.IsNullOrEmpty(faturaModel.PlasiyerKodu))
                {
                    errors1.Add("Fatura.PlasiyerKodu", new string[] { "Plasiyer Kodu boş olamaz." });
                    return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                }

                // The project code follows the same rule with ProjeUygulamasi; both checks run for
                // every document type, orders and transfers included.
                if (genelParametreler.ProjeUygulamasi && string.IsNullOrEmpty(faturaModel.ProjeKodu))
                {
                    errors1.Add("Fatura.ProjeKodu", new string[] { "Proje Kodu boş olamaz." });
                    return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                }

                // Customer risk is checked only for Tipi.Acik documents. CariRiskKontrol reports,
                // for this account, which document kinds are risk-limited and the current risk
                // amount, and the new document's GenelToplam is added to that amount before
                // comparing.
                if (faturaModel.Tipi == Tipi.Acik)
                {
                    bool siparisRisklimi = false;
                    bool irsaliyeRisklimi = false;
                    bool faturaRisklimi = false;
                    decimal riskTutari = 0;
                    CariIslemler.CariRiskKontrol(faturaModel.CariKodu, out siparisRisklimi, out irsaliyeRisklimi, out faturaRisklimi, out riskTutari);
                    // Worked example: riskTutari -500 and GenelToplam 300 give toplamRisk -200,
                    // which passes. riskTutari 0 and GenelToplam 300 give 300, which blocks the
                    // document if its kind is flagged. The check is total greater than zero, not
                    // total greater than a limit.
                    decimal toplamRisk = riskTutari + faturaModel.GenelToplam;
                    // The risk text formats the three amounts with n2, grouped with two decimals
                    // under the current culture; it is sent only when a block actually occurs.
                    string riskMesaj = $"Dikkat! MÜŞTERİ RİSKLİ\n\nBelge Tutarı: {faturaModel.GenelToplam:n2}\nRisk Değeri: {riskTutari:n2}\nToplam Riski: {toplamRisk:n2}";

                    // Each risk flag applies to one kind only: the invoice flag to sales invoices,
                    // the waybill flag to sales waybills, the order flag to customer orders.
                    // Purchase documents, supplier orders and transfers never reach a risk error.
                    switch (faturaModel.FaturaTip)
                    {
                        case FaturaTip.SatisFaturasi:
                            if (faturaRisklimi && toplamRisk > 0)
                            {
                                errors1.Add("Risk", new string[] { riskMesaj });
                                return new ErrorDataResult<FaturaModel>(errors1, "Müşteri Risk");
                            }
                            break;
                        case FaturaTip.SatisIrsaliyesi:
                            if (irsaliyeRisklimi && toplamRisk > 0)
                            {
                                errors1.Add("Risk", new string[] { riskMesaj });
                                return new ErrorDataResult<FaturaModel>(errors1, "Müşteri Risk");
                            }
                            break;
                        case FaturaTip.MusteriSiparisi:
                            if (siparisRisklimi && toplamRisk > 0)
                            {
                                errors1.Add("Risk", new string[] { riskMesaj });
                                return new ErrorDataResult<FaturaModel>(errors1, "Müşteri Risk");
                            }
                            break;
                    }
                }

                // For the three sales-side types the configured extra descriptions may be
                // mandatory. The else-if chain stops at the first empty mandatory field, so with
                // fields 2 and 5 both required and empty only EkAciklama2 is reported. These
                // checks read FaturaEk directly, so sales-side requests are expected to carry it;
                // the defaulting of FaturaEk happens only later.
                if (faturaModel.FaturaTip == FaturaTip.SatisFaturasi || faturaModel.FaturaTip == FaturaTip.SatisIrsaliyesi || faturaModel.FaturaTip == FaturaTip.MusteriSiparisi)
                {
                    if (satisParametre.ZorunluAcik1 && string.IsNullOrEmpty(faturaModel.FaturaEk.EkAciklama1))
                    {
                        // The message quotes the label configured in satisParametre for that
                        // field, so users see their own field name, followed by a fixed "cannot be
                        // left empty" text.
                        errors1.Add("Fatura.EkAciklama1", new string[] { "Açıklama-1: " + satisParametre.EkAciklama1 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                    }
                    else if (satisParametre.ZorunluAcik2 && string.IsNullOrEmpty(faturaModel.FaturaEk.EkAciklama2))
                    {
                        errors1.Add("Fatura.EkAciklama2", new string[] { "Açıklama-2: " + satisParametre.EkAciklama2 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                    }
                    else if (satisParametre.ZorunluAcik3 && string.IsNullOrEmpty(faturaModel.FaturaEk.EkAciklama3))
                    {
                        errors1.Add("Fatura.EkAciklama3", new string[] { "Açıklama-3: " + satisParametre.EkAciklama3 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                    }
                    else if (satisParametre.ZorunluAcik4 && string.IsNullOrEmpty(faturaModel.FaturaEk.EkAciklama4))
                    {
                        errors1.Add("Fatura.EkAciklama4", new string[] { "Açıklama-4: " + satisParametre.EkAciklama4 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                    }
                    else if (satisParametre.ZorunluAcik5 && string.IsNullOrEmpty(faturaModel.FaturaEk.EkAciklama5))
                    {
                        errors1.Add("Fatura.EkAciklama5", new string[] { "Açıklama-5: " + satisParametre.EkAciklama5 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                    }
                    else if (satisParametre.ZorunluAcik6 && string.IsNullOrEmpty(faturaModel.FaturaEk.EkAciklama6))
                    {
                        errors1.Add("Fatura.EkAciklama6", new string[] { "Açıklama-6: " + satisParametre.EkAciklama6 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                    }
                    else if (satisParametre.ZorunluAcik7 && string.IsNullOrEmpty(faturaModel.FaturaEk.EkAciklama7))
                    {
                        errors1.Add("Fatura.EkAciklama7", new string[] { "Açıklama-7: " + satisParametre.EkAciklama7 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                    }
                    else if (satisParametre.ZorunluAcik8 && string.IsNullOrEmpty(faturaModel.FaturaEk.EkAciklama8))
                    {
                        errors1.Add("Fatura.EkAciklama8", new string[] { "Açıklama-8: " + satisParametre.EkAciklama8 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                    }
                    else if (satisParametre.ZorunluAcik9 && string.IsNullOrEmpty(faturaModel.FaturaEk.EkAciklama9))
                    {
                        errors1.Add("Fatura.EkAciklama9", new string[] { "Açıklama-9: " + satisParametre.EkAciklama9 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                    }
                    else if (satisParametre.ZorunluAcik10 && string.IsNullOrEmpty(faturaModel.FaturaEk.EkAciklama10))
                    {
                        errors1.Add("Fatura.EkAciklama10", new string[] { "Açıklama-10: " + satisParametre.EkAciklama10 + "\nAlanı boş geçilemez!.." });
                        return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                    }
                }

                // belgeNo keeps the number exactly as posted, before any renumbering, because the
                // non-electronic fallback passes it to YeniNumara as its second argument.
                string belgeNo = faturaModel.FaturaNo;
                bool numaraAlindi = false;
                string gibFaturaNo = "";
                // eFatura records whether an electronic series produced the number. When it stays
                // false and a number has to be generated, the ordinary series is used instead.
                bool eFatura = false;
                bool eFaturaMukellefi = false;
                string eFaturaTarihi = string.Empty;
                string eFaturaAlias = string.Empty;
                string eFaturaTipi = string.Empty;
                // E-invoice registration is looked up by tax number first and by national id only
                // when the tax number is empty. With no Cari, or neither value set,
                // eFaturaMukellefi stays false and only the e-archive rules can apply.
                if (faturaModel.Cari != null)
                {
                    if (!string.IsNullOrEmpty(faturaModel.Cari.VergiNumarasi))
                    {
                        CariIslemler.EFaturaMukellefKontrol(s.SirketKodu, s.SubeKodu, faturaModel.Cari.VergiNumarasi, out eFaturaMukellefi, out eFaturaTarihi, out eFaturaAlias, out eFaturaTipi);
                    }
                    else if (!string.IsNullOrEmpty(faturaModel.Cari.TcKimlikNo))
                    {
                        CariIslemler.EFaturaMukellefKontrol(s.SirketKodu, s.SubeKodu, faturaModel.Cari.TcKimlikNo, out eFaturaMukellefi, out eFaturaTarihi, out eFaturaAlias, out eFaturaTipi);
                    }
                }

                // A FaturaNo of exactly 15 characters is taken as final and not renumbered.
                // Numbers of 3 characters or fewer, an empty one included, are replaced by a
                // generated number; lengths 4 to 14 and above 15 are rejected. FaturaNo must not
                // be null here, since its Length is read without a check and the exception would
                // end in the catch block.
                if (faturaModel.FaturaNo.Length != 15)
                {
                    if (faturaModel.FaturaNo.Length <= 3)
                    {
                        // Series selection: when eFaturaParametre exists and has an EFaturaSeri,
                        // that record decides alone; otherwise defaultMapping decides. In either
                        // source a registered recipient gets the e-invoice series only if that
                        // source enables e-invoice, and an unregistered recipient gets the
                        // e-archive series only if e-archive is enabled.
                        if (eFaturaParametre != null)
                        {
                            if (!string.IsNullOrEmpty(eFaturaParametre.EFaturaSeri))
                            {
                                // A registered recipient whose parameters have EFatura off does
                                // not fall back to e-archive; eFatura stays false and the ordinary
                                // series below assigns the number.
                                if (eFaturaMukellefi)
                                {
                                    if (eFaturaParametre.EFatura)
                                    {
                                        eFatura = true;
                                        // GibFaturaNo is FaturaNo with a '0' inserted at index 8,
                                        // turning 15 characters into 16; for example
                                        // XYZ123456789012 becomes XYZ1234506789012. The generated
                                        // number must be at least 8 characters long for Insert to
                                        // succeed, and the 16-character check further down relies
                                        // on it being 15.
                                        faturaModel.FaturaNo = YeniNumaraEFatura(faturaModel.FaturaTip, eFaturaParametre.EFaturaSeri).Data;
                                        faturaModel.GibFaturaNo = faturaModel.FaturaNo.Insert(8, "0");
                                        numaraAlindi = true;
                                        gibFaturaNo = faturaModel.FaturaNo;
                                    }
                                }
                                else if (eFaturaParametre.EArsiv)
                                {
                                    eFatura = true;
                                    // An unregistered recipient gets the e-archive series from the
                                    // same parameter record, but only when EArsiv is on; otherwise
                                    // the ordinary series applies.
                                    faturaModel.FaturaNo = YeniNumaraEFatura(faturaModel.FaturaTip, eFaturaParametre.EArsivSeri).Data;
                                    faturaModel.GibFaturaNo = faturaModel.FaturaNo.Insert(8, "0");
                                    numaraAlindi = true;
                                    gibFaturaNo = faturaModel.FaturaNo;
                                }
                            }
                            else if (defaultMapping != null)
                            {
                                if (eFaturaMukellefi)
                                {
                                    if (defaultMapping.EFaturaVarMi)
                                    {
                                        eFatura = true;
                                        // Tipi.Acik picks EFaturaAcikSeri; every other Tipi uses
                                        // EFaturaSeri. The e-archive case below splits the same
                                        // way between EArsivAcikSeri and EArsivSeri.
                                        if (faturaModel.Tipi == Tipi.Acik)
                                        {
                                            faturaModel.FaturaNo = YeniNumaraEFatura(faturaModel.FaturaTip, defaultMapping.EFaturaAcikSeri).Data;
                                        }
                                        else
                                        {
                                            faturaModel.FaturaNo = YeniNumaraEFatura(faturaModel.FaturaTip, defaultMapping.EFaturaSeri).Data;
                                        }
                                        numaraAlindi = true;
                                        faturaModel.GibFaturaNo = faturaModel.FaturaNo.Insert(8, "0");
                                        gibFaturaNo = faturaModel.FaturaNo;
                                    }
                                }
                                else if (defaultMapping.EArsivVarMi)
                                {
                                    eFatura = true;
                                    if (faturaModel.Tipi == Tipi.Acik)
                                    {
                                        faturaModel.FaturaNo = YeniNumaraEFatura(faturaModel.FaturaTip, defaultMapping.EArsivAcikSeri).Data;
                                    }
                                    else
                                    {
                                        faturaModel.FaturaNo = YeniNumaraEFatura(faturaModel.FaturaTip, defaultMapping.EArsivSeri).Data;
                                    }
                                    numaraAlindi = true;
                                    faturaModel.GibFaturaNo = faturaModel.FaturaNo.Insert(8, "0");
                                    gibFaturaNo = faturaModel.FaturaNo;
                                }
                            }
                        }
                        else if (defaultMapping != null)
                        {
                            if (eFaturaMukellefi)
                            {
                                if (defaultMapping.EFaturaVarMi)
                                {
                                    eFatura = true;
                                    if (faturaModel.Tipi == Tipi.Acik)
                                    {
                                        faturaModel.FaturaNo = YeniNumaraEFatura(faturaModel.FaturaTip, defaultMapping.EFaturaAcikSeri).Data;
                                    }
                                    else
                                    {
                                        faturaModel.FaturaNo = YeniNumaraEFatura(faturaModel.FaturaTip, defaultMapping.EFaturaSeri).Data;
                                    }
                                    numaraAlindi = true;
                                    faturaModel.GibFaturaNo = faturaModel.FaturaNo.Insert(8, "0");
                                    gibFaturaNo = faturaModel.FaturaNo;
                                }
                            }
                            else if (defaultMapping.EArsivVarMi)
                            {
                                eFatura = true;
                                if (faturaModel.Tipi == Tipi.Acik)
                                {
                                    faturaModel.FaturaNo = YeniNumaraEFatura(faturaModel.FaturaTip, defaultMapping.EArsivAcikSeri).Data;
                                }
                                else
                                {
                                    faturaModel.FaturaNo = YeniNumaraEFatura(faturaModel.FaturaTip, defaultMapping.EArsivSeri).Data;
                                }
                                numaraAlindi = true;
                                faturaModel.GibFaturaNo = faturaModel.FaturaNo.Insert(8, "0");
                                gibFaturaNo = faturaModel.FaturaNo;
                            }
                        }
                        // Fallback for every case where no electronic series was chosen.
                        // YeniNumara receives the document type and the number as posted, which is
                        // a prefix of at most three characters or empty, and its Data becomes the
                        // new FaturaNo.
                        if (!eFatura)
                        {
                            faturaModel.FaturaNo = YeniNumara(faturaModel.FaturaTip, belgeNo).Data;
                            numaraAlindi = true;
                            faturaModel.GibFaturaNo = faturaModel.FaturaNo.Insert(8, "0");
                            gibFaturaNo = faturaModel.FaturaNo;
                        }
                    }
                    else
                    {
                        // Reached for lengths from 4 to 14 or above 15; such numbers are neither
                        // kept nor regenerated, and no number is consumed from any series.
                        errors1.Add("Fatura.FaturaNo", new string[] { "Belge Numarası 15 karakter uzunluğunda olmalıdır." });
                        return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                    }
                }

                // A supplied or generated GibFaturaNo must be exactly 16 characters, matching a
                // 15-character FaturaNo plus the inserted '0'. An empty one is allowed; the header
                // row then builds it from FaturaNo.
                if (!string.IsNullOrEmpty(faturaModel.GibFaturaNo) && faturaModel.GibFaturaNo.Length != 16)
                {
                    errors1.Add("Fatura.GibFaturaNo", new string[] { "Gib Belge Numarası 16 karakter uzunluğunda olmalıdır." });
                    return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                }

                // CariKodu rules: it may not be empty, and any other value must exist in the
                // account cards unless it is the 15-zero literal, which the code treats specially
                // in several places below. Both branches enforce the same rule; only the order of
                // the existence lookup and the literal comparison differs.
                if (string.IsNullOrEmpty(faturaModel.CariKodu))
                {
                    errors1.Add("Fatura.CariKodu", new string[] { "Cari Kodu boş olamaz." });
                    return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                }
                else if (faturaModel.FaturaTip == FaturaTip.SatisIrsaliyesi || faturaModel.FaturaTip == FaturaTip.AlisIrsaliyesi || faturaModel.FaturaTip == FaturaTip.MusteriSiparisi || faturaModel.FaturaTip == FaturaTip.SaticiSiparisi || faturaModel.FaturaTip == FaturaTip.DepolarArasiTransfer)
                {
                    // The empty braces mean the code is accepted: either it is the literal, which
                    // is checked first so no lookup is made for it, or CariKoduKontrol found it.
                    if (faturaModel.CariKodu == "000000000000000" || CariIslemler.CariKoduKontrol(faturaModel.CariKodu))
                    {

                    }
                    else
                    {
                        errors1.Add("Fatura.CariKodu", new string[] { string.Format("CariKodu: {0} bulunamadı.", faturaModel.CariKodu) });
                        return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                    }
                }
                else if (!CariIslemler.CariKoduKontrol(faturaModel.CariKodu) && faturaModel.CariKodu != "000000000000000")
                {
                    errors1.Add("Fatura.CariKodu", new string[] { string.Format("CariKodu: {0} bulunamadı.", faturaModel.CariKodu) });
                    return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                }

                // insertList collects every row of the document in the order it must be written.
                // InsertTransaction receives the whole list once at the end, so any return before
                // that point leaves the queued rows unwritten.
                List<InsertList> insertList = new List<InsertList>();

                // One MsSQLDatabase instance serves the lookups, the separate account-card insert
                // and the final transaction. ht holds each row to be queued and htsub each
                // lookup's parameters; a fresh Hashtable is created before every row so no two
                // queued rows share one table.
                MsSQLDatabase msdb = new MsSQLDatabase();

                Hashtable ht = new Hashtable();

                Hashtable htsub = new Hashtable();

                // Invoice-like branch: sales and purchase invoices, sales and purchase waybills
                // and warehouse transfers are stored in Fatura with their lines in StokHareket.
                // Orders take the Siparis branch further down.
                if (faturaModel.FaturaTip == FaturaTip.SatisFaturasi || faturaModel.FaturaTip == FaturaTip.SatisIrsaliyesi || faturaModel.FaturaTip == FaturaTip.AlisFaturasi
                    || faturaModel.FaturaTip == FaturaTip.AlisIrsaliyesi || faturaModel.FaturaTip == FaturaTip.DepolarArasiTransfer)
                {
                    htsub = new Hashtable();

                    htsub["@FaturaTip"] = (int)faturaModel.FaturaTip;
                    htsub["@FaturaNo"] = faturaModel.FaturaNo;

                    // Duplicate check on document type plus final number, made with a NOLOCK read
                    // before the transaction. A match returns an error before anything is queued,
                    // so a posted 15-character number that already exists is refused.
                    string loadQuery = "SELECT TOP 1 Id FROM Fatura WITH(NOLOCK) WHERE FaturaTip = @FaturaTip AND FaturaNo = @FaturaNo";
                    DataTable loadTable = msdb.GetDataTable(loadQuery, htsub);

                    if (loadTable.Rows.Count > 0)
                    {
                        return new ErrorDataResult<FaturaModel>(string.Format("Belge Numarası zaten var. Belge No: {0}", faturaModel.FaturaNo));
                    }

                    // When the request carries a full account card whose code is not stored yet,
                    // the card is written right away by a separate Insert call instead of being
                    // added to insertList with the document rows.
                    if (faturaModel.Cari != null)
                    {
                        htsub = new Hashtable();
                        htsub["@CariKodu"] = faturaModel.Cari.CariKodu;

                        loadQuery = "select CariKodu from CariKarti with(nolock) where CariKodu = @CariKodu";

                        DataTable loadTablecari = msdb.GetDataTable(loadQuery, htsub);

                        if (loadTablecari.Rows.Count == 0)
                        {
                            ht = new Hashtable();

                            ht["@CariKodu"] = faturaModel.Cari.CariKodu;
                            ht["@CariIsim"] = faturaModel.Cari.CariIsim;
                            ht["@CariTelefon"] = faturaModel.Cari.CariTelefon;
                            ht["@CariIl"] = faturaModel.Cari.CariIl;
                            ht["@CariIlce"] = faturaModel.Cari.CariIlce;
                            ht["@UlkeKodu"] = faturaModel.Cari.UlkeKodu;
                            ht["@CariTipi"] = faturaModel.Cari.CariTipi;
                            ht["@GrupKodu"] = faturaModel.Cari.GrupKodu;
                            ht["@Kod1"] = faturaModel.Cari.Kod1;
                            ht["@Kod2"] = faturaModel.Cari.Kod2;
                            ht["@Kod3"] = faturaModel.Cari.Kod3;
                            ht["@Kod4"] = faturaModel.Cari.Kod4;
                            ht["@Kod5"] = faturaModel.Cari.Kod5;
                            ht["@CariAdres"] = faturaModel.Cari.CariAdres;
                            ht["@VergiDairesi"] = faturaModel.Cari.VergiDairesi;
                            ht["@VergiNumarasi"] = faturaModel.Cari.VergiNumarasi;
                            ht["@TcKimlikNo"] = faturaModel.Cari.TcKimlikNo;
                            ht["@Faks"] = faturaModel.Cari.Faks;
                            ht["@IskontoOrani"] = faturaModel.Cari.IskontoOrani;
                            ht["@VadeGunu"] = faturaModel.Cari.VadeGunu;
                            ht["@Acik1"] = faturaModel.Cari.Acik1;
                            ht["@Acik2"] = faturaModel.Cari.Acik2;
                            ht["@Acik3"] = faturaModel.Cari.Acik3;
                            ht["@KayitTarihi"] = DateTime.Now;
                            ht["@KayitYapan"] = s.KullaniciAdi;
                            ht["@Email"] = faturaModel.Cari.Email;
                            ht["@PlasiyerKodu"] = faturaModel.Cari.PlasiyerKodu;
                            ht["@Web"] = faturaModel.Cari.Web;
                            // The new card is stored with -1 for both SirketKodu and SubeKodu
                            // rather than the session's codes, and with the session user as
                            // KayitYapan.
                            ht["@SirketKodu"] = -1;
                            ht["@SubeKodu"] = -1;
                            ht["@FiyatKodu"] = faturaModel.Cari.FiyatKodu;
                            ht["@SatisFiyatAlani"] = faturaModel.Cari.SatisFiyatAlani;
                            ht["@Aktif"] = faturaModel.Cari.Aktif;
                            ht["@DovizliCari"] = faturaModel.Cari.DovizliCari;

                            msdb.Insert(s, "CariKarti", ht);
                        }
                    }

                    // Header row for Fatura. It is the first queued row, and the FaturaEk and
                    // Tahsilat rows name Fatura as their LastRowTable, so they must be queued
                    // after it.
                    ht = new Hashtable();

                    // FaturaTip and Tipi are stored here as the enum values themselves, while the
                    // line rows store FaturaTip cast to int.
                    ht["@FaturaTip"] = faturaModel.FaturaTip;
                    ht["@FaturaNo"] = faturaModel.FaturaNo;
                    ht["@CariKodu"] = faturaModel.CariKodu;
                    ht["@Tarih"] = faturaModel.Tarih;
                    ht["@Tipi"] = faturaModel.Tipi;
                    ht["@BrutTutar"] = faturaModel.BrutTutar;
                    ht["@SatirIskontoTutar"] = faturaModel.SatirIskontoTutar;
                    ht["@MalFazlasiIskontoTutar"] = faturaModel.MalFazlasiIskontoTutar;
                    ht["@GenelIskonto1Tutar"] = faturaModel.GenelIskonto1Tutar;
                    ht["@GenelIskonto2Tutar"] = faturaModel.GenelIskonto2Tutar;
                    ht["@GenelIskonto3Tutar"] = faturaModel.GenelIskonto3Tutar;
                    ht["@GenelIskonto1Oran"] = faturaModel.GenelIskonto1Oran;
                    ht["@GenelIskonto2Oran"] = faturaModel.GenelIskonto2Oran;
                    ht["@GenelIskonto3Oran"] = faturaModel.GenelIskonto3Oran;
                    ht["@Kdv"] = faturaModel.Kdv;
                    ht["@Aciklama"] = faturaModel.Aciklama;
                    ht["@OdemeGunu"] = faturaModel.OdemeGunu;
                    ht["@OdemeTarihi"] = faturaModel.OdemeTarihi;
                    ht["@KdvDahilMi"] = faturaModel.KdvDahilMi;
                    // The line count and ToplamPuan come from FaturaKalem, so FaturaKalem must not
                    // be null. ToplamPuan sums the Puan of every line as posted.
                    ht["@FaturaKalemAdedi"] = faturaModel.FaturaKalem.Count;
                    // Missing delivery and price dates default to the document date.
                    ht["@TeslimTarihi"] = faturaModel.TeslimTarihi ?? faturaModel.Tarih;
                    ht["@GenelToplam"] = faturaModel.GenelToplam;
                    ht["@TevkifatTutar"] = faturaModel.TevkifatTutar;
                    ht["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                    ht["@DovizTip"] = faturaModel.DovizTip;
                    ht["@DovizTutar"] = faturaModel.DovizTutar;
                    ht["@KasaKodu"] = faturaModel.KasaKodu;
                    ht["@ProjeKodu"] = faturaModel.ProjeKodu;
                    ht["@FiyatTarihi"] = faturaModel.FiyatTarihi ?? faturaModel.Tarih;
                    // A non-empty GibFaturaNo shorter than 16 gets the '0' at index 8, a
                    // 16-character one is stored as is, and an empty one is built from FaturaNo
                    // the same way, so XYZ123456789012 is stored as XYZ1234506789012.
                    ht["@GibFaturaNo"] = !string.IsNullOrEmpty(faturaModel.GibFaturaNo) ? (faturaModel.GibFaturaNo.Length < 16 ? faturaModel.GibFaturaNo.Insert(8, "0") : faturaModel.GibFaturaNo) : faturaModel.FaturaNo.Insert(8, "0");
                    ht["@KayitTarihi"] = DateTime.Now;
                    ht["@KayitYapan"] = s.KullaniciAdi;
                    ht["@IadeFaturaId"] = faturaModel.IadeFaturaId;
                    ht["@IptalTarih"] = faturaModel.IptalTarih;
                    ht["@IptalFaturaNo"] = faturaModel.IptalFaturaNo;
                    ht["@FisMi"] = faturaModel.FisMi;
                    ht["@InternetSatisi"] = faturaModel.InternetSatisi;
                    ht["@SirketKodu"] = s.SirketKodu;
                    ht["@SubeKodu"] = s.SubeKodu;
                    ht["@SubelerArasiTransfer"] = faturaModel.SubelerArasiTransfer;
                    ht["@GidenSubeKodu"] = faturaModel.GidenSubeKodu;
                    ht["@FiyatKodu"] = faturaModel.FiyatKodu;
                    ht["@ToplamPuan"] = faturaModel.FaturaKalem.Sum(k => k.Puan);
                    ht["@Islem"] = 0;

                    insertList.Add(new InsertList { TableName = "Fatura", Data = ht });

                    // FaturaEk defaults to an empty model so the extension row is always queued.
                    // Its FaturaId is null in Data and listed in LastRows with Fatura as
                    // LastRowTable, pairing it with the header row queued just before.
                    if (faturaModel.FaturaEk == null)
                    {
                        faturaModel.FaturaEk = new FaturaEkModel();
                    }

                    if (faturaModel.FaturaEk != null)
                    {
                        ht = new Hashtable();
                        Hashtable htlast = new Hashtable();
                        ht["@FaturaId"] = null;
                        ht["@EkAciklama1"] = faturaModel.FaturaEk.EkAciklama1;
                        ht["@EkAciklama2"] = faturaModel.FaturaEk.EkAciklama2;
                        ht["@EkAciklama3"] = faturaModel.FaturaEk.EkAciklama3;
                        ht["@EkAciklama4"] = faturaModel.FaturaEk.EkAciklama4;
                        ht["@EkAciklama5"] = faturaModel.FaturaEk.EkAciklama5;
                        ht["@EkAciklama6"] = faturaModel.FaturaEk.EkAciklama6;
                        ht["@EkAciklama7"] = faturaModel.FaturaEk.EkAciklama7;
                        ht["@EkAciklama8"] = faturaModel.FaturaEk.EkAciklama8;
                        ht["@EkAciklama9"] = faturaModel.FaturaEk.EkAciklama9;
                        ht["@EkAciklama10"] = faturaModel.FaturaEk.EkAciklama10;
                        // Besides the ten extra descriptions, the extension row carries the
                        // electronic-document fields as posted; none of them is set from the
                        // numbering step above.
                        ht["@EFaturaNo"] = faturaModel.FaturaEk.EFaturaNo;
                        ht["@EFaturaUUID"] = faturaModel.FaturaEk.EFaturaUUID;
                        ht["@StatusCode"] = faturaModel.FaturaEk.StatusCode;
                        ht["@StatusDescription"] = faturaModel.FaturaEk.StatusDescription;
                        ht["@IsEFatura"] = faturaModel.FaturaEk.IsEFatura;
                        ht["@OdemeSekli"] = faturaModel.FaturaEk.OdemeSekli;
                        ht["@OdemeSekliAciklama"] = faturaModel.FaturaEk.OdemeSekliAciklama;
                        ht["@InternetSiteKodu"] = faturaModel.FaturaEk.InternetSiteKodu;
                        ht["@KargoFirmaKodu"] = faturaModel.FaturaEk.KargoFirmaKodu;
                        ht["@YazarKasaSicilNo"] = faturaModel.FaturaEk.YazarKasaSicilNo;
                        htlast["@FaturaId"] = null;

                        insertList.Add(new InsertList { TableName = "FaturaEk", Data = ht, LastRows = htlast, LastRowTable = "Fatura" });
                    }

                    // For each line: look up the stock card, fill a missing VAT rate, convert the
                    // quantity to the base unit, validate serials and warehouse, then queue the
                    // StokHareket row followed by its serial, transfer-mirror, mixed-parcel and
                    // ticket rows. Any failing line returns an error and drops the rows queued for
                    // earlier lines.
                    foreach (FaturaKalemModel kalem in faturaModel.FaturaKalem)
                    {
                        bool karmaKoliMi = false;
                        int biletAdet = 0;
                        // These defaults hold only until the stock card is read; a line whose card
                        // is missing returns an error before they matter.
                        string biletTipi = "N";

                        htsub = new Hashtable();

                        htsub["@StokKodu"] = kalem.StokKodu;

                        // The stock card supplies two conversion ratios, Pay1/Payda1 and
                        // Pay2/Payda2, the sales and purchase VAT rates, and the BiletMi,
                        // BiletGecisCarpan and BiletTipi values that decide whether and how ticket
                        // rows are created. Only the first matching row is used.
                        loadQuery = "SELECT Pay1, Payda1, Pay2, Payda2, SatisKdvOran, AlisKdvOran, BiletMi, BiletGecisCarpan, BiletTipi FROM StokKarti WITH(NOLOCK) WHERE StokKodu = @StokKodu";

                        loadTable = msdb.GetDataTable(loadQuery, htsub);

                        if (loadTable.Rows.Count > 0)
                        {
                            DataRow row = loadTable.Rows[0];
                            var Pay1 = Convert.ToDecimal(row["Pay1"]);
                            var Payda1 = Convert.ToDecimal(row["Payda1"]);
                            var Pay2 = Convert.ToDecimal(row["Pay2"]);
                            var Payda2 = Convert.ToDecimal(row["Payda2"]);
                            var SatisKdvOran = Convert.ToDecimal(row["SatisKdvOran"]);
                            var AlisKdvOran = Convert.ToDecimal(row["AlisKdvOran"]);
                            // karmaKoliMi is filled from BiletMi and is what triggers the Bilet
                            // rows at the end of the line; biletAdet becomes the Adet and Kalan of
                            // each ticket.
                            karmaKoliMi = Convert.ToBoolean(row["BiletMi"]);
                            biletAdet = Convert.ToInt32(row["BiletGecisCarpan"]);
                            biletTipi = Convert.ToString(row["BiletTipi"]);

                            // A line VAT rate of 0 is treated as unset and replaced by the card's
                            // rate: the sales rate for sales invoices, sales waybills, customer
                            // orders and transfers, the purchase rate for purchase invoices,
                            // purchase waybills and supplier orders. A line that is really
                            // zero-rated therefore takes the card rate.
                            if (kalem.Kdv == 0)
                            {
                                switch (faturaModel.FaturaTip)
                                {
                                    case FaturaTip.SatisFaturasi:
                                        kalem.Kdv = SatisKdvOran;
                                        break;
                                    case FaturaTip.AlisFaturasi:
                                        kalem.Kdv = AlisKdvOran;
                                        break;
                                    case FaturaTip.SatisIrsaliyesi:
                                        kalem.Kdv = SatisKdvOran;
                                        break;
                                    case FaturaTip.AlisIrsaliyesi:
                                        kalem.Kdv = AlisKdvOran;
                                        break;
                                    case FaturaTip.MusteriSiparisi:
                                        kalem.Kdv = SatisKdvOran;
                                        break;
                                    case FaturaTip.SaticiSiparisi:
                                        kalem.Kdv = AlisKdvOran;
                                        break;
                                    case FaturaTip.DepolarArasiTransfer:
                                        kalem.Kdv = SatisKdvOran;
                                        break;
                                }
                            }

                            // Payda1 and Payda2 are divisors here for every line, whatever its
                            // OlcuBirim, so a zero in either column raises DivideByZeroException
                            // and the request ends in the catch block.
                            decimal CevrimPayda = Pay1 / Payda1;
                            decimal CevrimPaydaPaket = Pay2 / Payda2;

                            decimal Miktar1 = 1;
                            decimal Miktar2 = 1;

                            // OlcuBirim 0 leaves the line as posted. For 1 and 2 the quantity is
                            // converted with the inverse of the first or second ratio, and both
                            // prices are rescaled so quantity times price stays the same.
                            if (kalem.OlcuBirim == 0)
                            {
                                Miktar1 = kalem.Miktar * (Pay1 / Payda1);
                                Miktar2 = kalem.Miktar * (Pay2 / Payda2);
                            }
                            else if (kalem.OlcuBirim == 1)
                            {
                                // Worked example for OlcuBirim 1: Pay1 1, Payda1 12, Miktar 2 and
                                // NetFiyat 120 give Miktar1 24 and NetFiyat 120 * 2 / 24 = 10, so
                                // 2 x 120 and 24 x 10 both total 240. The price lines must run
                                // before kalem.Miktar is overwritten, since they read the original
                                // quantity.
                                Miktar1 = kalem.Miktar * (Payda1 / Pay1);
                                Miktar2 = Miktar1 * (Pay2 / Payda2);
                                kalem.NetFiyat = kalem.NetFiyat * kalem.Miktar / Miktar1;
                                kalem.BrutFiyat = kalem.BrutFiyat * kalem.Miktar / Miktar1;
                                kalem.Miktar = Miktar1;
                            }
                            else if (kalem.OlcuBirim == 2)
                            {
                                // OlcuBirim 2 uses the second ratio the same way: Pay2 1, Payda2
                                // 6, Miktar 3 and BrutFiyat 60 give Miktar1 18 and BrutFiyat 60 *
                                // 3 / 18 = 10. A zero Pay2 here, or a zero Pay1 for OlcuBirim 1,
                                // divides by zero.
                                Miktar1 = kalem.Miktar * (Payda2 / Pay2);
                                Miktar2 = Miktar1 * (Pay1 / Payda1);
                                kalem.NetFiyat = kalem.NetFiyat * kalem.Miktar / Miktar1;
                                kalem.BrutFiyat = kalem.BrutFiyat * kalem.Miktar / Miktar1;
                                kalem.Miktar = Miktar1;
                            }
                        }
                        else
                        {
                            // A line whose stock code has no card stops the whole save, even when
                            // earlier lines were valid.
                            string message = string.Format("Stok Kodu: {0}\nKalem bilgisi bulunamadı.", kalem.StokKodu);
                            return new ErrorDataResult<FaturaModel>(message);
                        }

                        // SeriKontrol decides, per document type and stock code, whether serials
                        // are required. KalemSeri is defaulted to an empty list first, so the
                        // later loops over it in this branch never see null.
                        bool CihazKontrol = StokIslemler.SeriKontrol(faturaModel.FaturaTip, kalem.StokKodu);

                        if (kalem.KalemSeri == null)
                        {
                            kalem.KalemSeri = new List<FaturaKalemSeriModel>();
                        }

                        // Serials are required only by count: one serial is enough, whatever the
                        // line quantity.
                        if (CihazKontrol && kalem.KalemSeri.Count == 0)
                        {
                            string message = string.Format("Stok Kodu: {0}\nKalem bilgileinde seri girilmemiş ürün var.", kalem.StokKodu);
                            return new ErrorDataResult<FaturaModel>(message);
                        }

                        // A warehouse code of 0 is rejected only when the warehouse application is
                        // on and the branch is not an ERP warehouse branch; otherwise 0 is stored
                        // as sent.
                        if (genelParametreler.DepoUygulamasi && !genelParametreler.DepoErpSubesiMi)
                        {
                            if (kalem.DepoKodu == 0)
                            {
                                string message = string.Format("Stok Kodu: {0}\nKalem bilgileinde depo kodu girilmemiş ürün var.", kalem.StokKodu);
                                return new ErrorDataResult<FaturaModel>(message);
                            }
                        }

                        // Sets the codes copied into every row derived from this line: GCKod is C
                        // for sales and transfers and G for purchases, Tip is J for invoices, H
                        // for waybills and B for transfers, and BelgeTipi is F for all five types.
                        switch (faturaModel.FaturaTip)
                        {
                            case FaturaTip.SatisFaturasi:
                                kalem.GCKod = "C";
                                kalem.BelgeTipi = "F";
                                kalem.Tip = "J";
                                break;
                            case FaturaTip.AlisFaturasi:
                                kalem.GCKod = "G";
                                kalem.BelgeTipi = "F";
                                kalem.Tip = "J";
                                break;
                            case FaturaTip.SatisIrsaliyesi:
                                kalem.GCKod = "C";
                                kalem.BelgeTipi = "F";
                                kalem.Tip = "H";
                                break;
                            case FaturaTip.AlisIrsaliyesi:
                                kalem.GCKod = "G";
                                kalem.BelgeTipi = "F";
                                kalem.Tip = "H";
                                break;
                            case FaturaTip.DepolarArasiTransfer:
                                kalem.GCKod = "C";
                                kalem.BelgeTipi = "F";
                                kalem.Tip = "B";
                                break;
                        }

                        // The line description is the account name, or MUHTELIF for the 15-zero
                        // code, so no name lookup is made for that code.
                        kalem.Aciklama = faturaModel.CariKodu == "000000000000000" ? "MUHTELIF" : CariIslemler.CariAdiBul(faturaModel.CariKodu);

                        // The line row itself carries no parent link and is queued without
                        // LastRows; htlast is re-created for each row below that needs one.
                        var htlast = new Hashtable();

                        ht = new Hashtable();

                        // Main movement row of the line. Its FisNo is the final FaturaNo, which is
                        // why numbering is settled before this loop. The StokSeri and Bilet rows
                        // queued after it name StokHareket as their LastRowTable.
                        ht["@StokKodu"] = kalem.StokKodu;
                        ht["@FisNo"] = faturaModel.FaturaNo;
                        ht["@Miktar"] = kalem.Miktar;
                        ht["@GCKod"] = kalem.GCKod;
                        ht["@Tarih"] = faturaModel.Tarih;
                        ht["@NetFiyat"] = kalem.NetFiyat;
                        ht["@BrutFiyat"] = kalem.BrutFiyat;
                        ht["@Kdv"] = kalem.Kdv;
                        ht["@DepoKodu"] = kalem.DepoKodu;
                        ht["@Aciklama"] = kalem.Aciklama;
                        ht["@Iskonto1"] = kalem.Iskonto1;
                        ht["@Iskonto2"] = kalem.Iskonto2;
                        ht["@Iskonto3"] = kalem.Iskonto3;
                        ht["@Iskonto4"] = kalem.Iskonto4;
                        ht["@Iskonto5"] = kalem.Iskonto5;
                        ht["@Iskonto6"] = kalem.Iskonto6;
                        ht["@MalFazlasi"] = kalem.MalFazlasi;
                        ht["@DovizTipi"] = kalem.DovizTipi;
                        ht["@DovizFiyat"] = kalem.DovizFiyat;
                        ht["@DovizKur"] = kalem.DovizKur;
                        ht["@CariKod"] = faturaModel.CariKodu;
                        ht["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                        ht["@EkAlan"] = kalem.EkALan;
                        ht["@EkAlan2"] = kalem.EkAlan2;
                        ht["@Tip"] = kalem.Tip;
                        ht["@BelgeTipi"] = kalem.BelgeTipi;
                        ht["@OlcuBirim"] = kalem.OlcuBirim;
                        ht["@FaturaTip"] = (int)faturaModel.FaturaTip;
                        ht["@GidenDepo"] = kalem.GidenDepo;
                        ht["@IrsaliyeNo"] = kalem.IrsaliyeNo;
                        ht["@IrsaliyeTarihi"] = kalem.IrsaliyeTarihi;
                        // KayitTarihi is taken from DateTime.Now when each row is built, so rows
                        // of one document can carry slightly different times.
                        ht["@KayitTarihi"] = DateTime.Now;
                        ht["@KayitYapan"] = s.KullaniciAdi;
                        // Every line row is stored with Onay true and Red false; nothing in this
                        // method writes another combination.
                        ht["@Onay"] = true;
                        ht["@Red"] = false;
                        ht["@KampanyaKodu"] = kalem.KampanyaKodu;
                        ht["@VergiMuafiyet"] = kalem.VergiMuafiyet;
                        ht["@TeslimTarihi"] = kalem.TeslimTarihi;
                        ht["@SirketKodu"] = s.SirketKodu;
                        ht["@SubeKodu"] = s.SubeKodu;
                        ht["@SiparisHareketId"] = kalem.SiparisHareketId;
                        ht["@FiyatKodu"] = kalem.FiyatKodu;
                        ht["@Puan"] = kalem.Puan;
                        // The ticket slot id is stored in the BiletSeansId column and the
                        // reservation date in RezervasyonTarih.
                        ht["@BiletSeansId"] = kalem.BiletSlotId;
                        ht["@RezervasyonTarih"] = kalem.BiletRezervasyonTarihi;

                        insertList.Add(new InsertList { TableName = "StokHareket", Data = ht });

                        // Only serials with Id 0 are queued for the line row; serials that already
                        // carry an id are not written again here. Each one takes the line's GCKod
                        // and DepoKodu and the document date.
                        if (kalem.KalemSeri != null)
                        {
                            foreach (FaturaKalemSeriModel seri in kalem.KalemSeri)
                            {
                                if (seri.Id == 0)
                                {
                                    ht = new Hashtable();
                                    ht["@SeriNo"] = seri.SeriNo;
                                    ht["@StokKodu"] = kalem.StokKodu;
                                    ht["@Tarih"] = faturaModel.Tarih;
                                    ht["@Aciklama1"] = seri.Aciklama1;
                                    ht["@Aciklama2"] = seri.Aciklama2;
                                    ht["@Aciklama3"] = seri.Aciklama3;
                                    // StokHareketId is null in Data and listed in LastRows against
                                    // StokHareket; StokSeri rows are not StokHareket rows, so
                                    // every serial of the line follows the same line row.
                                    ht["@StokHareketId"] = null;
                                    ht["@GCKod"] = kalem.GCKod;
                                    ht["@Miktar"] = seri.Miktar;
                                    ht["@DepoKodu"] = kalem.DepoKodu;
                                    ht["@SonKullanmaTarihi"] = seri.SonKullanmaTarihi;
                                    ht["@KayitTarihi"] = DateTime.Now;
                                    ht["@KayitYapan"] = s.KullaniciAdi;
                                    ht["@SirketKodu"] = s.SirketKodu;
                                    ht["@SubeKodu"] = s.SubeKodu;
                                    htlast = new Hashtable();
                                    htlast["@StokHareketId"] = null;

                                    insertList.Add(new InsertList { TableName = "StokSeri", Data = ht, LastRows = htlast, LastRowTable = "StokHareket" });
                                }
                            }
                        }

                        // For warehouse transfers outside an ERP warehouse branch, each line gets
                        // a second StokHareket with GCKod G in GidenDepo and the fixed FaturaTip
                        // value 9. The line row and this one share FisNo, quantity and prices.
                        if (faturaModel.FaturaTip == FaturaTip.DepolarArasiTransfer && !genelParametreler.DepoErpSubesiMi)
                        {
                            ht = new Hashtable();

                            ht["@StokKodu"] = kalem.StokKodu;
                            ht["@FisNo"] = faturaModel.FaturaNo;
                            ht["@Miktar"] = kalem.Miktar;
                            ht["@GCKod"] = "G";
                            ht["@Tarih"] = faturaModel.Tarih;
                            ht["@NetFiyat"] = kalem.NetFiyat;
                            ht["@BrutFiyat"] = kalem.BrutFiyat;
                            ht["@Kdv"] = kalem.Kdv;
                            ht["@DepoKodu"] = kalem.GidenDepo;
                            // With SubelerArasiTransfer the description reads
                            // SubeKodu-GidenSubeKodu; otherwise it reads DepoKodu-GidenDepo, for
                            // example 1-2 for DepoKodu 1 and GidenDepo 2.
                            ht["@Aciklama"] = faturaModel.SubelerArasiTransfer ? $"{s.SubeKodu}-{faturaModel.GidenSubeKodu}" : $"{kalem.DepoKodu}-{kalem.GidenDepo}";
                            ht["@Iskonto1"] = kalem.Iskonto1;
                            ht["@Iskonto2"] = kalem.Iskonto2;
                            ht["@Iskonto3"] = kalem.Iskonto3;
                            ht["@Iskonto4"] = kalem.Iskonto4;
                            ht["@Iskonto5"] = kalem.Iskonto5;
                            ht["@Iskonto6"] = kalem.Iskonto6;
                            ht["@MalFazlasi"] = kalem.MalFazlasi;
                            ht["@DovizTipi"] = kalem.DovizTipi;
                            ht["@DovizFiyat"] = kalem.DovizFiyat;
                            ht["@DovizKur"] = kalem.DovizKur;
                            ht["@CariKod"] = faturaModel.CariKodu;
                            ht["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                            ht["@EkAlan"] = kalem.EkALan;
                            ht["@EkAlan2"] = kalem.EkAlan2;
                            ht["@Tip"] = kalem.Tip;
                            ht["@BelgeTipi"] = kalem.BelgeTipi;
                            ht["@OlcuBirim"] = kalem.OlcuBirim;
                            ht["@FaturaTip"] = 9;
                            ht["@KayitTarihi"] = DateTime.Now;
                            ht["@KayitYapan"] = s.KullaniciAdi;
                            ht["@Onay"] = true;
                            ht["@Red"] = false;
                            ht["@KampanyaKodu"] = kalem.KampanyaKodu;
                            ht["@VergiMuafiyet"] = kalem.VergiMuafiyet;
                            ht["@TeslimTarihi"] = kalem.TeslimTarihi;
                            ht["@SiparisHareketId"] = kalem.SiparisHareketId;
                            ht["@FiyatKodu"] = kalem.FiyatKodu;
                            ht["@Puan"] = kalem.Puan;
                            // Branch transfers store the second row under GidenSirketKodu and
                            // GidenSubeKodu; plain warehouse transfers keep the session's company
                            // and branch.
                            if (faturaModel.SubelerArasiTransfer)
                            {
                                ht["@SirketKodu"] = faturaModel.GidenSirketKodu;
                                ht["@SubeKodu"] = faturaModel.GidenSubeKodu;
                            }
                            else
                            {
                                ht["@SirketKodu"] = s.SirketKodu;
                                ht["@SubeKodu"] = s.SubeKodu;
                            }

                            insertList.Add(new InsertList { TableName = "StokHareket", Data = ht });

                            // Every serial of the line gets a second row here, including those
                            // with a non-zero Id. Each is dated with kalem.Tarih, placed in
                            // GidenDepo with GCKod G, and stored under the same company and branch
                            // as the second movement row.
                            foreach (FaturaKalemSeriModel seri in kalem.KalemSeri)
                            {
                                ht = new Hashtable();
                                ht["@SeriNo"] = seri.SeriNo;
                                ht["@StokKodu"] = kalem.StokKodu;
                                ht["@Tarih"] = kalem.Tarih;
                                ht["@Aciklama1"] = seri.Aciklama1;
                                ht["@Aciklama2"] = seri.Aciklama2;
                                ht["@Aciklama3"] = seri.Aciklama3;
                                ht["@StokHareketId"] = null;
                                ht["@GCKod"] = "G";
                                ht["@Miktar"] = seri.Miktar;
                                ht["@DepoKodu"] = kalem.GidenDepo;
                                ht["@SonKullanmaTarihi"] = seri.SonKullanmaTarihi;
                                ht["@KayitTarihi"] = DateTime.Now;
                                ht["@KayitYapan"] = s.KullaniciAdi;
                                if (faturaModel.SubelerArasiTransfer)
                                {
                                    ht["@SirketKodu"] = faturaModel.GidenSirketKodu;
                                    ht["@SubeKodu"] = faturaModel.GidenSubeKodu;
                                }
                                else
                                {
                                    ht["@SirketKodu"] = s.SirketKodu;
                                    ht["@SubeKodu"] = s.SubeKodu;
                                }
                                htlast = new Hashtable();
                                htlast["@StokHareketId"] = null;

                                insertList.Add(new InsertList { TableName = "StokSeri", Data = ht, LastRows = htlast, LastRowTable = "StokHareket" });
                            }
                        }

                        // Mixed-parcel components: each component gets its own StokHareket with
                        // the component's stock code, quantity and price, and the parent line's
                        // other fields. KoliStokId holds kalem.Id and is also listed in LastRows
                        // against StokHareket with LastRowEkleme set.
                        if (kalem.KarmaKoli != null)
                        {
                            foreach (FaturaKalemKarmaKoliModel karmaKoli in kalem.KarmaKoli)
                            {
                                ht = new Hashtable();

                                ht["@StokKodu"] = karmaKoli.BilesenStokKodu;
                                ht["@FisNo"] = faturaModel.FaturaNo;
                                ht["@Miktar"] = karmaKoli.BilesenMiktar;
                                ht["@GCKod"] = kalem.GCKod;
                                ht["@Tarih"] = faturaModel.Tarih;
                                ht["@NetFiyat"] = karmaKoli.BilesenFiyat;
                                ht["@BrutFiyat"] = karmaKoli.BilesenFiyat;
                                ht["@Kdv"] = kalem.Kdv;
                                ht["@DepoKodu"] = kalem.DepoKodu;
                                ht["@Aciklama"] = kalem.Aciklama;
                                ht["@Iskonto1"] = kalem.Iskonto1;
                                ht["@Iskonto2"] = kalem.Iskonto2;
                                ht["@Iskonto3"] = kalem.Iskonto3;
                                ht["@Iskonto4"] = kalem.Iskonto4;
                                ht["@Iskonto5"] = kalem.Iskonto5;
                                ht["@Iskonto6"] = kalem.Iskonto6;
                                ht["@MalFazlasi"] = kalem.MalFazlasi;
                                ht["@DovizTipi"] = kalem.DovizTipi;
                                ht["@DovizFiyat"] = kalem.DovizFiyat;
                                ht["@DovizKur"] = kalem.DovizKur;
                                ht["@CariKod"] = faturaModel.CariKodu;
                                ht["@PlasiyerKodu"] = kalem.PlasiyerKodu;
                                ht["@EkAlan"] = kalem.EkALan;
                                ht["@EkAlan2"] = kalem.EkAlan2;
                                ht["@Tip"] = kalem.Tip;
                                ht["@BelgeTipi"] = kalem.BelgeTipi;
                                ht["@OlcuBirim"] = kalem.OlcuBirim;
                                ht["@FaturaTip"] = (int)faturaModel.FaturaTip;
                                ht["@GidenDepo"] = kalem.GidenDepo;
                                ht["@IrsaliyeNo"] = kalem.IrsaliyeNo;
                                ht["@IrsaliyeTarihi"] = kalem.IrsaliyeTarihi;
                                ht["@KayitTarihi"] = DateTime.Now;
                                ht["@KayitYapan"] = s.KullaniciAdi;
                                ht["@Onay"] = true;
                                ht["@Red"] = false;
                                ht["@KampanyaKodu"] = kalem.KampanyaKodu;
                                ht["@VergiMuafiyet"] = kalem.VergiMuafiyet;
                                ht["@TeslimTarihi"] = kalem.TeslimTarihi;
                                ht["@SirketKodu"] = s.SirketKodu;
                                ht["@SubeKodu"] = s.SubeKodu;
                                ht["@SiparisHareketId"] = kalem.SiparisHareketId;
                                ht["@FiyatKodu"] = kalem.FiyatKodu;
                                ht["@KoliStokId"] = kalem.Id;
                                htlast = new Hashtable();
                                htlast["@KoliStokId"] = null;

                                insertList.Add(new InsertList { TableName = "StokHareket", Data = ht, LastRows = htlast, LastRowTable = "StokHareket", LastRowEkleme = true });

                                // All serials of the parent line are queued again after each
                                // component row, taking GCKod and DepoKodu from the serial itself.
                                // A line with 3 components and 2 serials therefore queues 6
                                // StokSeri rows here.
                                foreach (FaturaKalemSeriModel seri in kalem.KalemSeri)
                                {
                                    ht = new Hashtable();
                                    ht["@SeriNo"] = seri.SeriNo;
                                    ht["@StokKodu"] = kalem.StokKodu;
                                    ht["@Tarih"] = faturaModel.Tarih;
                                    ht["@Aciklama1"] = seri.Aciklama1;
                                    ht["@Aciklama2"] = seri.Aciklama2;
                                    ht["@Aciklama3"] = seri.Aciklama3;
                                    ht["@StokHareketId"] = null;
                                    ht["@GCKod"] = seri.GCKod;
                                    ht["@Miktar"] = seri.Miktar;
                                    ht["@DepoKodu"] = seri.DepoKodu;
                                    ht["@SonKullanmaTarihi"] = seri.SonKullanmaTarihi;
                                    ht["@KayitTarihi"] = DateTime.Now;
                                    ht["@KayitYapan"] = s.KullaniciAdi;
                                    ht["@SirketKodu"] = s.SirketKodu;
                                    ht["@SubeKodu"] = s.SubeKodu;
                                    htlast = new Hashtable();
                                    htlast["@StokHareketId"] = null;

                                    insertList.Add(new InsertList { TableName = "StokSeri", Data = ht, LastRows = htlast, LastRowTable = "StokHareket" });
                                }

                                // Transfer counterpart of each component, built like the line's
                                // second row with GCKod G, GidenDepo and FaturaTip 9. It links to
                                // the parent by KoliStokKodu set to kalem.StokKodu rather than by
                                // KoliStokId.
                                if (faturaModel.FaturaTip == FaturaTip.DepolarArasiTransfer && !genelParametreler.DepoErpSubesiMi)
                                {
                                    ht = new Hashtable();

                                    ht["@StokKodu"] = karmaKoli.BilesenStokKodu;
                                    ht["@FisNo"] = faturaModel.FaturaNo;
                                    ht["@Miktar"] = karmaKoli.BilesenMiktar;
                                    ht["@GCKod"] = "G";
                                    ht["@Tarih"] = faturaModel.Tarih;
                                    ht["@NetFiyat"] = karmaKoli.BilesenFiyat;
                                    ht["@BrutFiyat"] = karmaKoli.BilesenFiyat;
                                    ht["@Kdv"] = kalem.Kdv;
                                    ht["@DepoKodu"] = kalem.GidenDepo;
                                    ht["@Aciklama"] = kalem.Aciklama;
                                    ht["@Iskonto1"] = kalem.Iskonto1;
                                    ht["@Iskonto2"] = kalem.Iskonto2;
                                    ht["@Iskonto3"] = kalem.Iskonto3;
                                    ht["@Iskonto4"] = kalem.Iskonto4;
                                    ht["@Iskonto5"] = kalem.Iskonto5;
                                    ht["@Iskonto6"] = kalem.Iskonto6;
                                    ht["@MalFazlasi"] = kalem.MalFazlasi;
                                    ht["@DovizTipi"] = kalem.DovizTipi;
                                    ht["@DovizFiyat"] = kalem.DovizFiyat;
                                    ht["@DovizKur"] = kalem.DovizKur;
                                    ht["@CariKod"] = faturaModel.CariKodu;
                                    ht["@PlasiyerKodu"] = kalem.PlasiyerKodu;
                                    ht["@EkAlan"] = kalem.EkALan;
                                    ht["@EkAlan2"] = kalem.EkAlan2;
                                    ht["@Tip"] = kalem.Tip;
                                    ht["@BelgeTipi"] = kalem.BelgeTipi;
                                    ht["@OlcuBirim"] = kalem.OlcuBirim;
                                    ht["@FaturaTip"] = 9;
                                    ht["@KayitTarihi"] = DateTime.Now;
                                    ht["@KayitYapan"] = s.KullaniciAdi;
                                    ht["@Onay"] = true;
                                    ht["@Red"] = false;
                                    ht["@KampanyaKodu"] = kalem.KampanyaKodu;
                                    ht["@VergiMuafiyet"] = kalem.VergiMuafiyet;
                                    ht["@TeslimTarihi"] = kalem.TeslimTarihi;
                                    ht["@SiparisHareketId"] = kalem.SiparisHareketId;
                                    ht["@FiyatKodu"] = kalem.FiyatKodu;
                                    ht["@KoliStokKodu"] = kalem.StokKodu;
                                    if (faturaModel.SubelerArasiTransfer)
                                    {
                                        ht["@SirketKodu"] = faturaModel.GidenSirketKodu;
                                        ht["@SubeKodu"] = faturaModel.GidenSubeKodu;
                                    }
                                    else
                                    {
                                        ht["@SirketKodu"] = s.SirketKodu;
                                        ht["@SubeKodu"] = s.SubeKodu;
                                    }

                                    insertList.Add(new InsertList { TableName = "StokHareket", Data = ht });

                                    // The serials queued after each component counterpart use
                                    // GidenDepo and GCKod G, and are stored under the session's
                                    // company and branch.
                                    foreach (FaturaKalemSeriModel seri in kalem.KalemSeri)
                                    {
                                        ht = new Hashtable();
                                        ht["@SeriNo"] = seri.SeriNo;
                                        ht["@StokKodu"] = kalem.StokKodu;
                                        ht["@Tarih"] = faturaModel.Tarih;
                                        ht["@Aciklama1"] = seri.Aciklama1;
                                        ht["@Aciklama2"] = seri.Aciklama2;
                                        ht["@Aciklama3"] = seri.Aciklama3;
                                        ht["@StokHareketId"] = null;
                                        ht["@GCKod"] = "G";
                                        ht["@Miktar"] = seri.Miktar;
                                        ht["@DepoKodu"] = kalem.GidenDepo;
                                        ht["@SonKullanmaTarihi"] = seri.SonKullanmaTarihi;
                                        ht["@KayitTarihi"] = DateTime.Now;
                                        ht["@KayitYapan"] = s.KullaniciAdi;
                                        ht["@SirketKodu"] = s.SirketKodu;
                                        ht["@SubeKodu"] = s.SubeKodu;
                                        htlast = new Hashtable();
                                        htlast["@StokHareketId"] = null;

                                        insertList.Add(new InsertList { TableName = "StokSeri", Data = ht, LastRows = htlast, LastRowTable = "StokHareket" });
                                    }
                                }
                            }
                        }

                        // Ticket rows are made for stock cards flagged BiletMi. The validity
                        // window defaults to now through 30 days from now, and is replaced by the
                        // slot's start and end when BiletSlotId is set and
                        // RezervasyonAyarDetaySingle finds that slot.
                        if (karmaKoliMi)
                        {
                            DateTime rezervasyonBaslamaTarihi = DateTime.Now;
                            DateTime rezervasyonBitisTarihi = DateTime.Now.AddDays(30);

                            if (kalem.BiletSlotId.HasValue)
                            {
                                Models.Bilet.RezervasyonAyarDetayDTO rezervasyon = RezervasyonAyarDetaySingle(kalem.BiletSlotId.Value);

                                if (rezervasyon != null)
                                {
                                    rezervasyonBaslamaTarihi = rezervasyon.BaslangicZaman;
                                    rezervasyonBitisTarihi = rezervasyon.BitisZaman;
                                }
                            }

                            int sira = 0;

                            // One Bilet row per unit of the converted quantity. The comparison
                            // with a decimal Miktar rounds a fractional quantity up: Miktar 2.5
                            // gives tickets for i = 0, 1 and 2. The first ticket's Relation is P
                            // and all later ones C, tracked by sira.
                            for (int i = 0; i < kalem.Miktar; i++)
                            {
                                ht = new Hashtable();
                                // Each ticket gets a fresh Guid, so two tickets of the same line
                                // are never identical rows.
                                ht["@BiletGuid"] = Guid.NewGuid();
                                ht["@BelgeNo"] = faturaModel.FaturaNo;
                                ht["@StokKodu"] = kalem.StokKodu;
                                // For BiletTipi R the day comes from BiletRezervasyonTarihi and
                                // the time of day from the slot window, joined as dd.MM.yyyy
                                // HH:mm:ss text and parsed back by Convert.ToDateTime under the
                                // current culture. Other types start now and end 30 days later,
                                // ignoring the slot.
                                ht["@BaslangicTarihi"] = biletTipi == "R" ? Convert.ToDateTime(string.Format("{0:dd.MM.yyyy} {1:HH:mm:ss}", kalem.BiletRezervasyonTarihi, rezervasyonBaslamaTarihi)) : DateTime.Now;
                                ht["@BitisTarihi"] = biletTipi == "R" ? Convert.ToDateTime(string.Format("{0:dd.MM.yyyy} {1:HH:mm:ss}", kalem.BiletRezervasyonTarihi, rezervasyonBitisTarihi)) : DateTime.Now.AddDays(30);
                                // AboneMi is true only for BiletTipi A.
                                ht["@AboneMi"] = biletTipi == "A";
                                // Each ticket starts with Gecis 0 and Kalan equal to Adet, both
                                // taken from the card's BiletGecisCarpan.
                                ht["@Adet"] = biletAdet;
                                ht["@Gecis"] = 0;
                                ht["@Kalan"] = biletAdet;
                                ht["@Aktif"] = true;
                                ht["@KayitYapan"] = s.KullaniciAdi;
                                ht["@KayitTarihi"] = DateTime.Now;
                                // Name, phone and e-mail come from Cari when the request carries
                                // one and are null otherwise.
                                ht["@AboneAdiSoyadi"] = faturaModel.Cari?.CariIsim;
                                ht["@AboneTelefon"] = faturaModel.Cari?.CariTelefon;
                                ht["@AboneEmail"] = faturaModel.Cari?.Email;
                                // The ticket amount is the line's BrutFiyat after unit conversion,
                                // so it is a per-unit price.
                                ht["@BiletTutar"] = kalem.BrutFiyat;
                                ht["@SirketKodu"] = s.SirketKodu;
                                ht["@SubeKodu"] = s.SubeKodu;
                                ht["@StokHareketId"] = null;
                                // The client address comes from HttpContext.Current, so this step
                                // needs a live ASP.NET request context.
                                ht["@TcpIp"] = HttpContext.Current.Request.UserHostAddress.ToString();
                                ht["@Relation"] = sira == 0 ? "P" : "C";
                                htlast = new Hashtable();
                                htlast["@StokHareketId"] = null;

                                insertList.Add(new InsertList { TableName = "Bilet", Data = ht, LastRows = htlast, LastRowTable = "StokHareket" });

                                sira++;
                            }
                        }
                    }

                    // Account ledger row for the document. It is never written for the 15-zero
                    // code; for any other code it is written for open documents, or for every
                    // document when KapaliFaturalarCariHareketlerineIslensin is on.
                    if ((faturaModel.Tipi == Tipi.Acik && faturaModel.CariKodu != "000000000000000") || (faturaModel.CariKodu != "000000000000000" && genelParametreler.KapaliFaturalarCariHareketlerineIslensin))
                    {
                        Hashtable cariFilter = new Hashtable();

                        htsub = new Hashtable();
                        htsub["@CariKodu"] = faturaModel.CariKodu;
                        htsub["@HareketTuru"] = "B";
                        htsub["@BelgeNo"] = faturaModel.FaturaNo;
                        htsub["@SirketKodu"] = s.SirketKodu;
                        htsub["@SubeKodu"] = s.SubeKodu;

                        string aciklama = "";

                        switch (faturaModel.FaturaTip)
                        {
                            case FaturaTip.SatisFaturasi:
                                htsub["@Aciklama"] = "%FATURAMIZ%";
                                // For invoices the ledger text depends on Tipi.Iade; waybills and
                                // transfers always use one fixed text.
                                aciklama = faturaModel.Tipi == Tipi.Iade ? "İADE FATURAMIZ" : "FATURAMIZ";
                                break;
                            case FaturaTip.AlisFaturasi:
                                htsub["@Aciklama"] = "%FATURANIZ%";
                                aciklama = faturaModel.Tipi == Tipi.Iade ? "İADE FATURANIZ" : "FATURANIZ";
                                break;
                            case FaturaTip.SatisIrsaliyesi:
                                htsub["@Aciklama"] = "%İRSALİYEMİZ%";
                                aciklama = "İRSALİYEMİZ";
                                break;
                            case FaturaTip.AlisIrsaliyesi:
                                htsub["@Aciklama"] = "%İRSALİYENİZ%";
                                aciklama = "İRSALİYENİZ";
                                break;
                            case FaturaTip.DepolarArasiTransfer:
                                htsub["@Aciklama"] = "%DAT FİŞİ%";
                                aciklama = "DAT FİŞİ";
                                break;
                        }

                        cariFilter = new Hashtable();

                        cariFilter["@CariKodu"] = faturaModel.CariKodu;
                        cariFilter["@Tarih"] = faturaModel.Tarih;
                        cariFilter["@VadeTarihi"] = faturaModel.OdemeTarihi;
                        cariFilter["@BelgeNo"] = faturaModel.FaturaNo;
                        cariFilter["@Aciklama"] = aciklama;
                        // The full GenelToplam goes to Borc for sales invoices, sales waybills and
                        // transfers, and to Alacak for purchase invoices and waybills. HareketTuru
                        // B marks these document entries; the order branch uses S.
                        switch (faturaModel.FaturaTip)
                        {
                            case FaturaTip.SatisFaturasi:
                                cariFilter["@Borc"] = faturaModel.GenelToplam;
                                cariFilter["@Alacak"] = 0;
                                break;
                            case FaturaTip.AlisFaturasi:
                                cariFilter["@Borc"] = 0;
                                cariFilter["@Alacak"] = faturaModel.GenelToplam;
                                break;
                            case FaturaTip.SatisIrsaliyesi:
                                cariFilter["@Borc"] = faturaModel.GenelToplam;
                                cariFilter["@Alacak"] = 0;
                                break;
                            case FaturaTip.AlisIrsaliyesi:
                                cariFilter["@Borc"] = 0;
                                cariFilter["@Alacak"] = faturaModel.GenelToplam;
                                break;
                            case FaturaTip.DepolarArasiTransfer:
                                cariFilter["@Borc"] = faturaModel.GenelToplam;
                                cariFilter["@Alacak"] = 0;
                                break;
                        }
                        cariFilter["@DovizTuru"] = faturaModel.DovizTip;
                        cariFilter["@DovizTutar"] = faturaModel.DovizTutar;
                        cariFilter["@HareketTuru"] = "B";
                        cariFilter["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                        cariFilter["@ProjeKodu"] = faturaModel.ProjeKodu;
                        // The ledger row's Puan is faturaModel.ToplamPuan, whereas the header
                        // stores the sum of the lines' Puan values.
                        cariFilter["@Puan"] = faturaModel.ToplamPuan;
                        cariFilter["@KayitTarihi"] = DateTime.Now;
                        cariFilter["@KayitYapan"] = s.KullaniciAdi;
                        cariFilter["@SirketKodu"] = s.SirketKodu;
                        cariFilter["@SubeKodu"] = s.SubeKodu;

                        insertList.Add(new InsertList { TableName = "CariHareket", Data = cariFilter });
                    }

                    // Payments must sum exactly to GenelToplam in a decimal comparison: 60 plus 40
                    // passes for a total of 100, while 60 plus 39.99 is rejected. A null or empty
                    // payment list skips every payment row.
                    if (faturaModel.FaturaTahsilat != null && faturaModel.FaturaTahsilat.Count > 0)
                    {
                        if (faturaModel.GenelToplam != faturaModel.FaturaTahsilat.Sum(t => t.Tutar))
                        {
                            return new ErrorDataResult<FaturaModel>(string.Format("Belge No: {0}, Fatura toplamı ile tahsilat toplamı farklı.", faturaModel.FaturaNo));
                        }

                        // Each payment queues a Tahsilat row linked to the Fatura header, then a
                        // cash-desk row for code NAKİT or a bank-account row for every other code,
                        // each linked back to the Tahsilat row, and finally an offsetting ledger
                        // row.
                        foreach (FaturaTahsilatModel tahsilat in faturaModel.FaturaTahsilat)
                        {
                            ht = new Hashtable();

                            ht["@SozlesmeKodu"] = tahsilat.SozlesmeKodu;
                            ht["@TaksitSayisi"] = tahsilat.TaksitSayisi;
                            ht["@DovizTip"] = tahsilat.DovizTip;
                            ht["@DovizTutar"] = tahsilat.DovizTutar;
                            ht["@Kur"] = tahsilat.Kur;
                            ht["@Tutar"] = tahsilat.Tutar;
                            ht["@KartNo"] = tahsilat.KartNo;
                            ht["@ProjeKodu"] = tahsilat.ProjeKodu;
                            ht["@PlasiyerKodu"] = tahsilat.PlasiyerKodu;
                            // Any code other than NAKİT, ACIK included, is labelled KREDİ KARTI.
                            ht["@Aciklama"] = tahsilat.SozlesmeKodu == "NAKİT" ? "NAKİT" : "KREDİ KARTI";
                            // The payment row keeps the payment's own KasaKodu, while the
                            // cash-desk row below uses the document's KasaKodu.
                            ht["@KasaKodu"] = tahsilat.KasaKodu;
                            ht["@FaturaId"] = tahsilat.FaturaId;
                            ht["@KayitTarihi"] = DateTime.Now;
                            ht["@KayitYapan"] = s.KullaniciAdi;
                            ht["@Iptal"] = false;
                            ht["@SirketKodu"] = s.SirketKodu;
                            ht["@SubeKodu"] = s.SubeKodu;
                            Hashtable htlast = new Hashtable();
                            htlast["@FaturaId"] = null;

                            insertList.Add(new InsertList { TableName = "Tahsilat", Data = ht, LastRows = htlast, LastRowTable = "Fatura" });

                            // Cash movement: GCKod is G for sales invoices and waybills and C for
                            // every other type. EntegreKey is null in Data and listed in LastRows
                            // against Tahsilat.
                            if (tahsilat.SozlesmeKodu == "NAKİT")
                            {
                                ht = new Hashtable();

                                ht["@KasaKodu"] = faturaModel.KasaKodu;
                                ht["@Tarih"] = faturaModel.Tarih;
                                ht["@FisNo"] = faturaModel.FaturaNo;
                                ht["@GCKod"] = (faturaModel.FaturaTip == FaturaTip.SatisFaturasi || faturaModel.FaturaTip == FaturaTip.SatisIrsaliyesi) ? "G" : "C";
                                ht["@Tip"] = "F";
                                ht["@Aciklama"] = faturaModel.CariKodu;
                                ht["@Tutar"] = tahsilat.Tutar;
                                ht["@Kod"] = faturaModel.CariKodu;
                                ht["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                                ht["@Zaman"] = DateTime.Now;
                                ht["@ProjeKodu"] = faturaModel.ProjeKodu;
                                ht["@KayitTarihi"] = DateTime.Now;
                                ht["@KayitYapan"] = s.KullaniciAdi;
                                ht["@SirketKodu"] = s.SirketKodu;
                                ht["@SubeKodu"] = s.SubeKodu;
                                ht["@DovizTip"] = tahsilat.DovizTip;
                                ht["@DovizTutar"] = tahsilat.DovizTutar;
                                ht["@EntegreKey"] = null;
                                htlast = new Hashtable();
                                htlast["@EntegreKey"] = null;

                                insertList.Add(new InsertList { TableName = "KasaHareket", Data = ht, LastRowTable = "Tahsilat", LastRows = htlast });
                            }
                            else
                            {
                                // Non-cash codes must exist as credit-card bank accounts, and this
                                // includes ACIK, which also takes this path. A missing account
                                // returns an error and drops the whole queue.
                                bool bankaHesapTipi = BankaIslemler.BankaHesapKoduKontrol(BankaIslemler.BankaHesapTip.KrediKartiHesabi, tahsilat.SozlesmeKodu);

                                if (!bankaHesapTipi)
                                {
                                    return new ErrorDataResult<FaturaModel>(string.Format("Belge No: {0}, Banka sözleşme kodu bulunamadı (Hesap Kodu: {1})", faturaModel.FaturaNo, tahsilat.SozlesmeKodu));
                                }

                                ht = new Hashtable();

                                ht["@HesapKodu"] = tahsilat.SozlesmeKodu;
                                ht["@Tarih"] = faturaModel.Tarih;
                                ht["@VadeTarihi"] = faturaModel.OdemeTarihi;
                                // BorcAlacak is B for sales invoices and waybills and A otherwise.
                                // HareketTipi and HareketTuru are 0 here, while the order branch
                                // writes HareketTuru 999. ReferansNo is linked to the Tahsilat row
                                // through LastRows.
                                ht["@BorcAlacak"] = (faturaModel.FaturaTip == FaturaTip.SatisFaturasi || faturaModel.FaturaTip == FaturaTip.SatisIrsaliyesi) ? "B" : "A";
                                ht["@ProjeKodu"] = faturaModel.ProjeKodu;
                                ht["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                                ht["@Tutar"] = tahsilat.Tutar;
                                ht["@DovizTipi"] = tahsilat.DovizTip;
                                ht["@DovizTutar"] = tahsilat.DovizTutar;
                                ht["@Aciklama"] = faturaModel.CariKodu;
                                ht["@BelgeNo"] = faturaModel.FaturaNo;
                                ht["@HareketTipi"] = 0;
                                ht["@HareketTuru"] = 0;
                                ht["@KayitTarihi"] = DateTime.Now;
                                ht["@KayitYapan"] = s.KullaniciAdi;
                                ht["@SirketKodu"] = s.SirketKodu;
                                ht["@SubeKodu"] = s.SubeKodu;
                                ht["@DovizTipi"] = tahsilat.DovizTip;
                                ht["@DovizTutar"] = tahsilat.DovizTutar;
                                ht["@ReferansNo"] = null;
                                htlast = new Hashtable();
                                htlast["@ReferansNo"] = null;

                                insertList.Add(new InsertList { TableName = "BankaHesapHareket", Data = ht, LastRowTable = "Tahsilat", LastRows = htlast });
                            }

                            // ACIK payments add no ledger row. For the others the condition
                            // differs from the document's own ledger row: Tipi.Acik alone is
                            // enough here, even for the 15-zero code.
                            if (tahsilat.SozlesmeKodu != "ACIK")
                            {
                                if (faturaModel.Tipi == Tipi.Acik || (faturaModel.CariKodu != "000000000000000" && genelParametreler.KapaliFaturalarCariHareketlerineIslensin))
                                {
                                    Hashtable cariFilter = new Hashtable();

                                    cariFilter["@CariKodu"] = faturaModel.CariKodu;
                                    cariFilter["@Tarih"] = faturaModel.Tarih;
                                    cariFilter["@VadeTarihi"] = faturaModel.OdemeTarihi;
                                    cariFilter["@BelgeNo"] = faturaModel.FaturaNo;
                                    cariFilter["@Aciklama"] = tahsilat.SozlesmeKodu == "NAKİT" ? "NAKİT" : "KREDİ KARTI";
                                    // The payment offsets the document entry: Alacak for sales
                                    // invoices and waybills, Borc for purchase invoices. For
                                    // purchase waybills and transfers neither @Borc nor @Alacak is
                                    // set in this row.
                                    switch (faturaModel.FaturaTip)
                                    {
                                        case FaturaTip.SatisFaturasi:
                                            cariFilter["@Borc"] = 0;
                                            cariFilter["@Alacak"] = tahsilat.Tutar;
                                            break;
                                        case FaturaTip.SatisIrsaliyesi:
                                            cariFilter["@Borc"] = 0;
                                            cariFilter["@Alacak"] = tahsilat.Tutar;
                                            break;
                                        case FaturaTip.AlisFaturasi:
                                            cariFilter["@Borc"] = tahsilat.Tutar;
                                            cariFilter["@Alacak"] = 0;
                                            break;
                                    }
                                    cariFilter["@DovizTuru"] = tahsilat.DovizTip;
                                    cariFilter["@DovizTutar"] = tahsilat.DovizTutar;
                                    cariFilter["@HareketTuru"] = "B";
                                    cariFilter["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                                    cariFilter["@ProjeKodu"] = faturaModel.ProjeKodu;
                                    cariFilter["@KayitTarihi"] = DateTime.Now;
                                    cariFilter["@KayitYapan"] = s.KullaniciAdi;
                                    cariFilter["@SirketKodu"] = s.SirketKodu;
                                    cariFilter["@SubeKodu"] = s.SubeKodu;

                                    insertList.Add(new InsertList { TableName = "CariHareket", Data = cariFilter });
                                }
                            }
                        }
                    }

                    // The whole queue is written in one InsertTransaction call, and a positive
                    // result is taken as success.
                    int result = msdb.InsertTransaction(s, insertList, true);

                    if (result > 0)
                    {
                        // The response is the stored document read back by type, number and
                        // account, so generated numbers and values filled by the database reach
                        // the caller.
                        var returnModel = FaturaOku(token, faturaModel.FaturaTip, faturaModel.FaturaNo, faturaModel.CariKodu, false);

                        // When requested and the read-back succeeded, an electronic document is
                        // created from the stored data with the basic scenario and electronic
                        // delivery. The method returns returnModel whatever EFaturaKaydet reports.
                        if (returnModel.Status && faturaModel.eFaturaOlusturulsun)
                        {
                            var eFaturaModel = new EFaturaOlusturModel
                            {
                                faturaTipi = returnModel.Data.FaturaTip,
                                belgeNo = returnModel.Data.FaturaNo,
                                cariKodu = returnModel.Data.CariKodu,
                                Seneryo = EFaturaSeneryo.TEMELFATURA,
                                GonderimSekli = EFaturaGonderimSekli.ELEKTRONIK,
                            };

                            var result1 = EFaturaKaydet(token, eFaturaModel);
                        }

                        return returnModel;
                    }
                    else
                    {
                        // A zero or negative result reports the final number as not saved.
                        return new ErrorDataResult<FaturaModel>($"Belge No: {faturaModel.FaturaNo} Kayıt Yapılamadı.");
                    }
                }
                else if (faturaModel.FaturaTip == FaturaTip.MusteriSiparisi || faturaModel.FaturaTip == FaturaTip.SaticiSiparisi)
                {
                    htsub = new Hashtable();

                    htsub["@SiparisTip"] = (int)faturaModel.FaturaTip;
                    htsub["@SiparisNo"] = faturaModel.FaturaNo;

                    // Duplicate check by order type and number in Siparis, again a NOLOCK read
                    // before the transaction.
                    string loadQuery = "SELECT TOP 1 Id FROM Siparis WITH(NOLOCK) WHERE SiparisTip = @SiparisTip AND SiparisNo = @SiparisNo";
                    DataTable loadTable = msdb.GetDataTable(loadQuery, htsub);

                    if (loadTable.Rows.Count > 0)
                    {
                        return new ErrorDataResult<FaturaModel>(string.Format("Belge Numarası zaten var. Belge No: {0}", faturaModel.FaturaNo));
                    }

                    // Same separate CariKarti insert as in the invoice branch, with -1 for
                    // SirketKodu and SubeKodu.
                    if (faturaModel.Cari != null)
                    {
                        htsub = new Hashtable();
                        htsub["@CariKodu"] = faturaModel.Cari.CariKodu;

                        loadQuery = "select CariKodu from CariKarti with(nolock) where CariKodu = @CariKodu";

                        DataTable loadTablecari = msdb.GetDataTable(loadQuery, htsub);

                        if (loadTablecari.Rows.Count == 0)
                        {
                            ht = new Hashtable();

                            ht["@CariKodu"] = faturaModel.Cari.CariKodu;
                            ht["@CariIsim"] = faturaModel.Cari.CariIsim;
                            ht["@CariTelefon"] = faturaModel.Cari.CariTelefon;
                            ht["@CariIl"] = faturaModel.Cari.CariIl;
                            ht["@CariIlce"] = faturaModel.Cari.CariIlce;
                            ht["@UlkeKodu"] = faturaModel.Cari.UlkeKodu;
                            ht["@CariTipi"] = faturaModel.Cari.CariTipi;
                            ht["@GrupKodu"] = faturaModel.Cari.GrupKodu;
                            ht["@Kod1"] = faturaModel.Cari.Kod1;
                            ht["@Kod2"] = faturaModel.Cari.Kod2;
                            ht["@Kod3"] = faturaModel.Cari.Kod3;
                            ht["@Kod4"] = faturaModel.Cari.Kod4;
                            ht["@Kod5"] = faturaModel.Cari.Kod5;
                            ht["@CariAdres"] = faturaModel.Cari.CariAdres;
                            ht["@VergiDairesi"] = faturaModel.Cari.VergiDairesi;
                            ht["@VergiNumarasi"] = faturaModel.Cari.VergiNumarasi;
                            ht["@TcKimlikNo"] = faturaModel.Cari.TcKimlikNo;
                            ht["@Faks"] = faturaModel.Cari.Faks;
                            ht["@IskontoOrani"] = faturaModel.Cari.IskontoOrani;
                            ht["@VadeGunu"] = faturaModel.Cari.VadeGunu;
                            ht["@Acik1"] = faturaModel.Cari.Acik1;
                            ht["@Acik2"] = faturaModel.Cari.Acik2;
                            ht["@Acik3"] = faturaModel.Cari.Acik3;
                            ht["@KayitTarihi"] = DateTime.Now;
                            ht["@KayitYapan"] = s.KullaniciAdi;
                            ht["@Email"] = faturaModel.Cari.Email;
                            ht["@PlasiyerKodu"] = faturaModel.Cari.PlasiyerKodu;
                            ht["@Web"] = faturaModel.Cari.Web;
                            ht["@SirketKodu"] = -1;
                            ht["@SubeKodu"] = -1;
                            ht["@FiyatKodu"] = faturaModel.Cari.FiyatKodu;
                            ht["@SatisFiyatAlani"] = faturaModel.Cari.SatisFiyatAlani;
                            ht["@Aktif"] = faturaModel.Cari.Aktif;
                            ht["@DovizliCari"] = faturaModel.Cari.DovizliCari;

                            msdb.Insert(s, "CariKarti", ht);
                        }
                    }

                    // Order header; SiparisTip holds the FaturaTip enum value and SiparisNo the
                    // final number. SiparisEk and Tahsilat rows name Siparis as LastRowTable and
                    // are queued after it.
                    ht = new Hashtable();

                    ht["@SiparisTip"] = faturaModel.FaturaTip;
                    ht["@SiparisNo"] = faturaModel.FaturaNo;
                    ht["@CariKodu"] = faturaModel.CariKodu;
                    ht["@Tarih"] = faturaModel.Tarih;
                    ht["@Tipi"] = faturaModel.Tipi;
                    ht["@BrutTutar"] = faturaModel.BrutTutar;
                    ht["@SatirIskontoTutar"] = faturaModel.SatirIskontoTutar;
                    ht["@MalFazlasiIskontoTutar"] = faturaModel.MalFazlasiIskontoTutar;
                    ht["@GenelIskonto1Tutar"] = faturaModel.GenelIskonto1Tutar;
                    ht["@GenelIskonto2Tutar"] = faturaModel.GenelIskonto2Tutar;
                    ht["@GenelIskonto3Tutar"] = faturaModel.GenelIskonto3Tutar;
                    ht["@GenelIskonto1Oran"] = faturaModel.GenelIskonto1Oran;
                    ht["@GenelIskonto2Oran"] = faturaModel.GenelIskonto2Oran;
                    ht["@GenelIskonto3Oran"] = faturaModel.GenelIskonto3Oran;
                    ht["@Kdv"] = faturaModel.Kdv;
                    ht["@Aciklama"] = faturaModel.Aciklama;
                    ht["@OdemeGunu"] = faturaModel.OdemeGunu;
                    ht["@OdemeTarihi"] = faturaModel.OdemeTarihi;
                    ht["@KdvDahilMi"] = faturaModel.KdvDahilMi;
                    ht["@SiparisKalemAdedi"] = faturaModel.FaturaKalem.Count;
                    ht["@TeslimTarihi"] = faturaModel.TeslimTarihi ?? faturaModel.Tarih;
                    ht["@GenelToplam"] = faturaModel.GenelToplam;
                    ht["@TevkifatTutar"] = faturaModel.TevkifatTutar;
                    ht["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                    ht["@DovizTip"] = faturaModel.DovizTip;
                    ht["@DovizTutar"] = faturaModel.DovizTutar;
                    ht["@KasaKodu"] = faturaModel.KasaKodu;
                    ht["@ProjeKodu"] = faturaModel.ProjeKodu;
                    ht["@FiyatTarihi"] = faturaModel.FiyatTarihi ?? faturaModel.Tarih;
                    ht["@GibFaturaNo"] = !string.IsNullOrEmpty(faturaModel.GibFaturaNo) ? (faturaModel.GibFaturaNo.Length < 16 ? faturaModel.GibFaturaNo.Insert(8, "0") : faturaModel.GibFaturaNo) : faturaModel.FaturaNo.Insert(8, "0");
                    ht["@KayitTarihi"] = DateTime.Now;
                    ht["@KayitYapan"] = s.KullaniciAdi;
                    ht["@IadeFaturaId"] = faturaModel.IadeFaturaId;
                    ht["@IptalTarih"] = faturaModel.IptalTarih;
                    ht["@IptalFaturaNo"] = faturaModel.IptalFaturaNo;
                    ht["@FisMi"] = faturaModel.FisMi;
                    ht["@InternetSatisi"] = faturaModel.InternetSatisi;
                    ht["@SirketKodu"] = s.SirketKodu;
                    ht["@SubeKodu"] = s.SubeKodu;
                    ht["@SubelerArasiTransfer"] = faturaModel.SubelerArasiTransfer;
                    ht["@GidenSubeKodu"] = faturaModel.GidenSubeKodu;
                    ht["@FiyatKodu"] = faturaModel.FiyatKodu;
                    ht["@ToplamPuan"] = faturaModel.FaturaKalem.Sum(k => k.Puan);
                    ht["@Islem"] = 0;

                    insertList.Add(new InsertList { TableName = "Siparis", Data = ht });

                    if (faturaModel.FaturaEk == null)
                    {
                        faturaModel.FaturaEk = new FaturaEkModel();
                    }

                    // The order extension row carries only the ten extra descriptions, with
                    // SiparisId paired to the Siparis header through LastRows.
                    ht = new Hashtable();
                    Hashtable htlast = new Hashtable();
                    ht["@SiparisId"] = null;
                    ht["@EkAciklama1"] = faturaModel.FaturaEk.EkAciklama1;
                    ht["@EkAciklama2"] = faturaModel.FaturaEk.EkAciklama2;
                    ht["@EkAciklama3"] = faturaModel.FaturaEk.EkAciklama3;
                    ht["@EkAciklama4"] = faturaModel.FaturaEk.EkAciklama4;
                    ht["@EkAciklama5"] = faturaModel.FaturaEk.EkAciklama5;
                    ht["@EkAciklama6"] = faturaModel.FaturaEk.EkAciklama6;
                    ht["@EkAciklama7"] = faturaModel.FaturaEk.EkAciklama7;
                    ht["@EkAciklama8"] = faturaModel.FaturaEk.EkAciklama8;
                    ht["@EkAciklama9"] = faturaModel.FaturaEk.EkAciklama9;
                    ht["@EkAciklama10"] = faturaModel.FaturaEk.EkAciklama10;
                    htlast["@SiparisId"] = null;

                    insertList.Add(new InsertList { TableName = "SiparisEk", Data = ht, LastRowTable = "Siparis", LastRows = htlast });

                    foreach (FaturaKalemModel kalem in faturaModel.FaturaKalem)
                    {
                        htsub = new Hashtable();

                        htsub["@StokKodu"] = kalem.StokKodu;

                        // Only the conversion ratios are read for orders; VAT rates are not looked
                        // up, so a line VAT of 0 is stored as 0.
                        loadQuery = "SELECT Pay1, Payda1, Pay2, Payda2 FROM StokKarti WITH(NOLOCK) WHERE StokKodu = @StokKodu";

                        loadTable = msdb.GetDataTable(loadQuery, htsub);

                        if (loadTable.Rows.Count > 0)
                        {
                            DataRow row = loadTable.Rows[0];
                            var Pay1 = Convert.ToDecimal(row["Pay1"]);
                            var Payda1 = Convert.ToDecimal(row["Payda1"]);
                            var Pay2 = Convert.ToDecimal(row["Pay2"]);
                            var Payda2 = Convert.ToDecimal(row["Payda2"]);

                            decimal CevrimPayda = Pay1 / Payda1;
                            decimal CevrimPaydaPaket = Pay2 / Payda2;

                            decimal Miktar1 = 1;
                            decimal Miktar2 = 1;

                            // Same unit conversion as in the invoice branch, with the same
                            // zero-divisor rules and price rescaling.
                            if (kalem.OlcuBirim == 0)
                            {
                                Miktar1 = kalem.Miktar * (Pay1 / Payda1);
                                Miktar2 = kalem.Miktar * (Pay2 / Payda2);
                            }
                            else if (kalem.OlcuBirim == 1)
                            {
                                Miktar1 = kalem.Miktar * (Payda1 / Pay1);
                                Miktar2 = Miktar1 * (Pay2 / Payda2);
                                kalem.NetFiyat = kalem.NetFiyat * kalem.Miktar / Miktar1;
                                kalem.BrutFiyat = kalem.BrutFiyat * kalem.Miktar / Miktar1;
                                kalem.Miktar = Miktar1;
                            }
                            else if (kalem.OlcuBirim == 2)
                            {
                                Miktar1 = kalem.Miktar * (Payda2 / Pay2);
                                Miktar2 = Miktar1 * (Pay1 / Payda1);
                                kalem.NetFiyat = kalem.NetFiyat * kalem.Miktar / Miktar1;
                                kalem.BrutFiyat = kalem.BrutFiyat * kalem.Miktar / Miktar1;
                                kalem.Miktar = Miktar1;
                            }
                        }
                        else
                        {
                            string message = string.Format("Stok Kodu: {0}\nKalem bilgisi bulunamadı.", kalem.StokKodu);
                            return new ErrorDataResult<FaturaModel>(message);
                        }

                        // KalemSeri is not defaulted in this branch. When SeriKontrol returns true
                        // the list must be present; a null list ends in the catch block.
                        bool CihazKontrol = StokIslemler.SeriKontrol(faturaModel.FaturaTip, kalem.StokKodu);

                        if (CihazKontrol && kalem.KalemSeri.Count == 0)
                        {
                            string message = string.Format("Stok Kodu: {0}\nKalem bilgileinde seri girilmemiş ürün var.", kalem.StokKodu);
                            return new ErrorDataResult<FaturaModel>(message);
                        }

                        if (genelParametreler.DepoUygulamasi && !genelParametreler.DepoErpSubesiMi)
                        {
                            if (kalem.DepoKodu == 0)
                            {
                                string message = string.Format("Stok Kodu: {0}\nKalem bilgileinde depo kodu girilmemiş ürün var.", kalem.StokKodu);
                                return new ErrorDataResult<FaturaModel>(message);
                            }
                        }

                        // Only the two order types are mapped; both use Tip J and BelgeTipi F,
                        // with GCKod C for customer orders and G for supplier orders.
                        switch (faturaModel.FaturaTip)
                        {
                            case FaturaTip.MusteriSiparisi:
                                kalem.GCKod = "C";
                                kalem.BelgeTipi = "F";
                                kalem.Tip = "J";
                                break;
                            case FaturaTip.SaticiSiparisi:
                                kalem.GCKod = "G";
                                kalem.BelgeTipi = "F";
                                kalem.Tip = "J";
                                break;
                        }

                        // Unlike the invoice branch, the account name lookup runs for every code,
                        // the 15-zero code included.
                        kalem.Aciklama = CariIslemler.CariAdiBul(faturaModel.CariKodu);

                        htlast = new Hashtable();

                        ht = new Hashtable();

                        ht["@StokKodu"] = kalem.StokKodu;
                        ht["@FisNo"] = faturaModel.FaturaNo;
                        ht["@Miktar"] = kalem.Miktar;
                        ht["@GCKod"] = kalem.GCKod;
                        ht["@Tarih"] = faturaModel.Tarih;
                        ht["@NetFiyat"] = kalem.NetFiyat;
                        ht["@BrutFiyat"] = kalem.BrutFiyat;
                        ht["@Kdv"] = kalem.Kdv;
                        ht["@DepoKodu"] = kalem.DepoKodu;
                        ht["@Aciklama"] = kalem.Aciklama;
                        ht["@Iskonto1"] = kalem.Iskonto1;
                        ht["@Iskonto2"] = kalem.Iskonto2;
                        ht["@Iskonto3"] = kalem.Iskonto3;
                        ht["@Iskonto4"] = kalem.Iskonto4;
                        ht["@Iskonto5"] = kalem.Iskonto5;
                        ht["@Iskonto6"] = kalem.Iskonto6;
                        ht["@MalFazlasi"] = kalem.MalFazlasi;
                        ht["@DovizTipi"] = kalem.DovizTipi;
                        ht["@DovizFiyat"] = kalem.DovizFiyat;
                        ht["@DovizKur"] = kalem.DovizKur;
                        ht["@CariKod"] = faturaModel.CariKodu;
                        ht["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                        ht["@EkAlan"] = kalem.EkALan;
                        ht["@EkAlan2"] = kalem.EkAlan2;
                        ht["@Tip"] = kalem.Tip;
                        ht["@BelgeTipi"] = kalem.BelgeTipi;
                        ht["@OlcuBirim"] = kalem.OlcuBirim;
                        ht["@SiparisTip"] = (int)faturaModel.FaturaTip;
                        ht["@GidenDepo"] = kalem.GidenDepo;
                        ht["@IrsaliyeNo"] = kalem.IrsaliyeNo;
                        ht["@IrsaliyeTarihi"] = kalem.IrsaliyeTarihi;
                        ht["@KayitTarihi"] = DateTime.Now;
                        ht["@KayitYapan"] = s.KullaniciAdi;
                        ht["@Onay"] = true;
                        ht["@Red"] = false;
                        ht["@KampanyaKodu"] = kalem.KampanyaKodu;
                        ht["@VergiMuafiyet"] = kalem.VergiMuafiyet;
                        ht["@TeslimTarihi"] = kalem.TeslimTarihi;
                        ht["@SirketKodu"] = s.SirketKodu;
                        ht["@SubeKodu"] = s.SubeKodu;
                        ht["@FiyatKodu"] = kalem.FiyatKodu;
                        ht["@Puan"] = kalem.Puan;

                        // Order lines store the type as SiparisTip and carry no SiparisHareketId,
                        // BiletSeansId or RezervasyonTarih columns.
                        insertList.Add(new InsertList { TableName = "SiparisHareket", Data = ht });

                        // Component rows go into SiparisHareket with KoliStokId set to kalem.Id
                        // and LastRowEkleme set, against SiparisHareket; no serial rows follow
                        // them.
                        if (kalem.KarmaKoli != null)
                        {
                            foreach (FaturaKalemKarmaKoliModel karmaKoli in kalem.KarmaKoli)
                            {
                                ht = new Hashtable();

                                ht["@StokKodu"] = karmaKoli.BilesenStokKodu;
                                ht["@FisNo"] = faturaModel.FaturaNo;
                                ht["@Miktar"] = karmaKoli.BilesenMiktar;
                                ht["@GCKod"] = kalem.GCKod;
                                ht["@Tarih"] = faturaModel.Tarih;
                                ht["@NetFiyat"] = karmaKoli.BilesenFiyat;
                                ht["@BrutFiyat"] = karmaKoli.BilesenFiyat;
                                ht["@Kdv"] = kalem.Kdv;
                                ht["@DepoKodu"] = kalem.DepoKodu;
                                ht["@Aciklama"] = kalem.Aciklama;
                                ht["@Iskonto1"] = kalem.Iskonto1;
                                ht["@Iskonto2"] = kalem.Iskonto2;
                                ht["@Iskonto3"] = kalem.Iskonto3;
                                ht["@Iskonto4"] = kalem.Iskonto4;
                                ht["@Iskonto5"] = kalem.Iskonto5;
                                ht["@Iskonto6"] = kalem.Iskonto6;
                                ht["@MalFazlasi"] = kalem.MalFazlasi;
                                ht["@DovizTipi"] = kalem.DovizTipi;
                                ht["@DovizFiyat"] = kalem.DovizFiyat;
                                ht["@DovizKur"] = kalem.DovizKur;
                                ht["@CariKod"] = faturaModel.CariKodu;
                                ht["@PlasiyerKodu"] = kalem.PlasiyerKodu;
                                ht["@EkAlan"] = kalem.EkALan;
                                ht["@EkAlan2"] = kalem.EkAlan2;
                                ht["@Tip"] = kalem.Tip;
                                ht["@BelgeTipi"] = kalem.BelgeTipi;
                                ht["@OlcuBirim"] = kalem.OlcuBirim;
                                ht["@SiparisTip"] = (int)faturaModel.FaturaTip;
                                ht["@GidenDepo"] = kalem.GidenDepo;
                                ht["@IrsaliyeNo"] = kalem.IrsaliyeNo;
                                ht["@IrsaliyeTarihi"] = kalem.IrsaliyeTarihi;
                                ht["@KayitTarihi"] = DateTime.Now;
                                ht["@KayitYapan"] = s.KullaniciAdi;
                                ht["@Onay"] = true;
                                ht["@Red"] = false;
                                ht["@KampanyaKodu"] = kalem.KampanyaKodu;
                                ht["@VergiMuafiyet"] = kalem.VergiMuafiyet;
                                ht["@TeslimTarihi"] = kalem.TeslimTarihi;
                                ht["@SirketKodu"] = s.SirketKodu;
                                ht["@SubeKodu"] = s.SubeKodu;
                                ht["@FiyatKodu"] = kalem.FiyatKodu;
                                ht["@KoliStokId"] = kalem.Id;
                                htlast = new Hashtable();
                                htlast["@KoliStokId"] = null;

                                insertList.Add(new InsertList { TableName = "SiparisHareket", Data = ht, LastRows = htlast, LastRowTable = "SiparisHareket", LastRowEkleme = true });
                            }
                        }
                    }

                    // Order ledger rows are written only when SiparislerCariyeIslensin is on, then
                    // under the same account conditions as invoices, with HareketTuru S, Borc for
                    // customer orders and Alacak for supplier orders.
                    if (genelParametreler.SiparislerCariyeIslensin)
                    {
                        if ((faturaModel.Tipi == Tipi.Acik && faturaModel.CariKodu != "000000000000000") || (faturaModel.CariKodu != "000000000000000" && genelParametreler.KapaliFaturalarCariHareketlerineIslensin))
                        {
                            Hashtable cariFilter = new Hashtable();

                            htsub = new Hashtable();
                            htsub["@CariKodu"] = faturaModel.CariKodu;
                            htsub["@HareketTuru"] = "S";
                            htsub["@BelgeNo"] = faturaModel.FaturaNo;
                            htsub["@SirketKodu"] = s.SirketKodu;
                            htsub["@SubeKodu"] = s.SubeKodu;

                            string aciklama = "";

                            switch (faturaModel.FaturaTip)
                            {
                                case FaturaTip.MusteriSiparisi:
                                    htsub["@Aciklama"] = "%SİPARİŞİMİZ%";
                                    aciklama = faturaModel.Tipi == Tipi.Iade ? "İADE SİPARİŞİMİZ" : "SİPARİŞİMİZ";
                                    break;
                                case FaturaTip.SaticiSiparisi:
                                    htsub["@Aciklama"] = "%SİPARİŞİNİZ%";
                                    aciklama = faturaModel.Tipi == Tipi.Iade ? "İADE SİPARİŞİNİZ" : "SİPARİŞİNİZ";
                                    break;
                            }

                            cariFilter = new Hashtable();

                            cariFilter["@CariKodu"] = faturaModel.CariKodu;
                            cariFilter["@Tarih"] = faturaModel.Tarih;
                            cariFilter["@VadeTarihi"] = faturaModel.OdemeTarihi;
                            cariFilter["@BelgeNo"] = faturaModel.FaturaNo;
                            cariFilter["@Aciklama"] = aciklama;
                            switch (faturaModel.FaturaTip)
                            {
                                case FaturaTip.MusteriSiparisi:
                                    cariFilter["@Borc"] = faturaModel.GenelToplam;
                                    cariFilter["@Alacak"] = 0;
                                    break;
                                case FaturaTip.SaticiSiparisi:
                                    cariFilter["@Borc"] = 0;
                                    cariFilter["@Alacak"] = faturaModel.GenelToplam;
                                    break;
                            }
                            cariFilter["@DovizTuru"] = faturaModel.DovizTip;
                            cariFilter["@DovizTutar"] = faturaModel.DovizTutar;
                            cariFilter["@HareketTuru"] = "S";
                            cariFilter["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                            cariFilter["@ProjeKodu"] = faturaModel.ProjeKodu;
                            cariFilter["@Puan"] = faturaModel.ToplamPuan;
                            cariFilter["@KayitTarihi"] = DateTime.Now;
                            cariFilter["@KayitYapan"] = s.KullaniciAdi;
                            cariFilter["@SirketKodu"] = s.SirketKodu;
                            cariFilter["@SubeKodu"] = s.SubeKodu;

                            insertList.Add(new InsertList { TableName = "CariHareket", Data = cariFilter });
                        }
                    }

                    if (faturaModel.FaturaTahsilat != null && faturaModel.FaturaTahsilat.Count > 0)
                    {
                        // Same exact-sum rule as for invoices: the payments must add up to
                        // GenelToplam to the last decimal.
                        if (faturaModel.GenelToplam != faturaModel.FaturaTahsilat.Sum(t => t.Tutar))
                        {
                            return new ErrorDataResult<FaturaModel>(string.Format("Belge No: {0}, Fatura toplamı ile tahsilat toplamı farklı.", faturaModel.FaturaNo));
                        }

                        foreach (FaturaTahsilatModel tahsilat in faturaModel.FaturaTahsilat)
                        {
                            ht = new Hashtable();

                            ht["@SozlesmeKodu"] = tahsilat.SozlesmeKodu;
                            ht["@TaksitSayisi"] = tahsilat.TaksitSayisi;
                            ht["@DovizTip"] = tahsilat.DovizTip;
                            ht["@DovizTutar"] = tahsilat.DovizTutar;
                            ht["@Kur"] = tahsilat.Kur;
                            ht["@Tutar"] = tahsilat.Tutar;
                            ht["@KartNo"] = tahsilat.KartNo;
                            ht["@ProjeKodu"] = tahsilat.ProjeKodu;
                            ht["@PlasiyerKodu"] = tahsilat.PlasiyerKodu;
                            ht["@Aciklama"] = tahsilat.SozlesmeKodu == "NAKİT" ? "NAKİT" : "KREDİ KARTI";
                            // Both the Tahsilat row and the cash row use the order's KasaKodu
                            // here, and the payment's FaturaId is stored as SiparisId.
                            ht["@KasaKodu"] = faturaModel.KasaKodu;
                            ht["@SiparisId"] = tahsilat.FaturaId;
                            ht["@KayitTarihi"] = DateTime.Now;
                            ht["@KayitYapan"] = s.KullaniciAdi;
                            ht["@Iptal"] = false;
                            ht["@SirketKodu"] = s.SirketKodu;
                            ht["@SubeKodu"] = s.SubeKodu;
                            htlast = new Hashtable();
                            htlast["@SiparisId"] = null;

                            insertList.Add(new InsertList { TableName = "Tahsilat", Data = ht, LastRows = htlast, LastRowTable = "Siparis" });

                            if (tahsilat.SozlesmeKodu == "NAKİT")
                            {
                                ht = new Hashtable();

                                ht["@KasaKodu"] = faturaModel.KasaKodu;
                                ht["@Tarih"] = faturaModel.Tarih;
                                ht["@FisNo"] = faturaModel.FaturaNo;
                                // Cash GCKod is G for customer orders and C for supplier orders,
                                // with Tip S for order payments.
                                ht["@GCKod"] = (faturaModel.FaturaTip == FaturaTip.MusteriSiparisi) ? "G" : "C";
                                ht["@Tip"] = "S";
                                ht["@Aciklama"] = faturaModel.CariKodu;
                                ht["@Tutar"] = tahsilat.Tutar;
                                ht["@Kod"] = faturaModel.CariKodu;
                                ht["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                                ht["@Zaman"] = DateTime.Now;
                                ht["@ProjeKodu"] = faturaModel.ProjeKodu;
                                ht["@KayitTarihi"] = DateTime.Now;
                                ht["@KayitYapan"] = s.KullaniciAdi;
                                ht["@SirketKodu"] = s.SirketKodu;
                                ht["@SubeKodu"] = s.SubeKodu;
                                ht["@DovizTip"] = tahsilat.DovizTip;
                                ht["@DovizTutar"] = tahsilat.DovizTutar;
                                ht["@EntegreKey"] = null;
                                htlast = new Hashtable();
                                htlast["@EntegreKey"] = null;

                                insertList.Add(new InsertList { TableName = "KasaHareket", Data = ht, LastRowTable = "Tahsilat", LastRows = htlast });
                            }
                            else
                            {
                                bool bankaHesapTipi = BankaIslemler.BankaHesapKoduKontrol(BankaIslemler.BankaHesapTip.KrediKartiHesabi, tahsilat.SozlesmeKodu);

                                if (!bankaHesapTipi)
                                {
                                    return new ErrorDataResult<FaturaModel>(string.Format("Belge No: {0}, Banka sözleşme kodu bulunamadı (Hesap Kodu: {1})", faturaModel.FaturaNo, tahsilat.SozlesmeKodu));
                                }

                                ht = new Hashtable();

                                ht["@HesapKodu"] = tahsilat.SozlesmeKodu;
                                ht["@Tarih"] = faturaModel.Tarih;
                                ht["@VadeTarihi"] = faturaModel.OdemeTarihi;
                                // BorcAlacak is B for customer orders and A for supplier orders;
                                // HareketTuru is 999 in this branch.
                                ht["@BorcAlacak"] = (faturaModel.FaturaTip == FaturaTip.MusteriSiparisi) ? "B" : "A";
                                ht["@ProjeKodu"] = faturaModel.ProjeKodu;
                                ht["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                                ht["@Tutar"] = tahsilat.Tutar;
                                ht["@DovizTipi"] = tahsilat.DovizTip;
                                ht["@DovizTutar"] = tahsilat.DovizTutar;
                                ht["@Aciklama"] = faturaModel.CariKodu;
                                ht["@BelgeNo"] = faturaModel.FaturaNo;
                                ht["@HareketTipi"] = 0;
                                ht["@HareketTuru"] = 999;
                                ht["@KayitTarihi"] = DateTime.Now;
                                ht["@KayitYapan"] = s.KullaniciAdi;
                                ht["@SirketKodu"] = s.SirketKodu;
                                ht["@SubeKodu"] = s.SubeKodu;
                                ht["@DovizTipi"] = tahsilat.DovizTip;
                                ht["@DovizTutar"] = tahsilat.DovizTutar;
                                ht["@ReferansNo"] = null;
                                htlast = new Hashtable();
                                htlast["@ReferansNo"] = null;

                                insertList.Add(new InsertList { TableName = "BankaHesapHareket", Data = ht, LastRowTable = "Tahsilat", LastRows = htlast });
                            }

                            // ACIK payments add no ledger row. The others get Alacak for customer
                            // orders and Borc for supplier orders, with HareketTuru S.
                            if (tahsilat.SozlesmeKodu != "ACIK")
                            {
                                if (faturaModel.Tipi == Tipi.Acik || (faturaModel.CariKodu != "000000000000000" && genelParametreler.KapaliFaturalarCariHareketlerineIslensin))
                                {
                                    Hashtable cariFilter = new Hashtable();

                                    cariFilter["@CariKodu"] = faturaModel.CariKodu;
                                    cariFilter["@Tarih"] = faturaModel.Tarih;
                                    cariFilter["@VadeTarihi"] = faturaModel.OdemeTarihi;
                                    cariFilter["@BelgeNo"] = faturaModel.FaturaNo;
                                    cariFilter["@Aciklama"] = tahsilat.SozlesmeKodu == "NAKİT" ? "NAKİT" : "KREDİ KARTI";
                                    switch (faturaModel.FaturaTip)
                                    {
                                        case FaturaTip.MusteriSiparisi:
                                            cariFilter["@Borc"] = 0;
                                            cariFilter["@Alacak"] = tahsilat.Tutar;
                                            break;
                                        case FaturaTip.SaticiSiparisi:
                                            cariFilter["@Borc"] = tahsilat.Tutar;
                                            cariFilter["@Alacak"] = 0;
                                            break;
                                    }
                                    cariFilter["@DovizTuru"] = tahsilat.DovizTip;
                                    cariFilter["@DovizTutar"] = tahsilat.DovizTutar;
                                    cariFilter["@HareketTuru"] = "S";
                                    cariFilter["@PlasiyerKodu"] = faturaModel.PlasiyerKodu;
                                    cariFilter["@ProjeKodu"] = faturaModel.ProjeKodu;
                                    cariFilter["@KayitTarihi"] = DateTime.Now;
                                    cariFilter["@KayitYapan"] = s.KullaniciAdi;
                                    cariFilter["@SirketKodu"] = s.SirketKodu;
                                    cariFilter["@SubeKodu"] = s.SubeKodu;

                                    insertList.Add(new InsertList { TableName = "CariHareket", Data = cariFilter });
                                }
                            }
                        }
                    }

                    // Orders are returned straight from FaturaOku; no electronic document is
                    // created for them.
                    int result = msdb.InsertTransaction(s, insertList, true);

                    if (result > 0)
                    {
                        return FaturaOku(token, faturaModel.FaturaTip, faturaModel.FaturaNo, faturaModel.CariKodu, false);
                    }
                    else
                    {
                        return new ErrorDataResult<FaturaModel>($"Belge No: {faturaModel.FaturaNo} Kayıt Yapılamadı.");
                    }
                }
                else
                {
                    // Reached for any FaturaTip value handled by neither branch.
                    errors1.Add("Fatura.FaturaTip", new string[] { "Geçersiz belge tipi" });
                    return new ErrorDataResult<FaturaModel>(errors1, "Hata");
                }
            }
            catch (Exception ex)
            {
                // Any exception, from null nested lists to database errors, is returned as an
                // ErrorDataResult built from the exception.
                return new ErrorDataResult<FaturaModel>(ex);
            }
        }
    }
}
