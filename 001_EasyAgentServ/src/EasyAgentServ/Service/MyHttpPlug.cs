/*
 * Serves a set of POST endpoints under /api/ by relaying each one to a remote API and reshaping
 * the reply. Every branch follows the same order. HttpBodyUtil.TryParse turns the request body
 * into data for a named action. A parameter dictionary is then built from that data plus shared
 * values on ClientUtil, such as config.gid, config.apiHost and userId. HttpUtil.doPost or doGet
 * calls the remote URL, an empty reply or a non-zero "state" becomes an error, and MyRespResult
 * writes the answer, with LogUtil recording the URL and raw reply of each call. Requests that are
 * not POST, or whose path matches no branch, are handed on through e.InvokeNext.
 */
using EasyAgentServ.Entity;
using EasyAgentServ.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Http;
using TouchSocket.Http.WebSockets;
using TouchSocket.Sockets;
using System.Linq;
using NLog;

namespace EasyAgentServ.Service
{
    /// <summary>
    /// A TouchSocket HTTP plugin whose single handler routes by exact URL; it holds no fields, so
    /// all configuration and identity come from the static ClientUtil values read on each request.
    /// </summary>
    public class MyHttpPlug : PluginBase, IHttpPlugin<IHttpSocketClient>
    {
        // HTTP请求
        public async Task OnHttpRequest(IHttpSocketClient client, HttpContextEventArgs e)
        {
            // 检查是否是POST请求
            if (e.Context.Request.IsPost())
            {
                // 会员充值接口
                if (e.Context.Request.UrlEquals("/api/chargeMember"))
                {
                    // Each branch passes its own action name to TryParse, here "chargeMember".
                    // When parsing fails nothing is sent upstream, and the failure text in message
                    // is both logged and returned to the caller with code -1.
                    if (!HttpBodyUtil.TryParse(e, "chargeMember", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[会员充值接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }
                    // 创建一个字典
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    // 添加参数
                    parameters.Add("gid", ClientUtil.config.gid);
                    // With Newtonsoft's Value<T>, a key missing from the body reads as null for
                    // strings and as 0 for int, so an absent basebalance is forwarded as an amount
                    // of 0 rather than rejected here.
                    parameters.Add("account", data.Value<string>("account"));
                    parameters.Add("basebalance", data.Value<int>("basebalance"));
                    // userid is the operator id held in ClientUtil.userId; charges, log-offs and
                    // machine changes send it, while the other calls do not.
                    parameters.Add("userid", ClientUtil.userId);
                    // paytype and source are fixed for every charge made through this endpoint;
                    // the caller cannot choose them.
                    parameters.Add("paytype", 1);
                    parameters.Add("source", 2);

                    string url = ClientUtil.config.apiHost + "/order/chargeMember";
                    // GetHeaders supplies the header set for the upstream call, and the result is
                    // the raw response body as a string.
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders()); // 添加请求头
                    // The raw reply is logged together with the URL before any check, so a failed
                    // or malformed answer can still be traced in the log.
                    LogUtil.WriteLog("开放平台[会员充值接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    // An empty or null reply is treated as no answer from the remote server; this
                    // check has to come before JObject.Parse, which cannot parse an empty or null
                    // string.
                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[会员充值接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    // A reply that is not a JSON object makes JObject.Parse throw, and nothing in
                    // this handler catches that exception.
                    JObject result = JObject.Parse(res);
                    // A state of 0 means success upstream; a missing state key also reads as 0 and
                    // so counts as success. Any other value is reported as an error.
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        // des holds the upstream error text; it is logged and then sent to the
                        // caller unchanged, with the local code -1 in place of the upstream state.
                        LogUtil.WriteLog("开放平台[会员充值接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }
                    // A successful charge returns only code 0 and a message; no upstream data is
                    // passed back.
                    MyRespResult.Success(e, 0, "操作成功");
                    return;
                }

                // 添加会员
                if (e.Context.Request.UrlEquals("/api/addMember"))
                {
                    // Same parse-or-fail step as every branch, with the action name "addMember".
                    if (!HttpBodyUtil.TryParse(e, "addMember", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[会员添加接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }

                    // 创建一个字典
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    // 添加参数
                    parameters.Add("gid", ClientUtil.config.gid);
                    parameters.Add("account", data.Value<string>("account"));
                    parameters.Add("membername", data.Value<string>("membername"));
                    parameters.Add("sex", data.Value<string>("sex"));
                    parameters.Add("birthday", data.Value<string>("birthday"));
                    // address is always sent empty and certificatetype is fixed to "0"; neither is
                    // read from the request body.
                    parameters.Add("address", "");
                    parameters.Add("password", data.Value<string>("password"));
                    parameters.Add("certificatetype", "0");
                    // Unlike the charge endpoint, balances here are read as strings and forwarded
                    // without numeric conversion, so a JSON number such as 100 is sent as the text
                    // "100".
                    parameters.Add("basebalance", data.Value<string>("basebalance"));
                    parameters.Add("awardbalance", data.Value<string>("awardbalance"));

                    // Member creation goes to /member/add with the same header set as the other
                    // POST branches.
                    string url = ClientUtil.config.apiHost + "/member/add";
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders()); // 添加请求头
                    LogUtil.WriteLog("开放平台[会员添加接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[会员添加接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[会员添加接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }
                    MyRespResult.Success(e, 0, "操作成功");
                    return;
                }

                // 查询会员
                if (e.Context.Request.UrlEquals("/api/queryMember"))
                {
                    if (!HttpBodyUtil.TryParse(e, "queryMember", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[会员查询接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }
                    // 创建一个字典
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    // 添加参数
                    parameters.Add("gid", ClientUtil.config.gid);
                    // The lookup is by account only, scoped to the configured gid.
                    parameters.Add("account", data.Value<string>("account"));

                    string url = ClientUtil.config.apiHost + "/member/queryByAccount";
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders()); // 添加请求头
                    LogUtil.WriteLog("开放平台[会员查询接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[会员查询接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }

                    // 将JSON字符串转换为JObject对象
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[会员查询接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }

                    // The member record sits under the reply's "data" object and is copied field
                    // by field, so only these eight fields reach the caller and any others from
                    // upstream are dropped.
                    JObject memberinfo = result.Value<JObject>("data");
                    // Numeric fields are converted with Value<int>; a field missing from the
                    // member record comes through as 0, and a missing string field as null.
                    JObject respdata = new JObject
                    {
                        { "account", memberinfo.Value<string>("account") },
                        { "membername", memberinfo.Value<string>("membername") },
                        { "membertype", memberinfo.Value<int>("membertype") },
                        { "membertypestr", memberinfo.Value<string>("membertypestr") },
                        { "basebalance", memberinfo.Value<int>("basebalance") },
                        { "awardbalance", memberinfo.Value<int>("awardbalance") },
                        { "createtime", memberinfo.Value<int>("createtime") },
                        { "lastofftime", memberinfo.Value<int>("lastofftime") }
                    };
                    // The reshaped object goes in as the fourth argument of MyRespResult.Success,
                    // the form used by every branch that returns data.
                    MyRespResult.Success(e, 0, "操作成功", respdata);
                    return;
                }

                // 激活会员
                if (e.Context.Request.UrlEquals("/api/active"))
                {
                    if (!HttpBodyUtil.TryParse(e, "active", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[会员激活接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }
                    // 创建一个字典
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    // 添加参数
                    parameters.Add("gid", ClientUtil.config.gid);
                    // Activation sends only gid and account to /surf/active; no operator id is
                    // attached.
                    parameters.Add("account", data.Value<string>("account"));

                    string url = ClientUtil.config.apiHost + "/surf/active";
                    // This call and its checks mirror the charge branch: empty reply first, then
                    // state, then a bare success.
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders());
                    LogUtil.WriteLog("开放平台[会员激活接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[会员激活接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }

                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[会员激活接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }
                    MyRespResult.Success(e, 0, "操作成功");
                    return;
                }

                // 会员上机
                if (e.Context.Request.UrlEquals("/api/login"))
                {
                    if (!HttpBodyUtil.TryParse(e, "login", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[会员上机接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }

                    // 创建一个字典
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    // 添加参数
                    parameters.Add("gid", ClientUtil.config.gid);
                    parameters.Add("account", data.Value<string>("account"));
                    // pcName from the body names the machine the account is logged onto; a missing
                    // value is forwarded as null.
                    parameters.Add("pcName", data.Value<string>("pcName"));
                    parameters.Add("password", "123456");
                    // loginType is fixed at 0 for this endpoint.
                    parameters.Add("loginType", 0);

                    string url = ClientUtil.config.apiHost + "/surf/login";
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders()); // 添加请求头
                    LogUtil.WriteLog("开放平台[会员上机接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[会员上机接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }

                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[会员上机接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }
                    MyRespResult.Success(e, 0, "操作成功");
                    return;
                }
                // 会员下机
                if (e.Context.Request.UrlEquals("/api/logout"))
                {
                    if (!HttpBodyUtil.TryParse(e, "logout", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[会员下机接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }
                    // 创建一个字典
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    // 添加参数
                    parameters.Add("gid", ClientUtil.config.gid);
                    parameters.Add("account", data.Value<string>("account"));
                    parameters.Add("pcName", data.Value<string>("pcName"));
                    // As with charges, the operator id is attached to the log-off.
                    parameters.Add("userid", ClientUtil.userId);

                    // The remote path is /surf/logoff, which is spelled differently from the local
                    // /api/logout.
                    string url = ClientUtil.config.apiHost + "/surf/logoff";
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders());
                    LogUtil.WriteLog("开放平台[会员下机接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[会员下机接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }

                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[会员下机接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }
                    MyRespResult.Success(e, 0, "操作成功");
                    return;
                }

                // 会员换机
                if (e.Context.Request.UrlEquals("/api/changePc"))
                {
                    if (!HttpBodyUtil.TryParse(e, "changePc", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[会员换机接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }
                    // 创建一个字典
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    // 添加参数
                    parameters.Add("gid", ClientUtil.config.gid);
                    parameters.Add("account", data.Value<string>("account"));
                    // sourcePc is the machine the member leaves and desPc the one they move to;
                    // both are forwarded exactly as given.
                    parameters.Add("sourcePc", data.Value<string>("sourcePc"));
                    parameters.Add("desPc", data.Value<string>("desPc"));
                    parameters.Add("userid", ClientUtil.userId);

                    string url = ClientUtil.config.apiHost + "/surf/changePc";
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders());
                    LogUtil.WriteLog("开放平台[会员换机接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[会员换机接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }

                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[会员换机接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }
                    MyRespResult.Success(e, 0, "操作成功");
                    return;
                }

                // 获取机器列表
                if (e.Context.Request.UrlEquals("/api/machineInfo"))
                {
                    // The parsed body matters here only for the optional machineName filter; the
                    // remote call itself takes no body fields.
                    if (!HttpBodyUtil.TryParse(e, "machineInfo", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[获取机器列表接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }
                    // The machine list is fetched with a GET whose only parameter, gid, is part of
                    // the path.
                    string url = ClientUtil.config.apiHost + "/netbar/admin/netbarMachine/netbar/" + ClientUtil.config.gid.ToString();

                    // doGet receives null for its parameters because the gid is already in the
                    // path.
                    string res = HttpUtil.doGet(url, null, HttpBodyUtil.GetHeaders()); // 添加请求头
                    LogUtil.WriteLog("开放平台[获取机器列表接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[获取机器列表接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[获取机器列表接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }

                    // The upstream list is read from "data" as an array; each machine holds a
                    // nested "netbarArea" object that supplies the area name and id.
                    JArray dataArray = result.Value<JArray>("data");
                    JArray respArray = new JArray();
                    // An empty or missing machineName selects the whole list. Otherwise only the
                    // first machine whose name is exactly equal is returned, using C#'s ordinal,
                    // case-sensitive string comparison.
                    string filterMachine = data.Value<string>("machineName");
                    if (string.IsNullOrEmpty(filterMachine))
                    {

                        foreach (JToken item in dataArray)
                        {
                            // Each entry is renamed for the caller: machinename becomes pcName and
                            // machineid becomes machineId, and the area fields are lifted out of
                            // netbarArea.
                            JObject newItem = new JObject
                            {
                                { "pcName", item.Value<string>("machinename") },
                                { "machineId", item.Value<int>("machineid") },
                                { "areaName", item.Value<JObject>("netbarArea").Value<string>("areaname") },
                                { "areaId", item.Value<JObject>("netbarArea").Value<int>("areaid") }
                            };
                            respArray.Add(newItem);
                        }
                    }
                    else
                    {
                        // Example: with machines A01, A02 and A01 upstream and machineName "A01",
                        // the first A01 is returned as a one-element array; "a01" would match
                        // nothing, since the comparison is exact.
                        JToken targetItem = dataArray.FirstOrDefault(x => x.Value<string>("machinename") == filterMachine);
                        // A filter that matches no machine is reported as an error rather than as
                        // an empty success.
                        if (targetItem == null)
                        {
                            LogUtil.WriteLog("开放平台[获取机器列表接口] -> 请求失败：机器号：" + filterMachine + " 不存在");
                            MyRespResult.Error(e, -1, "机器号不存在");
                            return;
                        }
                        JObject newItem = new JObject
                        {
                            { "pcName", targetItem.Value<string>("machinename") },
                            { "machineId", targetItem.Value<int>("machineid") },
                            { "areaName", targetItem.Value<JObject>("netbarArea").Value<string>("areaname") },
                            { "areaId", targetItem.Value<JObject>("netbarArea").Value<int>("areaid") }
                        };
                        respArray.Add(newItem);
                    }
                    // The reply is an array in both cases, holding one element when a filter was
                    // given.
                    MyRespResult.Success(e, 0, "请求成功", respArray);
                }

                // 申请订座接口
                if (e.Context.Request.UrlEquals("/api/applySeat"))
                {
                    if (!HttpBodyUtil.TryParse(e, "applySeat", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[申请订座接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }

                    // 解析 list 数组
                    List<Dictionary<string, object>> reserveSeatInfos = new List<Dictionary<string, object>>();
                    // A missing "list" is taken as an empty one, and an empty list is forwarded as
                    // an empty reserveSeatInfos.
                    foreach (var item in data.Value<JArray>("list") ?? new JArray())
                    {
                        // Each requested seat is renamed from the caller's areaId, machineId and
                        // pcName to the remote API's areaid, machineid and machinename.
                        var seatInfo = new Dictionary<string, object>
                        {
                            { "areaid", item.Value<int>("areaId") },
                            { "machineid", item.Value<int>("machineId") },
                            { "machinename", item.Value<string>("pcName") }
                        };
                        reserveSeatInfos.Add(seatInfo);
                    }

                    // 创建一个字典
                    Dictionary<string, object> parameters = new Dictionary<string, object>
                    {
                        // 添加参数
                        { "uniacid", ClientUtil.config.uniacid },
                        { "gid", ClientUtil.config.gid },
                        { "account", data.Value<string>("account") },
                        { "phone", "" },
                        { "starttime", data.Value<long>("starttime") },
                        { "endtime", data.Value<long>("endtime") },
                        { "payway", 5 }, // 固定 微信支付宝0 微信1 支付宝2 现金3 寄存4 其他5
                        { "reserveSeatInfos", reserveSeatInfos } // 包含解析后的 list 数组
                    };

                    // The booking carries uniacid as well as gid, and phone is sent empty;
                    // starttime and endtime are read as long and passed on without conversion.
                    string url = ClientUtil.config.apiHost + "/netbar/mobile/reserveSeat/reserve";
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders()); // 添加请求头
                    LogUtil.WriteLog("开放平台[申请订座接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[申请订座接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }

                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[申请订座接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }
                    MyRespResult.Success(e, 0, "操作成功");
                }

                // 查询订座接口
                if (e.Context.Request.UrlEquals("/api/querySeat"))
                {
                    if (!HttpBodyUtil.TryParse(e, "querySeat", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[查询订座接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }

                    // 创建一个字典
                    Dictionary<string, object> parameters = new Dictionary<string, object>
                    {
                        // 添加参数
                        { "uniacid", ClientUtil.config.uniacid },
                        { "gid", ClientUtil.config.gid },
                        { "account", data.Value<string>("account") }
                    };

                    // Booking records for one account in this gid are fetched with a POST to the
                    // remote reserve-seat query path.
                    string url = ClientUtil.config.apiHost + "/netbar/mobile/reserveSeat/selectReserveSeatMsgByGIDAndAccount";
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders()); // 添加请求头
                    LogUtil.WriteLog("开放平台[查询订座接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[查询订座接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");

                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[查询订座接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }

                    // A missing or JSON-null "data" is reported as the account having no booking;
                    // an empty array is not treated that way and is returned as a success.
                    JArray seats = result.Value<JArray>("data");
                    // 确认 seats 是否为 null
                    if (seats == null)
                    {
                        LogUtil.WriteLog("开放平台[查询订座接口] -> 请求失败：用户未订座");
                        MyRespResult.Error(e, -1, "用户未订座");
                        return;
                    }

                    // The upstream array is returned as received, without renaming its fields as
                    // the other branches do.
                    MyRespResult.Success(e, 0, "操作成功", seats);
                }

                // 取消订座接口
                if (e.Context.Request.UrlEquals("/api/cancelSeat"))
                {
                    if (!HttpBodyUtil.TryParse(e, "cancelSeat", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[取消订座接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }

                    // 创建一个字典
                    Dictionary<string, object> parameters = new Dictionary<string, object>
                    {
                        // 添加参数
                        { "uniacid", ClientUtil.config.uniacid },
                        { "gid", ClientUtil.config.gid },
                        { "account", data.Value<string>("account") },
                        { "id", data.Value<int>("id") }
                    };

                    // A whole booking is cancelled by the caller's id, read as int and 0 when
                    // absent, together with uniacid, gid and account.
                    string url = ClientUtil.config.apiHost + "/netbar/mobile/reserveSeat/reserveCancel";
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders()); // 添加请求头
                    LogUtil.WriteLog("开放平台[取消订座接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[取消订座接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[取消订座接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }
                    MyRespResult.Success(e, 0, "操作成功");
                }

                // 取消单个订座接口
                if (e.Context.Request.UrlEquals("/api/cancelOneSeat"))
                {
                    if (!HttpBodyUtil.TryParse(e, "cancelOneSeat", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[取消单个订座接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }

                    // 创建一个字典
                    Dictionary<string, object> parameters = new Dictionary<string, object>
                    {
                        // 添加参数
                        { "gid", ClientUtil.config.gid },
                        { "account", data.Value<string>("account") },
                        { "reserveSeatInfoId", data.Value<int>("infoId") }
                    };

                    // The caller's infoId is sent as reserveSeatInfoId to cancel a single seat
                    // entry; unlike the other seat calls, uniacid is not included.
                    string url = ClientUtil.config.apiHost + "/netbar/mobile/reserveSeat/reserveSingleCancel";
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders()); // 添加请求头
                    LogUtil.WriteLog("开放平台[取消单个订座接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[取消单个订座接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[取消单个订座接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }
                    MyRespResult.Success(e, 0, "操作成功");
                }

                // 查询包时段信息接口
                if (e.Context.Request.UrlEquals("/api/queryPeriod"))
                {
                    if (!HttpBodyUtil.TryParse(e, "queryPeriod", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[查询包时段信息接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }

                    long fileTime = data.Value<long>("t");

                    // The package list is fetched by GET with gid in the path and no query
                    // parameters.
                    string url = ClientUtil.config.apiHost + "/netbar/admin/netbarPeriod/" + ClientUtil.config.gid.ToString();

                    // The header set from GetHeaders has its "source" entry set to "6" before this
                    // GET; this is the only branch that alters a header.
                    var headers = HttpBodyUtil.GetHeaders();
                    headers["source"] = "6";
                    string res = HttpUtil.doGet(url, null, headers); // 添加请求头
                    LogUtil.WriteLog("开放平台[查询包时段信息接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[查询包时段信息接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[查询包时段信息接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }

                    JArray respList = new JArray();
                    // Each package under "data" is reduced to id, name, price, the period and type
                    // texts and regionidstr; other upstream fields are dropped, and price is
                    // converted to int.
                    JArray dataList = result.Value<JArray>("data");
                    // 遍历 dataList 并创建新的 JObject
                    foreach (var item in dataList)
                    {
                        var newItem = new JObject
                        {
                            { "id", item.Value<int>("id") },
                            { "periodname", item.Value<string>("periodname") },
                            { "price", item.Value<int>("price") },
                            { "periodstr", item.Value<string>("periodstr") },
                            { "periodtypestr", item.Value<string>("periodtypestr") },
                            { "regionidstr", item.Value<string>("regionidstr") }
                        };
                        respList.Add(newItem);
                    }

                    MyRespResult.Success(e, 0, "操作成功", respList);
                }

                // 转包时段接口 
                if (e.Context.Request.UrlEquals("/api/activePeriod"))
                {
                    if (!HttpBodyUtil.TryParse(e, "activePeriod", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[转包时段接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("gid", ClientUtil.config.gid);
                    parameters.Add("account", data.Value<string>("account"));
                    // ruleId from the body is sent as ruleid, 0 when absent, while paytype is
                    // fixed at 0.
                    parameters.Add("ruleid", data.Value<int>("ruleId"));
                    parameters.Add("paytype", 0);

                    string url = ClientUtil.config.apiHost + "/surf/activePeriod";
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders());
                    LogUtil.WriteLog("开放平台[转包时段接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[转包时段接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }

                    // 将JSON字符串转换为JObject对象
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[转包时段接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }
                    MyRespResult.Success(e, 0, "操作成功");
                }

                // 费率列表接口 
                if (e.Context.Request.UrlEquals("/api/queryRate"))
                {
                    if (!HttpBodyUtil.TryParse(e, "queryRate", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[费率列表接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }

                    // The query string is built by interpolation. Example: gid 100, areaid 2 and
                    // typeid 1 give apiHost + "/netbar/admin/weekRate?gid=100&areaid=2&typeid=1";
                    // a missing areaid or typeid becomes 0 in the URL.
                    string url = $"{ClientUtil.config.apiHost}/netbar/admin/weekRate?gid={ClientUtil.config.gid}&areaid={data.Value<int>("areaid")}&typeid={data.Value<int>("typeid")}";

                    string res = HttpUtil.doGet(url, null, HttpBodyUtil.GetHeaders());
                    LogUtil.WriteLog("开放平台[费率列表接口] -> 响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[费率列表接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[费率列表接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }

                    // The rate record under "data" is looked up again for each field; price alone
                    // is kept as a string, while the other four are converted to int.
                    JObject respData = new JObject
                    {
                        { "areaid", result.Value<JObject>("data").Value<int>("areaid") },
                        { "typeid", result.Value<JObject>("data").Value<int>("typeid") },
                        { "startprice", result.Value<JObject>("data").Value<int>("startprice") },
                        { "mincostprice", result.Value<JObject>("data").Value<int>("mincostprice") },
                        { "price", result.Value<JObject>("data").Value<string>("price") }
                    };
                    MyRespResult.Success(e, 0, "操作成功", respData);
                }

                // 会员加减钱
                if (e.Context.Request.UrlEquals("/api/changeBalance"))
                {
                    if (!HttpBodyUtil.TryParse(e, "changeBalance", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[会员加减钱接口] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("gid", ClientUtil.config.gid);
                    parameters.Add("account", data.Value<string>("account"));
                    // base and award are int amounts taken from the body, 0 when absent, and
                    // remark is free text; all three go to /admin/member/changeBalance.
                    parameters.Add("base", data.Value<int>("base"));
                    parameters.Add("award", data.Value<int>("award"));
                    parameters.Add("remark", data.Value<string>("remark"));

                    string url = ClientUtil.config.apiHost + "/admin/member/changeBalance";
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders());
                    LogUtil.WriteLog("开放平台[会员加减钱接口] ->响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[会员加减钱接口] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    // 将JSON字符串转换为JObject对象
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[会员加减钱接口] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }
                    MyRespResult.Success(e, 0, "操作成功");
                }

                // 订座解锁码上机
                if (e.Context.Request.UrlEquals("/api/seatKeyUnlock"))
                {
                    if (!HttpBodyUtil.TryParse(e, "seatKeyUnlock", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[订座解锁码上机] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }

                    // This branch signs its request. The dictionary is built first so that the
                    // signature can read pcname and time back out of it.
                    string url = ClientUtil.config.apiHost + "/member/newScanUnlock";
                    Dictionary<string, object> parameters = new Dictionary<string, object>()
                    {
                        { "gid", ClientUtil.config.gid },
                        { "account", data.Value<string>("account") },
                        { "pcname", data.Value<string>("pcName") },
                        { "time", velmeDex.GetTimeStamp2() }
                    };
                    // key is the Md5 of gid, pcname, time and a fixed suffix, joined as text in
                    // that order. Example: gid 100, pcName "A01" and time 12345 hash "100A0112345"
                    // followed by the suffix; a null pcname adds nothing to the string.
                    parameters.Add("key", SecureUtil.Md5(ClientUtil.config.gid + parameters["pcname"]?.ToString() + parameters["time"].ToString() + "YOUR_SIGN_SALT"));

                    // reserveSeatKey is added after key, so the seat key is sent but is not part
                    // of the signed string.
                    parameters.Add("reserveSeatKey", data.Value<string>("seatKey"));
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders());
                    LogUtil.WriteLog("开放平台[订座解锁码上机] ->响应信息：" + "请求地址=" + url + " 返回结果=" + res);
                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[订座解锁码上机] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[订座解锁码上机] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }
                    MyRespResult.Success(e, 0, "操作成功");
                }

                // 获取充值列表
                if (e.Context.Request.UrlEquals("/api/getRechargeList"))
                {
                    if (!HttpBodyUtil.TryParse(e, "getRechargeList", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[获取充值列表] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }

                    // Recharge campaigns are listed with source fixed at 3 and the configured gid.
                    string url = ClientUtil.config.apiHost + "/order/queryRechargeCompaignListByMobile";
                    Dictionary<string, object> parameters = new Dictionary<string, object>
                    {
                        { "source", 3 },
                        { "gid", ClientUtil.config.gid }
                    };
                    // 判断会员类型 -1为精准区分会员
                    int membertype = data.Value<int>("membertype");
                    // A membertype of -1 asks for the list without a type filter, so the key is
                    // left out. A body with no membertype reads as 0, not -1, and so filters on
                    // type 0.
                    if (membertype != -1)
                        parameters.Add("membertype", membertype);
                    // The outgoing parameters are also printed to the console as JSON through
                    // SerializeConvert.
                    Console.WriteLine(SerializeConvert.ToJsonString(parameters));
                    // Unlike most branches, this call passes no headers from GetHeaders.
                    string res = HttpUtil.doPost(url, parameters);
                    LogUtil.WriteLog("开放平台[获取充值列表] ->响应信息：" + "请求地址=" + url + " 返回结果=" + res);
                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[获取充值列表] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[获取充值列表] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }

                    // 创建一个 JObject 来存储最终的响应数据
                    JObject respData = new JObject();
                    JArray respList = new JArray();

                    // 遍历data列表并创建新的 JObject
                    foreach (var item in result.Value<JArray>("data"))
                    {
                        // Only rechargefee and additionalfee are kept from each campaign.
                        var newItem = new JObject
                        {
                            { "rechargefee", item.Value<int>("rechargefee") },
                            { "additionalfee", item.Value<int>("additionalfee") }
                        };
                        respList.Add(newItem);
                    }
                    // 将 respList 添加到 respData 中
                    respData.Add("rechargelist", respList);

                    // The two minimum amounts come from values held on ClientUtil rather than from
                    // this reply, so the response mixes remote data with locally held settings.
                    respData.Add("firstchargeminimoney", ClientUtil.firstchargeminimoney);
                    respData.Add("chargeminimoney", ClientUtil.chargeminimoney);

                    MyRespResult.Success(e, 0, "操作成功", respData);
                }

                // 查询区域与机器与会员类型
                if (e.Context.Request.UrlEquals("/api/queryAreaMachineMemberTypeList"))
                {
                    if (!HttpBodyUtil.TryParse(e, "queryAreaMachineMemberTypeList", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[查询区域与机器信息] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }

                    long fileTime = data.Value<long>("t");

                    // A single POST to /surf/loadOnlineMembers returns everything this endpoint
                    // needs; its "data" object holds the areaList, pcList, memberTypeList and
                    // onlineList arrays.
                    string url = ClientUtil.config.apiHost + "/surf/loadOnlineMembers";
                    // 创建一个字典
                    Dictionary<string, object> parameters = new Dictionary<string, object>
                    {
                        { "gid", ClientUtil.config.gid }
                    };

                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders()); // 添加请求头
                    LogUtil.WriteLog("开放平台[查询区域与机器信息] ->响应信息：" + "请求地址=" + url + " 返回结果=" + res);

                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[查询区域与机器信息] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }

                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[查询区域与机器信息] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }

                    // 区域列表
                    JArray areaList = new JArray();
                    // Areas are reduced to id and name first, because the machine loop below looks
                    // area names up in this reshaped list.
                    JArray receivedAreaList = result.Value<JObject>("data").Value<JArray>("areaList");
                    foreach (var item in receivedAreaList)
                    {
                        JObject newItem = new JObject
                        {
                            { "areaid", item.Value<int>("areaid") },
                            { "areaname", item.Value<string>("areaname") }
                        };
                        areaList.Add(newItem);
                    }
                    // 机器列表
                    JArray machineList = new JArray();
                    JArray receivedMachineList = result.Value<JObject>("data").Value<JArray>("pcList");
                    foreach (var item in receivedMachineList)
                    {
                        int areaid = item.Value<int>("areaid");
                        // Each machine's areaname is the name of the first area with the same
                        // areaid. Example: with area 1 named "Hall", a machine in area 1 gets
                        // "Hall", while a machine in area 9, which is not listed, gets null.
                        var area = areaList.FirstOrDefault(x => x.Value<int>("areaid") == areaid);
                        JObject newItem = new JObject
                        {
                            { "machineid", item.Value<int>("machineid") },
                            { "machinename", item.Value<string>("machinename") },
                            { "areaid", areaid },
                            { "areaname", area?.Value<string>("areaname") }
                        };
                        machineList.Add(newItem);
                    }
                    // 会员类型列表
                    JArray memberTypeList = new JArray();
                    // Member types are collected before the online list, because each online
                    // member's type name is looked up from them.
                    JArray receivedMemberTypeList = result.Value<JObject>("data").Value<JArray>("memberTypeList");
                    foreach (var item in receivedMemberTypeList)
                    {
                        JObject newItem = new JObject
                        {
                            { "membertypeid", item.Value<int>("membertypeid") },
                            { "membertypename", item.Value<string>("membertypename") }
                        };
                        memberTypeList.Add(newItem);
                    }

                    // 正在上机的会员列表
                    JArray onlineList = new JArray();
                    JArray receivedOnlineList = result.Value<JObject>("data").Value<JArray>("onlineList");
                    foreach (var item in receivedOnlineList)
                    {
                        JObject newItem = new JObject
                        {
                            { "account", item.Value<string>("account") },
                            { "membername", item.Value<string>("membername") }
                        };
                        var membertype = item.Value<int>("membertype");
                        // Type names are matched on membertypeid; an unknown type gives a null
                        // membertypestr, while the numeric membertype is still sent.
                        var membertypeObj = memberTypeList.FirstOrDefault(x => x.Value<int>("membertypeid") == membertype);
                        newItem.Add("membertype", membertype);
                        newItem.Add("membertypestr", membertypeObj?.Value<string>("membertypename"));
                        newItem.Add("sex", item.Value<int>("sex"));
                        newItem.Add("basebalance", item.Value<int>("basebalance"));
                        newItem.Add("awardbalance", item.Value<int>("awardbalance"));
                        newItem.Add("tempbalance", item.Value<int>("tempbalance"));
                        // Machine, area and start time come from each member's nested netbarOnline
                        // object, which every online entry is expected to carry; the area name
                        // here is taken from that object, not from areaList.
                        newItem.Add("machinename", item.Value<JObject>("netbarOnline").Value<string>("machinename"));
                        newItem.Add("areaname", item.Value<JObject>("netbarOnline").Value<string>("areaname"));
                        newItem.Add("onlinestarttime", item.Value<JObject>("netbarOnline").Value<int>("onlinestarttime"));
                        newItem.Add("encryptaccount", item.Value<string>("encryptaccount"));
                        onlineList.Add(newItem);
                    }
                    // 其他信息
                    JObject netbarInfo = new JObject
                    {
                        { "barcode", ClientUtil.config.barCode },
                        { "netbarname", ClientUtil.config.netbarName }
                    };
                    // 拼装返回信息
                    JObject resp = new JObject
                    {
                        { "arealist", areaList },
                        { "machinelist", machineList },
                        { "membertypelist", memberTypeList },
                        { "onlinelist", onlineList },
                        { "netbarinfo", netbarInfo }
                    };

                    // The four lists and the bar details are returned in one object; the bar code
                    // and name are read from ClientUtil.config, not from the remote reply.
                    MyRespResult.Success(e, 0, "操作成功", resp);
                }

                // 根据机器号查询上机信息
                if (e.Context.Request.UrlEquals("/api/queryOnlineMemberInfo"))
                {

                    if (!HttpBodyUtil.TryParse(e, "queryOnlineMemberInfo", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[根据机器号查询上机信息] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }
                    string machineName = data.Value<string>("machineName");
                    // An empty or missing machine name is rejected before any remote call is made.
                    if (string.IsNullOrEmpty(machineName))
                    {
                        LogUtil.WriteLog("开放平台[根据机器号查询上机信息] -> 机器号为空");
                        MyRespResult.Error(e, -1, "机器号为空");
                        return;
                    }

                    string url = ClientUtil.config.apiHost + "/surf/queryByMachineName";
                    Dictionary<string, object> parameters = new Dictionary<string, object>
                    {
                        { "gid", ClientUtil.config.gid },
                        { "machinename", machineName }
                    };
                    // This call, like the recharge list, is made without the GetHeaders set.
                    string res = HttpUtil.doPost(url, parameters);
                    LogUtil.WriteLog("开放平台[根据机器号查询上机信息] ->响应信息：" + "请求地址=" + url + " 返回结果=" + res);
                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[根据机器号查询上机信息] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    // Every non-zero state is reported as the machine not being in use; the
                    // upstream des text is not passed on in this branch.
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[根据机器号查询上机信息] -> 此机器未上机");
                        MyRespResult.Error(e, -1, "此机器未上机");
                        return;
                    }
                    // 拼装信息
                    JObject resp = new JObject
                    {
                        { "account", result.Value<JObject>("data").Value<string>("account") },
                        { "membername", result.Value<JObject>("data").Value<string>("membername") },
                        { "membertypestr", result.Value<JObject>("data").Value<string>("membertypestr") },
                        { "sex", result.Value<JObject>("data").Value<int>("sex") },
                        { "basebalance", result.Value<JObject>("data").Value<int>("basebalance") },
                        { "awardbalance", result.Value<JObject>("data").Value<int>("awardbalance") },
                        { "onlinestarttime", result.Value<JObject>("data").Value<JObject>("netbarOnline").Value<int>("onlinestarttime") },
                        { "hourprice", result.Value<JObject>("data").Value<JObject>("netbarOnline").Value<int>("hourprice") },
                        { "periodname", result.Value<JObject>("data").Value<JObject>("netbarOnline").Value<string>("periodname") },
                        { "machinename", result.Value<JObject>("data").Value<JObject>("netbarOnline").Value<string>("machinename") },
                        { "uniacid", result.Value<JObject>("data").Value<JObject>("netbarOnline").Value<int>("uniacid") },
                        { "gid", result.Value<JObject>("data").Value<JObject>("netbarOnline").Value<int>("gid") },
                        { "encryptaccount", result.Value<JObject>("data").Value<string>("encryptaccount") }
                    };
                    // The reply merges member fields from "data" with session fields from its
                    // nested netbarOnline object, including hourprice, periodname, uniacid and
                    // gid.
                    MyRespResult.Success(e, 0, "操作成功", resp);
                    return;
                }

                // 查询商品销售记录
                if (e.Context.Request.UrlEquals("/api/queryGoodsRecord"))
                {
                    if (!HttpBodyUtil.TryParse(e, "queryGoodsRecord", out var data, out var message))
                    {
                        LogUtil.WriteLog("开放平台[查询商品销售记录] -> 数据解密失败：" + message);
                        MyRespResult.Error(e, -1, message);
                        return;
                    }
                    // 日期参数
                    int beginTime = data.Value<int>("beginTime");
                    // Times are int seconds. A missing or zero beginTime falls back to today's
                    // midnight from velmeDex.
                    if (beginTime == 0)
                    {
                        beginTime = velmeDex.GetTodayMidnightTimestamp();
                    }
                    // A missing or zero endTime becomes velmeDex.GetCurrentTimestamp(). Example: a
                    // body with beginTime 0 and no endTime queries from the midnight value up to
                    // the current value.
                    int endTime = data.Value<int>("endTime");
                    if (endTime == 0)
                    {
                        endTime = velmeDex.GetCurrentTimestamp();
                    }

                    // The indexed keys typeList[0], stateList[0] and stateList[1] send list values
                    // as separate parameters; the one type and the two states are fixed, not
                    // chosen by the caller.
                    string url = ClientUtil.config.apiHost + "/good/order/bmsQueryOrders";
                    Dictionary<string, object> parameters = new Dictionary<string, object>
                    {
                        { "gid", ClientUtil.config.gid },
                        { "beginTime", beginTime },
                        { "endTime", endTime },
                        { "typeList[0]", 4 },
                        { "stateList[0]", 2 },
                        { "stateList[1]", 3 }
                    };
                    string res = HttpUtil.doPost(url, parameters, HttpBodyUtil.GetHeaders());
                    LogUtil.WriteLog("开放平台[查询商品销售记录] ->响应信息：" + "请求地址=" + url + " 返回结果=" + res);
                    if (string.IsNullOrEmpty(res))
                    {
                        LogUtil.WriteLog("开放平台[查询商品销售记录] -> 远端服务器未响应");
                        MyRespResult.Error(e, -1, "远端服务器未响应");
                        return;
                    }
                    JObject result = JObject.Parse(res);
                    int state = result.Value<int>("state");
                    if (state != 0)
                    {
                        LogUtil.WriteLog("开放平台[查询商品销售记录] -> 请求失败：" + result.Value<string>("des"));
                        MyRespResult.Error(e, -1, result.Value<string>("des"));
                        return;
                    }

                    // Orders under data.list are rebuilt one by one, each with its own nested
                    // product list built from productList.
                    JArray dataList = new JArray();
                    // 遍历每个订单
                    foreach (var item in result.Value<JObject>("data").Value<JArray>("list"))
                    {
                        JArray goodList = new JArray();
                        // 遍历每个订单的商品列表
                        foreach (var good in item.Value<JArray>("productList"))
                        {
                            // Each product keeps its id, name, category, price, len and remark;
                            // the numeric fields read as 0 when absent.
                            JObject newItemGood = new JObject
                            {
                                { "productId", good.Value<int>("productId") },
                                { "productName", good.Value<string>("productName") },
                                { "cateName", good.Value<string>("cateName") },
                                { "price", good.Value<int>("price") },
                                { "len", good.Value<int>("len") },
                                { "remark", good.Value<string>("remark") },
                            };
                            goodList.Add(newItemGood);
                        }
                        JObject newItemOrder = new JObject
                        {
                            { "orderid", item.Value<int>("orderid") },
                            { "account", item.Value<string>("account") },
                            { "membername", item.Value<string>("membername") },
                            { "encryptaccount", item.Value<string>("encryptaccount") },
                            { "createtime", item.Value<int>("createtime") },
                            { "paytime", item.Value<int>("paytime") },
                            { "wayName", item.Value<string>("wayName") },
                            { "list", goodList }
                        };
                        dataList.Add(newItemOrder);
                    }
                    // An empty result is returned as an error with code -1 rather than as a
                    // success with an empty array, so callers see "no data" as a failure.
                    if (dataList.Count == 0)
                    {
                        MyRespResult.Error(e, -1, "暂无数据");
                        return;
                    }

                    // On success the caller receives the order array directly as the data
                    // argument.
                    MyRespResult.Success(e, 0, "操作成功", dataList);
                    return;
                }
            }
            // Non-POST requests, and POST paths that none of the branches match, reach this call,
            // which hands the request to the next plugin in the pipeline.
            await e.InvokeNext();
        }
    }
}
