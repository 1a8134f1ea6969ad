// Stand-in for the outside SMTP server that Helper.SendEmail sends through (Web.config,
// system.net/mailSettings). It speaks plain SMTP (no TLS, no authentication) on 127.0.0.1 and
// stores each message it accepts, as received, in <dir>/<time>-<n>.eml.
// Settings: --port (2525), --dir (folder for the messages).
using System.Net;
using System.Net.Sockets;
using System.Text;

var ayarlar = args.Select((a, i) => (a, i)).Where(x => x.a.StartsWith("--") && x.i + 1 < args.Length).ToDictionary(x => x.a[2..], x => args[x.i + 1]);
int port = int.Parse(ayarlar.GetValueOrDefault("port", "2525"));
string klasor = Path.GetFullPath(ayarlar.GetValueOrDefault("dir", "mail"));
Directory.CreateDirectory(klasor);
var dinleyici = new TcpListener(IPAddress.Loopback, port);
dinleyici.Start();
Console.WriteLine($"SMTP stand-in on 127.0.0.1:{port}, mail in {klasor}");
int sayac = 0;
while (true)
{
    var istemci = await dinleyici.AcceptTcpClientAsync();
    _ = Task.Run(() => Oturum(istemci));
}

async Task Oturum(TcpClient istemci)
{
    using var _ = istemci;
    using var akis = istemci.GetStream();
    // Latin-1 maps each byte to one char and back, so the .eml keeps the message bytes exactly as
    // sent, although EHLO offers 8BITMIME and SMTPUTF8 and no UTF-8 decoding happens.
    using var okuyucu = new StreamReader(akis, Encoding.Latin1);
    using var yazici = new StreamWriter(akis, Encoding.Latin1) { NewLine = "\r\n", AutoFlush = true };
    await yazici.WriteLineAsync("220 localhost SMTP stand-in");
    var alicilar = new List<string>();
    string? satir;
    while ((satir = await okuyucu.ReadLineAsync()) != null)
    {
        string komut = satir.Split(' ', 2)[0].ToUpperInvariant();
        switch (komut)
        {
            case "EHLO":
                await yazici.WriteLineAsync("250-localhost\r\n250-8BITMIME\r\n250 SMTPUTF8");
                break;
            case "HELO":
            case "NOOP":
            case "MAIL":
                await yazici.WriteLineAsync("250 OK");
                break;
            case "RSET":
                alicilar.Clear();
                await yazici.WriteLineAsync("250 OK");
                break;
            case "RCPT":
                alicilar.Add(satir[(satir.IndexOf(':') + 1)..].Trim().Trim('<', '>'));
                await yazici.WriteLineAsync("250 OK");
                break;
            case "DATA":
                if (alicilar.Count == 0)
                {
                    await yazici.WriteLineAsync("554 No valid recipients");
                    break;
                }
                await yazici.WriteLineAsync("354 End data with <CR><LF>.<CR><LF>");
                var ileti = new StringBuilder();
                while ((satir = await okuyucu.ReadLineAsync()) != null && satir != ".")
                {
                    ileti.Append(satir.StartsWith('.') ? satir[1..] : satir).Append("\r\n");
                }
                string dosya = Path.Combine(klasor, $"{DateTime.UtcNow:yyyyMMddHHmmssfff}-{Interlocked.Increment(ref sayac)}.eml");
                await File.WriteAllTextAsync(dosya, ileti.ToString(), Encoding.Latin1);
                alicilar.Clear();
                await yazici.WriteLineAsync("250 OK stored");
                break;
            case "QUIT":
                await yazici.WriteLineAsync("221 Bye");
                return;
            default:
                await yazici.WriteLineAsync("502 Command not implemented");
                break;
        }
    }
}
