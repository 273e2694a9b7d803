/*
 * Base for table views that supply a panel name and a user control; MenuManager's table overload
 * of CreateItem uses these to register the panel. Its import and export hooks all return true. It
 * also offers a helper that finds a cell's element in a DataGrid and builders for action button
 * maps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using NPOI.SS.UserModel;

namespace CalraNor.Views.Tables
{
    public abstract class TableBase
    {
        public abstract string GetPanelName();

        public abstract UserControl GetUserControl();

        public abstract void Init();

        public bool DoImportChecked(DataSet ds)
        {
            return true;
        }

        public bool DoOverrideImport()
        {
            return true;
        }

        public bool DoExport(DataTable dt, IRow iRow, ISheet sheet, long rowIndex)
        {
            return true;
        }

        /// <summary>
        /// Returns the cell content for a text column, the element named name inside the template
        /// for a template column (null if it is not a Button), and null for other column kinds or
        /// when no content has been generated for the row.
        /// </summary>
        public UIElement GetElementByColumn(DataGrid grid, string name, int rowIndex, int columnIndex)
        {

            DataRowView dr = grid.Items[rowIndex] as DataRowView;
            DataGridColumn column = grid.Columns[columnIndex];
            FrameworkElement e = column.GetCellContent(dr);

            if (e != null)
            {
                if (column is DataGridTextColumn)
                {
                    return e;
                }
                else if (column is DataGridTemplateColumn)
                {
                    return (column as DataGridTemplateColumn).CellTemplate.FindName(name, e) as Button;
                }
            }

            return null;

        }

        public abstract void DoRefresh();

        /// <summary>
        /// Maps action keys to an icon file and label; each call builds a new dictionary, so
        /// callers may change it without affecting others.
        /// </summary>
        public Dictionary<String, TableAction> GetUpdateAndDeleteButton()
        {
            Dictionary<String, TableAction> tableAction = new Dictionary<string, TableAction>();
            tableAction.Add("edit", new TableAction("edit.gif", "修改"));
            tableAction.Add("delete", new TableAction("delete.png", "删除"));

            return tableAction;
        }

        public Dictionary<String, TableAction> GetDeleteButton()
        {
            Dictionary<String, TableAction> tableAction = new Dictionary<string, TableAction>();
            tableAction.Add("delete", new TableAction("delete.png", "删除"));

            return tableAction;
        }
    }
}
