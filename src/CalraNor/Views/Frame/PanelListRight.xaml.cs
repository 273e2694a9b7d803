/*
 * Keeps the ListTask list of TaskListItem entries alongside a dictionary from control name to
 * item, and supports adding, removing, counting, selecting, closing and relabelling entries.
 * Drag-and-drop reorders the list. DragOver highlights the border and rejects data that is not a
 * TaskListItem. Drop works out a target row from the menu bar's list-position value and the list's
 * on-screen top, and both Drop and DragLeave restore the grey border. Reordering moves entries
 * only within ListTask; the dictionary keys are unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using CalraNor.Common.Log;
using CalraNor.Views.Widgets;

namespace CalraNor.Views.Frame
{
    public partial class PanelListRight : UserControl
    {
        /// <summary>
        /// Keyed by control name; AddItem, RemoveItemByName, SetItemShowType and IsItemExist all
        /// use this key, while GetItemById uses list position instead.
        /// </summary>
        private Dictionary<String, TaskListItem> map = new Dictionary<String, TaskListItem>();

        public PanelListRight()
        {
            InitializeComponent();
        }

        private void List_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Throws on a duplicate controlName before the item is put in the list, so the list and
        /// map stay in step.
        /// </summary>
        public void AddItem(String controlName, TaskListItem item)
        {
            if(item == null)
            {
                return;
            }
            map.Add(controlName, item);
            ListTask.Items.Add(item);
        }

        public void RemoveItemByName(String itemName)
        {
            if(itemName == null || itemName.Equals(""))
            {
                return;
            }

            try
            {
                // An unknown name throws KeyNotFoundException at the indexer before anything is
                // removed; the catch logs it and both collections are left unchanged.
                ListTask.Items.Remove(map[itemName]);
                map.Remove(itemName);
            }catch(Exception ex)
            {
                Logger.LogError("[RemoveItemByName]", "catch a exception: " + ex.Message);
            }
        }

        public int GetItemCount()
        {
            if(ListTask.Items != null && ListTask.Items.Count > 0)
            {
                return ListTask.Items.Count;
            }
            return 0;
        }

        /// <summary>
        /// id is a position in ListTask, which can change after a drag reorder, not a dictionary
        /// key; the value is not range-checked before indexing.
        /// </summary>
        public Object GetItemById(int id)
        {
            if (ListTask.Items != null && ListTask.Items.Count > 0)
            {
                return ListTask.Items[id];
            }
            return null;
        }

        public void SetSelectIndex(TaskListItem nextItem)
        {
            ListTask.SelectedItem = nextItem;
        }

        public void CloseAllItem()
        {
            // The keys are copied first, so the loop does not enumerate the dictionary itself and
            // keeps working if closing an item removes entries from it.
            String[] keys = map.Keys.ToList().ToArray();
            for(int i = 0; i < keys.Length; i++)
            {
                map[keys[i]].CloseItem();
            }
        }

        public void SetItemShowType(String itemName, String showType)
        {
            if(!map.ContainsKey(itemName))
            {
                return;
            }
            map[itemName].ShowType = showType;
            // The item's menu header is set to a fixed Chinese label meaning "Open in panel".
            map[itemName].ItemOpen.Header = "在面板打开";
        }

        public Boolean IsItemExist(String controlName)
        {
            if(map.ContainsKey(controlName))
            {
                return true;
            }
            return false;
        }

        #region Drag
        private void ListTask_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Distance from the list's top, measured against the root visual, to the menu
                // bar's recorded position, which is read as the drop height inside the list.
                double userOffset =
                    RenbeviaParams.Instance.MainControl.MenuBar.ListItemPositionTop - ListTask.TranslatePoint(new Point(0, 0), null).Y;
                TaskListItem draggedItem = ListTask.SelectedItem as TaskListItem;
                // The dragged item is taken from the current selection, not from e.Data; with no
                // selection this throws and the catch logs it.
                double itemHeight = draggedItem.ActualHeight;
                // Fractional row under the drop point. For example, an offset of 110 with 40-high
                // rows gives 2.75.
                double itemIndex = userOffset / itemHeight;
                // The int cast truncates, so adding 0.5 rounds to the nearest row: 2.75 becomes 3,
                // a 1-based row.
                int showItemIndex = (int)(itemIndex + 0.5);
                if (showItemIndex < 1)
                {
                    showItemIndex = 1;
                }
                // Count is read before the dragged item is removed, so clamping to Count puts the
                // insert index at Count-1, which after removal is the end of the list.
                if (showItemIndex >= ListTask.Items.Count)
                {
                    showItemIndex = ListTask.Items.Count;
                }
                //鼠标在视图内部时鼠标事件
                IDataObject obj = e.Data;
                // Only drag data carrying a TaskListItem moves the item; any other drop just
                // resets the border.
                if (obj.GetDataPresent(typeof(TaskListItem)))
                {
                    ListTask.Items.Remove(draggedItem);
                    // 根据鼠标位置计算当前项对应的选择项序列
                    ListTask.Items.Insert(showItemIndex - 1, draggedItem);
                }
                // Reset of the highlight set in DragOver.
                ListTask.BorderBrush = Brushes.Gray;
            }
            catch (Exception ex)
            {
                ListTask.BorderBrush = Brushes.Gray;
                Logger.LogError("[ListTask_Drop]", "catch a exception: " + ex.Message);
            }
        }

        private void ListTask_DragOver(object sender, DragEventArgs e)
        {
            // The highlight is shown for any drag over the list, even rejected ones; Drop or
            // DragLeave turns it back to gray.
            ListTask.BorderBrush = Brushes.Coral;
            //有否需要拖拽的Item
            if (!e.Data.GetDataPresent(typeof(TaskListItem)))
            {
                // No drop is allowed, so Windows shows the no-drop cursor and this list does not
                // receive the drop.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void ListTask_DragLeave(object sender, DragEventArgs e)
        {
            ListTask.BorderBrush = Brushes.Gray;
        }

        #endregion
    }
}
