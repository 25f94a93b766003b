/*
 * Runs the web service in-process on a local port and checks its JSON answers against the static
 * DB collections that LibraryDataInit.Seed fills. xUnit builds one ServiceHost for the whole
 * JobTests class, so the listener and its HttpClient are shared by every test. A new JobTests
 * instance is made for each test, so each test reseeds before it sends anything. Replies are read
 * as JSON objects with status, message and data fields. Assertions can read DB directly and see
 * the server's changes because the server runs in the same process as the tests.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json.Linq;
using Xunit;

using jQueryTrainingWebService.Data;
using jQueryTrainingWebService.Utils;

// DB is static: no two tests may run at once
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace jQueryTrainingWebService.Tests
{
    public class ServiceHost : IDisposable
    {
        public const string Address = "http://localhost:9123/";

        /// <summary>
        /// The field initializer starts the listener when xUnit constructs the fixture, before any
        /// JobTests constructor runs, and it holds the port until Dispose.
        /// </summary>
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

        /// <summary>
        /// Runs before every test, so books checked out and users created by one test are gone
        /// before the next test starts.
        /// </summary>
        public JobTests(ServiceHost host)
        {
            LibraryDataInit.Seed();
            client = host.Client;
        }

        /// <summary>
        /// GetStringAsync throws on a non-success status code, so any test that uses Get fails on
        /// an error reply instead of reading its body.
        /// </summary>
        private async Task<JObject> Get(string path)
        {
            return JObject.Parse(await client.GetStringAsync(path));
        }

        /// <summary>
        /// Unlike Get, this reads the body whatever the status code. A null body sends an empty
        /// string with a JSON content type, which the refusal checks use.
        /// </summary>
        private async Task<JObject> Post(string path, object body)
        {
            var content = new StringContent(body == null ? "" : JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");
            return JObject.Parse(await (await client.PostAsync(path, content)).Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Both the OPTIONS and the GET request carry Access-Control-Request-Method, but only an
        /// OPTIONS request that has it counts as a preflight, so the GET requests still reach the
        /// controller.
        /// </summary>
        private async Task<HttpResponseMessage> FromOrigin(HttpMethod method, string origin)
        {
            var request = new HttpRequestMessage(method, "api/books/1");
            request.Headers.Add("Origin", origin);
            request.Headers.Add("Access-Control-Request-Method", "GET");
            return await client.SendAsync(request);
        }

        [Fact]
        public async Task StartSeedsTheCsvFilesAndChecksOutFifteenBooks()
        {
            // These assertions require the seed to keep CSV row order, with column 4 of each user
            // row holding the email and column 2 of each book row holding the title.
            var users = ReadCSV.ReadFile(LibraryDataInit.GetDataFilePath("user_data"));
            var books = ReadCSV.ReadFile(LibraryDataInit.GetDataFilePath("books_data"));

            Assert.Equal(users.Select(r => r[4]), DB.Users.Select(u => u.Email));
            Assert.Equal(books.Select(r => r[2]), DB.Books.Select(b => b.Title));
            Assert.Equal(15, DB.Books.Count(b => b.IsCheckedOut));
            // Single throws unless exactly one user has the ID stored in CheckedOutToUser, so a
            // checked-out book with no user or with a duplicate owner also fails the test.
            Assert.All(DB.Books.Where(b => b.IsCheckedOut), b => Assert.Contains(b, DB.Users.Single(u => u.ID == b.CheckedOutToUser).Books));
            // The count comes from the CSV rows, not from DB, so a book dropped while seeding
            // would show up here.
            Assert.Equal(books.Count + " books total", (string)(await Get("api/books"))["message"]);
        }

        [Fact]
        public async Task ListBooksOrderedByTitle()
        {
            var answer = await Get("api/books");

            Assert.True((bool)answer["status"]);
            // OrderBy with no comparer uses the current culture's string ordering, so the service
            // has to sort the titles the same way.
            Assert.Equal(DB.Books.Select(b => b.Title).OrderBy(t => t), answer["data"].Select(b => (string)b["title"]));
        }

        [Fact]
        public async Task OneBookOrNone()
        {
            var book = DB.Books.Last();
            var found = await Get("api/books/" + book.ID);
            // No seeded book has ID 0. The reply still has a success status, since Get would throw
            // otherwise, and data is JSON null.
            var missing = await Get("api/books/0");

            Assert.Equal("Book found", (string)found["message"]);
            Assert.Equal(book.Title, (string)found["data"]["title"]);
            Assert.Equal("No book found", (string)missing["message"]);
            Assert.Equal(JTokenType.Null, missing["data"].Type);
        }

        [Fact]
        public async Task ListUsersByLastNameWithAgeAndBooksButNoPassword()
        {
            // The raw text is kept so that the search for "password" covers every field name and
            // value in the reply.
            var text = await client.GetStringAsync("api/users");
            var answer = JObject.Parse(text);
            var user = DB.Users.First();
            var listed = answer["data"].Single(u => (int)u["id"] == user.ID);

            Assert.Equal(DB.Users.Count + " users total", (string)answer["message"]);
            Assert.Equal(DB.Users.Select(u => u.LastName).OrderBy(n => n), answer["data"].Select(u => (string)u["lastName"]));
            // The expected age is whole days divided by 365 with integer division, so 10,000 days
            // gives 27.
            Assert.Equal((int)(DateTime.Now - DateTime.Parse(user.Birthday)).TotalDays / 365, (int)listed["age"]);
            // The book IDs must come in the same order as the user's Books list, not only as the
            // same set.
            Assert.Equal(user.Books.Select(b => b.ID), listed["books"].Select(b => (int)b["id"]));
            Assert.Equal(user.Books.Count, (int)listed["bookCount"]);
            Assert.DoesNotContain("password", text, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public async Task UserByIdOrNone()
        {
            var user = DB.Users.Last();
            var found = await Get("api/users/" + user.ID);
            var missing = await Get("api/users/0");

            Assert.Equal("User found", (string)found["message"]);
            Assert.Equal(user.Email, (string)found["data"]["email"]);
            Assert.Equal("No user found", (string)missing["message"]);
        }

        [Fact]
        public async Task UserByEmailIgnoringCase()
        {
            var user = DB.Users.Last();
            // A segment that is not a number is looked up as an email. Upper-casing it means only
            // a case-insensitive match finds the user.
            var found = await Get("api/users/" + user.Email.ToUpper());

            Assert.Equal("User found", (string)found["message"]);
            Assert.Equal(user.ID, (int)found["data"]["id"]);
        }

        [Fact]
        public async Task CreateUserTrimsWritesBirthdayAndGivesNextId()
        {
            // The expected ID is the highest ID plus one, not the user count plus one.
            var nextId = DB.Users.Max(u => u.ID) + 1;
            // The padded values check trimming. The birthday "1990-2-3" must come back zero-padded
            // as "1990-02-03".
            var answer = await Post("api/users/new", new { firstName = " Ann ", lastName = " Lee ", userName = " alee ", email = " ann.lee@example.com ", gender = "Female", birthday = "1990-2-3", password = "pw" });
            var user = answer["data"];

            Assert.Equal("User created", (string)answer["message"]);
            Assert.Equal(nextId, (int)user["id"]);
            Assert.Equal(new[] { "Ann", "Lee", "alee", "ann.lee@example.com", "1990-02-03" }, new[] { "firstName", "lastName", "userName", "email", "birthday" }.Select(k => (string)user[k]));
            Assert.Contains(DB.Users, u => u.ID == nextId);
        }

        [Fact]
        public async Task CheckOutMarksTheBookAndAddsItToTheUser()
        {
            var book = DB.Books.First(b => !b.IsCheckedOut);
            // Fewer than six books leaves room for one more, since a seventh is refused.
            var user = DB.Users.First(u => u.BookCount < 6);
            var answer = await Post("api/library/checkout", new { userID = user.ID, bookID = book.ID });

            Assert.Equal("Book checked out", (string)answer["message"]);
            // book and user are the same objects the service changed, so no second request is
            // needed to see the checkout.
            Assert.Equal(user.ID, book.CheckedOutToUser);
            Assert.Contains(book, user.Books);
            // An empty body carries no IDs and must give status false rather than an error status.
            Assert.False((bool)(await Post("api/library/checkout", null))["status"]);
        }

        [Fact]
        public async Task CheckInFreesTheBookAndTakesItFromItsUser()
        {
            var book = DB.Books.First(b => b.IsCheckedOut);
            var user = DB.Users.Single(u => u.ID == book.CheckedOutToUser);
            var answer = await Post("api/library/checkin", new { id = book.ID });

            Assert.Equal("Book checked in", (string)answer["message"]);
            Assert.False(book.IsCheckedOut);
            Assert.DoesNotContain(book, user.Books);
            Assert.False((bool)(await Post("api/library/checkin", null))["status"]);
        }

        [Fact]
        public async Task CorsAllowsOnlyTheTrainingPage()
        {
            // The preflight must echo the allowed origin and allow only GET. The plain GET from
            // the same origin gets the origin header too.
            var preflight = await FromOrigin(HttpMethod.Options, "http://localhost:8080");
            var page = await FromOrigin(HttpMethod.Get, "http://localhost:8080");
            var other = await FromOrigin(HttpMethod.Get, "http://localhost:8081");

            Assert.Equal("http://localhost:8080", preflight.Headers.GetValues("Access-Control-Allow-Origin").Single());
            Assert.Equal("GET", preflight.Headers.GetValues("Access-Control-Allow-Methods").Single());
            Assert.Equal("http://localhost:8080", page.Headers.GetValues("Access-Control-Allow-Origin").Single());
            // Port 8081 is a different origin, so the reply carries no allow header at all.
            Assert.False(other.Headers.Contains("Access-Control-Allow-Origin"));
        }

        [Fact]
        public async Task EveryCallWaitsAtLeastHalfASecond()
        {
            // The stopwatch times the whole round trip, client and listener included, so this
            // proves only a lower bound.
            var watch = Stopwatch.StartNew();
            await Get("api/books/1");

            Assert.True(watch.ElapsedMilliseconds >= 500, watch.ElapsedMilliseconds + " ms");
        }

        [Fact]
        public void UtilityCalls()
        {
            // Fifty draws, because the values are random. Matching values are "555.123.4567" and
            // "90210": the first digit is never 0.
            for (int i = 0; i < 50; i++)
            {
                Assert.Matches(@"^[1-9]\d{2}\.\d{3}\.\d{4}$", PropertyValueGenerator.GetRandomPhoneNumber());
                Assert.Matches(@"^[1-9]\d{4}$", PropertyValueGenerator.GetRandomPostalCode());
            }

            // This time is 1.6 s after Unix second 1577836800, so ToUnixTime must count
            // milliseconds: 1577836800 × 1000 + 1600 = 1577836801600.
            var time = new DateTime(2020, 1, 1, 0, 0, 1, 600, DateTimeKind.Utc);
            Assert.Equal(1577836801600, time.ToUnixTime());
            Assert.Equal(time, 1577836801600L.ToDateTime());
            // A count of 1 keeps the noun singular, and any other count adds "s".
            Assert.Equal("1 book found", 1.toFoundCount("book"));
            Assert.Equal("2 books found", 2.toFoundCount("book"));
        }
    }
}
