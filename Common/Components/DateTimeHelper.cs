using System;

namespace LiteBlog.Common.Components
{
    public static class DateTimeHelper
    {
        /// <summary>The settings' time zone id; the settings component sets it when it reads them.</summary>
        public static string TimeZone { get; set; }

        /// <summary>Now, in the settings' time zone (the machine's when none is set or known).</summary>
        public static DateTime Now
        {
            get
            {
                try
                {
                    if (!string.IsNullOrEmpty(TimeZone))
                    {
                        return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, TimeZone);
                    }
                }
                catch (TimeZoneNotFoundException)
                {
                }
                return DateTime.Now;
            }
        }
    }
}
