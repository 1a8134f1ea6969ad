// Stand-in for the e-invoice integrators the program sends invoices to (eLogo, Hızlı Bilişim and the
// default one; their addresses are Web.config's ELogoAdresi, HizliBilisimAdresi, EFaturaAdresi): one
// SOAP 1.1 server on 127.0.0.1 that answers the operations of the clients in stubs/eLogo,
// stubs/HizliBilisim and stubs/n11Faturam. It checks the login (--user, --password), stores each
// UBL-TR document it receives under its UUID in --dir, and returns a plain PDF drawn from the stored
// document (its number, date, customer and total).
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Britevan.Stubs;

var ayarlar = args.Select((a, i) => (a, i)).Where(x => x.a.StartsWith("--") && x.i + 1 < args.Length).ToDictionary(x => x.a[2..], x => args[x.i + 1]);
int port = int.Parse(ayarlar.GetValueOrDefault("port", "8891"));
string kullanici = ayarlar.GetValueOrDefault("user", "entegrator"), sifre = ayarlar.GetValueOrDefault("password", "entegrator");
string klasor = Path.GetFullPath(ayarlar.GetValueOrDefault("dir", "efatura"));
Directory.CreateDirectory(klasor);
var biletler = new HashSet<string>();
XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

var dinleyici = new HttpListener();
dinleyici.Prefixes.Add($"http://127.0.0.1:{port}/");
dinleyici.Start();
Console.WriteLine($"E-invoice integrator stand-in on 127.0.0.1:{port}, documents in {klasor}");
while (true)
{
    var baglam = await dinleyici.GetContextAsync();
    try { await Cevapla(baglam); }
    catch (Exception ex) { Console.WriteLine(ex); baglam.Response.StatusCode = 500; baglam.Response.Close(); }
}

async Task Cevapla(HttpListenerContext baglam)
{
    var istek = XDocument.Load(baglam.Request.InputStream);
    var islem = istek.Root!.Element(soap + "Body")!.Elements().First();
    XNamespace ns = islem.Name.Namespace;
    string Deger(string ad) => islem.Element(ns + ad)?.Value ?? "";
    string servis = baglam.Request.Url!.AbsolutePath.Trim('/');
    string ad = islem.Name.LocalName;
    // The data contracts' namespace: the clients' CLR namespace.
    XNamespace dc = "http://schemas.datacontract.org/2004/07/Britevan.Center.RestApi." +
        (servis == "elogo" ? "eLogoTestService" : servis == "hizlibilisim" ? "HizliBilisimTestService" : "n11FaturamTestService");
    XElement Sonuc(params (string Ad, object Deger)[] uyeler) =>
        new XElement(ns + ad + "Result", new XAttribute(XNamespace.Xmlns + "a", dc), new XAttribute(XNamespace.Xmlns + "i", xsi),
            uyeler.OrderBy(u => u.Ad, StringComparer.Ordinal).Select(u => u.Deger is XElement x ? new XElement(dc + u.Ad, x.Elements()) : new XElement(dc + u.Ad, Yazi(u.Deger))));

    var cevap = new List<object>();
    bool GirisVar(string bilet) => biletler.Contains(bilet);
    switch ((servis, ad))
    {
        case ("elogo", "Login"):
        case ("efatura", "Login"):
            string yeni = Deger("kullaniciAdi") == kullanici && Deger("sifre") == sifre ? Guid.NewGuid().ToString("N") : "";
            if (yeni != "") biletler.Add(yeni);
            cevap.Add(new XElement(ns + "LoginResult", yeni));
            break;
        case ("elogo", "sendInvoice"):
            var (kod, aciklama) = GirisVar(Deger("sessionID")) ? Sakla(Deger("uuid"), Deger("ubl")) : (1, "Oturum geçersiz.");
            cevap.Add(Sonuc(("StatusCode", kod), ("StatusDescription", aciklama)));
            break;
        case ("elogo", "getDocumentData"):
            var pdf = GirisVar(Deger("sessionID")) ? Pdf(Deger("uuid")) : null;
            cevap.Add(pdf == null ? new XElement(ns + ad + "Result", new XAttribute(xsi + "nil", true))
                : Sonuc(("binaryData", new XElement("x", new XElement(dc + "Value", Convert.ToBase64String(Zip(Deger("uuid"), pdf))))), ("fileName", Deger("uuid") + ".zip")));
            break;
        case ("elogo", "getEArchiveInvoicePdfData"):
            var arsiv = GirisVar(Deger("sessionID")) ? Pdf(Deger("uuid")) : null;
            cevap.Add(new XElement(ns + ad + "Result", Yazi(arsiv != null)));
            cevap.Add(new XElement(ns + "pdf", arsiv == null ? "" : Convert.ToBase64String(arsiv)));
            break;
        case ("hizlibilisim", "SendDocument"):
        case ("hizlibilisim", "GetDocumentFile"):
            bool yetkili = baglam.Request.Headers["username"] == kullanici && baglam.Request.Headers["password"] == sifre;
            (bool tamam, string mesaj, byte[]? dosya) = (false, "Kullanıcı adı veya şifre hatalı.", null);
            if (yetkili && ad == "SendDocument")
            {
                var (k, a) = Sakla(Deger("uuid"), Deger("ubl"));
                (tamam, mesaj) = (k == 0, a);
            }
            else if (yetkili)
            {
                dosya = Pdf(Deger("uuid"));
                (tamam, mesaj) = (dosya != null, dosya != null ? "" : "Belge bulunamadı.");
            }
            cevap.Add(Sonuc(("DocumentFile", dosya == null ? "" : Convert.ToBase64String(dosya)), ("IsSucceeded", tamam), ("Message", mesaj)));
            break;
        case ("efatura", "SendInvoice"):
        case ("efatura", "GetInvoicePDF"):
        case ("efatura", "GetEArchiveInvoice"):
            string uuid = ad == "GetEArchiveInvoice" ? Deger("value") : Deger("uuid");
            (int sonuc, string durum, byte[]? icerik) = (1, "Oturum geçersiz.", null);
            if (GirisVar(Deger("ticket")) && ad == "SendInvoice")
                (sonuc, durum) = Sakla(uuid, Deger("ubl"));
            else if (GirisVar(Deger("ticket")))
            {
                icerik = Pdf(uuid);
                (sonuc, durum) = icerik != null ? (0, "") : (1, "Belge bulunamadı.");
            }
            cevap.Add(Sonuc(("ReturnValue", icerik == null ? "" : Convert.ToBase64String(icerik)), ("ServiceResult", sonuc), ("ServiceResultDescription", durum)));
            break;
        default:
            baglam.Response.StatusCode = 404;
            baglam.Response.Close();
            return;
    }
    var zarf = new XDocument(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", soap),
        new XElement(soap + "Body", new XElement(ns + ad + "Response", cevap))));
    byte[] govde = Encoding.UTF8.GetBytes(zarf.ToString(SaveOptions.DisableFormatting));
    baglam.Response.ContentType = "text/xml; charset=utf-8";
    await baglam.Response.OutputStream.WriteAsync(govde);
    baglam.Response.Close();
}

static string Yazi(object deger) => deger is bool b ? (b ? "true" : "false") : Convert.ToString(deger, CultureInfo.InvariantCulture) ?? "";

// Stores a received UBL-TR document under its UUID; a document that isn't an invoice is refused.
(int, string) Sakla(string uuid, string base64)
{
    var ubl = XDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(base64)));
    if (ubl.Root?.Name.LocalName != "Invoice" || !Guid.TryParse(uuid, out _))
        return (2, "Geçersiz belge.");
    ubl.Save(Path.Combine(klasor, uuid + ".xml"));
    return (0, "Belge kabul edildi.");
}

// A one-page PDF listing the stored document's number, date, customer and total; null when there is none.
byte[]? Pdf(string uuid)
{
    string yol = Path.Combine(klasor, uuid + ".xml");
    if (!Guid.TryParse(uuid, out _) || !File.Exists(yol))
        return null;
    var ubl = XDocument.Load(yol);
    string Bul(string ad) => ubl.Descendants().FirstOrDefault(e => e.Name.LocalName == ad)?.Value ?? "";
    string musteri = ubl.Descendants().First(e => e.Name.LocalName == "AccountingCustomerParty").Descendants().FirstOrDefault(e => e.Name.LocalName == "Name")?.Value ?? "";
    var satirlar = new[] { "e-Fatura " + Bul("ProfileID"), "Fatura No: " + Bul("ID"), "Tarih: " + Bul("IssueDate"), "ETTN: " + uuid, "Musteri: " + musteri, "Toplam: " + Bul("PayableAmount") + " TRY" };
    return DuzPdf.Yaz(satirlar.ToList());
}

static byte[] Zip(string ad, byte[] pdf)
{
    var bellek = new MemoryStream();
    using (var zip = new ZipArchive(bellek, ZipArchiveMode.Create, true))
    using (var giris = zip.CreateEntry(ad + ".pdf").Open())
        giris.Write(pdf);
    return bellek.ToArray();
}
