/*
 * Defines the machine-information panel, a singleton table of machine address, name, status and
 * record time rows. Its Init builds the column map and a PanelTable bound to DaoMachineInfo, and
 * GetUserControl returns that control to the Status menu.
 */
using CalraNor.Views.Tables;
using System.Collections.Generic;
using System.Windows.Controls;

namespace LorleDex.Views.TableControls.Basics
{
    class TableMachineInfo : TableBase
    {
        public const string PANEL_NAME = "MachineInfo";
        private PanelTable control;
        /// <summary>
        /// Column key to display settings; keys must be unique because Add throws on a duplicate.
        /// </summary>
        private Dictionary<string, TableParams> fields;

        private static TableMachineInfo instance;
        public static TableMachineInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TableMachineInfo();
                }
                return instance;
            }
        }

        public TableMachineInfo()
        {
            Init();
        }

        /// <summary>
        /// This uses the shorter PanelTable.Init overload, with only the page value 25 after the
        /// column map.
        /// </summary>
        public override void Init()
        {
            fields = new Dictionary<string, TableParams>();
            fields.Add("id", new TableParams("id", "ID", true, true, false, true, 1));
            fields.Add("machineIp", new TableParams("machineIp", "地址", true, true, false, true, 2));
            fields.Add("machineName", new TableParams("machineName", "设备名", true, true, false, true, 1));
            fields.Add("machineStatus", new TableParams("machineStatus", "状态", true, true, false, true, 1));
            fields.Add("recordDate", new TableParams("recordDate", "记录时间", true, true, false, true, 2, ColumnType.TIME));

            control = new PanelTable();
            // The Dao is named by its full TorviTro namespace because no using directive in this
            // file brings that namespace in.
            control.Init("设备信息", this, TorviTro.Views.TableControls.Basics.Dao.DaoMachineInfo.Instance, fields, 25);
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

        /// <summary>
        /// Empty, so a refresh request has no effect on this panel.
        /// </summary>
        public override void DoRefresh()
        {
        }
    }
}
