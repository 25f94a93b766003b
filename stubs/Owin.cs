// Stand-in for the packages Owin and Microsoft.AspNet.WebApi.Owin, which are not served here: only the
// members WebServiceStartup calls. UseWebApi hands the Web API configuration to the host (see WebApp.cs).
using System.Web.Http;

namespace Owin
{
    public interface IAppBuilder
    {
        IAppBuilder Use(object middleware);
    }

    public static class WebApiAppBuilderExtensions
    {
        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            return builder.Use(new HttpServer(configuration));
        }
    }
}
