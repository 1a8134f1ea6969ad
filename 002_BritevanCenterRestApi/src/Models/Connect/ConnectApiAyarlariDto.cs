/*
 * Holds connection settings for the platforms listed in ConnectEnums. ConnectApiAyarlariDto<T>
 * wraps shared fields around a settings payload of type T, and the four order DTOs below have
 * names that match the DigerPlatformEnum members. ConnectApiAyarlariModel takes another shape:
 * every API's settings sit in one ApiInfoModel, with a separate property for each API.
 */
namespace Britevan.Center.RestApi.Models.Connect
{
    /// <summary>
    /// The fields common to every platform live here and the platform-specific settings go in
    /// PlatformInfo, so one class serves any T, for example
    /// ConnectApiAyarlariDto&lt;CallCenterApiDto&gt;.
    /// </summary>
    public class ConnectApiAyarlariDto<T>
    {
        public int Id { get; set; }
        /// <summary>
        /// Tip and PlatformId are plain ints rather than enum types, so any integer is accepted and
        /// nothing in this class ties them to the ConnectEnums values.
        /// </summary>
        public int Tip { get; set; }
        public int PlatformId { get; set; }
        public string DukkanAdi { get; set; }
        /// <summary>
        /// Its shape depends on the closing type argument, and for a reference type T it stays null
        /// until set.
        /// </summary>
        public T PlatformInfo { get; set; }
        public bool Aktif { get; set; }

    }

    public class CallCenterApiDto
    {
        public string DukkanAdi { get; set; }
        public string SiparisSeri { get; set; }
        public string BelgeTipi { get; set; }
        public string TeslimAdresAlani { get; set; }
        public string OdemeTipiAlani { get; set; }
        public string AciklamaAlani { get; set; }
    }

    /// <summary>
    /// Has the same six string fields as CallCenterApiDto plus FaturaAyar, and MagazaSiparisApiDto
    /// has the identical set; the types are unrelated, so a change to one does not carry over to
    /// the other.
    /// </summary>
    public class BayiiSiparisApiDto
    {
        public string DukkanAdi { get; set; }
        public string SiparisSeri { get; set; }
        public string BelgeTipi { get; set; }
        public string TeslimAdresAlani { get; set; }
        public string OdemeTipiAlani { get; set; }
        public string AciklamaAlani { get; set; }
        public string FaturaAyar { get; set; }
    }

    public class MagazaSiparisApiDto
    {
        public string DukkanAdi { get; set; }
        public string SiparisSeri { get; set; }
        public string BelgeTipi { get; set; }
        public string TeslimAdresAlani { get; set; }
        public string OdemeTipiAlani { get; set; }
        public string AciklamaAlani { get; set; }

        public string FaturaAyar { get; set; }
    }

    /// <summary>
    /// Its field set is identical to CallCenterApiDto, but the two types are unrelated, so neither
    /// converts to the other without copying.
    /// </summary>
    public class MerkezSiparisApiDto
    {
        public string DukkanAdi { get; set; }
        public string SiparisSeri { get; set; }
        public string BelgeTipi { get; set; }
        public string TeslimAdresAlani { get; set; }
        public string OdemeTipiAlani { get; set; }
        public string AciklamaAlani { get; set; }
    }

    /// <summary>
    /// Settings come through ApiInfo instead of a type argument, and there is no Tip field as there
    /// is in ConnectApiAyarlariDto&lt;T&gt;.
    /// </summary>
    public class ConnectApiAyarlariModel
    {
        public int Id { get; set; }
        public int PlatformId { get; set; }
        public string DukkanAdi { get; set; }
        public bool Aktif { get; set; }
        public ApiInfoModel ApiInfo { get; set; }
    }

    /// <summary>
    /// Has ten properties, one per API model, and each defaults to null, so a record can carry one
    /// API's settings while the rest stay unset.
    /// </summary>
    public class ApiInfoModel
    {
        public DigitalInceptionApiModel DigitalInception { get; set; }
        public CarryPinApiModel CarryPin { get; set; }

        public HKSApiModel HksApiModel { get; set; }
        public ICBurgerModel IcBurger { get; set; }
        public OneCardApiModel OneCard { get; set; }
        public VananamApiModel VananamApi { get; set; }
        public BambooApiModel BamboApi { get; set; }
        public JokerApiModel JokerApi { get; set; }
        public PaythemApiModel PaythemApi { get; set; }
        public EsimApiModel EsimApi { get; set; }

    }

    /// <summary>
    /// All six fields are strings with no default or validation, so an unset field is null.
    /// </summary>
    public class CarryPinApiModel
    {
        public string ApiUrl { get; set; }
        public string AppId { get; set; }
        public string AppKey { get; set; }
        public string AccountId { get; set; }
        public string UserToken { get; set; }
        public string MerchantCode { get; set; }
    }
}
