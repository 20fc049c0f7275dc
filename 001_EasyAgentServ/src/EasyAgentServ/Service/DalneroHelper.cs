/*
 * Pushes event messages to a configured remote host and filters incoming HTTP requests for the
 * local server. sendPushInfo logs the payload, then posts it from a background task so the caller
 * returns at once. MyAuthPlug and MyDevTestPlug are TouchSocket HTTP plugins: each one inspects
 * POST requests and either answers with an error or JSON reply and stops, or passes the request on
 * with InvokeNext. Both read shared settings from ClientUtil.config: the token used for
 * signatures, the DES key and IV, and the dev-mode flag.
 */
using EasyAgentServ.Entity;
using EasyAgentServ.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Management;
using System.Net;
using System.Threading.Tasks;
using System.Timers;
using TouchSocket.Core;
using TouchSocket.Http;

namespace EasyAgentServ.Service
{
    internal class DalneroHelper
    {
        /// <summary>
        /// 消息推送
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="obj"></param>
        public static void sendPushInfo(string eventType,JObject obj)
        {
            var apiHost = ClientUtil.config.companyApiHost;
            // With no host configured the push is dropped after a log line, so nothing is sent and
            // nothing is queued for later.
            if (string.IsNullOrEmpty(apiHost))
            {
                LogUtil.WriteLog($"大吧掌消息推送[{eventType}] -> 主机地址为空");
                return;
            }
            LogUtil.WriteLog($"大吧掌消息推送[{eventType}] 消息内容：{obj.ToString(Newtonsoft.Json.Formatting.None)}");
            // The task is not awaited, so the caller gets no result and a failed post shows only
            // in the log.
            Task.Run(() =>
            {
                // The event object is wrapped by MyRespResult.PushInfo before posting; eventType
                // is used only in log lines and is not sent.
                var reqParam = MyRespResult.PushInfo(obj);
                var rs = HttpUtil.doPostJson(apiHost + "/dbz/receive", reqParam);
                // An empty reply string is logged as no response; any other reply is logged
                // verbatim, whatever its status.
                if (string.IsNullOrEmpty(rs))
                {
                    LogUtil.WriteLog($"大吧掌消息推送[{eventType}] -> 未响应");
                    return;
                }
                LogUtil.WriteLog($"大吧掌消息推送[{eventType}] -> 返回状态：{rs}");
            });
        }
    }

    /// <summary>
    /// 简要认证，认证header凭证内容
    /// </summary>
    public class MyAuthPlug : PluginBase, IHttpPlugin<IHttpSocketClient>
    {
        public  async Task OnHttpRequest(IHttpSocketClient client, HttpContextEventArgs e)
        {
            // Only POST requests are checked; other methods go straight to InvokeNext.
            if (e.Context.Request.IsPost())
            {
                var time = e.Context.Request.Headers["time"];
                var sign = e.Context.Request.Headers["sign"];

                // Both headers are required; a missing one ends the request here without calling
                // later plugins.
                if (string.IsNullOrEmpty(time) || string.IsNullOrEmpty(sign))
                {
                    MyRespResult.Error(e, -1, "认证信息为空");
                    return;
                }

                // sign must be the MD5 of time followed by companyToken, compared ignoring case.
                // For example, time "1000" with token "k" must match MD5("1000k"). This check runs
                // before the freshness check, so an unsigned stale request is reported as an
                // authentication failure.
                if (!string.Equals(SecureUtil.Md5(time+ClientUtil.config.companyToken),sign,StringComparison.OrdinalIgnoreCase))
                {
                    MyRespResult.Error(e, -1, "认证失败");
                    return;
                }

                // time is the sender's Unix time in seconds; a request more than 5 minutes off is a replay
                if (!long.TryParse(time, out long sent) || Math.Abs(velmeDex.GetCurrentTimestamp() - sent) > 300)
                {
                    MyRespResult.Error(e, -1, "认证信息已过期");
                    return;
                }
            }

            // Reached only when the POST passed all three checks or the request was not a POST.
            await e.InvokeNext();
        }
    }

    /// <summary>
    /// 开发环境调试接口
    /// </summary>
    class MyDevTestPlug : PluginBase, IHttpPlugin<IHttpSocketClient>
    {
        public async Task OnHttpRequest(IHttpSocketClient client, HttpContextEventArgs e)
        {
            // Both test endpoints exist only in dev mode and only for POST; otherwise the request
            // falls through to InvokeNext.
            if (e.Context.Request.IsPost() && ClientUtil.config.devMode)
            {
                if (e.Context.Request.UrlEquals("/api/dev/test/jiami"))
                {
                    var json = e.Context.Request.GetBody();
                    if (string.IsNullOrEmpty(json))
                    {
                        MyRespResult.Error(e, -1, "请求体数据为空");
                        return;
                    }

                    // The raw body text is DES-encrypted with the configured key and IV; an empty
                    // result is treated as failure.
                    var str = DesEncryption.Encrypt(json, ClientUtil.config.companyCommKey, ClientUtil.config.companyCommIv);
                    if (string.IsNullOrEmpty(str))
                    {
                        MyRespResult.Error(e, -1, "加密失败");
                        return;
                    }

                    // The ciphertext is URL-encoded so the value can go into a query string or
                    // form field unchanged.
                    var respObj = new JObject
                    {
                        { "code", 0 },
                        { "msg", "请求成功" },
                        { "data", System.Net.WebUtility.UrlEncode(str) }
                    };

                    e.Context.Response.FromJson(respObj.ToString(Newtonsoft.Json.Formatting.None)).Answer();
                    return;
                }


                if (e.Context.Request.UrlEquals("/api/dev/test/jiemi"))
                {
                    var base64Str = e.Context.Request.GetBody();
                    if (string.IsNullOrEmpty(base64Str))
                    {
                        MyRespResult.Error(e, -1, "请求体数据为空");
                        return;
                    }
                    // This reverses the encrypt endpoint: the body is URL-decoded first, then
                    // DES-decrypted with the same key and IV.
                    var str = DesEncryption.Decrypt(System.Net.WebUtility.UrlDecode(base64Str), ClientUtil.config.companyCommKey, ClientUtil.config.companyCommIv);
                    if (string.IsNullOrEmpty(str))
                    {
                        MyRespResult.Error(e, -1, "解密失败");
                        return;
                    }

                    // The plaintext is parsed as JSON and embedded as an object, so decrypted text
                    // that is not JSON makes JToken.Parse throw instead of giving an error reply.
                    var respObj = new JObject
                    {
                        { "code", 0 },
                        { "msg", "请求成功" },
                        { "data", JToken.Parse(str) }
                    };

                    e.Context.Response.FromJson(respObj.ToString(Newtonsoft.Json.Formatting.None)).Answer();
                    return;
                }
            }

            await e.InvokeNext();
        }
    }
}
