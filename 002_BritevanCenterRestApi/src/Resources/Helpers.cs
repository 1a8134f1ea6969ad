// Britevan.Center.RestApi.Resources, the name that AyarlarController.7, StokController.13,
// DepoController.10, ConnectController and DizaynHelper.2 give the resource strings and the enums:
// it hands on to Resources.Resource and Models.Connect.ConnectEnums.
namespace Britevan.Center.RestApi.Resources
{
    internal class Resource : global::Resources.Resource { }

    public static class Helpers
    {
        public class Enums : Models.Connect.ConnectEnums { }
    }
}
