/*
 * Hosts the top menu bar. Callers build MenuItem objects with CreateTmpItem and attach them with
 * CreateMenuItem. Every click is passed on to the MenuManager supplied through SetMenuManager.
 * Control items go through AutoItem_Click to HandleControlItemClick. Function items go through
 * MenuItem_Click, lose the text "Menu" from their name, and reach HandleFunctionItemClick.
 * SetMenuManager must run before Init, ShutDown, GetMenuItemIcon or any click, because each of
 * them uses the stored manager directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CalraNor.Common.Log;

namespace CalraNor.Views.Menu
{
    /// <summary>
    /// PanelMenuBar.xaml 的交互逻辑
    /// </summary>
    public partial class PanelMenuBar : UserControl
    {
        /// <summary>
        /// Stays null until SetMenuManager is called, and every forwarding method below uses it
        /// without checking, so a call made earlier throws.
        /// </summary>
        private MenuManager menuManager;

        public double ListItemPositionTop
        {
            set;
            get;
        }

        public PanelMenuBar()
        {
            InitializeComponent();
        }

        public MenuItem CreateTmpItem(string name, string header)
        {
            MenuItem item = new MenuItem();
            item.Name = name;
            item.Header = header;
            return item;
        }

        /*
        * item 菜单项
        * parent  父菜单控件, 为空时添加到根菜单
        * isClick 是否响应单击
        * isControlItem 是否为控件菜单项
        */
        public void CreateMenuItem(MenuItem item, MenuItem parent, bool isClick, bool isControlItem)
        {
            // Only a null parent places the item in the visible tree here; when a parent is given,
            // this method only wires the click handler and the caller decides where the item goes.
            if (parent == null)
            {
                MenuRoot.Items.Add(item);
            }

            // 测试功能函数是否具备回调条件
            if (isClick)
            {
                // 是控件对象
                if (isControlItem)
                {
                    item.Click += AutoItem_Click;
                }
                else
                {
                    item.Click += MenuItem_Click;
                }
            }
        }

        /*
         * 调用处，退出之前
         */
        public void ShutDown()
        {
            menuManager.ShutDown();
        }

        /*
         * 启动程序后菜单初始化
         */
        public void Init()
        {
            menuManager.Init();
        }

        /*
         * 设置菜单管理器
         */
        public void SetMenuManager(MenuManager menuManager)
        {
            this.menuManager = menuManager;
        }

        // 获取菜单项图标对象
        public Image GetMenuItemIcon(string controlName)
        {
            MenuItem item = menuManager.GetMenuItem(controlName);
            // The as cast gives null, rather than throwing, when the item's Icon is something
            // other than an Image.
            return item.Icon as Image;
        }

        public void ClearItems()
        {
            // Clears the root menu together with the main control's left list, both the children
            // of its ItemList and the list's own Clear, so both are emptied in one call.
            MenuRoot.Items.Clear();
            RenbeviaParams.Instance.MainControl.ListLeft.ItemList.Children.Clear();
            RenbeviaParams.Instance.MainControl.ListLeft.Clear();
        }

        #region 界面显示处理

        private void PanelMenuTop_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
        #endregion

        #region 回调函数

        // 测试功能函数回调函数
        private void AutoItem_Click(object sender, RoutedEventArgs e)
        {
            // Any failure, such as a sender that is not a MenuItem or a null Header, is logged
            // here instead of escaping the WPF event handler.
            try
            {
                MenuItem item = sender as MenuItem;
                string name = item.Name;
                string header = item.Header.ToString();
                OnControlItemClick(name, header);
            }
            catch (Exception ex)
            {
                Logger.LogError("AutoItem_Click", "Catch Exception:" + ex.Message);
            }
        }

        // 功能菜单项回调
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem item = sender as MenuItem;
                string name = item.Name;
                string header = item.Header.ToString();
                OnFunctionItemClick(name, header);
            }
            catch (Exception ex)
            {
                Logger.LogError("AutoItem_Click", "Catch Exception:" + ex.Message);
            }
        }
        #endregion


        #region 测试菜单项
        private void OnControlItemClick(string name, string header)
        {
            // 正式按键单击响应事件
            try
            {
                menuManager.HandleControlItemClick(name, header);
            }
            catch (Exception ex)
            {
                Logger.LogError("DoAutoItemClick", "Catch Exception:" + ex.Message);
            }
        }

        // 硬件一级菜单按键
        private void OnFunctionItemClick(string name, string header)
        {
            // Replace removes every occurrence of "Menu", so an item named "MenuPower" reaches the
            // manager as "Power". This method has no catch of its own, so its exceptions are
            // logged by MenuItem_Click.
            string controlName = name.Replace("Menu", "");
            menuManager.HandleFunctionItemClick(controlName, header);
        }
        #endregion
    }
}
