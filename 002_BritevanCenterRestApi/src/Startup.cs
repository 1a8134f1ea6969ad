/*
 * Declares an empty OWIN Startup class and the Hangfire dashboard filter that admits only
 * authenticated users.
 */
using Hangfire;
using Hangfire.Dashboard;
using Microsoft.Owin;
using Owin;
using System.Web.Http;

namespace Britevan.Center.RestApi
{
    public class Startup
    {
        public Startup()
        {
        }
    }

    public class MyAuthorizationFilter : IDashboardAuthorizationFilter
    {
        public bool Authorize(DashboardContext context)
        {
            // Wraps the dashboard's OWIN environment so the user is read from the OWIN request,
            // and an anonymous request gets false.
            var cont = new Microsoft.Owin.OwinContext(context.GetOwinEnvironment());
            var user = cont.Authentication.User;

            return user.Identity.IsAuthenticated;
        }
    }
}
