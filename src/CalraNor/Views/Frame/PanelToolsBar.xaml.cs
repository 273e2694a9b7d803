/*
 * Lets the user choose which of two panels on the shared main control, PanelNaviga and PanelList,
 * are shown, through four images, and marks the chosen image. Both image clicks and
 * SetDefaultLayout feed DoChangePanelLayout. That method matches the image, sets both panels'
 * visibility, calls SetOpenOrder on the main control, and then moves the light-green highlight to
 * the chosen image's parent. The layout mode and the main control are both read from the
 * RenbeviaParams singleton.
 */
using CalraNor.Common.Log;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CalraNor.Views.Frame
{
    /// <summary>
    /// PanelToolsBar.xaml 的交互逻辑
    /// </summary>
    public partial class PanelToolsBar : UserControl
    {
        #region WIDGET 构造函数

        public PanelToolsBar()
        {
            this.InitializeComponent();
        }

        private void Tools_Loaded(object sender, RoutedEventArgs e)
        {
        }


        #endregion



        /// <summary>
        /// 设置默认输出布局
        /// </summary>
        public void SetDefaultLayout()
        {
            try
            {
                // Each LayoutMode maps to the image a user would click for it, so startup and
                // clicks share one path; a mode outside these four cases leaves the panels
                // unchanged.
                switch(RenbeviaParams.Instance.Layout)
                {
                    case LayoutMode.LEFT:
                        DoChangePanelLayout(ImgShowLeft);
                        break;
                    case LayoutMode.RIGHT:
                        DoChangePanelLayout(ImgShowRight);
                        break;
                    case LayoutMode.LEFT_AND_RIGHT:
                        DoChangePanelLayout(ImgShowAll);
                        break;
                    case LayoutMode.NONE:
                        DoChangePanelLayout(ImgShowNone);
                        break;

                }
            }
            catch(Exception error)
            {
                // Exceptions from DoChangePanelLayout's visibility updates also land here, for
                // example when MainControl is null, because only that method's highlight step has
                // its own try.
                Logger.LogError("SetDefaultLayout", "Catch an Exception" + error.Message);
            }
            
        }

        private void BtnShowOrHidden_Click(object sender, RoutedEventArgs e)
        {
            Image sourceImg = sender as Image;
            // Only a click whose sender is an Image changes the layout; any other sender is
            // ignored.
            if (null == sourceImg)
            {
                return;
            }
            DoChangePanelLayout(sourceImg);
        }

        /// <summary>
        /// 根据传入的image 改变panel layout
        /// </summary>
        private void DoChangePanelLayout(Image image)
        {
            // The image is matched by reference against the four named images. For example,
            // ImgShowRight hides PanelNaviga and shows PanelList. Hidden keeps a panel's layout
            // space, unlike Collapsed.
            if (image == ImgShowLeft)
            {
                RenbeviaParams.Instance.MainControl.PanelNaviga.Visibility = Visibility.Visible;
                RenbeviaParams.Instance.MainControl.PanelList.Visibility = Visibility.Hidden;
            }
            else if (image == ImgShowRight)
            {
                RenbeviaParams.Instance.MainControl.PanelNaviga.Visibility = Visibility.Hidden;
                RenbeviaParams.Instance.MainControl.PanelList.Visibility = Visibility.Visible;
            }
            else if (image == ImgShowAll)
            {
                RenbeviaParams.Instance.MainControl.PanelNaviga.Visibility = Visibility.Visible;
                RenbeviaParams.Instance.MainControl.PanelList.Visibility = Visibility.Visible;
            }
            else if (image == ImgShowNone)
            {
                RenbeviaParams.Instance.MainControl.PanelNaviga.Visibility = Visibility.Hidden;
                RenbeviaParams.Instance.MainControl.PanelList.Visibility = Visibility.Hidden;
            }
            else
            {
                // An unmatched image returns before SetOpenOrder and the highlight step, so
                // nothing changes.
                return;
            }
            
            // Runs after both visibilities are set, so it sees the new panel state.
            RenbeviaParams.Instance.MainControl.SetOpenOrder();

            try
            {
                //清除之前选中的背景色 同时选中当前image
                ImgShowLeft.Parent.SetValue(Border.BackgroundProperty, null);
                ImgShowRight.Parent.SetValue(Border.BackgroundProperty, null);
                ImgShowAll.Parent.SetValue(Border.BackgroundProperty, null);
                ImgShowNone.Parent.SetValue(Border.BackgroundProperty, null);
                // All four parents are cleared first, so only the chosen image's parent stays
                // highlighted.
                image.Parent.SetValue(Border.BackgroundProperty, Brushes.LightGreen);
            }
            catch (Exception e)
            {
                // A failure here is only logged; by this point the panel visibility and
                // SetOpenOrder have already taken effect.
                Logger.LogError("PanelToolsBar.DoChangePanelLayout", "Catch an exception : " + e.Message);
            }
        }

        private void ImgShowWindow_Click(object sender, MouseButtonEventArgs e)
        {

        }

        private void ImgShowPanel_Click(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
