/*
 * Defines the scan-record panel: a singleton table that lists barcode and slot assignment rows
 * read through DaoBarcodeSlotsInfo. The constructor runs Init, which builds the column map and
 * then the PanelTable that renders it. GetUserControl hands that same PanelTable to the menu, and
 * DoRefresh does nothing, so the view's refreshing is left to PanelTable itself.
 */
using CalraNor.Common;
using CalraNor.Database.Dao;
using CalraNor.NetClient;
using CalraNor.Views.Tables;
using System.Collections.Generic;
using System.Windows;
using CalraNor.Views.Widgets;
using CalraNor.Views.Menu;
using System.Windows.Controls;
using LorleDex.Views.TableControls.Basics.Dao;

namespace LorleDex.Views.TableControls.Basics
{
    /// <summary>
    /// Each panel class in this group uses the same pattern: a lazy shared Instance, a constructor
    /// that calls Init, and a PanelTable wired to one Dao.
    /// </summary>
    class TableBarcodeSlotsInfo : TableBase
    {
        public const string PANEL_NAME = "BarcodeSlotInfo";
        private PanelTable control;

        /// <summary>
        /// Maps each column key to its display settings; every key matches the first argument of
        /// its TableParams, and Dictionary.Add throws if a key repeats.
        /// </summary>
        private Dictionary<string, TableParams> fields;

        private static TableBarcodeSlotsInfo instance;

        public static TableBarcodeSlotsInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TableBarcodeSlotsInfo();
                }
                return instance;
            }
        }

        public TableBarcodeSlotsInfo()
        {
            Init();
        }

        /// <summary>
        /// Calling Init again replaces both the column map and the PanelTable, so a control already
        /// placed in a menu would no longer be the one GetUserControl returns.
        /// </summary>
        public override void Init()
        {
            fields = new Dictionary<string, TableParams>();
            fields.Add("id", new TableParams("id", "ID", true, true, false, true, 1));
            fields.Add("barcode", new TableParams("barcode", "条码", true, true, false, true, 2));

            fields.Add("platId", new TableParams("platId", "供包台", true, true, false, true, 2));
            fields.Add("slotsFlag", new TableParams("slotsFlag", "格口标志", true, true, false, true, 2));
            fields.Add("slots", new TableParams("slots", "格口号", true, false, false, true, 2));
            fields.Add("recvSlotsDate", new TableParams("recvSlotsDate", "接收时间", true, false, false, true, 2, ColumnType.TIME));
            fields.Add("logicSlot", new TableParams("logicSlot", "逻辑格口", true, false, false, true, 2));
            fields.Add("bussinessType", new TableParams("bussinessType", "业务种类", true, true, false, true, 2));
            fields.Add("recordDate", new TableParams("recordDate", "记录时间", true, true, false, true, 2, ColumnType.TIME));

            control = new PanelTable();
            // TableControls.Basics.Dao resolves from the enclosing LorleDex.Views
            // namespace, so this is the same DaoBarcodeSlotsInfo the using directive imports.
            control.Init("扫描", this, TableControls.Basics.Dao.DaoBarcodeSlotsInfo.Instance, fields,25,0,0,false);
            // The date-time range is set after Init, once the PanelTable has its Dao and columns.
            control.SetDateTimePicker(-1, 0, 0, 0, 0, 0, 0, 0, 0, 23, 59, 59);
        }

        public override UserControl GetUserControl()
        {
            return control;
        }

        public override void DoRefresh()
        {

        }

        public override string GetPanelName()
        {
            return PANEL_NAME;
        }
    }
}
