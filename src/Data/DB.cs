/*
 * Holds the service's whole data set in two static lists that every request shares; both are null
 * until LibraryDataInit.Seed assigns them.
 */
using System.Collections.Generic;
using log4net;

using jQueryTrainingWebService.Properties;
using jQueryTrainingWebService.Services;
using jQueryTrainingWebService.Models;

namespace jQueryTrainingWebService.Data
{
    public class DB
    {
        public static List<User> Users;
        public static List<Book> Books;
    }
}
