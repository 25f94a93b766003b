/*
 * Models a library member as loaded from CSV or posted as JSON. It also tracks the books the
 * member currently holds and two values derived from the birthday string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;


namespace jQueryTrainingWebService.Models
{
    public class User
    {
        public int ID { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }

        // Password is accepted on input but never written to responses
        public bool ShouldSerializePassword()
        {
            return false;
        }

        public string Gender { get; set; }
        public string Birthday { get; set; }

        // Leverages Birthdate to provide an approximate number of years old
        public int Age
        {
            get
            {
                if (BirthdayDate.HasValue)
                {
                    TimeSpan diff = DateTime.Now.Subtract(BirthdayDate.Value);

                    double days = diff.TotalDays;
                    // The cast applies to days before the division, so 10,000.7 days becomes
                    // 10,000, and 10,000 / 365 gives 27 years; leap days are ignored.
                    return (int)days / 365;
                }
                return 0;
            }
        }

        /// <summary>
        /// Parsed from a year-month-day Birthday such as 1990-03-07 and kept out of the JSON. A
        /// null, malformed or impossible date yields null, which makes Age 0.
        /// </summary>
        [JsonIgnore]
        public DateTime? BirthdayDate
        {
            get
            {
                try
                {
                    string[] values = Birthday.Split('-');
                    return new DateTime(Int16.Parse(values[0]), Int16.Parse(values[1]), Int16.Parse(values[2]));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Holds the same Book instances as DB.Books, which lets ReturnBook remove an entry by
        /// reference. LibraryService adds and removes entries in step with each book's
        /// CheckedOutToUser.
        /// </summary>
        public List<Book> Books = new List<Book>();

        public int BookCount
        {
            get { return Books.Count(); }
        }

        public void CheckOut(Book book)
        {
            this.Books.Add(book);
        }

        public void ReturnBook(Book book)
        {
            this.Books.Remove(book);
        }

        public override string ToString()
        {
            return string.Format("{0}: {1} {2} - {3}", ID, FirstName, LastName, UserName);
        }
    }
}
