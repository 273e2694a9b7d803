/*
 * Keeps one process-wide registry of user controls under string keys, so views can check for,
 * fetch and drop controls that were created earlier. The first control added under a key stays
 * until RemoveControl, ShutDown or SetMapNull removes it.
 */
using CalraNor.Common.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace CalraNor.Views.Common
{
    public class WindowManager
    {
        private static WindowManager instance = null;

        Dictionary<string, UserControl> panelsDict = new Dictionary<string, UserControl>();

        // 单例模式
        private WindowManager()
        {
        }

        // 返回单例对象
        public static WindowManager Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new WindowManager();
                }

                return instance;
            }
        }

        public void Init()
        {

        }

        // 窗口关闭时释放资源
        public void ShutDown()
        {
            // Keys in this array survive ShutDown, and every other entry is removed.
            string[] objNameWarrantList = { "None-Remove" }; //类型集合(不移除None的对象)
            // The keys are copied first because removing entries while enumerating the live Keys
            // collection would throw InvalidOperationException.
            string[] objNameList = panelsDict.Keys.ToArray(); //类型集合
            foreach (string type in objNameList)
            {
                if (!objNameWarrantList.Contains(type))
                {
                    panelsDict.Remove(type);
                }
            }
        }

        //将窗体添加到容器
        public void AddControl(string key, UserControl control)
        {
            // A duplicate key is ignored and the earlier control is kept, instead of letting
            // Dictionary.Add throw ArgumentException.
            if (panelsDict.ContainsKey(key))
            {
                return;
            }
            panelsDict.Add(key, control);
        }

        //判断窗体是否存在
        public bool IsControlExist(string key)
        {
            if (panelsDict.ContainsKey(key))
            {
                return true;
            }
            return false;
        }

        //将窗体从容器中移除
        public void RemoveControl(string key)
        {
            if (panelsDict.ContainsKey(key))
            {
                panelsDict.Remove(key);
            }
        }

        //得到已经创建的窗体
        public UserControl GetControlByName(string key)
        {
            // An unknown key yields null rather than KeyNotFoundException, so callers must check
            // the result.
            if (panelsDict.ContainsKey(key))
            {
                return panelsDict[key];
            }
            return null;
        }

        public void SetMapNull()
        {
            // Unlike ShutDown, this also drops any "None-Remove" entry.
            panelsDict.Clear();
        }

        public void ReadConfiguration()
        {
            string location = "WindowManage.ReadConfguration";

            try
            {
                
            }
            catch (Exception e)
            {
                Logger.LogError(location, "【WindowManage】： Read Configuration Failed : Exception : " + e.Message);
            }
        }
    }
}
