using System;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// DataValid's checks under the name the views and the database classes use, plus IsDate.
    /// </summary>
    public class Util : DataValid
    {
        public static bool IsDate(string value)
        {
            DateTime date;
            return !IsNull(value) && DateTime.TryParse(value, out date);
        }
    }
}
