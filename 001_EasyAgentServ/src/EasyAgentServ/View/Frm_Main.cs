/*
 * Runs as a hidden tray app that keeps a store session alive, serves a local HTTP endpoint and
 * relays message-queue events onward as push notifications. When the form loads, it starts an
 * hourly timer that logs in and refreshes store limits, a TouchSocket HttpService, a background
 * thread for the queue client, and a one-minute heartbeat timer. The two timers and the queue
 * handler all share the static ClientUtil state; the heartbeat can replace ClientUtil.config
 * outright. notifyHandler maps each queue command to a push payload, using queryMemberInfo for
 * recharge events. Closing the form stops all four in its FormClosing handler.
 */
using EasyAgentServ.Entity;
using EasyAgentServ.Service;
using EasyAgentServ.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TouchSocket.Core;
using TouchSocket.Http;
using TouchSocket.Sockets;
using Timer = System.Threading.Timer;

namespace EasyAgentServ.View
{
    public partial class Frm_Main : Form
    {
        /// <summary>
        /// Fires immediately and then every 3,600,000 ms (60 min) on a thread-pool thread, not the
        /// UI thread.
        /// </summary>
        private Timer tokenTimer;
        /// <summary>
        /// Local HTTP listener; stays null if Setup or Start throws in Frm_Main_Load, so later
        /// calls use the null-conditional form.
        /// </summary>
        private HttpService service;
        /// <summary>
        /// First fires 3,000 ms after load and then every 60,000 ms, also on a thread-pool thread.
        /// </summary>
        private Timer heartBeatTimer;
        private LorroviaRabbitMqClient lorroviaRabbitMqClient;
        /// <summary>
        /// Runs the queue client's StartService loop so the blocking receive never holds up the UI
        /// thread.
        /// </summary>
        private Thread notifyThread;

        /// <summary>
        /// Starting fully transparent keeps the form from flashing on screen before the deferred
        /// Hide in Frm_Main_Load runs.
        /// </summary>
        public Frm_Main()
        {
            InitializeComponent();
            Opacity = 0d;
        }

        private void Frm_Main_Load(object sender, EventArgs e)
        {
            //关闭窗体显示
            this.BeginInvoke(new Action(() =>
            {
                // Hide is posted with BeginInvoke so it runs after the form has finished being
                // shown; hiding directly inside Load would be undone when the first Show
                // completes.
                Hide();
                // Opacity is restored only after the form is hidden, so any later Show makes it
                // visible again.
                Opacity = 1d;
            }));

            //绑定窗体关闭事件
            FormClosing += (object s, FormClosingEventArgs ev) =>
            {
                //资源释放
                lorroviaRabbitMqClient?.CloseService(true);
                // The queue client is closed before its thread is aborted, and the HTTP service is
                // stopped and cleared before the timers are disposed.
                notifyThread?.Abort();

                service?.Stop();
                service = null;

                tokenTimer?.Dispose();
                heartBeatTimer?.Dispose();
            };

            //获取token 每隔60分钟获取一次
            tokenTimer = new Timer(state =>
            {
                try
                {
                    // The login body carries source 6 plus the store account and password from
                    // config; a missing or failed reply returns early and leaves the previous
                    // token in place.
                    var headers = new Dictionary<string, object>();
                    headers.Add("source", 6);
                    headers.Add("account", ClientUtil.config.barAccount);
                    headers.Add("password", ClientUtil.config.barPassword);
                    var resStg = HttpUtil.doPost(ClientUtil.config.apiHost + "/netbar/login/web", headers);
                    LogUtil.WriteLog("获取令牌 -> 返回结果长度：" + (resStg?.Length ?? 0));

                    if (string.IsNullOrEmpty(resStg))
                    {
                        LogUtil.WriteLog("获取令牌 -> 未响应");
                        return;
                    }
                    var jobject = JObject.Parse(resStg);
                    if (jobject.Value<int>("state") != 0)
                    {
                        LogUtil.WriteLog("获取令牌 -> 请求失败：" + jobject.Value<string>("des"));
                        return;
                    }

                    // Token and userId go into ClientUtil statics that other requests read, so the
                    // store lookup below runs only after they are set.
                    ClientUtil.token = jobject.Value<JObject>("data").Value<string>("token");
                    ClientUtil.userId = jobject.Value<JObject>("data").Value<JObject>("auth").Value<JObject>("user").Value<int>("userId");

                    //====================================获取门店信息==================================

                    var headers2 = new Dictionary<string, object>();
                    // The store lookup sends source 6 and the group id, with headers from
                    // HttpBodyUtil.GetHeaders(), which is called only after this run has stored a
                    // new token.
                    headers2.Add("source", 6);
                    headers2.Add("gid", ClientUtil.config.gid);

                    var resStg2 = HttpUtil.doPost(ClientUtil.config.apiHost + "/admin/tariff/getNetbarByGid", headers2, HttpBodyUtil.GetHeaders());

                    LogUtil.WriteLog("获取门店信息 -> 返回结果：" + resStg2);

                    if (string.IsNullOrEmpty(resStg2))
                    {
                        LogUtil.WriteLog("获取门店信息 -> 未响应");
                        return;
                    }
                    var jobject2 = JObject.Parse(resStg2);
                    if (jobject2.Value<int>("state") != 0)
                    {
                        LogUtil.WriteLog("获取门店信息 -> 请求失败：" + jobject2.Value<string>("des"));
                        return;
                    }
                    // Both minimum charge amounts are read as ints from the reply's data object;
                    // if login or the lookup fails, the values from the last good run stay.
                    ClientUtil.firstchargeminimoney = jobject2.Value<JObject>("data").Value<int>("firstchargeminimoney");
                    ClientUtil.chargeminimoney = jobject2.Value<JObject>("data").Value<int>("chargeminimoney");
                }
                catch (Exception ex)
                {
                    // Any parse error or missing field in either reply lands here, so the timer
                    // keeps running and retries at the next hourly tick.
                    LogUtil.WriteLog("获取令牌异常", ex);
                }
            }, null, 0, 1000 * 60 * 60);

            //本地HTTP服务
            try
            {
                // The listen port comes from config at load time; changing config.localPort later
                // does not move an already running service.
                service = new HttpService();

                // Config is built fluently: listen host, a console logger in the container, and
                // then plugins.
                service.Setup(new TouchSocket.Core.TouchSocketConfig()
                    .SetListenIPHosts(ClientUtil.config.localPort)
                     .ConfigureContainer(a =>
                     {
                         a.AddConsoleLogger();
                     })
                    .ConfigurePlugins(a =>
                    {
                        // The three custom plugins are registered before
                        // UseDefaultHttpServicePlugin, which is added last.
                        a.Add<MyDevTestPlug>();
                        a.Add<MyAuthPlug>();
                        a.Add<MyHttpPlug>();
                        a.UseDefaultHttpServicePlugin();//需要引用TouchSocket.Http;
                    }));

                service.Start();

                // The logged address is only a hint; the actual bind host depends on what
                // SetListenIPHosts makes of the configured port value.
                LogUtil.WriteLog($"本地服务已启动 访问地址：http://127.0.0.1:{ClientUtil.config.localPort}");
            }
            catch (Exception ex)
            {
                // A failed start leaves service as whatever was assigned, and loading continues so
                // the queue client and heartbeat still start.
                LogUtil.WriteLog("本地服务启动失败", ex);
            }

            // The queue name is the group id followed by "OpenDataHub", the same text
            // notifyHandler uses to find where the JSON body begins in each message.
            lorroviaRabbitMqClient = new LorroviaRabbitMqClient("ES代理服务-" + ClientUtil.config.gid, ClientUtil.config.rabbitMqHost, ClientUtil.config.gid + "OpenDataHub", 10, false, false, true);
            lorroviaRabbitMqClient.MessageHandler += notifyHandler;
            notifyThread = new Thread(lorroviaRabbitMqClient.StartService);
            // As a background thread it does not keep the process alive once the form closes.
            notifyThread.IsBackground = true;
            notifyThread.Start();

            //心跳包 1分钟发送一次
            heartBeatTimer = new Timer(state =>
            {
                try
                {
                    // The heartbeat identifies this install by ClientUtil.barCode as a query
                    // parameter; an empty reply is logged and the tick ends.
                    var resStg = HttpUtil.doGet("https://agent.example/EasyAgent/heartBeat?barCode=" + ClientUtil.barCode);
                    LogUtil.WriteLog("心跳服务 -> 返回结果：" + resStg);

                    if (string.IsNullOrEmpty(resStg))
                    {
                        LogUtil.WriteLog("心跳服务 -> 未响应");
                        return;
                    }
                    // The reply is read as a RespResult<string>; a false success flag stops the
                    // tick before any config change.
                    RespResult<string> resp = JsonConvert.DeserializeObject<RespResult<string>>(resStg);
                    if (!resp.success)
                    {
                        LogUtil.WriteLog("心跳服务 -> 请求失败：" + resp.des);
                        return;
                    }

                    if (!string.IsNullOrEmpty(resp.data))
                    {
                        // The data field is DES-decrypted with fixed key and IV strings, and the
                        // resulting JSON replaces the whole ClientUtil.config object, which the
                        // other timer and the queue handler read from then on.
                        string data = DesEncryption.Decrypt(resp.data, "KEY_XXXX", "IV_XXXXX");
                        Console.WriteLine("心跳服务::解密后数据长度：" + (data?.Length ?? 0));
                        ClientUtil.config = JsonConvert.DeserializeObject<ConfigInfo>(data);

                        //停用门店
                        if (ClientUtil.config.barStatus == 1)
                        {
                            // Kill ends the process at once, without running the FormClosing
                            // cleanup above.
                            Process.GetCurrentProcess().Kill();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the request, JSON or decryption are logged here and do not stop
                    // the timer.
                    LogUtil.WriteLog("心跳服务异常", ex);
                }
            }, null, 3000, 1000 * 60);

            // The menu check mark shows the current auto-start state read once at load.
            自启ToolStripMenuItem.Checked = AutoStartHelper.GetMeAutoStart();
        }

        #region 消息队列实现                

        /// <summary>
        /// Called by the queue client for each message, on the queue client's own thread. It strips
        /// everything up to the group prefix, parses the remainder as JSON and checks the "cmd"
        /// value against five known commands in turn; unknown commands produce no push, and any
        /// exception is logged without being rethrown.
        /// </summary>
        private void notifyHandler(string msg)
        {
            LogUtil.WriteLog("队列消息内容：" + msg);

            try
            {
                // With gid 12 the prefix is "12OpenDataHub|", so for "x12OpenDataHub|{...}" the
                // JSON parsed is "{...}".
                string prefix = ClientUtil.config.gid.ToString() + "OpenDataHub|";
                JObject jsonMsg = JObject.Parse(msg.Substring(msg.IndexOf(prefix) + prefix.Length));
                // If "cmd" is missing, Value<string> returns null and Equals throws, which the
                // catch below logs.
                if (jsonMsg.Value<string>("cmd").Equals("MemberActive"))
                {
                    // The fields are copied as-is from the message's data object into a flat
                    // payload; encryptaccount falls back to "" and placeId always comes from
                    // config.companyId.
                    string account = jsonMsg.Value<JObject>("data").Value<string>("account");
                    string membername = jsonMsg.Value<JObject>("data").Value<string>("membername");
                    string membertypestr = jsonMsg.Value<JObject>("data").Value<string>("membertypestr");
                    int sex = jsonMsg.Value<JObject>("data").Value<int>("sex");
                    string birthday = jsonMsg.Value<JObject>("data").Value<string>("birthday");
                    string basebalance = jsonMsg.Value<JObject>("data").Value<string>("basebalance");
                    string awardbalance = jsonMsg.Value<JObject>("data").Value<string>("awardbalance");
                    string encryptaccount = jsonMsg.Value<JObject>("data").Value<string>("encryptaccount");

                    JObject pushinfo = new JObject();
                    pushinfo.Add("eventType", "MemberActive");
                    pushinfo.Add("account", account);
                    pushinfo.Add("membername", membername);
                    pushinfo.Add("membertypestr", membertypestr);
                    pushinfo.Add("sex", sex);
                    pushinfo.Add("birthday", birthday);
                    pushinfo.Add("basebalance", basebalance);
                    pushinfo.Add("awardbalance", awardbalance);
                    pushinfo.Add("encryptaccount", encryptaccount ?? "");
                    pushinfo.Add("placeId", ClientUtil.config.companyId);

                    Console.WriteLine(pushinfo.ToString());

                    // The first argument is a Chinese label per event type, passed along with the
                    // payload to the push helper.
                    DalneroHelper.sendPushInfo("激活消息", pushinfo);
                }

                if (jsonMsg.Value<string>("cmd").Equals("MemberLogin"))
                {
                    string account = jsonMsg.Value<JObject>("data").Value<string>("account");
                    string membername = jsonMsg.Value<JObject>("data").Value<string>("membername");
                    string membertypestr = jsonMsg.Value<JObject>("data").Value<string>("membertypestr");
                    // For MemberLogin the machine name, area and start time are nested under
                    // data.netbarOnline, not directly under data.
                    string machinename = jsonMsg.Value<JObject>("data").Value<JObject>("netbarOnline").Value<string>("machinename");
                    int sex = jsonMsg.Value<JObject>("data").Value<int>("sex");
                    string birthday = jsonMsg.Value<JObject>("data").Value<string>("birthday");
                    string areaname = jsonMsg.Value<JObject>("data").Value<JObject>("netbarOnline").Value<string>("areaname");
                    int onlinestarttime = jsonMsg.Value<JObject>("data").Value<JObject>("netbarOnline").Value<int>("onlinestarttime");
                    string encryptaccount = jsonMsg.Value<JObject>("data").Value<string>("encryptaccount");

                    JObject pushinfo = new JObject();
                    pushinfo.Add("eventType", "MemberLogin");
                    pushinfo.Add("account", account);
                    pushinfo.Add("membername", membername);
                    pushinfo.Add("membertypestr", membertypestr);
                    pushinfo.Add("machinename", machinename);
                    pushinfo.Add("sex", sex);
                    pushinfo.Add("birthday", birthday);
                    pushinfo.Add("areaname", areaname);
                    pushinfo.Add("onlinestarttime", onlinestarttime);
                    pushinfo.Add("encryptaccount", encryptaccount ?? "");
                    pushinfo.Add("placeId", ClientUtil.config.companyId);

                    Console.WriteLine(pushinfo.ToString());

                    DalneroHelper.sendPushInfo("上机消息", pushinfo);
                }

                if (jsonMsg.Value<string>("cmd").Equals("MemberLogOff"))
                {
                    string account = jsonMsg.Value<JObject>("data").Value<string>("account");
                    string membername = jsonMsg.Value<JObject>("data").Value<string>("membername");
                    string membertypestr = jsonMsg.Value<JObject>("data").Value<string>("membertypestr");
                    // Unlike MemberLogin, MemberLogOff reads machinename, areaname and
                    // onlinestarttime straight from data.
                    string machinename = jsonMsg.Value<JObject>("data").Value<string>("machinename");
                    int basereserve = jsonMsg.Value<JObject>("data").Value<int>("basereserve");
                    int awardreserve = jsonMsg.Value<JObject>("data").Value<int>("awardreserve");
                    string basebalance = jsonMsg.Value<JObject>("data").Value<string>("basebalance");
                    string awardbalance = jsonMsg.Value<JObject>("data").Value<string>("awardbalance");
                    int sex = jsonMsg.Value<JObject>("data").Value<int>("sex");
                    string areaname = jsonMsg.Value<JObject>("data").Value<string>("areaname");
                    int onlinestarttime = jsonMsg.Value<JObject>("data").Value<int>("onlinestarttime");
                    int offlinetime = jsonMsg.Value<JObject>("data").Value<int>("offlinetime");
                    string encryptaccount = jsonMsg.Value<JObject>("data").Value<string>("encryptaccount");

                    JObject pushinfo = new JObject();
                    pushinfo.Add("eventType", "MemberLogOff");
                    pushinfo.Add("account", account);
                    pushinfo.Add("membername", membername);
                    pushinfo.Add("membertypestr", membertypestr);
                    pushinfo.Add("machinename", machinename);
                    pushinfo.Add("basereserve", basereserve);
                    pushinfo.Add("awardreserve", awardreserve);
                    pushinfo.Add("basebalance", basebalance);
                    pushinfo.Add("awardbalance", awardbalance);
                    pushinfo.Add("sex", sex);
                    pushinfo.Add("areaname", areaname);
                    pushinfo.Add("onlinestarttime", onlinestarttime);
                    pushinfo.Add("offlinetime", offlinetime);
                    pushinfo.Add("encryptaccount", encryptaccount ?? "");
                    pushinfo.Add("placeId", ClientUtil.config.companyId);

                    Console.WriteLine(pushinfo.ToString());

                    DalneroHelper.sendPushInfo("下机消息", pushinfo);
                }

                if (jsonMsg.Value<string>("cmd").Equals("PcChange"))
                {
                    string account = jsonMsg.Value<JObject>("data").Value<string>("account");
                    string membername = jsonMsg.Value<JObject>("data").Value<string>("membername");
                    string encryptaccount = jsonMsg.Value<JObject>("data").Value<string>("encryptaccount");
                    string sourcePc = jsonMsg.Value<JObject>("data").Value<string>("sourcePc");
                    string desPc = jsonMsg.Value<JObject>("data").Value<string>("desPc");
                    // For PcChange only the area name is read from data.netbarOnline; the source
                    // and target PCs sit directly under data.
                    string areaname = jsonMsg.Value<JObject>("data").Value<JObject>("netbarOnline").Value<string>("areaname");

                    JObject pushinfo = new JObject();
                    pushinfo.Add("eventType", "PcChange");
                    pushinfo.Add("account", account);
                    pushinfo.Add("membername", membername);
                    pushinfo.Add("encryptaccount", encryptaccount ?? "");
                    pushinfo.Add("sourcePc", sourcePc);
                    pushinfo.Add("desPc", desPc);
                    pushinfo.Add("areaname", areaname);
                    pushinfo.Add("placeId", ClientUtil.config.companyId);

                    Console.WriteLine(pushinfo.ToString());

                    DalneroHelper.sendPushInfo("换机消息", pushinfo);
                }

                // The recharge message carries no member profile, so it is looked up by account
                // before the payload is sent.
                if (jsonMsg.Value<string>("cmd").Equals("MemberRechargeOrder"))
                {
                    string account = jsonMsg.Value<JObject>("data").Value<string>("account");
                    string membername = jsonMsg.Value<JObject>("data").Value<string>("membername");
                    int orderfee = jsonMsg.Value<JObject>("data").Value<int>("orderfee");
                    int adwardfee = jsonMsg.Value<JObject>("data").Value<int>("adwardfee");
                    int orderid = jsonMsg.Value<JObject>("data").Value<int>("orderid");
                    int paytime = jsonMsg.Value<JObject>("data").Value<int>("paytime");
                    string remark = jsonMsg.Value<JObject>("data").Value<string>("remark");

                    JObject pushinfo = new JObject();
                    pushinfo.Add("eventType", "MemberRechargeOrder");
                    pushinfo.Add("account", account);
                    pushinfo.Add("membername", membername);
                    pushinfo.Add("orderfee", orderfee);
                    pushinfo.Add("adwardfee", adwardfee);
                    pushinfo.Add("orderid", orderid);
                    pushinfo.Add("paytime", paytime);
                    pushinfo.Add("remark", remark);

                    //查会员身份  EncryptAccount
                    JObject data = queryMemberInfo(account);
                    // If the lookup fails, the payload goes out without sex, birthday,
                    // membertypestr or encryptaccount, but still with placeId.
                    if (data != null)
                    {
                        int sex = data.Value<int>("sex");
                        string birthday = data.Value<string>("birthday");
                        string membertypestr = data.Value<string>("membertypestr");
                        string encryptaccount = data.Value<string>("encryptaccount");

                        pushinfo.Add("sex", sex);
                        pushinfo.Add("birthday", birthday);
                        pushinfo.Add("membertypestr", membertypestr);
                        pushinfo.Add("encryptaccount", encryptaccount ?? "");
                    }

                    pushinfo.Add("placeId", ClientUtil.config.companyId);

                    Console.WriteLine(pushinfo.ToString());

                    DalneroHelper.sendPushInfo("充值消息", pushinfo);
                }

            }
            catch (Exception ex)
            {
                LogUtil.WriteLog("MQ接收异常", ex);
            }
        }

        /// <summary>
        /// 会员查询接口
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        private JObject queryMemberInfo(string account)
        {
            // Posts the group id and account and returns the reply's "data" object, or null on an
            // empty reply, a non-zero state or any exception, so callers only need a null check.
            try
            {
                Dictionary<string, object> jsonRoot = new Dictionary<string, object>();
                jsonRoot.Add("gid", ClientUtil.config.gid);
                jsonRoot.Add("account", account);

                //添加请求头
                string reqUrl = ClientUtil.config.apiHost + "/member/queryByAccount";
                // Uses the same header source as the store lookup, so it depends on the token set
                // by the hourly timer.
                var resStg = HttpUtil.doPost(reqUrl, jsonRoot, HttpBodyUtil.GetHeaders());
                LogUtil.WriteLog("消息队列[会员查询接口] -> 响应信息：请求地址=" + reqUrl + " 返回结果=" + resStg);

                if (string.IsNullOrEmpty(resStg))
                {
                    LogUtil.WriteLog("消息队列[会员查询接口] -> 远端服务器未响应");
                    return null;
                }
                var jobject = JObject.Parse(resStg);
                if (jobject.Value<int>("state") != 0)
                {
                    LogUtil.WriteLog("消息队列[会员查询接口] -> 请求失败：" + jobject.Value<string>("des"));
                    return null;
                }
                return jobject.Value<JObject>("data");
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog("消息队列[会员查询接口]异常", ex);
                return null;
            }
        }

        #endregion                              

        #region 右键菜单

        private void 查询ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only one query window is kept: an open one is brought to the front instead of
            // opening a second.
            if (!Application.OpenForms.OfType<Frm_Query>().Any())
            {
                new Frm_Query().Show();
            }
            else
            {
                Application.OpenForms.OfType<Frm_Query>().FirstOrDefault().Activate();
            }
        }

        private void 设置ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Application.OpenForms.OfType<Frm_Set>().Any())
            {
                // The settings window gets this form as an argument and is also limited to a
                // single open instance.
                new Frm_Set(this).Show();
            }
            else
            {
                Application.OpenForms.OfType<Frm_Set>().FirstOrDefault().Activate();
            }
        }

        private void 自启ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The check mark decides the direction: a checked item turns auto-start off, an
            // unchecked one turns it on, and the mark is then flipped to match.
            if (自启ToolStripMenuItem.Checked)
            {
                AutoStartHelper.SetMeAutoStart(false);
                自启ToolStripMenuItem.Checked = false;
            }
            else
            {
                AutoStartHelper.SetMeAutoStart(true);
                自启ToolStripMenuItem.Checked = true;
            }
        }

        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("你确认要退出程序吗？", "警告：", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
            {
                // Close raises FormClosing, which runs the shutdown handler attached in
                // Frm_Main_Load.
                Close();
            }
        }
        #endregion

        #region 提示窗
        /// <summary>
        /// Posts the balloon through BeginInvoke, so other threads can call this method; errors
        /// from showing the balloon are logged, not thrown.
        /// </summary>
        public void NotifyIconTips(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon)
        {
            this.BeginInvoke(new Action(() =>
            {
                try
                {
                    notifyIcon.ShowBalloonTip(timeout, tipTitle, tipText, tipIcon);
                }
                catch (Exception ex)
                {
                    LogUtil.WriteLog("托盘文本提示异常", ex);
                }
            }));
        }

        /// <summary>
        /// Disposes the tray icon directly, without going through the form's Dispose.
        /// </summary>
        public void DisposeNotifyIcon()
        {
            notifyIcon.Dispose();
        }
        #endregion
    }
}
