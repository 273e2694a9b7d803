/*
 * Wraps a ComboBox that shows PairInfo entries, using each entry's Key as the selected value and
 * its Value as the displayed text. Selection can be set by key or by position, and GetValue falls
 * back to the typed text when nothing is selected.
 */
using CalraNor.Common;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CalraNor.Views.Widgets
{
    /// <summary>
    /// PanelCombox.xaml 交互逻辑
    /// </summary>
    public partial class PanelCombox : UserControl
    {
        public PanelCombox()
        {
            InitializeComponent();
            ComBoxList.SelectedValuePath = "Key";
            ComBoxList.DisplayMemberPath = "Value";
        }

        public void RegisterSelectedHandler(SelectionChangedEventHandler handler)
        {
            ComBoxList.SelectionChanged += handler;
        }

        public void InitComboBox(Dictionary<string, PairInfo> list)
        {
            // Shows the dictionary's values and selects the first one, which raises
            // SelectionChanged for any handler registered before this call.
            ComBoxList.ItemsSource = list.Values;
            ComBoxList.SelectedIndex = 0;
        }

        public void SetText(string text)
        {
            ComBoxList.Text = text;
        }

        public void SetValue(string value)
        {
            ComBoxList.SelectedValue = value;
        }

        /// <summary>
        /// Returns the selected entry's Key as a string, or the ComboBox text when no entry is
        /// selected.
        /// </summary>
        public string GetValue()
        {
            if (null == ComBoxList.SelectedValue)
            {
                return ComBoxList.Text;
            }
            else
                return ComBoxList.SelectedValue.ToString();
        }

        public void SetValue(int index)
        {
            ComBoxList.SelectedIndex = index;
        }

    }
}
