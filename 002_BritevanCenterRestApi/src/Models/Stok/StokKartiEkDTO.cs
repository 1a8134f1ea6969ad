/*
 * Carries extra fields tied to a StokKodu: nine string fields, nine double fields, and the GTIP
 * and Mensei strings. There are no validation attributes, so nulls and strings of any length are
 * accepted at binding.
 */
namespace Britevan.Center.RestApi.Models.Stok
{
    public class StokKartiEkDTO
    {
        public string StokKodu { get; set; }
        public string KullaniciTanimliAlfaSaha1 { get; set; }
        public string KullaniciTanimliAlfaSaha2 { get; set; }
        public string KullaniciTanimliAlfaSaha3 { get; set; }
        public string KullaniciTanimliAlfaSaha4 { get; set; }
        public string KullaniciTanimliAlfaSaha5 { get; set; }
        public string KullaniciTanimliAlfaSaha6 { get; set; }
        public string KullaniciTanimliAlfaSaha7 { get; set; }
        public string KullaniciTanimliAlfaSaha8 { get; set; }
        public string KullaniciTanimliAlfaSaha9 { get; set; }
        /// <summary>
        /// The numeric fields are double, so an omitted value reads as 0, which cannot be told
        /// apart from a sent 0. Decimal fractions such as 0.1 are stored as binary approximations.
        /// </summary>
        public double KullaniciTanimliNumericSaha1 { get; set; }
        public double KullaniciTanimliNumericSaha2 { get; set; }
        public double KullaniciTanimliNumericSaha3 { get; set; }
        public double KullaniciTanimliNumericSaha4 { get; set; }
        public double KullaniciTanimliNumericSaha5 { get; set; }
        public double KullaniciTanimliNumericSaha6 { get; set; }
        public double KullaniciTanimliNumericSaha7 { get; set; }
        public double KullaniciTanimliNumericSaha8 { get; set; }
        public double KullaniciTanimliNumericSaha9 { get; set; }
        public string GTIP { get; set; }
        public string Mensei { get; set; }
    }
}
