/*
 * Produces random digit strings shaped like phone numbers and postal codes, drawing from one
 * shared Random.
 */
using System.Linq;
using System;

namespace jQueryTrainingWebService.Utils
{
  public static class PropertyValueGenerator
  {
    
    private static Random random = new Random();


    public static string GetRandomPhoneNumber()
    {
      // Random.Next excludes its upper bound, so the first digit is 1 to 9 and the others 0 to 9,
      // e.g. 555.012.3456.
      var part1 = string.Format("{0}{1}{2}", random.Next(1, 10), random.Next(0, 10), random.Next(0, 10) );
      var part2 = string.Format("{0}{1}{2}", random.Next(0, 10), random.Next(0, 10), random.Next(0, 10));
      var part3 = string.Format("{0}{1}{2}{3}", random.Next(0, 10), random.Next(0, 10), random.Next(0, 10), random.Next(0, 10));

      return string.Format("{0}.{1}.{2}", part1, part2, part3);
    }
    public static string GetRandomPostalCode()
    {
      // Joins five digits with no separator and a nonzero first digit, e.g. 90210.
      return string.Join("", new int[]{
        random.Next(1, 10),
        random.Next(0, 10),
        random.Next(0, 10),
        random.Next(0, 10),
        random.Next(0, 10) });
    }
  }

}
