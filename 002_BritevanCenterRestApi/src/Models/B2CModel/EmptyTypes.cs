namespace Britevan.Center.RestApi.Models.B2CModel
{
    // Types the B2C request and response models name whose definitions are not in the sources:
    // empty, so the models compile; nothing reads them.

    public class B2CcategoryBasic
    {
    }

    public class B2CfaturaAdresiBilgileri
    {
    }

    public class B2CteslimatBilgileri
    {
    }

    public class B2CdiscountXml
    {
    }

    /// <summary>
    /// The product list's sort order (B2CProductListRequest.Order); its members are not in the
    /// sources, so a value arrives as its number.
    /// </summary>
    public enum Sirala
    {
    }
}
