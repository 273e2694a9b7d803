using CalraNor.Common.Log;
using CalraNor.Views.Tables;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Data;
using System.IO;

namespace CalraNor.Common.Excel
{
    public class ExportExcel
    {
        /// <summary>
        /// Asks where to save, then writes the table there. False when the user cancels or the
        /// file cannot be written.
        /// </summary>
        public bool ExcelExport(SaveFileDialog dialog, DataTable table, string fileName, TableBase tableBase)
        {
            dialog.FileName = fileName;
            dialog.DefaultExt = ".xlsx";
            dialog.Filter = "Excel 工作簿|*.xlsx|Excel 97-2003 工作簿|*.xls";
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            return WriteExcel(table, dialog.FileName, tableBase);
        }

        /// <summary>
        /// Writes a header row of the column names, then one row per data row, as .xls when the
        /// path ends so and .xlsx otherwise. TableBase.DoExport sees each row once it is filled.
        /// </summary>
        public bool WriteExcel(DataTable table, string path, TableBase tableBase)
        {
            try
            {
                IWorkbook workbook = path.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
                ISheet sheet = workbook.CreateSheet();
                IRow header = sheet.CreateRow(0);
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    header.CreateCell(i).SetCellValue(table.Columns[i].ColumnName);
                }
                for (int r = 0; r < table.Rows.Count; r++)
                {
                    IRow row = sheet.CreateRow(r + 1);
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        object value = table.Rows[r][i];
                        row.CreateCell(i).SetCellValue(value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : value.ToString());
                    }
                    if (tableBase != null)
                    {
                        tableBase.DoExport(table, row, sheet, r + 1);
                    }
                }
                using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    workbook.Write(stream);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogError("ExcelExport", "Catch an exception : " + ex.Message);
                return false;
            }
        }
    }
}
