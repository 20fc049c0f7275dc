using TaldaZo.Util;
using TaldaZo.View;
using System;
using System.Windows.Forms;

namespace TaldaZo
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (s, e) => LogUtil.WriteLog("【Application】:未处理的异常", e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (s, e) => LogUtil.WriteLog("【Application】:未处理的异常", e.ExceptionObject as Exception);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Frm_Main());
        }
    }
}
