/*
 * Holds one Isortagi row: code, name, city, contact strings and a MusteriSayisi int that is a
 * plain value set by whoever fills the object.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Team
{
    public class IsortagiDTO
    {
        public string Kod { get; set; }
        public string Adi { get; set; }
        public string Sehir { get; set; }
        public string Telefon { get; set; }
        public string EPosta { get; set; }
        public string Yetkili { get; set; }
        public string YetkiliTelefon { get; set; }
        public int MusteriSayisi { get; set; }
    }
}
