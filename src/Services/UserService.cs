/*
 * Validates a new user and registers it in DB.Users. Names, user name and email must be non-blank,
 * and gender must be one of the listed values. The text fields are then trimmed and the birthday
 * is rewritten in a fixed format. Email and user name are checked for uniqueness, and the next ID
 * is assigned before the user is added. Any failed check throws, and in that case nothing is
 * added.
 */
using System;
using System.Linq;
using log4net;

using jQueryTrainingWebService.Data;
using jQueryTrainingWebService.Models;


namespace jQueryTrainingWebService.Services
{
    public class UserService
    {
        private static readonly ILog logger = LogManager.GetLogger("UserService");
        /// <summary>
        /// Compared case-sensitively, so a lower-case value such as female, or a null gender, fails
        /// validation.
        /// </summary>
        private string[] GENDERS = {"Female", "Male"};

        public User CreateNewUser(User user)
        {
            logger.Debug("New User Values");
            logger.DebugFormat("     User Name: {0}", user.UserName);
            logger.DebugFormat("    First Name: {0}", user.FirstName);
            logger.DebugFormat("     Last Name: {0}", user.LastName);
            logger.DebugFormat("         Email: {0}", user.Email);
            logger.DebugFormat("        Gender: {0}", user.Gender);
            logger.DebugFormat("      Birthday: {0}", user.Birthday);
            logger.Debug("------------------------------------------");

            if (string.IsNullOrWhiteSpace(user.FirstName))
                throw new ArgumentException("Invalid first name");
            if (string.IsNullOrWhiteSpace(user.LastName))
                throw new ArgumentException("Invalid last name");
            if (string.IsNullOrWhiteSpace(user.UserName))
                throw new ArgumentException("Invalid user name");
            if (string.IsNullOrWhiteSpace(user.Email))
                throw new ArgumentException("Invalid email");
            if (!GENDERS.Contains(user.Gender))
                throw new ArgumentException("Invalid gender");

            // Normalize stings by trimming
            user.FirstName = user.FirstName.Trim();
            user.LastName = user.LastName.Trim();
            user.UserName = user.UserName.Trim();
            user.Email = user.Email.Trim();

            // Normalize Birthday date string
            try
            {
                var dateStringParts = user.Birthday.Split('-');
                var y = Convert.ToInt32(dateStringParts[0]);
                var m = Convert.ToInt32(dateStringParts[1]);
                var d = Convert.ToInt32(dateStringParts[2]);
                var date = new DateTime(y, m, d);

                // For example, 1990-3-7 becomes 1990-03-07; a null birthday, a missing part or an
                // impossible date lands in the catch.
                user.Birthday = date.ToString("yyyy-MM-dd");
            }
            catch (Exception)
            {
                throw new Exception("Birthday date is not valid");
            }

            // Check if Email assigned already
            var existingUser = DB.Users.Where(u => u.Email.Equals(user.Email, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
            // The trimmed address is compared ignoring case, so one that differs only in case or
            // in surrounding spaces is rejected. The email check runs first, so it decides the
            // message when both email and user name clash.
            if (existingUser != null)
                throw new Exception("User with provided email address already exists");

            // Check if UserName assigned already
            existingUser = DB.Users.Where(u => u.UserName.Equals(user.UserName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
            if (existingUser != null)
                throw new Exception("User with provided user name already exists");

            // Create him
            var nextID = DB.Users.Max(u => u.ID) + 1;
            // IDs continue from the current maximum, so if the highest ID is 1000 the new user
            // gets 1001. Max needs a non-empty list, which startup ensures because seeding throws
            // when there are no users.
            user.ID = nextID;
            DB.Users.Add(user);

            // Return him
            return user;
        }
    }
}
