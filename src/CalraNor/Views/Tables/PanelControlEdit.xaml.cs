/*
 * Builds an add-or-edit form for a table from the field definitions the TableManager returns, with
 * one grid row per editable field: a label cell and an editor cell. The constructor runs Init,
 * which calls CreateItem for each field. CreateItem picks a TextBox, PanelDataTime or PanelCombox
 * by column type and records it in items under the field name. In edit mode, InitValue must be
 * called with the selected row to fill the editors and capture the record id. OK hands items, plus
 * the id when editing, to the manager, shows its message and refreshes the table.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Widgets;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace CalraNor.Views.Tables
{
    public partial class PanelControlEdit : UserControl
    {
        //几种控件的前缀
        public static string PREFIX = "TbAdd";

        /// <summary>
        /// Maps each field name to its editor. InitValue fills this map, BtnOk_Click passes it to
        /// the manager, and its keys double as lookups into GetFields().
        /// </summary>
        private Dictionary<string, UIElement> items;
        /// <summary>
        /// Grid row for the next field. Generated cells start at row 1, so row 0 receives none of
        /// them.
        /// </summary>
        private int rowIndex = 1;
        /// <summary>
        /// Record key captured by InitValue and passed to DoUpdateItem. It stays null until
        /// InitValue finds an "id" or "ID" field.
        /// </summary>
        private string id;
        private TableManager manager;
        private BrushConverter convert;
        private bool isAdd;
        public PanelControlEdit(TableManager manage,bool isAdd) {
            InitializeComponent();

            items = new Dictionary<string, UIElement>();

            this.manager = manage;
            this.isAdd = isAdd;
            convert = new BrushConverter();

            // Init runs last because it needs manager, isAdd, items and convert, which CreateItem
            // and CreateFieldName use, to be set already.
            Init();
        }

        //读取字段定义，创建更新面板(数据字典)
        private void Init()
        {
            // Without a manager or field list, the prompt is shown and the form stays empty with
            // no title.
            if (manager == null)
            {
                DialogTools.ShowPromptDialog("未发现表格实例");
                return;
            }

            var fields = manager.GetFields();
            if (fields == null)
            {
                DialogTools.ShowPromptDialog("未发现字段列表");
                return;
            }

            foreach (var item in fields.Values)
            {
                // Hidden fields are skipped, as is the field named exactly "id" (lowercase only),
                // so that key never gets an editor; InitValue reads it separately.
                if (!item.EditConditionVisibility || item.FieldName == "id")
                    continue;

                CreateItem(item);
            }

            // The title is the control's name plus an add or edit suffix, chosen by the flag given
            // to the constructor.
            if (isAdd)
            {
                TbTitle.Text= manager.GetControl().GetName()+" -- 添加";
            }
            else
            {
                TbTitle.Text = manager.GetControl().GetName() + " -- 编辑";
            }
        }

        /// <summary>
        /// 初始化界面值
        /// </summary>
        /// <param name="row"></param>
        public void InitValue(DataRowView row) {

            // The record key is looked up as "id" first, then "ID". If neither field exists, id
            // keeps its earlier value.
            if (manager.GetFields().ContainsKey("id"))
                id = row["id"].ToString();
            else if (manager.GetFields().ContainsKey("ID"))
                id = row["ID"].ToString();


            // Only fields that got an editor in CreateItem are filled, each from the row column
            // with the same name.
            foreach (var item in items.Keys) {
                UIElement element = items[item];
                TableParams param = manager.GetFields()[item];

                // Read-only columns are disabled but still filled, and nothing here re-enables
                // them.
                if (param.ColumnIsReadOnly) {
                    element.IsEnabled = false;
                }

                // Each cast assumes the editor type CreateItem chose for the same column type.
                if (param.ColumnType == ColumnType.TYPE_TEXT|| param.ColumnType == ColumnType.TYPE_LINK)
                {
                    TextBox tb = element as TextBox;
                    tb.Text = row[item].ToString();
                }
                else if (param.ColumnType == ColumnType.TYPE_TIME)
                {
                    PanelDataTime time = element as PanelDataTime;
                    // The custom format reshapes a DateTime into year-month-day
                    // hours:minutes:seconds. A value that doesn't take format strings passes its
                    // plain ToString text instead.
                    time.SetDateTime(string.Format("{0:yyyy-MM-dd HH:mm:ss}", row[item]));
                }
                else if (param.ColumnType == ColumnType.TYPE_LIST)
                {
                    PanelCombox combox = element as PanelCombox;
                    combox.SetText(row[item].ToString());
                }

            }
        }


        /// <summary>
        /// 创建文本输入框(返回文本输入框)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private TextBox CreateTextBox(string name)
        {
            TextBox box = new TextBox();
            // Only text boxes get PREFIX on their Name; the time and list panels keep the bare
            // field name.
            box.Name = PREFIX + name;
            box.Width = 180;
            box.HorizontalAlignment = HorizontalAlignment.Left;
            box.VerticalAlignment = VerticalAlignment.Center;
            return box;
        }
        /// <summary>
        /// 创建时间选择面板(返回时间选择面板)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private PanelDataTime CreateDataTimePicker(string name)
        {
            PanelDataTime time= new PanelDataTime();
            time.Name = name;
            time.HorizontalAlignment = HorizontalAlignment.Left;
            return time;
        }
        /// <summary>
        /// 创建下拉列表面板(数据字典模式)
        /// </summary>
        /// <param name="name"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private PanelCombox CreateListbox(string name, Dictionary<string, CalraNor.Common.PairInfo> list)
        {
            PanelCombox combo = new PanelCombox();
            combo.Name = name;
            combo.MinWidth = 80;
            combo.HorizontalAlignment = HorizontalAlignment.Left;
            combo.InitComboBox(list);
            return combo;
        }

        /// <summary>
        /// 创建文本块
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private TextBlock CreateTextBlock(string text)
        {
            TextBlock block = new TextBlock();
            block.Text = text;
            block.VerticalAlignment = VerticalAlignment.Center;
            return block;
        }

        /// <summary>
        /// 创建字段名称
        /// </summary>
        /// <param name="text"></param>
        private void CreateFieldName(string text)
        {
            Border border = new Border();
            border.BorderBrush = Brushes.Gray;
            // The borders are split so that this right edge (0.5) plus the value cell's left edge
            // (0.5) makes a shared line of 1, the same width as the outer left and right edges.
            border.BorderThickness = new Thickness(1, 0.5, 0.5, 1);
            border.Padding = new Thickness(10, 5, 10, 5);
            border.Background = convert.ConvertFromString("#DDDDDD") as Brush;
            border.Child = CreateTextBlock(text);
            // Both cells of a field use the current rowIndex. CreateItem advances it only after
            // the value cell is placed.
            Grid.SetRow(border, rowIndex);
            Grid.SetColumn(border, 0);
            ItemLists.Children.Add(border);
        }

        /// <summary>
        /// 创建字段值
        /// </summary>
        /// <param name="element"></param>
        private void CreateFieldValue(UIElement element)
        {
            Border border = new Border();
            border.BorderBrush = Brushes.Gray;
            border.BorderThickness = new Thickness(0.5, 0.5, 1, 1);
            border.Padding = new Thickness(5);
            border.Child = element;
            Grid.SetRow(border, rowIndex);
            Grid.SetColumn(border, 1);
            ItemLists.Children.Add(border);
        }

        /// <summary>
        /// 创建编辑项
        /// </summary>
        /// <param name="field"></param>
        public void CreateItem(TableParams field)
        {
            // A row definition is added on every call, including calls that return early below,
            // while rowIndex advances only when cells are placed.
            ItemLists.RowDefinitions.Add(new RowDefinition());
            string name = field.FieldName;
            string text = field.ColumnName;
            if (Util.IsNull(name))
                return;

            // A duplicate field name is ignored, so the first editor stays in items.
            if(items.ContainsKey(name))
                return;


            CreateFieldName(text);

            UIElement element = null;

            // Text and link columns share a plain TextBox. For any column type not listed here,
            // element stays null.
            if (field.ColumnType == ColumnType.TYPE_TEXT|| field.ColumnType == ColumnType.TYPE_LINK)
            {
                element = CreateTextBox(name);
            }
            else if (field.ColumnType == ColumnType.TYPE_TIME)
            {
                element = CreateDataTimePicker(name);
            }
            else if (field.ColumnType == ColumnType.TYPE_LIST)
            {
                element = CreateListbox(name, field.Values);
            }

            CreateFieldValue(element);
            rowIndex++;

            // Registering the editor under the field name makes it visible to InitValue and to the
            // manager on OK.
            items.Add(name, element);
        }

        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // When editing, InitValue must already have set id for DoUpdateItem to target a
            // record.
            if (manager != null)
            {
                string result;
                if (isAdd)
                {
                    result = manager.DoAddNewItem(items);
                }
                else {
                    result = manager.DoUpdateItem(items, id);
                }

                // The manager's message is shown and the table is refreshed whatever the result,
                // and the form itself stays open.
                DialogTools.ShowPromptDialog(result);
                manager.Refresh();
            }
        }

        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            // Cancel only asks the owning control to hide the panel; no values are cleared.
            manager.GetControl().HiddenAddPanel();
        }

    }
}
