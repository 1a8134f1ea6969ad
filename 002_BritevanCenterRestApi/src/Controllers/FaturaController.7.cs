/*
 * Computes invoice totals, updates order delivery quantities, reads reservation slots, and sends a
 * saved invoice to an e-invoice integrator. HesaplamalariYap walks the lines twice. The first pass
 * fills missing VAT rates from the stock card (StokKartiKdvOrani) and takes each line's net from
 * SatirTutarlari. The second pass spreads the chained general discounts over those nets to get VAT
 * and withholding, then writes the rounded header totals back into the same model. EFaturaKaydet
 * loads the invoice with FaturaOku, chooses e-archive or e-invoice, builds XML with UblFatura from
 * the stored totals, and sends it through one of three clients that share the static
 * Helper.Ticket. It then records the answer with EFaturaSonucKaydet.
 */
using System.Web;
using System.Web.Http;
using Britevan.Center.RestApi.Libraries;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Data.SqlClient;
using Google.Authenticator;
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Bilet;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class FaturaController : ApiController
    {
        /// <summary>
        /// Fills the header totals from the lines, in the order IskontoDusulmusFiyatHesapla applies
        /// discounts: the free goods (MalFazlasi units at the unit price), the line discounts
        /// Iskonto1..6 one after the other, then the general discounts 1..3 on what is left. VAT is
        /// taken on each line's net after all discounts, the withholding (TevkifatOrani, a share of
        /// the VAT) on that VAT; GenelToplam = net + VAT - withholding. With KdvDahilMi the line
        /// prices hold VAT and are taken without it. Amounts are rounded to TutarOndalik places. A line
        /// sent with VAT 0 first takes the stock card's rate, as FaturaKaydet stores it.
        /// </summary>
        [NonAction]
        public FaturaModel HesaplamalariYap(GenelParametreler genelParametreler, FaturaModel fatura)
        {
            // Falls back to 2 decimals when the parameters are null or TutarOndalik is not
            // positive; rounding goes half away from zero, so 2.345 becomes 2.35, not 2.34.
            int ondalik = genelParametreler != null && genelParametreler.TutarOndalik > 0 ? genelParametreler.TutarOndalik : 2;
            decimal Yuvarla(decimal tutar) => Math.Round(tutar, ondalik, MidpointRounding.AwayFromZero);

            decimal brut = 0, malFazlasi = 0, satirIskonto = 0, satirNet = 0;
            var satirlar = new List<(FaturaKalemModel Kalem, decimal Net)>();
            // A null line list counts as empty, so every total and GenelToplam come out 0.
            foreach (var kalem in fatura.FaturaKalem ?? new List<FaturaKalemModel>())
            {
                // Changes the caller's line in place; a line left at 0 here stays 0 only when the
                // stock card is unknown or also has rate 0.
                if (kalem.Kdv == 0)
                    kalem.Kdv = StokKartiKdvOrani(fatura.FaturaTip, kalem.StokKodu);
                var (tutar, malFazlasiTutar, net) = SatirTutarlari(fatura.KdvDahilMi, kalem);
                brut += tutar;
                malFazlasi += malFazlasiTutar;
                // The line discount is whatever lies between gross, free goods and net: Miktar 10
                // at 5 with MalFazlasi 2 and Iskonto1 10 gives 50, 10 and 40 × 0.9 = 36, so 50 -
                // 10 - 36 = 4.
                satirIskonto += tutar - malFazlasiTutar - net;
                satirNet += net;
                satirlar.Add((kalem, net));
            }

            // Each general discount is taken on what the previous ones left: net 1000 at 10% and
            // 5% gives 100, then 900 × 5% = 45, and 0 for a third rate of 0.
            decimal genel1 = satirNet * fatura.GenelIskonto1Oran / 100;
            decimal genel2 = (satirNet - genel1) * fatura.GenelIskonto2Oran / 100;
            decimal genel3 = (satirNet - genel1 - genel2) * fatura.GenelIskonto3Oran / 100;
            // The product of the remaining shares, so satirNet × genelOran equals satirNet minus
            // the three general discounts before rounding: 1000 × 0.9 × 0.95 = 855.
            decimal genelOran = Oran(fatura.GenelIskonto1Oran) * Oran(fatura.GenelIskonto2Oran) * Oran(fatura.GenelIskonto3Oran);

            decimal kdv = 0, tevkifat = 0;
            foreach (var (kalem, net) in satirlar)
            {
                // Spreads the general discounts over each line in proportion to its net: net 36 ×
                // 0.855 at 20% VAT gives 6.156.
                decimal satirKdv = net * genelOran * kalem.Kdv / 100;
                // TevkifatOrani is applied as a fraction, not a percent: 0.5 withholds half of
                // 6.156, i.e. 3.078, stored on the line as 3.08.
                kalem.TevkifatTutari = Yuvarla(satirKdv * kalem.TevkifatOrani);
                kdv += satirKdv;
                // Header VAT and withholding are summed unrounded and rounded once, so they can
                // differ by a cent from the sum of the rounded line TevkifatTutari values.
                tevkifat += satirKdv * kalem.TevkifatOrani;
            }

            fatura.BrutTutar = Yuvarla(brut);
            fatura.MalFazlasiIskontoTutar = Yuvarla(malFazlasi);
            fatura.SatirIskontoTutar = Yuvarla(satirIskonto);
            fatura.GenelIskonto1Tutar = Yuvarla(genel1);
            fatura.GenelIskonto2Tutar = Yuvarla(genel2);
            fatura.GenelIskonto3Tutar = Yuvarla(genel3);
            fatura.Kdv = Yuvarla(kdv);
            fatura.TevkifatTutar = Yuvarla(tevkifat);
            // Built from unrounded parts, so GenelToplam may differ by a cent from the rounded net
            // + Kdv - TevkifatTutar shown in the header.
            fatura.GenelToplam = Yuvarla(satirNet * genelOran + kdv - tevkifat);
            // Points are summed as they are, with no rounding.
            fatura.ToplamPuan = satirlar.Sum(s => s.Kalem.Puan);
            return fatura;
        }

        /// <summary>
        /// Turns a percent into the share left over: 10 gives 0.90, 100 gives 0, and a rate above
        /// 100 gives a negative factor.
        /// </summary>
        private static decimal Oran(decimal yuzde) => 1 - yuzde / 100;

        /// <summary>
        /// A line's amount (quantity × unit price without VAT), its free goods and its net after the free
        /// goods and the line discounts.
        /// </summary>
        private static (decimal Tutar, decimal MalFazlasi, decimal Net) SatirTutarlari(bool kdvDahilMi, FaturaKalemModel kalem)
        {
            // VAT-inclusive prices are divided by 1 + rate, e.g. 118 at 18% becomes 100, so the
            // line's Kdv must already be set when this runs.
            decimal birimFiyat = kdvDahilMi ? kalem.NetFiyat / (1 + kalem.Kdv / 100) : kalem.NetFiyat;
            decimal tutar = kalem.Miktar * birimFiyat;
            // Free goods are valued at the same unit price and taken off before the six line
            // discounts, which are chained like the general ones.
            decimal malFazlasiTutar = kalem.MalFazlasi * birimFiyat;
            return (tutar, malFazlasiTutar, (tutar - malFazlasiTutar) * Oran(kalem.Iskonto1) * Oran(kalem.Iskonto2) * Oran(kalem.Iskonto3)
                * Oran(kalem.Iskonto4) * Oran(kalem.Iskonto5) * Oran(kalem.Iskonto6));
        }

        /// <summary>
        /// The stock card's VAT rate for a document kind: the purchase rate for purchases and supplier
        /// orders, the sales rate otherwise; 0 for an unknown card.
        /// </summary>
        private static decimal StokKartiKdvOrani(FaturaTip tip, string stokKodu)
        {
            // Only these three kinds use the purchase rate; every other FaturaTip, returns
            // included, uses the sales rate.
            bool alis = tip == FaturaTip.AlisFaturasi || tip == FaturaTip.AlisIrsaliyesi || tip == FaturaTip.SaticiSiparisi;
            DataTable dt = new MsSQLDatabase().GetDataTable("SELECT SatisKdvOran, AlisKdvOran FROM StokKarti WITH(NOLOCK) WHERE StokKodu = @StokKodu", new Hashtable { ["@StokKodu"] = stokKodu });
            // When several cards share the code, the first row wins; no row gives 0.
            return dt.Rows.Count > 0 ? Convert.ToDecimal(dt.Rows[0][alis ? "AlisKdvOran" : "SatisKdvOran"]) : 0;
        }

        /// <summary>
        /// Sets each source order line's delivered quantity (SiparisHareket.TeslimMiktar) to what
        /// the stock movements made from it (StokHareket.SiparisHareketId) still hold, dated tarih.
        /// </summary>
        [NonAction]
        public void SiparisTeslimatIsle(DateTime tarih, List<FaturaKalemModel> faturaKalem)
        {
            var db = new MsSQLDatabase();
            // Lines without an order link are skipped, and Distinct updates each order line once
            // even when several invoice lines point at it.
            foreach (int siparisHareketId in faturaKalem.Where(q => q.SiparisHareketId.HasValue).Select(q => q.SiparisHareketId.Value).Distinct())
            {
                var parametre = new Hashtable { ["@SiparisHareketId"] = siparisHareketId };
                // Sums every stock movement of the order line, not just this invoice's, and ISNULL
                // turns no rows into 0. The movements must therefore already be written (or
                // deleted) when this is called.
                DataTable dt = db.GetDataTable("SELECT ISNULL(SUM(Miktar), 0) AS TeslimMiktar FROM StokHareket WITH(NOLOCK) WHERE SiparisHareketId = @SiparisHareketId", parametre);
                // The delivery date is set to tarih even when the summed quantity is 0.
                var data = new Hashtable { ["@TeslimMiktar"] = dt.Rows.Count > 0 ? Convert.ToDecimal(dt.Rows[0]["TeslimMiktar"]) : 0, ["@TeslimTarihi"] = tarih };
                db.Update("SiparisHareket", data, new Hashtable { ["@Id"] = siparisHareketId });
            }
        }

        /// <summary>
        /// One reservation slot (RezervasyonAyarDetay) by its Id; null when there is none.
        /// </summary>
        [NonAction]
        public RezervasyonAyarDetayDTO RezervasyonAyarDetaySingle(long id)
        {
            // Only the first matching row is used.
            DataTable dt = new MsSQLDatabase().GetDataTable("SELECT * FROM RezervasyonAyarDetay WITH(NOLOCK) WHERE Id = @Id", new Hashtable { ["@Id"] = id });
            if (dt.Rows.Count == 0)
                return null;
            DataRow row = dt.Rows[0];
            return new RezervasyonAyarDetayDTO
            {
                Id = Convert.ToInt64(row["Id"]),
                RezervasyonAyarId = Convert.ToInt64(row["RezervasyonAyarId"]),
                BaslangicZaman = Convert.ToDateTime(row["BaslangicZaman"]),
                BitisZaman = Convert.ToDateTime(row["BitisZaman"]),
                Kapasite = Convert.ToInt32(row["Kapasite"])
            };
        }

        /// <summary>
        /// Sends the saved invoice as a UBL-TR document (an e-archive invoice when the customer is
        /// not an e-invoice taxpayer in EFaturaMukellef) through the integrator EFaturaParametre.Entegrator names, and
        /// records the answer in FaturaEk (EFaturaSonucKaydet).
        /// </summary>
        [NonAction]
        public IResult EFaturaKaydet(string token, EFaturaOlusturModel model)
        {
            try
            {
                // A failed read is passed back with its own description and nothing is sent.
                var oku = FaturaOku(token, model.faturaTipi, model.belgeNo, model.cariKodu, false);
                if (!oku.Status)
                    return new ErrorResult(oku.Description);
                FaturaModel fatura = oku.Data;
                // The token is read again here only to get the company and branch codes for the
                // parameter and branch lookups.
                Helper.TokenKontrol(token, out string mesaj, out SecurityModel security);
                var parametre = new ParametreIslemleri().EFaturaParametreOku(security.SirketKodu, security.SubeKodu).Result;
                var sube = new ParametreIslemleri().SubeBilgiOku(security.SubeKodu).Result;

                // Uses the tax number, else the national ID; with no customer or neither number,
                // the taxpayer check is skipped and mukellef stays false.
                string vkn = string.IsNullOrEmpty(fatura.Cari?.VergiNumarasi) ? fatura.Cari?.TcKimlikNo : fatura.Cari.VergiNumarasi;
                bool mukellef = false;
                if (!string.IsNullOrEmpty(vkn))
                    CariIslemler.EFaturaMukellefKontrol(security.SirketKodu, security.SubeKodu, vkn, out mukellef, out _, out _, out _);
                // An e-invoice scenario falls back to e-archive whenever the customer is not found
                // as an e-invoice taxpayer.
                bool eArsiv = model.Seneryo == EFaturaSeneryo.EARSIVFATURA || !mukellef;
                // A new UUID is made on every call, so sending the same invoice again produces a
                // document with a different UUID.
                string uuid = Guid.NewGuid().ToString();
                // The GIB number is preferred; the internal invoice number is used only when it is
                // empty.
                string belgeNo = string.IsNullOrEmpty(fatura.GibFaturaNo) ? fatura.FaturaNo : fatura.GibFaturaNo;
                // XDocument.ToString writes no XML declaration; the text is sent as UTF-8 bytes.
                byte[] ubl = Encoding.UTF8.GetBytes(UblFatura(fatura, sube, eArsiv ? EFaturaSeneryo.EARSIVFATURA : model.Seneryo, belgeNo, uuid).ToString());

                int durum;
                string aciklama;
                // The integrator is matched by exact string; any other value, including null, goes
                // to the default EFatura client.
                if (parametre.Entegrator == "eLogo")
                {
                    var client = Helper.GetELogoMethods(parametre);
                    // Helper.Ticket is shared static state filled when the client is made; when it
                    // is empty, the method returns before sending and records nothing.
                    if (string.IsNullOrEmpty(Helper.Ticket))
                        return new ErrorResult("E-Fatura entegratör giriş bilgileri hatalıdır.");
                    var cevap = client.sendInvoice(Helper.Ticket, uuid, eArsiv, ubl);
                    (durum, aciklama) = (cevap.StatusCode, cevap.StatusDescription);
                }
                else if (parametre.Entegrator == "Hızlı Bilişim")
                {
                    var client = Helper.GetHizliBilisimMethods(parametre);
                    // Inside the scope, the username and password travel as HTTP headers on calls
                    // made over this channel.
                    using (new System.ServiceModel.OperationContextScope(client.InnerChannel))
                    {
                        var baslik = new System.ServiceModel.Channels.HttpRequestMessageProperty();
                        baslik.Headers.Add("username", parametre.KullaniciAdi);
                        baslik.Headers.Add("password", parametre.Sifre);
                        System.ServiceModel.OperationContext.Current.OutgoingMessageProperties[System.ServiceModel.Channels.HttpRequestMessageProperty.Name] = baslik;
                        // Passes 3 for e-archive and 2 otherwise, and maps success to status 0 so
                        // that all three branches share the same success test.
                        var cevap = client.SendDocument(eArsiv ? 3 : 2, uuid, ubl);
                        (durum, aciklama) = (cevap.IsSucceeded ? 0 : 1, cevap.Message);
                    }
                }
                else
                {
                    var client = Helper.GetEFaturaMethods(parametre);
                    if (string.IsNullOrEmpty(Helper.Ticket))
                        return new ErrorResult("E-Fatura entegratör giriş bilgileri hatalıdır.");
                    var cevap = client.SendInvoice(Helper.Ticket, uuid, eArsiv, ubl);
                    (durum, aciklama) = (cevap.ServiceResult, cevap.ServiceResultDescription);
                }

                // The answer is recorded whether the send succeeded or not; the flag marks an
                // e-invoice (true) versus an e-archive (false).
                EFaturaSonucKaydet(fatura.Id, !eArsiv, belgeNo, uuid, durum, aciklama);
                // Only status 0 counts as success; the integrator's description is passed on in
                // both cases.
                return durum == 0 ? (IResult)new SuccessResult(aciklama) : new ErrorResult(aciklama);
            }
            catch (Exception ex)
            {
                // Exceptions from the lookups, the XML build or the integrator call all come back
                // as an ErrorResult.
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// The invoice in UBL-TR 2.1: supplier (the branch), customer, VAT total, totals and lines.
        /// </summary>
        private static XDocument UblFatura(FaturaModel fatura, SubeModel sube, EFaturaSeneryo seneryo, string belgeNo, string uuid)
        {
            XNamespace ns = "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2";
            XNamespace cac = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
            XNamespace cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
            // Two decimals in invariant culture, so 1234.5 is always written "1234.50" even where
            // the culture's decimal separator is a comma.
            string Tutar(decimal tutar) => tutar.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            XElement Para(string ad, decimal tutar) => new XElement(cbc + ad, new XAttribute("currencyID", "TRY"), Tutar(tutar));
            XElement Taraf(string ad, string vkn, string unvan, string adres, string ilce, string il) =>
                new XElement(cac + ad, new XElement(cac + "Party",
                    new XElement(cac + "PartyIdentification", new XElement(cbc + "ID", new XAttribute("schemeID", (vkn ?? "").Length == 11 ? "TCKN" : "VKN"), vkn)),
                    new XElement(cac + "PartyName", new XElement(cbc + "Name", unvan)),
                    new XElement(cac + "PostalAddress", new XElement(cbc + "StreetName", adres), new XElement(cbc + "CitySubdivisionName", ilce), new XElement(cbc + "CityName", il))));
            var cari = fatura.Cari;
            // Recovers the amount before VAT from the stored header: GenelToplam - Kdv +
            // TevkifatTutar, which is the net after general discounts.
            decimal net = fatura.GenelToplam - fatura.Kdv + fatura.TevkifatTutar;
            // Each line's amount after its free goods and discounts; the general discounts are the document's allowance.
            var satirlar = (fatura.FaturaKalem ?? new List<FaturaKalemModel>()).Select(k => (Kalem: k, Tutar: Math.Round(SatirTutarlari(fatura.KdvDahilMi, k).Net, 2, MidpointRounding.AwayFromZero))).ToList();
            decimal satirToplam = satirlar.Sum(s => s.Tutar);
            // ProfileID is the scenario's enum name, and the type is IADE only for returns, SATIS
            // otherwise. AllowanceTotalAmount is the line total minus the net, so lines of 1000
            // with a net of 855 give 145. A line's number is its 1-based position, and its name
            // falls back to the stock code.
            return new XDocument(new XElement(ns + "Invoice",
                new XAttribute(XNamespace.Xmlns + "cac", cac), new XAttribute(XNamespace.Xmlns + "cbc", cbc),
                new XElement(cbc + "UBLVersionID", "2.1"),
                new XElement(cbc + "CustomizationID", "TR1.2"),
                new XElement(cbc + "ProfileID", seneryo.ToString()),
                new XElement(cbc + "ID", belgeNo),
                new XElement(cbc + "UUID", uuid),
                new XElement(cbc + "IssueDate", fatura.Tarih.ToString("yyyy-MM-dd")),
                new XElement(cbc + "InvoiceTypeCode", fatura.Tipi == Tipi.Iade ? "IADE" : "SATIS"),
                new XElement(cbc + "DocumentCurrencyCode", "TRY"),
                new XElement(cbc + "LineCountNumeric", fatura.FaturaKalem?.Count ?? 0),
                Taraf("AccountingSupplierParty", sube?.VergiNumarasi, sube?.SubeAdi, sube?.Adres, sube?.Ilce, sube?.Il),
                Taraf("AccountingCustomerParty", string.IsNullOrEmpty(cari?.VergiNumarasi) ? cari?.TcKimlikNo : cari.VergiNumarasi, cari?.CariIsim ?? fatura.CariKodu, cari?.CariAdres, cari?.CariIlce, cari?.CariIl),
                new XElement(cac + "TaxTotal", Para("TaxAmount", fatura.Kdv)),
                new XElement(cac + "LegalMonetaryTotal", Para("LineExtensionAmount", satirToplam), Para("TaxExclusiveAmount", net),
                    Para("TaxInclusiveAmount", net + fatura.Kdv), Para("AllowanceTotalAmount", satirToplam - net), Para("PayableAmount", fatura.GenelToplam)),
                satirlar.Select((satir, i) => new XElement(cac + "InvoiceLine",
                    new XElement(cbc + "ID", i + 1),
                    new XElement(cbc + "InvoicedQuantity", satir.Kalem.Miktar),
                    Para("LineExtensionAmount", satir.Tutar),
                    new XElement(cac + "TaxTotal", new XElement(cac + "TaxSubtotal", new XElement(cbc + "Percent", satir.Kalem.Kdv))),
                    new XElement(cac + "Item", new XElement(cbc + "Name", string.IsNullOrEmpty(satir.Kalem.StokAdi) ? satir.Kalem.StokKodu : satir.Kalem.StokAdi)),
                    new XElement(cac + "Price", Para("PriceAmount", satir.Kalem.NetFiyat))))));
        }
    }
}
