/*
 * Runs a hidden tray application that hosts a local HTTP service and keeps a remote billing server
 * in step with queue events and periodic polling. On load the form hides itself, starts the HTTP
 * server over an html folder plus custom GET and POST plugins, and optionally subscribes to a
 * RabbitMQ queue whose messages go to notifyHandler. It then starts a sync of online machines and,
 * when enabled, a balance top-up loop. The background loops share _mres: they wait on it between
 * passes and stop once the exit menu item sets it. Closing the form stops the queue client and the
 * HTTP service and aborts the worker threads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using TouchSocket.Core;
using TouchSocket.Http;
using TouchSocket.Sockets;
using TaldaZo.Util;
using TaldaZo.Service;
using TaldaZo.Module;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace TaldaZo.View
{
    /// <summary>
    /// Tray-only form with no visible window of its own; its notify icon's context menu opens the
    /// other forms and exits the program.
    /// </summary>
    public class Frm_Main : Form
    {
        /// <summary>
        /// Local HTTP server, set to null after closing so a second FormClosing skips Stop.
        /// </summary>
        private HttpService service;
        /// <summary>
        /// Created only when ClientUtil.mqEvent is true, so it and notifyThread can stay null;
        /// FormClosing uses null-conditional calls for that reason.
        /// </summary>
        private LorroviaRabbitMqClient lorroviaRabbitMqClient;
        private Thread notifyThread;
        private Thread onlineMachineListThread;
        /// <summary>
        /// Exists only when ClientUtil.giveEnable is true.
        /// </summary>
        private Thread balanceChangeThread;
        private IContainer components;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem 设置ToolStripMenuItem;
        private ToolStripMenuItem 退出ToolStripMenuItem;
        private NotifyIcon notifyIcon;
        private ToolStripMenuItem 展示ToolStripMenuItem;
        private ToolStripMenuItem 查询ToolStripMenuItem;

        /// <summary>
        /// Shared stop signal: each worker loop waits on it between passes, and Set() in the exit
        /// handler makes Wait return true at once, so the loops end instead of sleeping again.
        /// </summary>
        ManualResetEventSlim _mres = new ManualResetEventSlim(false);

        public Frm_Main()
        {
            InitializeComponent();
            // Starts fully transparent so the window does not flash before Load hides it.
            this.Opacity = 0;
        }

        private void Frm_Main_Load(object sender, EventArgs e)
        {
            // BeginInvoke defers the hide until the message loop processes it, after Load has
            // returned; opacity is restored only once the form is hidden.
            this.BeginInvoke(new Action(delegate ()
            {
                Hide();
                Opacity = 1;
            }));

            // Static files are served from an html folder next to the executable; it is created
            // first so AddFolder is given an existing path.
            var html_folder = AppDomain.CurrentDomain.BaseDirectory + @"\html";
            if (!System.IO.Directory.Exists(html_folder))
            {
                System.IO.Directory.CreateDirectory(html_folder);
            }
            try
            {
                // A start failure is only logged and Load carries on, so the queue and sync
                // threads still start without the HTTP service.
                service = new HttpService();
                service.Setup(new TouchSocketConfig()
                    .SetListenIPHosts(new IPHost[] { ClientUtil.httpPort })
                    .ConfigureContainer(a =>
                    {
                        // The CORS policy named "cors" allows any origin and any method; UseCors
                        // below refers to it by that same name.
                        a.AddCors(corsOption =>
                        {
                            corsOption.Add("cors", corsBuilder =>
                            {
                                corsBuilder.AllowAnyMethod()
                                .AllowAnyOrigin();
                            });
                        });
                        a.AddConsoleLogger();
                    })
                    .ConfigurePlugins(a =>
                    {
                        a.UseCors("cors");
                        // The static folder is mapped to the site root for every file pattern; the
                        // custom GET and POST plugins follow, with the default service plugin
                        // added last.
                        a.UseHttpStaticPage().AddFolder(html_folder, "/", "*.*");
                        a.Add<MyGetHttpPlug>();
                        a.Add<MyPostHttpPlug>();
                        a.UseDefaultHttpServicePlugin();
                    }));

                service.Start();

                LogUtil.WriteLog("本地服务已启动");
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog("本地服务启动失败", ex);
            }

            if (ClientUtil.mqEvent)
            {
                LogUtil.WriteLog("MQ队列服务已开启");
                // The queue name is gid followed by OpenDataHub, the same prefix notifyHandler
                // later strips from each message.
                lorroviaRabbitMqClient = new LorroviaRabbitMqClient("ES插件-" + ClientUtil.gid, RabbitMqConfig.getRabbitMqUrl(), ClientUtil.gid + "OpenDataHub", 10, false, false, true);
                lorroviaRabbitMqClient.MessageHandler += notifyHandler;
                // StartService runs on a background thread so Load can return and the thread does
                // not keep the process alive after the UI exits.
                notifyThread = new Thread(lorroviaRabbitMqClient.StartService);
                notifyThread.IsBackground = true;
                notifyThread.Start();
            }

            // Unlike the queue and top-up workers, this sync thread starts regardless of settings.
            onlineMachineListThread = new Thread(onlineMachineListFunc);
            onlineMachineListThread.IsBackground = true;
            onlineMachineListThread.Start();

            if (ClientUtil.giveEnable)
            {
                LogUtil.WriteLog("开启奖励赠送服务");
                balanceChangeThread = new Thread(balanceChangeFunc);
                balanceChangeThread.IsBackground = true;
                balanceChangeThread.Start();
            }
        }

        /// <summary>
        /// Fetches the online machine list from the remote server in two steps: first request a
        /// queue id, then fetch the result for that id. Each failure or empty result uses continue,
        /// which in a do-while jumps to the condition, so the next attempt waits five minutes or
        /// ends if _mres is set. queueId persists across attempts, so once obtained only the result
        /// request is retried. The loop breaks after the first pass that returns data, so this sync
        /// succeeds at most once per run.
        /// </summary>
        private void onlineMachineListFunc()
        {
            LogUtil.WriteLog("八圈服务器 -> 开始同步在线上机数据");
            string queueId = "";
            do
            {
                try
                {
                    if (string.IsNullOrEmpty(queueId))
                    {
                        string httpResult = HttpUtil.doGet("http://" + ClientUtil.bqSerUrl + "/8q/client/list", null, DbzApiHelper.headers2());
                        LogUtil.WriteLog("八圈服务器 -> 查询队列ID 返回数据：" + httpResult);
                        if (string.IsNullOrEmpty(httpResult))
                        {
                            LogUtil.WriteLog("八圈服务器 -> 查询队列ID 未响应");
                            continue;
                        }

                        JObject jObjUserResult = JObject.Parse(httpResult);
                        if (jObjUserResult.Value<int>("code") != 0)
                        {
                            LogUtil.WriteLog(string.Format("八圈服务器 -> 查询队列ID 请求失败：{0} - {1}", jObjUserResult.Value<int>("code"), jObjUserResult.Value<string>("msg")));
                            continue;
                        }
                        // Kept for every later attempt; nothing here clears it.
                        queueId = jObjUserResult.Value<string>("data");
                        LogUtil.WriteLog("八圈服务器 -> 查询队列ID 请求成功 queueId=" + queueId);
                    }

                    if (!string.IsNullOrEmpty(queueId))
                    {
                        string httpResult = HttpUtil.doGet("http://" + ClientUtil.bqSerUrl + "/8q/async/result?queue_id=" + queueId, null, DbzApiHelper.headers2());
                        LogUtil.WriteLog("八圈服务器 -> 查询队列数据 返回数据：" + httpResult);
                        if (string.IsNullOrEmpty(httpResult))
                        {
                            LogUtil.WriteLog("八圈服务器 -> 查询队列数据 未响应");
                            continue;
                        }

                        JObject jObjUserResult = JObject.Parse(httpResult);
                        if (jObjUserResult.Value<int>("code") != 0)
                        {
                            LogUtil.WriteLog(string.Format("八圈服务器 -> 查询队列数据 请求失败：{0} - {1}", jObjUserResult.Value<int>("code"), jObjUserResult.Value<string>("msg")));
                            continue;
                        }

                        // An empty data array keeps the queue id and retries after the five-minute
                        // wait.
                        if (jObjUserResult.Value<JArray>("data").Count == 0)
                        {
                            LogUtil.WriteLog("八圈服务器 -> 查询队列数据 请求成功，无数据");
                            continue;
                        }

                        bool OK = false;
                        foreach (var item in jObjUserResult.Value<JArray>("data"))
                        {
                            string pc_name = item.Value<string>("computer_name");
                            string xy_user_id = item.Value<string>("xy_user_id");

                            // Every machine entry is saved, including those with no user id; user
                            // details are stored only when an id is present.
                            LocalServ.bq_machine_saveOrUpdate(pc_name, xy_user_id);

                            if (!string.IsNullOrEmpty(xy_user_id))
                            {
                                // The level id is always empty here; only the level name from the
                                // server is stored.
                                string xy_level_id = "";
                                string xy_level_name = item.Value<string>("level_name");
                                // One specific level name from the server is replaced by the
                                // locally configured ClientUtil.tmpCardTypeName; every other name
                                // passes through unchanged.
                                if ("临时卡".Equals(xy_level_name))
                                {
                                    xy_level_name = ClientUtil.tmpCardTypeName;
                                }
                                int xy_amount = item.Value<int>("balance_amount");
                                int xy_fee_amount = item.Value<int>("balance_fee");
                                string birthday = item.Value<string>("birthday");
                                // Example: sex 2 maps to gender 0, and any other value, such as 1,
                                // maps to 1.
                                int gender = item.Value<int>("sex") == 2 ? 0 : 1;
                                LocalServ.bq_user_saveOrUpdate(xy_user_id, xy_level_id, xy_level_name, xy_amount, xy_fee_amount, birthday, gender);
                            }
                            // Empty arrays already returned above, so OK becomes true as soon as
                            // the first item is processed.
                            OK = true;
                        }
                        LogUtil.WriteLog("八圈服务器 -> 结束同步在线上机数据 同步状态：" + (OK ? "成功" : "失败"));
                        break;
                    }
                }
                catch (ThreadAbortException ex)
                {
                    // An abort from FormClosing lands here and ends the loop instead of being
                    // logged as an ordinary error.
                    LogUtil.WriteLog("八圈服务器 -> 同步在线上机数据 服务已终止");
                    break;
                }
                catch (Exception ex)
                {
                    // Other errors, such as malformed JSON, are logged and the same step is
                    // retried after the wait.
                    LogUtil.WriteLog("八圈服务器 -> 同步在线上机数据 异常", ex);
                }
            }
            while (!_mres.Wait(TimeSpan.FromMinutes(5)));
        }

        /// <summary>
        /// Every fifteen minutes, checks each online user's balance on the remote server and tops
        /// it up when it is at or below the configured threshold. The body runs before the first
        /// wait, so the first pass starts immediately, and users are processed one second apart.
        /// ThreadAbortException ends the loop; other errors are logged and the next pass still
        /// runs.
        /// </summary>
        private void balanceChangeFunc()
        {
            do
            {
                try
                {
                    var onlineMachineList = getOnlineMachineList();
                    if (onlineMachineList.Count > 0)
                    {
                        foreach (var xy_user_id in onlineMachineList)
                        {
                            bool result = queryMemberBalance(xy_user_id);
                            if (result)
                            {
                                memberAddBalance(xy_user_id);
                            }
                            Thread.Sleep(1000);
                        }
                    }
                }
                catch (ThreadAbortException ex)
                {
                    LogUtil.WriteLog("八圈服务器 -> 监听用户余额变化 -> 服务已终止");
                    break;
                }
                catch (Exception ex)
                {
                    LogUtil.WriteLog("监听用户余额变化异常", ex);
                }
            }
            while (!_mres.Wait(TimeSpan.FromMinutes(15)));
        }

        /// <summary>
        /// Queries DbzApiHelper.host() for this gid's machines and returns the encryptaccount of
        /// each entry marked online with a non-empty account. This API reports status in "state"
        /// and "des" rather than "code" and "msg". Every failure path, including exceptions,
        /// returns an empty list, so the caller just skips that pass.
        /// </summary>
        private List<string> getOnlineMachineList()
        {
            try
            {
                // 获取在线用户列表
                string httpResult = HttpUtil.doGet(DbzApiHelper.host() + "/netbar/game/machineInfo?gid=" + ClientUtil.gid);
                if (string.IsNullOrEmpty(httpResult))
                {
                    LogUtil.WriteLog("ES插件 -> 获取上机列表 未响应");
                    return new List<string>();
                }

                JObject jObjUserResult = JObject.Parse(httpResult);
                if (jObjUserResult.Value<int>("state") != 0)
                {
                    LogUtil.WriteLog(string.Format("ES插件 -> 获取上机列表 请求失败：{0} - {1}", jObjUserResult.Value<int>("state"), jObjUserResult.Value<string>("des")));
                    return new List<string>();
                }

                List<string> xy_user_ids = new List<string>();
                foreach (var item in jObjUserResult.Value<JArray>("data"))
                {
                    var jObjItem = item as JObject;

                    bool online = jObjItem.Value<bool>("online");

                    string xy_user_id = jObjItem.Value<string>("encryptaccount");

                    if (online && !string.IsNullOrEmpty(xy_user_id))
                    {
                        xy_user_ids.Add(xy_user_id);
                    }
                }
                return xy_user_ids;
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog("ES插件 -> 获取上机列表 异常", ex);
                return new List<string>();
            }
        }

        /// <summary>
        /// Returns true only when the remote balance is at or below ClientUtil.userLessAmount *
        /// 100. Example: userLessAmount 5 gives 500, so a balance of 500 or 320 returns true and
        /// 501 returns false. An empty response, a non-zero code or an exception returns false, so
        /// no top-up happens.
        /// </summary>
        private bool queryMemberBalance(string xy_user_id)
        {
            try
            {
                string httpResult = HttpUtil.doGet("http://" + ClientUtil.bqSerUrl + "/8q/member/balance?xy_user_id=" + xy_user_id, null, DbzApiHelper.headers2());
                LogUtil.WriteLog("八圈服务器 -> 查询原计费指定会员余额 返回数据：" + httpResult);
                if (string.IsNullOrEmpty(httpResult))
                {
                    LogUtil.WriteLog("八圈服务器 -> 查询原计费指定会员余额 未响应");
                    return false;
                }

                JObject jObjUserResult = JObject.Parse(httpResult);
                if (jObjUserResult.Value<int>("code") != 0)
                {
                    LogUtil.WriteLog(string.Format("八圈服务器 -> 查询原计费指定会员余额  请求失败：{0} - {1}", jObjUserResult.Value<int>("code"), jObjUserResult.Value<string>("msg")));
                    return false;
                }

                if (ClientUtil.userLessAmount * 100 < jObjUserResult.Value<JObject>("data").Value<int>("balance"))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog("八圈服务器 -> 查询原计费指定会员余额  异常", ex);
                return false;
            }
        }
        /// <summary>
        /// Posts a top-up of ClientUtil.userGiveAmount * 100 for the user; for example, 2 sends
        /// money 200. order_id comes from velmeDex.GetTimeStamp(), or an empty string if that
        /// returns null. The outcome is only logged, and the caller gets no success flag.
        /// </summary>
        private void memberAddBalance(string xy_user_id)
        {
            try
            {
                LogUtil.WriteLog("八圈服务器 -> 指定会员加奖励 卡号=" + xy_user_id + " 开始");

                JObject jObj = new JObject();
                jObj.Add("xy_user_id", xy_user_id);
                jObj.Add("order_id", velmeDex.GetTimeStamp() ?? "");
                jObj.Add("money", ClientUtil.userGiveAmount * 100);
                string httpResult = HttpUtil.doPostJson("http://" + ClientUtil.bqSerUrl + "/8q/member/balance", jObj.ToString(Newtonsoft.Json.Formatting.None), DbzApiHelper.headers2());
                LogUtil.WriteLog("八圈服务器 -> 指定会员加奖励 返回数据：" + httpResult);
                if (string.IsNullOrEmpty(httpResult))
                {
                    LogUtil.WriteLog("八圈服务器 -> 指定会员加奖励 卡号=" + xy_user_id + " 未响应");
                    return;
                }

                JObject jObjUserResult = JObject.Parse(httpResult);
                if (jObjUserResult.Value<int>("code") != 0)
                {
                    LogUtil.WriteLog(string.Format("八圈服务器 -> 指定会员加奖励 卡号={0} 请求失败：{1} - {2}", xy_user_id, jObjUserResult.Value<int>("code"), jObjUserResult.Value<string>("msg")));
                    return;
                }

                LogUtil.WriteLog("八圈服务器 -> 指定会员加奖励 卡号=" + xy_user_id + " 完毕");
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog("八圈服务器 -> 指定会员加奖励 卡号=" + xy_user_id + " 异常", ex);
            }
        }

        /// <summary>
        /// Called on the queue client's thread for each message. The payload is the text after the
        /// first occurrence of gid + "OpenDataHub|"; for gid 42, "...42OpenDataHub|{...}" leaves
        /// "{...}" for JObject.Parse. Only the MemberLogin, MemberLogOff and PcChange commands are
        /// acted on, and any other command is parsed and ignored. Any exception is caught and
        /// logged, so a bad message never stops the queue thread.
        /// </summary>
        private void notifyHandler(string msg)
        {
            if (ClientUtil.outMqLog)
            {
                LogUtil.WriteLog("队列消息内容：" + msg);
            }

            try
            {
                int offset1 = msg.IndexOf(ClientUtil.gid + "OpenDataHub|");
                string msg1 = msg.Substring(offset1 + ClientUtil.gid.Length + "OpenDataHub|".Length);
                JObject jobj = JObject.Parse(msg1);

                // MemberLogin会员成功上机
                if (jobj.Value<string>("cmd").Equals("MemberLogin"))
                {
                    // A login is only logged; nothing is saved.
                    string userName = jobj.Value<JObject>("data").Value<string>("membername");
                    string userUUID = jobj.Value<JObject>("data").Value<string>("account");

                    string machineNode = jobj.Value<JObject>("data").Value<JObject>("netbarOnline").Value<string>("machinename");

                    LogUtil.WriteLog("客户端登录成功：机器号=" + machineNode + " 姓名=" + userName + " 卡号=" + userUUID);
                }

                // MemberLogOff会员成功下机
                if (jobj.Value<string>("cmd").Equals("MemberLogOff"))
                {
                    string userName = jobj.Value<JObject>("data").Value<string>("membername");
                    string userUUID = jobj.Value<JObject>("data").Value<string>("account");
                    string pcName = jobj.Value<JObject>("data").Value<string>("machinename");
                    // 下机方式
                    int endway = jobj.Value<JObject>("data").Value<int>("endway");
                    LogUtil.WriteLog("ES事件结账：机器号=" + pcName + " 姓名=" + userName + " 卡号=" + userUUID);
                    // Only logoffs that carry a machine name and have an endway of 1, 5, 9, 11 or
                    // 12 are recorded; every other logoff is only logged.
                    if (!string.IsNullOrEmpty(pcName))
                    {
                        if (endway == 1 || endway == 5 || endway == 9
                            || endway == 11 || endway == 12)
                        {
                            // The machine is saved locally first. The toast is then shown through
                            // BeginInvoke, because this handler runs on the queue thread rather
                            // than the UI thread, and the external notice is sent last.
                            LocalServ.dbz_save(pcName, true);

                            this.BeginInvoke(new Action(delegate ()
                            {
                                Frm_Notice.ShowNotification("机器号：" + pcName + " 计费中，已结账");
                            }));

                            send(pcName);
                        }
                    }
                }

                // PcChange会员成功换机
                if (jobj.Value<string>("cmd").Equals("PcChange"))
                {
                    string userName = jobj.Value<JObject>("data").Value<string>("membername");
                    string userUUID = jobj.Value<JObject>("data").Value<string>("account");

                    string sourcePc = jobj.Value<JObject>("data").Value<string>("sourcePc");
                    // 离开的机器
                    string desPc = jobj.Value<JObject>("data").Value<string>("desPc");
                    // 要去的机器

                    LogUtil.WriteLog("客户端[换机]登录成功：原机器号=" + sourcePc + " 现机器号=" + desPc + " 姓名=" + userName + " 卡号=" + userUUID);

                    // On a machine change, the source machine is saved and pushed the same way as
                    // a checkout, but without a toast.
                    if (!string.IsNullOrEmpty(sourcePc))
                    {
                        LocalServ.dbz_save(sourcePc, true);
                        send(sourcePc);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog("MQ接收异常", ex);
            }
        }

        /// <summary>
        /// Does nothing unless ClientUtil.pushUrl is set. The POST runs on a thread-pool task so
        /// the queue handler does not wait on the network. The body has the form
        /// {"msgtype":"text","text":{"content":...}}, and the reply is only logged.
        /// </summary>
        private void send(string pcName)
        {
            if (string.IsNullOrEmpty(ClientUtil.pushUrl))
            {
                return;
            }

            LogUtil.WriteLog("ES结账事件 -> 机器号：" + pcName);
            Task.Run(() =>
            {
                var postData1 = new JObject();
                postData1.Add("content", "结账通知\r\n机器号：" + pcName + "\r\n请工作人员手动处理！");
                var postData = new JObject();
                postData.Add("msgtype", "text");
                postData.Add("text", postData1);
                string result = HttpUtil.doPostJson(ClientUtil.pushUrl, postData.ToString(Newtonsoft.Json.Formatting.None));
                LogUtil.WriteLog("ES结账事件 -> 发送通知 -> 返回结果：" + result);
            });
        }

        private void 展示ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each menu handler opens the target form or brings an already open one forward
            // through FormHelper.ShowOrActivateForm.
            FormHelper.ShowOrActivateForm<Frm_Html>();
        }

        private void 查询ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormHelper.ShowOrActivateForm<Frm_QueryUserInfo>();
        }

        private void 设置ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormHelper.ShowOrActivateForm<Frm_Set>();
        }

        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Setting _mres before Close lets the sync and top-up loops leave their waits on their
            // own; Close then raises Frm_Main_FormClosing.
            DialogResult dr = MessageBox.Show("你确认要退出程序吗？", "警告：", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            if (dr == DialogResult.OK)
            {
                _mres.Set();
                LogUtil.WriteLog("程序退出");
                Close();
            }
        }

        public void DisposeNotifyIcon()
        {
            // Removes the tray icon from the notification area.
            this.notifyIcon.Dispose();
        }

        private void Frm_Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Shutdown order: close the queue client before aborting its thread, stop and drop the
            // HTTP service, then abort the two worker threads, whose loops catch
            // ThreadAbortException and exit. The null-conditional calls cover any parts Load never
            // created.
            lorroviaRabbitMqClient?.CloseService(true);
            notifyThread?.Abort();
            service?.Stop();
            service = null;
            onlineMachineListThread?.Abort();
            balanceChangeThread?.Abort();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the context menu and the tray icon created in InitializeComponent,
            // so disposing it releases both.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Frm_Main));
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.展示ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.查询ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.设置ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.退出ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.展示ToolStripMenuItem,
            this.查询ToolStripMenuItem,
            this.设置ToolStripMenuItem,
            this.退出ToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(101, 92);
            // 
            // 展示ToolStripMenuItem
            // 
            this.展示ToolStripMenuItem.Name = "展示ToolStripMenuItem";
            this.展示ToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.展示ToolStripMenuItem.Text = "展示";
            this.展示ToolStripMenuItem.Click += new System.EventHandler(this.展示ToolStripMenuItem_Click);
            // 
            // 查询ToolStripMenuItem
            // 
            this.查询ToolStripMenuItem.Name = "查询ToolStripMenuItem";
            this.查询ToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.查询ToolStripMenuItem.Text = "查询";
            this.查询ToolStripMenuItem.Click += new System.EventHandler(this.查询ToolStripMenuItem_Click);
            // 
            // 设置ToolStripMenuItem
            // 
            this.设置ToolStripMenuItem.Name = "设置ToolStripMenuItem";
            this.设置ToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.设置ToolStripMenuItem.Text = "设置";
            this.设置ToolStripMenuItem.Click += new System.EventHandler(this.设置ToolStripMenuItem_Click);
            // 
            // 退出ToolStripMenuItem
            // 
            this.退出ToolStripMenuItem.Name = "退出ToolStripMenuItem";
            this.退出ToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.退出ToolStripMenuItem.Text = "退出";
            this.退出ToolStripMenuItem.Click += new System.EventHandler(this.退出ToolStripMenuItem_Click);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenuStrip;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "ES同步服务插件";
            this.notifyIcon.Visible = true;
            // 
            // Frm_Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(477, 292);
            this.Name = "Frm_Main";
            this.Text = "Frm_Main";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Frm_Main_FormClosing);
            this.Load += new System.EventHandler(this.Frm_Main_Load);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
