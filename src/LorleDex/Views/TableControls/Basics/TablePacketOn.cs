/*
 * Defines the feed-record panel listing parcels placed on the sorter: barcode, car, feed table,
 * feed mode and record time. Init builds the column map and a PanelTable bound to DaoPacketOn,
 * imported from the TorviTro namespace, and GetUserControl returns that control.
 */
using CalraNor.Database.Dao;
using CalraNor.Views.Tables;
using System.Collections.Generic;
using System.Windows.Controls;
using TorviTro.Views.TableControls.Basics.Dao;

namespace LorleDex.Views.TableControls.Basics
{
    class TablePacketOn : TableBase
    {
        public const string PANEL_NAME = "PacketOn";

        private PanelTable control;

        /// <summary>
        /// Column key to display settings; each key is the database field name repeated as the
        /// first TableParams argument.
        /// </summary>
        private Dictionary<string, TableParams> fields;

        private static TablePacketOn instance;

        public static TablePacketOn Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TablePacketOn();
                }
                return instance;
            }
        }

        public TablePacketOn()
        {
            Init();
        }

        /// <summary>
        /// The feed-mode column passes false as its fourth flag, unlike the other columns here.
        /// </summary>
        public override void Init()
        {
            fields = new Dictionary<string, TableParams>();
            fields.Add("id", new TableParams("id", "ID", true, true, false, true, 1));
            fields.Add("barcode", new TableParams("barcode", "条码", true, true, false, true, 2));
            fields.Add("carId", new TableParams("carId", "小车号", true, true, false, true, 1));
            fields.Add("platId", new TableParams("platId", "供件台", true, true, false, true, 1));
            fields.Add("platMode", new TableParams("platMode", "供件模式", true, false, false, true,1)); 
            fields.Add("recordDate", new TableParams("recordDate", "记录时间", true, true, false, true,1, ColumnType.TIME));

            control = new PanelTable();
            // Same Init call as the scan panel, with false as the final flag.
            control.Init("上件", this, DaoPacketOn.Instance, fields, 25, 0, 0, false);
            control.SetDateTimePicker(-1, 0, 0, 0, 0, 0, 0, 0, 0, 23, 59, 59);
        }

        public override UserControl GetUserControl()
        {
            return control;
        }
        public override string GetPanelName()
        {
            return PANEL_NAME;
        }
        public override void DoRefresh()
        {

        }
    }
}
