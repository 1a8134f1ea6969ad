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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resources.Resource", global::System.Reflection.Assembly.Load("App_GlobalResources"));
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
        
        internal static string CariKoduBulunamadi {
            get {
                return ResourceManager.GetString("CariKoduBulunamadi", resourceCulture);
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
        
        internal static string PlasiyerKoduBulunamadı {
            get {
                return ResourceManager.GetString("PlasiyerKoduBulunamadı", resourceCulture);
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
