/*
 * Serves a small HTTP API for client machines as a TouchSocket plugin: GET /getUserId, GET
 * /pushLoginStatus, POST /updateEncryptAccount and POST /putLog are answered here, and every other
 * request is passed on through InvokeNext. Each answer goes through RespResult, which wraps a
 * state code (0 for success, -1 for failure), a message and optional data into one compact JSON
 * object. For /getUserId with type 1, the member record is read from a Redis entry keyed by
 * machine name, or else built from two LocalServ lookups, enriched by esRealName and
 * InsertSysData, and then written back to that entry. With type 2 the handler only waits and reads
 * that same entry. The two account helpers query DbzApiHelper and turn an empty account, a null
 * result or any exception into false.
 */
using TaldaZo.Entity;
using TaldaZo.Module;
using TaldaZo.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Http;
using TouchSocket.Sockets;

namespace TaldaZo.Service
{
    public class MyGetHttpPlug : PluginBase, IHttpPlugin<IHttpSocketClient>
    {
        /// <summary>
        /// A route is matched only on exact method and URL; a handled route writes its answer and
        /// returns before the InvokeNext at the end, so later plugins never see it.
        /// </summary>
        public async Task OnHttpRequest(IHttpSocketClient client, HttpContextEventArgs e)
        {
            if (e.Context.Request.IsGet())
            {
                if (e.Context.Request.UrlEquals("/getUserId"))
                {
                    try
                    {
                        string type = e.Context.Request.Query["type"];
                        string pcName = e.Context.Request.Query["pcName"];

                        // Both query values are required, and a missing one is answered with -1
                        // before any cache or database access.
                        if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(pcName))
                        {
                            RespResult(e, -1, "请求类型或机器名称为空");
                            return;
                        }

                        // The type is compared as text, so values such as "01" or " 1" fall into
                        // the undefined-type branch.
                        if ("1".Equals(type))
                        {
                            // The key embeds the machine name, so each machine has its own cache
                            // entry, and the type 2 branch reads the same key pattern.
                            string key = "userInfoCache-" + pcName;
                            var rs = RedisHelper.GetKeyValue(key);
                            // A cache hit is returned as stored, without any LocalServ lookup; if
                            // the stored text is not a JSON object, JObject.Parse throws and the
                            // catch answers "数据异常".
                            if (!string.IsNullOrEmpty(rs))
                            {
                                RespResult(e, 0, "读取缓存成功", JObject.Parse(rs));
                                return;
                            }
                            // The machine name is resolved to a user id first, and an empty id
                            // ends the request with -1 without writing anything to the cache.
                            string userId = LocalServ.bq_machine_query(pcName);
                            if (string.IsNullOrEmpty(userId))
                            {
                                RespResult(e, -1, "原计费未上机");
                                return;
                            }
                            var ui = LocalServ.bq_user_query(userId);
                            if (ui == null)
                            {
                                RespResult(e, -1, "会员信息为空");
                                return;
                            }
                            JObject json = new JObject();
                            json.Add("memberId", ui.userId);
                            json.Add("userName", ui.userName);
                            json.Add("userLevel", ui.levelName);
                            json.Add("userBalance", ui.balanceAmount);
                            json.Add("userAward", ui.balanceFee);
                            json.Add("pcName", pcName);
                            // The user id is passed as the encryptAccount argument, and both
                            // balances are turned into strings here, while the response JSON keeps
                            // them in their original type.
                            var esName = esRealName(ui.userName, ui.userId, ui.levelName, ui.balanceAmount.ToString(), ui.balanceFee.ToString());
                            json.Add("esRealNameUrl", esName);
                            // InsertSysData adds to this same object, and JObject.Add throws on a
                            // duplicate name, so none of its keys may already be set above.
                            json = InsertSysData(json);
                            LogUtil.WriteLog("客户端请求：机器号=" + pcName + " 返回结果=" + json.ToString(Newtonsoft.Json.Formatting.None));
                            // Only a fully successful lookup is cached, with a lifetime argument
                            // of 30; failure answers are never stored, so a retry queries
                            // LocalServ again.
                            RedisHelper.AddKeyValue(key, json.ToString(Newtonsoft.Json.Formatting.None), 30);
                            RespResult(e, 0, "查询成功", json);
                        }
                        else if ("2".Equals(type))
                        {
                            // Type 2 never queries LocalServ; it waits two seconds so that a type
                            // 1 request for the same machine can fill the cache first, and it
                            // fails if the entry is still absent.
                            await Task.Delay(2000);
                            var rs = RedisHelper.GetKeyValue("userInfoCache-" + pcName);
                            if (!string.IsNullOrEmpty(rs))
                            {
                                RespResult(e, 0, "读取缓存成功", JObject.Parse(rs));
                                return;
                            }
                            else
                            {
                                RespResult(e, -1, "读取缓存失败");
                            }
                        }
                        else
                        {
                            RespResult(e, -1, "未定义的请求类型");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception in this route is logged and answered with -1, so the
                        // client always gets a JSON reply.
                        LogUtil.WriteLog("客户机请求接口：/getUserId 异常", ex);
                        RespResult(e, -1, "数据异常");
                    }
                    // Returning here, even after an error, keeps a handled /getUserId from
                    // reaching InvokeNext.
                    return;
                }
                else if (e.Context.Request.UrlEquals("/pushLoginStatus"))
                {
                    try
                    {
                        string pcName = e.Context.Request.Query.Get("pcName");

                        if (string.IsNullOrEmpty(pcName))
                        {
                            RespResult(e, -1, "操作失败");
                            return;
                        }
                        // Each call overwrites the machine's entry with the current GetTimeStamp2
                        // value and a lifetime argument of 600.
                        RedisHelper.AddKeyValue("loginStatus-" + pcName, velmeDex.GetTimeStamp2(), 600);
                        RespResult(e, 0, "操作成功");
                    }
                    catch (Exception ex)
                    {
                        LogUtil.WriteLog("客户机请求接口：/pushLoginStatus 异常", ex);
                        RespResult(e, -1, "数据异常");
                    }
                    return;
                }
            }
            else if (e.Context.Request.IsPost())
            {
                if (e.Context.Request.UrlEquals("/updateEncryptAccount"))
                {
                    // This route always answers a fixed failure without reading the request.
                    RespResult(e, -1, "关联加密账号未启用");
                    return;
                }
                else if (e.Context.Request.UrlEquals("/putLog"))
                {
                    try
                    {
                        // pcName is optional here; a null value is simply left out of the text in
                        // the log line.
                        string pcName = e.Context.Request.Query.Get("pcName");
                        var body = e.Context.Request.GetBody();
                        // Only the body is checked, and an empty body is answered with -1 and not
                        // logged.
                        if (string.IsNullOrEmpty(body))
                        {
                            RespResult(e, -1, "日志内容为空");
                            return;
                        }
                        LogUtil.WriteLog("客户端请求：机器号=" + pcName + " 日志上报内容=" + body);
                        RespResult(e, 0, "操作成功");
                    }
                    catch (Exception ex)
                    {
                        LogUtil.WriteLog("客户机请求接口：/putLog 异常", ex);
                        RespResult(e, -1, "数据异常");
                    }
                    return;
                }
            }
            await e.InvokeNext();
        }

        internal static void RespResult(HttpContextEventArgs e, int state, string des, JToken data = null)
        {
            // The envelope holds "state", "des" and, only when data is not null, "data"; FromJson
            // sets the body and Answer sends it, so each request should call this once.
            JObject resultJson = new JObject();
            resultJson.Add("state", state);
            resultJson.Add("des", des);
            if (data != null) resultJson.Add("data", data);
            e.Context.Response.FromJson(resultJson.ToString(Newtonsoft.Json.Formatting.None)).Answer();
        }

        private JObject InsertSysData(JObject obj)
        {
            // The object is changed in place and then returned; cashierType 9, putLog true and
            // skipWxFollow 0 are fixed, and the other values come from ClientUtil statics.
            obj.Add("clientType", ClientUtil.clientType);
            obj.Add("uniacid", ClientUtil.uniacid);
            obj.Add("gid", ClientUtil.gid);
            obj.Add("cashierType", 9);
            obj.Add("password", ClientUtil.defaultPassword);
            obj.Add("putLog", true);
            obj.Add("skipWxFollow", 0);
            obj.Add("tmpCardTypeName", ClientUtil.tmpCardTypeName);
            obj.Add("importMoneyType", ClientUtil.importMode);
            return obj;
        }

        //检查账号是否为会员
        private bool checkAccountIsVip(string account)
        {
            try
            {
                // True only when the query returns an object whose state is 0; an empty account, a
                // null result or any exception gives false.
                if (string.IsNullOrEmpty(account)) return false;
                var pr = DbzApiHelper.parameters();
                pr.Add("account", account);
                var rs = DbzApiHelper.new_third_query(pr);
                if (rs == null) return false;
                return rs.Value<int>("state") == 0;
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog("客户端请求查询卡号：" + account + " 是否为会员异常", ex);
                return false;
            }
        }

        private bool activateStatus(string account)
        {
            try
            {
                // Uses the same query as checkAccountIsVip but also requires data.netbarOnline to
                // be present; any exception is logged and gives false.
                if (string.IsNullOrEmpty(account)) return false;
                var pr = DbzApiHelper.parameters();
                pr.Add("account", account);
                var rs = DbzApiHelper.new_third_query(pr);
                if (rs == null) return false;
                if (rs.Value<int>("state") != 0) return false;
                if (rs.Value<JObject>("data").Value<JObject>("netbarOnline") == null) return false;
                return true;
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog("客户端请求查询卡号：" + account + " 是否激活异常", ex);
                return false;
            }
        }

        /// <summary>
        /// 创建实名登记请求
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="encryptAccount"></param>
        /// <param name="userLevel"></param>
        /// <param name="userBalance"></param>
        /// <param name="userAward"></param>
        /// <returns></returns>
        private string esRealName(string userName, string encryptAccount, string userLevel, string userBalance, string userAward)
        {
            // Builds the request with fixed values provide 9 and tempBalance 0 plus the ClientUtil
            // settings, and returns whatever EsHelper.make produces from it; /getUserId sends that
            // result as esRealNameUrl.
            JObject json = new JObject();
            json.Add("provide", 9);
            json.Add("clientType", ClientUtil.clientType);
            json.Add("uniacid", ClientUtil.uniacid);
            json.Add("gid", ClientUtil.gid);
            json.Add("netbarName", ClientUtil.netbarName);
            json.Add("userName", userName);
            json.Add("encryptAccount", encryptAccount);
            json.Add("memberTypeName", userLevel);
            json.Add("baseBalance", userBalance);
            json.Add("awardBalance", userAward);
            json.Add("tempBalance", 0);
            json.Add("importMoneyType", ClientUtil.importMode);
            return EsHelper.make(json);
        }
    }
}
