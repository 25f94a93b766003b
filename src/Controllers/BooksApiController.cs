/*
 * Serves read-only book data over HTTP from the in-memory DB.Books list. One action returns every
 * book sorted by title, and the other returns a single book by numeric ID. Both wrap their result
 * in a StandardControllerResponse. If anything throws, the response is replaced with the exception
 * form, so the client gets status false and the error message instead of a server fault.
 */
using System;
using System.Linq;
using System.Web.Http;
using System.Net.Http;
using log4net;

using jQueryTrainingWebService.Data;
using jQueryTrainingWebService.Models;
using jQueryTrainingWebService.Utils;


namespace jQueryTrainingWebService.Controllers
{
    [RoutePrefix("api/books")]
    public class BooksApiController : ApiController
    {
        private static readonly ILog logger = LogManager.GetLogger("BooksApi");

        [HttpGet]
        [Route("")] // Handles "GET /api/books"
        public StandardControllerResponse AllBooks()
        {
            var response = new StandardControllerResponse();
            try
            {
                // OrderBy is deferred, so the sort runs when the response is serialized, after
                // this method has returned.
                response.data = DB.Books.OrderBy(b => b.Title);
                response.message = DB.Books.Count.toFoundCount("book", "total");

                logger.InfoFormat("Returning {0} Books", DB.Books.Count);
            }
            catch (Exception e)
            {
                response = new StandardControllerResponse(e);
                logger.ErrorFormat("Get Book by ID Error: {0}", e.Message);
            }

            return response;
        }

        [HttpGet]
        [Route("{id:int}", Name = "GetBook")]
        public StandardControllerResponse GetBook(int id)
        {
            var response = new StandardControllerResponse();
            try
            {
                response.data = DB.Books.FirstOrDefault(b => b.ID == id);
                // A missing ID is not an error: data stays null and status stays true, so callers
                // must test data rather than status.
                response.message = response.data == null ? "No book found" : "Book found";

                logger.InfoFormat("Returning Book '{0}'", response.data );
            }
            catch (Exception e)
            {
                response = new StandardControllerResponse(e);
                logger.ErrorFormat("Get Book by ID Error: {0}", e.Message);
            }

            return response;
        }
    }
}
