/*
 * Fills the main window's shortcut bar with three items: home, back and forward. Building the
 * object, through Instance or the public constructor, loads three icons from the Resources folder
 * and adds the items with the indexes 0 to 2. Home looks up the control registered under the
 * configured home page name and loads it into the main panel. Back and forward step through the
 * history kept by WindowRecord.
 */
using CalraNor;
using CalraNor.Common.Eargs;
using CalraNor.Views;
using CalraNor.Views.Common;
using CalraNor.Views.Panels;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace EvviZa.Views.Common
{
    public class ShortcutManage
    {
        private PanelShortcut shortcut = null;
        private BitmapImage backImage = null;
        private BitmapImage forwardImage = null;
        private BitmapImage homeImage = null;
        private static ShortcutManage instance = null;
        public static ShortcutManage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ShortcutManage();
                }
                return instance;
            }
        }

        /// <summary>
        /// The constructor is public, so each new object loads its own icons and calls
        /// CreateShortcutItem again on whatever GetShortcut returns.
        /// </summary>
        public ShortcutManage()
        {
            Init();
        }

        private void Init()
        {
            InitImage();
           
            // MainControl must be set before the first access to Instance.
            shortcut = RenbeviaParams.Instance.MainControl.GetShortcut();
            LoadItem();
        }

        private void InitImage()
        {
            // SiteOfOrigin is the executable's folder, whatever the working directory.
            backImage = new BitmapImage(new System.Uri("pack://SiteOfOrigin:,,,/Resources/back_button.png"));
            forwardImage = new BitmapImage(new System.Uri("pack://SiteOfOrigin:,,,/Resources/forward_button.png"));
            homeImage = new BitmapImage(new System.Uri("pack://SiteOfOrigin:,,,/Resources/home.png"));
        }

        private void LoadItem()
        {
            // Each item pairs a name, a label, an index, an icon and the handler run on a left
            // click.
            shortcut.CreateShortcutItem("ImageHome", "主页", 0,homeImage, DpMain_MouseLeftButtonDown);
            shortcut.CreateShortcutItem("ImageBack", "后退", 1, backImage, Back_MouseLeftButtonDown);
            shortcut.CreateShortcutItem("ImageForward", "前进", 2, forwardImage, Forward_MouseLeftButtonDown);
        }
        private void ServerTimeTickEventHandler(object sender, EargsTimeTick args)
        {
        }

      
        private void DpMain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainControl mc = RenbeviaParams.Instance.MainControl;
            UserControl panel = WindowManager.Instance
                .GetControlByName(RenbeviaParams.Instance.HomePage);
            // When no control is registered under the home page name, the click does nothing.
            if(panel == null)
            {
                return;
            }
            mc.LoadNewControlInPanel(panel,
                    RenbeviaParams.Instance.HomePage, "主页", true, true);
        }


        private void Back_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Back and forward only forward the click to WindowRecord, which keeps the navigation
            // history.
            WindowRecord.Instance.Back();
        }

        private void Forward_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            WindowRecord.Instance.Forward();
        }

       
    }
}
