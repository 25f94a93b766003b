using System;

namespace jQueryTrainingWebService.Utils
{
  public static class TimeExtension
  {
    static DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long ToUnixTime(this DateTime dt)
    {
      // Seconds are rounded to a whole number before scaling, so 1.6 s gives 2000, not 1600. Kind
      // is ignored, so a local time is treated as UTC.
      return Convert.ToInt64((dt - EPOCH).TotalSeconds) * 1000;
    }

    public static DateTime ToDateTime(this long unixTime)
    {
      // Integer division drops the sub-second part, e.g. 1999 gives one second. The result is UTC.
      return EPOCH.AddSeconds(unixTime / 1000);
    }
  }
}
