using CalraNor.Common.Log;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace CalraNor.Views.Widgets
{
    /// <summary>
    /// TaskListItem.xaml 交互逻辑
    /// </summary>
    public partial class TaskListItem : UserControl
    {
        public const string SHOW_TYPE_PANEL = "panel";

        private UserControl control;

        public TaskListItem()
        {
            InitializeComponent();
            // MainControl is read once here, so RenbeviaParams.Instance.MainControl must be set
            // before any task item is created.
            main = RenbeviaParams.Instance.MainControl;
        }

        /// <summary>
        /// 加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskListItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded runs each time the item enters the visual tree, so the handlers are taken
            // off before they are added.
            this.MouseLeftButtonUp -= Item_MouseLeftButtonUp;
            this.MouseLeftButtonUp += Item_MouseLeftButtonUp;
            this.MouseDoubleClick -= Item_MouseDoubleClick;
            this.MouseDoubleClick += Item_MouseDoubleClick;
        }

        private void Item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenContent();
        }

        public UserControl GetControl()
        {
            return control;
        }

        public string ShowType { get; set; }

        public void SetItemContent (string name, string value, UserControl _control)
        {
            // ItemName.Name is the key ListRight uses for this item and also the image file name.
            ItemName.Name = name;
            ItemName.Content = value;
            this.control = _control;
            SetItemImage(name);
        }

        /// <summary>
        /// 设置图片
        /// </summary>
        /// <param name="fileName"></param>
        private void SetItemImage(string fileName)
        {
            try
            {
                // The path is in the executable's folder, e.g. "Home" gives Resources/Home.png.
                // If this throws, defult_item.png is loaded, and that fallback is not inside a try.
                ItemImage.Source = new BitmapImage(new Uri(@"pack://SiteOfOrigin:,,,/Resources/" + fileName + ".png"));
            }
            catch (Exception e)
            {
                ItemImage.Source = new BitmapImage(new Uri(@"pack://SiteOfOrigin:,,,/Resources/defult_item.png"));
                Logger.LogError("TaskListItem.SetItemImage", "Catch an exception : " + e.Message);
            }
        }

        /// <summary>
        /// 关闭按钮点击事件
        /// </summary>
        public void CloseItem()
        {
            DoPanelCloseByName();
        }

        private void ItemDelete_Click(object sender, RoutedEventArgs e)
        {
            //关闭内容按钮
            CloseItem();
        }

        /// <summary>
        /// 菜单列表项的单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DoTaskListItemClick();
        }

        /// <summary>
        /// This only switches pages when ListRight still holds an item with this name; otherwise it
        /// does nothing.
        /// </summary>
        public void DoTaskListItemClick()
        {
            UserControl page = GetControl();
            string name = ItemName.Name;
            if (main.ListRight.IsItemExist(name))
            {
                //已存在窗口，直接切换到该窗口
                main.LoadNewControlInPanel(page, ItemName.Name, ItemName.Content.ToString(), true, false);
            }
        }

        /// <summary>
        /// 按指定Key关闭指定的Panel
        /// </summary>
        private void DoPanelCloseByName()
        {
            //如果当前item为选中状态，则需关闭页面
            bool isShown = null != main.PanelContainer && main.PanelContainer.Children.Contains(control);
            if (isShown)
            {
                main.PanelContainer.Children.Clear();
            }

            //从item列表中移除
            main.ListRight.RemoveItemByName(ItemName.Name);
            //列表中还有其他的item
            if (isShown && main.ListRight.GetItemCount() > 0)
            {
                //选择最右侧的列表项
                TaskListItem item = main.ListRight.GetItemById(0) as TaskListItem;
                // After removal, the item at index 0 is selected and its page is shown. Nothing
                // happens when the list is empty or another page was shown.
                main.ListRight.SetSelectIndex(item);
                //切换页面
                item.DoTaskListItemClick();
            }
        }

        public MainControl main;

        /// <summary>
        /// 以Panel方式打开内容
        /// </summary>
        private void OpenContent()
        {
            // Double-click and the "打开" menu both open the page through ShowByPanel.
            main.ShowByPanel(control, ItemName.Name, ItemName.Content.ToString(), true);
        }

        private void ItemOpen_Click(object sender, RoutedEventArgs e)
        {
            //打开内容按钮
            OpenContent();
        }


    }
}
