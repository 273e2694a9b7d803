/*
 * Static helpers that look up, count, start and kill operating-system processes through
 * System.Diagnostics.Process. Failures are caught, written to debug output and turned into a null,
 * false or zero return, so callers never see the cause. Lookups by name take the name as Process
 * reports it, with no path or .exe. The PID lookup and the running check also retry with the
 * .vshost suffix when the plain name finds nothing.
 */
using System;
using System.Diagnostics;

namespace CalraNor.Common
{
    /// <summary>
    /// 进程方法类
    /// </summary>
    public class ProcMthd
    {
        /// <summary>
        /// 通过进程名称获取进程ID
        /// </summary>
        /// <param name="pName">进程名称</param>
        /// <returns>成功返回进程PID，失败返回null</returns>
        /// 使用方法如下：
        /// int[] PId = ProcMthd.GetPIdByName("procname");
        public static int[] GetPIdByName(string pName)
        {
            try
            {
                // 获取指定的进程名
                var processeslist = Process.GetProcessesByName(pName);
                // The .vshost retry happens only when the result is empty; if the plain name
                // matches anything, .vshost processes are not added.
                if (processeslist == null || processeslist.Length == 0)
                {
                    //判断vshost进程是否存在，工程调试
                    processeslist = Process.GetProcessesByName(pName + ".vshost");
                    // No match under either name gives null rather than an empty array, so callers
                    // must check for null.
                    if (processeslist == null || processeslist.Length == 0)
                        return null;
                }

                // PIDs keep the order GetProcessesByName returned; two matches give a two-element
                // array.
                int[] pId = new int[processeslist.Length];
                for (var i = 0; i < processeslist.Length; i++)
                {
                    var process = processeslist[i];
                    pId[i] = process.Id;
                }

                return pId;
            }
            catch (Exception ex)
            {
                // Debug.WriteLine runs only in builds where the DEBUG symbol is defined, so
                // release builds drop these messages.
                Debug.WriteLine("Exception Source:" + ex.Source + ";Message:" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 通过进程名称判断指定进程是否已运行
        /// </summary>
        /// <param name="pName">进程名称</param>
        /// <returns>成功返回true，失败返回false</returns>
        /// 使用方法如下：
        /// bool IsRunning = ProcMthd.HasProcessByName("procname");
        public static bool HasProcessByName(string pName)
        {
            // Uses the same two-name lookup as GetPIdByName but only reports whether anything
            // matched.
            try
            {
                // 获取指定的进程名
                var processeslist = Process.GetProcessesByName(pName);
                if (processeslist == null || processeslist.Length == 0)
                {
                    //判断vshost进程是否存在，工程调试
                    processeslist = Process.GetProcessesByName(pName + ".vshost");
                    if (processeslist == null || processeslist.Length == 0)
                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception Source:" + ex.Source + ";Message:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 通过进程名称获取指定进程数量
        /// </summary>
        /// <param name="pName">进程名称</param>
        /// <returns>成功返回进程数量，失败或无该进程返回0</returns>
        /// 使用方法如下：
        /// int Num = ProcMthd.GetProcessNum("procname");
        public static int GetProcessNum(string pName)
        {
            try
            {
                // 获取指定的进程名
                var processeslist = Process.GetProcessesByName(pName);
                // Unlike the lookups above, this makes no .vshost retry, so a process found only
                // under that suffix counts as 0.
                if (processeslist != null)
                {
                    return processeslist.Length;
                }

                return 0;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception Source:" + ex.Source + ";Message:" + ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// 启动指定进程
        /// </summary>
        /// <param name="proc">进程变量</param>
        /// <returns>成功返回true，失败返回false</returns>
        ///使用方法如下：
        /// Process proc = new Process();
        //            proc.StartInfo.FileName = "C:\\Program1\\Program1.exe";//进程路径
        //            if(ProcMthd.StartProcess(ref proc))
        public static bool StartProcess(ref Process proc)
        {
            try
            {
                // Start returns false when no new process is created, for example when an existing
                // process is reused, and this is reported the same way as a failure.
                if (proc.Start())
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception Source:" + ex.Source + ";Message:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 通过名称启动指定进程(一个名称可以启动多个进程)
        /// </summary>
        /// <param name="pName">进程名称或文件名</param>
        /// <returns>成功返回true，失败返回false</returns>
        ///使用方法如下：
        /// if(ProcMthd.StartProcessByName("C:\\Program1\\Program1.exe"))
        public static bool StartProcessByName(string pName)
        {
            Process proc = new Process();
            // StartInfo otherwise keeps its defaults, so no arguments or working directory are
            // passed.
            proc.StartInfo.FileName = pName; //进程路径
            // The started process runs on; only this handle to it is released.
            bool started = StartProcess(ref proc);
            proc.Dispose();
            return started;
        }

        /// <summary>
        /// 杀掉进程
        /// </summary>
        /// <param name="proc">进程变量</param>
        /// <returns>成功返回true，失败返回false</returns>
        /// 使用方法如下：
        /// ProcMthd.KillProcess(ref proc);
        public static bool KillProcess(ref Process proc)
        {
            try
            {
                // Kill requests termination and returns without waiting for the exit, so true
                // means the request was made, not that the process has ended.
                proc.Kill();
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception Source:" + ex.Source + ";Message:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 杀掉进程（可能会影响系统的其他进程，比如SecondDisplay和Simba高像素）
        /// </summary>
        /// <param name="pName">进程名称</param>
        /// <returns>成功返回true，失败返回false</returns>
        /// 使用方法如下：
        /// ProcMthd.KillProcessByName("procname");
        public static bool KillProcessByName(string pName)
        {
            try
            {
                Process[] processeslist = Process.GetProcessesByName(pName);
                // Having no running process with this name counts as success, so true can mean
                // nothing was killed.
                if (processeslist == null || processeslist.Length == 0)
                {
                    return true;
                }

                foreach (var item in processeslist)
                {
                    // A failed Kill jumps to the catch and returns false. Earlier matches are
                    // already killed and later ones are left untouched.
                    item.Kill();
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception Source:" + ex.Source + ";Message:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 通过进程pid杀死相应的进程
        /// </summary>
        /// <param name="pId"></param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool KillProcessById(int pId)
        {
            try
            {
                // A PID with no running process makes GetProcessById throw, which is reported as
                // false.
                Process p = Process.GetProcessById(pId);
                p.Kill();
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception Source:" + ex.Source + ";Message:" + ex.Message);
                return false;
            }
        }
    }
}
