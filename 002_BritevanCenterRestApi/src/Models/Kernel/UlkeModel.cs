/*
 * Holds four unvalidated strings, UlkeKodu, UlkeAdi, UlkeTelKodu and UlkeDilKodu; any of them may
 * be null.
 */
namespace Britevan.Center.RestApi.Models.Kernel
{
    public class UlkeModel
    {
        public string UlkeKodu { get; set; }

        public string UlkeAdi { get; set; }

        public string UlkeTelKodu { get; set; }

        public string UlkeDilKodu { get; set; }
    }
}
