/*
 * Builds a menu by raising events rather than placing items itself: DoCreateItem makes a MenuItem,
 * stores it under its prefixed key and raises MenuItemCreateEvent with the mouse handlers a
 * subscriber should attach. Subclasses supply the root menus through InitRootMenu, which Init
 * calls only after storing those handlers, so items created before Init carry null handlers. A
 * left-button release on a control item's TextBlock becomes ControlMenuClickEvent, with the prefix
 * stripped from the name if present. The CreateItem overloads taking a table or user control also
 * register that control with WindowManager before the item is made.
 */
using log4net;
using log4net.Config;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using CalraNor.Common;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Database.Bean;
using CalraNor.Views.Common;
using CalraNor.Views.Menu.Eargs;
using CalraNor.Views.Tables;

namespace CalraNor.Views.Menu
{
    /// <summary>
    /// Items are stored under MENU + name, so "AboutMe" is kept as "MenuAboutMe". GetMenuItem and
    /// IsMenuItemExist take the bare name and add the prefix themselves.
    /// </summary>
    public abstract class MenuManager
    {
        public const String MENU_CLOSE_MENU = "Close";
        public const String MENU = "Menu";
        
        /// <summary>
        /// Plain public delegate fields rather than event members, so outside code can replace a
        /// handler outright with = as well as add one with +=.
        /// </summary>
        public EventHandler<EargsControlMenuClick> ControlMenuClickEvent;
        public EventHandler<EargsFunctionMenuClick> FunctionMenuClickEvent;
        public EventHandler<EargsMenuItemCreate> MenuItemCreateEvent;

        /// <summary>
        /// Keeps only the latest MenuItem per key; a repeated name overwrites the earlier entry in
        /// DoCreateItem.
        /// </summary>
        private Dictionary<String, MenuItem> items = new Dictionary<String, MenuItem>();

        private List<Dictionary<String, ParamBean>> menuMap = new List<Dictionary<string, ParamBean>>();

        /// <summary>
        /// Null until Init runs, and copied as is into every EargsMenuItemCreate.
        /// </summary>
        private MouseButtonEventHandler ControlItemButtonUp = null;
        private MouseButtonEventHandler FunctionItemButtonUp = null;

        public abstract void InitBusinessRootMenu();

        #region 加载菜单
        /// <summary>
        /// Subclass hook that builds the root menus; Init calls it after the handlers are stored.
        /// </summary>
        public abstract void InitRootMenu();

        /// <summary>
        /// Returns null rather than throwing when no item was created under the name, so callers
        /// must check the result.
        /// </summary>
        public MenuItem GetMenuItem(String key)
        {
            MenuItem menuItem = null;
            if (items.ContainsKey(MENU + key))
            {
                menuItem = items[MENU + key];
            }

            return menuItem;
        }

        /// <summary>
        /// Same lookup as GetMenuItem, reported as a bool instead of a possibly null item.
        /// </summary>
        public bool IsMenuItemExist(String key)
        {
            bool isExist = false;
            if (items.ContainsKey(MENU + key))
            {
                isExist = true;
            }

            return isExist;
        }

        /// <summary>
        /// A null parent is ignored silently, so top-level groups never get a separator from here.
        /// </summary>
        public void CreateSeparator(MenuItem parent)
        {
            if (parent != null)
            {
                Separator separator = new Separator();
                parent.Items.Add(separator);
            }
        }
        
       

        /// <summary>
        /// Handlers are stored first so items built inside InitRootMenu already carry them. Any
        /// exception from the subclass is logged by message only and swallowed, so Init returns
        /// normally with a partly built menu.
        /// </summary>
        public void Init()
        {
            try
            {
                ControlItemButtonUp = ControlItem_MouseLeftButtonUp;
                FunctionItemButtonUp = FunctionItem_MouseLeftButtonUp;
                InitRootMenu();
                
            }
            catch (Exception ex)
            {
                Logger.LogError("MenuManager.Init", "Catch an Exception : " + ex.Message);
            }
        }

        /// <summary>
        /// Clears only the lookup table; event fields and stored handlers stay, and GetMenuItem
        /// returns null for every name afterwards.
        /// </summary>
        public void ShutDown()
        {
            items.Clear();
        }
        #endregion

        /// <summary>
        /// A top-level group with its expander in the left list, made as the root groups in
        /// InitDefaultRootMenuAfter are.
        /// </summary>
        public MenuItem CreateItem(String name, String header)
        {
            // A null iconPath skips the resource-path step in DoCreateItem, and a null parent
            // makes the item top level.
            return CreateItem(name, header, null, null, false, false, true);
        }

        /// <summary>
        /// Plain item with no registered control; by default it is a function item without an
        /// expander.
        /// </summary>
        public MenuItem CreateItem(String name,String header, String iconPath, MenuItem parent, Boolean isClick, Boolean isControlItem = false, Boolean isAddExpander = false)
        {
            return DoCreateItem(name, header, iconPath, parent, isClick, isControlItem, isAddExpander);
        }

        /// <summary>
        /// The panel is registered under table.GetPanelName(), which need not match the menu name.
        /// A null table still creates the item; by default it is a control item with an expander.
        /// </summary>
        public MenuItem CreateItem(TableBase table, String name, String header, String iconPath, MenuItem parent, Boolean isClick, Boolean isControlItem = true, Boolean isAddExpander = true)
        {
            if (table != null)
            {
                WindowManager.Instance.AddControl(table.GetPanelName(), table.GetUserControl());
            }

            return DoCreateItem(name, header, iconPath, parent, isClick, isControlItem, isAddExpander);
        }

        /// <summary>
        /// Unlike the table overload, the control is registered under the bare menu name, the same
        /// name HandleControlItemClick recovers by stripping the prefix.
        /// </summary>
        public MenuItem CreateItem(UserControl control, String name, String header, String iconPath, MenuItem parent, Boolean isClick, Boolean isControlItem = true, Boolean isAddExpander = true)
        {
            if (control != null)
            {
                WindowManager.Instance.AddControl(name, control);
            }

            return DoCreateItem(name, header, iconPath, parent, isClick, isControlItem, isAddExpander);
        }

        /// <summary>
        /// Name of the About group built in InitDefaultRootMenuAfter; its stored key becomes
        /// "MenuAbout".
        /// </summary>
        public static String MENU_ABOUT = "About";

        #region 菜单点击事件
        public void HandleControlItemClick(String name, String header)
        {
            // Removes the MENU prefix that DoCreateItem added, and only that, so "MenuSubMenu"
            // becomes "SubMenu".
            String controlName = name.StartsWith(MENU) ? name.Substring(MENU.Length) : name;
            EargsControlMenuClick eargs = new EargsControlMenuClick();
            eargs.ControlName = controlName;
            eargs.ControlHeader = header;
            // The click is dropped unless a handler is attached to ControlMenuClickEvent.
            DoControlMenuClickEvent(eargs);
        }

        /// <summary>
        /// Unlike HandleControlItemClick, the name is passed through unchanged, with any prefix
        /// left in place.
        /// </summary>
        public void HandleFunctionItemClick(String selectItemName, String header)
        {
            EargsFunctionMenuClick eargs = new EargsFunctionMenuClick();
            eargs.ControlName = selectItemName;
            eargs.ControlHeader = header;
            DoFunctionMenuClickEvent(eargs);
        }

        #endregion

        #region 菜单相关
        private void InitDefaultRootMenu()
        {
            InitBusinessRootMenu();
        }

        /// <summary>
        /// Builds two top-level groups and two clickable control items under the About group.
        /// </summary>
        private void InitDefaultRootMenuAfter() 
        {
            MenuItem systemItem = CreateItem("系统管理", "系统管理", null, null, false,false,true);
            MenuItem aboutItem = CreateItem(MenuManager.MENU_ABOUT, "关于我们", null, null, false,false,true);
            // An empty iconPath makes DoCreateItem use ServerInfo.png, so both items get the
            // default icon.
            CreateItem("AboutMe", "关于我们", "", aboutItem, true,true,true);
            CreateItem("Service", "售后服务", "", aboutItem, true,true,true);
        }

        private MenuItem DoCreateItem(string name, String header, String iconPath, MenuItem parent, Boolean isClick, Boolean isControlItem = false, Boolean isAddExpander = false)
        {
            // Both name and header are required; the exception is thrown before anything is stored
            // or raised.
            if (Util.IsNull(name) || Util.IsNull(header))
            {
                throw new ArgumentException("有必须输入的参数");
            }

            if (iconPath != null)
            {
                if (iconPath.Equals(""))
                {
                    iconPath = "ServerInfo.png";
                }
                iconPath = "pack://SiteOfOrigin:,,,/Resources/" + iconPath;
            }

            MenuItem item = new MenuItem();

            String nameKey = MENU + name;

            // WPF requires Name to be a valid identifier. Thanks to the letter prefix, a name
            // starting with a digit still passes, but one containing a space throws here.
            item.Name = nameKey;

            item.Header = header;

            // A repeated name replaces the stored item, so GetMenuItem returns the newest one and
            // the older MenuItem can no longer be reached through this table.
            if (!items.ContainsKey(nameKey))
            {
                items.Add(nameKey, item);
            }
            else
            {
                items[nameKey] = item;
            }

            if (!Util.IsNull(iconPath))
            {
                CreateMenuItemIcon(iconPath, item);
            }
            // Subscribers get the prefixed key, the new item, its parent and both handlers; this
            // method neither adds the item to the parent nor wires the handlers itself.
            EargsMenuItemCreate eargs = new EargsMenuItemCreate();
            eargs.name = nameKey;
            eargs.header = header;
            eargs.isClick = isClick;
            eargs.isControlItem = isControlItem;
            eargs.isAddExpander = isAddExpander;
            eargs.parent = parent;
            eargs.item = item;
            eargs.ControlItemButtonUp = ControlItemButtonUp;
            eargs.FunctionItemButtonUp = FunctionItemButtonUp;
            DoMenuItemCreateEvent(eargs);

            return item;
        }

        /// <summary>
        /// Expects the sender to be a TextBlock whose Name and Text hold the item's name and
        /// header; any other sender leaves tbk null, and the resulting exception is logged and
        /// swallowed.
        /// </summary>
        private void ControlItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock tbk = sender as TextBlock;
                String selectItemName = tbk.Name;
                String header = tbk.Text;
                HandleControlItemClick(selectItemName, header);
            }
            catch (Exception ex)
            {
                Logger.LogError("AutoItem_Click", "Catch Exception:" + ex.Message);
            }
        }

        private void FunctionItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Logger.LogError("AutoItem_Click", "Catch Exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Failures building the image, such as a malformed URI, are logged, and the item is left
        /// without an icon.
        /// </summary>
        private void CreateMenuItemIcon(String iconPath, MenuItem item)
        {
            try
            {
                Image image = new Image
                {
                    Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(iconPath, UriKind.RelativeOrAbsolute)),
                    Stretch = System.Windows.Media.Stretch.Uniform
                };
                item.Icon = image;
            }
            catch (Exception e)
            {
                Logger.LogError("CreateMenuItem", "Error for init icon " + e.Message);
            }
        }
        #endregion

        #region 菜单事件

        /// <summary>
        /// Each of these helpers skips raising when no handler is attached; EventHandlerTrigger
        /// does the actual invocation.
        /// </summary>
        private void DoControlMenuClickEvent(EargsControlMenuClick args)
        {
            if (ControlMenuClickEvent != null)
            {
                EventHandlerTrigger.TriggerEvent(ControlMenuClickEvent, this, args);
            }
        }

        private void DoMenuItemCreateEvent(EargsMenuItemCreate args)
        {
            if (MenuItemCreateEvent != null)
            {
                EventHandlerTrigger.TriggerEvent(MenuItemCreateEvent, this, args);
            }
        }

        private void DoFunctionMenuClickEvent(EargsFunctionMenuClick args)
        {
            if (FunctionMenuClickEvent != null)
            {
                EventHandlerTrigger.TriggerEvent(FunctionMenuClickEvent, this, args);
            }
        }

        #endregion
    }
}
