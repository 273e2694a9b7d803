using CalraNor.Common.Log;
using CalraNor.Views.Common;
using CalraNor.Views;
using CalraNor.Views.Menu;
using EvviZa.Views.Common;
using LorleDex;
using LorleDex.Views;
using System;
using System.Windows;
using System.Windows.Controls;

namespace LorleDex
{
	/// <summary>
	/// MainWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MainWindow : Window
	{
		//主界面
		MainControl main;

		//初始化
		public MainWindow()
		{
			// Builds the window from MainWindow.xaml, which hooks Window_Loaded.
			InitializeComponent();

			// Panels are registered by name first so later lookups by that name can find them.
			InitWindowManager();

			main = new MainControl();
			// Published through the shared parameters so common code can reach the main control.
			CalraNor.RenbeviaParams.Instance.MainControl = main;
		}

		#region

		/// <summary>Window_Loaded
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try {
				//菜单界面
				main.InitMenu(SorterMenuManager.Instance);

				//主窗口
				main.InitMainWindows(this);
				// Runs after the menu manager and window are attached, because the menu is built
				// from both.
				main.DoInitMenu();
				main.SetHomePage(LorleDex.Views.Contents.ControlCenter.PANEL_NAME);
				// The shortcut row (Home, Back, Forward) needs the main control's tool bar.
				ShortcutManage shortcutManage = ShortcutManage.Instance;

				//加载默认界面
				UserControl w = WindowManager.Instance.GetControlByName("ControlCenter");
				// ControlCenter is not registered in this class, so the lookup can return null and
				// no default page is loaded.
				if(w != null) {
					main.LoadNewControlInPanel(w, "ControlCenter", "主页", true, true);
				}
			} catch(Exception ex) {
				Logger.LogError("Window_Loaded", "Catch an Exception : " + ex.Message);
			}
		}

		private void InitWindowManager()
		{
			WindowManager.Instance.AddControl("MainLog", new LorleDex.Views.Contents.PanelMainLogger());
			WindowManager.Instance.AddControl("DpHome", new LorleDex.Views.Contents.PanelMain());
		}

		#endregion
	}
}
