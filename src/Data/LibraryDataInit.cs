/*
 * Builds the in-memory data set at startup. Users and books are loaded from CSV files under the
 * Data folder into DB. A configured number of random books are then checked out through
 * LibraryService, so the service starts with some loans. The order matters, because the checkout
 * step picks from both lists and throws if either is empty. Any failure propagates out of Seed to
 * its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

using jQueryTrainingWebService.Properties;
using jQueryTrainingWebService.Services;
using jQueryTrainingWebService.Models;

namespace jQueryTrainingWebService.Data
{
    public class LibraryDataInit
    {
        public const string DATA_DIR = "Data";

        private static readonly ILog logger = LogManager.GetLogger("LibraryDataInit");
        private static LibraryService libSvc = new LibraryService();

        public static void Seed()
        {
            logger.Info("Seeding Data");

            SeedUsers();
            SeedBooks();

            SeedCheckout();
        }

        public static string GetDataFilePath(string fileName)
        {
            return string.Format("{0}\\{1}.{2}", DATA_DIR, fileName, "csv");
        }

        private static void SeedUsers()
        {
            logger.Debug("Seeding Users");

            DB.Users = new List<User>();

            var records = ReadCSV.ReadFile(GetDataFilePath("user_data"));
            foreach (string[] r in records)
            {
                // Columns are read by position: ID, first name, last name, user name, email,
                // gender, birthday, password. A short row throws IndexOutOfRangeException and a
                // non-numeric ID throws FormatException; either one aborts seeding.
                DB.Users.Add(new User()
                {
                    ID = Convert.ToInt32(r[0]),
                    FirstName = r[1],
                    LastName = r[2],
                    UserName = r[3],
                    Email = r[4],
                    Gender = r[5],
                    Birthday = r[6],
                    Password = r[7]
                });
            }

            logger.InfoFormat("{0} users created", DB.Users.Count);
        }

        private static void SeedBooks()
        {
            logger.Debug("Seeding Books");

            DB.Books = new List<Book>();

            var records = ReadCSV.ReadFile(GetDataFilePath("books_data"));

            // Start at 1 to allow for 0 to be the error case when checked out user is unknown
            var bookID = 1;

            foreach (string[] r in records)
            {
                // Book rows carry year, author and title; the ID comes from the running counter,
                // not from the file.
                DB.Books.Add(new Book()
                {
                    ID = bookID++,
                    Year = Convert.ToInt32(r[0]),
                    Author = r[1],
                    Title = r[2]
                });
            }

            logger.InfoFormat("{0} books created", DB.Books.Count);
        }

        private static void SeedCheckout()
        {
            logger.DebugFormat("Creating {0} Checkouts", Settings.Default.SeedBooksTotalCheckedOut);

            // Each checkout needs a distinct free book, and the code requires strictly more books
            // than checkouts: with the default of 15, at least 16 books must be loaded.
            if (DB.Books.Count <= Settings.Default.SeedBooksTotalCheckedOut)
                throw new Exception("Please adjust 'BooksTotalCheckedOut' to a value below " + DB.Books.Count);
            if (DB.Users.Count == 0) throw new Exception("Must seed Users collection");
            if (DB.Books.Count == 0) throw new Exception("Must seed Books collection");

            Random rnd = new Random();

            for (int i = 0; i < Settings.Default.SeedBooksTotalCheckedOut; i++)
            {
                Book book = null;
                // Random picks are retried until one succeeds. An already checked-out book is
                // skipped, and a checkout the service rejects, such as one for a user already at
                // the per-user limit, also sends the loop round again with a new book and user.
                while (book == null)
                {
                    int bookPos = rnd.Next(DB.Books.Count);
                    book = DB.Books.ElementAt(bookPos);
                    if (book.IsCheckedOut)
                    {
                        book = null; // keep looking
                        continue;
                    }

                    int userPos = rnd.Next(DB.Users.Count);
                    User user = DB.Users.ElementAt(userPos);

                    try
                    {
                        libSvc.CheckOut(book.ID, user.ID);

                        logger.DebugFormat("'{0}' checked out to {1}", book.Title, user.UserName);
                    }
                    catch (Exception)
                    {
                        book = null; // keep looking
                    }
                }
            }

            logger.InfoFormat("{0} Checkouts Created", Settings.Default.SeedBooksTotalCheckedOut);
        }
    }
}
