/*
 * Exposes check-out and check-in as POST actions that pass IDs from the request body to
 * LibraryService. The service applies the lending rules and updates both the book and the user in
 * the shared DB lists. Each action reports success with a fixed message. Any rule violation the
 * service throws comes back as status false with the exception's message.
 */
using System;
using System.Web.Http;
using System.Net.Http;
using log4net;

using jQueryTrainingWebService.Services;
using jQueryTrainingWebService.Models;
using jQueryTrainingWebService.Data;
using jQueryTrainingWebService.Utils;

namespace jQueryTrainingWebService.Controllers
{
    [RoutePrefix("api/library")]
    public class LibraryApiController : ApiController
    {
        private LibraryService librarySvc = new LibraryService();
        private static readonly ILog logger = LogManager.GetLogger("LibraryApi");

        [HttpPost]
        [Route("checkout")]
        public StandardControllerResponse CheckOut(UserBookPairDTO ids)
        {
            // The null-conditional lets an empty body be logged without throwing; the dereference
            // below then throws, and the catch turns that into an error reply.
            logger.DebugFormat("Checkout book {0} for user {1}", ids?.BookID, ids?.UserID);

            var response = new StandardControllerResponse();
            try
            {
                librarySvc.CheckOut(ids.BookID, ids.UserID);
                response.message = "Book checked out";
            }
            catch (Exception e)
            {
                response = new StandardControllerResponse(e);
                logger.ErrorFormat("Checkout error: {0}", e.Message);
            }

            return response;
        }

        [HttpPost]
        [Route("checkin")]
        public StandardControllerResponse Checkin(Book book)
        {
            logger.DebugFormat("Checkin book {0}", book?.ID);

            var response = new StandardControllerResponse();
            try
            {
                // Only the ID of the posted book is read; its other fields are ignored.
                librarySvc.CheckIn(book.ID);
                response.message = "Book checked in";
            }
            catch (Exception e)
            {
                response = new StandardControllerResponse(e);
                logger.ErrorFormat("Checkin error: {0}", e.Message);
            }

            return response;
        }
    }
}
