/*
 * Starts the service: it configures log4net, seeds the in-memory data, then hosts the Web API with
 * OWIN on the configured port until Enter is pressed. Seeding runs before the host starts, so no
 * request can reach the DB lists while they are still null.
 */
using System;
using System.Web.Http;
using Microsoft.Owin.Hosting;
using log4net;

using jQueryTrainingWebService.Properties;
using jQueryTrainingWebService.Services;
using jQueryTrainingWebService.Data;

namespace jQueryTrainingWebService
{
    public class Program
    {
        static void Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();

            var logger = LogManager.GetLogger("Main");

            int port = Settings.Default.ListenerPort;
            // The * host binds every address on the port, which is 9000 by default.
            string baseAddress = string.Format("http://*:{0}", port);

            // Start OWIN host 
            IDisposable app = null;
            try
            {
                LibraryDataInit.Seed();

                logger.Debug("Starting Web Service");

                app = WebApp.Start<WebServiceStartup>(baseAddress);

                logger.InfoFormat( "Web Service Listening at: {0}", baseAddress);
                Console.ReadLine();
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Application Error: {0}", e.Message);
                logger.ErrorFormat(e.StackTrace);

                // Walks the inner-exception chain, logging each nested message and stack trace at
                // debug level.
                while (e.InnerException != null)
                {
                    logger.DebugFormat("---- INNER EXCEPTION ---");

                    e = e.InnerException;

                    logger.DebugFormat(e.Message);
                    logger.DebugFormat(e.StackTrace);
                }

                Console.ReadLine();
            }
            finally
            {
                // Disposing the host stops the listener; app stays null if the failure came before
                // the host started.
                if (app != null)
                    app.Dispose();
            }

        }
    }
}
