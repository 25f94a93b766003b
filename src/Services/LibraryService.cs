/*
 * Applies the lending rules to the shared DB lists. Checkout checks the book, the user, the book's
 * availability and the user's loan limit, in that order. It then records the loan on both the book
 * and the user, and check-in reverses both records. Failures are thrown as exceptions whose
 * message the controllers pass back to the client.
 */
using System;
using System.Linq;
using log4net;

using jQueryTrainingWebService.Data;
using jQueryTrainingWebService.Models;
using jQueryTrainingWebService.Properties;


namespace jQueryTrainingWebService.Services
{
    public class LibraryService
    {
        private static readonly ILog logger = LogManager.GetLogger("LibraryService");


        public void CheckOut(int bookId, int userId)
        {
            var book = DB.Books.Where(b => b.ID == bookId).FirstOrDefault();
            var user = DB.Users.Where(u => u.ID == userId).FirstOrDefault();

            logger.InfoFormat("Checkout\r\n\tbook: {0}\r\n\tuser: {1}", book, user);

            if (book == null)
            {
                throw new ArgumentException("Invalid book id " + bookId);
            }

            if (user == null)
            {
                throw new ArgumentException("Invalid user id " + userId);
            }

            if (book.IsCheckedOut)
            {
                throw new ArgumentException("Book is already checked out");
            }

            // With the default limit of 6, a user already holding 6 books is refused a seventh.
            if (user.Books.Count >= Settings.Default.UserMaxBooksCheckedOut)
            {
                string error = string.Format("User cannot have more than {0} books checked out", Settings.Default.UserMaxBooksCheckedOut);
                throw new Exception(error);
            }

            // Both sides are updated together so that CheckedOutToUser and the user's Books list
            // stay consistent; CheckIn relies on this to find the holder.
            book.Checkout(user.ID);
            user.CheckOut(book);
        }

        public void CheckIn(int bookId)
        {
            var book = DB.Books.Where(b => b.ID == bookId).FirstOrDefault();

            logger.InfoFormat("Checkin book: {0}", book);

            if (book == null)
            {
                throw new ArgumentException("Invalid book id " + bookId);
            }

            if (!book.IsCheckedOut)
            {
                throw new ArgumentException("Book is not checked out");
            }

            var user = DB.Users.FirstOrDefault(u => u.ID == book.CheckedOutToUser);
            logger.InfoFormat("Book {0} currently checked out to {1}", book.ID, user);

            // If the holder is no longer in DB.Users, the book is still checked in, with only a
            // warning logged.
            if (user != null) user.ReturnBook(book);
            else logger.WarnFormat("User {0} does not exist, but checked out to book {1}", book.CheckedOutToUser, book.ID);

            book.Checkin();
        }
    }
}
