/*
 * Builds a report panel over DaoPackOnInfo. Init fills a dictionary with a plat id column, 24
 * hourly columns keyed "0点" through "23点", a total column and a record date column, then binds
 * them and the DAO into a new PanelTable and sets its date-time picker. Unlike
 * TableDroppedOffByPlatReport, it creates no chart. The constructor runs Init, so the control is
 * ready before GetUserControl is called, and Instance hands out one lazily created object.
 */
using CalraNor.Database.Dao;
using CalraNor.Views.Tables;
using TorviTro.Views.TableControls.ReportRorm.Dao;
using System.Collections.Generic;

namespace TorviTro.Views.TableControls.ReportRorm
{
    class TablePackOnByPlatReport : TableBase
    {
        public const string PANEL_NAME = "TablePackOnByPlatReport";

        PanelTable control;
        Dictionary<string, TableParams> fields;

        /// <summary>
        /// Null until Instance is first read; after that it keeps the first object made through
        /// Instance.
        /// </summary>
        static TablePackOnByPlatReport instance;

        /// <summary>
        /// Creates the object on the first read and returns that same object on later reads.
        /// </summary>
        public static TablePackOnByPlatReport Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TablePackOnByPlatReport();
                }

                return instance;
            }
        }

        public TablePackOnByPlatReport()
        {
            Init();
        }

        public override void Init()
        {
            // The collection initializer calls Add for each pair, so a repeated key throws when
            // Init runs. The hourly columns carry false as their second flag, where plat id and
            // record date carry true. The total column alone ends with 2 instead of 1.
            fields = new Dictionary<string, TableParams>()
            {
                {"platId" , new TableParams("platId" , "供件台号" , true, true, false, true,1 )},
                {"0点" , new TableParams("0点" , "0 点" , true, false, false, true,1 )},
                {"1点" , new TableParams("1点" , "1 点" , true, false, false, true,1 )},
                {"2点" , new TableParams("2点" , "2 点" , true, false, false, true,1 )},
                {"3点" , new TableParams("3点" , "3 点" , true, false, false, true,1 )},
                {"4点" , new TableParams("4点" , "4 点" , true, false, false, true,1 )},
                {"5点" , new TableParams("5点" , "5 点" , true, false, false, true,1 )},
                {"6点" , new TableParams("6点" , "6 点" , true, false, false, true,1 )},
                {"7点" , new TableParams("7点" , "7 点" , true, false, false, true,1 )},
                {"8点" , new TableParams("8点" , "8 点" , true, false, false, true,1 )},
                {"9点" , new TableParams("9点" , "9 点" , true, false, false, true,1 )},
                {"10点" , new TableParams("10点" , "10 点" , true, false, false, true,1 )},
                {"11点" , new TableParams("11点" , "11 点" , true, false, false, true,1 )},
                {"12点" , new TableParams("12点" , "12 点" , true, false, false, true,1 )},
                {"13点" , new TableParams("13点" , "13 点" , true, false, false, true,1 )},
                {"14点" , new TableParams("14点" , "14 点" , true, false, false, true,1 )},
                {"15点" , new TableParams("15点" , "15 点" , true, false, false, true,1 )},
                {"16点" , new TableParams("16点" , "16 点" , true, false, false, true,1 )},
                {"17点" , new TableParams("17点" , "17 点" , true, false, false, true,1 )},
                {"18点" , new TableParams("18点" , "18 点" , true, false, false, true,1 )},
                {"19点" , new TableParams("19点" , "19 点" , true, false, false, true,1 )},
                {"20点" , new TableParams("20点" , "20 点" , true, false, false, true,1 )},
                {"21点" , new TableParams("21点" , "21 点" , true, false, false, true,1 )},
                {"22点" , new TableParams("22点" , "22 点" , true, false, false, true,1 )},
                {"23点" , new TableParams("23点" , "23 点" , true, false, false, true,1 )},
                {"总计" , new TableParams("总计" , "总计" , true, false, false, true,2 )},
                {"recordDate" , new TableParams("recordDate" , "记录时间" , true, true, false, false,1 ,ColumnType.TimePicker)}
            };

            // Each Init call makes a fresh PanelTable, dropping the one that GetUserControl
            // returned before.
            control = new PanelTable();
            control.Init("供件效率统计", this, DaoPackOnInfo.Instance, fields,
                    25, 0, 0, true, true);
            // Same range as the other report: nine zero values, then 23:59:59 as the end time of
            // day.
            int endHour = 23, endMinute = 59, endSecond = 59;
            control.SetDateTimePicker(
                    0, 0, 0, 0, 0, 0, 0, 0, 0,
                    endHour, endMinute, endSecond);
        }


        /// <summary>
        /// Hands back the PanelTable from Init as a WPF UserControl for the host to place.
        /// </summary>
        public override System.Windows.Controls.UserControl GetUserControl()
        {
            return control;
        }

        /// <summary>
        /// Returns the fixed PANEL_NAME constant, which matches the class name string.
        /// </summary>
        public override string GetPanelName()
        {
            return PANEL_NAME;
        }

        public override void DoRefresh()
        {
        }
    }

}
