// Stand-in for the Google.Authenticator NuGet package, which the registry here does not serve.
// Only the members KernelController calls; the TOTP and Base32 work is Otp.NET's, the QR image
// QRCoder's.
using OtpNet;
using QRCoder;
using System;

namespace Google.Authenticator
{
    public class SetupCode
    {
        /// <summary>
        /// data:image/png;base64 URI of the QR code holding the otpauth:// key URI.
        /// </summary>
        public string QrCodeSetupImageUrl { get; set; }
    }

    public static class Base32Encoding
    {
        public static string ToString(byte[] input) => OtpNet.Base32Encoding.ToString(input);
    }

    public class TwoFactorAuthenticator
    {
        private const int Adim = 30;

        public SetupCode GenerateSetupCode(string issuer, string accountTitle, string accountSecretKey, bool secretIsBase32, int qrPixelsPerModule)
        {
            string secret = secretIsBase32 ? accountSecretKey : OtpNet.Base32Encoding.ToString(System.Text.Encoding.UTF8.GetBytes(accountSecretKey));
            string uri = $"otpauth://totp/{Uri.EscapeDataString(issuer)}:{Uri.EscapeDataString(accountTitle)}?secret={secret.TrimEnd('=')}&issuer={Uri.EscapeDataString(issuer)}";
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(uri, QRCodeGenerator.ECCLevel.Q))
            {
                byte[] png = new PngByteQRCode(data).GetGraphic(qrPixelsPerModule);
                return new SetupCode { QrCodeSetupImageUrl = "data:image/png;base64," + Convert.ToBase64String(png) };
            }
        }

        /// <summary>
        /// True when the pin is the code of the current 30 s step, or of a step within the
        /// tolerance before or after it.
        /// </summary>
        public bool ValidateTwoFactorPIN(string accountSecretKey, string twoFactorCodeFromClient, TimeSpan timeTolerance, bool secretIsBase32)
        {
            byte[] key = secretIsBase32 ? OtpNet.Base32Encoding.ToBytes(accountSecretKey) : System.Text.Encoding.UTF8.GetBytes(accountSecretKey);
            int adimlar = (int)Math.Ceiling(timeTolerance.TotalSeconds / Adim);
            return new Totp(key, Adim).VerifyTotp(twoFactorCodeFromClient, out _, new VerificationWindow(adimlar, adimlar));
        }
    }
}
