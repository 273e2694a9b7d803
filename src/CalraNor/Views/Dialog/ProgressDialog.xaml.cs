/*
 * Progress dialog whose DataContext is a Progress model holding a minimum, a maximum and a current
 * value; each setter raises PropertyChanged for its own property. ProgressDialog keeps a reference
 * to that model, so ProgressValue writes notify anything bound to it. ProgressText and
 * ProgressTitle read and write the Content of two named elements directly.
 */
using System;
using System.Windows.Controls;
using System.ComponentModel;


namespace CalraNor.Views.Dialog
{
    internal class Progress : INotifyPropertyChanged
    {
        /// <summary>
        /// The defaults give a 0–100 range. Setters store any value without checking it against the
        /// other bounds, and they notify even when the value is unchanged.
        /// </summary>
        private double minnum = 0;
        private double maxnum = 100;
        private double value;
        public event PropertyChangedEventHandler PropertyChanged;
        public double Minnum
        {
            get { return this.minnum; }
            set
            {
                this.minnum=value;
                RaisePropertyChanged("Minnum");
            }
        }
        public double Maxnum
        {
            get { return this.maxnum; }
            set
            {
                this.maxnum=value;
                RaisePropertyChanged("Maxnum");
            }
        }
        public double Value
        {
            get { return this.value; }
            set
            {
                this.value=value;
                RaisePropertyChanged("Value");
            }
        }


        private void RaisePropertyChanged(String propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if(PropertyChanged!=null)
            {
                PropertyChanged(this,new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// ProgressDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressDialog : UserControl
    {
        Progress pro;
        public double ProgressValue
        {
            set { pro.Value = value; }
            get
            {
                return pro.Value;
            }
        }
        public string ProgressText { get { return this.progress.Content.ToString(); } set { this.progress.Content = value; } }
        public string ProgressTitle { get { return this.title.Content.ToString(); } set { this.title.Content = value;} }

        public ProgressDialog()
        {
            InitializeComponent();
            // pro is taken from the DataContext right after it is assigned. If DataContext is
            // replaced later, ProgressValue still writes to this original model.
            this.DataContext = new Progress();
            pro = this.DataContext as Progress;
        }
    }

}
