/*
 * Builds a left-hand column of ExpanderItem sections inside ItemList and keeps a name-to-section
 * dictionary so sections can be looked up and hidden by name. CreateItem adds at most one section
 * per name. GetExpander normalises keys to a "Menu" prefix before lookup. HiddenItem collapses a
 * matching section, or else searches each section's rows for one with that key. Clear empties only
 * the dictionary and leaves the controls in ItemList.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Tables;
using CalraNor.Views.Widgets;

namespace CalraNor.Views.Frame
{
    public partial class PanelListLeft : UserControl
    {
        // Map
        private Dictionary<String, ExpanderItem> expanders;

        public PanelListLeft()
        {
            InitializeComponent();
            expanders = new Dictionary<String, ExpanderItem>();
        }

        public ExpanderItem CreateItem(String itemName, String itemText, Boolean isOpen)
        {
            // Text is checked but itemName is not; a null itemName throws at ContainsKey.
            if(Util.IsNull(itemText))
            {
                return null;
            }
            // A name already mapped keeps its one item, which hiding by name then finds.
            if (expanders.ContainsKey(itemName))
            {
                return expanders[itemName];
            }
            ExpanderItem e = new ExpanderItem(isOpen);
            e.ItemTitle.Text = itemText;
            // The new section becomes visible in the column before it is recorded in the
            // dictionary.
            ItemList.Children.Add(e);

            if (e != null && !expanders.ContainsKey(itemName))
            {
                expanders.Add(itemName, e);
            }
            return e;
        }

        public void HiddenItem(String key)
        {
            ExpanderItem expanderItem = GetExpander(key);
            if (expanderItem != null)
            {
                expanderItem.Visibility = Visibility.Collapsed;
            }
            else
            {
                // No section matched, so each section is asked for a row with this key; only the
                // first match in dictionary order is collapsed, and an unmatched key changes
                // nothing.
                foreach (ExpanderItem ei in expanders.Values)
                {
                    DockPanel dp = ei.GetExpanderItem(key);
                    if (dp != null)
                    {
                        dp.Visibility = Visibility.Collapsed;
                        return;
                    }
                }
            }
        }

        public ExpanderItem GetExpander(String key)
        {
            // The prefix is stripped and then added back, so "MenuTask" and "Task" both look up
            // "MenuTask"; a section created under a name without the "Menu" prefix is never found
            // here. A null key throws at StartsWith.
            if (key.StartsWith("Menu"))
            {
                key = key.Substring("Menu".Length);
            }
            if (!expanders.ContainsKey("Menu" + key))
            {
                return null;
            }
            return expanders["Menu" + key];
        }

        public void Clear()
        {
            // Only the mapping is forgotten; the sections stay in ItemList, and a later CreateItem
            // with a previously used name adds a second visible section.
            expanders.Clear();
        }
    }
}
