/*
 * Imports one Excel sheet into the database. ExcelImport picks the file, shows a progress dialog,
 * and runs ReadExcel on a thread-pool thread once the dialog has loaded. ReadExcel maps header
 * cells to field definitions, builds a string DataTable, lets the table view validate it, and
 * hands the rows to the DAO's batch insert as ParamBean dictionaries. The progress field holds the
 * open dialog, so changeProgress calls made during an import update it through its dispatcher and
 * are ignored at other times. Every failure comes back as text to show, never as an exception.
 */
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;
using CalraNor.Views.Dialog;
using CalraNor.Views.Tables;
using CalraNor.Views.Widgets;
using Microsoft.Win32;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CalraNor.Common.Excel
{
    public class ImportExcel
    {
        /// <summary>
        /// One shared instance, created on the first read of Instance.
        /// </summary>
        private static ImportExcel instance = null;

        public static ImportExcel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ImportExcel();
                }
                return instance;
            }
        }

        // The progress dialog of the running import, kept as object so this class loads where
        // the WPF assemblies are missing.
        private object progress = null;

        /// <summary>
        /// Asks for the file, then imports it behind a progress dialog. Returns the text to show,
        /// empty when the user cancels.
        /// </summary>
        public string ExcelImport(OpenFileDialog dialog, TableBase tableBase, Dictionary<string, TableParams> fields, DaoBase dao, string sheetName, string tableName)
        {
            dialog.Filter = "Excel 文件|*.xlsx;*.xls";
            if (dialog.ShowDialog() != true)
            {
                return "";
            }
            // Assigned on the worker thread and returned once ShowProgressDialog comes back.
            string result = "";
            ProgressDialog progressDialog = new ProgressDialog();
            progressDialog.ProgressTitle = "正在导入" + Path.GetFileName(dialog.FileName);
            // The work starts once the dialog shows, so the close below always finds it open.
            progressDialog.Loaded += (s, e) => ThreadPool.QueueUserWorkItem(state =>
            {
                // ReadExcel catches its own exceptions, so the close on the next line is reached
                // even when the import fails.
                result = ReadExcel(dialog.FileName, tableBase, fields, dao, sheetName, tableName);
                // Closed through the dialog's dispatcher because this runs on a pool thread, not
                // the UI thread.
                progressDialog.Dispatcher.Invoke(new Action(DialogTools.CloseCurrentDialog));
            });
            // Set before the dialog shows so changeProgress calls from the import reach it, and
            // cleared afterwards so later calls do nothing.
            progress = progressDialog;
            DialogTools.ShowProgressDialog(progressDialog);
            progress = null;
            return result;
        }

        /// <summary>
        /// Reads the first sheet (or sheetName): row 0's headers are matched to the fields'
        /// column names, list values turned back into their keys, and the rows, once
        /// TableBase.DoImportChecked passes them, go to dao.BatchAddData.
        /// </summary>
        public string ReadExcel(string path, TableBase tableBase, Dictionary<string, TableParams> fields, DaoBase dao, string sheetName, string tableName)
        {
            try
            {
                IWorkbook workbook;
                using (FileStream stream = File.OpenRead(path))
                {
                    // WorkbookFactory detects .xls or .xlsx from the content, and the workbook
                    // stays usable after the stream is closed.
                    workbook = WorkbookFactory.Create(stream);
                }
                // A sheet name that is not found gives null, and the next line then throws, which
                // is reported as an 导入失败 message.
                ISheet sheet = Util.IsNull(sheetName) ? workbook.GetSheetAt(0) : workbook.GetSheet(sheetName);
                IRow header = sheet.GetRow(0);
                Dictionary<int, TableParams> columns = new Dictionary<int, TableParams>();
                DataTable table = new DataTable(tableName);
                // LastCellNum is one past the last cell index. A header that matches no field, or
                // that maps to a FieldName already added, is skipped; headers "Name", "Age",
                // "Name" give columns 0 and 1 only.
                for (int i = header.FirstCellNum; i < header.LastCellNum; i++)
                {
                    ICell cell = header.GetCell(i);
                    // Matching uses the display ColumnName after trimming; when two fields share a
                    // ColumnName, the first one wins.
                    TableParams field = cell == null ? null : fields.Values.FirstOrDefault(f => f.ColumnName == cell.ToString().Trim());
                    if (field != null && !table.Columns.Contains(field.FieldName))
                    {
                        columns.Add(i, field);
                        table.Columns.Add(field.FieldName);
                    }
                }
                // LastRowNum is the index of the last row, so the bound is inclusive. Missing rows
                // are skipped, and a present row with no mapped cells becomes a row of empty
                // strings.
                for (int r = 1; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null)
                    {
                        continue;
                    }
                    DataRow dataRow = table.NewRow();
                    foreach (int i in columns.Keys)
                    {
                        dataRow[columns[i].FieldName] = GetValue(row.GetCell(i), columns[i]);
                    }
                    table.Rows.Add(dataRow);
                }
                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(table);
                // Without a table view, no validation takes place.
                if (tableBase != null && !tableBase.DoImportChecked(dataSet))
                {
                    return "数据校验未通过，未导入";
                }
                List<Dictionary<string, ParamBean>> list = new List<Dictionary<string, ParamBean>>();
                foreach (DataRow dataRow in table.Rows)
                {
                    Dictionary<string, ParamBean> maps = new Dictionary<string, ParamBean>();
                    foreach (DataColumn column in table.Columns)
                    {
                        // The keys are the FieldNames the DataTable columns were created with.
                        maps.Add(column.ColumnName, new ParamBean(dataRow[column]));
                    }
                    list.Add(maps);
                }
                // A negative count means the database call failed. Otherwise the message reports
                // rows read and rows inserted separately, for example 10 read and 8 inserted.
                int count = dao.BatchAddData(list);
                if (count < 0)
                {
                    return "执行数据库操作发生错误";
                }
                return tableName + " 导入完成，共读取" + table.Rows.Count + "条，导入" + count + "条";
            }
            catch (Exception ex)
            {
                Logger.LogError("ExcelImport", "Catch an exception : " + ex.Message);
                return "导入失败：" + ex.Message;
            }
        }

        /// <summary>
        /// Shows the import's progress; does nothing when no import dialog is open.
        /// </summary>
        public void changeProgress(string text, int value, int max)
        {
            if (progress != null)
            {
                ShowProgress(text, value, max);
            }
        }

        /// <summary>
        /// Together with the object-typed field, keeping this method separate means changeProgress
        /// never references ProgressDialog, so it can be compiled without the WPF type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowProgress(string text, int value, int max)
        {
            ProgressDialog dialog = progress as ProgressDialog;
            if (dialog == null)
            {
                return;
            }
            // Invoke is synchronous, so the import thread waits until the dialog has been updated.
            dialog.Dispatcher.Invoke(new Action(() =>
            {
                dialog.ProgressText = text;
                // The value is a percent: 30 of 120 gives 25.0. A max of 0 shows 0 instead of NaN
                // or infinity.
                dialog.ProgressValue = max == 0 ? 0 : value * 100.0 / max;
            }));
        }

        private static string GetValue(ICell cell, TableParams field)
        {
            if (cell == null)
            {
                return "";
            }
            // Date-formatted numeric cells use the same text format that ExportExcel writes; all
            // other cells give their trimmed text.
            string text = cell.CellType == CellType.Numeric && DateUtil.IsCellDateFormatted(cell)
                ? cell.DateCellValue.ToString("yyyy-MM-dd HH:mm:ss") : cell.ToString().Trim();
            // List columns store the key whose display Value equals the cell text, and the first
            // match wins. For example, key "1" with Value "Yes" turns "Yes" into "1". Text that
            // matches nothing is kept as it is.
            if (field.ColumnType == ColumnType.TYPE_LIST && field.Values != null)
            {
                foreach (KeyValuePair<string, PairInfo> pair in field.Values)
                {
                    if (pair.Value.Value == text)
                    {
                        return pair.Key;
                    }
                }
            }
            return text;
        }
    }
}
