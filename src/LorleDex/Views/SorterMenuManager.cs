/*
 * Builds the sorter application's navigation tree on a single shared manager. InitRootMenu creates
 * top-level entries with CreateItem and then hangs table panels under them, looking each parent up
 * again with GetMenuItem by its MENU_ key. Because children are found by key, every parent must
 * exist before its children are attached, which is why the call order inside InitRootMenu matters.
 * Each child panel except ControlCenter comes from its table class's shared Instance, so menu
 * entries and any other user of that Instance share one panel.
 */
using CalraNor.Views.Menu;
using CalraNor.Views.Tables;
using LorleDex.Views.Contents;
using LorleDex.Views.TableControls.Basics;
using TorviTro.Views.TableControls.ReportRorm;
using System.Windows.Controls;
using CalraNor.NetClient;

namespace LorleDex.Views
{
    public class SorterMenuManager : MenuManager
    {
        /// <summary>
        /// Keys passed to CreateItem and GetMenuItem; a parent and its children must use the same
        /// string here, spelled exactly as written.
        /// </summary>
        public static string MENU_GLOBAL = "Globle";

        public static string MENU_REPORT = "Report";

        public static string MENU_REPORT_PACKAGE = "ReportPackage";

        public static string MENU_REPORT_DROPPED_FAIL = "ReportDroppedFail";

        public static string MENU_REPORT_EXCEPTION = "ReportException";

        public static string MENU_REPORT_THROUGHPUT = "ReportThrouput";

        public static string MENU_CONFIG = "Config";

        public static string MENU_REFRESH = "Refresh";

        public static string MENU_SORT = "Sort";

        public static string MENU_STATUS = "Status";

        public static string MENU_TRASH = "Trash";

        public static string MENU_COUNT = "Count";

        public static string MENU_LOG = "Log";

        /// <summary>
        /// Holds the one manager handed out by Instance; it is created on first access and reused
        /// afterwards.
        /// </summary>
        private static SorterMenuManager instance;

        public static SorterMenuManager Instance {
            get {
                if (instance == null)
                {
                    instance = new SorterMenuManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Left empty, so the base class's business menu hook adds nothing for this manager.
        /// </summary>
        public override void InitBusinessRootMenu()
        {
            
        }

        /// <summary>
        /// Order matters: the Log menu and the Global, Count and Trash parents are created before
        /// InitMenu, which finds them with GetMenuItem, and Status is created just before the two
        /// entries that attach to it.
        /// </summary>
        public override void InitRootMenu()
        {
            // Runs first, though its body is currently empty, so it adds no controls.
            InitUserControls();

            InitStartMenu();
            // 初始化全局查询
            CreateItem(SorterMenuManager.MENU_GLOBAL, "分拣记录");
            // 初始化统计报表
            CreateItem(SorterMenuManager.MENU_COUNT, "数据统计");
            //初始化收容管理
            CreateItem(SorterMenuManager.MENU_TRASH, "收容管理");

            InitMenu();
            // 初始化设备通讯状态监控界面
            CreateItem(SorterMenuManager.MENU_STATUS, "设备通讯");
            // Unlike the other panels, ControlCenter is constructed anew on every InitRootMenu
            // call instead of being taken from a shared Instance.
            CreateItem(new ControlCenter(), "ControlCenter", "通讯状态", "SortInfo.png", GetMenuItem(SorterMenuManager.MENU_STATUS), true);
            CreateItem(TableMachineInfo.Instance, TableMachineInfo.PANEL_NAME, "设备信息", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_STATUS), true);
        }

        private void InitStartMenu()
        {
            // The two log children are added only when CreateItem hands back a menu item for the
            // Log key.
            MenuItem logMenu = CreateItem(SorterMenuManager.MENU_LOG, "日志");
            if (logMenu != null)
            {
                // These two entries are created by name and icon only, with no table panel object
                // passed in.
                CreateItem("MainLog", "系统日志", "MainLog.png", logMenu, true, true, false);
                CreateItem("DpHome", "分拣日志", "MainLog.png", logMenu, true, true, false);
            }
        }

        // 控件界面
        private void InitUserControls()
        {

        }

        /// <summary>
        /// Attaches every record, trash and statistics table to its parent. Some entries pass the
        /// table's PANEL_NAME and others pass a literal name, so the name given here is the one the
        /// menu uses for that entry.
        /// </summary>
        private void InitMenu()
        {
            CreateItem(TableBarcodeSlotsInfo.Instance, TableBarcodeSlotsInfo.PANEL_NAME, "扫描记录", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_GLOBAL), true);
            CreateItem(TablePacketOn.Instance, TablePacketOn.PANEL_NAME, "上件记录", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_GLOBAL), true);
            CreateItem(TableSlotPackage.Instance, TableSlotPackage.PANEL_NAME, "锁格记录", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_GLOBAL), true);
            CreateItem(TableVideoComplement.Instance, "VideoComplement", "补码记录", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_GLOBAL), true);
            CreateItem(TablePacketOff.Instance, TablePacketOff.PANEL_NAME, "落格记录", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_GLOBAL), true);
            // This is the only child of the Trash menu.
            CreateItem(TableTrashSlotsInfo.Instance, TableTrashSlotsInfo.PANEL_NAME, "收容设置", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_TRASH), true);

            // Every panel from here down goes under the Count menu.
            CreateItem(TablePackOnByPlatReport.Instance, "TablePackOnByPlatReport", "供件效率（1周）", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_COUNT), true);
            CreateItem(TablePackOnByPlatExtenReport.Instance, "TablePackOnByPlatExtenReport", "供件效率（历史）", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_COUNT), true);
            CreateItem(TablePackOnByMonth.Instance, "TablePackOnByMonth", "按日统计", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_COUNT), true);
            CreateItem(TableMaxPackOnByDay.Instance, "TableMaxPackOnByDay", "每日峰值", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_COUNT), true);
            CreateItem(TableThrouputByHourReport.Instance, "ThrouputByHour", "间隔统计", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_COUNT), true);
            CreateItem(TableDroppedOffByPlatReport.Instance, "TableDroppedOffByPlatReport", "收容统计", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_COUNT), true);
            CreateItem(TableScanNoInfoReport.Instance, "TableScanNoInfoReport", "无信息统计", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_COUNT), true);
            CreateItem(TableErrorReport.Instance, "ErrorReport", "错误分析", "PacketOff.png", GetMenuItem(SorterMenuManager.MENU_COUNT), true);
        }


    }
}
