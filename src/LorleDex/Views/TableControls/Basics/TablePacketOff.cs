/*
 * Defines the drop-record panel that lists parcels leaving the sorter: barcode, feed table, car,
 * logic and dropped slot, destination group, error and intercept codes, PLC data and record time.
 * Init builds the column map and a PanelTable bound to DaoPacketOff, which GetUserControl returns
 * to the Global menu. The error-code and intercept columns show raw numbers; their header text
 * lists what each number means, so the labels serve as the legend.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using CalraNor.Database.Dao;
using CalraNor.Views.Tables;
using LorleDex.Views.TableControls.Basics.Dao;

namespace LorleDex.Views.TableControls.Basics
{
    class TablePacketOff : TableBase
    {
        public const string PANEL_NAME = "PacketOff";

        private PanelTable control;

        /// <summary>
        /// Column key to display settings; key order follows the order of the Add calls, and a
        /// duplicate key would throw.
        /// </summary>
        private Dictionary<string, TableParams> fields;

        private static TablePacketOff instance;

        public static TablePacketOff Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TablePacketOff();
                }
                return instance;
            }
        }

        public TablePacketOff()
        {
            Init();
        }

        public override void Init()
        {
            fields = new Dictionary<string, TableParams>();
            fields.Add("id", new TableParams("id", "ID", true, true, false, true, 1));
            fields.Add("barcode", new TableParams("barcode", "条码", true, true, false, true, 2));
            fields.Add("platId", new TableParams("platId", "供件台", true, true, false, true, 1));  
            fields.Add("carId", new TableParams("carId", "小车号", true, true, false, true, 1));
            fields.Add("logicSlot",new TableParams("logicSlot","逻辑格口",true,true,false,true,1));
            fields.Add("slotSource",new TableParams("slotSource","格口组源",true,true,false,true,1));
            fields.Add("destinationCode", new TableParams("destinationCode", "目的地组", true, true, false, true, 2));
            fields.Add("droppedSlot", new TableParams("droppedSlot", "落格格口", true, true, false, true, 1));  
            // The header spells out the codes 0, 1 and 2, so a new code value needs this header
            // text updated to stay readable.
            fields.Add("droppedErrorCode", new TableParams("droppedErrorCode", "0正常1无信息2超时", true, true, false, true, 1)); 
            fields.Add("interceptFlag", new TableParams("interceptFlag", "1正常2拦截", true, true, false, true, 1));
            fields.Add("obrNumber",new TableParams("obrNumber","OBR次数",true,true,false,true,1));
            // The two PLC columns pass false as their fourth flag, as the slots and logicSlot
            // columns do in the scan panel.
            fields.Add("plcDeflection",new TableParams("plcDeflection","PLC偏差",true,false,false,true,1));  
            fields.Add("plcId", new TableParams("plcId", "PLCID", true, false, false, true, 1));  
            fields.Add("recordDate", new TableParams("recordDate", "记录时间", true, true, false, true, 2, ColumnType.TIME));

            control = new PanelTable();
            // Passes true as the last Init argument, where the scan and feed panels pass false.
            control.Init("落格", this, DaoPacketOff.Instance, fields, 25, 0, 0, true);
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
