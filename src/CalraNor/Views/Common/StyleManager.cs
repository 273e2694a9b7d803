/*
 * Applies fixed colors to parts of the main control once, when the shared instance is first built,
 * and hands out background brushes and lazily cached icon images to other views. The constructor
 * reaches the control through RenbeviaParams, and all of its styling steps run inside one try
 * block whose failure is only logged.
 */
using CalraNor.Common.Log;
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace CalraNor.Views.Common
{
    /// <summary>
    /// Singleton whose constructor reads MainControl from RenbeviaParams, so that control must be
    /// set before Instance is first read, or the styling below fails and is never retried.
    /// </summary>
    public class StyleManager
    {
        private MainControl main;

        private static StyleManager instance = null;
        public static StyleManager Instance
        {
            get
            {
                // Created on the first read of Instance, and later reads return the same object,
                // so the constructor's styling runs at most once.
                if (instance == null)
                    instance = new StyleManager();
                return instance;
            }
        }

        private Brush background = null;
        private BitmapImage folder = null;
        private BitmapImage picture = null;
        private BitmapImage expanderItemIcon = null;

        private StyleManager()
        {
            main = RenbeviaParams.Instance.MainControl;

            BrushConverter converter = new BrushConverter();
            try
            {
                background = new ImageBrush(new BitmapImage(new Uri("pack://SiteOfOrigin:,,,/Resources/windowBackground.jpg")));

                // The brush kept in the field, and later returned by GetBackgroundImage, is plain
                // white.
                background = Brushes.White;

                main.MainContrl.Background = background;

                // ARGB hex: a light gray at alpha 0x55, about one third opaque; the one brush
                // object is shared by the toolbar and both menu areas.
                Brush toolbarColor = (Brush)converter.ConvertFromString("#55C0C0C0");

                main.ToolsTop.MainToolBar.Background = toolbarColor;

                //设置最上层menu颜色
                main.MenuBar.MenuRoot.Background = toolbarColor;

                main.MenuBar.MenuOther.Background = toolbarColor;

                main.ListRight.ListTask.Background = Brushes.White;

            }
            catch (Exception ex)
            {
                // Any exception, such as a null MainControl or a null part of it, skips the
                // remaining assignments, and construction still completes.
                Logger.LogError("StyleManager", "Load background error:" + ex.Message);
            }
        }

        public Brush GetBackgroundImage()
        {
            return background;
        }

        public Brush GetTitleBackground()
        {
            // A new brush is parsed on every call rather than cached, so each caller gets its own
            // object.
            BrushConverter converter = new BrushConverter();
            return converter.ConvertFromString("#DDDDDD") as Brush;
        }

        //弹出窗体标题背景色
        public Brush GetDialogTitleBackground()
        {
            BrushConverter converter = new BrushConverter();
            return converter.ConvertFromString("#F4F4F4") as Brush;
        }

        /// <summary>
        /// Loaded on first call and then cached, from the executable's folder.
        /// </summary>
        public BitmapImage GetFolderIcon()
        {
            // The null check loads the image once, and every later caller shares that same
            // BitmapImage.
            if (folder == null)
            {
                folder = new BitmapImage(new Uri("pack://SiteOfOrigin:,,,/Resources/Folder.png"));
            }
            return folder;
        }

        public BitmapImage GetExpanderItemIcon()
        {
            if (expanderItemIcon == null)
            {
                expanderItemIcon = new BitmapImage(new Uri("pack://SiteOfOrigin:,,,/Resources/expander_item.png"));
            }
            return expanderItemIcon;
        }
    }
}
