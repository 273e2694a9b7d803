/*
 * Event data for the menu. EargsControlMenuClick carries a clicked control item's name and header.
 * EargsMenuItemCreate carries everything MenuManager.DoCreateItem knows about a new item,
 * including both mouse handlers, so a subscriber can place and wire it.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace CalraNor.Views.Menu.Eargs
{
    public class EargsControlMenuClick : EventArgs
    {
        public String ControlName { get; internal set; }

        public String ControlHeader { get; internal set; }
    }

    public class EargsMenuItemCreate : EventArgs
    {
        public MouseButtonEventHandler ControlItemButtonUp { get; set; }

        public MouseButtonEventHandler FunctionItemButtonUp { get; set; }

        /// <summary>
        /// Holds the prefixed key, such as "MenuService", not the bare name.
        /// </summary>
        public String name { get; set; }

        public String header { get; set; }

        public bool isAddExpander { get; set; }

        public bool isControlItem { get; set; }

        public bool isClick { get; set; }

        public MenuItem parent { get; set; }

        public MenuItem item { get; set; }
    }
}
