/*
 * Builds the daily peak report panel titled 峰值统计 (peak statistics). It holds one table with date,
 * maximum efficiency per hour (最大效率/小时) and record-time columns, read through DaoMaxPackOnByDay
 * and paired with a line chart. The constructor runs Init, so the panel, the field map and the
 * chart all exist before GetUserControl hands the panel to its host.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;
using CalraNor.Database;
using CalraNor.Database.Dao;
using CalraNor.Views.Charts;
using CalraNor.Views.Tables;
using CalraNor.Common;

namespace TorviTro.Views.TableControls.ReportRorm
{
    class TableMaxPackOnByDay : TableBase
    {
        public const String PANEL_NAME = "TableMaxPackOnByDay";


        private PanelTable control;
        // 表格要显示的字段
        private Dictionary<string, TableParams> fields;

        /// <summary>
        /// Instance creates this on first read and reuses it afterwards. The public constructor
        /// still lets callers build separate objects, and each one gets its own panel.
        /// </summary>
        private static TableMaxPackOnByDay instance;
        public static TableMaxPackOnByDay Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TableMaxPackOnByDay();
                }
                return instance;
            }
        }

        public TableMaxPackOnByDay()
        {
            this.Init();
        }

        public override void Init()
        {
            fields = new Dictionary<string, TableParams>();
            // Dictionary.Add throws ArgumentException on a repeated key, so each column key must
            // be unique. Each key repeats the column name given as the first TableParams argument.
            fields.Add("date", new TableParams("date", "时间", true, false, false, true, 1, ColumnType.TEXT, null));
            fields.Add("num", new TableParams("num", "最大效率/小时", true, false, false, true, 1, ColumnType.TEXT, null));
            fields.Add("recordDate", new TableParams("recordDate", "记录时间", true, true, false, false, 1, ColumnType.DATE, null));
            // 创建表格控件
            control = new PanelTable();
            control.Init("峰值统计", this, Dao.DaoMaxPackOnByDay.Instance, fields, 25, 0, 0, true, true);
            control.SetDateTimePicker(0, -1, 0, 0, 0, 0, 0, 0, 0, 23, 59, 59);
            control.CreateChart(SeriesChartType.Line, ChartUtil.ChartDataType.TYPE_COUNT, 10);
        }


        public override System.Windows.Controls.UserControl GetUserControl()
        {
            return control;
        }

        public override string GetPanelName()
        {
            return TableMaxPackOnByDay.PANEL_NAME;
        }

        public override void DoRefresh()
        {

        }
    }
}
