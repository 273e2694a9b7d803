/*
 * Builds a dock panel with the open button docked on top and a wrap panel of status tiles filling
 * the rest. Callers attach the button's behaviour through AddOpenEvent and get tiles by device
 * name through GetStatusItem. That method creates and appends a tile the first time its name is
 * asked for, so tiles appear in the order their names were first requested.
 */
using EvviZa.Views.Panels.Controls.Items;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace EvviZa.Views.Panels.Controls
{
    /// <summary>
    /// Content of a PanelPipeline: the open button and one status tile per device name.
    /// </summary>
    public class PanelPipelineControl : UserControl
    {
        private Button btnOpen = new Button();
        private WrapPanel items = new WrapPanel();
        /// <summary>
        /// Maps each name to the same tile object that sits in the wrap panel's children.
        /// </summary>
        private Dictionary<string, PanelItemStatus> status = new Dictionary<string, PanelItemStatus>();

        public PanelPipelineControl()
        {
            btnOpen.Content = "打开";
            btnOpen.Margin = new Thickness(5);
            btnOpen.HorizontalAlignment = HorizontalAlignment.Left;
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(btnOpen, Dock.Top);
            panel.Children.Add(btnOpen);
            // As the last child, the wrap panel takes the space left under the button.
            panel.Children.Add(items);
            Content = panel;
        }

        public void AddOpenEvent(RoutedEventHandler handler)
        {
            // Handlers add up: calling this twice runs both on each click.
            btnOpen.Click += handler;
        }

        /// <summary>
        /// The tile for name, made on first use.
        /// </summary>
        public PanelItemStatus GetStatusItem(string name)
        {
            if (!status.ContainsKey(name))
            {
                PanelItemStatus item = new PanelItemStatus();
                items.Children.Add(item);
                status.Add(name, item);
            }
            return status[name];
        }
    }
}
