/*
 * Carries the user and book IDs posted to the checkout action.
 */
namespace jQueryTrainingWebService.Models
{
    public class UserBookPairDTO
    {
        public int UserID { get; set; }
        public int BookID { get; set; }
    }
}
