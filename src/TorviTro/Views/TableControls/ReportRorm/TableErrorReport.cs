/*
 * Runs a three-step mis-sort analysis behind one report panel. One button reads a spreadsheet of
 * mis-sorted parcels into a barcode list and a barcode-keyed bean table. A second reads sort-plan
 * spreadsheets into a table that maps each station name to '|'-joined chute numbers. The third
 * queries the drop, feed and scan logs for those barcodes, fills the beans, and builds one grid
 * row per remaining barcode with an automatic verdict. The handlers share these tables through
 * instance fields, so the fetch step depends on both imports having run first. AnalyzeExcel turns
 * every spreadsheet into a DataSet, naming the columns from the first row.
 */
using CalraNor.Common;
using CalraNor.Views.Tables;
using CalraNor.Views.Widgets;
using LorleDex.Business;
using LorleDex.Views.TableControls.Reports.Dao;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DataTable = System.Data.DataTable;

namespace TorviTro.Views.TableControls.ReportRorm
{
    /// <summary>
    /// Keeps the imported data between button clicks. Instance gives a shared object created on
    /// first read, but the public constructor also lets callers make separate objects, each with
    /// its own tables and panel.
    /// </summary>
    public class TableErrorReport:TableBase
    {
        public const string PANEL_NAME = "ErrorReport";
        /// <summary>
        /// The panel built in Init. All three handlers show prompts over it, and the fetch step
        /// writes into its grid.
        /// </summary>
        PanelTable control;
        /// <summary>
        /// Column definitions passed to the panel, keyed by the same header text that getMergeData
        /// uses for the result table's columns.
        /// </summary>
        Dictionary<string, TableParams> fields;

        private static TableErrorReport instance;
        public static TableErrorReport Instance
        {
            get
            {
                // Created on the first read and reused after that.
                if (instance == null)
                {
                    instance = new TableErrorReport();
                }
                return instance;
            }
        }


        ComboBox box = new ComboBox();
        Button btn = new Button();
        private string strStartTime = "";
        private string strEndTime = "";

        /// <summary>
        /// Maps each barcode to its ErrorPackBean. initBarCodeList fills it, the three log handlers
        /// and getMergeData update the beans in place, and handlePackOffTable removes barcodes that
        /// have no drop record.
        /// </summary>
        private Hashtable htErrorPackBean=new Hashtable();
        /// <summary>
        /// Distinct barcodes in the order they are first met in the import. getMergeData walks this
        /// list, so it fixes the output row order and numbering; the SQL IN lists are also built
        /// from it.
        /// </summary>
        private System.Collections.ArrayList arListErrorPackList= new System.Collections.ArrayList();//上件条码列表
        /// <summary>
        /// Maps a station name (sort-plan column 2) to its chute numbers joined with '|', such as
        /// "1110|1111" when two plan rows name the same station.
        /// </summary>
        private Hashtable htSortPlan = new Hashtable();
        /// <summary>
        /// Joined with commas when several plan files supply a name. The same value is written into
        /// every result row.
        /// </summary>
        private string sortPlanName ="";//获取分拣方案时，附加到结果上的系统名称
        public TableErrorReport()
        {
            // Init runs here, so the panel and its buttons exist as soon as the object does.
            Init();
        }

        public override void Init()
        {
            // Nineteen columns in all: the first fifteen share one flag set, and the last four,
            // which getMergeData leaves empty, share another.
            fields = new Dictionary<string, TableParams>();

            fields.Add("序号", new TableParams("序号", "序号", true, false, false, true));
            fields.Add("子系统名称", new TableParams("子系统名称", "子系统名称", true, false, false, true));
            fields.Add("运单号", new TableParams("运单号", "运单号", true, false, false, true));
            fields.Add("供件台号", new TableParams("供件台号", "供件台号", true, false, false, true));
            fields.Add("小车号", new TableParams("小车号", "小车号", true, false, false, true));
            fields.Add("计算站点名称", new TableParams("计算站点名称", "计算站点名称", true, false, false, true));
            fields.Add("计算站点格口", new TableParams("计算站点格口", "计算站点格口", true, false, false, true));
            fields.Add("错发站点名称", new TableParams("错发站点名称", "错发站点名称", true, false, false, true));
            fields.Add("错发站点格口", new TableParams("错发站点格口", "错发站点格口", true, false, false, true));
            fields.Add("子系统推送格口列表", new TableParams("子系统推送格口列表", "子系统推送格口列表", true, false, false, true));
            fields.Add("交叉带信息落格格口", new TableParams("交叉带信息落格格口", "交叉带信息落格格口", true, false, false, true));
            fields.Add("扫描时间", new TableParams("扫描时间", "扫描时间", true, false, false, true));
            fields.Add("上件时间", new TableParams("上件时间", "上件时间", true, false, false, true));
            fields.Add("落格时间", new TableParams("落格时间", "落格时间", true, false, false, true));
            fields.Add("系统自动预判", new TableParams("系统自动预判", "系统自动预判", true, false, false, true));
            fields.Add("快件类型", new TableParams("快件类型", "快件类型", false, false, false, false));
            fields.Add("错分原因", new TableParams("错分原因", "错分原因", false, false, false, false));
            fields.Add("视频情况", new TableParams("视频情况", "视频情况", false, false, false, false));
            fields.Add("检查人员", new TableParams("检查人员", "检查人员", false, false, false, false));
            control = new PanelTable();
            // DaoErrorReport.Instance is the same data source whose Data property
            // btnImportSortData_Click later sets to the merged table.
            control.Init("错分统计", this, DaoErrorReport.Instance, fields, 25, 2, 0, false, false);
            // The fetch button depends on the state the other two buttons fill. Without the
            // mis-sort import the barcode list is empty; without a plan import every row gets a
            // missing-plan verdict.
            control.CreateButtonRight("btnImportErrorExcel", "导入错分excel", Button_Click);
            control.CreateButtonRight("btnImportSortPlan", "导入分拣方案", Button_PlanImport_Click);
            control.CreateButtonRight("btnImportSortData", "获取分拣结果", btnImportSortData_Click);

        }

        /// <summary>
        /// Queries the drop, feed and scan logs for every imported barcode and turns the results
        /// into the result grid. The order of the three handlers matters: handlePackOffTable fills
        /// each bean's feed table and car and removes barcodes with no drop row, and the feed and
        /// scan handlers then match their rows against those values.
        /// </summary>
        private void btnImportSortData_Click(object sender, RoutedEventArgs e)
        {
            // The work runs inside the mask dialog's callback. The confirm dialog and the grid
            // update are both sent through the control's Dispatcher.
            DialogTools.ShowMaskDialog(control, "正在处理", (s, a) =>
            {
                try
                {
                    int res = 0;
                    control?.Dispatcher?.Invoke(() =>
                    {
                        res = DialogTools.ShowConfirmDialog("分拣状态下慎用此操作");
                    });
                    // Any result below 1 ends the fetch before the beans are touched.
                    if (res < 1)
                    {
                        return;
                    }
                    //查询落格日志，上件日志，扫码日志 组合成工单表
                    string strSql = "SELECT barcode,carId,platId,destinationCode,droppedSlot,droppedErrorCode,recordDate from tt_zenlalin_packet_off where barcode in (";
                    // All three queries use the same IN list of every imported barcode.
                    strSql = addBarcodeList(arListErrorPackList, strSql);
                    DataTable dtPackOff = new DataTable();
                    dtPackOff.Columns.Add("barcode");
                    dtPackOff.Columns.Add("carId");
                    dtPackOff.Columns.Add("platId");
                    dtPackOff.Columns.Add("destinationCode");
                    dtPackOff.Columns.Add("droppedSlot");
                    dtPackOff.Columns.Add("droppedErrorCode");
                    dtPackOff.Columns.Add("recordDate");
                    dtPackOff = DaoErrorReport.Instance.GetDataTable(strSql);
                    // A null result stops the whole analysis with a prompt. Nothing has been
                    // applied to the beans yet at this point.
                    if (dtPackOff == null)
                    {
                        DialogTools.ShowPromptDialog("落格数据查询失败，无法完成错误分析");
                        return;
                    }
                    // Must run before the feed and scan handlers, because they compare their rows
                    // with the feed table and car set here.
                    handlePackOffTable(dtPackOff);
                    strSql = "SELECT barcode,platId,recordDate,carId from tt_zenlalin_packet_on where barcode in (";
                    strSql = addBarcodeList(arListErrorPackList, strSql);
                    DataTable dtPackOn = new DataTable();
                    dtPackOn.Columns.Add("barcode");
                    dtPackOn.Columns.Add("platId");
                    dtPackOn.Columns.Add("recordDate");
                    dtPackOn.Columns.Add("carId");
                    dtPackOn = DaoErrorReport.Instance.GetDataTable(strSql);
                    // Stopping here keeps the drop data already written into the beans, and the
                    // barcodes with no drop row stay removed.
                    if (dtPackOn == null)
                    {
                        DialogTools.ShowPromptDialog("上件数据查询失败，无法完成错误分析");
                        return;
                    }
                    handlePackOnTable(dtPackOn);
                    strSql = "SELECT barcode,platId,recordDate from tt_zenlalin_scanned_info where barcode in (";
                    strSql = addBarcodeList(arListErrorPackList, strSql);
                    DataTable dtScanInfo = new DataTable();
                    dtScanInfo.Columns.Add("barcode");
                    dtScanInfo.Columns.Add("platId");
                    dtScanInfo.Columns.Add("recordDate");
                    dtScanInfo = DaoErrorReport.Instance.GetDataTable(strSql);
                    if (dtScanInfo == null)
                    {
                        DialogTools.ShowPromptDialog("扫描数据查询失败，无法完成错误分析");
                        return;
                    }
                    handleScanTable(dtScanInfo);
                    DataTable dtRes = new DataTable();
                    // getMergeData rebuilds the columns of dtRes itself, so an empty table is
                    // enough here.
                    getMergeData(dtRes);
                    // The merged table becomes the data source's Data as well as the grid's view.
                    DaoErrorReport.Instance.Data = dtRes;

                    DataGrid grid = control.GetDataGrid();
                    control.Dispatcher?.Invoke(() =>
                    {
                        // Set through the dispatcher because the grid is a UI object.
                        grid.ItemsSource = dtRes.DefaultView;
                    });
                }
                catch (Exception ex)
                {
                    // An exception whose text contains the file-in-use wording gets the
                    // close-the-file message. Any other exception is shown with its own message.
                    if (ex.ToString().Contains("正由另一进程使用"))
                    {
                        MessageBox.Show("文件已打开，请先关闭当前excel");
                    }
                    else
                    {
                        DialogTools.ShowPromptDialog("获取分拣结果异常:" + ex.Message);
                    }
                }
            });
        }

        /// <summary>
        /// Appends each barcode as a quoted SQL literal, doubling any single quote and treating
        /// null as empty, then closes the list. For ["A1", "O'B"], a prefix ending in "in ("
        /// becomes "... in ('A1','O''B')". The Trim removes only the last comma, because the prefix
        /// ends in '('. With no barcodes the result ends in "in ()".
        /// </summary>
        private string addBarcodeList(System.Collections.ArrayList arListBarcode, string strSql)
        {
            string strSqlTemp = strSql;
            // The foreach casts each entry to string; initBarCodeList adds only strings to this
            // list.
            foreach (string sKey in arListBarcode)
            {
                strSqlTemp = strSqlTemp + "'" + (sKey ?? "").Replace("'", "''") + "',";
            }
            strSqlTemp = strSqlTemp.Trim(',') + ")";
            return strSqlTemp;
        }




        /// <summary>
        /// Imports the mis-sort spreadsheet. The user picks one file and every sheet is parsed.
        /// GetValidErrorReport then looks for a sheet with a date-and-time value in column 4, and
        /// initBarCodeList rebuilds the barcode list and beans.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                dialog.Filter = "Excel files(*.xlsx)|*.xlsx|Excel files2(*.xls)|*.xls;";
                bool? result = dialog.ShowDialog();
                string filePath = "";
                if (result == true)
                {
                    filePath = dialog.FileName;
                }
                else
                {
                    // Cancelling leaves the previous import untouched.
                    return;
                }
                DataSet ds = AnalyzeExcel(filePath);
                int validIndex = 0;
                GetValidErrorReport(ds, out validIndex);
                // When no sheet qualifies, validIndex is -1 and this indexer throws. The catch
                // then reports the import as failed, initBarCodeList never runs, and the earlier
                // import stays in place.
                DataTable dt = ds.Tables[validIndex];

                 initBarCodeList(ds);
                DialogTools.ShowPromptDialog("导入错分数据成功");
                return;
            }
            catch (Exception ex)
            {
                // This case comes from the read-only FileStream in AnalyzeExcel when another
                // program holds the file open for writing.
                if (ex.ToString().Contains("正由另一进程使用"))
                {
                    MessageBox.Show("文件已打开，请先关闭当前excel");
                }
                else
                {
                    DialogTools.ShowPromptDialog("导入错分数据异常:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// 导入分拣方案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_PlanImport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleared before the dialog opens, so cancelling also leaves no plan loaded. Each
                // import replaces the whole plan instead of adding to it.
                htSortPlan.Clear();
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                dialog.Filter = "Excel files(*.xlsx)|*.xlsx|Excel files2(*.xls)|*.xls;";
                // Several files may be chosen, and all their rows accumulate into htSortPlan. A
                // station named in two files therefore gets the chute numbers of both.
                dialog.Multiselect = true;
                bool? result = dialog.ShowDialog();
                if (result == true)
                {
                    if (dialog.FileNames.Length == 0)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }

                string strSortPlanNamePath = "";//系统对应的方案文件路径
                sortPlanName = "";
                // handleSortPlan shows its own prompt and returns when it meets a bad row. The
                // loop still goes on to later files, and the success prompt below still appears.
                foreach (string file in dialog.FileNames)
                {
                    strSortPlanNamePath += file + ',';
                    DataSet ds = AnalyzeExcel(file);
                    DataTable dt = ds.Tables[0];//获取该excel中的第一张表
                    handleSortPlan(dt);//将excel中的信息保存到hash表中

                }
                // The success prompt is shown before sortPlanName is worked out below.
                DialogTools.ShowPromptDialog("导入分拣方案成功");
                #region 获取本次导入的分拣方案对应的系统名称
                strSortPlanNamePath = strSortPlanNamePath.Trim(',');
                string[] strArrayPath=strSortPlanNamePath.Split(',');
                for (int i = 0; i < strArrayPath.Length; i++)
                {
                    string strPath = strArrayPath[i];
                    // Keeps the file name after the last backslash. The second '_' part becomes
                    // the system name when there are at least three parts. For "plan_North_a.xlsx"
                    // the parts are plan, North and a.xlsx, giving North; "plan_North.xlsx" has
                    // only two parts and adds nothing.
                    strPath = strPath.Substring(strPath.LastIndexOf('\\') + 1);
                    string[] strArrayInfo = strPath.Split('_');
                    if (strArrayInfo.Length < 3)
                    {
                        continue;
                    }
                    sortPlanName += strArrayInfo[1] + ",";
                }
                // Several qualifying files give a comma-joined name such as "North,South".
                sortPlanName= sortPlanName.Trim(',');
                #endregion
            }
            catch (Exception ex)
            {
                if (ex.ToString().Contains("正由另一进程使用"))
                {
                    DialogTools.ShowPromptDialog("文件已打开，请先关闭当前excel");

                }
                else
                {
                    DialogTools.ShowPromptDialog("导入分拣方案异常:" + ex.ToString());
                }
            }
        }




        /// <summary>
        /// 整理结果数据
        /// </summary>
        /// <param name="dtRes"></param>
        private void getMergeData(DataTable dtRes)
        {
            try
            {
                //整理结果数据
                if (dtRes != null)
                {
                    // Columns are removed and re-added in a fixed order, so any table can be
                    // passed in. The last four columns are never filled below.
                    dtRes.Clear();
                    dtRes.Columns.Clear();
                    dtRes.Columns.Add("序号");
                    dtRes.Columns.Add("子系统名称");
                    dtRes.Columns.Add("运单号");
                    dtRes.Columns.Add("计算站点名称");
                    dtRes.Columns.Add("计算站点格口");
                    dtRes.Columns.Add("错发站点名称");
                    dtRes.Columns.Add("错发站点格口");
                    dtRes.Columns.Add("子系统推送格口列表");
                    dtRes.Columns.Add("交叉带信息落格格口");
                    dtRes.Columns.Add("供件台号");
                    dtRes.Columns.Add("小车号");
                    dtRes.Columns.Add("扫描时间");
                    dtRes.Columns.Add("上件时间");
                    dtRes.Columns.Add("落格时间");
                    dtRes.Columns.Add("系统自动预判");
                    dtRes.Columns.Add("快件类型");
                    dtRes.Columns.Add("错分原因");
                    dtRes.Columns.Add("视频情况");
                    dtRes.Columns.Add("检查人员");
                }
                int index = 0;
                // Walks barcodes in import order. Barcodes that handlePackOffTable removed for
                // having no drop record are skipped, so the row numbering counts only the rows
                // emitted.
                foreach (string str in arListErrorPackList)
                {
                    if (htErrorPackBean.ContainsKey(str))
                    {
                        ErrorPackBean bean = htErrorPackBean[str] as ErrorPackBean;
                        // The slot texts are reset and looked up from the current plan each time,
                        // so running the fetch again after a new plan import picks up the new
                        // slots.
                        bean.rightPackSlots = "";
                        bean.errorPackSlots = "";
                        if (htSortPlan.ContainsKey(bean.errorPackName))
                        {
                            bean.errorPackSlots = (htSortPlan[bean.errorPackName]).ToString();

                        }
                        if (htSortPlan.ContainsKey(bean.rightPackName))
                        {
                            bean.rightPackSlots = (htSortPlan[bean.rightPackName]).ToString();
                        }
                        // A missing plan for the wrong station, and then for the computed station,
                        // overwrites any earlier reason. An earlier reason survives only when both
                        // plans exist: a nonzero drop error code, several drop rows, or a
                        // duplicated barcode. The slot checks run only if no reason is set yet.
                        if (!htSortPlan.ContainsKey(bean.errorPackName))
                        {
                            bean.reason = "未找到错发站点- " + bean.errorPackName + " 对应的分拣方案";

                        }
                        else if (!htSortPlan.ContainsKey(bean.rightPackName))
                        {
                            bean.reason = "未找到计算站点- " + bean.rightPackName + " 对应的分拣方案";
                        }
                        else
                        {
                            string strRightSlots = htSortPlan[bean.rightPackName].ToString();
                            if (bean.reason == "")
                            {
                                // First check: every chute the system pushed (desSlots) must be
                                // among the computed station's chutes. A miss sets the mismatch
                                // reason.
                                string strReasonRight = getErrorReasonWithRightSlots(bean, strRightSlots);
                                if (strReasonRight != "")
                                {
                                    bean.reason = strReasonRight;
                                }
                            }
                            // Second check, reached only when the pushed chutes fit the computed
                            // station: the actual drop chute is compared with the wrong station's
                            // chutes.
                            if (bean.reason == "")
                            {
                                string strWrongSlots = htSortPlan[bean.errorPackName].ToString();
                                bean.errorPackSlots = strWrongSlots;
                                string strReasonWrong = getErrorReasonWithWrongSlots(bean, strWrongSlots);
                                if (strReasonWrong != "")
                                {
                                    bean.reason = strReasonWrong;
                                }
                            }
                        }
                        // Counts emitted rows only, starting at 1.
                        index++;
                        DataRow drRes = dtRes.NewRow();
                        drRes["序号"] = index.ToString();
                        // The same system name goes into every row.
                        drRes["子系统名称"] = sortPlanName;
                        drRes["运单号"] = bean.barcode;
                        drRes["供件台号"] = bean.platID;
                        drRes["小车号"] = bean.carID;
                        drRes["计算站点名称"] = bean.rightPackName;
                        drRes["计算站点格口"] = bean.rightPackSlots;
                        drRes["错发站点名称"] = bean.errorPackName;
                        drRes["错发站点格口"] = bean.errorPackSlots;
                        drRes["子系统推送格口列表"] = bean.desSlots;
                        drRes["交叉带信息落格格口"] = bean.droppedSlot;
                        drRes["扫描时间"] = bean.scanTime.ToString("yyyy-MM-dd HH:mm:ss");
                        drRes["上件时间"] = bean.packOnTime.ToString("yyyy-MM-dd HH:mm:ss");
                        drRes["落格时间"] = bean.packOffTime.ToString("yyyy-MM-dd HH:mm:ss");
                        drRes["系统自动预判"] = bean.reason;
                        dtRes.Rows.Add(drRes);
                    }
                }
            }
            catch (Exception exp)
            {
                // A failure ends the loop. Rows added before it stay in dtRes, and the caller
                // still shows them.
                MessageBox.Show("getMergDataTable ex" + exp.Message);
            }
        }

        /// <summary>
        /// 判断两个格口是否匹配(主要格式为1110|1111|1112|1113|1114),防止后续增加其他测试格口时发生的变化
        /// </summary>
        /// <param name="strFirst"></param>
        /// <param name="strSecond"></param>
        /// <returns></returns>
        private bool isSlotsMatch(string strFirst, string strSecond)
        {
            // Returns true when every '|' segment of strSecond is also a segment of strFirst,
            // compared as text. For "1110|1111|1112" against "1111|1112", both segments are found,
            // so the result is true; "1111|1119" finds one of two and gives false. A repeated
            // segment in strSecond counts each time it appears. An empty strSecond splits into one
            // empty segment, which matches only if strFirst has an empty segment too.
            bool bRes = false;
            try
            {
                string[] strArrayFirst = strFirst.Split('|');
                string[] strArraySecond = strSecond.Split('|');
                if (strArrayFirst.Length < strArraySecond.Length)//第一个格口字符数较少，肯定不对
                {
                    return bRes;
                }
                //1110|1111|1112|1113|1114 　1113|1114
                System.Collections.ArrayList arListFirst = new System.Collections.ArrayList();
                foreach (string str in strArrayFirst)
                {
                    arListFirst.Add(str);
                }
                System.Collections.ArrayList arListSecond = new System.Collections.ArrayList();
                foreach (string str in strArraySecond)
                {
                    arListSecond.Add(str);
                }
                int sameCount = 0;//相同字符数
                foreach (string str in arListSecond)
                {
                    if (arListFirst.Contains(str))
                    {
                        sameCount++;

                    }
                }
                if (sameCount == strArraySecond.Length)
                {
                    bRes = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // A null argument throws here and is rethrown. getErrorReasonWithRightSlots
                // catches it, shows a message and keeps an empty reason.
                throw;
            }
            return bRes;
        }
        /// <summary>
        /// Returns the mismatch text when the computed station's chutes do not include every pushed
        /// chute, and an empty string otherwise. An error shows a message and also returns empty,
        /// which lets getMergeData go on to the second check.
        /// </summary>
        private string getErrorReasonWithRightSlots(ErrorPackBean bean, string rightSlots)
        {
            string strReason = "";
            try
            {
                //计算站点格口  要包含推送的格口
                if (!isSlotsMatch(rightSlots, bean.desSlots))
                {
                    strReason = "计算站点名称" + bean.rightPackName + "对应个格口" + rightSlots + "与实际推送的格口列表" + bean.desSlots + "不一致";
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("getErrorReason ex" + ex.Message);
            }
            return strReason;

        }
        /// <summary>
        /// Classifies a parcel whose pushed chutes were fine by where it actually dropped compared
        /// with the wrong station's chutes. A drop on one of those chutes gives the agreement text,
        /// a drop one chute away gives "疑似飘格", and anything farther gives "供件不规范".
        /// </summary>
        private string getErrorReasonWithWrongSlots(ErrorPackBean bean, string wrongSlots)
        {
            string strReason = "";
            try
            {
                string[] strSlots = wrongSlots.Split('|');
                foreach (string str in strSlots)
                {
                    if (str == bean.droppedSlot)
                    {
                        strReason = "记录的格口" + bean.droppedSlot + "与计算站点名称对应的格口列表 " + wrongSlots + " 一致";
                        break;
                    }
                }

                if (strReason == "")//飘格库
                {
                    //分析是否是飘格口，旁边的格口
                    int distance = 100;
                    foreach (string str in strSlots)
                    {
                        // A non-numeric or empty chute text makes Convert throw. The catch shows a
                        // message and the method returns an empty reason, so that row's verdict
                        // column stays blank.
                        int dis = Math.Abs(Convert.ToInt32(str) - Convert.ToInt32(bean.droppedSlot));
                        if (dis < distance)
                        {
                            distance = dis;
                        }
                    }
                    if (distance == 1)//旁边的格口1，属于飘格库
                    {
                        strReason = "疑似飘格";
                    }
                    else
                    {
                        strReason = "供件不规范";
                    }
                }

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("getErrorReason ex" + ex.Message);
            }
            return strReason;
        }

        /// <summary>
        /// 处理分拣方案至hash表
        /// </summary>
        /// <param name="dt"></param>
        private void handleSortPlan(DataTable dt)
        {
            if (dt == null)
            {
                return;
            }
            try
            {
                // Column 2 holds the station name and column 3 one chute number per row. Rows with
                // the same name are joined with '|' in row order, across every file of one import.
                foreach (DataRow dr in dt.Rows)
                {
                    string strKey = (dr[2]).ToString();//包裹名称
                    string strSortSlot = (dr[3]).ToString();//格口列表
                    bool bRead = true;
                    try
                    {
                        // The parse is only a check. A chute text that is not a whole number,
                        // including an empty cell, stops the rest of this sheet with a prompt;
                        // rows already read are kept.
                        int iSlot = Convert.ToInt32(strSortSlot);
                    }
                    catch (Exception ex)
                    {
                        bRead = false;
                    }
                    if (!bRead)
                    {
                        DialogTools.ShowPromptDialog("handleSortPlan 读取分拣方案excel异常 未正确解析到格口列，请去除名称列公式");
                        return;
                    }
                    if (!htSortPlan.ContainsKey(strKey))
                    {
                        htSortPlan[strKey] = strSortSlot.Trim();
                    }
                    else
                    {
                        htSortPlan[strKey] = htSortPlan[strKey] + "|" + strSortSlot.Trim();
                    }

                }
            }
            catch (Exception ex)
            {
                DialogTools.ShowPromptDialog("handleSortPlan 读取分拣方案excel异常 " + ex.ToString());
            }
        }
        /// <summary>
        /// Applies drop-log rows to the beans, then removes every bean that got none. The first row
        /// per barcode fills the drop time, pushed chutes, drop chute, feed table and car. Any
        /// later row for the same barcode marks it 多条落格记录, and the feed and scan handlers then
        /// leave that bean's times alone.
        /// </summary>
        private void handlePackOffTable(DataTable dt)
        {
            if (dt == null)
            {
                return;
            }
            try
            {
                // Tracks only the barcodes seen in this call, to tell the first drop row from
                // repeats.
                System.Collections.ArrayList arListHasHandled = new System.Collections.ArrayList();
                foreach (DataRow row in dt.Rows)
                {
                    string barcode = row["barcode"].ToString();//条码
                    string dateTime = row["recordDate"].ToString();
                    string droppedSlot = row["droppedSlot"].ToString();
                    string destinationCode = row["destinationCode"].ToString();
                    string platID = row["platId"].ToString();
                    string carID = row["carId"].ToString();
                    // An empty or non-numeric error code counts as 0, a normal drop.
                    int dropErrorCode;
                    int.TryParse(row["droppedErrorCode"].ToString(), out dropErrorCode);

                    if (htErrorPackBean.ContainsKey(barcode))
                    {
                        if (!arListHasHandled.Contains(barcode))
                        {
                            ErrorPackBean bean = htErrorPackBean[barcode] as ErrorPackBean;
                            // The placeholder, and any conclusion of an earlier fetch, is cleared
                            // first so that only a real reason, such as the reject chute below,
                            // stays on the bean. The import's duplicate-barcode flag is kept.
                            if (bean.reason != "错分记录多个此条码，请人工勘误")
                            {
                                bean.reason = "";
                            }
                            // A nonzero code replaces any reason, including the import's duplicate
                            // flag.
                            if (dropErrorCode != 0)
                            {
                                bean.reason = "收容格口件";
                            }
                            // A drop time that does not parse throws to the catch. The remaining
                            // rows are then not applied, and the removal pass below does not run.
                            bean.packOffTime = Convert.ToDateTime(dateTime);
                            bean.desSlots = destinationCode;
                            bean.droppedSlot = droppedSlot;
                            bean.platID = platID;
                            bean.carID = carID;
                            arListHasHandled.Add(barcode);
                        }
                        else
                            //有重复提示
                        {
                            ErrorPackBean bean = htErrorPackBean[barcode] as ErrorPackBean;
                            bean.reason = "多条落格记录，请人工分析";
                        }

                    }
                }
                // Removal needs a second pass because a Hashtable cannot be changed while it is
                // being enumerated. Only beans still holding the import placeholder are removed,
                // so a duplicated barcode with no drop row stays and is still reported. Removed
                // barcodes stay out until the next mis-sort import, so a second fetch cannot bring
                // them back.
                System.Collections.ArrayList arListHasNotHandled = new System.Collections.ArrayList();
                foreach (System.Collections.DictionaryEntry ht in htErrorPackBean)
                {
                    ErrorPackBean bean = (ErrorPackBean)ht.Value;
                    if (bean.reason == "未找到落格记录")
                    {
                        arListHasNotHandled.Add(bean.barcode);
                    }
                }
                foreach (string sKey in arListHasNotHandled)
                {
                    if (htErrorPackBean.ContainsKey(sKey))
                    {
                        htErrorPackBean.Remove(sKey);
                    }
                }
            }
            catch (Exception ex)
            {
                DialogTools.ShowPromptDialog("handlePackOffTable 读取落格数据异常 " + ex.ToString());
            }
        }

        /// <summary>
        /// Sets the feed time from feed-log rows whose feed table and car both equal the ones taken
        /// from the drop record. When several rows match, the last one wins.
        /// </summary>
        private void handlePackOnTable(DataTable dt)
        {
            if (dt == null)
            {
                return;
            }
            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    string barcode = row["barcode"].ToString();
                    string dateTime = row["recordDate"].ToString();
                    string platID = row["platId"].ToString();
                    string carID = row["carId"].ToString();
                    if (htErrorPackBean.ContainsKey(barcode))
                    {
                            ErrorPackBean bean = htErrorPackBean[barcode] as ErrorPackBean;
                        if (bean.platID == platID && bean.carID == carID)
                        {
                            if (!bean.reason.StartsWith("多条落格记录"))
                            {
                                bean.packOnTime = Convert.ToDateTime(dateTime);
                            }
                                 
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                DialogTools.ShowPromptDialog("handlePackOffTable 读取落格数据异常 " + ex.ToString());
            }
        }

        /// <summary>
        /// Follows the same pattern as the feed handler, but matches on feed table only, because
        /// the scan query selects no car. The last matching row sets the scan time.
        /// </summary>
        private void handleScanTable(DataTable dt)
        {
            if (dt == null)
            {
                return;
            }
            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    string barcode = row["barcode"].ToString();
                    string dateTime = row["recordDate"].ToString();
                    string platID = row["platId"].ToString();
                    if (htErrorPackBean.ContainsKey(barcode))
                    {
                        ErrorPackBean bean = htErrorPackBean[barcode] as ErrorPackBean;
                        if (bean.platID == platID)
                        {
                            if (!bean.reason.StartsWith("多条落格记录"))
                            {
                                bean.scanTime = Convert.ToDateTime(dateTime);
                            }
                           
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                DialogTools.ShowPromptDialog("handlePackOffTable 读取落格数据异常 " + ex.ToString());
            }
        }

        /// <summary>
        /// Reads every sheet of at least seven columns, not only the one GetValidErrorReport
        /// picked. Column 3 is the barcode, 4 the send time, 5 the computed station and 6 the
        /// wrong station. A row whose send time does not parse is skipped with a message.
        /// </summary>
        private void initBarCodeList(DataSet ds)
        {
            try
            {
                // Both collections are emptied first, so each import replaces the previous one. If
                // a later step throws, the rows read so far are kept.
                htErrorPackBean.Clear();//　保存条码和时间字符串
                arListErrorPackList.Clear();//　保存条码数据
                foreach (DataTable dt in ds.Tables)
                {
                    if (dt.Columns.Count < 7)
                    {
                        continue;
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        string strBarCode = dr[3].ToString();
                        string rightPackName = dr[5].ToString();
                        string errorPackName = dr[6].ToString();
                        ErrorPackBean bean = new ErrorPackBean();
                        try
                        {
                            bean.barcode = strBarCode;
                            bean.rightPackName = rightPackName;
                            bean.errorPackName = errorPackName;
                            bean.sendTime = Convert.ToDateTime(dr[4].ToString());
                            // Placeholder reason. handlePackOffTable removes any bean still
                            // holding it after the drop query.
                            bean.reason = "未找到落格记录";
                        }
                        catch (Exception ex)
                        {
                            // A bad send time skips the row before it reaches either collection.
                            // That barcode is then absent from the report unless another row
                            // supplies it.
                            System.Windows.MessageBox.Show("检查到非法的发出时间，对应行的条码为" + strBarCode);
                            continue;
                        }


                        //判断是否已含有该条形码
                        if (!htErrorPackBean.ContainsKey(strBarCode))
                        {

                            // The first row for a barcode supplies the stations. Later duplicates
                            // only set the flag below, which handlePackOffTable keeps.
                            htErrorPackBean[strBarCode] = bean;
                        }
                        else//记录错分记录中有重复条码，提示要人工检查
                        {
                            ((ErrorPackBean)htErrorPackBean[strBarCode]).reason = "错分记录多个此条码，请人工勘误";
                        }
                        if (!arListErrorPackList.Contains(strBarCode))
                        {
                            arListErrorPackList.Add(strBarCode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DialogTools.ShowPromptDialog("initBarCodeList 读取excel数据异常 " + ex.ToString());
            }
        }





        /// <summary>
        /// Loads a workbook and returns one DataTable per sheet, in sheet order, using the first
        /// row as column names. Columns whose header cell is missing or empty are dropped entirely,
        /// so the column positions the callers use count only named columns. A failure to open
        /// shows a message and is rethrown to the caller's catch.
        /// </summary>
        private DataSet AnalyzeExcel(string filePath)
        {
            NPOI.SS.UserModel.IWorkbook workBook = null;//创建workbook

            DataSet ds = new DataSet();
            try
            {
                // Opened read-only. If another program holds the file open for writing, the open
                // fails here, and that failure carries the file-in-use text the callers check for.
                using (System.IO.FileStream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    //根据文件类型加载文件HSSFWorkbook（.xls）XSSFWorkbook（.xlsx)
                    if (filePath.ToLower().EndsWith("xlsx"))
                    {
                        workBook = new NPOI.XSSF.UserModel.XSSFWorkbook(stream);
                    }
                    else
                    {
                        workBook = new NPOI.HSSF.UserModel.HSSFWorkbook(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("导入excel异常，" + ex.ToString());
                throw ex;
            }

            for (int s = 0; s < workBook.NumberOfSheets; s++)
            {
                NPOI.SS.UserModel.ISheet sheet = workBook.GetSheetAt(s);
                // The enumerator yields only rows that exist in the sheet.
                System.Collections.IEnumerator rows = sheet.GetRowEnumerator();
                DataTable dataTable = new DataTable();//创建DataTable

                //第一行作为表头
                System.Collections.Generic.List<int> effectColIndex = new System.Collections.Generic.List<int>();
                while (rows.MoveNext())
                {
                    NPOI.SS.UserModel.IRow row = (NPOI.SS.UserModel.IRow)rows.Current;
                    DataRow dataRow = dataTable.NewRow();//创建新行
                    if (row != null)//遍历将每一列数据添加到dataRow中
                    {
                        for (int j = 0; j < row.LastCellNum; j++)
                        {
                            #region
                            // Only the row numbered 0 defines columns. If the sheet has no such
                            // row, the table gets no columns and its data rows carry no values.
                            if (row.RowNum == 0)
                            {
                                // A missing header cell has no name; a numeric one is named by
                                // its text.
                                string name = row.GetCell(j)?.ToString();
                                if (name != null && name != "" && name.Length > 0)
                                {
                                    dataTable.Columns.Add(name);//表头起名
                                    effectColIndex.Add(j);
                                }
                            }
                            else
                            {
                                if (!effectColIndex.Contains(j))
                                {
                                    continue;
                                }
                                // The data column of Excel column j: blank-header columns have none.
                                int c = effectColIndex.IndexOf(j);
                                NPOI.SS.UserModel.ICell cell = row.GetCell(j);
                                if (cell == null)
                                {
                                    dataRow[c] = "";
                                }
                                //数字类型的单元格要判断是否日期
                                else
                                {
                                    if (cell.CellType == NPOI.SS.UserModel.CellType.Numeric)
                                    {
                                        // A number formatted as a date is stored as a DateTime.
                                        // GetValidErrorReport and initBarCodeList later read it
                                        // back as text.
                                        if (NPOI.SS.UserModel.DateUtil.IsCellDateFormatted(cell))
                                        {
                                            dataRow[c] = cell.DateCellValue;
                                        }

                                        else
                                        {
                                            dataRow[c] = cell.NumericCellValue;
                                        }
                                    }
                                    //bool值类型
                                    else if (cell.CellType == NPOI.SS.UserModel.CellType.Boolean)
                                    {
                                        dataRow[c] = cell.BooleanCellValue;
                                    }
                                    //其余类型均为string类型
                                    else
                                    {
                                        try
                                        {
                                            // Error cells are left unset, so that row holds DBNull
                                            // in the column, which reads back as an empty string.
                                            // A cell whose string value cannot be read throws and
                                            // ends the whole load.
                                            if (cell.CellType != NPOI.SS.UserModel.CellType.Error)
                                                dataRow[c] = cell.StringCellValue;
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex);
                                            throw;
                                        }
                                    }

                                }
                                #endregion
                            }
                        }
                    }
                    // The header row never becomes a data row. Every other row is added, even when
                    // all its cells were empty.
                    if (row != null && row.RowNum != 0)
                    {
                        dataTable.Rows.Add(dataRow);//每一行数据添加到dataTable

                    }
                }
                ds.Tables.Add(dataTable);

            }
            return ds;
        }

        /// <summary>
        /// Picks the last sheet that has a column-4 value containing both ':' and a space, meaning
        /// a date with a time. The break only leaves the row loop, so later sheets can still
        /// replace the index. The index stays -1 when no sheet qualifies. Sheets with fewer than
        /// five columns are passed over.
        /// </summary>
        public void GetValidErrorReport(DataSet ds, out int index)
        {
            index = -1;
            try
            {
                // An exception ends the scan silently, leaving index at the last sheet found
                // before it.
                for (int s = 0; s < ds.Tables.Count; s++)
                {
                    DataTable dt = ds.Tables[s];
                    if (dt.Columns.Count < 5)
                    {
                        continue;
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        string strTime = (dr[4]).ToString();
                        if (strTime.Contains(":") && strTime.Contains(" "))
                        {
                            index = s;
                            break;

                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Scans the 交叉带发出时间 column for the earliest and latest times. The result is true only for
        /// a null or empty table, after a message. It is false on every other path, including a
        /// missing column or an unparsable time; the empty catch swallows those and leaves dtMin
        /// and dtMax as far as they got.
        /// </summary>
        public bool IsTimeTooLong(DataTable dt, out DateTime dtMin, out DateTime dtMax)
        {
            bool bRes = false;
            // The minimum starts at now and the maximum a year back. A table whose times are all
            // in the future therefore leaves dtMin at now, and one whose times are all older than
            // a year leaves dtMax at its starting value.
            dtMin = DateTime.Now;
            dtMax = DateTime.Now.AddDays(-365);
            try
            {
                if (dt == null || dt.Rows.Count == 0)
                {
                    MessageBox.Show("错分数据读取失败");
                    return true;

                }
                foreach (DataRow dr in dt.Rows)
                {
                    string strTime = dr["交叉带发出时间"].ToString();
                    DateTime dateTime = Convert.ToDateTime(strTime);
                    if (dateTime > dtMax)
                    {
                        dtMax = dateTime;

                    }
                    if (dateTime < dtMin)
                    {
                        dtMin = dateTime;
                    }
                }
                TimeSpan span = dtMax - dtMin;
            }
            catch (Exception ex)
            {

            }
            return bRes;
        }

        public override UserControl GetUserControl()
        {
            return control;
        }

        public override string GetPanelName()
        {
            return PANEL_NAME;
        }

        /// <summary>
        /// Does nothing; the grid is set by btnImportSortData_Click.
        /// </summary>
        public override void DoRefresh()
        {
        }
    }
}
