/*
 * Runs one Hangfire background job server inside the ASP.NET host, backed by SQL Server storage
 * from the CenterConnection connection string. The server starts when the application is preloaded
 * and stops when ASP.NET shuts the application down. ApplicationPreload calls the singleton's
 * Start, and registering with HostingEnvironment makes ASP.NET call Stop later.
 */
using Hangfire;
using Hangfire.SqlServer;
using System.Configuration;
using System.Web.Hosting;
using System.Web.Http;

namespace Britevan.Center.RestApi
{
    public class ApplicationPreload : IProcessHostPreloadClient
    {
        public void Preload(string[] parameters)
        {
            HangfireBootstrapper.Instance.Start();
        }
    }

    public class HangfireBootstrapper : IRegisteredObject
    {
        public static readonly HangfireBootstrapper Instance = new HangfireBootstrapper();

        private bool _started;
        private BackgroundJobServer _backgroundJobServer;
        private readonly object _lockObject = new object();

        private HangfireBootstrapper()
        {
        }

        public void Start()
        {
            lock (_lockObject)
            {
                // The lock and flag let only the first caller configure storage and create the
                // server, so repeated Start calls do nothing.
                if (_started) return;
                _started = true;

                // HostingEnvironment.RegisterObject tells ASP.NET to inform us before it stops so that we can shut down the Hangfire server
                HostingEnvironment.RegisterObject(this);

                // Storage must be configured before BackgroundJobServer is constructed, because
                // the server uses the globally configured storage.
                GlobalConfiguration.Configuration
                    .UseSqlServerStorage(ConfigurationManager.ConnectionStrings["CenterConnection"].ConnectionString);

                _backgroundJobServer = new BackgroundJobServer();
            }
        }

        public void Stop()
        {
            lock (_lockObject)
            {
                if (_backgroundJobServer != null)
                {
                    _backgroundJobServer.Dispose();
                }

                // _started is never reset, so a later Start after Stop does not create a new
                // server.
                HostingEnvironment.UnregisterObject(this);
            }

        }

        /// <summary>
        /// ASP.NET calls this on shutdown; immediate is ignored and the same disposal runs.
        /// </summary>
        void IRegisteredObject.Stop(bool immediate)
        {
            Stop();
        }
    }
}
