/*
 * Represents one library book whose loan state is just the ID of the user holding it, with no
 * value while the book is on the shelf.
 */
namespace jQueryTrainingWebService.Models
{
    public class Book
    {
        public int ID { get; set; }
        public int Year { get; set; }
        public string Author { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Derived from CheckedOutToUser, so there is no separate flag to keep in step.
        /// </summary>
        public bool IsCheckedOut
        { 
            get { return CheckedOutToUser.HasValue; }
        }

        public int? CheckedOutToUser { get; set; }

        public void Checkin()
        {
            this.CheckedOutToUser = null;
        }

        public void Checkout(int userId)
        {
            this.CheckedOutToUser = userId;
        }

        public override string ToString()
        {
            return string.Format("{0}: '{1}' ({2}) by {3}", ID, Title, Year, Author);
        }
    }
}
