/*
 * Starts the WPF application from its own entry point, running RenbeviaScandaInit's Init on
 * startup and ShutDown on exit; an exception escaping startup or Run is logged and shown in a
 * prompt.
 */
using CalraNor.Common.Log;
using CalraNor.Views.Widgets;
using EvviZa;
using LorleDex;
using System;
using System.Windows;

namespace LorleDex
{
	/// <summary>
	/// Interaction logic for TorviTroApp.xaml
	/// </summary>
	public partial class TorviTroApp : Application
	{
		[STAThread]
		private static void Main(string[] args)
		{
			try
			{
				TorviTroApp app = new TorviTroApp();
				app.InitializeComponent();
				// Both handlers are attached before Run, because Run raises Startup and Exit.
				app.Startup += (s, e) => {
					RenbeviaScandaInit.Instance.Init();
				};
				
				app.Exit += (s, e) => {
					RenbeviaScandaInit.Instance.ShutDown();
				};
				// Blocks until the application shuts down.
				app.Run();
			}
			catch (Exception ex)
			{
				Logger.LogError("Main", ex.Message);
				DialogTools.ShowPromptDialog("程序发生错误（" + ex.Message + "）， 即将退出!");
			}

		}
	}
}
