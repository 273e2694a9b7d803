/*
 * Keeps one shared history of shown pages and a cursor into it. Add records each page that
 * MainControl.LoadNewControlInPanel shows, and Back and Forward move the cursor and show that page
 * again through the same method. While Show runs, isMoving is set, so any Add reached during the
 * replay is ignored and the history is not cut short by its own navigation.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace CalraNor.Views.Common
{
    /// <summary>
    /// The pages MainControl.LoadNewControlInPanel has shown, for Back and Forward. Showing a new
    /// page drops the pages ahead of the current one.
    /// </summary>
    public class WindowRecord
    {
        private class Record
        {
            public UserControl Control;
            public string Name;
            public string Content;
        }

        private static WindowRecord instance = null;

        public static WindowRecord Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WindowRecord();
                }
                return instance;
            }
        }

        private List<Record> records = new List<Record>();
        /// <summary>
        /// -1 means the history is empty; otherwise it is the index of the page on screen.
        /// </summary>
        private int current = -1;
        private bool isMoving = false;

        public void Add(UserControl control, string name, string content)
        {
            // The same control instance as the current page, compared by reference, is not added
            // again, so showing it twice leaves one entry.
            if (isMoving || (current >= 0 && records[current].Control == control))
            {
                return;
            }
            // Example: with three records and current 0, this removes indices 1 and 2. When empty,
            // current -1 makes it RemoveRange(0, 0).
            records.RemoveRange(current + 1, records.Count - current - 1);
            records.Add(new Record { Control = control, Name = name, Content = content });
            current = records.Count - 1;
        }

        public void Back()
        {
            if (current > 0)
            {
                // The cursor moves before Show, so it already points at the page being shown.
                Show(--current);
            }
        }

        public void Forward()
        {
            if (current < records.Count - 1)
            {
                Show(++current);
            }
        }

        private void Show(int index)
        {
            isMoving = true;
            RenbeviaParams.Instance.MainControl.LoadNewControlInPanel(records[index].Control, records[index].Name, records[index].Content, true, false);
            isMoving = false;
        }
    }
}
