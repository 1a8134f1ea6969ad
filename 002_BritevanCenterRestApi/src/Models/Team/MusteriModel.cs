/*
 * Holds one Musteri record: code, name, group, address and location strings, contact details, and
 * the IsOrtagiKodu and IsOrtagiAdi of its linked Isortagi, copied as plain strings rather than a
 * reference to IsortagiDTO.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Team
{
    public class MusteriModel
    {
        public string Kod { get; set; }
        public string Adi { get; set; }
        public string Grup { get; set; }
        public string Adres { get; set; }
        public string Sehir { get; set; }
        public string Ilce { get; set; }
        public string Telefon { get; set; }
        public string EPosta { get; set; }
        public string Yetkili { get; set; }
        public string YetkiliTelefon { get; set; }
        public string IsOrtagiKodu { get; set; }
        public string IsOrtagiAdi { get; set; }

    }
}
