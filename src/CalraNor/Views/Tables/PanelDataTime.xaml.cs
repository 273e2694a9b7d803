using System;
using System.Windows.Controls;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;

namespace CalraNor.Views.Tables {
    public partial class PanelDataTime : UserControl{
        public PanelDataTime(){
            InitializeComponent();
            // 初始化下拉菜单
            initComBoBox();
        }

        private void initComBoBox(){
            // Hour items are 0 to 23 in order, so an item's index equals its hour; SetTime depends
            // on this.
            for (int i = 0; i < 24; i++) {
                ComboBoxHour.Items.Add(TimeUtil.doGetTimeForTwo(""+ i));
            }

            // Minute items are 0 to 59, so index equals minute.
            for (int i = 0; i < 60; i++) {
                ComboBoxMinute.Items.Add(TimeUtil.doGetTimeForTwo("" + i));
            }

            // Second items are 0 to 59, so index equals second.
            for (int i = 0; i < 60; i++) {
                ComboBoxSecond.Items.Add(TimeUtil.doGetTimeForTwo("" + i));
            }

            PickerDateTime.SelectedDate = DateTime.Today;
            ComboBoxHour.SelectedIndex = 0;
            ComboBoxMinute.SelectedIndex = 0;
            ComboBoxSecond.SelectedIndex = 0;
        }

        ///<summary>
        ///<param name="hour">时</param>
        ///<param name="minute">分</param>
        ///<param name="second">秒</param>
        ///</summary>
        public void SetTime(int hour, int minute, int second){
            // Values are used as list indexes directly, so they must lie in each list's range.
            ComboBoxHour.SelectedIndex = hour;
            ComboBoxMinute.SelectedIndex = minute;
            ComboBoxSecond.SelectedIndex = second;
        }

        public void SetDate(int year = 0, int month = 0, int day = 0){
            // The values are offsets added to the current date, not an absolute date; for example
            // (0, 1, -1) moves 1 Jan to 31 Jan. The picker starts at today.
            PickerDateTime.SelectedDate = PickerDateTime.SelectedDate.Value.AddYears(year).AddMonths(month).AddDays(day);
        }

        public void SetDateTime(string datetime){
            try {
                if (!Util.IsDate(datetime)) {
                    return;
                }
                DateTime date = DateTime.Parse(datetime);
                PickerDateTime.SelectedDate = date;
                // The time part is read as the text after the first space, split on ':' into hour,
                // minute and second; for example "2020-01-05 08:30:00" gives 8, 30, 0. A string
                // with no time part throws and is logged by the catch below.
                string stime = datetime.Split(' ')[1];
                string[] timeItems = stime.Split(':');
                SetTime(int.Parse(timeItems[0]), int.Parse(timeItems[1]), int.Parse(timeItems[2]));
            }catch (Exception err) {
                Logger.LogError("SetDateTime", "时间设置错误：" + err.Message);
            }
        }

        public string GetDateTime(){
            // Throws when no date is selected; the hour, minute and second are taken from the
            // combobox texts, not from the date value.
            string strDate = PickerDateTime.SelectedDate.Value.ToString();
            string hour = ComboBoxHour.Text;
            string minute = ComboBoxMinute.Text;
            string second = ComboBoxSecond.Text;

            return TimeUtil.createQueryTimeStamp(strDate, hour, minute, second);
        }
    }
}
