using jQueryTrainingWebService.Filters;
using log4net;
using Newtonsoft.Json.Serialization;
using Owin;
using System.Web.Http;
using System.Web.Http.Cors;

[assembly: log4net.Config.XmlConfigurator(Watch = true)]

namespace jQueryTrainingWebService
{
  /// <summary>
  /// This class is where the system is initially configured
  /// </summary>
  public class WebServiceStartup
  {

    /// <summary>
    /// Configures the application at startup. This is automatically run by the frameworks.
    /// </summary>
    /// <param name="appBuilder">The <see cref="IAppBuilder"/> instance this method extends.</param>
    public void Configuration(IAppBuilder appBuilder)
    {

      //First, create the configuration object
      var config = new HttpConfiguration();

      //Tell the framework to use routes from using attributes on the methods
      config.MapHttpAttributeRoutes();

      //This is being set since it's a convenient default, the method calls will still return proper JSON
      //if you remove this, and you'll have to manually return an HttpResponse with the proper data.
      config.Formatters.JsonFormatter
        .SerializerSettings.ContractResolver =
          new CamelCasePropertyNamesContractResolver();

      //Configure CORS for the app. This is necessary when clients connect remotely to avoid CORS errors.
      int corsAllowPort = Properties.Settings.Default.CORSAllowPort;
      var corsOrigins = string.Format("http://localhost:{0}", corsAllowPort);

      //The first two parameters are the origins and headers, the last is the methods you will allow, which in this case is all of them
      config.EnableCors(new EnableCorsAttribute(corsOrigins, "*", "*") );

      // Added to the global filters, so it runs on every attribute-routed action without being
      // placed on each controller.
      config.Filters.Add(new DelayFilter());

      //This will inject all of the settings above into the createApp that this class is providing the Configure method for.
      appBuilder.UseWebApi(config);

    }
  }
}
