/*
 * Answers user queries and registration against the shared DB.Users list. Lookups read the list
 * directly: all users sorted by last name, one user by numeric ID, or one user by case-insensitive
 * email. Creation goes through UserService, which validates, normalizes and assigns the ID before
 * adding the user. Every action wraps its outcome in a StandardControllerResponse and converts any
 * exception into the failure form carrying the exception's message.
 */
using System;
using System.Linq;
using System.Web.Http;
using System.Net.Http;
using log4net;

using jQueryTrainingWebService.Data;
using jQueryTrainingWebService.Models;
using jQueryTrainingWebService.Services;
using jQueryTrainingWebService.Utils;

namespace jQueryTrainingWebService.Controllers
{
    [RoutePrefix("api/users")]
    public class UsersApiController : ApiController
    {
        private UserService userSvc = new UserService();
        private static readonly ILog logger = LogManager.GetLogger("UsersApi");

        [HttpGet]
        [Route("")]
        public StandardControllerResponse AllUsers()
        {
            logger.DebugFormat("Get All Users");

            var response = new StandardControllerResponse();
            try
            {
                // Deferred query: the sort by last name runs when the response is serialized, not
                // here.
                response.data = DB.Users.OrderBy(u => u.LastName);
                response.message = DB.Users.Count.toFoundCount("user", "total");

                logger.InfoFormat("Returning {0} Users", DB.Users.Count);
            }
            catch (Exception e)
            {
                response = new StandardControllerResponse(e);
                logger.ErrorFormat("Get All Users Error: {0}", e.Message);
            }

            return response;
        }

        [HttpGet]
        [Route("{id:int}", Name = "GetUser")]
        public StandardControllerResponse GetUser(int id)
        {
            logger.DebugFormat("Get User {0}", id);

            var response = new StandardControllerResponse();
            try
            {
                response.data = DB.Users.FirstOrDefault(u => u.ID == id);
                // Not found is a successful reply with null data; status stays true.
                response.message = response.data == null ? "No user found" : "User found";

                logger.InfoFormat("Returning User '{0}'", response.data );
            }
            catch (Exception e)
            {
                response = new StandardControllerResponse(e);
                logger.ErrorFormat("Get User by ID Error: {0}", e.Message);
            }

            return response;
        }


        /// <summary>
        /// A numeric segment such as 42 matches the int-constrained GetUser route instead, so this
        /// action receives the other, non-numeric segments.
        /// </summary>
        [HttpGet]
        [Route("{email}")]
        public StandardControllerResponse GetUserByEmail(string email)
        {
            logger.DebugFormat("Get User '{0}'", email);

            var response = new StandardControllerResponse();
            try
            {
                // Matching ignores case under the current culture, so an address differing only in
                // case still matches; unlike in CreateNewUser, the value is not trimmed first.
                response.data = DB.Users.FirstOrDefault(u => u.Email.Equals(email, StringComparison.CurrentCultureIgnoreCase));
                response.message = response.data == null ? "No user found" : "User found";

                logger.InfoFormat("Returning User '{0}'", response.data );
            }
            catch (Exception e)
            {
                response = new StandardControllerResponse(e);
                logger.ErrorFormat("Get User by Email Error: {0}", e.Message);
            }

            return response;
        }

        [HttpPost]
        [Route("new")]
        public StandardControllerResponse CreateUser(User user)
        {
            logger.Debug("Create New User");

            var response = new StandardControllerResponse();
            try
            {
                // The service returns the same object after trimming its fields, normalizing the
                // birthday and setting the ID, so the reply shows the values as stored.
                user = userSvc.CreateNewUser(user);
                response.data = user;
                response.message = "User created";

                logger.InfoFormat("New User Created '{0}'", response.data);
            }
            catch (Exception e)
            {
                response = new StandardControllerResponse(e);
                logger.ErrorFormat("Create User Error: {0}", e.Message);
            }

            return response;
        }
    }
}
