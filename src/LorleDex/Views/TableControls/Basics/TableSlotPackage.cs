/*
 * Defines the slot-package panel listing packing records: slot, package count, slot flag, virtual
 * package code and record time. Init builds the column map and a PanelTable bound to
 * DaoSlotPackage, imported from the TorviTro namespace, and GetUserControl hands that control to
 * the Global menu.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using TorviTro.Views.TableControls.Basics.Dao;
using CalraNor.Database.Dao;
using CalraNor.Views.Tables;

namespace LorleDex.Views.TableControls.Basics
{
    class TableSlotPackage : TableBase
    {
        public const string PANEL_NAME = "SlotPackage";

        private PanelTable control;

        /// <summary>
        /// Column key to display settings; a duplicate key would make Add throw during
        /// construction.
        /// </summary>
        private Dictionary<string, TableParams> fields;

        private static TableSlotPackage instance;

        public static TableSlotPackage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TableSlotPackage();
                }
                return instance;
            }
        }

        public TableSlotPackage()
        {
            Init();
        }

        public override void Init()
        {
            fields = new Dictionary<string, TableParams>();
            fields.Add("id", new TableParams("id", "ID", true, true, false, true, 1));
            fields.Add("slotId", new TableParams("slotId", "集包格口", true, true, false, true, 1));
            fields.Add("packageNum", new TableParams("packageNum", "集包票数", true, true, false, true, 1));
            fields.Add("slotFlag", new TableParams("slotFlag", "格口标识", true, true, false, true, 1));

            // The package-code column passes 3 as its last number, where every other column here
            // passes 1.
            fields.Add("packCode", new TableParams("packCode", "虚拟包号", true, true, false, true,3));
            fields.Add("recordDate", new TableParams("recordDate", "记录时间", true, true, false, true, 1, ColumnType.TIME));

            control = new PanelTable();
            // Uses the short Init overload that stops after the page value 25.
            control.Init("集包", this, DaoSlotPackage.Instance, fields, 25);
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
