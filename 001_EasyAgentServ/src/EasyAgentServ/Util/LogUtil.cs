using NLog;
using NLog.Config;
using NLog.Targets;
using System;

// Shared by EasyAgentServ and TaldaZo (linked into TaldaZo's project, which defines TALDAZO).
#if TALDAZO
namespace TaldaZo.Util
#else
namespace EasyAgentServ.Util
#endif
{
    /// <summary>
    /// 日志：写入程序目录下 logs 文件夹，同时输出到控制台
    /// </summary>
    public class LogUtil
    {
        private static readonly Logger logger = CreateLogger();

        private static Logger CreateLogger()
        {
            var config = new LoggingConfiguration();
            var layout = "${longdate} ${level:uppercase=true} ${message}${onexception:${newline}${exception:format=tostring}}";
            var file = new FileTarget("file")
            {
                FileName = AppDomain.CurrentDomain.BaseDirectory + "logs/${shortdate}.log",
                Layout = layout,
                Encoding = System.Text.Encoding.UTF8
            };
            config.AddRule(LogLevel.Info, LogLevel.Fatal, file);
            config.AddRule(LogLevel.Info, LogLevel.Fatal, new ConsoleTarget("console") { Layout = layout });
            return new LogFactory { Configuration = config }.GetLogger("app");
        }

        public static void WriteLog(string msg)
        {
            logger.Info(msg);
        }

        public static void WriteLog(string msg, Exception ex)
        {
            logger.Error(ex, msg);
        }
    }
}
