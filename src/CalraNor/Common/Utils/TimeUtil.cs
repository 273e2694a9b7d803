using System;

namespace CalraNor.Common.Utils
{
    public class TimeUtil
    {
        /// <summary>
        /// Pads a number to two digits, "5" gives "05".
        /// </summary>
        public static string doGetTimeForTwo(string value)
        {
            return value.PadLeft(2, '0');
        }

        /// <summary>
        /// Joins the date part of date with the given time, as "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        public static string createQueryTimeStamp(string date, string hour, string minute, string second)
        {
            return DateTime.Parse(date).ToString("yyyy-MM-dd") + " " + doGetTimeForTwo(hour) + ":"
                + doGetTimeForTwo(minute) + ":" + doGetTimeForTwo(second);
        }
    }
}
