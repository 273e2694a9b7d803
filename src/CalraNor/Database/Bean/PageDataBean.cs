/*
 * Carries one page of query results together with its paging figures; the constructor derives the
 * page count from the row count and the page size.
 */
using System.Data;

namespace CalraNor.Database.Bean
{
    /// <summary>
    /// 页面数据传输对象
    /// </summary>
    public class PageDataBean
    {
        public PageDataBean(int rowCount, int pageSize)
        {
            RowCount = rowCount;
            // When the page size or the row count is zero, there is one page and PageSize stays 0.
            if (pageSize != 0)
            {
                if (RowCount == 0)
                {
                    PageCount = 1;
                    CurrentPage = 1;
                }
                else
                {
                    PageSize = pageSize;
                    // Rounds up, so 25 rows at 10 per page give 3 pages and 20 rows give 2. On
                    // this path CurrentPage stays 0 until it is set.
                    if (RowCount % PageSize == 0)
                        PageCount = RowCount / PageSize;
                    else PageCount = RowCount / PageSize + 1;
                }
            }
            else
            {
                PageCount = 1;
                CurrentPage = 1;
            }
        }

        public int CurrentPage { get; set; }

        public int RowCount { get; set; }

        public int PageCount { get; set; }

        public int PageSize { get; set; }

        public DataTable QueryDataTable { get; set; }
    }
}
