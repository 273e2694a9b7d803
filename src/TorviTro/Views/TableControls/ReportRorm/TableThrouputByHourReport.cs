/*
 * Sets up a throughput report panel: three column definitions, a PanelTable bound to
 * DaoThruputGeneral with a line chart, and an interval combo box. Changing the combo selection
 * passes the chosen minute value as a string to DaoThruputGeneral.setInterval. The shared instance
 * runs Init from its constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using TorviTro.Views.TableControls.ReportRorm.Dao;
using CalraNor.Views.Tables;
using CalraNor.Database.Dao;    
  //吞吐量视图
namespace TorviTro.Views.TableControls.ReportRorm
{
    internal class TableThrouputByHourReport : TableBase
    {
        /// <summary>
        /// Returned by GetPanelName as this panel's identifier.
        /// </summary>
        public const String PANEL_NAME = "ThrouputByHour";
        private PanelTable control;
        private Dictionary<string, TableParams> fields;
        private static TableThrouputByHourReport instance;
        public static TableThrouputByHourReport Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TableThrouputByHourReport();
                }

                return instance;
            }
        }

        /// <summary>
        /// Filled once by CreateComboBox and read back in Box_SelectionChanged.
        /// </summary>
        private ComboBox box = new ComboBox();

        public TableThrouputByHourReport()
        {
            Init();
        }

        ///
        /// 初始化面板，须事先定义fields
        /// 
        public override void Init()
        {
            // Keys recordDate, tpkey and total name the columns the panel shows.
            fields = new Dictionary<String, TableParams>
            {
                {
                   "recordDate", new TableParams("recordDate", "记录时间", true, true, false, false, 1, ColumnType.DATE, null)
                },
                {
                   "tpkey", new TableParams("tpkey", "记录时间(向后间隔)", true, false, false, true, 1, ColumnType.DATE, null)
                },

                {
                    "total", new TableParams("total", "票数", true, false, false, true , 1, ColumnType.TEXT, null)
                }
            };

            control = new PanelTable();
            control.Init("吞吐量概览", this, DaoThruputGeneral.Instance, fields, 25,0,0, true , true);
           
            // Registers the combo box as the intervalCb condition field shown with the query
            // inputs.
            control.CreateConditionField("intervalCb", "间隔(分钟)", CreateComboBox());
            control.CreateChart(System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line, CalraNor.Views.Charts.ChartUtil.ChartDataType.Customer, 10, 0, null);
        }

        /// <summary>
        /// Items are minute counts from 1 up to 1440, which is one full day.
        /// </summary>
        private ComboBox CreateComboBox()
        {
            box.Width = 50;
            box.Height = 20;
            box.Items.Add("1");
            box.Items.Add("3");
            box.Items.Add("5");
            box.Items.Add("10");
            box.Items.Add("15");
            box.Items.Add("20");
            box.Items.Add("30");
            box.Items.Add("45");
            box.Items.Add("60");

            box.Items.Add("1440");
            // Index 1 selects "3". The handler is attached afterwards, so this initial choice does
            // not call setInterval.
            box.SelectedIndex = 1;

            box.SelectionChanged += Box_SelectionChanged;
            return box;
        }
        /// <summary>
        /// The items are plain strings, so SelectedValue is the chosen text, such as "15". Any
        /// exception is swallowed, which leaves the previously set interval in place.
        /// </summary>
        private void Box_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                if (box.SelectedValue.ToString().Length > 0)
                {

                    DaoThruputGeneral.Instance.setInterval(box.SelectedValue.ToString());
                }

            }
            catch (Exception)
            { }


        }
        public override UserControl GetUserControl()
        {
            return control;
        }

        public override String GetPanelName()
        {
            return PANEL_NAME;
        }

        public override void DoRefresh()
        {
           
        }
    }
}
