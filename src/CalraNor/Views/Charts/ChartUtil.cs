namespace CalraNor.Views.Charts
{
    public class ChartUtil
    {
        /// <summary>
        /// What the chart's values are. TYPE_PERCENT shows each value as a percent of the row's
        /// first x column; the other kinds show the values as they are.
        /// </summary>
        public enum ChartDataType
        {
            Customer,
            RecordDate,
            TYPE_COUNT,
            TYPE_PERCENT
        }
    }
}
