/*
 * Defines the hourly feed efficiency table (供件效率统计) for each feed station, loaded through
 * DaoPackOnInfoExtend. It has a station number column, twenty-four hour columns, a total column
 * and a record-time column. Init builds the field map with a collection initializer, and the
 * constructor runs Init, so the panel is complete as soon as the shared Instance or any new object
 * exists. No chart is created here, unlike the sibling report tables. GetPanelName returns the
 * PANEL_NAME constant, which equals the class name.
 */
using CalraNor.Views.Charts;
using CalraNor.Views.Tables;
using System;
using System.Collections.Generic;


namespace TorviTro.Views.TableControls.ReportRorm
{
    /// <summary>
    /// 每点供件效率统计表
    /// </summary>
    class TablePackOnByPlatExtenReport : TableBase
    {
        public const String PANEL_NAME = "TablePackOnByPlatExtenReport";


        private PanelTable control;
        // 表格要显示的字段
        private Dictionary<string, TableParams> fields;

        private static TablePackOnByPlatExtenReport instance;
        public static TablePackOnByPlatExtenReport Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TablePackOnByPlatExtenReport();
                }
                return instance;
            }
        }

        public TablePackOnByPlatExtenReport()
        {
            this.Init();
        }

        public override void Init()
        {
            // Each hour column is keyed by the hour followed by 点 (o'clock), from 0点 to 23点, and
            // headed by the zero-padded hour, so key 7点 shows as 07. The initializer calls Add for
            // every entry, so a repeated key throws ArgumentException when Init runs.
            fields = new Dictionary<string, TableParams>
            {
                {"platId", new TableParams("platId", "供件台号", true, true, false, true,1, ColumnType.TEXT, null) },
                {"0点", new TableParams("0点","00", true, false, false, true, 1, ColumnType.TEXT, null)},
                {"1点", new TableParams("1点", "01", true, false, false, true,1, ColumnType.TEXT, null) },
                {"2点", new TableParams("2点", "02", true, false, false, true,1, ColumnType.TEXT, null) },
                {"3点", new TableParams("3点", "03", true, false, false, true,1, ColumnType.TEXT, null) },
                {"4点", new TableParams("4点", "04", true, false, false, true,1, ColumnType.TEXT, null) },
                {"5点", new TableParams("5点", "05", true, false, false, true,1, ColumnType.TEXT, null) },
                {"6点", new TableParams("6点", "06", true, false, false, true,1, ColumnType.TEXT, null) },
                {"7点", new TableParams("7点", "07", true, false, false, true,1, ColumnType.TEXT, null) },
                {"8点", new TableParams("8点", "08", true, false, false, true,1, ColumnType.TEXT, null) },
                {"9点", new TableParams("9点", "09", true, false, false, true,1, ColumnType.TEXT, null) },

                {"10点", new TableParams("10点", "10", true, false, false, true,1, ColumnType.TEXT, null) },
                {"11点", new TableParams("11点", "11", true, false, false, true,1, ColumnType.TEXT, null) },
                {"12点", new TableParams("12点", "12", true, false, false, true,1, ColumnType.TEXT, null) },
                {"13点", new TableParams("13点", "13", true, false, false, true,1, ColumnType.TEXT, null) },
                {"14点", new TableParams("14点", "14", true, false, false, true,1, ColumnType.TEXT, null) },
                {"15点", new TableParams("15点", "15", true, false, false, true,1, ColumnType.TEXT, null) },
                {"16点", new TableParams("16点", "16", true, false, false, true,1, ColumnType.TEXT, null) },
                {"17点", new TableParams("17点", "17", true, false, false, true,1, ColumnType.TEXT, null) },
                {"18点", new TableParams("18点", "18", true, false, false, true,1, ColumnType.TEXT, null) },
                {"19点", new TableParams("19点", "19", true, false, false, true,1, ColumnType.TEXT, null) },
                {"20点", new TableParams("20点", "20", true, false, false, true,1, ColumnType.TEXT, null) },
                {"21点", new TableParams("21点", "21", true, false, false, true,1, ColumnType.TEXT, null) },
                {"22点", new TableParams("22点","22", true, false, false, true, 1, ColumnType.TEXT, null)},
                {"23点", new TableParams("23点", "23", true, false, false, true,1, ColumnType.TEXT, null) },
                {"总计", new TableParams("总计", "总计", true, false, false, true,2, ColumnType.TEXT, null) },


                {"recordDate", new TableParams("recordDate", "记录时间", true, true, false, false, 1, ColumnType.DATE, null) }
            };
            // 创建表格控件
            control = new PanelTable();
            // The panel receives the 27-entry field map: platId, the 24 hour columns, 总计 and
            // recordDate.
            control.Init("供件效率统计", this,Dao.DaoPackOnInfoExtend.Instance, fields, 25, 0, 0, true, true);
            // The second argument here is 0, where the peak and daily tables pass -1. The other
            // values match theirs.
            control.SetDateTimePicker(0, 0, 0, 0, 0, 0, 0, 0, 0, 23, 59, 59);
        }


        public override System.Windows.Controls.UserControl GetUserControl()
        {
            // Returns the panel built in Init. Because the constructor always runs Init, this is
            // not null for any constructed instance.
            return control;
        }

        public override string GetPanelName()
        {
            return TablePackOnByPlatExtenReport.PANEL_NAME;
        }

        public override void DoRefresh()
        {

        }
    }
}
