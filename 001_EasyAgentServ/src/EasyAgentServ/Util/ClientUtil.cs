/*
 * Keeps process-wide static client state that other utilities read directly, such as config for
 * request checks and token for outgoing headers. barCode is not cached: each get and set goes
 * straight to the "barCode" key of the "config" section in config.ini. The other members hold
 * values only in memory for the life of the process.
 */
using EasyAgentServ.Entity;
using System;

namespace EasyAgentServ.Util
{
    public class ClientUtil
    {
        /// <summary>
        /// The path is the application base directory plus "config.ini", fixed once when the class
        /// is first touched.
        /// </summary>
        static IniFileUtil ini = new IniFileUtil(AppDomain.CurrentDomain.BaseDirectory+ "config.ini");

        /// <summary>
        /// 唯一识别串
        /// </summary>
        public static String barCode
        {
            get
            {
                // The file is re-read on every get, so edits made to config.ini while running are
                // seen immediately.
                var tmp = ini.IniReadValue("config", "barCode");
                if (!string.IsNullOrEmpty(tmp))
                {
                    return tmp;
                }
                // A missing or empty key yields "" rather than null, so callers need no null
                // check.
                return "";
              
            }
            set
            {
                // Each assignment writes through to the file at once.
                ini.IniWriteValue("config", "barCode", value);
            }
        }

        /// <summary>
        /// 配置信息
        /// </summary>
        public static ConfigInfo config { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public static int userId { get; set; }

        /// <summary>
        /// 令牌
        /// </summary>
        public static string token { get; set; }

        /// <summary>
        /// 首单充值额度
        /// </summary>
        public static int firstchargeminimoney { get; set; }
        /// <summary>
        /// 充值额度
        /// </summary>
        public static int chargeminimoney { get; set; }

        /// <summary>
        /// 王单服务地址
        /// </summary>
        public static string wdUrl = "http://127.0.0.1:37758/dbz";

        /// <summary>
        /// DES加密密钥
        /// </summary>
        public static string wdKey = "KEY_HERE";

        /// <summary>
        /// DES加密向量
        /// </summary>
        public static string wdIv = "IV__HERE";
    }
}
