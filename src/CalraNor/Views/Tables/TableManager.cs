/*
 * Runs a paged, filterable view of one database table inside a WPF PanelTable. It builds grid
 * columns and query-condition controls from the field descriptions, loads each page on a
 * thread-pool thread, and marshals the result back to the UI thread to bind the grid and update
 * the chart, page numbers, row count and statistics. Querying, paging, add, update, delete, clear,
 * export and import all share one query state: current page, page size, the condition map `maps`,
 * keyword, group, having and the cached row count. The constructor must be followed by Init(top,
 * bottom) before any query, so that the dispatcher delegate, toolbars, columns and condition
 * controls exist. Add and update reuse `maps` for their own values, then restore it or set it to
 * null.
 */
using log4net;
using CalraNor.Common;
using CalraNor.Common.Excel;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;
using CalraNor.Views.Charts;
using CalraNor.Views.Widgets;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CalraNor.Views.Tables
{
    /// <summary>
    /// Holds one table's query state and acts as the target of its toolbars and template cells.
    /// Except for the worker in DoRefreshTask and calls that go through DoOtherThreadTask, its
    /// methods touch WPF controls directly and so must run on the UI thread.
    /// </summary>
    public class TableManager
    {
        /// <summary>
        /// Created in Init. DoOtherThreadTask passes it to Dispatcher.Invoke so that it can run
        /// itself again on the control's UI thread.
        /// </summary>
        private DelDoOtherThreadTask delDoOtherThreadTask = null;
        private PanelTable tableControl = null;

        /// <summary>
        /// Only stores the collaborators and builds the list-field cache, so `fields` must be
        /// non-null here. No controls are created until Init is called.
        /// </summary>
        public TableManager(PanelTable control, DaoBase dao, int pageSize, Dictionary<String, TableParams> fields)
        {
            this.tableControl = control;
            this.dao = dao;
            this.pageSize = pageSize;
            this.fields = fields;
            InitListFields();
        }

        /// <summary>
        /// The order matters. The delegate must exist before any background refresh tries to
        /// marshal. The pickers set up by InitDateTimePicker are the time-condition controls that
        /// InitDataGridModule adds, so that call comes second to last.
        /// </summary>
        public void Init(int toolTopStyle, int toolBottomStyle)
        {
            Init();
            RegisterControl(toolTopStyle, toolBottomStyle);
            InitDataGridModule(fields);
            InitDateTimePicker();
        }

        /// <summary>
        /// The page index starts at 1. New queries, group changes and RefreshAll set it back to 1,
        /// and the paging methods change it and then call Refresh.
        /// </summary>
        private int currentPage = 1;
        /// <summary>
        /// The constructor always overwrites this value. A change through PageSize is used by the
        /// next Refresh.
        /// </summary>
        private int pageSize = 25;
        /// <summary>
        /// Group and having are passed to GetPageData only. The count query in DoRefreshTask gets
        /// null for both.
        /// </summary>
        private String group = null;
        private String having = null;
        /// <summary>
        /// Holds the last page result. The worker thread writes it and the UI-thread paging methods
        /// read it. It is null until the first refresh finishes.
        /// </summary>
        private PageDataBean pagedata = null;
        /// <summary>
        /// Captured from the control by DoQueryItem. RefreshAll sets it back to null.
        /// </summary>
        private String keyword = null;

        /// <summary>
        /// Each condition control is registered under prefix + field key, and AddMapsItem later
        /// looks it up with the same string. For a key "x" the names are "TxtBoxx", "Comboxx", and
        /// "TimexBegin"/"TimexEnd".
        /// </summary>
        private const String TEXTBOX_NAME_PREFIX = "TxtBox";
        public const String DATETIME_NAME_PREFIX = "Time";
        public const String BUTTON_NAME_PREFIX = "Btn";
        public const String IMAGE_NAME_PREFIX = "Img";
        public const String COMBOX_NAME_PREFIX = "Combox";
        public const String TEXTBLOCK_NAME_PREFIX = "TextBlock";
        public const String NAME_PREFIX = "Name";

        /// <summary>
        /// The field with this key never becomes a query, add or update value (see IsNeedField),
        /// and InitDataGridModule gives it no condition control.
        /// </summary>
        private const String PRIMARY_KEY = "id";
        /// <summary>
        /// Template cells under DELETE_KEY and EDIT_KEY get the built-in Delete_Click/Edit_Click
        /// handlers, and the public Register* methods refuse both keys.
        /// </summary>
        public const String DELETE_KEY = "delete";
        public const String EDIT_KEY = "edit";
        /// <summary>
        /// Matched with Contains, so any button key that includes this text shows the configured
        /// column name as its fixed caption.
        /// </summary>
        public const String OPEN_KEY = "BtnOpen";
        public const String ACTION_KEY = "Actions";

        /// <summary>
        /// This is the active query condition, and null means unfiltered. Add and update also fill
        /// it with the row's values for the dao calls. Export and statistics read whatever it holds
        /// at that moment.
        /// </summary>
        public Dictionary<String, ParamBean> maps = null;
        private Dictionary<String, TableParams> fields = null;
        /// <summary>
        /// Keys of TYPE_LIST fields. DoRefreshTask replaces their stored values with display
        /// values.
        /// </summary>
        private List<String> listFields = null;
        private DaoBase dao = null;
        /// <summary>
        /// The cached total row count. A value of 0 or less makes DoRefreshTask count again, so
        /// every action that changes data or conditions sets it to 0 before calling Refresh.
        /// </summary>
        private int dataCount = 0;
        /// <summary>
        /// While true, DoImport offers to truncate the table before importing.
        /// </summary>
        private bool isImportTruncation = true;
        /// <summary>
        /// Set by Refresh on the UI thread and cleared at the end of DoRefreshTask, so that only
        /// one load is queued at a time.
        /// </summary>
        private bool isActionNow = false;

        /// <summary>
        /// Returns the cached list when it has entries. An empty result, from fields with no
        /// TYPE_LIST entry, is rebuilt on every call. Example: fields {name: STRING, state: LIST}
        /// gives ["state"].
        /// </summary>
        public List<String> InitListFields()
        {
            if (listFields != null && listFields.Count > 0) return listFields;

            listFields = new List<String>();
            foreach (string key in fields.Keys)
            {
                if (fields[key].ColumnType.Equals(ColumnType.TYPE_LIST))
                {
                    listFields.Add(key);
                }
            }
            return listFields;
        }

        public Dictionary<String, TableParams> GetFields()
        {
            return fields;
        }

        public PanelTable GetControl()
        {
            return tableControl;
        }

        /// <summary>
        /// Setting it does not reload and does not change currentPage. The next Refresh asks for
        /// pages of the new size.
        /// </summary>
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        
        private void Init()
        {
            delDoOtherThreadTask = new DelDoOtherThreadTask(this.DoOtherThreadTask);
        }
        /// <summary>
        /// Its signature matches DoOtherThreadTask so that the method can be invoked through it.
        /// </summary>
        private delegate void DelDoOtherThreadTask(UIElement element, String key, Object param, Object value);
        /// <summary>
        /// When called off the UI thread it re-enters itself through Dispatcher.Invoke. Invoke is
        /// synchronous, so the caller waits until the UI thread has finished the case.
        /// GetDateByConditionName relies on this to read the filled bean after the call returns.
        /// Keys that match no case do nothing.
        /// </summary>
        public void DoOtherThreadTask(UIElement element, String key, Object param, Object value)
        {
            if (!tableControl.CheckAccess())
            {
                tableControl.Dispatcher.Invoke(this.delDoOtherThreadTask, element, key, param, value);
            }
            else
            {
                switch (key)
                {
                    case "DoRefresh":
                        {
                            // Here param is the elapsed load time in seconds as a string, which
                            // DoRefresh puts into the status message.
                            DoRefresh(param.ToString());
                            break;
                        }
                    case "GetDateByCondition":
                        {
                            // Here value is the ParamBean that GetDateByCondition fills in place.
                            GetDateByCondition(param.ToString(), (ParamBean)value);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Hands this manager to the top and bottom toolbars together with their style codes.
        /// </summary>
        private void RegisterControl(int toolTopStyle, int toolBottomStyle)
        {
            tableControl.GetPanelToolTop().Register(this, toolTopStyle);
            tableControl.GetPanelToolBottom().Register(this, toolBottomStyle);

        }

        /// <summary>
        /// Only TYPE_TIME fields whose end picker exists are touched. The end time is set to
        /// 23:59:59 so that the range includes the last second of the end day.
        /// </summary>
        private void InitDateTimePicker()
        {
            foreach (string key in fields.Keys)
            {
                if (fields[key].ColumnType == ColumnType.TYPE_TIME)
                {
                    if (tableControl.GetDataTimeEnd(key) != null)
                    {
                        tableControl.GetDataTimeBegin(key).SetDate();
                        tableControl.GetDataTimeEnd(key).SetTime(23, 59, 59);
                    }
                }
            }
        }

        /// <summary>
        /// The first six arguments go to every begin picker's SetDate and SetTime, and the last six
        /// to every end picker's. Nothing is reloaded here: the new range takes effect when
        /// DoQueryItem next reads the pickers.
        /// </summary>
        public void SetDateTimePicker(
            int by, int bM, int bd, int bh, int bm, int bs, 
            int ey, int eM, int ed, int eh, int em, int es)
        {
            foreach (string key in fields.Keys)
            {
                if (fields[key].ColumnType == ColumnType.TYPE_TIME)
                {
                    if (tableControl.GetDataTimeEnd(key) != null)
                    {
                        tableControl.GetDataTimeBegin(key).SetDate(by, bM, bd);
                        tableControl.GetDataTimeBegin(key).SetTime(bh, bm, bs);
                        tableControl.GetDataTimeEnd(key).SetDate(ey, eM, ed);
                        tableControl.GetDataTimeEnd(key).SetTime(eh, em, es);
                    }
                }
            }
             
        }

        /// <summary>
        /// Runs on the UI thread after DoRefreshTask finishes. With data present it binds the
        /// table's DefaultView, updates the chart and shows the elapsed time. Without data it
        /// clears the grid and chart and reports an error. Page info and statistics are updated in
        /// both cases.
        /// </summary>
        private void DoRefresh(String value)
        {
            // Shows the count the worker just computed, or the cached one when paging reused it.
            CurrentCount();
            if (pagedata != null && pagedata.QueryDataTable != null)
            {
                // RowChanged is hooked on the table just bound, so in-grid edits to that page are
                // written back through DataRowChangedHandler.
                tableControl.GetDataGrid().ItemsSource = pagedata.QueryDataTable.DefaultView;
                (tableControl.GetDataGrid().ItemsSource as DataView).Table.RowChanged += new DataRowChangeEventHandler(DataRowChangedHandler);
                tableControl.SetMessage("更新数据成功: 耗时" + value + "s", MessageLevel.LEVEL_NORMAL);
                LoadChartData();
                tableControl.table.DoRefresh();
            }
            else
            {
                tableControl.GetDataGrid().ItemsSource = null;
                tableControl.SetMessage("当前无数据！或者未连接数据库", MessageLevel.LEVEL_ERROR);
                ClearChartData();
            }
            SetPageInfo();
            // Statistics calls the dao synchronously on the UI thread, using the same maps and
            // keyword as the page query.
            Statistics();
        }

        /// <summary>
        /// Runs on a thread-pool thread, and command is the state object passed by
        /// QueueUserWorkItem. It counts only when dataCount is 0 or less, so paging reuses the
        /// earlier count. It then loads the page and translates list columns, then hands the
        /// elapsed time to the UI thread.
        /// </summary>
        private void DoRefreshTask(object command)
        {
            DateTime start = DateTime.Now;
            if (dataCount <= 0)
            {
                // The count ignores group and having.
                dataCount = dao.GetCountByCondition(maps, keyword, null, null);
            }
            
            pagedata = dao.GetPageData(pageSize, currentPage, dataCount, maps, keyword, null, group, having);
            if (pagedata != null)
            {
                if (pagedata.QueryDataTable != null)
                {
                    // Every TYPE_LIST cell is replaced by its display value. Example: a stored "1"
                    // with Values["1"].Value = "On" becomes "On".
                    foreach (DataRow row in pagedata.QueryDataTable.Rows)
                    {
                        foreach (String key in listFields)
                        {
                            try
                            {
                                // A raw value with no entry in Values throws. That cell is logged
                                // and keeps its raw value, and the loop moves on to the next cell.
                                row[key] = fields[key].Values[row[key].ToString()].Value;
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError("DoRefreshTask", "添加类型过滤器时失败：" + ex.Message);
                            }
                        }
                    }
                }
            }

            DateTime end = DateTime.Now;
            // The elapsed time is measured from before the count, e.g. "0.42". The call blocks
            // until DoRefresh has run on the UI thread.
            DoOtherThreadTask(null, "DoRefresh", end.Subtract(start).TotalSeconds.ToString(), null);
            // The flag is cleared only after the UI update has finished, so a new Refresh cannot
            // overlap the binding.
            isActionNow = false;
        }

        /// <summary>
        /// The status message is set even when the request is turned down. If a load is still
        /// running, a prompt is shown and nothing is queued. Otherwise the flag is set before
        /// queuing, so a second click cannot start a parallel load.
        /// </summary>
        public void Refresh()
        {
            tableControl.SetMessage("正在更新。。。", MessageLevel.LEVEL_NORMAL);
            if (isActionNow)
                DialogTools.ShowPromptDialog("正在查询， 请稍后再试！");
            else
            {
                isActionNow = true;
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(DoRefreshTask));
            }
        }

        public void RefreshAll()
        {
            // Everything is cleared before Refresh queues the work that reads it.
            currentPage = 1;
            maps = null;
            dataCount = 0;
            group = null; having = null;
            keyword = null;
            Refresh();
            // Shows the count as it is at this moment. DoRefresh shows it again once the worker
            // has recounted.
            CurrentCount();
        }

        /// <summary>
        /// Adds one TYPE_DATE condition per dao date column. maps must already be non-null
        /// (DoQueryItem creates it first), and an existing key would make Dictionary.Add throw.
        /// GetDateByConditionName always returns a new bean, so every date column gets an entry. A
        /// column with no begin picker keeps the bean as it was constructed.
        /// </summary>
        public void LoadDateCondition()
        {
            // 显示时间条件
            if (dao.GetDateColumn() != null)
            {
                foreach (String key in dao.GetDateColumn())
                {
                    ParamBean paramBean = GetDateByConditionName(key);
                    if (paramBean != null)
                    {
                        maps.Add(key, paramBean);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the panel has no chart or no page is loaded. Otherwise the chart is
        /// cleared and rebuilt from the current page's rows only, with x and y columns chosen by
        /// the dao.
        /// </summary>
        public void LoadChartData()
        {
            PanelChart chart = tableControl.GetChart();
            if (chart == null) return;
            if (pagedata != null)
            {
                if (pagedata.QueryDataTable != null)
                {
                    chart.ClearChart();
                    chart.Init(tableControl.GetName(), pagedata.QueryDataTable, dao.GetChartXColumn(), dao.GetChartYColumn(), fields);
                }
            }
        }

        public void ClearChartData()
        {
            PanelChart chart = tableControl.GetChart();
            if (chart == null) return;
            chart.ClearChart();
        }

        /// <summary>
        /// Can be called from any thread: the bean is filled on the UI thread, and because Invoke
        /// is synchronous it is complete when returned.
        /// </summary>
        public ParamBean GetDateByConditionName(string dateColumn)
        {
            ParamBean bean = new ParamBean(null);
            DoOtherThreadTask(null, "GetDateByCondition", dateColumn, bean);
            return bean;
        }

        /// <summary>
        /// Fills the bean from the begin/end pickers of dateColumn. Each picker's date is combined
        /// with the text of its hour, minute and second combo boxes, with no day offset. If there
        /// is no begin picker the bean is returned untouched.
        /// </summary>
        private ParamBean GetDateByCondition(string dateColumn, ParamBean bean)
        {
            if (tableControl.GetDataTimeBegin(dateColumn) != null)
            {
                string beginDate = getBeginDate(dateColumn, 0, tableControl.GetDataTimeBegin(dateColumn).ComboBoxHour.Text, tableControl.GetDataTimeBegin(dateColumn).ComboBoxMinute.Text, tableControl.GetDataTimeBegin(dateColumn).ComboBoxSecond.Text);
                string endDate = getEndDate(dateColumn, 0, tableControl.GetDataTimeEnd(dateColumn).ComboBoxHour.Text, tableControl.GetDataTimeEnd(dateColumn).ComboBoxMinute.Text, tableControl.GetDataTimeEnd(dateColumn).ComboBoxSecond.Text);
                bean.Value = new DateBean(beginDate, endDate);
                bean.Type = ParamBean.TYPE_DATE;
                return bean;
            }
            return bean;
        }

        /// <summary>
        /// The date argument is a day offset added before formatting, e.g. 1 moves a selection to
        /// the next day. SelectedDate.Value throws InvalidOperationException when no date is
        /// selected. The exception reaches the caller's try block, such as the one in DoQueryItem.
        /// </summary>
        private string getBeginDate(string key, int date, string hour, string minute, string second)
        {
            String time;
            time = (tableControl.GetDataTimeBegin(key).PickerDateTime.SelectedDate.Value.AddDays(date)).ToString();
            return TimeUtil.createQueryTimeStamp(time, hour, minute, second);
        }

        /// <summary>
        /// Same as getBeginDate but reads the end picker, with the same behaviour when nothing is
        /// selected.
        /// </summary>
        private string getEndDate(string key, int date, string hour, string minute, string second)
        {
            String time;
            time = (tableControl.GetDataTimeEnd(key).PickerDateTime.SelectedDate.Value.AddDays(date)).ToString();
            return TimeUtil.createQueryTimeStamp(time, hour, minute, second);
        }

        /// <summary>
        /// Skipped when the panel has no statistics block. A null or empty result from the dao
        /// clears the text.
        /// </summary>
        private void Statistics()
        {
            if (tableControl.GetStatisticsTextBlock() == null) return;
            String textValue = dao.GetStatisticsData(maps, keyword);
            if (!Util.IsNull(textValue))
            {
                tableControl.GetStatisticsTextBlock().Text = textValue;
            }
            else
            {
                tableControl.GetStatisticsTextBlock().Text = "";
            }
        }

        /// <summary>
        /// Writes the cached dataCount, e.g. 0 after RefreshAll and before the worker has
        /// recounted.
        /// </summary>
        private void CurrentCount()
        {
            try
            {
                tableControl.GetCurrentCountTextBlock().Text = dataCount + "";
            }
            catch (Exception)
            {
                tableControl.GetCurrentCountTextBlock().Text = "0";
            }
        }

        /// <summary>
        /// Before any page has loaded, pagedata is null and reading PageCount throws. The catch
        /// then sets both boxes to "0", overwriting the current page that was already written.
        /// </summary>
        private void SetPageInfo()
        {
            try
            {
                tableControl.GetCurrentPageTextBox().Text = currentPage.ToString();
                tableControl.GetTotalPageTextBox().Text = pagedata.PageCount.ToString();
            }
            catch (Exception)
            {
                tableControl.GetCurrentPageTextBox().Text = "0";
                tableControl.GetTotalPageTextBox().Text = "0";
            }
        }

        /// <summary>
        /// Page and count are reset so the grouped query starts on page 1. The recount still
        /// ignores group and having, so the count and page total come from the ungrouped condition.
        /// </summary>
        public void SetGroup(String group, string having = null)
        {
            this.currentPage = 1;
            this.dataCount = 0;
            this.group = group;
            this.having = having;
            Refresh();
        }

        /// <summary>
        /// Reads TextBox text, PanelDataTime date-time or PanelCombox value. A null element, empty
        /// input, any other element type, or an exception all give the empty string, which callers
        /// treat as "no value".
        /// </summary>
        public String CheckAndGetTxtBoxValue(UIElement ui)
        {
            String item_value = "";
            if (ui == null)
            {
                return item_value;
            }
            try
            {
                if (ui is TextBox)
                {
                    TextBox textBox = ui as TextBox;
                    if (Util.IsNull(textBox.Text))
                    {
                        return item_value;
                    }
                    else
                    {
                        item_value = textBox.Text;
                    }
                }
                else if (ui is PanelDataTime)
                {
                    PanelDataTime dateTime = ui as PanelDataTime;
                    if (Util.IsNull(dateTime.GetDateTime()))
                    {
                        return item_value;
                    }
                    else
                    {
                        item_value = dateTime.GetDateTime();
                    }
                }
                else if (ui is PanelCombox)
                {
                    PanelCombox comboBox = ui as PanelCombox;
                    if (Util.IsNull(comboBox.GetValue()))
                    {
                        return item_value;
                    }
                    else
                    {
                        item_value = comboBox.GetValue();
                    }
                }
                else
                {
                    return item_value;
                }
            }
            catch (Exception e)
            {
                Logger.LogError("CheckAndGetColumnValue", "【ServerView】： Catch an exception : " + e.Message);
                item_value = "";
            }
            return item_value;
        }

        /// <summary>
        /// Finds the condition control by prefix + column name: a TextBox for STRING and LINK, a
        /// PanelCombox for LIST. A missing TextBox gives "". Other column types leave the value
        /// empty, so nothing is added.
        /// </summary>
        private void AddMapsItem(String columnName)
        {
            String textValue = "";
            if (fields[columnName].ColumnType == ColumnType.TYPE_STRING || fields[columnName].ColumnType == ColumnType.TYPE_LINK)
            {
                textValue = CheckAndGetTxtBoxValue(tableControl.FindName(TEXTBOX_NAME_PREFIX + columnName) as TextBox);
            }
            else if (fields[columnName].ColumnType == ColumnType.TYPE_LIST)
            {
                PanelCombox listBox = tableControl.FindName(COMBOX_NAME_PREFIX + columnName) as PanelCombox;
                textValue = listBox.GetValue();
            }
            if (!textValue.Equals(""))
            {
                maps.Add(columnName, new ParamBean(textValue));
            }
        }

        /// <summary>
        /// Only non-id STRING, LINK and LIST fields qualify, so TIME, BUTTON and ACTIONS fields are
        /// always false. Query/add mode also requires QueryConditionVisibility, update mode
        /// requires ColumnVisibility, and any other mode applies no visibility check.
        /// </summary>
        private bool IsNeedField(String key, ActionMode mode)
        {
            if (key == PRIMARY_KEY)
            {
                return false;
            }
            if (fields[key].ColumnType != ColumnType.TYPE_STRING && fields[key].ColumnType != ColumnType.TYPE_LINK && fields[key].ColumnType != ColumnType.TYPE_LIST)
            {
                return false;
            }
            if (mode == ActionMode.MODE_ADD_QUERY)
            {
                // 不显示查询条件的字段直接忽视
                if (!fields[key].QueryConditionVisibility)
                {
                    return false;
                }
            }
            else if (mode == ActionMode.MODE_UPDATE)
            {
                if (!fields[key].ColumnVisibility)
                {
                    return false;
                }
            }
            return true;
             
        }


        /// <summary>
        /// Rebuilds the condition from scratch: date ranges first, then every non-empty query
        /// field, then the keyword. The count is reset so the worker recounts for the new filter.
        /// The success message is set as soon as the load is queued, and DoRefresh replaces it when
        /// the load finishes.
        /// </summary>
        public void DoQueryItem()
        {
            try
            {
                tableControl.SetMessage("正在查询。。。", MessageLevel.LEVEL_NORMAL);
                currentPage = 1;
                maps = new Dictionary<string, ParamBean>();

                // An unselected date picker throws inside this call, so the whole query stops in
                // the catch below and no load is queued.
                LoadDateCondition();
                foreach (String key in fields.Keys)
                {
                    if (!IsNeedField(key, ActionMode.MODE_ADD_QUERY))
                    {
                        continue;
                    }
                    AddMapsItem(key);
                }
                keyword = tableControl.GetKeyword();
                dataCount = 0;
                Refresh();
                tableControl.SetMessage("查询成功", MessageLevel.LEVEL_NORMAL);
            }
            catch (Exception e)
            {
                tableControl.SetMessage("查询方法出现错误！", MessageLevel.LEVEL_ERROR);
                Logger.LogError("QueryItem", "【ServerView】： Catch an exception : " + e.Message);
                return;
            }
        }

        /// <summary>
        /// The row comes from the clicked cell's DataContext, or from the grid selection when there
        /// is none, and the id is read from the dao's id column. Result codes: above 0 deleted, 0
        /// nothing deleted, below 0 database error. The reload is queued before the message is
        /// chosen.
        /// </summary>
        public void DoDeleteItem(Object sender)
        {
            try
            {
                tableControl.SetMessage("正在删除。。。", MessageLevel.LEVEL_NORMAL);
                DataRowView selectedItem = GetDataRowView(sender, tableControl);
                String id = selectedItem.Row[dao.GetIdColumn()].ToString();
                int flag = dao.DeleteDataInfoById(id);
                dataCount = 0;
                Refresh();
                if (flag > 0)
                {
                    tableControl.SetMessage("删除id为【" + id + "】的项成功", MessageLevel.LEVEL_NORMAL);
                    Logger.LogDebug("DeleteItem", "【ServerView】： 删除id为【" + id + "】的项成功");
                }
                else if (flag == 0)
                {
                    tableControl.SetMessage("删除id为【" + id + "】的项失败", MessageLevel.LEVEL_ERROR);
                }
                else
                {
                    tableControl.SetMessage("执行数据库操作发生错误", MessageLevel.LEVEL_ERROR);
                    Logger.LogDebug("DeleteItem", "【ServerView】： 删除id为【" + id + "】的项失败");
                }
            }
            catch (Exception e)
            {
                tableControl.SetMessage("删除方法发生错误", MessageLevel.LEVEL_ERROR);
                Logger.LogError("DeleteNewItem", "【ServerView】： Catch an exception : " + e.Message);
            }
        }

        /// <summary>
        /// Returns a message for the caller to show: the success text, a duplicate, validation or
        /// database failure, or the error text. items must contain every field that IsNeedField
        /// accepts in add/query mode, otherwise the lookup throws and the error text is returned.
        /// </summary>
        public String DoAddNewItem(Dictionary<String, UIElement> items)
        {
            try
            {
                tableControl.SetMessage("正在添加。。。", MessageLevel.LEVEL_NORMAL);
                Dictionary<string, ParamBean> keepMaps = maps;
                // DoCheckAddCondition also replaces maps with the candidate values, so the saved
                // conditions are put back on every way out. A failed check rejects a duplicate row
                // without touching the database.
                if (!DoCheckAddCondition(items))
                {
                    maps = keepMaps;
                    return "已存在相同的分拣规则，不能重复添加!";
                }
                // Every accepted field needs a non-empty value. Example: three fields with one
                // left blank makes this false, and nothing is written.
                Boolean allFieldsFilled = true;
                maps = new Dictionary<string, ParamBean>();
                foreach (String key in fields.Keys)
                {
                    if (!IsNeedField(key, ActionMode.MODE_ADD_QUERY))
                    {
                        continue;
                    }

                    Boolean ret = DoAddItem(key, items[key]);
                    if (!ret)
                    {
                        allFieldsFilled = false;
                    }
                }
                if (allFieldsFilled)
                {
                    dataCount = 0;
                    // Uses the same result codes as delete: above 0 inserted, 0 not inserted,
                    // below 0 database error.
                    int flag = dao.AddNewDataInfo(maps);
                    // Refresh and later exports keep the conditions the table had before the add.
                    maps = keepMaps;
                    Refresh();
                    if (flag > 0)
                    {
                        tableControl.SetMessage("添加成功", MessageLevel.LEVEL_NORMAL);
                    }
                    else
                    {
                        if (flag == 0)
                        {
                            return "添加失败!";
                        }
                        else
                        {
                            return "执行数据库操作发生错误!";
                        }
                    }
                }
                else
                {
                    maps = keepMaps;
                    return "添加条件审核失败!";
                }

            }
            catch (Exception e)
            {
                tableControl.SetMessage("添加方法发生错误！", MessageLevel.LEVEL_ERROR);
                Logger.LogError("AddNewItem", "【ServerView】： Catch an exception : " + e.Message);
                return "添加方法发生错误！";
            }
            // Reached only after a successful insert, since every other path returns earlier.
            return "添加成功";
        }

        /// <summary>
        /// Adds the value to the current maps only when it is non-empty. maps is always fresh when
        /// this runs and field keys are unique, so Add does not meet a duplicate key.
        /// </summary>
        private Boolean DoAddItem(String key, UIElement box)
        {
            String content = CheckAndGetTxtBoxValue(box);
            if (!content.Equals(""))
            {
                maps.Add(key, new ParamBean(content));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the edit panel's values for one row. A blank id is rejected before maps is
        /// touched. Only update-visible fields present in param are sent. Unlike add, empty values
        /// are sent too, and keys listed as dao date columns are typed TYPE_DATE. maps is left null
        /// afterwards, so the next refresh or export is unfiltered unless a query is run again.
        /// </summary>
        public String DoUpdateItem(Dictionary<String, UIElement> param, String id)
        {
            if (Util.IsNull(id))
            {
                return "id为空，未能成功修改";
            }

            maps = new Dictionary<string, ParamBean>();
            foreach (String key in fields.Keys)
            {
                if (!IsNeedField(key, ActionMode.MODE_UPDATE))
                {
                    continue;
                }
                if(!param.ContainsKey(key))
                {
                    continue;
                }
                String textValue;
                UIElement ui = param[key];
                if (ui is TextBox)
                {
                    textValue = (ui as TextBox).Text;
                }
                else if (ui is PanelDataTime)
                {
                    textValue = (ui as PanelDataTime).GetDateTime();
                }
                else if (ui is PanelCombox)
                {
                    textValue = (ui as PanelCombox).GetValue();
                }
                else
                {
                    continue;
                }
                // A dao with no date columns sends every value as a plain string.
                if (dao.GetDateColumn() == null || Array.IndexOf(dao.GetDateColumn(), key) == -1)
                {
                    maps.Add(key, new ParamBean(textValue));
                }
                else
                {
                    maps.Add(key, new ParamBean(textValue, ParamBean.TYPE_DATE));
                }
            }
            int flag = dao.UpdateDataById(maps, id);
            maps = null;
            if (flag > 0)
            {
                tableControl.SetMessage("修改id为【" + id + "】的项成功！", MessageLevel.LEVEL_NORMAL);
                Logger.LogDebug("UpdateNewItem", "【ServerView】： 修改id为【" + id + "】的项成功");
                return "修改成功";
            }
            else
            {
                if (flag == 0)
                {
                    tableControl.SetMessage("修改id为【" + id + "】的项失败！", MessageLevel.LEVEL_ERROR);
                    Logger.LogDebug("UpdateNewItem", "【ServerView】： 修改id为【" + id + "】的项失败");
                }
                else
                {
                    tableControl.SetMessage("执行数据库操作发生错误", MessageLevel.LEVEL_ERROR);
                }
                return "修改失败";
            }
        }

        /// <summary>
        /// The panel mode opens the panel from ShowAddPanel(false) and fills it from the row, and
        /// saving then goes through DoUpdateItem. The in-grid mode writes the row's current values
        /// at once. A column missing from the row is sent as "NONE" (see CheckAndGetItemValue).
        /// maps is set to null afterwards in that branch.
        /// </summary>
        private void DoUpdateByIdItem(Object sender, bool isEditByDataGrid)
        {
            tableControl.SetMessage("正在修改。。。", MessageLevel.LEVEL_NORMAL);
            DataRowView selectedItem = GetDataRowView(sender, tableControl);
            if (selectedItem == null)
            {
                return;
            }
            String id = selectedItem.Row[dao.GetIdColumn()].ToString();

            if (!isEditByDataGrid)
            {
                GetControl().ShowAddPanel(false).InitValue(selectedItem);
            }
            else
            {
                maps = new Dictionary<string, ParamBean>();
                foreach (String key in fields.Keys)
                {
                    if (!IsNeedField(key, ActionMode.MODE_UPDATE))
                    {
                        continue;
                    }
                    string itemValue = CheckAndGetItemValue(selectedItem, key);
                    if (dao.GetDateColumn() == null || Array.IndexOf(dao.GetDateColumn(), key) == -1)
                    {
                        maps.Add(key, new ParamBean(itemValue));
                    }
                    else
                    {
                        maps.Add(key, new ParamBean(itemValue, ParamBean.TYPE_DATE));
                    }
                }
                int flag = dao.UpdateDataById(maps, id);
                if (flag > 0)
                {
                    tableControl.SetMessage("修改id为【" + id + "】的项成功！", MessageLevel.LEVEL_NORMAL);
                    Logger.LogDebug("UpdateNewItem", "【ServerView】： 修改id为【" + id + "】的项成功");
                }
                else if (flag == 0)
                {
                    tableControl.SetMessage("修改id为【" + id + "】的项失败！", MessageLevel.LEVEL_ERROR);
                    Logger.LogDebug("UpdateNewItem", "【ServerView】： 修改id为【" + id + "】的项失败");
                }
                else
                {
                    tableControl.SetMessage("执行数据库操作发生错误", MessageLevel.LEVEL_ERROR);
                }
                maps = null;
            }
            
        }

        /// <summary>
        /// Runs only after the user confirms. The count is reset and the grid reloaded only when
        /// the dao reports success.
        /// </summary>
        public void DoClearItems()
        {
            tableControl.SetMessage("正在清理。。。", MessageLevel.LEVEL_NORMAL);
            int result = DialogTools.ShowConfirmDialog("提示:此操作将删除所有数据,确定清空?");
            if (result == DialogTools.OK)
            {
                try
                {
                    bool flag = dao.TruncationData();
                    if (flag)
                    {
                        dataCount = 0;
                        Refresh();
                        tableControl.SetMessage("清空数据成功！", MessageLevel.LEVEL_NORMAL);
                    }
                    else
                    {
                        tableControl.SetMessage("执行数据库操作发生错误", MessageLevel.LEVEL_ERROR);
                    }
                }
                catch (Exception e)
                {
                    tableControl.SetMessage("清空数据时发生错误。。。！", MessageLevel.LEVEL_ERROR);
                    Logger.LogError(null, "Catch an exception : " + e.Message);
                    return;
                }
            }
        }

        /// <summary>
        /// Exports everything matching the current maps and keyword, with a prompt first when a
        /// condition is active. The 300000-row limit is checked with a fresh count. The data is
        /// then requested as page 1 with page size 0 and no group or having.
        /// </summary>
        public void DoExport()
        {
            tableControl.SetMessage("正在导出。。。", MessageLevel.LEVEL_NORMAL);
            if (maps != null)
            {
                DialogTools.ShowPromptDialog("此操作将会导出指定数据，如需导出全部数据，请点击刷新后重试");
            }
            try
            {
                int count = dao.GetCountByCondition(maps, keyword, null, null);
                if (count > 300000)
                {
                    DialogTools.ShowPromptDialog("一次最多导出30万数据！");
                    return;
                }
                DataTable dt = dao.GetPageData(0, 1, dataCount, maps, keyword, null, null, null).QueryDataTable;
                // The columns are copied to an array first because removing from a
                // DataColumnCollection while enumerating it throws.
                DataColumn[] dataColumns = new DataColumn[dt.Columns.Count];
                dt.Columns.CopyTo(dataColumns, 0);
                foreach (DataColumn dataColumn in dataColumns)
                {
                    // Columns known in fields are renamed to their display names. All others are
                    // removed, so the sheet holds only configured columns with readable headers.
                    if (fields.ContainsKey(dataColumn.ColumnName))
                    {
                        TableParams tableParams = fields[dataColumn.ColumnName];
                        dt.Columns[tableParams.FieldName].ColumnName = tableParams.ColumnName;
                    }
                    else
                    {
                        dt.Columns.Remove(dataColumn.ColumnName);
                    }
                }

                // The file name is the panel name followed by today's date in yyyy-MM-dd format.
                // The save dialog is passed along for ExcelExport to use.
                bool ret = new ExportExcel()
                    .ExcelExport(new Microsoft.Win32.SaveFileDialog(), dt, tableControl.GetName() + "数据" + DateTime.Now.ToString("yyyy-MM-dd"), 
                    tableControl.table);
                if (!ret)
                {
                    tableControl.SetMessage("导出失败。。。！", MessageLevel.LEVEL_ERROR);
                }
                else
                {
                    tableControl.SetMessage("导出成功。。。！", MessageLevel.LEVEL_NORMAL);
                }
            }
            catch (Exception e)
            {
                tableControl.SetMessage("导出数据时发生错误。。。！", MessageLevel.LEVEL_ERROR);
                Logger.LogError("ExportData", "Catch an exception:" + e.Message);
                return;
            }
        }

        /// <summary>
        /// With truncation on, the user is asked first. Confirming truncates the table and a failed
        /// truncate aborts the import. Declining skips the truncate but still goes on to import and
        /// append. After the import all filters are cleared, and a non-empty result message is
        /// shown in the status bar and in a prompt.
        /// </summary>
        public void DoImport()
        {
            try
            {
                tableControl.SetMessage("正在导入。。。", MessageLevel.LEVEL_NORMAL);
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                ImportExcel importExcel = ImportExcel.Instance;
                if (isImportTruncation)
                {
                    int result = DialogTools.ShowConfirmDialog("是否清空数据！为了您的数据安全，建议先导出备份");
                    if (result == DialogTools.OK)
                    {
                        bool flag = dao.TruncationData();
                        if (flag)
                        {
                            tableControl.SetMessage("清空数据成功。。。！", MessageLevel.LEVEL_NORMAL);
                        }
                        else
                        {
                            DialogTools.ShowPromptDialog("执行数据库操作发生错误, 操作取消!");
                            tableControl.SetMessage("执行数据库操作发生错误, 操作取消", MessageLevel.LEVEL_ERROR);
                            return;
                        }
                    }
                }
                String ans = importExcel
                    .ExcelImport(
                        dialog, tableControl.table, fields, dao, "", dao.GetTableName()
                    );
                RefreshAll();
                tableControl.SetMessage(ans, MessageLevel.LEVEL_NORMAL);
                if (!Util.IsNull(ans))
                {
                    DialogTools.ShowPromptDialog(ans);
                }
            }
            catch (Exception e)
            {
                tableControl.SetMessage("导入数据异常", MessageLevel.LEVEL_ERROR);
                DialogTools.ShowPromptDialog("导入数据异常");
                Logger.LogError("importData", "Catch an exception:" + e.Message);
            }
        }

        /// <summary>
        /// Controls whether DoImport offers to truncate the table first.
        /// </summary>
        public void SetImportTruncation(bool isImportTruncation)
        {
            this.isImportTruncation = isImportTruncation;
        }

        /// <summary>
        /// Does nothing before the first load or when pagedata reports RowCount 0.
        /// </summary>
        public void DoFirstPage()
        {
            if (pagedata == null)
                return;
            if (pagedata.RowCount != 0)
            {
                currentPage = 1;
                Refresh();
            }
        }

        /// <summary>
        /// Needs no loaded page: it checks only currentPage, so on page 1 it shows a message
        /// instead of loading.
        /// </summary>
        public void DoPreviousPage()
        {
            if (currentPage > 1)
            {
                currentPage--;
                Refresh();
            }
            else
            {
                tableControl.SetMessage("已经是第一页了", MessageLevel.LEVEL_NORMAL);
            }
        }


        /// <summary>
        /// Bounded by the last loaded PageCount. Example: on page 3 of 3 a message is shown and
        /// nothing loads.
        /// </summary>
        public void DoNextPage()
        {
            if (pagedata == null)
                return ;
            if (currentPage < pagedata.PageCount)
            {
                currentPage++;
                Refresh();
            }
            else
            {
                tableControl.SetMessage("已经是最后一页了", MessageLevel.LEVEL_NORMAL);
            }
        }

        /// <summary>
        /// Jumps to PageCount from the last load, so it does nothing useful before a page has been
        /// loaded.
        /// </summary>
        public void DoFinalPage()
        {
            if (pagedata == null)
                return;
            if (pagedata.RowCount != 0)
            {
                currentPage = pagedata.PageCount;
                Refresh();
            }
        }

        /// <summary>
        /// Every row change in the bound page table triggers an immediate database update of the
        /// selected row.
        /// </summary>
        private void DataRowChangedHandler(Object sender, DataRowChangeEventArgs e)
        {
            // The sender is the table, not an element of the grid, so the row is taken from the
            // grid's selection, where the edit happens.
            DoUpdateByIdItem(null, true);
        }


        /// <summary>
        /// "NONE" is returned for a null row view or row, and for a column the row lacks (the
        /// indexer throws and the error is logged). A DBNull cell gives "" through ToString.
        /// </summary>
        public string CheckAndGetItemValue(DataRowView selectedItem, string columnName)
        {
            string keyValue = "NONE";
            if (selectedItem == null || selectedItem.Row == null)
            {
                return keyValue;
            }
            DataRow row = selectedItem.Row;
            try
            {
                keyValue = row[columnName].ToString();
            }
            catch (Exception e)
            {
                Logger.LogError("CheckAndGetColumnValue", "【ServerView】： Catch an exception : " + e.Message);
                keyValue = "NONE";
            }
            return keyValue;
        }

        /// <summary>
        /// Builds maps from the non-empty candidate values, using the same field set as the add,
        /// and asks the dao whether a matching row exists. A count above 0 returns false. An
        /// exception is only logged, and the method then returns true.
        /// </summary>
        private bool DoCheckAddCondition(Dictionary<string, UIElement> items)
        {
            bool flag = true;
            try
            {
                maps = new Dictionary<string, ParamBean>();
                foreach (string key in fields.Keys)
                {
                    if (!IsNeedField(key, ActionMode.MODE_ADD_QUERY))
                    {
                        continue;
                    }
                    DoAddItem(key, items[key]);
                }
                int count = dao.IsDataExist(maps);
                if (count > 0)
                {
                    flag = false;
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(null, exception.Message);
            }
            return flag;
        }

        /// <summary>
        /// Each field is handled in two independent parts: a grid column when ColumnVisibility is
        /// set, and a condition control when QueryConditionVisibility is set. Text and list
        /// conditions go into condition layer 0, and time ranges (label, begin picker, "--", end
        /// picker) into layer 1.
        /// </summary>
        private void InitDataGridModule(Dictionary<String, TableParams> fields)
        {
            foreach (String key in fields.Keys)
            {
                if (fields[key].ColumnVisibility)
                {
                    //创建普通表格列
                    if ((fields[key].ColumnType == ColumnType.TYPE_STRING) || (fields[key].ColumnType == ColumnType.TYPE_TIME) || (fields[key].ColumnType == ColumnType.TYPE_LIST))
                    {
                        // Binds the cell to the row view's column named by the field key.
                        Binding binding = new Binding(key);
                        if(fields[key].ColumnType == ColumnType.TYPE_TIME)
                        {
                            binding.StringFormat = "yyyy-MM-dd HH:mm:ss";
                        }
                        DataGridTextColumn textColumn = new DataGridTextColumn
                        {
                            Header = fields[key].ColumnName,
                            Binding = binding,
                            IsReadOnly = true,
                            Width = new DataGridLength(fields[key].ColumnLength, DataGridLengthUnitType.Star)
                        };
                        tableControl.GetTableDataGrid().Columns.Add(textColumn);
                        if(key == PRIMARY_KEY)
                        {
                            textColumn.IsReadOnly = true;
                            // This continue also skips the condition-control block below, so a
                            // visible id column never gets a query control.
                            continue;
                        }
                    }
                    //创建链接表格列
                    else if (fields[key].ColumnType == ColumnType.TYPE_LINK)
                    {
                        string header = fields[key].ColumnName;
                        DataGridTemplateColumn dataGridTemplateColumn = CreateLinkByTemplate(key, header);
                        if (key == PRIMARY_KEY)
                        {
                            dataGridTemplateColumn.IsReadOnly = true;
                            continue;
                        }
                    }
                    //创建按钮表格列
                    else if (fields[key].ColumnType == ColumnType.TYPE_BUTTON)
                    {
                        string header = "";
                        if (key == DELETE_KEY)
                        {
                            header = "删除";
                            // Delete and edit columns get fixed headers, while other button
                            // columns take the configured column name.
                            CreateButtonByTemplate(key, header);
                        }
                        else if (key == EDIT_KEY)
                        {
                            header = "编辑";
                            CreateButtonByTemplate(key, header);
                        }
                        else
                        {
                            header = fields[key].ColumnName;
                            CreateButtonByTemplate(key, header);
                        }

                    }
                    else if (fields[key].ColumnType == ColumnType.TYPE_ACTIONS)
                    {
                        string header = "";
                        if (key == ACTION_KEY)
                        {
                            header = "操作";
                            // An actions column is built only for the key ACTION_KEY. Other
                            // TYPE_ACTIONS keys get no column.
                            CreateActionsByTemplate(fields[key].Actions, key, header);
                        }
                    }
                }
                if(fields[key].QueryConditionVisibility)
                {
                    //创建输入框
                    if (fields[key].ColumnType == ColumnType.TYPE_STRING || fields[key].ColumnType == ColumnType.TYPE_LINK)
                    {
                        tableControl.GetConditionModule(0).Children.Add(new TextBlock
                        {
                            Text = fields[key].ColumnName + " : ",
                            Margin = new Thickness(1),
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center
                        });
                        // A text condition is 120 wide, and its registered name is what
                        // AddMapsItem looks up.
                        CreateTextBox(TEXTBOX_NAME_PREFIX + key, 120, 0);
                    }
                    else if (fields[key].ColumnType == ColumnType.TYPE_TIME)
                    {
                        tableControl.GetConditionModule(1).Children.Add(new TextBlock
                        {
                            Text = fields[key].ColumnName + " : ",
                            Margin = new Thickness(1),
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center
                        });
                        CreateDataTimePicker(DATETIME_NAME_PREFIX + key + "Begin", 1);
                        tableControl.GetConditionModule(1).Children.Add(new TextBlock
                        {
                            Text = "--",
                            Margin = new Thickness(1),
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center
                        });
                        CreateDataTimePicker(DATETIME_NAME_PREFIX + key + "End", 1);
                    }
                    //创建下拉框
                    else if (fields[key].ColumnType == ColumnType.TYPE_LIST)
                    {
                        tableControl.GetConditionModule(0).Children.Add(new TextBlock
                        {
                            Text = fields[key].ColumnName + " : ",
                            Margin = new Thickness(1),
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center
                        });
                        // The drop-down options come from the field's Values, the same table
                        // DoRefreshTask uses to translate list cells.
                        CreateListbox(COMBOX_NAME_PREFIX + key, fields[key].Values, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a cell template of TextBlock, Hyperlink and Run, with the Run bound to the column
        /// key. Click handlers are added later through RegisterLinkClickEvent.
        /// </summary>
        private DataGridTemplateColumn CreateLinkByTemplate(string key, string header)
        {
            //表格标签
            FrameworkElementFactory textBlock = new FrameworkElementFactory(typeof(TextBlock));
            textBlock.Name = "NameTextBlock" + key;
            // The factory itself is registered under this name. The Register* methods look it up
            // and attach handlers to the template.
            textBlock.SetValue(TextBlock.NameProperty, TEXTBLOCK_NAME_PREFIX + key);
            textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
            textBlock.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center);

            //连接文本标签
            FrameworkElementFactory fieldRun = new FrameworkElementFactory(typeof(Run));
            // Binds the link text to the row's value for this column.
            fieldRun.SetBinding(Run.TextProperty, new Binding(key));
            //超链接
            FrameworkElementFactory hyper = new FrameworkElementFactory(typeof(Hyperlink));
            hyper.AppendChild(fieldRun);

            textBlock.AppendChild(hyper);
            //销毁前面的记录
            if (tableControl.FindName(TEXTBLOCK_NAME_PREFIX + key) != null)
            {
                // RegisterName throws when the name is already in the panel's name scope, so an
                // earlier registration is removed first.
                tableControl.UnregisterName(TEXTBLOCK_NAME_PREFIX + key);
            }
            tableControl.RegisterName(TEXTBLOCK_NAME_PREFIX + key, textBlock);

            //注册表格列
            DataGridTemplateColumn templateField = new DataGridTemplateColumn
            {
                Header = header,
                Width = new DataGridLength(fields[key].ColumnLength, DataGridLengthUnitType.Star)
            };
            DataTemplate dataTemplate = new DataTemplate();
            dataTemplate.VisualTree = textBlock;
            templateField.CellTemplate = dataTemplate;

            tableControl.GetTableDataGrid().Columns.Add(templateField);

            return templateField;
        }

        /// <summary>
        /// Buttons are 100 wide. Delete and edit get built-in click handlers and the configured
        /// caption. Keys containing OPEN_KEY get a fixed caption. Any other button gets its content
        /// from a Binding on the row's column named by the key.
        /// </summary>
        private DataGridTemplateColumn CreateButtonByTemplate(string key, string header)
        {
            FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
            button.Name = "NameBtn" + key;
            button.SetValue(Button.NameProperty, BUTTON_NAME_PREFIX + key);
            button.SetValue(Button.WidthProperty, 100.0);
            if (key == DELETE_KEY)
            {
                button.AddHandler(Button.ClickEvent, new RoutedEventHandler(Delete_Click));
                button.SetValue(Button.ContentProperty, fields[key].ColumnName);
            }
            else if (key == EDIT_KEY)
            {
                button.AddHandler(Button.ClickEvent, new RoutedEventHandler(Edit_Click));
                button.SetValue(Button.ContentProperty, fields[key].ColumnName);
            }
            else if (key.Contains(OPEN_KEY))
            {
                button.SetValue(Button.ContentProperty, fields[key].ColumnName);
            }
            else
            {
                button.SetValue(Button.ContentProperty, new Binding(key));
            }
            if (tableControl.FindName(BUTTON_NAME_PREFIX + key) != null)
            {
                tableControl.UnregisterName(BUTTON_NAME_PREFIX + key);
            }
            // Registered as "Btn" + key, so that RegisterButtonClickEvent and UpdateButtonContent
            // can find the factory.
            tableControl.RegisterName(BUTTON_NAME_PREFIX + key, button);

            //注册表格列
            DataGridTemplateColumn templateField = new DataGridTemplateColumn
            {
                Header = header,
                Width = new DataGridLength(fields[key].ColumnLength, DataGridLengthUnitType.Star)
            };
            DataTemplate dataTemplate = new DataTemplate();
            dataTemplate.VisualTree = button;
            templateField.CellTemplate = dataTemplate;
            tableControl.GetTableDataGrid().Columns.Add(templateField);
            return templateField;
        }

        /// <summary>
        /// Builds a horizontal row of 16x16 icons, one per action, with the column width taken from
        /// fields[cKey]. Delete and edit icons get the built-in handlers. Each icon factory is
        /// registered as "Img" + action key for RegisterImageClickEvent.
        /// </summary>
        private DataGridTemplateColumn CreateActionsByTemplate(Dictionary<string, TableAction> images, string cKey, string header)
        {
            //创建按钮列
            FrameworkElementFactory actions = new FrameworkElementFactory(typeof(StackPanel));
            actions.SetValue(StackPanel.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            actions.SetValue(StackPanel.VerticalAlignmentProperty, VerticalAlignment.Center);
            actions.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            foreach (string key in images.Keys)
            {
                TableAction tableAction = images[key];
                FrameworkElementFactory image = new FrameworkElementFactory(typeof(Image));
                image.SetValue(Image.NameProperty, IMAGE_NAME_PREFIX + key);
                if (tableAction.Name != null)
                    image.SetValue(Image.ToolTipProperty, tableAction.Name);
                image.SetValue(Image.MarginProperty, new Thickness(3));
                // Icons are resolved against the executable's folder.
                image.SetValue(Image.SourceProperty, new BitmapImage(new Uri("pack://SiteOfOrigin:,,,/Resources/" + tableAction.Icon)));
                image.SetValue(Image.StretchProperty, Stretch.Fill);
               
                image.SetValue(Image.WidthProperty, 16.0);
                image.SetValue(Image.HeightProperty, 16.0);
                if(key == DELETE_KEY)
                {
                    // Delete_Click and Edit_Click take RoutedEventArgs, so they accept these
                    // MouseButtonEventArgs. Passing true runs them even when the event is already
                    // marked handled.
                    image.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(Delete_Click), true);
                }
                else if (key == EDIT_KEY)
                {
                    image.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(Edit_Click), true);
                }
                if (tableControl.FindName(IMAGE_NAME_PREFIX + key) != null)
                {
                    tableControl.UnregisterName(IMAGE_NAME_PREFIX + key);
                }
                tableControl.RegisterName(IMAGE_NAME_PREFIX + key, image);
                actions.AppendChild(image);
            }
            //注册表格列
            DataGridTemplateColumn templateField = new DataGridTemplateColumn
            {
                Header = header,
                Width = new DataGridLength(fields[cKey].ColumnLength, DataGridLengthUnitType.Star)
            };
            DataTemplate dataTemplate = new DataTemplate();
            dataTemplate.VisualTree = actions;
            templateField.CellTemplate = dataTemplate;
            tableControl.GetTableDataGrid().Columns.Add(templateField);
            return templateField;
        }

        /// <summary>
        /// A null element is ignored. The name is registered after the control is added to the
        /// condition layer, so that FindName(prefix + key) finds it. An earlier registration of the
        /// same name is removed because a duplicate would throw.
        /// </summary>
        public void CreateUserControl(string name, UIElement element, int layer)
        {
            if (element == null)
            {
                return;
            }
            tableControl.GetConditionModule(layer).Children.Add(element);
            //销毁前面的记录
            if (tableControl.FindName(name) != null)
            {
                tableControl.UnregisterName(name);
            }
            tableControl.RegisterName(name, element);
        }

        private void CreateTextBox(String name, int length, int layer)
        {
            TextBox textBox = new TextBox
            {
                Name = name,
                Width = length,
                Margin = new Thickness(0.0, 0.0, 5.0, 0.0),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            // The control's Name and its registered name are the same string.
            CreateUserControl(name, textBox, layer);
        }

        private void CreateDataTimePicker(string name, int layer)
        {
            PanelDataTime dataTime = new PanelDataTime();
            dataTime.Name = name;
            CreateUserControl(name, dataTime, layer);
        }


        private void CreateListbox(String name, Dictionary<String, PairInfo> list, int layer)
        {
            PanelCombox panelCombox = new PanelCombox();
            panelCombox.Name = name;
            panelCombox.MinWidth = 80.0;
            // The drop-down is filled from the field's Values before being added and registered.
            panelCombox.InitComboBox(list);
            CreateUserControl(name, panelCombox, layer);
            
        }

        /// <summary>
        /// Attaches a handler for custom link columns. Delete and edit keys are refused, and a key
        /// with no registered factory is ignored. The handler is added to the template factory,
        /// with handledEventsToo set.
        /// </summary>
        public void RegisterLinkClickEvent(String key, MouseButtonEventHandler handler)
        {
            if (key == DELETE_KEY || key == EDIT_KEY)
                return;
            FrameworkElementFactory textBlock = tableControl.FindName(TEXTBLOCK_NAME_PREFIX + key) as FrameworkElementFactory;
            if (textBlock == null)
            {
                return;
            }
            textBlock.AddHandler(FrameworkElement.MouseLeftButtonDownEvent, handler, true);
        }

        /// <summary>
        /// Same lookup rules as RegisterLinkClickEvent, but attaches to Click without
        /// handledEventsToo.
        /// </summary>
        public void RegisterButtonClickEvent(String key, RoutedEventHandler handler)
        {
            if (key == DELETE_KEY || key == EDIT_KEY)
                return;
            FrameworkElementFactory button = tableControl.FindName(BUTTON_NAME_PREFIX + key) as FrameworkElementFactory;
            if (button == null)
            {
                return;
            }
            button.AddHandler(Button.ClickEvent, handler);
        }

        /// <summary>
        /// Same lookup rules, attached to left mouse down on the action icon with handledEventsToo
        /// set.
        /// </summary>
        public void RegisterImageClickEvent(String key, MouseButtonEventHandler handler)
        {
            if (key == DELETE_KEY || key == EDIT_KEY)
                return;
            FrameworkElementFactory image = tableControl.FindName(IMAGE_NAME_PREFIX + key) as FrameworkElementFactory;
            if (image == null)
            {
                return;
            }
            image.AddHandler(FrameworkElement.MouseLeftButtonDownEvent, handler, true);
        }

        /// <summary>
        /// The fixed text and background replace the Binding or caption set in
        /// CreateButtonByTemplate. Delete and edit buttons, and unknown keys, are left unchanged.
        /// </summary>
        public void UpdateButtonContent(String key, String text, Brush color)
        {
            if (key == DELETE_KEY || key == EDIT_KEY)
                return;
            FrameworkElementFactory button = tableControl.FindName(BUTTON_NAME_PREFIX + key) as FrameworkElementFactory;
            if (button == null)
            {
                return;
            }
            button.SetValue(Button.ContentProperty, text);
            button.SetValue(Button.BackgroundProperty, color);
        }

        /// <summary>
        /// The delete runs only after the user confirms.
        /// </summary>
        private void Delete_Click(Object sender, RoutedEventArgs e)
        {
            int result = DialogTools.ShowConfirmDialog("确定要删除数据? 此操作不可恢复");
            if (result == DialogTools.OK)
            {
                DoDeleteItem(sender);
            }
        }

        /// <summary>
        /// Opens the edit panel for the clicked row. The write happens later through DoUpdateItem.
        /// </summary>
        private void Edit_Click(Object sender, RoutedEventArgs e)
        {
            DoUpdateByIdItem(sender, false);
        }

        /// <summary>
        /// A null sender means the caller wants the grid's current selection. Template cells carry
        /// their row view as DataContext. When that is not a DataRowView, the selection is used
        /// instead. Selection is read from con, while tableControl is only checked for null.
        /// </summary>
        public DataRowView GetDataRowView(Object sender, PanelTable con)
        {
            if (sender == null)
            {
                return (DataRowView)con.GetDataGrid().SelectedItem;
            }
            DataRowView selectedItem;

            if (sender is Button)
            {
                selectedItem = (sender as Button).DataContext as DataRowView;
            }
            else if (sender is Image)
            {
                selectedItem = (sender as Image).DataContext as DataRowView;
            }
            else
            {
                selectedItem = (sender as FrameworkElement).DataContext as DataRowView;
            }

            if (selectedItem == null && tableControl != null)
            {
                selectedItem = (DataRowView)con.GetDataGrid().SelectedItem;
            }
            return selectedItem;
        }
    }
}
