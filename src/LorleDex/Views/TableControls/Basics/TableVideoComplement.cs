/*
 * Builds the video-complement statistics panel. Init fills a column dictionary and hands it, with
 * the DaoVideoComplement instance, to a PanelTable, which GetUserControl then returns under the
 * panel name. The constructor runs Init, so the table is ready as soon as the object exists.
 * Instance keeps one shared object, though the public constructor still lets other code create
 * more.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CalraNor.Views.Tables;
using CalraNor.Common;
using TorviTro.Views.TableControls.Basics.Dao;

namespace LorleDex.Views.TableControls.Basics
{
    class TableVideoComplement : TableBase
    {
        public const string PANEL_NAME = "VideoComplement";

        private PanelTable control;
        /// <summary>
        /// Keyed by column name; Dictionary.Add throws if a key repeats, so each column can be
        /// added only once.
        /// </summary>
        private Dictionary<string, TableParams> fields;
        private static TableVideoComplement instance;

        public static TableVideoComplement Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TableVideoComplement();
                }
                return instance;
            }
        }

        /// <summary>
        /// Because Init runs here, each new object builds its own fields and its own PanelTable.
        /// </summary>
        public TableVideoComplement()
        {
            Init();
        }

        public override void Init()
        {
            fields = new Dictionary<string, TableParams>();

            fields.Add("id", new TableParams("id", "ID", true, true, false, true, 1, ColumnType.String));
            fields.Add("barCode", new TableParams("barCode", "条码", true, true, false, true, 2, ColumnType.String));
            fields.Add("carId", new TableParams("carId", "小车号", true, true, false, true, 1, ColumnType.String));
            fields.Add("platId", new TableParams("platId", "供件台", true, true, false, true, 1, ColumnType.String));
            fields.Add("slots", new TableParams("slots", "格口号", true, true, false, true, 1, ColumnType.String));
            fields.Add("result", new TableParams("result", "补码结果", true, true, false, true, 1, ColumnType.String));
            fields.Add("cpFlag", new TableParams("cpFlag", "补码标识", true, true, false, true, 1, ColumnType.String));
            fields.Add("recordDate", new TableParams("recordDate", "记录时间", true, true, false, true, 1, ColumnType.DateTime));

            // A new PanelTable replaces any earlier one, so calling Init again discards the old
            // control.
            control = new PanelTable();
            control.Init("补码统计", this, DaoVideoComplement.Instance, fields, 25, 0, 0, false, true);
            control.SetDateTimePicker(-1, 0, 0, 0, 0, 0, 0, 0, 0, 23, 59, 59);   // 设置筛选默认值: 每天开始结束时间
        }

        /// <summary>
        /// Returns the PanelTable made by the last Init call.
        /// </summary>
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
