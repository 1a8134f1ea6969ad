// Stand-in for the outside exchange-rate sources DovizController.DovizKurGetir reads (their
// addresses are the TcmbKurAdresi and HaremAltinKurAdresi settings of Web.config): the central
// bank's daily XML (/kurlar/today.xml, /kurlar/yyyyMM/ddMMyyyy.xml; 404 for a day it has no rates
// for; today.xml is the newest day) and the rate page's table (/gecmis-kurlar, the newest day), both
// built from the rates in --data (kurlar.csv).
using System.Globalization;
using System.Net;
using System.Text;

var ayarlar = args.Select((a, i) => (a, i)).Where(x => x.a.StartsWith("--") && x.i + 1 < args.Length).ToDictionary(x => x.a[2..], x => args[x.i + 1]);
int port = int.Parse(ayarlar.GetValueOrDefault("port", "8890"));
string veri = ayarlar.GetValueOrDefault("data", Path.Combine(AppContext.BaseDirectory, "..", "kurlar.csv"));

var kurlar = File.ReadAllLines(veri).Where(s => s.Length > 0 && !s.StartsWith('#')).Select(s => s.Split(';'))
    .Select(p => (Gun: DateTime.ParseExact(p[0], "yyyy-MM-dd", CultureInfo.InvariantCulture), Kod: p[1], Degerler: p[2..6])).ToList();

var dinleyici = new HttpListener();
dinleyici.Prefixes.Add($"http://127.0.0.1:{port}/");
dinleyici.Start();
Console.WriteLine($"Exchange-rate stand-in on 127.0.0.1:{port}, {kurlar.Count} rates from {veri}");
while (true)
{
    var baglam = await dinleyici.GetContextAsync();
    string yol = baglam.Request.Url!.AbsolutePath;
    string? govde = null, tur = "text/xml";
    if (yol == "/kurlar/today.xml")
        govde = TcmbXml(kurlar.Max(k => k.Gun));
    else if (yol.StartsWith("/kurlar/") && DateTime.TryParseExact(Path.GetFileNameWithoutExtension(yol), "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var gun))
        govde = TcmbXml(gun);
    else if (yol == "/gecmis-kurlar")
        (govde, tur) = (KurSayfasi(kurlar.Max(k => k.Gun)), "text/html");
    byte[] cevap = Encoding.UTF8.GetBytes(govde ?? "Not Found");
    baglam.Response.StatusCode = govde == null ? 404 : 200;
    baglam.Response.ContentType = tur + "; charset=utf-8";
    await baglam.Response.OutputStream.WriteAsync(cevap);
    baglam.Response.Close();
}

// The central bank's bulletin: one Currency element per currency, rates with a dot.
string? TcmbXml(DateTime gun)
{
    var gunun = kurlar.Where(k => k.Gun == gun).ToList();
    if (gunun.Count == 0) return null;
    var sb = new StringBuilder($"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<Tarih_Date Tarih=\"{gun:dd.MM.yyyy}\" Date=\"{gun.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)}\">\n");
    foreach (var k in gunun)
        sb.Append($"  <Currency Kod=\"{k.Kod}\" CurrencyCode=\"{k.Kod}\"><Unit>1</Unit><ForexBuying>{k.Degerler[0]}</ForexBuying><ForexSelling>{k.Degerler[1]}</ForexSelling><BanknoteBuying>{k.Degerler[2]}</BanknoteBuying><BanknoteSelling>{k.Degerler[3]}</BanknoteSelling></Currency>\n");
    return sb.Append("</Tarih_Date>\n").ToString();
}

// The rate page: a table row per currency pair (name, date, buying, selling), the newest rates only.
string? KurSayfasi(DateTime gun)
{
    var sb = new StringBuilder("<html><body><table>\n");
    foreach (var k in kurlar.Where(k => k.Gun == gun))
        sb.Append($"<tr>\n<td><span class=\"kod\">{k.Kod}TRY</span></td>\n<td><span>{gun:dd.MM.yyyy}</span></td>\n<td><span>{k.Degerler[0]}</span></td>\n<td><span>{k.Degerler[1]}</span></td>\n</tr>\n");
    return sb.Append("</table></body></html>\n").ToString();
}
