/*
 * Hosts the application's content inside a custom title bar and switches which user control fills
 * the central panel. InitMainWindows must run first: it stores the window, replaces its native
 * frame with a PanelTitleBar that handles minimise, maximise, close, drag and double-click, and
 * installs this control as that bar's content. Menu clicks from a MenuManager flow through
 * OnControlMenuClick, MenuControlLoad and LoadControlToMain into LoadNewControlInPanel, which also
 * adds the control to the right-hand task list and WindowRecord. Owned WindowContainer windows are
 * cascaded with the shared LeftA/TopA offsets, and modal windows are tracked on dialogStack so the
 * newest can be closed from code.
 */
using CalraNor.Common.Log;
using CalraNor.Views.Common;
using CalraNor.Views.Frame;
using CalraNor.Views.Menu;
using CalraNor.Views.Menu.Eargs;
using CalraNor.Views.Panels;
using CalraNor.Views.Tables;
using CalraNor.Views.Widgets;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace CalraNor.Views
{
    public partial class MainControl : UserControl
    {
        /// <summary>
        /// Delegate type used to re-enter DoOtherThreadTask on the UI thread through the
        /// dispatcher.
        /// </summary>
        private delegate void DelDoOtherThreadTask(UIElement element, string key, string value);
        /// <summary>
        /// Assigned in MainControl_Loaded, so DoOtherThreadTask can only marshal calls after the
        /// control has loaded.
        /// </summary>
        private DelDoOtherThreadTask delDoOtherThreadTask;

        public Window SysMainWindow { get; private set; }

        /// <summary>
        /// When true, DoClose also removes the closed window's entry from the right-hand task list.
        /// </summary>
        public bool isAllClosed = true;
        /// <summary>
        /// Modal windows in the order they were opened; the top is the newest and is what
        /// CloseDialogByStack closes.
        /// </summary>
        public Stack<WindowContainer> dialogStack = new Stack<WindowContainer>();
        /// <summary>
        /// Cascade offset in pixels added to each owned window's position; SetWindowPosition raises
        /// it by 10 and DoClose lowers it by 10, never below 0.
        /// </summary>
        int TopA = 0;
        int LeftA = 0;
        /// <summary>
        /// Title bar press counter for double-click detection; a 300 ms timer per press puts it
        /// back to 0.
        /// </summary>
        int i = 0;

        public MainControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Must be called once before any method that uses SysMainWindow; it also hooks the
        /// window-wide F12 key handler.
        /// </summary>
        public void InitMainWindows(Window window)
        {
            SysMainWindow = window;
            SysMainWindow.KeyDown += MainWindow_KeyDown;
            InitTitleBar();
        }

        public void SetHomePage(string name)
        {       
            RenbeviaParams.Instance.HomePage = name;
        }

        /// <summary>
        /// With WindowStyle.None the window has no native caption buttons or drag area, so the
        /// PanelTitleBar's buttons and the name text's mouse handlers take over those jobs.
        /// </summary>
        private void InitTitleBar()
        {
            SysMainWindow.WindowStyle = WindowStyle.None;

            var barPanel = new PanelTitleBar();
            barPanel.Background = StyleManager.Instance.GetTitleBackground();
            barPanel.MinSize.Click += MinSize_Click;
            barPanel.MaxSize.Click += MaxSize_Click;
            barPanel.Cloase.Click += Cloase_Click;

            barPanel.WindowName.MouseDown += TitleBar_MouseDown;  
            barPanel.WindowName.MouseMove+= TitleBar_MouseMove;

            barPanel.WindowIcon.Source = SysMainWindow.Icon;
            barPanel.WindowName.Text = SysMainWindow.Title;
            
            // This control becomes the bar's content and the bar becomes the window content, so
            // the application's content sits below the custom title bar.
            barPanel.PanelContent.Children.Add(this);
            SysMainWindow.Content = barPanel;
        }

        private void MinSize_Click(object sender, RoutedEventArgs e)
        {
            SysMainWindow.WindowState = System.Windows.WindowState.Minimized;
        }
        private void MaxSize_Click(object sender, RoutedEventArgs e)
        {
            if (SysMainWindow.WindowState == WindowState.Maximized)
            {
                SysMainWindow.WindowState = WindowState.Normal;
            }
            else
            {
                SysMainWindow.WindowState = WindowState.Maximized;
            }
        }
        private void Cloase_Click(object sender, RoutedEventArgs e)
        {
            SysMainWindow.Close();
        }

        #region 刷新控件

        /// <summary>
        /// Collapses the menu, tool, list, navigation, message and title areas, then empties the
        /// task list, the central panel, the menu bar and the WindowManager; DoInitMenu makes the
        /// menu, tools, message and title areas visible again.
        /// </summary>
        public void ShutDown()
        {
            PanelMenu.Visibility = Visibility.Collapsed;
            PanelTools.Visibility = Visibility.Collapsed;
            PanelList.Visibility = Visibility.Collapsed;
            PanelNaviga.Visibility = Visibility.Collapsed;
            PanelMesssage.Visibility = Visibility.Collapsed;
            BdContentTitleBorder.Visibility = Visibility.Collapsed;

            ListRight.CloseAllItem();
            PanelContainer.Children.Clear();
            MenuBar.ShutDown();

            WindowManager.Instance.ShutDown();
        }

        #endregion

        #region 界面处理

        /// <summary>
        /// Each press starts its own 300 ms timer that zeroes the counter. Example: presses at 0 ms
        /// and 200 ms give i = 1 and then i = 2, which is even, so the window toggles between
        /// maximised and normal; presses at 0 ms and 400 ms do not, because the first timer resets
        /// i at 300 ms and the second press sees i = 1.
        /// </summary>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            i++;
            var timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            timer.Tick += (s, e1) =>
            {
                timer.IsEnabled = false;
                i = 0;
            };
            timer.IsEnabled = true;

            if (i % 2 == 0)
            {
                // Stops this press's timer; an earlier press's timer can still tick and set i to
                // 0, which leaves the reset state unchanged.
                timer.IsEnabled = false;
                i = 0;
                SysMainWindow.WindowState = (SysMainWindow.WindowState == WindowState.Maximized)
                    ? WindowState.Normal
                    : WindowState.Maximized;
            }
        }

        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is only started while the left button is held.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                SysMainWindow.DragMove();
            }
        }
        #endregion

        #region event

        private void MainControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // DoOtherThreadTask depends on this delegate; an exception from the layout call is
                // logged and does not stop loading.
                delDoOtherThreadTask = DoOtherThreadTask;
                ToolsTop.SetDefaultLayout();
            }
            catch (Exception ex)
            {
                Logger.LogError("MainControl_Loaded", "Catch an Exception : " + ex.Message);
            }
        }

        private void DoOtherThreadTask(UIElement element,string key,string value)
        {
            // When called off the UI thread, the same arguments are re-run synchronously through
            // the dispatcher, so the else branch runs only on the UI thread.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(delDoOtherThreadTask, element, key, value);
            }
            else
            {
                string type = key;
            }
        }

        #endregion
  
        #region 容器管理

        /// <summary>
        /// The foreach casts each owned window to WindowContainer. After Topmost is cleared on all
        /// of them, the chosen window is shown if collapsed and its Topmost is set to true and
        /// straight back to false, which raises it above the others without pinning it there.
        /// </summary>
        public void SetWindowTop(WindowContainer window)
        {
             WindowCollection windows= SysMainWindow.OwnedWindows;
             foreach (WindowContainer container in windows)
             {
                 container.Topmost = false;
             }
             if (window != null) {
                 if (window.Visibility == Visibility.Collapsed)
                 {
                     window.Visibility = Visibility.Visible;
                 }

                 window.Topmost = true;
                 window.Topmost = false;
             }
        }

        /// <summary>
        /// Marks the task list entry as shown in the panel before loading it, with onlyPanel passed
        /// as false.
        /// </summary>
        public void ShowByPanel(UserControl _control, string controlName, string controlContent, bool isNormal)
        {
            ListRight.SetItemShowType(controlName, "panel");
            LoadNewControlInPanel(_control, controlName, controlContent, isNormal, false);
        }

        /// <summary>
        /// Offsets restart at 0 so the first owned window sits at the base position and each later
        /// one is 10 pixels further right and down.
        /// </summary>
        public void SetOpenOrder()
        {
            LeftA = TopA = 0;
            WindowCollection OwnedWindows = SysMainWindow.OwnedWindows;
            foreach (WindowContainer item in OwnedWindows)
            { 
                SetWindowPosition(item);
                item.Topmost = false;
                item.Show();
             }
        }

        /// <summary>
        /// Offsets are cleared here too, so a later cascade starts from the base position.
        /// </summary>
        public void SetOpenCenter()
        {
            LeftA = TopA = 0;
            WindowCollection OwnedWindows = SysMainWindow.OwnedWindows;
            foreach (WindowContainer item in OwnedWindows)
            { 
                item.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                item.Show();
             }
        }

        /// <summary>
        /// Base position is right of the navigation panel and 25 pixels below the menu and tool
        /// panels. Example: navigation 200 wide, menu 30 and tools 40 high, offsets 10 gives Left
        /// 210 and Top 105; both offsets then become 20.
        /// </summary>
        private void SetWindowPosition(WindowContainer w)
        {
            w.WindowStartupLocation = WindowStartupLocation.Manual;
            w.Left = PanelNaviga.ActualWidth + LeftA;
            w.Top = PanelMenu.ActualHeight + PanelTools.ActualHeight + 25 + TopA;
            LeftA += 10;
            TopA += 10;
        }

        /// <summary>
        /// Opens a modal window just below the given button. Example: a button at (120, 40) inside
        /// a control whose window is at (200, 100) gives Left 320 and Top 190, the extra 50 moving
        /// it below the button.
        /// </summary>
        public void CreateCurrentWindow(UIElement element, PanelTable control, UIElement button
            , int width, int height)
        {
       
            var w = new WindowContainer();          
            w.TitleBar.PanelContent.Children.Add(element);
            w.Background = StyleManager.Instance.GetBackgroundImage();
            w.Width = width;
            w.Height = height;
            w.WindowStartupLocation = WindowStartupLocation.Manual;
            Point xy = button.TransformToAncestor(control).Transform(new Point(0, 0));
            w.Left = xy.X + control.GetWindow(control).Left;
            w.Top = xy.Y + control.GetWindow(control).Top + 50;
            
            // Pushed before ShowDialog because ShowDialog blocks until the window closes, and
            // CloseDialogByStack must find it on the stack while it is open.
            PushDialog(w);
            w.ShowDialog();
        }
   
        public void CreateCenterWindow(UIElement element, int width, int height)
        {
            var w = new WindowContainer();
            w.TitleBar.PanelContent.Children.Add(element);

            // A failed icon load is logged and the window is still shown without that icon.
            try
            {
                w.TitleBar.WindowIcon.Width = 12;
                w.TitleBar.WindowIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://SiteOfOrigin:,,,/Resources/ico_menu.ico", UriKind.RelativeOrAbsolute));
            }
            catch (Exception ex)
            {
                Logger.LogError("CreateCenterWindow", "Error for init icon " + ex.Message);
            }
            w.TitleBar.WindowName.Text = "操作";  

            w.Background = StyleManager.Instance.GetBackgroundImage();
            w.Width = width;
            w.Height = height;
            w.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            PushDialog(w);
            w.ShowDialog();
        }

        /// <summary>
        /// Unlike the other two creators, this neither shows the window nor lets it be resized; the
        /// caller shows it, and it is already on the dialog stack.
        /// </summary>
        public WindowContainer CreateDialog(UIElement dialog, int width, int height)
        {
            var w = new WindowContainer();
            w.ResizeMode = ResizeMode.NoResize;
            w.TitleBar.PanelContent.Children.Add(dialog);
            w.TitleBar.WindowName.Text = "提示";
            w.TitleBar.MinSize.Visibility = Visibility.Collapsed;
            w.TitleBar.MaxSize.Visibility = Visibility.Collapsed;
            try
            {
                w.TitleBar.WindowIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://SiteOfOrigin:,,,/Resources/ico_warning.ico", UriKind.RelativeOrAbsolute));
            }
            catch (Exception ex)
            {
                Logger.LogError("CreateDialog", "Error for init icon " + ex.Message);
            }

            w.Background = StyleManager.Instance.GetBackgroundImage();
            w.Width = width;
            w.Height = height;
            w.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            PushDialog(w);
            return w;
        }

        /// <summary>
        /// A dialog closed with its own button takes itself off the stack.
        /// </summary>
        private void PushDialog(WindowContainer w)
        {
            dialogStack.Push(w);
            // The Closed handler pops only when this window is the top entry, so a window closed
            // out of order stays on the stack until it reaches the top and is popped by
            // CloseDialogByStack.
            w.Closed += (s, e) =>
            {
                if (dialogStack.Count > 0 && dialogStack.Peek() == w)
                {
                    dialogStack.Pop();
                }
            };
        }

        /// <summary>
        /// Does nothing when the stack is empty.
        /// </summary>
        public void CloseDialogByStack()
        {
            if (dialogStack == null||dialogStack.Count<1)
            {
                return;
            }

            // Popping before Close means the Closed handler no longer sees this window on top, so
            // it does not pop a second entry.
            WindowContainer container = dialogStack.Pop();
            container.Close();
        }

        /// <summary>
        /// Pages through a window's table: the sender must be a WindowContainer whose PanelTitleBar
        /// holds a PanelTable as its first child, otherwise the key is ignored. Left and Right
        /// change page, and Return runs a query.
        /// </summary>
        private void Win_KeyUp(object sender, KeyEventArgs e)
        {
            var win = sender as WindowContainer;
            if (win.Content is PanelTitleBar)
            {
                var barPanel = win.Content as PanelTitleBar;
                if (barPanel==null)
               {
                    return;
                }
                if( barPanel.PanelContent.Children.Count<1)
                {
                    return;
                }
               var gridPanel = barPanel.PanelContent.Children[0] as PanelTable; 
               if (gridPanel == null)
               {
                    return;
                }

                if (e.Key == Key.Left)
                {
                    gridPanel.manager.DoPreviousPage();
                }
                else if (e.Key == Key.Right)
                {
                    gridPanel.manager.DoNextPage();
                }
                else if (e.Key == Key.Return)
                {
                    gridPanel.manager.DoQueryItem();
                }
            }
        }
        #endregion

        #region 动态加载界面
        /// <summary>
        /// The control is shown in the central panel, the title text is set, and the control is
        /// recorded in WindowRecord; isNormal and onlyPanel are not read here.
        /// </summary>
        public void LoadNewControlInPanel(UserControl _control,string controlName,string controlContent,bool isNormal,bool onlyPanel)
        {
            if (PanelContainer != null)
            {
                if (PanelContainer.Children != null)
                {   
                    // A WPF element can have only one parent, so the parent DockPanel holding this
                    // control is emptied before the control is added here.
                    DependencyObject parent = _control.Parent;
                    if (parent != null)
                    {
                        (parent as DockPanel).Children.Clear();
                    }
                    // Table controls get arrow-key paging through this handler, subscribed once
                    // however often the control is loaded.
                    _control.KeyUp -= Control_KeyUp;
                    _control.KeyUp += Control_KeyUp;
                    PanelContainer.Children.Clear();
                    PanelContainer.Children.Add(_control); 
                    DpContentTitle.Text = controlContent;
                    WindowRecord.Instance.Add(_control, controlName, controlContent);
                }
            }
        }
        /// <summary>
        /// Only PanelTable senders are handled; Left and Right change the page and Return runs a
        /// query.
        /// </summary>
        private void Control_KeyUp(object sender, KeyEventArgs e)
        {
            if (!(sender is PanelTable))
            {
                return;
            }
            var gridPanel = sender as PanelTable;
            if (e.Key == Key.Left)
            {
                gridPanel.manager.DoPreviousPage();
            }
            else if (e.Key == Key.Right)
            {
                gridPanel.manager.DoNextPage();
            }
            else if (e.Key == Key.Return)
            {
                gridPanel.manager.DoQueryItem();
            }
        }

        /// <summary>
        /// Also unregisters the window's name from this control's name scope when it is registered
        /// there.
        /// </summary>
        public void DoClose(WindowContainer item)
        {
            if (isAllClosed)
            {
                ListRight.RemoveItemByName(item.Name);
            }

            if (this.FindName(item.Name) != null)
            {
                this.UnregisterName(item.Name);
            }
           
            // Steps the cascade back one slot for the closed window. Example: offsets of 10 become
            // 0, and offsets of 0 would become -10 and are reset to 0.
            LeftA -= 10;
            TopA -= 10;
            if (LeftA < 0 || TopA < 0)
            {
                LeftA = TopA = 0;
            }
            
        }
        /// <summary>
        /// F12 swaps the central panel to the control named MainLog, but only when something is
        /// already shown there.
        /// </summary>
        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {   
            if (e.Key == Key.F12)
            {
                  if (PanelContainer.Children == null || PanelContainer.Children.Count < 1)
                {
                    return;
                }
                 AddControlToPanel("MainLog");            
            }
          
        }
        /// <summary>
        /// Unlike LoadNewControlInPanel, this sets no title text and adds nothing to WindowRecord
        /// or the task list.
        /// </summary>
        private void AddControlToPanel(string controlName)
        { 
            var _control = WindowManager.Instance.GetControlByName(controlName);         
            DependencyObject parent = _control.Parent;
            if (parent != null)
            {
                (parent as DockPanel).Children.Clear();
            }
            PanelContainer.Children.Clear();
            PanelContainer.Children.Add(_control);
        }
        #endregion

        #region 菜单加载
        /// <summary>
        /// Created lazily by GetShortcut and reused after that.
        /// </summary>
        private PanelShortcut shortcut = null;

        /// <summary>
        /// The shortcut row at the left of the tool bar, made on first use.
        /// </summary>
        public PanelShortcut GetShortcut()
        {
            if (shortcut == null)
            {
                shortcut = new PanelShortcut();
                DockPanel.SetDock(shortcut, Dock.Left);
                // Inserted at index 0 and docked left so it stays first in the tool bar's
                // DockPanel.
                ToolsTop.MainToolBar.Children.Insert(0, shortcut);
            }
            return shortcut;
        }

        public PanelMenuBar MenuPanel
        {
            get
            {
                return MenuBar;
            }
        }

        /// <summary>
        /// The three events are subscribed before the manager is passed to the menu bar, so menu
        /// creation and clicks raised through it reach this control.
        /// </summary>
        public void InitMenu(MenuManager menuManager)
        {
            menuManager.ControlMenuClickEvent += OnControlMenuClick;
            menuManager.FunctionMenuClickEvent += OnFunctionMenuClick;
            menuManager.MenuItemCreateEvent += OnMenuCreateEvent;
            MenuBar.SetMenuManager(menuManager);
        }

        /// <summary>
        /// Shows the areas ShutDown hid, except the list and navigation panels, and clears the
        /// central panel; any exception is logged.
        /// </summary>
        public void DoInitMenu()
        {
            try
            {
                MenuBar.Init();
                PanelMenu.Visibility = Visibility.Visible;
                PanelTools.Visibility = Visibility.Visible;
                
                PanelMesssage.Visibility = Visibility.Visible;
                BdContentTitleBorder.Visibility = Visibility.Visible;
                PanelContainer.Children.Clear();
            }
            catch (Exception ex)
            {
                Logger.LogError("DoInitMenu", "Catch an Exception : "+ex.Message);
            }
        }

        private void OnMenuCreateEvent(object sender, EargsMenuItemCreate args)
        {
            try
            {   
                MenuItem parentMenuItem = args.parent;
                // A null parent marks a top-level menu item; otherwise it is attached under its
                // parent.
                if (parentMenuItem == null)
                {
                    CreateParentMenuItem(args);
                }
                else
                {
                    CreateChildMenuItem(args);
                }
                // The menu bar item is added for both top-level and child items, after the
                // left-list entries. An exception here is logged and the item skipped.
                MenuBar.CreateMenuItem(args.item, args.parent, args.isClick,args.isControlItem);

            }
            catch (Exception ex)
            {
                Logger.LogError("OnMenuCreateEvent", "Catch an Exception : " + ex.Message);
            }

        }
        private void OnFunctionMenuClick(object sender, EargsFunctionMenuClick args)
        {
        }
        /// <summary>
        /// Loads the clicked menu's control by name and uses the header as the panel title; any
        /// exception is logged.
        /// </summary>
        private void OnControlMenuClick(object sender, EargsControlMenuClick args)
        {
            try
            { 
                string controlName = args.ControlName;
                string controlContent = args.ControlHeader;
                MenuControlLoad(controlName, controlContent);
            }
            catch (Exception ex)
            {
                Logger.LogError("OnControlMenuClick", "Catch an Exception : " + ex.Message);
            }
        }
        /// <summary>
        /// Top-level items get a margin, and a left-list group only when isAddExpander is set.
        /// </summary>
        private void  CreateParentMenuItem(EargsMenuItemCreate args)
        {
            args.item.Margin = new Thickness(8, 0, 8, 2);
            if (args.isAddExpander)
            {
                ListLeft.CreateItem(args.name,args.header,false);
            }
        }
        /// <summary>
        /// The item is always added under its parent menu item. A left-list entry is added only
        /// when isAddExpander is set and the parent's expander is found, and a click handler only
        /// when isClick is set, using the control or function handler according to isControlItem.
        /// </summary>
        private void CreateChildMenuItem(EargsMenuItemCreate args)
        {
            args.item.Height = 25;
            args.parent.Items.Add(args.item);

            if (!args.isAddExpander)
            {
                return;
            }

            ExpanderItem expander= ListLeft.GetExpander(args.parent.Name);
            if (expander==null)
            {
                return;
            }
            UIElement ele = expander.CreateItem(args.name, args.header);
            if (!args.isClick)
            {
                return;
            }
            if (args.isControlItem)
            {
                ele.MouseLeftButtonUp += args.ControlItemButtonUp;
            }
            else
            {
                ele.MouseLeftButtonUp += args.FunctionItemButtonUp;
            }
        }
       
        /// <summary>
        /// An unknown control name leaves the display unchanged.
        /// </summary>
        private void MenuControlLoad(string controlName, string controlContent)
        {
            UserControl _control = WindowManager.Instance.GetControlByName(controlName);
            if (_control == null)
            {
                return; 
            }
            LoadControlToMain(_control, controlName, controlContent);
        }

        /// <summary>
        /// A control already in the task list is shown again; otherwise a TaskListItem is created
        /// and registered under the control name, marked as a panel, and the control is loaded into
        /// the central panel.
        /// </summary>
        private void LoadControlToMain(UserControl _control, string controlName, string controlContent)
        {
          
            if (ListRight.IsItemExist(controlName))
            {
                LoadExistPanelControl(_control, controlName, controlContent, true);
            }
            else
            {
                TaskListItem newItem= new TaskListItem();
                newItem.SetItemContent(controlName,controlContent,_control);
                ListRight.AddItem(controlName, newItem);
                ListRight.SetItemShowType(controlName,"panel");
                LoadNewControlInPanel(_control, controlName, controlContent, true,false);
            }
        }
        private void LoadExistPanelControl(UserControl _control, string controlName, string controlContent, bool isNormal)
        { 
            ShowByPanel(_control,controlName, controlContent,  isNormal);
        }
        #endregion
    }
}
