/*
 * Hosts one table view: a data grid with top and bottom tool bars, a right tool panel, an optional
 * add or edit panel, and an optional chart. Init stores the name and table definition and builds
 * the TableManager, which drives querying, paging and condition fields. It then loads data either
 * through the default condition query or through a full refresh, and only after that wires up the
 * right panel and moves the search button. Most other members either return named child controls
 * for the manager to use, or forward combobox and button calls to PanelToolsRight. Members that
 * touch manager or table need Init to have run first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CalraNor.Common;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Database.Dao;
using CalraNor.Views.Charts;
using CalraNor.Views.Frame;
using CalraNor.Views.Widgets;
using SeriesChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType;

namespace CalraNor.Views.Tables {
    public partial class PanelTable : UserControl{

        /// <summary>
        /// Set by Init; GetPanelName dereferences it.
        /// </summary>
        public TableBase table;
        private PanelChart chart;
        private string name = null;
        /// <summary>
        /// Null until Init builds it; PanelControlRight reads and refreshes it when the page size
        /// changes.
        /// </summary>
        public TableManager manager = null;

        public PanelTable(){
            InitializeComponent();
        }

        /// <summary>
        /// Reads manager.PageSize, so it is only called from Init after the manager exists; it also
        /// gives the right panel its back-reference to this table.
        /// </summary>
        private void InitTools(){
            if (PanelToolsRight != null) {
                PanelToolsRight.SetParentControl(this);
                PanelToolsRight.SetCurrentPageSize(manager.PageSize);
            }
        }

        /// <summary>
        /// Adds seven action codes, A101 to A107, with their labels; Dictionary.Add throws if any
        /// of these codes is already in the dictionary passed in.
        /// </summary>
        public void InitActions(Dictionary<string, string> actions){
            actions.Add("A101", "查询");
            actions.Add("A102", "添加");
            actions.Add("A103", "清空");
            actions.Add("A104", "删除");
            actions.Add("A105", "修改");
            actions.Add("A106", "导入");
            actions.Add("A107", "导出");
        }

        public void Init(string name, TableBase table, DaoBase dao, Dictionary<string, TableParams> fields, int pageSize, int toolTopStyle = PanelTableTop.QUERY_REFRESH_CLEAR, int toolBottomStyle = PanelTableBottom.ONLY_EXPORT, bool openKeywordSearch = false, bool loadDefaultCondition = false){
            this.name = name;
            this.table = table;
            // The manager is created with this control as its owner, so it can reach the grid and
            // the tool panels through the getters below.
            manager = new TableManager(this, dao, pageSize, fields);
            manager.Init(toolTopStyle, toolBottomStyle);
            // With loadDefaultCondition, the first load runs the same query as the search button;
            // otherwise it does a full refresh.
            if (loadDefaultCondition) {
                manager.DoQueryItem();
            } else {
                manager.RefreshAll();
            }
            InitTools();
            CreateSearchButton(openKeywordSearch);
        }

        /// <summary>
        /// 创建图表及切换按钮
        /// </summary>
        public void CreateChart(SeriesChartType type, ChartUtil.ChartDataType dataType, int yInterval, int digit = 0, string[] filter = null){
            // The toggle button goes into the right tool panel, and its click switches between the
            // data list and the chart.
            CreateButtonRight("BtnControlChart", "查看图表统计", BtnOpenChart_Click);
            InitChart(type, dataType, yInterval, digit, filter);
        }

        private void InitChart(SeriesChartType type, ChartUtil.ChartDataType dataType, int yInterval, int digit, string[] filter){
            // The chart is built only once; later calls keep the first chart and its settings.
            if (chart != null) {
                return;
            }
            // On failure a dialog is shown and the error is logged; chart stays null, so GetChart
            // returns null.
            try {
                chart = new PanelChart(type, dataType, yInterval, digit, filter);
                BorderDataChart.Child = chart;
            } catch (Exception err) {
                DialogTools.ShowConfirmDialog("创建图表异常");
                Logger.LogError("InitChart", "创建图表异常:" + err.Message);
            }
        }

        /// <summary>
        /// Switches DpDataList and DpDataChart, then relabels the button with the view the next
        /// click will show.
        /// </summary>
        private void BtnOpenChart_Click(object sender, RoutedEventArgs e){
            Button button = sender as Button;
            if (DpDataList.Visibility == Visibility.Visible) {
                DpDataList.Visibility = Visibility.Collapsed;
                DpDataChart.Visibility = Visibility.Visible;
                if (button != null) {
                    button.Content = "查看数据详情";
                }
            } else {
                DpDataList.Visibility = Visibility.Visible;
                DpDataChart.Visibility = Visibility.Collapsed;
                if (button != null) {
                    button.Content = "查看图表统计";
                }
            }
        }

        /// <summary>
        /// With keyword search enabled, BtnSearch stays where the XAML put it. Otherwise OtherPanel
        /// is emptied and the button goes to the date-time row if that row is visible
        /// (GetConditionModule(1) makes it so), and to the top-left row if not.
        /// </summary>
        private void CreateSearchButton(bool openKeywordSearch){
            if (openKeywordSearch) {
                return;
            }
            Button button = BtnSearch;
            // Clearing OtherPanel before the Add matters when BtnSearch is one of its children,
            // because a WPF element can have only one parent at a time.
            OtherPanel.Children.Clear();
            if (DateTimePanel.Visibility == Visibility.Visible) {
                DateTimePanel.Children.Add(button);
            } else {
                TopLeftPanel.Children.Add(button);
            }
        }

        /// <summary>
        /// Passes all twelve values unchanged to the manager, so Init must have run.
        /// </summary>
        public void SetDateTimePicker(int by, int bM, int bd, int bh, int bm, int bs, int ey, int eM, int ed, int eh, int em, int es){
            manager.SetDateTimePicker(by, bM, bd, bh, bm, bs, ey, eM, ed, eh, em, es);
        }

        public void SetGroup(string group, string having = null){
            manager.SetGroup(group, having);
        }

        /// <summary>
        /// Follows the Parent chain recursively until it finds a WindowContainer; it returns null
        /// when the chain ends without one. For example, a table inside a Grid inside a
        /// WindowContainer is found in two steps.
        /// </summary>
        public WindowContainer GetWindow(FrameworkElement ui){
            if (ui.Parent == null) {
                return null;
            }
            if (ui.Parent is WindowContainer) {
                return ui.Parent as WindowContainer;
            }
            return GetWindow(ui.Parent as FrameworkElement);
        }

        public PanelTableTop GetPanelToolTop(){
            return ToolsTop;
        }

        public PanelTableBottom GetPanelToolBottom(){
            return ToolButtom;
        }

        public string GetName(){
            return name;
        }

        public DataGrid GetDataGrid(){
            return TableDataGrid;
        }

        public TextBlock GetStatisticsTextBlock(){
            return TxtBlockStatistics;
        }

        public TextBlock GetCurrentCountTextBlock(){
            return TxtBlockCurrentCount;
        }

        public TextBox GetCurrentPageTextBox(){
            return TxtBoxCurrentPage;
        }

        public TextBox GetTotalPageTextBox(){
            return TxtBoxTotalPage;
        }

        /// <summary>
        /// Because the children are cleared first, each call builds a new editor for the given add
        /// or edit mode and shows it in place of the right tool panel.
        /// </summary>
        public PanelControlEdit ShowAddPanel(bool isAdd){
            RightPanel.Visibility = Visibility.Collapsed;
            AddPanel.Children.Clear();
            if (AddPanel.Children.Count < 1) {
                PanelControlEdit edit = new PanelControlEdit(manager, isAdd);
                AddPanel.Children.Add(edit);
                return edit;
            }
            return AddPanel.Children[0] as PanelControlEdit;
        }

        /// <summary>
        /// Undoes ShowAddPanel: the right panel comes back and any editor is discarded.
        /// </summary>
        public void HiddenAddPanel(){
            RightPanel.Visibility = Visibility.Visible;
            if (AddPanel.Children.Count > 0) {
                AddPanel.Children.Clear();
            }
        }

        /// <summary>
        /// Looks up the control by a composed name; for the field "CreateTime" the name is
        /// "TimeCreateTimeBegin". It returns null if no such name is registered or if the control
        /// is not a PanelDataTime.
        /// </summary>
        public PanelDataTime GetDataTimeBegin(string fieldName){
            try {
                return FindName("Time" + fieldName + "Begin") as PanelDataTime;
            } catch (Exception err) {
                Logger.LogError("GetDataTimeBegin", "获取时间控件错误：" + err.Message);
                return null;
            }
        }

        public PanelDataTime GetDataTimeEnd(string fieldName){
            try {
                return FindName("Time" + fieldName + "End") as PanelDataTime;
            } catch (Exception err) {
                Logger.LogError("GetDataTimeEnd", "获取时间控件错误：" + err.Message);
                return null;
            }
        }

        public DataGrid GetTableDataGrid(){
            return TableDataGrid;
        }

        public PanelChart GetChart(){
            return chart;
        }

        /// <summary>
        /// 获取查询条件所在的面板，并设为可见
        /// </summary>
        public StackPanel GetConditionModule(int layer){
            // Layer 1 picks the date-time row and any other value picks the top-left row; the
            // chosen row is also made visible as a side effect.
            if (layer == 1) {
                DateTimePanel.Visibility = Visibility.Visible;
                return DateTimePanel;
            }
            TopLeftPanel.Visibility = Visibility.Visible;
            return TopLeftPanel;
        }

        /// <summary>
        /// A message that Util.IsNull reports keeps the previous text and colour. Otherwise the
        /// text is blue for normal, red for error, and green for any other level.
        /// </summary>
        public void SetMessage(string message, MessageLevel level){
            if (Util.IsNull(message)) {
                return;
            }
            TxtBlockMessange.Text = message;
            if (level == MessageLevel.LEVEL_NORMAL) {
                TxtBlockMessange.Foreground = Brushes.Blue;
            } else if (level == MessageLevel.LEVEL_ERROR) {
                TxtBlockMessange.Foreground = Brushes.Red;
            } else {
                TxtBlockMessange.Foreground = Brushes.Green;
            }
        }

        /// <summary>
        /// The label is registered under "UserTextBox" plus the name, and the element under the
        /// name itself, both through the manager with the same third argument.
        /// </summary>
        public void CreateConditionField(string name, string text, UIElement element){
            TextBlock label = new TextBlock() {
                Name = "UserTextBox" + name,
                Text = text,
                Margin = new Thickness(1),
                Background = Brushes.Transparent,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            manager.CreateUserControl("UserTextBox" + name, label, 0);
            manager.CreateUserControl(name, element, 0);
        }

        /// <summary>
        /// These members forward directly to PanelToolsRight, so the rules there apply, such as
        /// unique combobox names.
        /// </summary>
        public void CreateComboxRight(DaoBase dao, string idColumnName, string contentColumnName, string name, RoutedEventHandler handler){
            PanelToolsRight.CreateCombobox(dao, idColumnName, contentColumnName, name, handler);
        }

        public void CreateComboxRight(string name, Dictionary<string, PairInfo> list, int selected, SelectionChangedEventHandler handler){
            PanelToolsRight.CreateCombobox(name, list, selected, handler);
        }

        public void RefreshComboxRight(string key){
            PanelToolsRight.RefreshCombox(key);
        }

        public void SetComboboxSelected(string key, string selectId){
            PanelToolsRight.SetComboboxSelected(key, selectId);
        }

        public string GetComboboxSelected(string key){
            return PanelToolsRight.GetComboboxSelected(key);
        }

        public void CreateButtonRight(string name, string text, RoutedEventHandler handler){
            PanelToolsRight.CreateButton(name, text, handler);
        }

        /// <summary>
        /// Needs table to be set by Init, since it calls through it.
        /// </summary>
        public string GetPanelName(){
            return table.GetPanelName();
        }

        /// <summary>
        /// Runs the same query as Init uses when loadDefaultCondition is true.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e){
            manager.DoQueryItem();
        }

        public string GetKeyword(){
            return TbKeyWord.Text;
        }
    }
}
