/*
 * Holds one set of EFatura parameters tied to a company through SirketKodu: connection values
 * (Entegrator, KisaKod, KullaniciAdi, Sifre), on/off switches for EFatura, EArsiv and EIrsaliye
 * with their series strings, and a run of boolean options. Every member is an auto-property with
 * no validation attribute, so nothing here checks lengths or required values.
 */
using System;


namespace Britevan.Center.RestApi.Models.Ayarlar
{
    public class EFaturaParametre
    {
        public int Id { get; set; }
        public int SirketKodu { get; set; }
        public string Entegrator { get; set; }
        public string KisaKod { get; set; }
        public string KullaniciAdi { get; set; }
        public string Sifre { get; set; }
        public bool EFatura { get; set; }
        public bool EArsiv { get; set; }
        public string EFaturaSeri { get; set; }
        public string EArsivSeri { get; set; }
        public string EArsivInternetSeri { get; set; }
        public bool Test { get; set; }
        public bool Aciklama1 { get; set; }
        public bool Aciklama2 { get; set; }
        public bool Aciklama3 { get; set; }
        public bool Aciklama4 { get; set; }
        public bool Aciklama5 { get; set; }
        public bool Aciklama6 { get; set; }
        public bool Aciklama7 { get; set; }
        public bool Aciklama8 { get; set; }
        public bool Aciklama9 { get; set; }
        public bool Aciklama10 { get; set; }
        public bool Plasiyer { get; set; }
        public bool UrunSeri { get; set; }
        public bool TahsilatBilgisi { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from any real time and means no value has been
        /// recorded.
        /// </summary>
        public DateTime? SonMukellefGuncelZaman { get; set; }
        public bool MukellefGuncellemeCalisiyor { get; set; }
        /// <summary>
        /// These three are ints, not strings or flags, so an unset one reads as 0.
        /// </summary>
        public int KamuIbanBilgiAlani { get; set; }
        public int KamuOdemeKoduAlani { get; set; }
        public int KamuOdemeAciklamaAlani { get; set; }
        public bool EIrsaliye { get; set; }
        public string EIrsaliyeSeri { get; set; }
        public bool EIrsaliyeFiyatGonderilsin { get; set; }
        public bool KurBilgisi { get; set; }

    }
}
