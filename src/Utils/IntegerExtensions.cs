/*
 * Formats a count phrase: 3 with "file" gives "3 files found", while 1 gives "1 file found".
 */
namespace jQueryTrainingWebService.Utils
{
  public static class IntegerExtensions
  {
    public static string toFoundCount(this int val, string word, string action="found")
    {
      return string.Format("{0} {1}{2} {3}", val, word, val == 1 ? string.Empty : "s", action); 
    }

  }
}
