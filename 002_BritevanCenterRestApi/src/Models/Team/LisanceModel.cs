/*
 * Holds LisansSahibi, LisansKey and SonOnayliVersiyon with its VersiyonGecerlilikZamani, a
 * KullaniciSayisi count, and ten boolean feature flags that default to false.
 */
using System;

namespace Britevan.Center.RestApi.Models.Team
{
    public class LisanceModel
    {
        public string LisansSahibi { get; set; }
        public string SonOnayliVersiyon { get; set; }
        /// <summary>
        /// VersiyonGecerlilikZamani is non-nullable, so an absent value reads as DateTime.MinValue.
        /// </summary>
        public DateTime VersiyonGecerlilikZamani { get; set; }
        public string LisansKey { get; set; }
        public int KullaniciSayisi { get; set; }
        public bool EFaturaEArsiv { get; set; }
        public bool HizliSatis { get; set; }
        public bool PosEntegrasyon { get; set; }
        public bool MobilApp { get; set; }
        public bool TaksitliSatis { get; set; }
        public bool WebServis { get; set; }
        public bool PridetecPro { get; set; }
        public bool Connect { get; set; }
        public bool Restoran { get; set; }
        public bool OzelApp { get; set; }
    }
}
