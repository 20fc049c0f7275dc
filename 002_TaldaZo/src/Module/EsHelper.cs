using Newtonsoft.Json.Linq;
using TaldaZo.Util;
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
            return ClientUtil.esUrl + WebUtility.UrlEncode(json.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
