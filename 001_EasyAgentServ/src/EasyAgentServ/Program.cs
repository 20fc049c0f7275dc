/*
 * Starts the Windows Forms client with at most one running copy, checked through a named kernel
 * event. Unhandled exceptions on both the UI thread and other threads are sent to LogUtil. With no
 * stored ClientUtil.barCode it opens the settings form. Otherwise it sends the bar code and
 * velmeDex.getMac() to a remote service, decrypts the returned data into ClientUtil.config, and
 * only then runs the main form. Every failure before that shows a message box and ends Main.
 */
using EasyAgentServ.Entity;
using EasyAgentServ.Util;
using EasyAgentServ.View;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
namespace EasyAgentServ
{
    static class Program
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr OpenEvent(uint dwDesiredAccess, bool bInheritHandle, string lpName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [STAThread]
        static void Main()
        {
            // CatchException sends UI-thread exceptions to the ThreadException handler below
            // rather than ending the process, and it must be set before any form is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            // True when another process already created the named event; Main then falls through
            // and exits without showing any window.
            bool isRunning = RunningInstance();
            if (!isRunning)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // An empty bar code means there is no configuration yet, so the settings form
                // opens and no request is sent.
                if (string.IsNullOrEmpty(ClientUtil.barCode))
                {
                    Application.Run(new Frm_Set());
                }
                else
                {
                    string result = HttpUtil.doGet("https://agent.example/EasyAgent/getBarInfo?barCode=" + ClientUtil.barCode + "&barMac=" + velmeDex.getMac());
                    // An empty reply is treated as a failed connection, and Main returns after the
                    // message.
                    if (string.IsNullOrEmpty(result))
                        MessageBox.Show("授权状态::连接验证服务器失败，请稍后尝试！", "提示");
                    else
                    {
                        RespResult<string> resp = Newtonsoft.Json.JsonConvert.DeserializeObject<RespResult<string>>(result);
                        // resp.des holds the service's reason text, which is shown as is.
                        if (!resp.success)
                            MessageBox.Show("授权状态::" + resp.des, "提示");
                        else
                        {
                            // The decrypted text is JSON for ConfigInfo, and it is assigned before
                            // Frm_Main is constructed.
                            string r = DesEncryption.Decrypt(resp.data, "SK_PLACE", "SI_PLACE");
                            Console.WriteLine("授权状态::解密完成");
                            ClientUtil.config = Newtonsoft.Json.JsonConvert.DeserializeObject<ConfigInfo>(r);
                            Application.Run(new Frm_Main());
                        }

                    }

                }
            }


        }
        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            string text = "";
            if (e.Exception != null)
            {
                // Records the time, the exception type, the message and the stack trace.
                text = $"出现应用程序未处理的异常：" + DateTime.Now.ToString() + "\r\n" + $"异常类型：{e.Exception.GetType().Name}\r\n异常消息：{e.Exception.Message}\r\n异常信息：{e.Exception.StackTrace}\r\n";
            }
            else
            {
                text = $"应用程序线程错误:{e}";
            }
            LogUtil.WriteLog("【Application】:" + text, e.Exception);
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // If the thrown object is not an Exception, the cast yields null and nothing is
            // logged.
            Exception objExp = e.ExceptionObject as Exception;
            string message = "出现应用程序未处理的异常：" + DateTime.Now.ToString() + "\r\n";
            string str = objExp != null
                ? $"{message}Application UnhandledException:{objExp.Message};\n\r堆栈信息:{objExp.StackTrace}"
                : $"Application UnhandledError:{e}";
            if (null != objExp)
            {
                LogUtil.WriteLog("【Application】:" + str, objExp);
            }
        }
        /// <summary>
        /// 判断程序是否已经启动，如果已经启动则返回真
        /// </summary>
        private static bool RunningInstance()
        {
            // Joins a fixed prefix with the namespace, so every launch of this program checks the
            // same name.
            string eventName = "ExampleTechWith" + typeof(Program).Namespace;
            const uint EVENT_ALL_ACCESS = 0x1F0003;
            IntPtr handle = OpenEvent(EVENT_ALL_ACCESS, false, eventName);
            // 如果事件存在，说明已经有一个实例在运行  
            if (handle != IntPtr.Zero)
            {
                // A non-zero handle means the event already exists.
                return true;
            }

            // 创建一个新的事件  
            CreateEvent(IntPtr.Zero, false, false, eventName);
            return false;
        }
    }

}
