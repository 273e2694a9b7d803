/*
 * WPF control that shows one server's name, IP and port in text blocks, and colours the
 * ServerStatus border green when the status flag is true and red when it is false. It also keeps a
 * combo box filled with preset values from 1 to 1440 and defaulting to the second entry. The
 * selection handler reads from the same box.
 */
using CalraNor.Common.Log;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvviZa.Views.Panels.Controls.Items
{
    /// <summary>
    /// PanelItemStatus.xaml 的交互逻辑
    /// </summary>
    public partial class PanelItemStatus : UserControl
    {
        /// <summary>
        /// Kept as a field so that Box_SelectionChanged reads the same instance that CreateComboBox
        /// configures.
        /// </summary>
        ComboBox box = new ComboBox();

        public PanelItemStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The port is passed as text and shown exactly as given; only the status flag changes the
        /// colour.
        /// </summary>
        public void SetItemValue(string name, string ip, string port, bool status)
        {
            TbServerName.Text = name;
            TbServerIp.Text = ip;
            TbServerPort.Text = port;

            if (status)
            {
                SetBorderBackground(ServerStatus, Brushes.Green);
            }
            else
            {
                SetBorderBackground(ServerStatus, Brushes.Red);
            }
        }

        private ComboBox CreateComboBox()
        {
            box.Width = 50;
            box.Height = 20;
            box.Items.Add("1");
            box.Items.Add("3");
            box.Items.Add("5");
            box.Items.Add("10");
            box.Items.Add("15");
            box.Items.Add("20");
            box.Items.Add("30");
            box.Items.Add("45");
            box.Items.Add("60");
            box.Items.Add("1440");
            // Index 1 selects the entry "3".
            box.SelectedIndex = 1;
            box.SelectionChanged += Box_SelectionChanged;
            return box;
        }

        private void Box_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (box.SelectedValue.ToString().Length > 0)
                {
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Brush equality is a reference comparison, so the assignment is skipped only when that
        /// same brush object is already the background.
        /// </summary>
        private void SetBorderBackground(Border border, Brush color)
        {
            if (border.Background != color)
            {
                border.Background = color;
            }
        }
    }
}
