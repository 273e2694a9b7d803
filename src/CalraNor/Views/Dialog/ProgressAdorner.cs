/*
 * Adorner that lays a translucent white panel over the adorned element, with a 150×150
 * LoadingDialog centered on it showing the given message. The panel is the adorner's single visual
 * child. GetDialog lets callers reach the dialog, for example to attach work to its worker or to
 * update the message.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CalraNor.Views.Dialog
{
    internal class ProgressAdorner : Adorner
    {
        VisualCollection _visualCollection;
        private LoadingDialog dialog;
        DockPanel _panel;

        public ProgressAdorner(UIElement adornedElement,string message) : base(adornedElement)
        {
            _visualCollection = new VisualCollection(this);
            dialog = new LoadingDialog();
            dialog.Width = 150;
            dialog.Height = 150;
            dialog.VerticalAlignment = VerticalAlignment.Center;
            dialog.HorizontalAlignment = HorizontalAlignment.Center;
            dialog.SetMessage(message);

            _panel = new DockPanel();
            _panel.Background = new BrushConverter().ConvertFromString("#AAFFFFFF") as Brush;

            _panel.Children.Add(dialog);

            _visualCollection.Add(_panel);
        }

        public LoadingDialog GetDialog()
        {
            return dialog;
        }

        //这里重写了VisualChildrenCount和GetVisualChild方法是必须的
        protected override int VisualChildrenCount
        {
            get
            {
                return _visualCollection.Count;
            }
        }

        /// <summary>
        /// Together with VisualChildrenCount, this exposes the collection so WPF renders and
        /// hit-tests the panel; index 0 is the panel.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return _visualCollection[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Arranging the panel over the full final size makes the overlay cover the whole
            // adorned element, and the dialog's center alignment then places it in the middle.
            _panel.Arrange(new Rect(finalSize));
            return base.ArrangeOverride(finalSize);
        }
    }
}
