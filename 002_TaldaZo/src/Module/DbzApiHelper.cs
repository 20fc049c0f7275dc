using Newtonsoft.Json.Linq;
using TaldaZo.Util;
using System.Collections.Generic;

namespace TaldaZo.Module
{
    /// <summary>
    /// 会员服务接口
    /// </summary>
    public class DbzApiHelper
    {
        /// <summary>
        /// 会员服务地址（按 clientType 选择）
        /// </summary>
        public static string host()
        {
            if (ClientUtil.clientType == 1) return "http://www.member-one.example";
            if (ClientUtil.clientType == 2) return "http://api.member-two.example";
            return "http://api.member-default.example";
        }

        /// <summary>
        /// 公共参数
        /// </summary>
        public static IDictionary<string, object> parameters()
        {
            return new Dictionary<string, object>
            {
                { "uniacid", ClientUtil.uniacid },
                { "gid", ClientUtil.gid }
            };
        }

        /// <summary>
        /// 签名请求头
        /// </summary>
        public static Dictionary<string, string> headers2()
        {
            var headers = new Dictionary<string, string>();
            headers["time"] = velmeDex.GetTimeStamp(false);
            headers["sign"] = SecureUtil.Md5(headers["time"] + "SIGN_SECRET_PLACEHOLDER");
            return headers;
        }

        /// <summary>
        /// 会员查询，未响应返回 null
        /// </summary>
        public static JObject new_third_query(IDictionary<string, object> pr)
        {
            string result = HttpUtil.doPost(host() + "/member/third/query", pr, headers2());
            return string.IsNullOrEmpty(result) ? null : JObject.Parse(result);
        }
    }
}
