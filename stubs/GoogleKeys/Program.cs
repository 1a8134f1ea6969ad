// Stand-in for Google's sign-in service, whose token keys Google.Apis.Auth fetches from
// https://www.googleapis.com/oauth2/v3/certs. start.sh points the program's outside HTTP(S) at this
// server (https_proxy=127.0.0.1:--port): for CONNECT it answers TLS itself with a certificate from
// its own CA (--dir/ca.pem, which start.sh adds to Mono's trust store with cert-sync) and serves its
// own signing key as the key set. GET /token?email=..&aud=.. signs an ID token for that e-mail with
// that key, as Google's sign-in would give a user. Everything else through the proxy is refused.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;

var ayarlar = args.Select((a, i) => (a, i)).Where(x => x.a.StartsWith("--") && x.i + 1 < args.Length).ToDictionary(x => x.a[2..], x => args[x.i + 1]);
int port = int.Parse(ayarlar.GetValueOrDefault("port", "8888"));
string klasor = Path.GetFullPath(ayarlar.GetValueOrDefault("dir", "googlekeys"));
Directory.CreateDirectory(klasor);

X509Certificate2 ca = KokSertifika(klasor);
var sertifikalar = new Dictionary<string, X509Certificate2>();
using var imzaAnahtari = RSA.Create(2048);
string kid = Convert.ToHexString(SHA256.HashData(imzaAnahtari.ExportSubjectPublicKeyInfo()))[..16].ToLowerInvariant();

var dinleyici = new TcpListener(IPAddress.Loopback, port);
dinleyici.Start();
Console.WriteLine($"Google sign-in stand-in on 127.0.0.1:{port}, CA {Path.Combine(klasor, "ca.pem")}");
while (true)
{
    var istemci = await dinleyici.AcceptTcpClientAsync();
    _ = Task.Run(async () =>
    {
        using var _ = istemci;
        try { await Baglanti(istemci.GetStream()); }
        catch (Exception ex) { Console.WriteLine(ex.Message); }
    });
}

async Task Baglanti(Stream akis)
{
    var (yontem, hedef) = await IstekOku(akis);
    if (yontem == "CONNECT")
    {
        string host = hedef.Split(':')[0];
        await Yaz(akis, "HTTP/1.1 200 Connection established\r\n\r\n");
        using var tls = new SslStream(akis);
        await tls.AuthenticateAsServerAsync(SunucuSertifikasi(host));
        var (_, yol) = await IstekOku(tls);
        if (host == "www.googleapis.com" && yol.StartsWith("/oauth2/v3/certs"))
            await Cevap(tls, "200 OK", AnahtarSeti());
        else
            await Cevap(tls, "404 Not Found", "{}");
    }
    else if (yontem == "GET" && hedef.StartsWith("/token"))
    {
        var sorgu = System.Web.HttpUtility.ParseQueryString(new Uri("http://x" + hedef).Query);
        await Cevap(akis, "200 OK", IdToken(sorgu["email"] ?? "", sorgu["aud"] ?? ""));
    }
    else
    {
        await Cevap(akis, "502 Bad Gateway", "{\"error\":\"no outside network here\"}");
    }
}

string AnahtarSeti()
{
    var p = imzaAnahtari.ExportParameters(false);
    return JsonSerializer.Serialize(new { keys = new[] { new { kty = "RSA", alg = "RS256", use = "sig", kid, n = B64Url(p.Modulus!), e = B64Url(p.Exponent!) } } });
}

string IdToken(string email, string aud)
{
    long simdi = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    string baslik = B64Url(JsonSerializer.SerializeToUtf8Bytes(new { alg = "RS256", kid, typ = "JWT" }));
    // Google puts an account identifier of its own in sub, not the e-mail address. This stub puts
    // the e-mail in sub as well, so code that reads sub gets the address here.
    string govde = B64Url(JsonSerializer.SerializeToUtf8Bytes(new { iss = "https://accounts.google.com", aud, sub = email, email, email_verified = true, iat = simdi, exp = simdi + 3600 }));
    byte[] imza = imzaAnahtari.SignData(Encoding.ASCII.GetBytes(baslik + "." + govde), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    return baslik + "." + govde + "." + B64Url(imza);
}

X509Certificate2 SunucuSertifikasi(string host)
{
    lock (sertifikalar)
    {
        if (!sertifikalar.TryGetValue(host, out var sertifika))
        {
            using var anahtar = RSA.Create(2048);
            var istek = new CertificateRequest("CN=" + host, anahtar, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            san.AddDnsName(host);
            istek.CertificateExtensions.Add(san.Build());
            istek.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            using var imzali = istek.Create(ca, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30), RandomNumberGenerator.GetBytes(8));
            sertifika = X509CertificateLoader.LoadPkcs12(imzali.CopyWithPrivateKey(anahtar).Export(X509ContentType.Pkcs12), null);
            sertifikalar[host] = sertifika;
        }
        return sertifika;
    }
}

static X509Certificate2 KokSertifika(string klasor)
{
    string pfx = Path.Combine(klasor, "ca.pfx");
    if (File.Exists(pfx))
        return X509CertificateLoader.LoadPkcs12FromFile(pfx, null, X509KeyStorageFlags.Exportable);
    using var anahtar = RSA.Create(2048);
    // A name of its own: Mono finds a trusted CA by its name.
    var istek = new CertificateRequest("CN=Britevan sign-in stand-in CA " + Convert.ToHexString(RandomNumberGenerator.GetBytes(4)), anahtar, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    istek.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
    istek.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
    var ca = istek.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
    File.WriteAllBytes(pfx, ca.Export(X509ContentType.Pkcs12));
    File.WriteAllText(Path.Combine(klasor, "ca.pem"), ca.ExportCertificatePem() + "\n");
    return ca;
}

static async Task<(string, string)> IstekOku(Stream akis)
{
    var satirlar = new List<string>();
    var satir = new StringBuilder();
    var bayt = new byte[1];
    while (await akis.ReadAsync(bayt) == 1)
    {
        if (bayt[0] == '\n')
        {
            string s = satir.ToString().TrimEnd('\r');
            if (s.Length == 0) break;
            satirlar.Add(s);
            satir.Clear();
        }
        else satir.Append((char)bayt[0]);
    }
    var parcalar = satirlar.FirstOrDefault()?.Split(' ') ?? new[] { "", "" };
    return (parcalar[0], parcalar.Length > 1 ? parcalar[1] : "");
}

static Task Yaz(Stream akis, string metin) => akis.WriteAsync(Encoding.ASCII.GetBytes(metin)).AsTask();

static async Task Cevap(Stream akis, string durum, string govde)
{
    byte[] b = Encoding.UTF8.GetBytes(govde);
    await Yaz(akis, $"HTTP/1.1 {durum}\r\nContent-Type: application/json\r\nContent-Length: {b.Length}\r\nConnection: close\r\n\r\n");
    await akis.WriteAsync(b);
    await akis.FlushAsync();
}

static string B64Url(byte[] b) => Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');
