/*
 * Holds one page of a table query: the loaded DataTable, page number, page count, page size and
 * total rows; the constructor sets only PageSize and a private count, and the other properties
 * keep their defaults.
 */
using System.Data;

namespace CalraNor.Heper.Database.Bean
{
    public class DbPageData
    {
        public DbPageData(int count, int pageSize)
        {
            this.count = count;
            this.PageSize = pageSize;
        }

        //当前页码
        public int CurrentPage { get; set; }

        //页数
        public int PageCount { get; set; }

        // 每页记录数量
        public int PageSize { get; set; }

        // 表格数据
        public DataTable QueryDataTable { get; set; }

        //总记录数量
        public int RowCount { get; set; }

        private int count;
    }
}
