/*
 * Gathers the static services the API's controllers share: opening session tokens, looking up
 * module rights, creating e-invoice integrator SOAP clients, encrypting with a configured key,
 * base64url coding, e-mail checks and sending, one-time codes and a numeric-column test. A token
 * travels as base64url text over ciphertext: TokenKontrol undoes the base64url step with
 * Base64UrlDecode, decrypts with TokenKey and maps the pipe-separated fields to a SecurityModel.
 * TokenKey and SifreKey are read from appSettings once, when the class is first used. The static
 * Ticket is shared by every caller and is rewritten by each integrator login, so it must be read
 * after GetELogoMethods or GetEFaturaMethods.
 */
using Britevan.Backup;
using Britevan.Center.RestApi.Models.Kernel;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Net.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Britevan.Center.RestApi
{
    /// <summary>
    /// Oturum (token), yetki, şifreleme ve e-posta yardımcıları.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The key KernelController.CreateToken encrypts the token with (Web.config TokenKey).
        /// </summary>
        internal static readonly string TokenKey = ConfigurationManager.AppSettings["TokenKey"];
        /// <summary>
        /// Used only by ToSifrele and ToSifreCoz, apart from TokenKey, so a value stored with
        /// ToSifrele can be read back only under the same SifreKey setting.
        /// </summary>
        private static readonly string SifreKey = ConfigurationManager.AppSettings["SifreKey"];

        #region Lisans ürün kodları (SiparisHareket.StokKodu)
        public const string pridetecTemelsetCode = "TEMELSET";
        public const string pridetecProTemelsetCode = "PROTEMELSET";
        public const string pridetecEkKullaniciCode = "EKKULLANICI";
        public const string pridetecVersiyonCode = "VERSIYON";
        public const string pridetecEFaturaArsivCode = "EFATURAARSIV";
        public const string pridetecHizliSatisCode = "HIZLISATIS";
        public const string pridetecPosEntegrasyonCode = "POSENTEGRASYON";
        public const string pridetecMobilAppCode = "MOBILAPP";
        public const string pridetecTaksiliSatisCode = "TAKSITLISATIS";
        public const string pridetecWebServisCode = "WEBSERVIS";
        public const string pridetecConnectCode = "CONNECT";
        public const string pridetecOzelAppCode = "OZELAPP";
        public const string pridetecRestoranModulCode = "RESTORANMODUL";
        #endregion

        /// <summary>
        /// Depolar arası transfer listesinin durumu.
        /// </summary>
        public enum DatDurum
        {
            /// <summary>
            /// No explicit values, so the members are 0, 1 and 2 in this order; reordering them
            /// changes the numbers callers send.
            /// </summary>
            BeklemedekiTransferler,
            OnaylanmisTransferler,
            ReddedilmisTransferler
        }

        /// <summary>
        /// api/ayarlar/{token}/{rehber}: the lookups, each over the table its name names.
        /// </summary>
        public enum RehberEnum
        {
            /// <summary>
            /// Numbered 0 to 4 in this order; the route value is bound to these numbers or names.
            /// </summary>
            Cari,
            Stok,
            Plasiyer,
            HesapPlani,
            Sube
        }

        public static class RehberSorgular
        {
            /// <summary>
            /// The lookup's query; AyarlarController.Rehber wraps it to filter, count and page.
            /// </summary>
            public static string GetQuery(RehberEnum rehber)
            {
                switch (rehber)
                {
                    // The first three columns are returned per lookup; the paging wrapper in
                    // AyarlarController relies on this SELECT being a plain query it can nest.
                    case RehberEnum.Cari: return "SELECT CariKodu, CariIsim, CariTelefon FROM CariKarti";
                    case RehberEnum.Stok: return "SELECT StokKodu, StokAdi, OlcuBirim1 FROM StokKarti";
                    case RehberEnum.Plasiyer: return "SELECT PlasiyerKodu, PlasiyerAciklama FROM Plasiyer";
                    case RehberEnum.HesapPlani: return "SELECT HesapKodu, HesapAdi FROM HesapPlani";
                    // Catches Sube and any number outside the enum, so (RehberEnum)9 gets the
                    // branch query rather than an error.
                    default: return "SELECT SubeKodu, SubeAdi FROM Sube";
                }
            }
        }

        /// <summary>
        /// Opens a token made by CreateToken: "Sirket|Sube|KullaniciId|AdiSoyadi|Admin|PlasiyerKodu|
        /// KullaniciAdi|Sifre|Donem|Email[|bitiş]". On a bad or expired token security is null and
        /// message says why.
        /// </summary>
        public static bool TokenKontrol(string token, out string message, out SecurityModel security)
        {
            message = "";
            security = null;
            string[] alanlar;
            try
            {
                // The fields are split by position, so no field may itself contain '|' or every
                // later field shifts.
                alanlar = new Crypto(TokenKey).DecryptString(Base64UrlDecode(token)).Split('|');
            }
            catch (FormatException)
            {
                // Only FormatException is turned into an empty field list;
                // Convert.FromBase64String throws it on text that is not base64. Other failures
                // inside DecryptString still propagate to the caller.
                alanlar = new string[0];
            }
            // Fewer than ten fields, including the empty list from the catch, means the token was
            // not made by CreateToken.
            if (alanlar.Length < 10)
            {
                message = Resources.Resource.GecersizToken;
                return false;
            }
            // The optional eleventh field is an expiry; an empty one means no expiry. It is
            // compared with local time, so "2030-01-01 10:00" passes until that local moment.
            if (alanlar.Length > 10 && !string.IsNullOrEmpty(alanlar[10]) && DateTime.Parse(alanlar[10]) < DateTime.Now)
            {
                message = Resources.Resource.TokenTimeOut;
                return false;
            }
            // Convert.ToInt32 and Convert.ToBoolean throw on text that is not a number or
            // "True"/"False", so a decryptable but malformed token raises rather than returning
            // false.
            security = new SecurityModel
            {
                SirketKodu = Convert.ToInt32(alanlar[0]),
                SubeKodu = Convert.ToInt32(alanlar[1]),
                KullaniciId = Convert.ToInt32(alanlar[2]),
                AdiSoyadi = alanlar[3],
                Admin = Convert.ToBoolean(alanlar[4]),
                PlasiyerKodu = alanlar[5],
                KullaniciAdi = alanlar[6],
                Sifre = alanlar[7],
                Donem = Convert.ToInt32(alanlar[8]),
                Email = alanlar[9]
            };
            return true;
        }

        /// <summary>
        /// Awaitable form: on success error is "" and security is filled; on failure error holds
        /// the reason and security is null. The task is already completed.
        /// </summary>
        public static Task<TokenResponseModel> TokenKontrol(string token)
        {
            TokenKontrol(token, out string message, out SecurityModel security);
            return Task.FromResult(new TokenResponseModel { error = message, security = security });
        }

        /// <summary>
        /// The user's rights on one module (Modul.Child): the group's when the user has a group,
        /// else the user's own. Null when no right is recorded.
        /// </summary>
        public static YetkiModel KullaniciYetkiKontrol(int kullaniciId, string modul)
        {
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable ht = new Hashtable();
            ht["@KullaniciId"] = kullaniciId;
            ht["@Modul"] = modul;
            DataTable kullanici = db.GetDataTable("SELECT Grup FROM Kullanicilar WITH(NOLOCK) WHERE Id = @KullaniciId", ht);
            // A missing user row gives "" here, so the user's own rights table is queried below.
            string grup = kullanici.Rows.Count > 0 ? Convert.ToString(kullanici.Rows[0]["Grup"]) : "";

            string sql;
            if (!string.IsNullOrEmpty(grup))
            {
                // Grup holds the group id as text; when set, the group's rights replace the user's
                // own ones entirely.
                ht["@GrupId"] = Convert.ToInt32(grup);
                sql = @"select y.*, m.Child, m.ParentId from KullaniciGrupYetki y with(nolock)
                            inner join Modul m with(nolock) on y.ModulId = m.Id
                            where y.GrupId = @GrupId and m.Child = @Modul";
            }
            else
            {
                sql = @"select y.*, m.Child, m.ParentId from KullaniciYetki y with(nolock)
                            inner join Modul m with(nolock) on y.ModulId = m.Id
                            where y.KullaniciId = @KullaniciId and m.Child = @Modul";
            }
            DataTable yetki = db.GetDataTable(sql, ht);
            // Null tells callers that no right is recorded, which they must treat separately from
            // a row whose flags are all false.
            if (yetki.Rows.Count == 0)
            {
                return null;
            }
            // Only the first matching row is read if several exist for the module.
            DataRow r = yetki.Rows[0];
            return new YetkiModel
            {
                Id = Convert.ToInt32(r["Id"]),
                Child = Convert.ToString(r["Child"]),
                KullaniciId = kullaniciId,
                ModulId = Convert.ToInt32(r["ModulId"]),
                ParentId = Convert.ToInt32(r["ParentId"]),
                ReadIslem = Convert.ToBoolean(r["ReadIslem"]),
                InsertIslem = Convert.ToBoolean(r["InsertIslem"]),
                UpdateIslem = Convert.ToBoolean(r["UpdateIslem"]),
                DeleteIslem = Convert.ToBoolean(r["DeleteIslem"])
            };
        }

        #region E-fatura entegratörleri
        /// <summary>
        /// The session ticket of the last integrator login (GetELogoMethods, GetEFaturaMethods); ""
        /// when the login was refused.
        /// </summary>
        public static string Ticket { get; set; }

        /// <summary>
        /// The integrator's SOAP address: Web.config appSettings[key] (the integrator stand-in here).
        /// </summary>
        private static System.ServiceModel.EndpointAddress EntegratorAdresi(string key) =>
            new System.ServiceModel.EndpointAddress(ConfigurationManager.AppSettings[key]);

        /// <summary>
        /// Raises WCF's 65536-byte default reply limit to int.MaxValue so large integrator replies
        /// are not rejected.
        /// </summary>
        private static System.ServiceModel.BasicHttpBinding EntegratorBaglantisi() =>
            new System.ServiceModel.BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };

        public static eLogoTestService.ELogoClient GetELogoMethods(Models.Ayarlar.EFaturaParametre parametre)
        {
            var client = new eLogoTestService.ELogoClient(EntegratorBaglantisi(), EntegratorAdresi("ELogoAdresi"));
            // Each login overwrites the shared Ticket, so a later login by another caller replaces
            // this one's ticket.
            Ticket = client.Login(parametre.KullaniciAdi, parametre.Sifre);
            return client;
        }

        public static HizliBilisimTestService.HizliBilisimClient GetHizliBilisimMethods(Models.Ayarlar.EFaturaParametre parametre)
        {
            // No login is made here, so Ticket keeps whatever the last other login left.
            return new HizliBilisimTestService.HizliBilisimClient(EntegratorBaglantisi(), EntegratorAdresi("HizliBilisimAdresi"));
        }

        public static n11FaturamTestService.EFaturaClient GetEFaturaMethods(Models.Ayarlar.EFaturaParametre parametre)
        {
            var client = new n11FaturamTestService.EFaturaClient(EntegratorBaglantisi(), EntegratorAdresi("EFaturaAdresi"));
            Ticket = client.Login(parametre.KullaniciAdi, parametre.Sifre);
            return client;
        }
        #endregion

        public static string ToSifrele(string metin)
        {
            // A new Crypto is built per call from SifreKey; ToSifreCoz reverses it only under the
            // same key.
            return new Crypto(SifreKey).EncryptString(metin);
        }

        public static string ToSifreCoz(string metin)
        {
            return new Crypto(SifreKey).DecryptString(metin);
        }

        public static string Base64UrlEncode(string metin)
        {
            // Standard base64 made URL-safe: "+" and "/" become "-" and "_" and padding is
            // dropped, e.g. "ab" gives "YWI=" then "YWI".
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(metin)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static string Base64UrlDecode(string metin)
        {
            string base64 = metin.Replace('-', '+').Replace('_', '/');
            // Restores padding to a multiple of four: a 3-character body gets (4 - 3) % 4 = 1 "=",
            // a 4-character body gets 0.
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=')));
        }

        public static bool IsEmailValid(string email)
        {
            try
            {
                return new System.Net.Mail.MailAddress(email).Address == email;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Six-digit one-time code.
        /// </summary>
        public static string CreateSecurtiyCode()
        {
            byte[] bytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            // Four random bytes give an unsigned value up to 4294967295; modulo 1000000 keeps six
            // digits and D6 pads with zeros, so 42 becomes "000042".
            return (BitConverter.ToUInt32(bytes, 0) % 1000000).ToString("D6");
        }

        /// <summary>
        /// Sends an HTML mail through the SMTP server of Web.config (system.net/mailSettings); a
        /// base64 PNG, when given, goes inline as cid:qrimage.
        /// </summary>
        public static bool SendEmail(string to, string subject, string htmlBody, string inlinePngBase64)
        {
            try
            {
                // The section is read on each call, so the sender address and server come from the
                // current configuration.
                var smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                var message = new MimeMessage();
                message.From.Add(MailboxAddress.Parse(smtp.From));
                message.To.Add(MailboxAddress.Parse(to));
                message.Subject = subject;
                var builder = new BodyBuilder { HtmlBody = htmlBody };
                if (!string.IsNullOrEmpty(inlinePngBase64))
                {
                    var image = builder.LinkedResources.Add("qrimage.png", Convert.FromBase64String(inlinePngBase64));
                    // The Content-Id lets the HTML body show the image through an img tag whose
                    // src is "cid:qrimage".
                    image.ContentId = "qrimage";
                }
                message.Body = builder.ToMessageBody();
                using (var client = new SmtpClient())
                {
                    // With EnableSsl, MailKit chooses SSL or STARTTLS from the port and server;
                    // otherwise the connection stays unencrypted.
                    client.Connect(smtp.Network.Host, smtp.Network.Port, smtp.Network.EnableSsl ? SecureSocketOptions.Auto : SecureSocketOptions.None);
                    // Authentication is skipped when no user name is configured, for servers that
                    // accept anonymous relay.
                    if (!string.IsNullOrEmpty(smtp.Network.UserName))
                    {
                        client.Authenticate(smtp.Network.UserName, smtp.Network.Password);
                    }
                    client.Send(message);
                    client.Disconnect(true);
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure, from a malformed address to a refused connection, becomes false;
                // the cause is not passed to the caller.
                return false;
            }
        }

        /// <summary>
        /// Whether a report column holds numbers (the report then sums it).
        /// </summary>
        public static bool IsNumeric(DataColumn column)
        {
            // The type code of the column's data type decides; every integer, floating and decimal
            // type counts, while string, DateTime and Boolean columns do not, so the report does
            // not total them.
            switch (Type.GetTypeCode(column.DataType))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }
}
