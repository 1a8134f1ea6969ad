/*
 * Plain data holder for three strings: GrupKodu, Anahtar and Deger.
 */
namespace Britevan.Center.RestApi.Models.Ayarlar
{
    public class OzelParametreDTO
    {
        public string GrupKodu { get; set; }
        public string Anahtar { get; set; }
        public string Deger { get; set; }
    }
}
