/*
 * Starts the application: Web API configuration first, then the global MVC filters, then one MVC
 * route that falls back to Home/Index.
 */
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace Britevan.Center.RestApi
{
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }
}
