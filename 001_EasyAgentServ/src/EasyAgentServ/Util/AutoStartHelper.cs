using IWshRuntimeLibrary;
using System;
using System.IO;
using System.Windows.Forms;

namespace EasyAgentServ.Util
{
    /// <summary>
    /// 开机自启：启动文件夹中的程序快捷方式
    /// </summary>
    public class AutoStartHelper
    {
        private static string ShortcutPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup),
                Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".lnk");
        }

        public static bool GetMeAutoStart()
        {
            return System.IO.File.Exists(ShortcutPath());
        }

        public static void SetMeAutoStart(bool onOff)
        {
            string path = ShortcutPath();
            if (!onOff)
            {
                if (System.IO.File.Exists(path)) System.IO.File.Delete(path);
                return;
            }
            var shell = new WshShell();
            var shortcut = (IWshShortcut)shell.CreateShortcut(path);
            shortcut.TargetPath = Application.ExecutablePath;
            shortcut.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            shortcut.Description = "ES代理服务插件";
            shortcut.Save();
        }
    }
}
