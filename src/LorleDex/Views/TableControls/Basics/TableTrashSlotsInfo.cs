/*
 * Defines the trash-slot settings panel, an editable table of slot, error type code and type name
 * rows with update and delete actions. Init builds the columns and a PanelTable bound to
 * DaoTrashSlotsInfo, then adds a right-side button. Pressing it sends a RenewTrashSlot request
 * through the shared NetClientManager, but only while it is connected, and renewTrashSlotResult
 * shows the success message.
 */
using CalraNor.Common;
using CalraNor.Database.Dao;
using CalraNor.NetClient;
using CalraNor.Views.Tables;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using CalraNor.Views.Widgets;
using System.Windows.Controls;
using LorleDex.Views.TableControls.Basics.Dao;
using CalraNor.Database.Bean;

namespace LorleDex.Views.TableControls.Basics
{
    class TableTrashSlotsInfo : TableBase
    {
        public const string PANEL_NAME = "TrashSlotsInfo";

        private PanelTable control;

        /// <summary>
        /// Column key to display settings; slotId, typeId and typeName pass false, true, true as
        /// their first three flags, while the read-only-looking id and recordDate columns pass
        /// true, true, false.
        /// </summary>
        private Dictionary<string, TableParams> fields;

        private static TableTrashSlotsInfo instance;

        public static TableTrashSlotsInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TableTrashSlotsInfo();
                }
                return instance;
            }
        }

        public TableTrashSlotsInfo()
        {
            Init();
        }

        public override void Init()
        {
            fields = new Dictionary<string, TableParams>();
            fields.Add("id", new TableParams("id", "ID", true, true, false, true, 1));
            fields.Add("slotId", new TableParams("slotId", "收容格口", false, true, true, true, 2));
            fields.Add("typeId", new TableParams("typeId", "错误代码[1或2或3]", false, true, true, true, 2));
            fields.Add("typeName", new TableParams("typeName", "收容类型[1无信息|2锁格超时|3禁上传]", false, true, true, true, 2));
            fields.Add("recordDate", new TableParams("recordDate", "记录时间", true, true, false, true, 2, ColumnType.TIME));
            // The Actions column has no database field; it takes its content from the base class's
            // GetUpdateAndDeleteButton and renders it as HTML.
            fields.Add("Actions", new TableParams("Actions", "操作", GetUpdateAndDeleteButton(), true, 1, ColumnType.HTML));

            control = new PanelTable();
            control.Init("收容格口", this, DaoTrashSlotsInfo.Instance, fields, 25, 1, 0, true);

            // Added after Init, so the PanelTable already exists when the button is attached; this
            // panel sets no date-time range.
            control.CreateButtonRight("BtnSycn", "更新收容口", new RoutedEventHandler(Sync_Click));
        }

        public override UserControl GetUserControl()
        {
            return control;
        }

        public override void DoRefresh()
        {

        }

        /// <summary>
        /// The request is a fixed JSON body naming the RenewTrashSlot service. When the client is
        /// disconnected, the user sees a connection-failure dialog and nothing is sent. Otherwise
        /// the body goes to CommitResponse with false as its second argument.
        /// </summary>
        private void Sync_Click(Object sender, RoutedEventArgs e)
        {

            StringBuilder builder = new StringBuilder();
            builder.Append("{\"ServiceName\" :\"RenewTrashSlot\"}");

            if (!NetClientManager.Instance.IsConnected)
            {
                DialogTools.ShowConfirmDialog("连接服务器失败");
                return;
            }

            NetClientManager.Instance.CommitResponse(builder.ToString(), false);
        }

        /// <summary>
        /// Only displays the success dialog, so whatever handles the server's reply must call it on
        /// this shared Instance.
        /// </summary>
        public void renewTrashSlotResult()
        {
            DialogTools.ShowConfirmDialog("收容口更新成功");
        }

        public override string GetPanelName()
        {
            return PANEL_NAME;
        }
    }
}
