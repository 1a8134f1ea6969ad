/*
 * Adds HandleErrorAttribute to the global MVC filters, so it applies to every controller action.
 */
using System.Web;
using System.Web.Mvc;

namespace Britevan.Center.RestApi
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
