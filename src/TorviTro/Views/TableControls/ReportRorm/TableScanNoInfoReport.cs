/*
 * Sets up a report for each feed station that compares items with scan information (有信息件) against
 * items without it (无信息件). It has columns for station number, total, the two slot-flag counts and
 * record time, loaded through DaoScanInfo and shown with a percentage line chart. The constructor
 * runs Init, and Instance creates one shared object on first use, so GetUserControl always has a
 * built panel to return.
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
    class TableScanNoInfoReport : TableBase
    {
        public const String PANEL_NAME = "TableScanNoInfoReport";


        private PanelTable control;
        // 表格要显示的字段
        private Dictionary<string, TableParams> fields;

        private static TableScanNoInfoReport instance;
        public static TableScanNoInfoReport Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TableScanNoInfoReport();
                }
                return instance;
            }
        }

        public TableScanNoInfoReport()
        {
            this.Init();
        }

        public override void Init()
        {
            fields = new Dictionary<string, TableParams>();
            fields.Add("platId", new TableParams("platId", "供件台号", true, true, false, true, 1, ColumnType.TEXT, null));
            fields.Add("总计", new TableParams("总计", "总计", true, true, false, true, 1, ColumnType.TEXT, null));
            
            // The keys for the two count columns come from constants on DaoScanInfo, the same
            // class that supplies the data object. If the two constants were equal, the second Add
            // would throw ArgumentException.
            fields.Add(Dao.DaoScanInfo.COLUMN_SLOTFLAG_0, new TableParams(Dao.DaoScanInfo.COLUMN_SLOTFLAG_0, "有信息件", true, true, false, true, 1, ColumnType.TEXT, null));
            fields.Add(Dao.DaoScanInfo.COLUMN_SLOTFLAG_1, new TableParams(Dao.DaoScanInfo.COLUMN_SLOTFLAG_1, "无信息件", true, true, false, true, 1, ColumnType.TEXT, null));

            fields.Add("recordDate", new TableParams("recordDate", "记录时间", true, true, false, false, 1, ColumnType.DATE, null));
            // 创建表格控件
            control = new PanelTable();
            control.Init("无信息统计", this, Dao.DaoScanInfo.Instance, fields, 25, 0, 0, true, true);
            control.SetDateTimePicker(0, 0, 0, 0, 0, 0, 0, 0, 0, 23, 59, 59);
            // This chart uses TYPE_PERCENT with a last argument of 1, where the peak and daily
            // tables chart TYPE_COUNT with 10.
            control.CreateChart(SeriesChartType.Line, ChartUtil.ChartDataType.TYPE_PERCENT, 1);
        }


        public override System.Windows.Controls.UserControl GetUserControl()
        {
            return control;
        }

        public override string GetPanelName()
        {
            return TableScanNoInfoReport.PANEL_NAME;
        }

        public override void DoRefresh()
        {

        }
    }
}
