using Newtonsoft.Json.Linq;
using TaldaZo.Util;
using System;
using System.Net;

namespace TaldaZo.Module
{
    public class EsHelper
    {
        /// <summary>
        /// 实名登记链接：config.ini 的 esUrl 加上 URL 编码的数据
        /// </summary>
        public static string make(JObject json)
        {
            var baseUrl = new IniFileUtil(AppDomain.CurrentDomain.BaseDirectory + "config.ini").IniReadValue("config", "esUrl");
            if (string.IsNullOrEmpty(baseUrl)) baseUrl = DbzApiHelper.host() + "/es/realName?data=";
            return baseUrl + WebUtility.UrlEncode(json.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
