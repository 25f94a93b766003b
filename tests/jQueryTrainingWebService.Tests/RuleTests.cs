/*
 * Checks the refusals of UserService and LibraryService by calling them directly over a freshly
 * seeded DB, without HTTP. Each refusal is matched by its exception message only, and most tests
 * then check that DB was left unchanged. The assembly-wide setting in JobTests.cs keeps these
 * tests from running alongside the HTTP tests that share the same static DB.
 */
using System;
using System.Linq;
using Xunit;

using jQueryTrainingWebService.Data;
using jQueryTrainingWebService.Models;
using jQueryTrainingWebService.Services;

namespace jQueryTrainingWebService.Tests
{
    // The rules the jobs rest on, called on the services over a fresh seed
    public class RuleTests
    {
        private readonly UserService userSvc = new UserService();
        private readonly LibraryService librarySvc = new LibraryService();

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts from the seed.
        /// </summary>
        public RuleTests()
        {
            LibraryDataInit.Seed();
        }

        /// <summary>
        /// Each theory case changes one property of this user, so the message names the broken
        /// field.
        /// </summary>
        private static User ValidUser()
        {
            return new User { FirstName = "Ann", LastName = "Lee", UserName = "alee", Email = "ann.lee@example.com", Gender = "Female", Birthday = "1990-02-03" };
        }

        private void AssertRefused(Action action, string message)
        {
            // ThrowsAny accepts any exception type, derived ones included. Only the message is
            // compared.
            Assert.Equal(message, Assert.ThrowsAny<Exception>(action).Message);
        }

        /// <summary>
        /// The cases cover a blank, an empty and a null name, a gender outside the allowed set, and
        /// a date that parses by pattern but does not exist (February 30).
        /// </summary>
        [Theory]
        [InlineData("FirstName", " ", "Invalid first name")]
        [InlineData("LastName", "", "Invalid last name")]
        [InlineData("UserName", null, "Invalid user name")]
        [InlineData("Email", "", "Invalid email")]
        [InlineData("Gender", "Other", "Invalid gender")]
        [InlineData("Birthday", "1990-02-30", "Birthday date is not valid")]
        public void CreateNewUserRefusesAnInvalidValue(string property, string value, string message)
        {
            var user = ValidUser();
            // The property is set by reflection, so each name in InlineData must match a User
            // property exactly.
            typeof(User).GetProperty(property).SetValue(user, value);

            AssertRefused(() => userSvc.CreateNewUser(user), message);
            Assert.DoesNotContain(user, DB.Users);
        }

        [Fact]
        public void CreateNewUserRefusesATakenEmailOrUserName()
        {
            var taken = DB.Users.First();
            var sameEmail = ValidUser();
            // The upper-cased copies pass only if the duplicate checks ignore case.
            sameEmail.Email = taken.Email.ToUpper();
            var sameUserName = ValidUser();
            sameUserName.UserName = taken.UserName.ToUpper();

            AssertRefused(() => userSvc.CreateNewUser(sameEmail), "User with provided email address already exists");
            AssertRefused(() => userSvc.CreateNewUser(sameUserName), "User with provided user name already exists");
        }

        [Fact]
        public void CheckOutRefusesAnUnknownBookOrUserOrABookAlreadyOut()
        {
            var user = DB.Users.First(u => u.BookCount < 6);
            var free = DB.Books.First(b => !b.IsCheckedOut);
            // The book belongs to another user, so the only rule it can break is "already checked
            // out".
            var taken = DB.Books.First(b => b.IsCheckedOut && b.CheckedOutToUser != user.ID);

            // ID 0 matches no seeded book or user, and each call breaks exactly one rule.
            AssertRefused(() => librarySvc.CheckOut(0, user.ID), "Invalid book id 0");
            AssertRefused(() => librarySvc.CheckOut(free.ID, 0), "Invalid user id 0");
            AssertRefused(() => librarySvc.CheckOut(taken.ID, user.ID), "Book is already checked out");
            Assert.DoesNotContain(taken, user.Books);
        }

        [Fact]
        public void CheckOutRefusesASeventhBook()
        {
            // Starting from the user with the most books, the loop tops that user up to six. A
            // user holding 4 books gets 2 more.
            var user = DB.Users.OrderByDescending(u => u.BookCount).First();
            var free = DB.Books.Where(b => !b.IsCheckedOut).ToList();
            foreach (var book in free.Take(6 - user.BookCount))
                librarySvc.CheckOut(book.ID, user.ID);

            AssertRefused(() => librarySvc.CheckOut(free.Last().ID, user.ID), "User cannot have more than 6 books checked out");
            // The refused checkout must leave the book free, not half-assigned.
            Assert.False(free.Last().IsCheckedOut);
        }

        [Fact]
        public void CheckInRefusesAnUnknownBookOrABookNotOut()
        {
            AssertRefused(() => librarySvc.CheckIn(0), "Invalid book id 0");
            // The first free book exists and is valid, so the refusal can only come from its not
            // being checked out.
            AssertRefused(() => librarySvc.CheckIn(DB.Books.First(b => !b.IsCheckedOut).ID), "Book is not checked out");
        }
    }
}
