using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace CalraNor.Views.Panels
{
    /// <summary>
    /// A row of shortcut icons in the tool bar, each with its text as tooltip.
    /// </summary>
    public class PanelShortcut : UserControl
    {
        private StackPanel items = new StackPanel();

        public PanelShortcut()
        {
            items.Orientation = Orientation.Horizontal;
            Content = items;
        }

        /// <summary>
        /// index is the item's place in the row; past the end it goes last.
        /// </summary>
        public Image CreateShortcutItem(string name, string text, int index, BitmapImage image, MouseButtonEventHandler handler)
        {
            Image item = new Image();
            item.Name = name;
            item.Source = image;
            item.ToolTip = text;
            item.Width = 24;
            item.Height = 24;
            item.Margin = new Thickness(4, 2, 4, 2);
            item.Cursor = Cursors.Hand;
            item.MouseLeftButtonDown += handler;
            items.Children.Insert(index < items.Children.Count ? index : items.Children.Count, item);
            return item;
        }
    }
}
