using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json.Linq;
using Xunit;

using jQueryTrainingWebService.Data;

// DB is static: no two tests may run at once
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace jQueryTrainingWebService.Tests
{
    public class ServiceHost : IDisposable
    {
        public const string Address = "http://localhost:9123/";

        private readonly IDisposable app = WebApp.Start<WebServiceStartup>(Address);
        public readonly HttpClient Client = new HttpClient { BaseAddress = new Uri(Address) };

        public void Dispose()
        {
            Client.Dispose();
            app.Dispose();
        }
    }

    // Each test starts from a fresh seed and calls the hosted service as the page does
    public class JobTests : IClassFixture<ServiceHost>
    {
        private readonly HttpClient client;

        public JobTests(ServiceHost host)
        {
            LibraryDataInit.Seed();
            client = host.Client;
        }

        private async Task<JObject> Get(string path)
        {
            return JObject.Parse(await client.GetStringAsync(path));
        }

        [Fact]
        public async Task StartSeedsTheCsvFilesAndChecksOutFifteenBooks()
        {
            var users = ReadCSV.ReadFile(LibraryDataInit.GetDataFilePath("user_data"));
            var books = ReadCSV.ReadFile(LibraryDataInit.GetDataFilePath("books_data"));

            Assert.Equal(users.Select(r => r[4]), DB.Users.Select(u => u.Email));
            Assert.Equal(books.Select(r => r[2]), DB.Books.Select(b => b.Title));
            Assert.Equal(15, DB.Books.Count(b => b.IsCheckedOut));
            Assert.All(DB.Books.Where(b => b.IsCheckedOut), b => Assert.Contains(b, DB.Users.Single(u => u.ID == b.CheckedOutToUser).Books));
            Assert.Equal(books.Count + " books total", (string)(await Get("api/books"))["message"]);
        }
    }
}
