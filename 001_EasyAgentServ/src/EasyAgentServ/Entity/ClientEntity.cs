/*
 * Builds the JSON bodies this service answers HTTP requests with, and declares the shapes of
 * request results and of the agent's configuration. Success and Error each build a JObject of code
 * and msg. Success may also add a data field, and both send the reply through the TouchSocket
 * response with Answer. Data is DES-encrypted with companyCommKey and companyCommIv from the
 * shared ClientUtil.config, so that config must be loaded before any helper here runs. PushInfo
 * makes the same encryption choice for outgoing push messages.
 */
using EasyAgentServ.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using TouchSocket.Http;
using System.Net;
using Newtonsoft.Json.Serialization;

namespace EasyAgentServ.Entity
{
    /// <summary>
    /// Holds only static helpers with no state of their own; every setting is read from
    /// ClientUtil.config at call time.
    /// </summary>
    class MyRespResult
    {
        /// <summary>
        /// 根据参数发送成功客户端请求
        /// </summary>
        /// <param name="code">响应状态码</param>
        /// <param name="msg">响应消息</param>
        /// <param name="data">响应数据</param>
        public static void Success(HttpContextEventArgs e , int code, string msg, object? data=null)
        {
            // Keys go in the order code, msg, then data, so Success(e, 200, "ok") answers
            // {"code":200,"msg":"ok"} with no data key at all.
            JObject jb = new JObject();
            jb.Add("code", code);
            jb.Add("msg", msg);

            // Only string, JObject and JArray data are written; any other type is skipped silently
            // and the reply carries just code and msg.
            if (data != null)
            {
               if(data is string)
                {
                    // An isEncrypted value of 1 adds the data unchanged; any other value sends it
                    // encrypted.
                    if (ClientUtil.config.isEncrypted == 1)
                    {
                        jb.Add("data", (string)data);
                    }
                    else
                    {
                        string jsonStr = DesEncryption.Encrypt((string)data, ClientUtil.config.companyCommKey, ClientUtil.config.companyCommIv);
                        // The cipher text is URL-encoded after encryption, so a receiver must
                        // URL-decode it first and then decrypt with the same key and IV.
                        var jsonStr2 = WebUtility.UrlEncode(jsonStr);
                        jb.Add("data", jsonStr2);
                    }
                    
                }
                if(data is JObject)
                {
                    if (ClientUtil.config.isEncrypted == 1)
                    {
                        jb.Add("data", (JObject)data);
                    }
                    else
                    {
                        string jsonStr = DesEncryption.Encrypt(((JObject)data).ToString(Formatting.None), ClientUtil.config.companyCommKey, ClientUtil.config.companyCommIv);
                        var jsonStr2 = WebUtility.UrlEncode(jsonStr);
                        jb.Add("data", jsonStr2);
                    }
                    
                }
                if(data is JArray)
                {
                    if (ClientUtil.config.isEncrypted == 1)
                    {
                        jb.Add("data", (JArray)data);
                    }
                    else
                    {
                        string jsonStr = DesEncryption.Encrypt(((JArray)data).ToString(Formatting.None), ClientUtil.config.companyCommKey, ClientUtil.config.companyCommIv);
                        var jsonStr2 = WebUtility.UrlEncode(jsonStr);
                        jb.Add("data", jsonStr2);
                    }
                }
            }

            e.Context.Response.FromJson(jb.ToString(Formatting.None)).Answer();

        }

        /// <summary>
        /// Sends only code and msg; unlike Success it never adds data and never reads the
        /// encryption settings.
        /// </summary>
        public static void Error(HttpContextEventArgs e, int code, string msg)
        {
            JObject jb = new JObject();
            jb.Add("code", code);
            jb.Add("msg", msg);
            e.Context.Response.FromJson(jb.ToString(Formatting.None)).Answer();
        }

        /// <summary>
        /// 推送消息格式化打印
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string PushInfo(JObject data)
        {
            // Follows the same isEncrypted rule as Success, but returns the cipher text to the
            // caller without URL encoding instead of writing it to an HTTP response.
            if (ClientUtil.config.isEncrypted == 1)
            {
                return data.ToString(Formatting.None);
            }
            else
            {
                return DesEncryption.Encrypt(data.ToString(Formatting.None), ClientUtil.config.companyCommKey, ClientUtil.config.companyCommIv);
            }
        }
    }

    /// <summary>
    /// 请求结果
    /// </summary>
    public class RespResult<T>
    {
        /// <summary>
        /// -1: token过期/更新失败
        /// 0:请求失败
        /// 1:请求成功
        /// </summary>
        public int state { get; set; }
        public bool success { get; set; }
        public string des { get; set; }
        public T data { get; set; }
    }

    /// <summary>
    /// Shape of ClientUtil.config; the helpers above read isEncrypted, companyCommKey and
    /// companyCommIv from it.
    /// </summary>
    public class ConfigInfo
    {
        public int id { get; set; }
        public string barCode { get; set; }
        public string barMac { get; set; }
        public int barStatus { get; set; }
        public string barAccount { get; set; }
        public string barPassword { get; set; }
        public int isEncrypted { get; set; }
        public int uniacid { get; set; }
        public int gid { get; set; }
        public string netbarName { get; set; }

        public int localPort { get; set; }
        public string rabbitMqHost { get; set; }
        public string apiHost { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is not null when no value is assigned.
        /// </summary>
        public List<string> apiAuth { get; set; } = new();
        public string companyId { get; set; }

        public string companyName { get; set; }
        public string companyToken { get; set; }
        public string companyApiHost { get; set; }
        public string companyCommKey { get; set; }
        public string companyCommIv { get; set; }
        public long createTime { get; set; }
        public long updateTime { get; set; }
        public long heartBeatTime { get; set; }
        public int outLogsStatus { get; set; }
        /// <summary>
        /// 是否开启日志打印
        /// </summary>
        public bool devMode { get; set; }
        /// <summary>
        /// 0: 无需更新, 1: 强制更新 ,2:非强制更新(跌倒更新）
        /// </summary>
        public int updateStatus { get; set; }


    }
}
