using System;

namespace jQueryTrainingWebService.Utils
{
  public static class TimeExtension
  {
    static DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long ToUnixTime(this DateTime dt)
    {
      // Kind is ignored, so a local time is treated as UTC.
      return (dt - EPOCH).Ticks / TimeSpan.TicksPerMillisecond;
    }

    public static DateTime ToDateTime(this long unixTime)
    {
      // The result is UTC.
      return EPOCH.AddMilliseconds(unixTime);
    }
  }
}
