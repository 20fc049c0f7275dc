/*
 * Shows a QR verification window for one member and closes it when the member's account is
 * activated or after a countdown. A thread-pool timer runs every 5 s and queries the remote member
 * service with userId as encryptAccount. When the query succeeds, it calls the activate endpoint
 * with the same parameters. When activation succeeds, it shows a success image, waits 2 s and
 * closes the window. When the query fails, the first failure builds a JSON of the member data and
 * shows the QR image made from it. A separate one-second UI timer closes the window when its
 * countdown runs out, and closing disposes the query timer.
 */
using TaldaZo.Module;
using TaldaZo.Properties;
using TaldaZo.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace TaldaZo.View
{
    public partial class Frm_ScanFollow : Form
    {
        private string userName = "";
        private string userId = "";
        private string userLevel = "";
        private string userBalance = "0";
        private string userAward = "0";
        private string birthday = "";
        private int sex;

        /// <summary>
        /// The countdown in seconds: the title shows 119 after the first tick and 0 after the
        /// 120th, and the 121st tick closes the window.
        /// </summary>
        private int countExit = 120;
        /// <summary>
        /// Cleared after the first failed query, so the QR image is built and shown only once per
        /// window.
        /// </summary>
        private bool openIdOk = true;
        // 1 while a query runs: a tick that comes meanwhile is skipped
        private int querying;

        public System.Threading.Timer  queryMemberTimer;

        public Frm_ScanFollow(string userName, string userId, string userLevel , 
            string userBalance , string userAward , string birthday , int sex)
        {
            InitializeComponent();
            this.userName = userName;
            this.userId = userId;
            this.userLevel = userLevel;
            this.userBalance = userBalance;
            this.userAward = userAward;
            this.birthday = birthday;
            this.sex = sex;

            CheckForIllegalCrossThreadCalls = false;
        }

        private void Frm_ScanFollow_Load(object sender, EventArgs e)
        {
            //如果从核验页面进来 可能会跨屏被遮挡 放到副屏中间去
            if (ClientUtil.scanFollowSlaveShow)
            {
                //获取主屏
                string mainScreenDeviceName = Screen.FromControl(this).DeviceName;
                //获取副屏
                foreach (Screen screen in Screen.AllScreens)
                {
                    // Every screen other than the one holding the form gets the window, so with
                    // several other screens the last one listed wins.
                    if (screen.DeviceName != mainScreenDeviceName)
                    {
                        this.Location = new Point(screen.Bounds.Left + (screen.Bounds.Width / 2 - this.Width / 2) , (screen.Bounds.Height-  this.Height)/ 2);
                    }
                }
               
            }

            timer1.Interval = 1000;
            timer1.Enabled = true;
            lb_memberName.Text = $"请用户 {userName} 扫码核验";

            // Due time 0 makes the first query run at once, and then one runs every 5000 ms on a
            // thread-pool thread, so UI updates below go through Invoke.
            queryMemberTimer = new System.Threading.Timer((state) =>
            {
                // Marks a query as running and skips this tick if another is still running, for
                // example when a slow response or the 2 s wait lasts past the next 5 s tick.
                if (Interlocked.Exchange(ref querying, 1) == 1) return;
                try
                {
                    string encryptAccount = userId;
                    IDictionary <string , object> Params = DbzApiHelper.parameters();
                    Params.Add("encryptAccount", encryptAccount);
                    Params.Add("needBind", 1);

                    Dictionary<string, string> headers = DbzApiHelper.headers2();

                    string serverIp = DbzApiHelper.host();

                    string result = HttpUtil.doPost(serverIp + "/member/third/query", Params , headers);

                    if (string.IsNullOrEmpty(result))
                    {
                        LogUtil.WriteLog($"新接口::查询::服务器未响应 -> 姓名：{userName} 账号：{userId} 加密卡号：{encryptAccount}");
                        return;
                    }

                    JObject o = JObject.Parse(result);

                    // A state of 0 counts as success for both the query and the activation. Any
                    // other value, or a missing field, which Value<int> reads as 0, falls to the
                    // branches below.
                    if (o.Value<int>("state") == 0)
                    {
                        //查询成功则激活
                        result = HttpUtil.doPost(serverIp + "/surf/third/active", Params , headers);

                        if (string.IsNullOrEmpty(result))
                        {
                            LogUtil.WriteLog($"新接口::激活::服务器未响应 -> 姓名：{userName} 账号：{userId} 加密卡号：{encryptAccount}");
                            return;
                        }

                        o = JObject.Parse(result);

                        if (o.Value<int>("state") == 0)
                        {
                            //激活成功后直接退出窗体
                            LogUtil.WriteLog($"新接口::激活::成功 -> 姓名：{userName} 账号：{userId} 加密卡号：{encryptAccount}");

                            // Disposing the timer inside its own callback stops later ticks, and
                            // this callback still finishes. Setting the field to null also makes
                            // the FormClosing cleanup do nothing.
                            queryMemberTimer?.Dispose();
                            queryMemberTimer = null;

                            this.Invoke(new Action(() => pb_showCode.Image = Resources.wxok));

                            // Keeps the success image visible for 2 s before closing. This runs on
                            // the timer thread, so the UI stays responsive.
                            Thread.Sleep(2000);

                            this.Invoke(new Action(this.Close));
                        }
                        else
                        {
                            LogUtil.WriteLog($"新接口::激活::失败 -> {o.Value<string>("des")} -> 姓名：{userName} 账号：{userId} 加密卡号：{encryptAccount}");
                        }
                    }
                    else if (openIdOk)
                    {
                        LogUtil.WriteLog($"新接口::查询::未找到 -> 姓名：{userName} 账号：{userId} 加密卡号：{encryptAccount}");

                        openIdOk = false;

                        JObject json = new JObject();

                        json.Add("provide", 1);
                        json.Add("clientType", ClientUtil.clientType);
                        json.Add("uniacid", ClientUtil.uniacid);
                        json.Add("gid", ClientUtil.gid);
                        json.Add("netbarName" , ClientUtil.netbarName);
                        json.Add("userName", userName);
                        json.Add("encryptAccount", encryptAccount);
                        json.Add("memberTypeName", userLevel);
                        json.Add("baseBalance", userBalance);
                        json.Add("awardBalance", userAward);
                        json.Add("birthday", birthday);
                        json.Add("sex", sex);
                        json.Add("tempBalance", 0);
                        json.Add("importMoneyType", ClientUtil.importMode);



                        Console.WriteLine("生成核验码数据："+json.ToString(Formatting.None));

                        // The JSON text goes through EsHelper.make and then velmeDex.qrcode, and
                        // the resulting image replaces the picture box content on the UI thread.
                        var code = velmeDex.qrcode(EsHelper.make(json));
                        this.Invoke(new Action(() => pb_showCode.Image = code));
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.WriteLog("查询用户信息异常", ex);
                }
                finally
                {
                    // Runs even after the early returns and exceptions above, so the next tick can
                    // query again.
                    querying = 0;
                }
            }, null, 0, 5000);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (countExit == 0)
            {
                this.Close();
                return;
            }

            countExit--;
            this.Text = $"用户信息 - {countExit}秒后关闭";
        }

        private void Frm_ScanFollow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops further queries once the window closes, whether it closes by countdown, by
            // successful activation or by the user.
            queryMemberTimer?.Dispose();
            queryMemberTimer = null;
        }
    }
}
