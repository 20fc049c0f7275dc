using System;

namespace TaldaZo.Util
{
    /// <summary>
    /// 客户端实例帮助类
    /// </summary>
    public class ClientUtil
    {
        /// <summary>
        /// Every setting is read from and written to config.ini in the application's base
        /// directory, so all properties share this one file and the "config" section.
        /// </summary>
        private static IniFileUtil ini =
            new IniFileUtil(AppDomain.CurrentDomain.BaseDirectory + "config.ini");

        public static int clientType
        {
            get
            {

                // A missing or non-numeric value falls back to 0 rather than throwing.
                if (int.TryParse(ini.IniReadValue("config", "clientType"), out int value))
                {
                    return value;
                }

                return 0;
            }
            set
            {
                ini.IniWriteValue("config", "clientType", value.ToString());
            }
        }

        public static string uniacid
        {
            get
            {
                // The key is read twice, once to test and once to return; an empty or missing
                // entry yields string.Empty.
                if (!string.IsNullOrEmpty(ini.IniReadValue("config", "uniacid")))
                {
                    return ini.IniReadValue("config", "uniacid");
                }

                return string.Empty;
            }
            set
            {
                ini.IniWriteValue("config", "uniacid", value);
            }
        }


        public static string gid
        {
            get
            {
                if (!string.IsNullOrEmpty(ini.IniReadValue("config", "gid")))
                {
                    return ini.IniReadValue("config", "gid");
                }

                return string.Empty;
            }
            set
            {
                ini.IniWriteValue("config", "gid", value);
            }
        }

        public static string netbarName
        {
            get
            {
                // Unlike the other string settings this one has no fallback and returns whatever
                // the reader gives for a missing key.
                return ini.IniReadValue("config", "netbarName");
            }
            set
            {
                ini.IniWriteValue("config", "netbarName", value);
            }

        }


        public static int tipsTime
        {
            get
            {
                if (int.TryParse(ini.IniReadValue("config", "tipsTime"), out int value))
                {
                    // Values below 5, including zero and negatives, are raised to 5, so the result
                    // is never under 5; for example a stored 2 reads as 5.
                    if (value < 5)
                    {
                        value = 5;
                    }
                    return value;
                }
                // An unparsable or missing value also gives 5, matching the lower bound.
                return 5;
            }
            set
            {
                ini.IniWriteValue("config", "tipsTime", value.ToString());
            }
        }

        /// <summary>
        /// Read-only here; the port can only be changed by editing the file, and 7899 is used when
        /// the entry is absent or not a number.
        /// </summary>
        public static int httpPort
        {
            get
            {
                if (int.TryParse(ini.IniReadValue("config", "httpPort"), out int value))
                {

                    return value;
                }
                return 7899;
            }
        }

        /// <summary>
        /// Read-only, like httpPort: the broker, the Redis server and the real-name link base.
        /// An absent entry means this machine (and the member server's page for esUrl).
        /// </summary>
        public static string rabbitMqUrl => ReadOr("rabbitMqUrl", "amqp://guest:guest@127.0.0.1:5672/");

        public static string redisHost => ReadOr("redisHost", "127.0.0.1:6379");

        /// <summary>The password handed to the client with a member's info (/getUserId).</summary>
        public static string defaultPassword => ReadOr("defaultPassword", "123456");

        public static string esUrl => ReadOr("esUrl", TaldaZo.Module.DbzApiHelper.host() + "/es/realName?data=");

        private static string ReadOr(string key, string fallback)
        {
            var value = ini.IniReadValue("config", key);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static bool mqEvent
        {
            get
            {

                // Only a stored 1 means true; any other number, text or a missing key reads as
                // false, and the setter writes "1" or "0" to match.
                if (int.TryParse(ini.IniReadValue("config", "mqEvent"), out int value) && value == 1)
                {
                    return true;
                }
                return false;
            }
            set
            {
                ini.IniWriteValue("config", "mqEvent", value ? "1" : "0");
            }
        }

        public static bool outMqLog
        {
            get
            {

                // Read-only flag with the same rule: only 1 counts as enabled.
                if (int.TryParse(ini.IniReadValue("config", "outMqLog"), out int value) && value == 1)
                {
                    return true;
                }
                return false;
            }
        }


        public static bool scanFollowSlaveShow
        {
            get
            {

                if (int.TryParse(ini.IniReadValue("config", "scanFollowSlaveShow"), out int value) && value == 1)
                {

                    return true;
                }
                return false;
            }
            set
            {
                ini.IniWriteValue("config", "scanFollowSlaveShow", value ? "1" : "0");
            }
        }

        public static bool giveEnable
        {
            get
            {

                if (int.TryParse(ini.IniReadValue("config", "giveEnable"), out int value) && value == 1)
                {
                    return true;
                }
                return false;
            }
            set
            {
                ini.IniWriteValue("config", "giveEnable", value ? "1" : "0");
            }
        }

        public static int importMode
        {
            get
            {

                if (int.TryParse(ini.IniReadValue("config", "importMode"), out int value))
                {
                    return value;
                }
                return 0;
            }
            set
            {
                ini.IniWriteValue("config", "importMode", value.ToString());
            }
        }

        public static string tmpCardTypeName
        {
            get
            {
                string value = ini.IniReadValue("config", "tmpCardTypeName");
                if (!string.IsNullOrEmpty(value))
                {

                    return value;
                }
                // An empty or missing name falls back to this built-in label.
                return "临时会员";

            }
            set
            {
                ini.IniWriteValue("config", "tmpCardTypeName", value);
            }
        }

        public static int userLessAmount
        {
            get
            {
                // Stored as a whole number; a missing or invalid entry reads as 0.
                if (int.TryParse(ini.IniReadValue("config", "userLessAmount"), out int value))
                {
                    return value;
                }
                return 0;
            }
            set
            {
                ini.IniWriteValue("config", "userLessAmount", value.ToString());
            }
        }

        public static int userGiveAmount
        {
            get
            {
                if (int.TryParse(ini.IniReadValue("config", "userGiveAmount"), out int value))
                {
                    return value;
                }

                return 0;
            }
            set
            {
                ini.IniWriteValue("config", "userGiveAmount", value.ToString());
            }
        }

        public static string pushUrl
        {
            get
            {
                var value = ini.IniReadValue("config", "pushUrl");
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // An unset URL stays empty instead of defaulting to an address.
                return String.Empty;
            }
            set
            {
                ini.IniWriteValue("config", "pushUrl", value);
            }
        }

        public static string bqSerUrl
        {
            get
            {
                var value = ini.IniReadValue("config", "bqSerUrl");
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // With no entry configured, the billing server is assumed to be on the local
                // machine at port 59118, given as host and port without a scheme.
                return "127.0.0.1:59118";
            }
            set
            {
                ini.IniWriteValue("config", "bqSerUrl", value);
            }
        }
    }

}
