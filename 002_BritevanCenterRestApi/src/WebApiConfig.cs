/*
 * Registers the Web API pipeline: LocalizationMessageHandler first, then attribute routes and the
 * "api/{controller}/{id}" convention route.
 */
using System.Net.Http.Headers;
using System.Web.Http;
using Britevan.Center.RestApi.Handlers;

namespace Britevan.Center.RestApi
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.MessageHandlers.Add(new LocalizationMessageHandler());
            // Web API configuration and services

            // Web API routes
            config.MapHttpAttributeRoutes();

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );

            // Error details appear only in responses to requests from the local machine.
            config.IncludeErrorDetailPolicy = System.Web.Http.IncludeErrorDetailPolicy.LocalOnly;
        }
    }
}
