/*
 * Shows the live state of a set of servers and lets an operator start a shift on one of them.
 * Incoming JSON from the NetClientManager channel is routed by its ServiceName. Device-status
 * messages update a ServerStatus table keyed by server name, under a lock, and add servers not
 * seen before to the combo box. Each TimeTickManager tick repaints the connection icons and, on
 * the UI thread, shows every table entry in a PanelItemStatus. The start button checks the typed
 * password against an app setting and sends a StartSortProcess request for the selected entry.
 */
using Newtonsoft.Json.Linq;
using TorviTro.Views.Pipeline.Bean;
using CalraNor.Common;
using CalraNor.Common.Eargs;
using CalraNor.Common.Log;
using CalraNor.JsonClient;
using CalraNor.NetClient;
using CalraNor.NetClient.Eargs;
using CalraNor.Views.Tables;
using CalraNor.Views.Widgets;
using EvviZa.Views.Panels.Controls.Items;
using LorleDex.Views.TableControls.Basics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using static LorleDex.Views.Contents.ControlCenter;

namespace LorleDex.Views.Contents
{
    /// <summary>
    /// One combo box entry: DoUpdateClientStatus fills Name with the server name and Value with its
    /// IP.
    /// </summary>
    public class CategoryInfo
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public CategoryInfo() { }
        public CategoryInfo(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
    /// <summary>
    /// ControlCenter.xaml 的交互逻辑
    /// </summary>
    public partial class ControlCenter : UserControl
    {
        /// <summary>
        /// The lines listed in the start-shift box, bound at ControlCenter.xaml.
        /// </summary>
        public class CategoryViewModel
        {
            public ObservableCollection<CategoryInfo> Categorys { get; private set; }

            public CategoryViewModel()
            {
                Categorys = new ObservableCollection<CategoryInfo>();
            }
        }

        public const string PANEL_NAME = "ControlCenter";
        private const string pathGreen = "pack://SiteOfOrigin:,,,/Resources/green_32.png";
        private const string pathRed = "pack://SiteOfOrigin:,,,/Resources/red_32.png";
        private const string pathGray = "pack://SiteOfOrigin:,,,/Resources/gray_32.png";
        private const string pathRenbevia = "pack://SiteOfOrigin:,,,/Resources/InitImage.jpg";
        /// <summary>
        /// Loaded once in the constructor and shared by every PBoxShow call.
        /// </summary>
        private BitmapImage bitmapGray;
        private BitmapImage bitmapGreen;
        private BitmapImage bitmapRed;
        private delegate void DelPBoxShow(Image pbox, string imageKey);
        private delegate void DelUpdateTextBox(System.Windows.Controls.TextBox tb, string value);
        private DelPBoxShow delPBoxShow = null;
        private DelUpdateTextBox delUpdateTextBox;

        /// <summary>
        /// Written on the network thread by DoUpdateCameraStatus and read on the UI thread by
        /// UpdateClientStatus, so both lock on it.
        /// </summary>
        private Dictionary<string, ServerStatus> clientStatus;
        private UpdateTask updateTask = null;
        private string userPwd = string.Empty;
        public TableManager manager = null;
        /// <summary>
        /// Maps each server name to its panel row, so a name gets only one row however many updates
        /// arrive.
        /// </summary>
        private Dictionary<string, PanelItemStatus> status;
        private delegate void UpdateTask(UIElement element, object Id, object value, string key);
        private ComboBox box = new ComboBox();
        private CategoryViewModel categoryViewModel = new CategoryViewModel();
        /// <summary>
        /// Names already added to the combo box, so each server is offered once.
        /// </summary>
        List<string> nameList = new List<string>();

        /// <summary>
        /// On the first call for a key this creates the row and adds it to GridControl, which
        /// changes the visual tree. Callers here reach it only through UpdateClientStatus on the UI
        /// thread.
        /// </summary>
        public PanelItemStatus GetStatusItem(string key)
        {
            if (status.ContainsKey(key))
            {
                return status[key];
            }
            else
            {
                PanelItemStatus item = new PanelItemStatus();
                this.GridControl.Children.Add(item);
                status.Add(key, item);
                return item;
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
        public ControlCenter()
        {
            // The bitmaps must be loaded before the first PBoxShow. The dictionaries and delegates
            // must exist before the two event subscriptions, because the handlers use them as soon
            // as events arrive.
            InitializeComponent();
            delUpdateTextBox = new DelUpdateTextBox(UpdateTextBox);
            bitmapGray = new BitmapImage(new Uri(pathGray));
            bitmapGreen = new BitmapImage(new Uri(pathGreen));
            bitmapRed = new BitmapImage(new Uri(pathRed));
            delPBoxShow = new DelPBoxShow(PBoxShow);
            StartStatus.Stretch = Stretch.None;
            PBoxShow(StartStatus, "red");
            clientStatus = new Dictionary<string, ServerStatus>();
            status = new Dictionary<string, PanelItemStatus>();
            updateTask = new UpdateTask(UpdateOtherThreadUI);
            TimeTickManager.Instance.TimeTickEvent += ServerTimeTickEventHandler;
            NetClientManager.Instance.ChannelRecvEvent += JsonMessageHandler;
            comboType.DataContext = categoryViewModel;
        }
        private void JsonMessageHandler(object sender, EargsChannelRecv e)
        {
            try
            {
                string recvData = e.Message;
                // A message that is not a JSON object fails this cast, and the catch below logs it
                // and drops it.
                var jsonObj = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(recvData);
                JToken serviceName = jsonObj["ServiceName"];
                if (serviceName == null) { return; }
                switch (serviceName.ToString())
                {
                    case "MonitorDeviceStatus":
                        // Both handlers read the same ClientStatus object. The first refreshes the
                        // status table, the second adds any new names to the combo box.
                        HandleUpdateStatus(jsonObj);
                        HandleMachineStatus(jsonObj);
                        break;
                    case "StartSortProcess":
                        JToken clientName = jsonObj["clientName"];
                        // The JToken is turned into text inside the prompt, so a missing
                        // clientName leaves that part blank.
                        DialogTools.ShowPromptDialog("环线 "+ clientName + " 开班成功");
                        break;
                    case "RenewTrashSlot":
                        // The dialog is WPF and this runs on the network thread.
                        this.Dispatcher.BeginInvoke(new Action(TableTrashSlotsInfo.Instance.renewTrashSlotResult));
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("JsonMessageHandler", "Catch an exception : " + ex.Message);
            }
        }
        public void UpdateOtherThreadUI(UIElement element, object Id, object value, string key)
        {
            if (!this.CheckAccess())
            {
                // Re-enters this method on the UI thread through updateTask, then waits for it to
                // finish. Only key picks the work; the other arguments are just carried along.
                this.Dispatcher.Invoke(updateTask, new object[] { element, Id, value, key });
            }
            else
            {
                switch (key)
                {
                    case "UpdateClientStatus":
                        UpdateClientStatus(); break;
                    default:
                        break;
                }
            }
        }

            private void DoUpdateCameraStatus(string key, object value)
        {
            if (key == null || value == null)
            {
                return;
            }
            var objValue = value as JObject;
            if (objValue == null)
            {
                return;
            }
                if (key.Equals("ClientStatus"))
            {
                string sName = "";
                string ip = "";
                // Each property value of ClientStatus is one server entry. A value that is not an
                // object throws here, and HandleUpdateStatus logs it.
                foreach (var subObj in objValue.Values())
                {
                    var jobjSub = (JObject)subObj;
                    sName = JsonContentTools.Instance.GetElement("ServerName", jobjSub);
                    ip = JsonContentTools.Instance.GetElement("IP", jobjSub);
                    string port = JsonContentTools.Instance.GetElement("Port", jobjSub);
                    string status = JsonContentTools.Instance.GetElement("Status", jobjSub);
                    // Filled on the network thread, read on the UI thread.
                    lock (clientStatus)
                    {
                        // Entries are merged by ServerName. If two entries are both named "A", the
                        // second overwrites the values the first one stored.
                        if (clientStatus.ContainsKey(sName) == false)
                        {
                            clientStatus.Add(sName, new ServerStatus(sName, ip, port, status));
                        }
                        else
                        {
                            clientStatus[sName].SetStatusValue(sName, ip, port, status);
                        }
                    }

                }
                    }
        }

        private void HandleUpdateStatus( JObject jsonObj)
        {
            try
            {
                var jData = JsonContentTools.Instance.GetObjectElement("ClientStatus", jsonObj);
                DoUpdateCameraStatus("ClientStatus", jData);
            }
            catch (Exception ex)
            {
            Logger.LogError("UpdateOtherThreadUI", ex.Message);
            }
        }


        private void UpdateClientStatus()
        {
            // The lock is held while panel rows are created or updated, so the network thread
            // waits until the whole table has been drawn.
            lock (clientStatus)
            {
                foreach (var item in clientStatus.Values)
                {
                    if (item != null)
                    {
                        UpdateControlStatus(item.ServerName, item.IP, item.Port, item.Status);
                    }
                }
            }
        }
        public void UpdateControlStatus(string name, string ip, string port, bool status)
        {
            PanelItemStatus psi = GetStatusItem(name);
            psi.SetItemValue(name, ip, port, status);
        }
        private void ServerTimeTickEventHandler(object sender, EargsTimeTick args)
        {
            // PBoxShow marshals by itself. The client-status refresh goes through
            // UpdateOtherThreadUI because it touches GridControl.
            UpdateStatusLabels();
            UpdateOtherThreadUI(null, null, null, "UpdateClientStatus");
        }
 
        private void UpdateStatusLabels()
        {
            // The database icon is set green on every tick, whatever the state.
            PBoxShow(DatabaseStatus, "green");
            if (NetClientManager.Instance.IsConnected)
            {
                PBoxShow(ServerRunStatus, "green");
            }
            else
            {
                PBoxShow(ServerRunStatus, "red");
            }
        }

        private void HandleMachineStatus(JObject jsonObj)
        {
            try
            {
                var jData = JsonContentTools.Instance.GetObjectElement("ClientStatus", jsonObj);
                DoUpdateClientStatus(jData);
            }
            catch (Exception ex)
            {
            Logger.LogError("UpdateOtherThreadUI", ex.Message);
            }
        }
        private void DoUpdateClientStatus(object value)
        {
            var objValue = value as JObject;
            if (objValue == null)
            {
                return;
            }
            string serverName = "";
            string ip = "";
            foreach (var subObj in objValue.Values())
            {
                var jobjSub = (JObject)subObj;
                serverName = JsonContentTools.Instance.GetElement("ServerName", jobjSub);
                ip = JsonContentTools.Instance.GetElement("IP", jobjSub);
                string port = JsonContentTools.Instance.GetElement("Port", jobjSub);
                string status = JsonContentTools.Instance.GetElement("Status", jobjSub);
                // Two fixed server names are never offered as shift targets.
                if (!nameList.Contains(serverName) && !serverName.Equals("韵达服务器") && !serverName.Equals("Zenlalin Server")) 
                {
                    nameList.Add(serverName);
                    // Invoke is synchronous, and that matters: serverName and ip are declared
                    // outside the loop, so the lambda must run before the next iteration
                    // overwrites them. Each new name also resets the selection to the first entry.
                    this.Dispatcher.Invoke(() =>
                    {
                        categoryViewModel.Categorys.Add(new CategoryInfo(serverName, ip));
                        comboType.SelectedIndex = 0;
                    });
                }
            }

        }
        public void UpdateTextBox(System.Windows.Controls.TextBox tb, string value)
        {
            if (tb == null) { return; }
            // Calls from another thread re-enter this method on the UI thread through
            // delUpdateTextBox and wait for it.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(delUpdateTextBox, new object[] { tb, value });
            }
            else
            {
                tb.Text = value;
            }
        }
        private void PBoxShow(Image pbox, string imageKey)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(delPBoxShow, new object[] { pbox, imageKey });
            }
            else
            {
                // Any key other than green or red falls back to the gray icon.
                BitmapImage image = bitmapGray;
                switch (imageKey)
                {
                    case "green":
                        image = bitmapGreen;
                        break;
                    case "red":
                        image = bitmapRed;
                        break;
                    case "gray":
                        image = bitmapGray;
                        break;
                }
                pbox.Source = image;
            }
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // The SecureString is copied to an unmanaged BSTR, read into a managed string, and
            // then ZeroFreeBSTR clears and frees the unmanaged copy.
            IntPtr valuePtr = Marshal.SecureStringToBSTR(TxtStartKey.SecurePassword);


             userPwd = Marshal.PtrToStringBSTR(valuePtr);
            Marshal.ZeroFreeBSTR(valuePtr);
            // An empty entry stops here without clearing the box.
            if(userPwd == string.Empty)
            {
                DialogTools.ShowPromptDialog("密码输入不可为空！");
                return;
            }
            // The password is a setting of App.config, StartShiftPassword.
            if (userPwd.Equals(System.Configuration.ConfigurationManager.AppSettings["StartShiftPassword"]))
            {
                if (comboType.SelectedValue == null)
                {
                    DialogTools.ShowPromptDialog("请先选择环线！");
                    return;
                }
                 // The combo text is sent as the name and the selected value as the IP, matching
                 // how CategoryInfo entries are built.
                 string startClientName = comboType.Text;
                 string startClientIp = comboType.SelectedValue.ToString();

                var transFormObj = new JObject();
                transFormObj["ServiceName"] = "StartSortProcess";
                transFormObj["clientIp"] = startClientIp;
                transFormObj["clientName"] = startClientName;
                // Formatting.None yields a single line such as
                // {"ServiceName":"StartSortProcess","clientIp":"…","clientName":"…"}. A message
                // carrying the same ServiceName is what JsonMessageHandler shows as the success
                // prompt.
                string transFormJson = transFormObj.ToString(Newtonsoft.Json.Formatting.None);

                NetClientManager.Instance.CommitResponse(transFormJson, false);
                // The box is cleared after both a sent request and a wrong password.
                TxtStartKey.Clear();
            }
            else
            {
                DialogTools.ShowPromptDialog("密码输入错误");
                TxtStartKey.Clear();
            }
        }

        private void comboType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }
    }
}
