namespace Britevan.Center.RestApi.Models.WebModels
{
    /// <summary>
    /// The B2B company B2BcompanyCodePackage and Companies link to; its class is not in the
    /// sources: empty, so the models compile; nothing reads it.
    /// </summary>
    public class B2BCompany
    {
    }
}
