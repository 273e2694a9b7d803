/*
 * Builds a collapsible list of clickable rows under the ExItemHeader expander. CreateItem makes
 * each row as a DockPanel holding an icon and a bold TextBlock, appends it to ItemList and records
 * it in a dictionary under the given name. GetExpanderItem looks rows up again by that name,
 * treating lookup keys as "Menu"-prefixed, so only rows created with such names can be found. Each
 * row is highlighted on mouse enter and reset to white on mouse leave.
 */
using CalraNor.Common.Log;
using CalraNor.Views.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CalraNor.Views.Widgets
{
    /// <summary>
    /// ExpanderItem.xaml 的交互逻辑
    /// </summary>
    public partial class ExpanderItem : UserControl
    {
        // 子级控件列表
        private Dictionary<String, DockPanel> items;

        public bool IsExpanded {
            set {
                ExItemHeader.IsExpanded = value;
            }
        }

        public ExpanderItem(bool isOpen)
        {
            InitializeComponent();
            items = new Dictionary<string, DockPanel>();
            ExItemHeader.IsExpanded = isOpen;
        }

        /// <summary>
        /// Accepts the key with or without the "Menu" prefix, so "MenuHome" and "Home" both look up
        /// "MenuHome". Returns null when no row was registered under that name.
        /// </summary>
        public DockPanel GetExpanderItem (string key)
        {
            if (key.StartsWith("Menu"))
            {
                key = key.Substring("Menu".Length);
            }
            if (!items.ContainsKey("Menu" + key))
            {
                return null;
            }
            return items["Menu" + key];
        }

        private BrushConverter convert = new BrushConverter();

        /// <summary>
        /// The name is used both as the TextBlock's Name and as the dictionary key, and items.Add
        /// throws ArgumentException for a name already used.
        /// </summary>
        public TextBlock CreateItem(String name, String value)
        {
            DockPanel item = new DockPanel();
            item.Margin = new Thickness(4, 2, 4, 2);
            Image image = new Image();
            // A failure to get the icon is only logged, and the row is still built with an empty
            // image.
            try
            {
                image.Source = StyleManager.Instance.GetExpanderItemIcon();
            }
            catch (Exception e)
            {
                Logger.LogError("CreateExpanderItem", "catch a exception:" + e.Message);
            }
            image.Width = 12;
            image.Margin = new Thickness(9, 0, 0, 0);
            TextBlock itemLabel = new TextBlock() { Name = name, Text = value };
            itemLabel.FontSize = 12;
            itemLabel.FontWeight = FontWeights.Bold;
            itemLabel.Width = 150;
            itemLabel.Padding = new Thickness(4);
            itemLabel.Cursor = Cursors.Hand;
            item.Children.Add(image);
            item.Children.Add(itemLabel);
            //鼠标移入事件
            item.MouseEnter += Text_MouseEnter;
            item.MouseLeave += Text_MouseLeave;
            DockPanel.SetDock(image, Dock.Left);
            ItemList.Children.Add(item);
            items.Add(name, item);
            // Returns the label rather than the row; the row itself stays reachable through
            // GetExpanderItem.
            return itemLabel;
        }

        /// <summary>
        /// 菜单项的鼠标进入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Text_MouseEnter(object sender, MouseEventArgs e)
        {
            DockPanel item = sender as DockPanel;
            if (null == item)
            {
                return;
            }
            // The hover colour is parsed from its string on each enter, and MouseLeave always
            // restores plain white rather than any earlier background.
            item.Background = convert.ConvertFromString("#EAF2FF") as Brush;
        }

        /// <summary>
        /// 菜单项的鼠标离开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Text_MouseLeave(object sender, MouseEventArgs e)
        {
            DockPanel item = sender as DockPanel;
            if (null == item)
            {
                return;
            }
            item.Background = Brushes.White;
        }

    }
}
