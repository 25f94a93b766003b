// Stand-in for the packages Microsoft.AspNet.WebApi.Cors and Microsoft.AspNet.Cors, which are not served
// here: only the members WebServiceStartup calls. A request from an allowed Origin gets
// Access-Control-Allow-Origin, and its preflight is answered here; any other origin gets no allow header.
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Cors;

namespace System.Web.Http.Cors
{
    public class EnableCorsAttribute : Attribute
    {
        public EnableCorsAttribute(string origins, string headers, string methods)
        {
            // "*" stays a literal entry here, matching only an Origin of "*"; the library reads
            // "*" as every origin.
            Origins = origins.Split(',').Select(o => o.Trim()).ToArray();
            Headers = headers;
            Methods = methods;
        }

        public string[] Origins { get; private set; }
        public string Headers { get; private set; }
        public string Methods { get; private set; }
    }

    public class CorsMessageHandler : DelegatingHandler
    {
        private readonly EnableCorsAttribute policy;

        public CorsMessageHandler(EnableCorsAttribute policy)
        {
            this.policy = policy;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var origin = request.Headers.Contains("Origin") ? request.Headers.GetValues("Origin").First() : null;
            if (!policy.Origins.Contains(origin))
                return await base.SendAsync(request, cancellationToken);

            HttpResponseMessage response;
            if (request.Method == HttpMethod.Options && request.Headers.Contains("Access-Control-Request-Method"))
            {
                response = new HttpResponseMessage(HttpStatusCode.OK);
                // The requested method is not checked here; the library refuses a preflight asking
                // for an unlisted method with 400.
                response.Headers.Add("Access-Control-Allow-Methods", Allowed(policy.Methods, request, "Access-Control-Request-Method"));
                if (request.Headers.Contains("Access-Control-Request-Headers"))
                    response.Headers.Add("Access-Control-Allow-Headers", Allowed(policy.Headers, request, "Access-Control-Request-Headers"));
            }
            else
            {
                response = await base.SendAsync(request, cancellationToken);
            }

            response.Headers.Add("Access-Control-Allow-Origin", origin);
            return response;
        }

        // "*" allows whatever the preflight asks for
        private static string Allowed(string allowed, HttpRequestMessage request, string requested)
        {
            return allowed == "*" ? string.Join(",", request.Headers.GetValues(requested)) : allowed;
        }
    }
}

namespace System.Web.Http
{
    public static class CorsHttpConfigurationExtensions
    {
        public static void EnableCors(this HttpConfiguration httpConfiguration, EnableCorsAttribute defaultPolicyProvider)
        {
            httpConfiguration.MessageHandlers.Add(new CorsMessageHandler(defaultPolicyProvider));
        }
    }
}
