// Stand-in for the packages Microsoft.Owin.Hosting and Microsoft.Owin.Host.HttpListener, which are not
// served here: WebApp.Start runs the startup class and serves its Web API configuration through
// System.Net.HttpListener until the returned IDisposable is disposed.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            var app = new AppBuilder();
            typeof(TStartup).GetMethod("Configuration").Invoke(Activator.CreateInstance<TStartup>(), new object[] { app });

            var listener = new HttpListener();
            listener.Prefixes.Add(url.TrimEnd('/') + "/");
            listener.Start();
            _ = Listen(listener, new HttpMessageInvoker(app.Handler));
            return listener;
        }

        private static async Task Listen(HttpListener listener, HttpMessageInvoker invoker)
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                _ = Task.Run(() => Answer(context, invoker));
            }
        }

        private static async Task Answer(HttpListenerContext context, HttpMessageInvoker invoker)
        {
            var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url)
            {
                Content = new StreamContent(context.Request.InputStream)
            };
            foreach (string name in context.Request.Headers)
            {
                var values = context.Request.Headers.GetValues(name);
                if (!request.Headers.TryAddWithoutValidation(name, values))
                    request.Content.Headers.TryAddWithoutValidation(name, values);
            }

            using (var response = await invoker.SendAsync(request, CancellationToken.None))
            {
                var content = response.Content ?? new ByteArrayContent(new byte[0]);
                var body = await content.ReadAsByteArrayAsync();

                context.Response.StatusCode = (int)response.StatusCode;
                foreach (var header in response.Headers.Concat(content.Headers).Where(h => h.Key != "Content-Length"))
                    context.Response.Headers.Add(header.Key, string.Join(", ", header.Value));
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private class AppBuilder : IAppBuilder
        {
            public HttpMessageHandler Handler { get; private set; }

            public IAppBuilder Use(object middleware)
            {
                // Each call replaces the handler, so only the last middleware serves requests;
                // Katana chains every Use into one pipeline.
                Handler = (HttpMessageHandler)middleware;
                return this;
            }
        }
    }
}
