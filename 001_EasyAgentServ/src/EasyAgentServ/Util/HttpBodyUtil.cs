/*
 * Turns an incoming TouchSocket HTTP request body into a JObject after checking the API type
 * against ClientUtil.config.apiAuth. When config.isEncrypted is 1 the body is parsed as plain
 * JSON; otherwise it is URL-decoded, DES-decrypted with the company key and iv, and then parsed.
 * ClientUtil.config must be set first. GetHeaders builds outgoing headers from ClientUtil.token.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using TouchSocket.Http;

namespace EasyAgentServ.Util
{
    class HttpBodyUtil
    {
        /// <summary>
        /// 解析请求 获取body 转成实体
        /// </summary>
        public static bool TryParse(HttpContextEventArgs e,string apiType,out JObject obj,out string des)
        {
            try
            {
                // Rejects the request before the body is read when apiType is not found in
                // apiAuth.
                if (!ClientUtil.config.apiAuth.Contains(apiType))
                {
                    obj = null;
                    des = "接口权限不足";
                    return false;
                }
                string body = e.Context.Request.GetBody();
                if (string.IsNullOrEmpty(body))
                {
                    obj = null;
                    des = "请求数据为空";
                    return false;
                }

                // A value of 1 means the body is parsed directly; any other value sends it through
                // decryption.
                if (ClientUtil.config.isEncrypted == 1)
                {
                    des = "接收数据成功";
                    obj = JObject.Parse(body);
                    return true;
                }
                else
                {
                    // Percent-escapes are decoded before the Base64 text reaches Decrypt.
                    string tmp = DesEncryption.Decrypt(WebUtility.UrlDecode(body), ClientUtil.config.companyCommKey, ClientUtil.config.companyCommIv);
                    // Empty covers both a failed decryption and empty plaintext, since Decrypt
                    // returns "" for each.
                    if (string.IsNullOrEmpty(tmp))
                    {
                        obj = null;
                        des = "数据错误";
                        return false;
                    }
                    Console.WriteLine("解密后原始字符串：" + tmp);
                    des = "解密数据成功";
                    obj = JObject.Parse(tmp);
                    return true;
                }
            }
            catch (Exception ex)
            {
                obj = null;
                // A null config or non-object JSON from JObject.Parse also lands here, with the
                // exception message in des.
                des = "数据解密异常，" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 接口头补充
        /// </summary>
        public static Dictionary<string, string> GetHeaders()
        {
            var headers = new Dictionary<string, string>();
            headers.Add("source", "2");
            // The token is whatever was last stored in ClientUtil.token, and may be null if none
            // was set.
            headers.Add("token", ClientUtil.token);

            return headers;
        }
    }
}
