/*
 * Rounds a DateTime down to the whole second and keeps its Kind. For example, 12:00:05.750 becomes
 * 12:00:05.000.
 */
using System;

namespace SylaVo.Extensions
{
    public static class DateTimeExtensions
    {
        public static DateTime TruncateMilliseconds(this DateTime dateTime)
        {
            return new DateTime(dateTime.Ticks - dateTime.Ticks % TimeSpan.TicksPerSecond, dateTime.Kind);
        }
    }
}
