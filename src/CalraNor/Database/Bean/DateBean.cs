namespace CalraNor.Database.Bean
{
    /// <summary>
    /// A date range condition (ParamBean type 2), both ends as "yyyy-MM-dd HH:mm:ss"; an empty
    /// end leaves that side open.
    /// </summary>
    public class DateBean
    {
        public string BeginDate { get; set; }

        public string EndDate { get; set; }

        public DateBean(string beginDate, string endDate)
        {
            BeginDate = beginDate;
            EndDate = endDate;
        }
    }
}
