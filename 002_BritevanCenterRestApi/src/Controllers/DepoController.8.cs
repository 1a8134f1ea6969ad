/*
 * Turns a stored order into a sales document through one HTTP GET action on the depot controller.
 * The action checks the token and the user's permission, loads the order, refuses one already
 * invoiced, and then creates or updates the customer card from the order's billing address.
 * Platform settings keyed by the order's PlatformApiId decide the document type, payment method,
 * codes and descriptions. Invoice lines come from the order lines, and their quantities can be
 * replaced by those on a picking list. Cargo and service lines and a card collection may be added,
 * a number is drawn from a series chosen by the e-document settings, and the invoice is saved
 * before the order is marked as billed.
 */
using Britevan.Center.RestApi.Models.Connect;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using System;
using Britevan.Center.RestApi.Models.Cari;
using System.Linq.Expressions;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Fatura;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class DepoController : ApiController
    {
        /// <summary>
        /// Builds and saves one invoice for the order siparisId and returns a success or error
        /// result carrying a message. The order of steps matters. The customer must be saved before
        /// its code is used on the invoice and its lines. All lines must be added before totals are
        /// computed for the collection. The number must be drawn last, because the series depends
        /// on the document type chosen for the platform.
        /// </summary>
        [HttpGet]
        [Route("api/depo/{token}/siparis/fatura-olustur-bas/{siparisId}")]
        public async Task<IResult> SiparisiFaturalastir(string token, long siparisId)
        {
            // Everything runs inside one try, so any exception from a helper, a conversion or a
            // database call becomes an ErrorResult with the exception message instead of escaping
            // the action.
            try
            {
                string error = "";
                // TokenKontrol returns a pair. security is null when the token is rejected, and
                // error then holds the reason that is sent back.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;

                if (security == null)
                    return new ErrorResult(true, error);

                #region Kullanıcı Yetki Ayarı

                // Admins skip the permission check. For other users the "Toplama Listesi"
                // permission record is read, and the call is refused only when that record exists
                // and its read flag is false. When no record is found, the action goes on.
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {

                        if (!yetki.ReadIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciDepoFaturaOlusturYetkiYok);

                    }
                }
                #endregion

                // E-document and sales parameters are read for the caller's company and branch.
                // The e-document parameters may be null, and that later sends numbering down the
                // plain series path. The sales parameters supply the cash register code and the
                // negative-stock rules.
                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                var _eFaturaParametre = await parametreIslemleri.EFaturaParametreOku(security.SirketKodu, security.SubeKodu);
                var _satisParametre = await parametreIslemleri.SatisParametreOku(security.SirketKodu, security.SubeKodu);

                // Fresh controller instances are created so their methods can be called directly
                // inside this action, with the same token passed through where they need it.
                ConnectController ConnectHelper = new ConnectController();

                CariController cariController = new CariController();
                FaturaController faturaController = new FaturaController();
                // GetOrder resolves the order with its billing address, its lines and its
                // SiparisEk extension. Status false ends the action with the order result's own
                // description.
                var siparisSonucu = await GetOrder(token, siparisId);
                var order = siparisSonucu;
                if (order.Status)
                {
                    // An order whose SiparisEk.Faturalandi flag is already true is refused, so a
                    // repeated call cannot create a second invoice. The flag is set again by
                    // SetOrderBillingInfo after a successful save.
                    if (order.Data.SiparisEk.Faturalandi == true)
                    {
                        return new ErrorResult(Resources.Resource.SiparisFaturalandirOlusturulmusFatura);
                    }
                    // toplananListe stays null, and the flag stays false, unless a Bayii or Magaza
                    // platform is configured with the "FaturaToplamaListesi" invoice setting.
                    List<SiparisToplamaFatura> toplananListe = null;
                    bool kalemleriToplamaListesindenAl = false;
                    // Each platform-level code is looked up once by the order's PlatformApiId
                    // before the invoice is built. That includes the sales rep, project, site
                    // customer, cargo customer, accounting code, depot, collection account, cargo
                    // stock codes and the open-type flag.
                    var plasiyerKodu = await ConnectHelper.GetPlasiyerKoduByPlatform(order.Data.SiparisEk.PlatformApiId);
                    var projeKodu = await ConnectHelper.GetProjeKoduByPlatform(order.Data.SiparisEk.PlatformApiId);
                    var internetSiteKodu = await ConnectHelper.GetCariKoduByPlatform(order.Data.SiparisEk.PlatformApiId);
                    var internetKargoKodu = await ConnectHelper.GetCariKoduByKargo(order.Data.SiparisEk.PlatformApiId);
                    var muhasebeKodu = await ConnectHelper.GetMuhasebeKoduByPlatform(order.Data.SiparisEk.PlatformApiId);
                    // The main description and ten extra descriptions are each resolved for this
                    // order, using the order id and the site and cargo customer codes found above.
                    var faturaAciklama = await ConnectHelper.GetAciklamaByPlatformFatura(ConnectEnums.FaturaAciklamaEnum.FaturaAciklama, siparisId, internetSiteKodu, internetKargoKodu);
                    var aciklama1 = await ConnectHelper.GetAciklamaByPlatformFatura(ConnectEnums.FaturaAciklamaEnum.Aciklama1, siparisId, internetSiteKodu, internetKargoKodu);
                    var aciklama2 = await ConnectHelper.GetAciklamaByPlatformFatura(ConnectEnums.FaturaAciklamaEnum.Aciklama2, siparisId, internetSiteKodu, internetKargoKodu);
                    var aciklama3 = await ConnectHelper.GetAciklamaByPlatformFatura(ConnectEnums.FaturaAciklamaEnum.Aciklama3, siparisId, internetSiteKodu, internetKargoKodu);
                    var aciklama4 = await ConnectHelper.GetAciklamaByPlatformFatura(ConnectEnums.FaturaAciklamaEnum.Aciklama4, siparisId, internetSiteKodu, internetKargoKodu);
                    var aciklama5 = await ConnectHelper.GetAciklamaByPlatformFatura(ConnectEnums.FaturaAciklamaEnum.Aciklama5, siparisId, internetSiteKodu, internetKargoKodu);
                    var aciklama6 = await ConnectHelper.GetAciklamaByPlatformFatura(ConnectEnums.FaturaAciklamaEnum.Aciklama6, siparisId, internetSiteKodu, internetKargoKodu);
                    var aciklama7 = await ConnectHelper.GetAciklamaByPlatformFatura(ConnectEnums.FaturaAciklamaEnum.Aciklama7, siparisId, internetSiteKodu, internetKargoKodu);
                    var aciklama8 = await ConnectHelper.GetAciklamaByPlatformFatura(ConnectEnums.FaturaAciklamaEnum.Aciklama8, siparisId, internetSiteKodu, internetKargoKodu);
                    var aciklama9 = await ConnectHelper.GetAciklamaByPlatformFatura(ConnectEnums.FaturaAciklamaEnum.Aciklama9, siparisId, internetSiteKodu, internetKargoKodu);
                    var aciklama10 = await ConnectHelper.GetAciklamaByPlatformFatura(ConnectEnums.FaturaAciklamaEnum.Aciklama10, siparisId, internetSiteKodu, internetKargoKodu);
                    // The depot code comes back from the helper and is narrowed to short, because
                    // every goods line, cargo line and service line stores it as DepoKodu.
                    short depoKodu = (short)await ConnectHelper.GetDepoKoduByPlatform(order.Data.SiparisEk.PlatformApiId);
                    var tahsilatKodu = await ConnectHelper.GetTahsilatKoduByPlatform(order.Data.SiparisEk.PlatformApiId);
                    var kargoStokKodu = await ConnectHelper.GetStokKoduByKargo(order.Data.SiparisEk.PlatformApiId);
                    var kargoHizmetNakitStokKodu = await ConnectHelper.GetStokKoduByKargoHizmetNakit(order.Data.SiparisEk.PlatformApiId);
                    var kargoHizmetKrediStokKodu = await ConnectHelper.GetStokKoduByKargoHizmetKredi(order.Data.SiparisEk.PlatformApiId);
                    // faturaTipiAcik decides later whether a card collection may close the
                    // invoice. When it is true, the invoice always stays open.
                    var faturaTipiAcik = await ConnectHelper.GetFaturaTipiAcik();

                    // Filled only by the internal platforms (CallCenter, Bayii, Magaza, Merkez)
                    // from the order's ERP document. It is used only when no rep code is mapped
                    // for the platform.
                    var orjPlasiyerKodu = "";

                    CariModel cariKarti = new CariModel();
                    // Spaces are trimmed and removed, then only the last 10 characters are kept
                    // when the result is longer. Example: "+90 555 000 11 22" becomes
                    // "+905550001122", which is 13 characters long, so "5550001122" is stored.
                    string telefon = order.Data.FaturaAdresi.Telefon.Trim().Replace(" ", "").Length > 10 ? order.Data.FaturaAdresi.Telefon.Trim().Replace(" ", "").Substring(order.Data.FaturaAdresi.Telefon.Trim().Replace(" ", "").Length - 10, 10) : order.Data.FaturaAdresi.Telefon.Trim().Replace(" ", "");
                    // The existing customer is looked up by an exact match on the order's e-mail.
                    // When the search fails or returns nothing, cariKarti stays a blank model with
                    // an empty code.
                    var cariSearch = await cariController.CariListesi(token, new Models.Genel.FilterModel { Search = new List<Models.Genel.SearchModel> { new Models.Genel.SearchModel { Column = "Email", Operator = Models.Genel.SearchModel.FilterOperator.Equals, Value = order.Data.MusteriEmail } } });
                    if (cariSearch.Status)
                    {
                        if (cariSearch.Data.Count > 0)
                        {
                            // When several customers share the e-mail, the first one returned is
                            // used.
                            cariKarti = cariSearch.Data.FirstOrDefault();
                        }
                    }
                    // An empty customer code means no match was found, so a new card is created.
                    // Otherwise the matched card is overwritten with the same field values in the
                    // else branch.
                    if (String.IsNullOrEmpty(cariKarti.CariKodu))
                    {
                        cariKarti = new CariModel();
                        // A new customer code is requested from CariIslemler.SiradakiCariKod,
                        // passing "CON". The invoice, and on transfers the branch and depot
                        // fields, reuse this code.
                        cariKarti.CariKodu = await CariIslemler.SiradakiCariKod("CON");
                        // The company name is used as the customer name when present, otherwise
                        // the person's full name. Both are upper-cased, as are the address,
                        // district and city below.
                        cariKarti.CariIsim = !String.IsNullOrEmpty(order.Data.FaturaAdresi.Firma) ? order.Data.FaturaAdresi.Firma.ToUpper() : order.Data.FaturaAdresi.AdiSoyadi.ToUpper();
                        cariKarti.CariAdres = order.Data.FaturaAdresi.TamAdres.ToUpper();
                        cariKarti.CariIlce = order.Data.FaturaAdresi.Ilce.ToUpper();
                        cariKarti.CariIl = order.Data.FaturaAdresi.Sehir.ToUpper();
                        cariKarti.CariTelefon = telefon;
                        cariKarti.CariTipi = "A";
                        cariKarti.DovizTipi = 0;
                        cariKarti.VadeGunu = 0;
                        cariKarti.DovizliCari = false;
                        // Acik1 holds the upper-cased platform enum name, such as the name of the
                        // marketplace the order came from, and Acik2 holds the accounting code
                        // mapped for the platform.
                        cariKarti.Acik1 = ((ConnectEnums.AllPlatformEnum)order.Data.SiparisEk.Platform).ToString().ToUpper();
                        cariKarti.Acik2 = muhasebeKodu;
                        cariKarti.Acik3 = "";
                        cariKarti.Email = order.Data.MusteriEmail;
                        cariKarti.GrupKodu = "INTERNET";
                        // The postal code is cut to its first 10 characters when longer.
                        cariKarti.PostaKodu = order.Data.FaturaAdresi.PostaKodu.Length > 10 ? order.Data.FaturaAdresi.PostaKodu.Substring(0, 10) : order.Data.FaturaAdresi.PostaKodu;
                        // When the billing tax number is present, it is kept here only if it has
                        // 11 characters, otherwise an empty string is stored. When the tax number
                        // is empty, the order's TcKimlikNo is used, or the fixed eleven-character
                        // literal if that is empty too. Example: a 10-character tax number gives
                        // an empty TcKimlikNo here and is stored as VergiNumarasi below.
                        cariKarti.TcKimlikNo = !String.IsNullOrEmpty(order.Data.FaturaAdresi.VergiNumarasi) ? (order.Data.FaturaAdresi.VergiNumarasi.Length == 11) ? order.Data.FaturaAdresi.VergiNumarasi : "" : !String.IsNullOrEmpty(order.Data.TcKimlikNo) ? order.Data.TcKimlikNo : "11111111111";
                        cariKarti.UlkeKodu = "TR";
                        // For an 11-character TcKimlikNo with no tax office given, the tax office
                        // is set to "T.C.Kimlik". In every other case it is copied from the
                        // billing address, even when empty.
                        cariKarti.VergiDairesi = (cariKarti.TcKimlikNo.Length == 11 && String.IsNullOrEmpty(order.Data.FaturaAdresi.VergiDairesi)) ? "T.C.Kimlik" : order.Data.FaturaAdresi.VergiDairesi;
                        // The tax number is kept only when it has exactly 10 characters. The
                        // null-conditional makes a null number compare unequal, so the field gets
                        // an empty string.
                        cariKarti.VergiNumarasi = order.Data.FaturaAdresi.VergiNumarasi?.Length == 10 ? order.Data.FaturaAdresi.VergiNumarasi : "";
                        // The save result is not checked, so the invoice goes on with the code
                        // obtained above either way.
                        await cariController.CariKaydet(token, cariKarti);
                    }
                    else
                    {
                        // Same mapping as the creation branch, but the matched card keeps its
                        // existing CariKodu and is updated through CariDuzelt instead of being
                        // created.
                        cariKarti.CariIsim = !String.IsNullOrEmpty(order.Data.FaturaAdresi.Firma) ? order.Data.FaturaAdresi.Firma.ToUpper() : order.Data.FaturaAdresi.AdiSoyadi.ToUpper();
                        cariKarti.CariAdres = order.Data.FaturaAdresi.TamAdres.ToUpper();
                        cariKarti.CariIlce = order.Data.FaturaAdresi.Ilce.ToUpper();
                        cariKarti.CariIl = order.Data.FaturaAdresi.Sehir.ToUpper();
                        cariKarti.CariTelefon = telefon;
                        cariKarti.CariTipi = "A";
                        cariKarti.DovizTipi = 0;
                        cariKarti.VadeGunu = 0;
                        cariKarti.DovizliCari = false;
                        cariKarti.Acik1 = ((ConnectEnums.AllPlatformEnum)order.Data.SiparisEk.Platform).ToString().ToUpper();
                        cariKarti.Acik2 = muhasebeKodu;
                        cariKarti.Acik3 = "";
                        cariKarti.Email = order.Data.MusteriEmail;
                        cariKarti.GrupKodu = "INTERNET";
                        cariKarti.PostaKodu = order.Data.FaturaAdresi.PostaKodu.Length > 10 ? order.Data.FaturaAdresi.PostaKodu.Substring(0, 10) : order.Data.FaturaAdresi.PostaKodu;
                        cariKarti.TcKimlikNo = !String.IsNullOrEmpty(order.Data.FaturaAdresi.VergiNumarasi) ? (order.Data.FaturaAdresi.VergiNumarasi.Length == 11) ? order.Data.FaturaAdresi.VergiNumarasi : "" : !String.IsNullOrEmpty(order.Data.TcKimlikNo) ? order.Data.TcKimlikNo : "11111111111";
                        cariKarti.UlkeKodu = "TR";
                        cariKarti.VergiDairesi = (cariKarti.TcKimlikNo.Length == 11 && String.IsNullOrEmpty(order.Data.FaturaAdresi.VergiDairesi)) ? "T.C.Kimlik" : order.Data.FaturaAdresi.VergiDairesi;
                        cariKarti.VergiNumarasi = order.Data.FaturaAdresi.VergiNumarasi?.Length == 10 ? order.Data.FaturaAdresi.VergiNumarasi : "";
                        await cariController.CariDuzelt(token, cariKarti);
                    }

                    // Defaults describe an internet sale: a sales invoice, payment method 1 with
                    // the "Ödeme Aracısı" description, and the site and cargo customer codes. The
                    // internal platforms below override some of these.
                    FaturaModel fatura = new FaturaModel();
                    fatura.FaturaEk = new FaturaEkModel();
                    fatura.FaturaTip = FaturaTip.SatisFaturasi;
                    fatura.InternetSatisi = true;
                    fatura.FaturaEk.OdemeSekli = 1;
                    fatura.FaturaEk.OdemeSekliAciklama = "Ödeme Aracısı";
                    fatura.FaturaEk.InternetSiteKodu = internetSiteKodu;
                    fatura.FaturaEk.KargoFirmaKodu = internetKargoKodu;
                    // The platform number on the order is cast to the platform enum. The four
                    // internal platforms pick the document type and payment method from their
                    // platform API record, and every other value falls to the default branch.
                    switch ((ConnectEnums.AllPlatformEnum)order.Data.SiparisEk.Platform)
                    {
                        case ConnectEnums.AllPlatformEnum.CallCenter:
                            // Internal orders carry the sales rep recorded on their ERP document.
                            // Internet-sale flagging is switched off, and the whole-order discount
                            // goes into GenelIskonto1Tutar.
                            orjPlasiyerKodu = await SiparisPlasiyerBul(order.Data.SiparisEk.ErpBelgeNo);
                            fatura.InternetSatisi = false;
                            fatura.GenelIskonto1Tutar = order.Data.ToplamIskonto;
                            // The call-center API records are fetched and the one whose Id equals
                            // the order's PlatformApiId is taken. When none matches, the document
                            // type and payment method keep their defaults.
                            var callApis = await GetListPlatformApiInfoForCallCenter();
                            var callApi = callApis.FirstOrDefault(q => q.Id == order.Data.SiparisEk.PlatformApiId);
                            if (callApi != null)
                            {
                                // BelgeTipi maps "Fatura", "İrsaliye" and "Dat" to a sales
                                // invoice, a sales dispatch note or a depot transfer. Any other
                                // value leaves the sales invoice type set earlier.
                                switch (callApi.PlatformInfo.BelgeTipi)
                                {
                                    case "Fatura":
                                        fatura.FaturaTip = FaturaTip.SatisFaturasi;
                                        break;
                                    case "İrsaliye":
                                        fatura.FaturaTip = FaturaTip.SatisIrsaliyesi;
                                        break;
                                    case "Dat":
                                        fatura.FaturaTip = FaturaTip.DepolarArasiTransfer;
                                        fatura.SubelerArasiTransfer = true;
                                        // For a transfer, the customer code is read as the sending
                                        // branch number. A code that is not numeric makes
                                        // Convert.ToInt32 throw, and the outer catch returns that
                                        // message.
                                        fatura.GidenSubeKodu = Convert.ToInt32(cariKarti.CariKodu);
                                        break;
                                }
                                // The payment type is matched in lower case as a substring, in
                                // this order: "kart", then "havale", then "kapı". The first hit
                                // sets OdemeSekli, and a type matching none of them keeps the
                                // default of 1.
                                if (order.Data.OdemeTipi.ToLower().Contains("kart"))
                                {
                                    fatura.FaturaEk.OdemeSekli = 48;
                                }
                                else if (order.Data.OdemeTipi.ToLower().Contains("havale"))
                                {
                                    fatura.FaturaEk.OdemeSekli = 30;
                                }
                                else if (order.Data.OdemeTipi.ToLower().Contains("kapı"))
                                {
                                    fatura.FaturaEk.OdemeSekli = 10;
                                }
                            }
                            break;
                        // The dealer platform follows the call-center rules. In addition, its API
                        // record can require that line quantities come from the order's picking
                        // list.
                        case ConnectEnums.AllPlatformEnum.Bayii:
                            orjPlasiyerKodu = await SiparisPlasiyerBul(order.Data.SiparisEk.ErpBelgeNo);
                            fatura.InternetSatisi = false;
                            fatura.GenelIskonto1Tutar = order.Data.ToplamIskonto;
                            var bayiiApis = await GetListPlatformApiInfoForBayii();
                            var bayiiApi = bayiiApis.FirstOrDefault(q => q.Id == order.Data.SiparisEk.PlatformApiId);
                            if (bayiiApi != null)
                            {
                                switch (bayiiApi.PlatformInfo.BelgeTipi)
                                {
                                    case "Fatura":
                                        fatura.FaturaTip = FaturaTip.SatisFaturasi;
                                        break;
                                    case "İrsaliye":
                                        fatura.FaturaTip = FaturaTip.SatisIrsaliyesi;
                                        break;
                                    case "Dat":
                                        fatura.FaturaTip = FaturaTip.DepolarArasiTransfer;
                                        fatura.SubelerArasiTransfer = true;
                                        fatura.GidenSubeKodu = Convert.ToInt32(cariKarti.CariKodu);
                                        break;
                                }
                                if (order.Data.OdemeTipi.ToLower().Contains("kart"))
                                {
                                    fatura.FaturaEk.OdemeSekli = 48;
                                }
                                else if (order.Data.OdemeTipi.ToLower().Contains("havale"))
                                {
                                    fatura.FaturaEk.OdemeSekli = 30;
                                }
                                else if (order.Data.OdemeTipi.ToLower().Contains("kapı"))
                                {
                                    fatura.FaturaEk.OdemeSekli = 10;
                                }
                                if (!string.IsNullOrEmpty(bayiiApi.PlatformInfo.FaturaAyar))
                                {
                                    // With the "FaturaToplamaListesi" setting, the picking-list
                                    // flag is raised and the ready picking rows for this order are
                                    // loaded before any line is built. A null list ends the action
                                    // with an error.
                                    if (bayiiApi.PlatformInfo.FaturaAyar == "FaturaToplamaListesi")
                                    {
                                        kalemleriToplamaListesindenAl = true;
                                        toplananListe = await GetSiparisToplamaReady(siparisId);
                                        if (toplananListe == null)
                                            return new ErrorResult("Toplama listesi bulunamadı...");
                                    }
                                }
                            }
                            break;
                        // Store orders are always branch transfers. The sending company is 0 and
                        // the sending branch is the numeric customer code, before BelgeTipi is
                        // even read, so a non-numeric code throws here.
                        case ConnectEnums.AllPlatformEnum.Magaza:
                            orjPlasiyerKodu = await SiparisPlasiyerBul(order.Data.SiparisEk.ErpBelgeNo);
                            fatura.InternetSatisi = false;
                            fatura.SubelerArasiTransfer = true;
                            fatura.GidenSirketKodu = 0;
                            fatura.GidenSubeKodu = Convert.ToInt32(cariKarti.CariKodu);
                            fatura.GenelIskonto1Tutar = order.Data.ToplamIskonto;
                            var magazaApis = await GetListPlatformApiInfoForMagaza();
                            var magazaApi = magazaApis.FirstOrDefault(q => q.Id == order.Data.SiparisEk.PlatformApiId);
                            if (magazaApi != null)
                            {
                                switch (magazaApi.PlatformInfo.BelgeTipi)
                                {
                                    case "Fatura":
                                        fatura.FaturaTip = FaturaTip.SatisFaturasi;
                                        break;
                                    case "İrsaliye":
                                        fatura.FaturaTip = FaturaTip.SatisIrsaliyesi;
                                        break;
                                    case "Dat":
                                        fatura.FaturaTip = FaturaTip.DepolarArasiTransfer;
                                        fatura.SubelerArasiTransfer = true;
                                        fatura.GidenSubeKodu = Convert.ToInt32(cariKarti.CariKodu);
                                        break;
                                }
                                if (order.Data.OdemeTipi.ToLower().Contains("kart"))
                                {
                                    fatura.FaturaEk.OdemeSekli = 48;
                                }
                                else if (order.Data.OdemeTipi.ToLower().Contains("havale"))
                                {
                                    fatura.FaturaEk.OdemeSekli = 30;
                                }
                                else if (order.Data.OdemeTipi.ToLower().Contains("kapı"))
                                {
                                    fatura.FaturaEk.OdemeSekli = 10;
                                }
                                if (!string.IsNullOrEmpty(magazaApi.PlatformInfo.FaturaAyar))
                                {
                                    if (magazaApi.PlatformInfo.FaturaAyar == "FaturaToplamaListesi")
                                    {
                                        kalemleriToplamaListesindenAl = true;
                                        toplananListe = await GetSiparisToplamaReady(siparisId);
                                        // Same picking-list rule as for dealers, but the error
                                        // text comes from the resource file.
                                        if (toplananListe == null)
                                            return new ErrorResult(Resources.Resource.SiparisFaturalandirToplamaListesiYok);
                                    }
                                }
                            }
                            break;
                        // Head-office orders set the document type and payment method like the
                        // call-center branch and have no picking-list option.
                        case ConnectEnums.AllPlatformEnum.Merkez:
                            orjPlasiyerKodu = await SiparisPlasiyerBul(order.Data.SiparisEk.ErpBelgeNo);
                            fatura.InternetSatisi = false;
                            fatura.GenelIskonto1Tutar = order.Data.ToplamIskonto;
                            var merkezApis = await GetListPlatformApiInfoForMerkez();
                            var merkezApi = merkezApis.FirstOrDefault(q => q.Id == order.Data.SiparisEk.PlatformApiId);
                            if (merkezApi != null)
                            {
                                switch (merkezApi.PlatformInfo.BelgeTipi)
                                {
                                    case "Fatura":
                                        fatura.FaturaTip = FaturaTip.SatisFaturasi;
                                        break;
                                    case "İrsaliye":
                                        fatura.FaturaTip = FaturaTip.SatisIrsaliyesi;
                                        break;
                                    case "Dat":
                                        fatura.FaturaTip = FaturaTip.DepolarArasiTransfer;
                                        fatura.SubelerArasiTransfer = true;
                                        fatura.GidenSubeKodu = Convert.ToInt32(cariKarti.CariKodu);
                                        break;
                                }
                                if (order.Data.OdemeTipi.ToLower().Contains("kart"))
                                {
                                    fatura.FaturaEk.OdemeSekli = 48;
                                }
                                else if (order.Data.OdemeTipi.ToLower().Contains("havale"))
                                {
                                    fatura.FaturaEk.OdemeSekli = 30;
                                }
                                else if (order.Data.OdemeTipi.ToLower().Contains("kapı"))
                                {
                                    fatura.FaturaEk.OdemeSekli = 10;
                                }
                            }
                            break;
                        // All marketplace and web-shop platforms re-apply the internet-sale
                        // defaults set before the switch. The original sales rep stays empty, so
                        // only the platform-mapped rep can be used.
                        default:
                            fatura.InternetSatisi = true;
                            fatura.FaturaEk.OdemeSekli = 1;
                            fatura.FaturaEk.OdemeSekliAciklama = "Ödeme Aracısı";
                            fatura.FaturaEk.InternetSiteKodu = internetSiteKodu;
                            fatura.FaturaEk.KargoFirmaKodu = internetKargoKodu;
                            break;
                    }

                    // All dates on the invoice, including payment, delivery and price dates, are
                    // today's date with no time part. Payment is due on day 0.
                    fatura.Tarih = DateTime.Now.Date;
                    fatura.Tipi = Tipi.Acik;
                    fatura.OdemeGunu = 0;
                    fatura.OdemeTarihi = fatura.Tarih;
                    fatura.TeslimTarihi = fatura.Tarih;
                    fatura.FiyatTarihi = fatura.Tarih;
                    // The line count is taken from the order lines as received, before any line is
                    // skipped and before cargo or service lines are added.
                    fatura.FaturaKalemAdedi = (short)order.Data.SiparisKalems.Count;
                    fatura.KdvDahilMi = true;
                    // The cash register code comes from the sales parameters' cash-sale register.
                    fatura.KasaKodu = _satisParametre.NakitSatisKasaKodu;
                    fatura.CariKodu = cariKarti.CariKodu;
                    fatura.ProjeKodu = projeKodu;
                    // A rep code mapped for the platform wins over the one found on the order's
                    // ERP document. Every line below copies the invoice-level value.
                    fatura.PlasiyerKodu = !string.IsNullOrEmpty(plasiyerKodu) ? plasiyerKodu : orjPlasiyerKodu;
                    fatura.Aciklama = faturaAciklama;
                    // An invoice note stored on the order itself replaces the first configured
                    // extra description. The other nine are always the configured ones.
                    fatura.FaturaEk.EkAciklama1 = !string.IsNullOrEmpty(order.Data.SiparisEk.FaturaAciklama) ? order.Data.SiparisEk.FaturaAciklama : aciklama1;
                    fatura.FaturaEk.EkAciklama2 = aciklama2;
                    fatura.FaturaEk.EkAciklama3 = aciklama3;
                    fatura.FaturaEk.EkAciklama4 = aciklama4;
                    fatura.FaturaEk.EkAciklama5 = aciklama5;
                    fatura.FaturaEk.EkAciklama6 = aciklama6;
                    fatura.FaturaEk.EkAciklama7 = aciklama7;
                    fatura.FaturaEk.EkAciklama8 = aciklama8;
                    fatura.FaturaEk.EkAciklama9 = aciklama9;
                    fatura.FaturaEk.EkAciklama10 = aciklama10;
                    fatura.FaturaKalem = new List<FaturaKalemModel>();
                    // Each order line becomes one invoice line, unless the picking-list matching
                    // skips it. The loop can also end the whole action early when negative stock
                    // must stop processing.
                    foreach (var urun in order.Data.SiparisKalems)
                    {
                        FaturaKalemModel fatKalem = new FaturaKalemModel();
                        var stokKod = "";
                        // For platform value 103, the stock code is the text before the first
                        // underscore, trimmed. Example: "AB12_RED" gives "AB12". Other platforms
                        // use StokKodu, or UrunKodu when StokKodu is empty.
                        if (order.Data.SiparisEk.Platform == 103)
                        {
                            string[] stSplit = urun.StokKodu.Split('_');
                            stokKod = stSplit[0].Trim();
                        }
                        else
                        {
                            stokKod = !string.IsNullOrEmpty(urun.StokKodu) ? urun.StokKodu : urun.UrunKodu;
                        }
                        bool kalemAtla = false;
                        // This runs only in picking-list mode. A row must match both the stock
                        // code and the ordered quantity. On a miss, the current code is treated as
                        // a barcode and replaced by the stock code it resolves to, and the search
                        // is repeated. An empty code at either point skips the line.
                        while (kalemleriToplamaListesindenAl)
                        {
                            var toplamaListesindeVarMi = toplananListe.FirstOrDefault(q => q.StokKodu == stokKod && q.SiparisMiktar == urun.Miktar);
                            if (toplamaListesindeVarMi != null)
                            {
                                // The invoiced quantity becomes the collected quantity, cast to
                                // int. Example: ordered 5 with 3 collected gives a line of 3, and
                                // this also changes urun.Miktar, which the stock check and the
                                // Pazarama discount use later.
                                urun.Miktar = (int)toplamaListesindeVarMi.ToplananMiktar;
                                break;
                            }
                            else
                            {
                                if (String.IsNullOrEmpty(stokKod))
                                {
                                    kalemAtla = true;
                                    break;
                                }

                                // The code that has no picking row is looked up as a barcode. The
                                // resolved stock code is then used for the search, the stock
                                // balance, the VAT rate, the serials and the invoice line.
                                var barkodStokKodu = await StokIslemler.BarkodtanStokKoduBul(stokKod);
                                stokKod = barkodStokKodu;
                                if (String.IsNullOrEmpty(stokKod))
                                {
                                    kalemAtla = true;
                                    break;
                                }
                            }
                        }
                        if (kalemAtla)
                            continue;
                        // Only when the sales parameters ask to show negative balances is the
                        // stock balance compared with the line quantity. The action stops with the
                        // message only if stopping on negative balance is also set, and otherwise
                        // the message is dropped. Example: balance 2 and quantity 5 give "-3 Eksi
                        // bakiye".
                        if (_satisParametre.MalCikisindaEksiBakiyeGosterilsin)
                        {
                            var stokBakiye = await StokIslemler.StokBakiye(stokKod);
                            if ((stokBakiye - urun.Miktar) < 0)
                            {
                                var uyariMesaji = $"Stok Kodu: {stokKod}\n{(stokBakiye - urun.Miktar)} Eksi bakiye";
                                if (_satisParametre.EksiBakiyedeIslemDurdurulsun == true)
                                    return new ErrorResult(uyariMesaji);
                            }
                        }

                        fatKalem.Id = 0;
                        fatKalem.StokKodu = stokKod;
                        fatKalem.Miktar = urun.Miktar;
                        // Net and gross prices both take the order line's unit price, which goes
                        // with KdvDahilMi set to true on the invoice.
                        fatKalem.NetFiyat = urun.Fiyat;
                        fatKalem.BrutFiyat = urun.Fiyat;
                        fatKalem.PlasiyerKodu = fatura.PlasiyerKodu;
                        fatKalem.BelgeTipi = "F";
                        fatKalem.Tip = "J";
                        // The line description is the customer's name, looked up again for every
                        // line by the invoice's customer code.
                        fatKalem.Aciklama = await CariIslemler.CariAdiBul(fatura.CariKodu);
                        fatKalem.OlcuBirim = 0;
                        fatKalem.DepoKodu = depoKodu;
                        fatKalem.TeslimTarihi = fatura.Tarih;
                        fatKalem.Onay = true;
                        // The VAT rate is the stock card's sales VAT for the final stock code.
                        fatKalem.Kdv = await StokIslemler.StokSatisKdvBul(stokKod);
                        // The serials picked for this order line go with the invoice line.
                        var seriler = await new MsSQLDatabase().GetDataTable("SELECT sths.SeriNo, sths.Miktar, sths.SonKullanmaTarihi FROM SiparisToplamaHareketSeri sths WITH(NOLOCK) INNER JOIN SiparisToplamaHareket sth WITH(NOLOCK) ON sth.Id = sths.ToplamaHareketId WHERE sth.SiparisId = @SiparisId AND sth.StokKodu = @StokKodu", new Hashtable { ["@SiparisId"] = siparisId, ["@StokKodu"] = stokKod });
                        // Each serial row picked for this order and stock code becomes a line
                        // serial with its quantity. A null expiry column yields a null date
                        // through the as-cast.
                        fatKalem.KalemSeri = seriler.AsEnumerable().Select(r => new FaturaKalemSeriModel { SeriNo = Convert.ToString(r["SeriNo"]), StokKodu = stokKod, Miktar = Convert.ToDecimal(r["Miktar"]), SonKullanmaTarihi = r["SonKullanmaTarihi"] as DateTime? }).ToList();
                        // On transfers, each goods line records the numeric customer code as the
                        // sending depot. Cargo and service lines get no such field.
                        if (fatura.SubelerArasiTransfer)
                        {
                            fatKalem.GidenDepo = Convert.ToInt32(fatura.CariKodu);
                        }
                        // Lines with zero VAT carry the fixed exemption text so the document has a
                        // reason code for them.
                        if (fatKalem.Kdv == 0)
                        {
                            fatKalem.VergiMuafiyet = "351 - İstisna Olmayan Diğer";
                        }
                        // The discount is set per platform. Most marketplaces send 0. TSoft and
                        // the four internal platforms pass the line discount through unchanged.
                        // Pazarama turns the discount amount into a rounded percentage of price
                        // times quantity. Platforms not listed keep the model's default.
                        switch ((ConnectEnums.AllPlatformEnum)order.Data.SiparisEk.Platform)
                        {
                            case ConnectEnums.AllPlatformEnum.Trendyol:
                                fatKalem.Iskonto1 = 0;
                                break;
                            case ConnectEnums.AllPlatformEnum.Hepsiburada:
                                fatKalem.Iskonto1 = 0;
                                break;
                            case ConnectEnums.AllPlatformEnum.Amazon:
                                fatKalem.Iskonto1 = 0;
                                break;
                            case ConnectEnums.AllPlatformEnum.N11:
                                fatKalem.Iskonto1 = 0;
                                break;
                            case ConnectEnums.AllPlatformEnum.Ciceksepeti:
                                fatKalem.Iskonto1 = 0;
                                break;
                            case ConnectEnums.AllPlatformEnum.Morhipo:
                                fatKalem.Iskonto1 = 0;
                                break;
                            case ConnectEnums.AllPlatformEnum.Pazarama:
                                // Example: a discount of 10 on 2 units at 50 gives 10 / 100 × 100
                                // = 10. Math.Round with 0 digits uses banker's rounding, so 12.5
                                // becomes 12.
                                fatKalem.Iskonto1 = Math.Round((urun.Iskonto / (urun.Fiyat * urun.Miktar)) * 100, 0);
                                break;
                            case ConnectEnums.AllPlatformEnum.Eptt:
                                fatKalem.Iskonto1 = 0;
                                break;
                            case ConnectEnums.AllPlatformEnum.Tija:
                                fatKalem.Iskonto1 = 0;
                                break;
                            case ConnectEnums.AllPlatformEnum.Shopify:
                                fatKalem.Iskonto1 = 0;
                                break;
                            case ConnectEnums.AllPlatformEnum.TSoft:
                                fatKalem.Iskonto1 = urun.Iskonto;
                                break;
                            case ConnectEnums.AllPlatformEnum.IdeaSoft:
                                fatKalem.Iskonto1 = 0;
                                break;
                            case ConnectEnums.AllPlatformEnum.WooCommerce:
                                fatKalem.Iskonto1 = 0;
                                break;
                            case ConnectEnums.AllPlatformEnum.Ikas:
                                fatKalem.Iskonto1 = 0;
                                break;
                            case ConnectEnums.AllPlatformEnum.CallCenter:
                                fatKalem.Iskonto1 = urun.Iskonto;
                                break;
                            case ConnectEnums.AllPlatformEnum.Magaza:
                                fatKalem.Iskonto1 = urun.Iskonto;
                                break;
                            case ConnectEnums.AllPlatformEnum.Merkez:
                                fatKalem.Iskonto1 = urun.Iskonto;
                                break;
                            case ConnectEnums.AllPlatformEnum.Bayii:
                                fatKalem.Iskonto1 = urun.Iskonto;
                                break;
                        }
                        fatura.FaturaKalem.Add(fatKalem);
                    }
                    // A single cargo line at the order's cargo fee is added only when the fee is
                    // above zero and a cargo stock code is mapped for the platform. It gets no VAT
                    // lookup, serials or discount.
                    if (order.Data.SiparisEk.KargoUcreti > 0)
                    {
                        if (!string.IsNullOrEmpty(kargoStokKodu))
                        {
                            FaturaKalemModel fatKalem = new FaturaKalemModel();
                            fatKalem.Id = 0;
                            fatKalem.StokKodu = kargoStokKodu;
                            fatKalem.Miktar = 1;
                            fatKalem.NetFiyat = order.Data.SiparisEk.KargoUcreti;
                            fatKalem.BrutFiyat = order.Data.SiparisEk.KargoUcreti;
                            fatKalem.PlasiyerKodu = fatura.PlasiyerKodu;
                            fatKalem.BelgeTipi = "F";
                            fatKalem.Tip = "J";
                            fatKalem.Aciklama = await CariIslemler.CariAdiBul(fatura.CariKodu);
                            fatKalem.OlcuBirim = 0;
                            fatKalem.DepoKodu = depoKodu;
                            fatKalem.TeslimTarihi = fatura.Tarih;
                            fatKalem.Onay = true;
                            fatura.FaturaKalem.Add(fatKalem);
                        }
                    }
                    // This branch runs only on an exact match of "Kapıda Ödeme", unlike the
                    // substring tests used earlier. PaymentInfo is split on commas, and the second
                    // part picks the service line. "Nakit" uses the cash service stock code and
                    // any other value uses the credit one, each priced at its first sales price. A
                    // missing code adds nothing.
                    if (order.Data.OdemeTipi == "Kapıda Ödeme")
                    {
                        if (!string.IsNullOrEmpty(order.Data.SiparisEk.PaymentInfo))
                        {
                            string[] pi = order.Data.SiparisEk.PaymentInfo.Split(',');
                            if (pi.Length > 1)
                            {
                                if (pi[1] == "Nakit" && !string.IsNullOrEmpty(kargoHizmetNakitStokKodu))
                                {
                                    var hizmetBedeli = await StokIslemler.StokSatisFiyat1Bul(kargoHizmetNakitStokKodu);
                                    FaturaKalemModel fatKalem = new FaturaKalemModel();
                                    fatKalem.Id = 0;
                                    fatKalem.StokKodu = kargoHizmetNakitStokKodu;
                                    fatKalem.Miktar = 1;
                                    fatKalem.NetFiyat = hizmetBedeli;
                                    fatKalem.BrutFiyat = hizmetBedeli;
                                    fatKalem.PlasiyerKodu = fatura.PlasiyerKodu;
                                    fatKalem.BelgeTipi = "F";
                                    fatKalem.Tip = "J";
                                    fatKalem.Aciklama = await CariIslemler.CariAdiBul(fatura.CariKodu);
                                    fatKalem.OlcuBirim = 0;
                                    fatKalem.DepoKodu = depoKodu;
                                    fatKalem.TeslimTarihi = fatura.Tarih;
                                    fatKalem.Onay = true;
                                    fatura.FaturaKalem.Add(fatKalem);
                                }
                                else if (pi[1] != "Nakit" && !string.IsNullOrEmpty(kargoHizmetKrediStokKodu))
                                {
                                    var hizmetBedeli = await StokIslemler.StokSatisFiyat1Bul(kargoHizmetKrediStokKodu);
                                    FaturaKalemModel fatKalem = new FaturaKalemModel();
                                    fatKalem.Id = 0;
                                    fatKalem.StokKodu = kargoHizmetKrediStokKodu;
                                    fatKalem.Miktar = 1;
                                    fatKalem.NetFiyat = hizmetBedeli;
                                    fatKalem.BrutFiyat = hizmetBedeli;
                                    fatKalem.PlasiyerKodu = fatura.PlasiyerKodu;
                                    fatKalem.BelgeTipi = "F";
                                    fatKalem.Tip = "J";
                                    fatKalem.Aciklama = await CariIslemler.CariAdiBul(fatura.CariKodu);
                                    fatKalem.OlcuBirim = 0;
                                    fatKalem.DepoKodu = depoKodu;
                                    fatKalem.TeslimTarihi = fatura.Tarih;
                                    fatKalem.Onay = true;
                                    fatura.FaturaKalem.Add(fatKalem);
                                }
                            }
                        }
                    }
                    // The invoice is closed with a card collection only when it is not forced
                    // open, the collection account has a bank account name, and the payment type
                    // is non-empty and contains none of "havale", "bacs" or "kapı". The collected
                    // amount is the grand total from HesaplamalariYap, so this must come after all
                    // lines are added.
                    if (!faturaTipiAcik)
                    {
                        var hesapAdi = await BankaIslemler.BankaHesapAdiBul(tahsilatKodu);
                        if (!string.IsNullOrEmpty(hesapAdi))
                        {
                            if (!string.IsNullOrEmpty(order.Data.OdemeTipi))
                            {
                                if (!order.Data.OdemeTipi.ToLower().Contains("havale") && !order.Data.OdemeTipi.ToLower().Contains("bacs") && !order.Data.OdemeTipi.ToLower().Contains("kapı"))
                                {
                                    // Totals are computed over the lines built so far, using the
                                    // class-level _genelParametreler. Only GenelToplam is used, as
                                    // the collection amount.
                                    var fatHesaplama = faturaController.HesaplamalariYap(_genelParametreler, fatura);
                                    fatura.Tipi = Tipi.Kapali;
                                    fatura.FaturaTahsilat = new List<FaturaTahsilatModel>();
                                    FaturaTahsilatModel fatTahsilat = new FaturaTahsilatModel();
                                    fatTahsilat.SozlesmeKodu = tahsilatKodu;
                                    fatTahsilat.Aciklama = "KREDİ KARTI" + "-" + "(" + hesapAdi + ")";
                                    fatTahsilat.Tutar = fatHesaplama.GenelToplam;
                                    fatTahsilat.Id = 0;
                                    fatTahsilat.FaturaId = 0;
                                    fatura.FaturaTahsilat.Add(fatTahsilat);
                                }
                            }
                        }
                    }
                    // The platform's normal series is read first because every path without
                    // e-document numbering falls back to it.
                    var normalSeri = await ConnectHelper.GetFaturaSeriByPlatform(ConnectEnums.FaturaSeriEnum.Normal, order.Data.SiparisEk.PlatformApiId);
                    // Without e-document parameters, the number is always drawn from the normal
                    // series, as in the final else branch.
                    if (_eFaturaParametre != null)
                    {
                        // The taxpayer check uses the billing tax number, or the order's
                        // TcKimlikNo when that is empty.
                        var vergiNo = !string.IsNullOrEmpty(order.Data.FaturaAdresi.VergiNumarasi) ? order.Data.FaturaAdresi.VergiNumarasi : order.Data.TcKimlikNo;
                        // Dispatch notes and depot transfers go through the e-dispatch taxpayer
                        // check. Their number is also stored as GibFaturaNo. The invoice paths
                        // below set only FaturaNo.
                        if (fatura.FaturaTip == FaturaTip.SatisIrsaliyesi || fatura.FaturaTip == FaturaTip.DepolarArasiTransfer)
                        {
                            var mKontrol = await CariIslemler.EIrsaliyeMukellefKontrol(vergiNo);
                            if (mKontrol.mukellef == true)
                            {
                                if (_eFaturaParametre.EIrsaliye)
                                {
                                    // The platform's series for this document type is tried first,
                                    // and the e-dispatch series from the parameters is used when
                                    // the platform has none.
                                    var eIrsaliyeSeri = await ConnectHelper.GetFaturaSeriByPlatform(fatura.FaturaTip == FaturaTip.SatisIrsaliyesi ? ConnectEnums.FaturaSeriEnum.SatisIrsaliyesi : ConnectEnums.FaturaSeriEnum.DepolarArasiTransfer, order.Data.SiparisEk.PlatformApiId);
                                    if (string.IsNullOrEmpty(eIrsaliyeSeri))
                                    {
                                        eIrsaliyeSeri = _eFaturaParametre.EIrsaliyeSeri;
                                    }
                                    var siradaki = await faturaController.YeniNumara(fatura.FaturaTip, eIrsaliyeSeri);
                                    fatura.FaturaNo = siradaki.Data;
                                    fatura.GibFaturaNo = fatura.FaturaNo;
                                }
                                else
                                {
                                    var siradaki = await faturaController.YeniNumara(fatura.FaturaTip, normalSeri);
                                    fatura.FaturaNo = siradaki.Data;
                                    fatura.GibFaturaNo = fatura.FaturaNo;
                                }
                            }
                            else
                            {
                                var siradaki = await faturaController.YeniNumara(fatura.FaturaTip, normalSeri);
                                fatura.FaturaNo = siradaki.Data;
                                fatura.GibFaturaNo = fatura.FaturaNo;
                            }
                        }
                        else
                        {
                            // Sales invoices go through the e-invoice taxpayer check for the
                            // caller's company and branch. A registered taxpayer gets the
                            // e-invoice series when that module is enabled, otherwise the normal
                            // one.
                            var mKontrol = await CariIslemler.EFaturaMukellefKontrol(security.SirketKodu, security.SubeKodu, vergiNo);
                            if (mKontrol.mukellef == true)
                            {
                                if (_eFaturaParametre.EFatura)
                                {
                                    // The platform's e-invoice series is used when set, otherwise
                                    // the parameter series.
                                    var eFaturaSeri = await ConnectHelper.GetFaturaSeriByPlatform(ConnectEnums.FaturaSeriEnum.EFatura, order.Data.SiparisEk.PlatformApiId);
                                    if (string.IsNullOrEmpty(eFaturaSeri))
                                    {
                                        eFaturaSeri = _eFaturaParametre.EFaturaSeri;
                                    }
                                    var siradaki = await faturaController.YeniNumara(fatura.FaturaTip, eFaturaSeri);
                                    fatura.FaturaNo = siradaki.Data;
                                }
                                else
                                {
                                    var siradaki = await faturaController.YeniNumara(fatura.FaturaTip, normalSeri);
                                    fatura.FaturaNo = siradaki.Data;
                                }
                            }
                            else
                            {
                                // A buyer who is not a registered taxpayer gets an e-archive
                                // number when that module is enabled. The fallback series depends
                                // on whether the sale is flagged as internet, and the number comes
                                // from YeniNumaraEFatura instead of YeniNumara.
                                if (_eFaturaParametre.EArsiv)
                                {
                                    if (fatura.InternetSatisi)
                                    {
                                        var eArsivSeri = await ConnectHelper.GetFaturaSeriByPlatform(ConnectEnums.FaturaSeriEnum.EArsiv, order.Data.SiparisEk.PlatformApiId);
                                        if (string.IsNullOrEmpty(eArsivSeri))
                                        {
                                            eArsivSeri = _eFaturaParametre.EArsivInternetSeri;
                                        }
                                        var siradaki = await faturaController.YeniNumaraEFatura(fatura.FaturaTip, eArsivSeri);
                                        fatura.FaturaNo = siradaki.Data;
                                    }
                                    else
                                    {
                                        var eArsivSeri = await ConnectHelper.GetFaturaSeriByPlatform(ConnectEnums.FaturaSeriEnum.EArsiv, order.Data.SiparisEk.PlatformApiId);
                                        if (string.IsNullOrEmpty(eArsivSeri))
                                        {
                                            eArsivSeri = _eFaturaParametre.EArsivSeri;
                                        }
                                        var siradaki = await faturaController.YeniNumaraEFatura(fatura.FaturaTip, eArsivSeri);
                                        fatura.FaturaNo = siradaki.Data;
                                    }
                                }
                                else
                                {
                                    var siradaki = await faturaController.YeniNumara(fatura.FaturaTip, normalSeri);
                                    fatura.FaturaNo = siradaki.Data;
                                }
                            }
                        }
                    }
                    else
                    {
                        var siradaki = await faturaController.YeniNumara(fatura.FaturaTip, normalSeri);
                        fatura.FaturaNo = siradaki.Data;
                    }
                    // Every invoice saved here is flagged for e-document creation, whichever
                    // series was chosen.
                    fatura.eFaturaOlusturulsun = true;
                    // Only a successful save marks the order as billed with the new invoice
                    // number, which blocks a second run through the Faturalandi check. On failure
                    // the order is left untouched, but a new customer card may already have been
                    // saved.
                    var faturaResponse = await faturaController.FaturaKaydet(token, fatura);
                    if (faturaResponse.Status)
                    {
                        await SetOrderBillingInfo(siparisId, fatura.FaturaNo, null, true);
                        return new SuccessResult(faturaResponse.Description);
                    }
                    else
                    {
                        return new ErrorResult(faturaResponse.Description);
                    }
                }
                else
                {
                    // The order lookup failed, so its own description is returned unchanged.
                    return new ErrorResult(order.Description);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is returned. Steps already done before the failure,
                // such as customer saves, are not rolled back here.
                return new ErrorResult(ex.Message);
            }
        }
    }
}
