/*
 * Shows a labelled combo box whose entries come either from a database query or from a dictionary
 * passed in. The first constructor stores the DAO and the column names, InitData reads one page of
 * rows into key/value pairs, and Init shows them; Refresh repeats that load. The second
 * constructor hides the update button, takes the pairs directly and selects an entry by position.
 * The selection is read and set through the inner PanelCombox.
 */
using CalraNor.Common;
using CalraNor.Common.Utils;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;

namespace CalraNor.Views.Widgets
{
    /// <summary>
    /// PanelSettingGroup.xaml 的交互逻辑
    /// </summary>
    public partial class PanelSettingGroup : UserControl
    {
        private DaoBase dao;
        private DataTable table = null;
        private string key = null;
        private string value = null;

        //ComBox的列表
        private Dictionary<string, PairInfo> list;

        //构造界面：ComBox需要从数据库加载列表
        public PanelSettingGroup(DaoBase dao, string key, string value, string name, RoutedEventHandler handler)
        {
            InitializeComponent();
            this.dao = dao;
            this.key = key;
            this.value = value;
            InitData();
            Init(name);
            if (null != handler)
            {
                this.BtnUpdate.Click += handler;
            }
        }

        //构造界面：ComBox数据通过参数传递
        public PanelSettingGroup(string name, Dictionary<string, PairInfo> list, int selected, SelectionChangedEventHandler handler)
        {
            InitializeComponent();
            this.BtnUpdate.Visibility = Visibility.Hidden;
            this.list = list;
            // Init runs before the handler is attached, so the automatic first selection is not
            // reported to it.
            Init(name);
            if (null != handler)
            {
                ComBoxList.RegisterSelectedHandler(handler);
            }
            // SetValue(int) selects by position. InitComboBox has already chosen index 0, so the
            // handler fires here only when selected is not 0.
            ComBoxList.SetValue(selected);
        }

        public void SetComboxWidth(double width)
        {
            this.ComBoxList.Width = width;
        }

        public void Init (string name)
        {
            if (!Util.IsNull(name))
            {
                ComboxName.Content = name;
            }
            ComBoxList.InitComboBox(this.list);
        }

        public void InitData()
        {
            list = new Dictionary<string, PairInfo>();
            PageDataBean bean = dao.GetPageData(0, 1, 1, null, null, null, null, null, false);
            table = bean.QueryDataTable;
            // With no table the list stays empty, yet it is still shown, which leaves the combo
            // box without entries.
            if (null == table)
            {
                return;
            }
            foreach (DataRow row in table.Rows)
            {
                // key and value name the columns that supply each pair's Key and Value, and a
                // repeated key in the results makes list.Add throw.
                string _key = row[key].ToString();
                string _value = row[value].ToString();
                PairInfo pair = new PairInfo(_key, _value);
                list.Add(_key, pair);
            }
        }


        public void Refresh ()
        {
            InitData();
            ComBoxList.InitComboBox(list);
        }

        public void SetSelectedValue(string value)
        {
            // Values that Util.IsNull rejects are ignored, which leaves the current selection
            // unchanged.
            if (Util.IsNull(value))
                return;
            ComBoxList.SetValue(value);
        }

        /// <summary>
        /// The string goes to SetValue(string), so it is matched against entry keys, not positions.
        /// </summary>
        public void SetSelectedIndex(string index)
        {
            ComBoxList.SetValue(index);
        }


        public string GetSelectedValue()
        {
            // ComboBox.GetValue returns the selected key, or the typed text when no entry is
            // selected.
            if (null == ComBoxList.GetValue())
            {
                return null;
            }
            return ComBoxList.GetValue();
        }

    }
}
