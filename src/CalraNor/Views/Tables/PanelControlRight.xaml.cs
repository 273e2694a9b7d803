/*
 * Provides the tool panel on the right side of a table view. The confirm button reads the chosen
 * page size, writes it to the parent PanelTable's manager, refreshes the table, and reports the
 * change in the parent's message line. Callers can also add buttons and combobox groups to a
 * statistics group box, which stays hidden until the first one is added. Combobox groups are kept
 * by name, so later calls can set, read or refresh one group, or refresh all of them.
 * SetParentControl must be called with a PanelTable before the confirm button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CalraNor.Common;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Database.Dao;
using CalraNor.Views.Widgets;

namespace CalraNor.Views.Tables {
    public partial class PanelControlRight : UserControl{

        /// <summary>
        /// Parent table set by SetParentControl; BtnConfirm_Click casts it to PanelTable, so it
        /// must be one by the time the button is clicked.
        /// </summary>
        private UserControl control = null;
        /// <summary>
        /// Groups keyed by the name given at creation; Dictionary.Add throws ArgumentException on a
        /// repeated name, so each name can be created only once.
        /// </summary>
        private Dictionary<string,PanelSettingGroup> comboxs = null;

        public PanelControlRight(){
            InitializeComponent();
            comboxs = new Dictionary<string, PanelSettingGroup>();
        }

        /// <summary>
        /// 设置引用，可以在关闭工具栏后修改表格显示条目
        /// </summary>
        public void SetParentControl(UserControl control){
            this.control = control;
        }

        /// <summary>
        /// 设置每页显示的条目的数量
        /// </summary>
        /// <param name="pageSize"></param>
        public void SetCurrentPageSize(int pageSize){
            // For example, 20 shows "20条/页", and the "全部" choice shows "0条/页".
            LblCurrentPageSize.Content = pageSize + "条/页";
        }

        /// <summary>
        /// Selecting "50" sets PageSize to 50, refreshes the table, sets the label to "50条/页" and
        /// posts a normal-level message.
        /// </summary>
        private void BtnConfirm_Click(object sender, RoutedEventArgs e){
            ComboBoxItem item = ComBoxPageSize.SelectedItem as ComboBoxItem;
            string selectItem = item.Content.ToString();
            // "全部" (all) is mapped to 0; every other item's text must be an integer or int.Parse
            // throws.
            if (selectItem.Equals("全部")) {
                selectItem = "0";
            }
            (control as PanelTable).manager.PageSize = int.Parse(selectItem);
            (control as PanelTable).manager.Refresh();
            // 设置当前页条数
            SetCurrentPageSize(int.Parse(selectItem));
            (control as PanelTable).SetMessage("修改当前页数为" + selectItem, MessageLevel.LEVEL_NORMAL);
        }
        
        /// <summary>
        /// 创建一个按钮
        /// </summary>
        /// <param name="name"></param>
        /// <param name="handler"></param>
        public Button CreateButton(string name,string text ,RoutedEventHandler handler){
            // The group box is shared by buttons and both combobox overloads and is only revealed,
            // never hidden again here.
            if (GbStatistSetting.Visibility ==Visibility.Collapsed) {
                GbStatistSetting.Visibility = Visibility.Visible;
            }


           // Each button gets its own DockPanel wrapper, docked to the top, so items stack in the
           // group in creation order.
           DockPanel panel = new DockPanel() {Margin = new Thickness(5)};


           Button button = new Button() {
               Name = name,
               Content = text,
               FontSize = 14,
               VerticalContentAlignment = VerticalAlignment.Center,
               Margin = new Thickness(5)
           };
            // The handler is attached before the button is returned, so the caller can still add
            // more handlers or change the button afterwards.
            button.Click += handler;
            DockPanel.SetDock(button, Dock.Top);

            panel.Children.Add(button);


            StatisticsSettingGroup.Children.Add(panel);

            return button;
        }
        
        /// <summary>
        /// 创建一个combox
        /// </summary>
        /// <param name="dao">数据源</param>
        /// <param name="id">编号列名</param>
        /// <param name="content">内容列名</param>
        /// <param name="name">控件名称</param>
        /// <param name="handler">事件回调</param>
        public void CreateCombobox(DaoBase dao,string id,string content,string name, RoutedEventHandler handler) {
            // The group box starts collapsed, as for buttons.
            if (GbStatistSetting.Visibility == Visibility.Collapsed) {
                GbStatistSetting.Visibility = Visibility.Visible;
            }

            // Builds the group from the data source and its id and content column names.
            PanelSettingGroup group  = new PanelSettingGroup(dao,id,content,name, handler);

            StatisticsSettingGroup.Children.Add(group);

            // Registered after the group is placed in the panel, so a repeated name throws only
            // after the group is already shown.
            comboxs.Add(name,group);
        }

        /// <summary>
        /// 创建conbo
        /// </summary>
        /// <param name="name"></param>
        /// <param name="list"></param>
        /// <param name="selected"></param>
        /// <param name="handler"></param>
        public void CreateCombobox(string name, Dictionary<string, PairInfo> list, int selected, SelectionChangedEventHandler handler){
            if (GbStatistSetting.Visibility == Visibility.Collapsed) {
                GbStatistSetting.Visibility = Visibility.Visible;
            }  
            PanelSettingGroup group = new PanelSettingGroup(name, list, selected, handler);

            StatisticsSettingGroup.Children.Add(group);

            comboxs.Add(name, group);
        }

       /// <summary>
       /// Returns silently when Util.IsNull reports the key, when no group has that name, or when
       /// the entry is null.
       /// </summary>
       public void SetComboboxSelected(string key,string selectId){
            if (Util.IsNull(key)) {
                return;
            }

            if (!comboxs.ContainsKey(key)) {
                return;
            }

            if (comboxs[key] == null) {
                return;
            }

            comboxs[key].SetSelectedValue(selectId);
        }

        /// <summary>
        /// Returns null under the same guards, so a null result does not tell a missing group apart
        /// from a null selection.
        /// </summary>
        public string GetComboboxSelected(string key){
            if (Util.IsNull(key)) {
                return null;
            }

            if (!comboxs.ContainsKey(key)) {
                return null;
            }

            if (comboxs[key] == null) {
                return null;
            }

            return comboxs[key].GetSelectedValue();
        }

        /// <summary>
        /// A key that Util.IsNull reports means refresh every group; otherwise only the named group
        /// is refreshed, and an unknown name does nothing.
        /// </summary>
        public void RefreshCombox(string key){
            if (Util.IsNull(key)){
                foreach (PanelSettingGroup item in comboxs.Values) {
                    item.Refresh();
                }
                return;
            }

            if (!comboxs.ContainsKey(key)) {
                return ;
            }

            PanelSettingGroup group = comboxs[key];
            if (group == null) {
                return;
            }

            group.Refresh();

        }

    }
}
