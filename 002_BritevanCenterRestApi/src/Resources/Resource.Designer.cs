namespace Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Web.Application.StronglyTypedResourceProxyBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resource {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resources.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AccessCodeYaratilamadi {
            get {
                return ResourceManager.GetString("AccessCodeYaratilamadi", resourceCulture);
            }
        }
        
        internal static string AktifDonemKontrol {
            get {
                return ResourceManager.GetString("AktifDonemKontrol", resourceCulture);
            }
        }
        
        internal static string AlacakliKodBos {
            get {
                return ResourceManager.GetString("AlacakliKodBos", resourceCulture);
            }
        }
        
        internal static string AppleDogrulamaBasarisiz {
            get {
                return ResourceManager.GetString("AppleDogrulamaBasarisiz", resourceCulture);
            }
        }
        
        internal static string BankaGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("BankaGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string BankaGuncellemeYetkisiYok {
            get {
                return ResourceManager.GetString("BankaGuncellemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string BankaKoduBulunamadi {
            get {
                return ResourceManager.GetString("BankaKoduBulunamadi", resourceCulture);
            }
        }
        
        internal static string BankaSilmeYetkisiYok {
            get {
                return ResourceManager.GetString("BankaSilmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string BankaSubeGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("BankaSubeGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string BankaSubeGuncellemeYetkisiYok {
            get {
                return ResourceManager.GetString("BankaSubeGuncellemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string BankaSubeSilmeYetkisiYok {
            get {
                return ResourceManager.GetString("BankaSubeSilmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string BankaSubeTanimlamaYetkisiYok {
            get {
                return ResourceManager.GetString("BankaSubeTanimlamaYetkisiYok", resourceCulture);
            }
        }
        
        internal static string BankaTanimlamaYetkisiYok {
            get {
                return ResourceManager.GetString("BankaTanimlamaYetkisiYok", resourceCulture);
            }
        }
        
        internal static string BaziSiparislerBulunamadi {
            get {
                return ResourceManager.GetString("BaziSiparislerBulunamadi", resourceCulture);
            }
        }
        
        internal static string BirdenFazlaTanimliSirketKodu {
            get {
                return ResourceManager.GetString("BirdenFazlaTanimliSirketKodu", resourceCulture);
            }
        }
        
        internal static string BirdenFazlaTanimliSubeKodu {
            get {
                return ResourceManager.GetString("BirdenFazlaTanimliSubeKodu", resourceCulture);
            }
        }
        
        internal static string CariGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("CariGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string CariKoduBulunamadi {
            get {
                return ResourceManager.GetString("CariKoduBulunamadi", resourceCulture);
            }
        }
        
        internal static string ConnectApiAyarlarıGoruntuleYetkiYok {
            get {
                return ResourceManager.GetString("ConnectApiAyarlarıGoruntuleYetkiYok", resourceCulture);
            }
        }
        
        internal static string ConnectApiAyarlarıGuncellemeYetkiYok {
            get {
                return ResourceManager.GetString("ConnectApiAyarlarıGuncellemeYetkiYok", resourceCulture);
            }
        }
        
        internal static string ConnectApiAyarlarıKaydetYetkiYok {
            get {
                return ResourceManager.GetString("ConnectApiAyarlarıKaydetYetkiYok", resourceCulture);
            }
        }
        
        internal static string ConnectApiAyarlarıSilmeYetkiYok {
            get {
                return ResourceManager.GetString("ConnectApiAyarlarıSilmeYetkiYok", resourceCulture);
            }
        }
        
        internal static string ConnectSiparisGoruntulemeYetkiYok {
            get {
                return ResourceManager.GetString("ConnectSiparisGoruntulemeYetkiYok", resourceCulture);
            }
        }
        
        internal static string DatDetayListeYetkisizİslem {
            get {
                return ResourceManager.GetString("DatDetayListeYetkisizİslem", resourceCulture);
            }
        }
        
        internal static string DepoGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("DepoGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string DepoKoduBulunamadi {
            get {
                return ResourceManager.GetString("DepoKoduBulunamadi", resourceCulture);
            }
        }
        
        internal static string DepoKoduGirilmeyenKayitlarVar {
            get {
                return ResourceManager.GetString("DepoKoduGirilmeyenKayitlarVar", resourceCulture);
            }
        }
        
        internal static string DepoSiparisPaketEkleBasarili {
            get {
                return ResourceManager.GetString("DepoSiparisPaketEkleBasarili", resourceCulture);
            }
        }
        
        internal static string DepoSiparisPaketEkleBasarisiz {
            get {
                return ResourceManager.GetString("DepoSiparisPaketEkleBasarisiz", resourceCulture);
            }
        }
        
        internal static string DepoSiparisPaketEkleStokBulunamadi {
            get {
                return ResourceManager.GetString("DepoSiparisPaketEkleStokBulunamadi", resourceCulture);
            }
        }
        
        internal static string DonemAktifDegil {
            get {
                return ResourceManager.GetString("DonemAktifDegil", resourceCulture);
            }
        }
        
        internal static string DonemBulunamadi {
            get {
                return ResourceManager.GetString("DonemBulunamadi", resourceCulture);
            }
        }
        
        internal static string DosyaBulunamadi {
            get {
                return ResourceManager.GetString("DosyaBulunamadi", resourceCulture);
            }
        }
        
        internal static string DosyaOncedenYuklenmis {
            get {
                return ResourceManager.GetString("DosyaOncedenYuklenmis", resourceCulture);
            }
        }
        
        internal static string DovizBulunamadi {
            get {
                return ResourceManager.GetString("DovizBulunamadi", resourceCulture);
            }
        }
        
        internal static string DovizGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("DovizGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string DurumGüncellerkenHata {
            get {
                return ResourceManager.GetString("DurumGüncellerkenHata", resourceCulture);
            }
        }
        
        internal static string DuzeltmeBasarili {
            get {
                return ResourceManager.GetString("DuzeltmeBasarili", resourceCulture);
            }
        }
        
        internal static string DuzeltmeBeklenmeyenHata {
            get {
                return ResourceManager.GetString("DuzeltmeBeklenmeyenHata", resourceCulture);
            }
        }
        
        internal static string DuzeltmeYapilamadi {
            get {
                return ResourceManager.GetString("DuzeltmeYapilamadi", resourceCulture);
            }
        }
        
        internal static string EBelgeAciklamaSil {
            get {
                return ResourceManager.GetString("EBelgeAciklamaSil", resourceCulture);
            }
        }
        
        internal static string EskiSifreYanlis {
            get {
                return ResourceManager.GetString("EskiSifreYanlis", resourceCulture);
            }
        }
        
        internal static string ExcelFiyatEslesmiyor {
            get {
                return ResourceManager.GetString("ExcelFiyatEslesmiyor", resourceCulture);
            }
        }
        
        internal static string FiyatGorGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("FiyatGorGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string FiyatKoduGirilmeli {
            get {
                return ResourceManager.GetString("FiyatKoduGirilmeli", resourceCulture);
            }
        }
        
        internal static string GecersizAccess {
            get {
                return ResourceManager.GetString("GecersizAccess", resourceCulture);
            }
        }
        
        internal static string GecersizEposta {
            get {
                return ResourceManager.GetString("GecersizEposta", resourceCulture);
            }
        }
        
        internal static string GecersizFiyat {
            get {
                return ResourceManager.GetString("GecersizFiyat", resourceCulture);
            }
        }
        
        internal static string GecersizToken {
            get {
                return ResourceManager.GetString("GecersizToken", resourceCulture);
            }
        }
        
        internal static string GenelParametreBulunamadi {
            get {
                return ResourceManager.GetString("GenelParametreBulunamadi", resourceCulture);
            }
        }
        
        internal static string GiderKartiBulunamadi {
            get {
                return ResourceManager.GetString("GiderKartiBulunamadi", resourceCulture);
            }
        }
        
        internal static string GiderKodBos {
            get {
                return ResourceManager.GetString("GiderKodBos", resourceCulture);
            }
        }
        
        internal static string GirisBasarili {
            get {
                return ResourceManager.GetString("GirisBasarili", resourceCulture);
            }
        }
        
        internal static string GirisKodu {
            get {
                return ResourceManager.GetString("GirisKodu", resourceCulture);
            }
        }
        
        internal static string GirisKoduGonderildi {
            get {
                return ResourceManager.GetString("GirisKoduGonderildi", resourceCulture);
            }
        }
        
        internal static string GoogleDogrulamaBasarisiz {
            get {
                return ResourceManager.GetString("GoogleDogrulamaBasarisiz", resourceCulture);
            }
        }
        
        internal static string GrupKoduBulunamadi {
            get {
                return ResourceManager.GetString("GrupKoduBulunamadi", resourceCulture);
            }
        }
        
        internal static string Hata {
            get {
                return ResourceManager.GetString("Hata", resourceCulture);
            }
        }
        
        internal static string HataliKullaniciSifre {
            get {
                return ResourceManager.GetString("HataliKullaniciSifre", resourceCulture);
            }
        }
        
        internal static string HataliKullaniciSifreTekrarDene {
            get {
                return ResourceManager.GetString("HataliKullaniciSifreTekrarDene", resourceCulture);
            }
        }
        
        internal static string HesapKayitDovizTipGerekli {
            get {
                return ResourceManager.GetString("HesapKayitDovizTipGerekli", resourceCulture);
            }
        }
        
        internal static string KargoEtiketBasBelgeBulunamadi {
            get {
                return ResourceManager.GetString("KargoEtiketBasBelgeBulunamadi", resourceCulture);
            }
        }
        
        internal static string KargoEtiketBasGönderildi {
            get {
                return ResourceManager.GetString("KargoEtiketBasGönderildi", resourceCulture);
            }
        }
        
        internal static string KasaKayitDovizTipiGerekli {
            get {
                return ResourceManager.GetString("KasaKayitDovizTipiGerekli", resourceCulture);
            }
        }
        
        internal static string KayitBasarili {
            get {
                return ResourceManager.GetString("KayitBasarili", resourceCulture);
            }
        }
        
        internal static string KayitBeklenmeyenHata {
            get {
                return ResourceManager.GetString("KayitBeklenmeyenHata", resourceCulture);
            }
        }
        
        internal static string KayitYapilamadi {
            get {
                return ResourceManager.GetString("KayitYapilamadi", resourceCulture);
            }
        }
        
        internal static string KodZatenVar {
            get {
                return ResourceManager.GetString("KodZatenVar", resourceCulture);
            }
        }
        
        internal static string KullaniciAlisParametreKaydetYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciAlisParametreKaydetYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciAlisParametreOkuYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciAlisParametreOkuYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciBiletParametreKaydetYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciBiletParametreKaydetYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciBiletParametreleriOku {
            get {
                return ResourceManager.GetString("KullaniciBiletParametreleriOku", resourceCulture);
            }
        }
        
        internal static string KullaniciDepoFaturaOlusturYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciDepoFaturaOlusturYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciDepoSiparisPaketDetayGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("KullaniciDepoSiparisPaketDetayGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciDepoSiparisPaketIcerikSilmeYetkisiYok {
            get {
                return ResourceManager.GetString("KullaniciDepoSiparisPaketIcerikSilmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciDepoSiparisPaketSilmeYetkisiYok {
            get {
                return ResourceManager.GetString("KullaniciDepoSiparisPaketSilmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciDepoSiparisToplamaDetayGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("KullaniciDepoSiparisToplamaDetayGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciDepoSiparisToplamaYetkisiYok {
            get {
                return ResourceManager.GetString("KullaniciDepoSiparisToplamaYetkisiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciEFaturaKaydetmeYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciEFaturaKaydetmeYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciEFaturaOkumaYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciEFaturaOkumaYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciEFaturaSilmeYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciEFaturaSilmeYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciExcelKolonlariGetirmeYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciExcelKolonlariGetirmeYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciGenelParametreOkuYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciGenelParametreOkuYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciGiderFisiKaydetYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciGiderFisiKaydetYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciGiderFisiListeGoruntulemeYok {
            get {
                return ResourceManager.GetString("KullaniciGiderFisiListeGoruntulemeYok", resourceCulture);
            }
        }
        
        internal static string KullaniciGiderFisiSilYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciGiderFisiSilYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciMagazaParametreKaydetYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciMagazaParametreKaydetYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciMusteriEkraniKaydetYetkisiYok {
            get {
                return ResourceManager.GetString("KullaniciMusteriEkraniKaydetYetkisiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciMusteriEkraniOku {
            get {
                return ResourceManager.GetString("KullaniciMusteriEkraniOku", resourceCulture);
            }
        }
        
        internal static string KullanicininKolonGetirmeYetkiYok {
            get {
                return ResourceManager.GetString("KullanicininKolonGetirmeYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullanicininMagazaParametreOkumaYetkiYok {
            get {
                return ResourceManager.GetString("KullanicininMagazaParametreOkumaYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullanicininMuhasebeParametreKaydetmeYetkiYok {
            get {
                return ResourceManager.GetString("KullanicininMuhasebeParametreKaydetmeYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullanicininMuhasebeParametreOkuYetkiYok {
            get {
                return ResourceManager.GetString("KullanicininMuhasebeParametreOkuYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullanicininOzelParametreOkumaYetkiYok {
            get {
                return ResourceManager.GetString("KullanicininOzelParametreOkumaYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullanicininRehberKaydetYetkiYok {
            get {
                return ResourceManager.GetString("KullanicininRehberKaydetYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullanicininRestoranParametreKaydetYetkiYok {
            get {
                return ResourceManager.GetString("KullanicininRestoranParametreKaydetYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullanicininRestoranParametreOkumaYetkiYok {
            get {
                return ResourceManager.GetString("KullanicininRestoranParametreOkumaYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullanicininYazarKasaParametreKaydetYetkiYok {
            get {
                return ResourceManager.GetString("KullanicininYazarKasaParametreKaydetYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullanicininYazarKasaParametreOkumaYetkiYok {
            get {
                return ResourceManager.GetString("KullanicininYazarKasaParametreOkumaYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciOzelParametreKaydetYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciOzelParametreKaydetYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciOzelParametreSilmeYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciOzelParametreSilmeYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciSatisParametreKaydetYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciSatisParametreKaydetYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciTabloGetirYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciTabloGetirYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciUretimParametreKaydetYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciUretimParametreKaydetYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciUretimParametreOkumaYetkiYok {
            get {
                return ResourceManager.GetString("KullaniciUretimParametreOkumaYetkiYok", resourceCulture);
            }
        }
        
        internal static string KullaniciYetkiBulunamadi {
            get {
                return ResourceManager.GetString("KullaniciYetkiBulunamadi", resourceCulture);
            }
        }
        
        internal static string KullanilmisSayimKodu {
            get {
                return ResourceManager.GetString("KullanilmisSayimKodu", resourceCulture);
            }
        }
        
        internal static string KurGetirBasarisiz {
            get {
                return ResourceManager.GetString("KurGetirBasarisiz", resourceCulture);
            }
        }
        
        internal static string KurGetirDövizGüncellemeHata {
            get {
                return ResourceManager.GetString("KurGetirDövizGüncellemeHata", resourceCulture);
            }
        }
        
        internal static string KurGetirTcmbHata {
            get {
                return ResourceManager.GetString("KurGetirTcmbHata", resourceCulture);
            }
        }
        
        internal static string LoginError {
            get {
                return ResourceManager.GetString("LoginError", resourceCulture);
            }
        }
        
        internal static string MailGonderilemedi {
            get {
                return ResourceManager.GetString("MailGonderilemedi", resourceCulture);
            }
        }
        
        internal static string MiktarSeriUyusmuyor {
            get {
                return ResourceManager.GetString("MiktarSeriUyusmuyor", resourceCulture);
            }
        }
        
        internal static string ModelHata {
            get {
                return ResourceManager.GetString("ModelHata", resourceCulture);
            }
        }
        
        internal static string MuhasebelesmisBelgeSilinemez {
            get {
                return ResourceManager.GetString("MuhasebelesmisBelgeSilinemez", resourceCulture);
            }
        }
        
        internal static string ÖlcüBirimHata {
            get {
                return ResourceManager.GetString("ÖlcüBirimHata", resourceCulture);
            }
        }
        
        internal static string ÖzelParemetreBulunamadı {
            get {
                return ResourceManager.GetString("ÖzelParemetreBulunamadı", resourceCulture);
            }
        }
        
        internal static string PaketlemeBitirEksikÜrün {
            get {
                return ResourceManager.GetString("PaketlemeBitirEksikÜrün", resourceCulture);
            }
        }
        
        internal static string PaketlemeBitirİslemTamam {
            get {
                return ResourceManager.GetString("PaketlemeBitirİslemTamam", resourceCulture);
            }
        }
        
        internal static string PaketlemeİslemiBasarisiz {
            get {
                return ResourceManager.GetString("PaketlemeİslemiBasarisiz", resourceCulture);
            }
        }
        
        internal static string PaketlemeİslemiSiparisBulunamadi {
            get {
                return ResourceManager.GetString("PaketlemeİslemiSiparisBulunamadi", resourceCulture);
            }
        }
        
        internal static string PdfDosyaKaydiYapilamadi {
            get {
                return ResourceManager.GetString("PdfDosyaKaydiYapilamadi", resourceCulture);
            }
        }
        
        internal static string PdfDosyaOlusturuldu {
            get {
                return ResourceManager.GetString("PdfDosyaOlusturuldu", resourceCulture);
            }
        }
        
        internal static string PlasiyerGuncellemeYetkisiYok {
            get {
                return ResourceManager.GetString("PlasiyerGuncellemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string PlasiyerKaydetmeYetkisiYok {
            get {
                return ResourceManager.GetString("PlasiyerKaydetmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string PlasiyerKoduBosGecilemez {
            get {
                return ResourceManager.GetString("PlasiyerKoduBosGecilemez", resourceCulture);
            }
        }
        
        internal static string PlasiyerKoduBulunamadi {
            get {
                return ResourceManager.GetString("PlasiyerKoduBulunamadi", resourceCulture);
            }
        }
        
        internal static string ProjeKodBosGecilemez {
            get {
                return ResourceManager.GetString("ProjeKodBosGecilemez", resourceCulture);
            }
        }
        
        internal static string ProjeKodBulunamadi {
            get {
                return ResourceManager.GetString("ProjeKodBulunamadi", resourceCulture);
            }
        }
        
        internal static string RaporGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("RaporGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string SayimGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("SayimGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string SayimKaydetmeYetkisiYok {
            get {
                return ResourceManager.GetString("SayimKaydetmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string SayimKayitBasarili {
            get {
                return ResourceManager.GetString("SayimKayitBasarili", resourceCulture);
            }
        }
        
        internal static string SayimKayitBasarisiz {
            get {
                return ResourceManager.GetString("SayimKayitBasarisiz", resourceCulture);
            }
        }
        
        internal static string SayimKoduGirilmeli {
            get {
                return ResourceManager.GetString("SayimKoduGirilmeli", resourceCulture);
            }
        }
        
        internal static string SeriGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("SeriGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string ServisAyniIsımSahip {
            get {
                return ResourceManager.GetString("ServisAyniIsımSahip", resourceCulture);
            }
        }
        
        internal static string ServisDurumBulunamadi {
            get {
                return ResourceManager.GetString("ServisDurumBulunamadi", resourceCulture);
            }
        }
        
        internal static string ServisDurumuTanimlamaYetkisiYok {
            get {
                return ResourceManager.GetString("ServisDurumuTanimlamaYetkisiYok", resourceCulture);
            }
        }
        
        internal static string SifreDegisti {
            get {
                return ResourceManager.GetString("SifreDegisti", resourceCulture);
            }
        }
        
        internal static string SilmeBasarili {
            get {
                return ResourceManager.GetString("SilmeBasarili", resourceCulture);
            }
        }
        
        internal static string SilmeBeklenmeyenHata {
            get {
                return ResourceManager.GetString("SilmeBeklenmeyenHata", resourceCulture);
            }
        }
        
        internal static string SilmeYapilamadi {
            get {
                return ResourceManager.GetString("SilmeYapilamadi", resourceCulture);
            }
        }
        
        internal static string SiparisBasariylaKaydedildi {
            get {
                return ResourceManager.GetString("SiparisBasariylaKaydedildi", resourceCulture);
            }
        }
        
        internal static string SiparisFaturalandirOlusturulmusFatura {
            get {
                return ResourceManager.GetString("SiparisFaturalandirOlusturulmusFatura", resourceCulture);
            }
        }
        
        internal static string SiparisFaturalandirToplamaListesiYok {
            get {
                return ResourceManager.GetString("SiparisFaturalandirToplamaListesiYok", resourceCulture);
            }
        }
        
        internal static string SiparisKaydetmeBasarisiz {
            get {
                return ResourceManager.GetString("SiparisKaydetmeBasarisiz", resourceCulture);
            }
        }
        
        internal static string SiparislerinDurumuGüncellemeBasarili {
            get {
                return ResourceManager.GetString("SiparislerinDurumuGüncellemeBasarili", resourceCulture);
            }
        }
        
        internal static string SiparislerPaketUrunlerEkleÜrünSiparisAitDegil {
            get {
                return ResourceManager.GetString("SiparislerPaketUrunlerEkleÜrünSiparisAitDegil", resourceCulture);
            }
        }
        
        internal static string SiparisPaketUrunEkleİslemBasarisiz {
            get {
                return ResourceManager.GetString("SiparisPaketUrunEkleİslemBasarisiz", resourceCulture);
            }
        }
        
        internal static string SiparisPaketUrunlerEkleBasarili {
            get {
                return ResourceManager.GetString("SiparisPaketUrunlerEkleBasarili", resourceCulture);
            }
        }
        
        internal static string SiparisPaketUrunlerEkleMiktarAsim {
            get {
                return ResourceManager.GetString("SiparisPaketUrunlerEkleMiktarAsim", resourceCulture);
            }
        }
        
        internal static string SiradakiNumara {
            get {
                return ResourceManager.GetString("SiradakiNumara", resourceCulture);
            }
        }
        
        internal static string SirketAktifDegil {
            get {
                return ResourceManager.GetString("SirketAktifDegil", resourceCulture);
            }
        }
        
        internal static string SirketBulunamadi {
            get {
                return ResourceManager.GetString("SirketBulunamadi", resourceCulture);
            }
        }
        
        internal static string SirketKoduBelirt {
            get {
                return ResourceManager.GetString("SirketKoduBelirt", resourceCulture);
            }
        }
        
        internal static string StokDuzeltmeYetkisiYok {
            get {
                return ResourceManager.GetString("StokDuzeltmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("StokGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokGrupKoduDuzeltmeYetkisiYok {
            get {
                return ResourceManager.GetString("StokGrupKoduDuzeltmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokGrupKoduGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("StokGrupKoduGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokGrupKoduKaydetmeYetkisiYok {
            get {
                return ResourceManager.GetString("StokGrupKoduKaydetmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokGrupKoduSilmeYetkisiYok {
            get {
                return ResourceManager.GetString("StokGrupKoduSilmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokHareketKaydetmeYetkisiYok {
            get {
                return ResourceManager.GetString("StokHareketKaydetmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokKaydetmeYetkisiYok {
            get {
                return ResourceManager.GetString("StokKaydetmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokKoduBulunamadi {
            get {
                return ResourceManager.GetString("StokKoduBulunamadi", resourceCulture);
            }
        }
        
        internal static string StokRaporKod1GoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("StokRaporKod1GoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokRaporKod2GoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("StokRaporKod2GoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokRaporKod3GoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("StokRaporKod3GoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokRaporKod4GoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("StokRaporKod4GoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokRaporKod5GoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("StokRaporKod5GoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokResimBulunamadi {
            get {
                return ResourceManager.GetString("StokResimBulunamadi", resourceCulture);
            }
        }
        
        internal static string StokResimGoruntulemeYetkisiYok {
            get {
                return ResourceManager.GetString("StokResimGoruntulemeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokResimKaydetmeYetkisiYok {
            get {
                return ResourceManager.GetString("StokResimKaydetmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokResimSilmeYetkisiYok {
            get {
                return ResourceManager.GetString("StokResimSilmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string StokSilmeYetkisiYok {
            get {
                return ResourceManager.GetString("StokSilmeYetkisiYok", resourceCulture);
            }
        }
        
        internal static string SubeAktifDegil {
            get {
                return ResourceManager.GetString("SubeAktifDegil", resourceCulture);
            }
        }
        
        internal static string SubeBulunamadi {
            get {
                return ResourceManager.GetString("SubeBulunamadi", resourceCulture);
            }
        }
        
        internal static string SubeKoduBelirt {
            get {
                return ResourceManager.GetString("SubeKoduBelirt", resourceCulture);
            }
        }
        
        internal static string TabloDonmedi {
            get {
                return ResourceManager.GetString("TabloDonmedi", resourceCulture);
            }
        }
        
        internal static string TekDosya {
            get {
                return ResourceManager.GetString("TekDosya", resourceCulture);
            }
        }
        
        internal static string TokenTimeOut {
            get {
                return ResourceManager.GetString("TokenTimeOut", resourceCulture);
            }
        }
        
        internal static string UnsupportedMediaType {
            get {
                return ResourceManager.GetString("UnsupportedMediaType", resourceCulture);
            }
        }
        
        internal static string YeniSifreAyni {
            get {
                return ResourceManager.GetString("YeniSifreAyni", resourceCulture);
            }
        }
        
        internal static string YeniSifreTekrar {
            get {
                return ResourceManager.GetString("YeniSifreTekrar", resourceCulture);
            }
        }
        
        internal static string YetkisizIslem {
            get {
                return ResourceManager.GetString("YetkisizIslem", resourceCulture);
            }
        }
    }
}
