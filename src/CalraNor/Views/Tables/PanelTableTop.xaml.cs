/*
 * Top toolbar of a table view. Register stores the TableManager and uses a mode number to choose
 * which of the query, add, refresh and clear buttons are shown. Each click then calls the manager.
 * Register must come before any click, because every handler uses the stored manager.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Tables
{
    /// <summary>
    /// PanelTableTop.xaml 的交互逻辑
    /// </summary>
    public partial class PanelTableTop : UserControl
    {
        private TableManager manager;
        public const int QUERY_REFRESH_CLEAR = 0;  // 查询，刷新，清除
        public const int QUERY_ADD_REFRESH = 1;    // 查询，添加，刷新

        public const string BUTTON_STYLE = "button"; // 按键样式
        public const string IMAGE_STYLE = "image";   // 图片样式

        public PanelTableTop()
        {
            InitializeComponent();
        }

        public void Register(TableManager manage, int mode)
        {
            manager = manage;

            // 设置页面区别显示
            SetViewTools(mode);
        }

        #region button样式, 事件回调函数

        // 查询
        private void BtnQueryItem_Click(object sender, RoutedEventArgs e)
        {
            manager.DoQueryItem();
        }
        
        // 添加
        private void BtnAddNewItem_Click(object sender, RoutedEventArgs e)
        {
            // Add does not call a manager method; it asks the manager for its control and opens
            // that control's add panel.
            manager.GetControl().ShowAddPanel(true);
        }

        // 刷新
        private void BtnRefreshItems_Click(object sender, RoutedEventArgs e)
        {
            manager.RefreshAll();
        }

        // 清除
        private void BtnClearItems_Click(object sender, RoutedEventArgs e)
        {
            manager.DoClearItems();
        }
        #endregion

        #region 按键初始化
        /// <summary>
        /// Only query is ever set visible here; the other buttons are only collapsed, so a second
        /// Register with a different mode cannot bring back a button hidden by the first.
        /// </summary>
        private void SetViewTools(int mode)
        {
            // 查询按键都不用截取
            BtnQueryItem.Visibility = Visibility.Visible;

            // Mode 0 hides Add, mode 1 hides Clear, and any other number, such as 2, hides all
            // four buttons including query.
            switch (mode) 
            {
                case QUERY_REFRESH_CLEAR: // 查询，刷新，清除
                    BtnAddNewItem.Visibility = Visibility.Collapsed;
                    break;
                case QUERY_ADD_REFRESH:   // 查询，添加，刷新
                    BtnClearItems.Visibility = Visibility.Collapsed;
                    break;
                default: // 不显示按键
                    BtnQueryItem.Visibility = Visibility.Collapsed;
                    BtnAddNewItem.Visibility = Visibility.Collapsed;
                    BtnClearItems.Visibility = Visibility.Collapsed;
                    BtnRefreshItems.Visibility = Visibility.Collapsed;
                    break;
            }
        }
        #endregion

        #region 切换按键样式
        public void ChangeButtonStyle(string mode)
        {
            switch (mode)
            {
                case BUTTON_STYLE:
                    break;
                case IMAGE_STYLE:
                    break;
            }
        }
        #endregion
    }
}
