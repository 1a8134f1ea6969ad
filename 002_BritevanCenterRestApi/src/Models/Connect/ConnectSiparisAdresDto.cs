namespace Britevan.Center.RestApi.Models.Connect
{
    /// <summary>
    /// Delivery address of a channel order (ConnectSiparisTeslimatAdres), as the order readers fill it.
    /// </summary>
    public class ConnectSiparisTeslimatAdresDto
    {
        public long Id { get; set; }
        public long SiparisId { get; set; }
        public string Adi { get; set; }
        public string Soyadi { get; set; }
        public string AdiSoyadi { get; set; }
        public string Firma { get; set; }
        public string Adres1 { get; set; }
        public string Adres2 { get; set; }
        public string Sehir { get; set; }
        public string Ilce { get; set; }
        public string Mahalle { get; set; }
        public string PostaKodu { get; set; }
        public string UlkeKodu { get; set; }
        public string Telefon { get; set; }
        public string TamAdres { get; set; }
    }

    /// <summary>
    /// Billing address of a channel order (ConnectSiparisFaturaAdres): the delivery fields and the tax office and number.
    /// </summary>
    public class ConnectSiparisFaturaAdresDto : ConnectSiparisTeslimatAdresDto
    {
        public string VergiDairesi { get; set; }
        public string VergiNumarasi { get; set; }
    }

    /// <summary>
    /// Credentials of the gift-card providers stored in ApiInfoModel, in the shape of their siblings.
    /// </summary>
    public class DigitalInceptionApiModel
    {
        public string ApiUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserToken { get; set; }
        public string MerchantCode { get; set; }
    }

    public class HKSApiModel
    {
        public string ApiUrl { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string UserToken { get; set; }
        public string MerchantCode { get; set; }
    }

    public class ICBurgerModel
    {
        public string ApiUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserToken { get; set; }
        public string MerchantCode { get; set; }
    }
}
