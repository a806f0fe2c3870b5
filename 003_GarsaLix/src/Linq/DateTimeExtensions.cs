/*
 * Converts a DateTime to whole seconds since the Unix epoch, after converting it to UTC.
 */
using System;

namespace GarsaLix.Linq
{
  public static class DateTimeExtensions
  {
    public static Int32 ToUnixDateTime(this DateTime dt)
    {
      return (Int32)((dt.ToUniversalTime().Ticks - 621355968000000000L) / 10000000L);
    }
  }
}
