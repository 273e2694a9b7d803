using CalraNor.Views.Widgets;
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Tables
{
    /// <summary>
    /// A pairing of icon and name for a table action. Both are stored as given.
    /// </summary>
    public class TableAction
    {
        public string Icon { get; set; }
        public string Name { get; set; }
        public TableAction(string icon,string name) {
            this.Icon = icon;
            this.Name = name;
        }

    }

    /// <summary>
    /// Codes are compared as strings and must stay unique. The hundreds digit groups them: A1xx
    /// panel controls, A2xx user info, A3xx roles, A4xx user roles, A5xx network.
    /// </summary>
    public class TableActionConstants
    {
        /// <summary>
        /// 面板控制动作 查询按钮被点击
        /// </summary>
        public const string ACTION_PANEL_CONTROL_QUERY="A101";
        /// <summary>
        /// 面板控制动作 添加按钮被点击
        /// </summary>
        public const string ACTION_PANEL_CONTROL_ADD = "A102";
        /// <summary>
        /// 面板控制动作 清空查询条件
        /// </summary>
        public const string ACTION_PANEL_CONTROL_CLEAR = "A103";
        /// <summary>
        /// 面板控制动作 删除按钮被点击
        /// </summary>
        public const string ACTION_PANEL_CONTROL_DELETE = "A104";
        /// <summary>
        /// 面板控制动作 编辑按钮被点击
        /// </summary>
        public const string ACTION_PANEL_CONTROL_UPDATE = "A105";


        /// <summary>
        /// 面板控制动作 导入按钮被点击
        /// </summary>
        public const string ACTION_PANEL_CONTROL_IMPORT = "A106";
        /// <summary>
        /// 面板控制动作 导出按钮被点击
        /// </summary>
        public const string ACTION_PANEL_CONTROL_EXPORT = "A107";

        /// <summary>
        /// 编辑用户 编辑个人信息
        /// </summary>
        public const string ACTION_USER_INFO_UPDATE_INFO = "A201";
        /// <summary>
        /// 编辑用户 修改密码
        /// </summary>
        public const string ACTION_USER_INFO_UPDATE_PASSWORD = "A202";


        /// <summary>
        /// 设置角色 添加可访问的菜单
        /// </summary>
        public const string ACTION_ROLES_SET_MENU = "A301";
        /// <summary>
        /// 设置角色 添加可执行的动作
        /// </summary>
        public const string ACTION_ROLES_SET_ACTION = "A302";

        /// <summary>
        /// The third code in the role-setting group. It follows A302.
        /// </summary>
        public const string ACTION_ROLES_SET_MESSAGE = "A303";


        /// <summary>
        /// 给用户设置角色
        /// </summary>
        public const string ACTION_USERS_SET_ROLE = "A401";


        /// <summary>
        /// 发送文件
        /// </summary>
        public const string ACTION_NETWORK_SEND = "A501";



    }
}
