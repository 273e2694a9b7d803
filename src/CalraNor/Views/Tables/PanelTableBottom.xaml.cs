/*
 * Bottom toolbar of a table view. Register stores the TableManager and uses one of four mode
 * constants to decide which import and export buttons show. After that, every button click is
 * passed to that manager. Register has to run before any button is clicked, because the handlers
 * use the stored manager. Import is the only action where the current table's own DoOverrideImport
 * can cancel the manager's call.
 */
using CalraNor.Common.Log;
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Tables
{
    /// <summary>
    /// PanelTableBottom.xaml 的交互逻辑
    /// </summary>
    public partial class PanelTableBottom : UserControl
    {
        private TableManager manager;
        /// <summary>
        /// Mode values for Register; each decides which of the import and export controls
        /// SetViewTools collapses.
        /// </summary>
        public const int ONLY_EXPORT = 0;         // 仅仅导出
        public const int IMPORT_EXPORT = 1;       // 导入导出
        public const int NONE = 2;                // 什么都没有
        public const int ONLY_IMPORT = 3;

        public const string BUTTON_STYLE = "button"; // 按键样式
        public const string IMAGE_STYLE = "image";   // 图片样式

        public PanelTableBottom()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载完成时回调函数
        /// </summary>
        /// <param name="manage"></param>
        /// <param name="mode"></param>
        public void Register(TableManager manage, int mode)
        {
            manager = manage;

            // 设置页面区别显示
            SetViewTools(mode);
        }

        #region button方式, 事件回调函数
        // 导入
        private void BtnImport_Click(object sender, RoutedEventArgs e)
        {
            PanelTable table = manager.GetControl();
            // When the manager has a control with an inner table, its DoOverrideImport runs first
            // and a false result cancels the import; with no control or no inner table, DoImport
            // runs directly.
            if (table != null && table.table != null)
            {
                // 系统设备表在处理
                bool ret = table.table.DoOverrideImport();
                if (ret == false) return;
            }
			manager.DoImport();
        }

        // 导出
        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            manager.DoExport();
        }

        // 首页按键
        private void BtnFirstPage_Click(object sender, RoutedEventArgs e)
        {
            manager.DoFirstPage();
        }

        // 前一页按键
        private void BtnLastPage_Click(object sender, RoutedEventArgs e)
        {
            // Although the button is named LastPage, this handler moves back one page, not to the
            // final one.
            manager.DoPreviousPage();
        }

        // 下一页按键
        private void BtnNextPage_Click(object sender, RoutedEventArgs e)
        {
            manager.DoNextPage();
        }

        // 尾页按键
        private void BtnFinalPage_Click(object sender, RoutedEventArgs e)
        {
            manager.DoFinalPage();
        }
        #endregion

        #region 设置按键
        // 按键样式
        private void SetViewTools(int mode)
        {
            // 不需要导入导出按键
            switch (mode)
            {
                // Each case only collapses controls, hiding the image and button forms of the same
                // action together; IMPORT_EXPORT and any value outside the four constants leave
                // both import and export showing.
                case ONLY_EXPORT:
                    ImgImport.Visibility = Visibility.Collapsed;
                    BtnImport.Visibility = Visibility.Collapsed;
                    break;
                case IMPORT_EXPORT:
                    break;
                case NONE:
                    ImgImport.Visibility = Visibility.Collapsed;
                    BtnImport.Visibility = Visibility.Collapsed;
                    ImgExport.Visibility = Visibility.Collapsed;
                    BtnExport.Visibility = Visibility.Collapsed;
                    break;
                case ONLY_IMPORT:
                    ImgExport.Visibility = Visibility.Collapsed;
                    BtnExport.Visibility = Visibility.Collapsed;
                    break;
            }

            // 隐藏图片按键, 显示普通按键
            ImgStyleButtom.Visibility = Visibility.Collapsed;
            // Runs after the switch for every mode, so the image-style strip is always collapsed
            // and the plain button strip always shown.
            BtnStyleButtom.Visibility = Visibility.Visible;
        }
        #endregion
    }
}
