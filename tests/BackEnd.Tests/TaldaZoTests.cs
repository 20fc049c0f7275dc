using Newtonsoft.Json.Linq;
using StackExchange.Redis;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TaldaZo.Service;
using TaldaZo.Util;
using TaldaZo.View;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>TaldaZo's Frm_Main, started on a config.ini that points it at the stand-ins.</summary>
    public static class Talda
    {
        public static readonly Frm_Main Main;
        public const string Url = "http://127.0.0.1:7899";
        public static readonly IDatabase Redis = ConnectionMultiplexer.Connect("127.0.0.1:6379").GetDatabase();
        public static readonly string T1, T2;

        static Talda()
        {
            File.Delete(Env.Dir + "TaldaZo.db");
            foreach (var pc in new[] { "A06", "A07", "A08" }) Redis.KeyDelete("userInfoCache-" + pc);
            File.WriteAllLines(Env.Dir + "config.ini", new[] { "[config]", "clientType=0", "uniacid=1", "gid=2", "netbarName=测试网吧",
                "mqEvent=1", "defaultPassword=pw-1", "giveEnable=1", "userLessAmount=5", "userGiveAmount=2", "tipsTime=5", "pushUrl=" + Env.Backend + "/webhook",
                "bqSerUrl=127.0.0.1:" + Env.BackendPort });
            // t1 sits at the top-up limit, t2 just past it
            T1 = Env.Member(new { account = "t1", membername = "赵六", membertype = 2, sex = 0, basebalance = 500, pcName = "A06" })["data"].Value<string>("encryptaccount");
            T2 = Env.Member(new { account = "t2", membername = "钱七", membertype = 1, sex = 1, basebalance = 501, pcName = "A07" })["data"].Value<string>("encryptaccount");
            Main = Env.Ui(() => { var f = new Frm_Main(); f.Show(); return f; });
            Env.WaitFor(() => LocalServ.bq_machine_query("A07") == T2, "billing sync did not run");
        }

        public static JObject Get(string path) => JObject.Parse(Env.Get(Url + path));
        public static JObject Post(string path, string body = "") => JObject.Parse(Env.Post(Url + path, body, "text/plain"));
        public static JObject Backend(string account) =>
            JObject.Parse(Env.Post(Env.Backend + "/member/queryByAccount", "account=" + account, "application/x-www-form-urlencoded"))["data"] as JObject;
    }

    public class TaldaZoTests
    {
        public TaldaZoTests() { _ = Talda.Main; }

        [Fact]
        public void GetUserId_DatabaseThenCache()
        {
            var r = Talda.Get("/getUserId?type=1&pcName=A06");
            Assert.Equal(0, r.Value<int>("state"));
            Assert.Equal(Talda.T1, r["data"].Value<string>("memberId"));
            Assert.Contains("%22gid%22%3A%222%22", r["data"].Value<string>("esRealNameUrl"));
            Assert.Equal("pw-1", r["data"].Value<string>("password"));
            Assert.Equal("读取缓存成功", Talda.Get("/getUserId?type=2&pcName=A06").Value<string>("des"));

            Talda.Redis.StringSet("userInfoCache-A07", "{\"memberId\":\"cached\"}", TimeSpan.FromSeconds(30));
            Assert.Equal("cached", Talda.Get("/getUserId?type=1&pcName=A07")["data"].Value<string>("memberId"));
        }

        [Fact]
        public void GetUserId_Refusals()
        {
            Assert.Equal("请求类型或机器名称为空", Talda.Get("/getUserId?pcName=A06").Value<string>("des"));
            Assert.Equal("未定义的请求类型", Talda.Get("/getUserId?type=3&pcName=A06").Value<string>("des"));
            Assert.Equal("原计费未上机", Talda.Get("/getUserId?type=1&pcName=Z1").Value<string>("des"));
            Assert.Equal("读取缓存失败", Talda.Get("/getUserId?type=2&pcName=Z1").Value<string>("des"));
        }

        [Fact]
        public void LoginStatusLogAndEncryptAccount()
        {
            Assert.Equal(0, Talda.Get("/pushLoginStatus?pcName=A08").Value<int>("state"));
            var ttl = Talda.Redis.KeyTimeToLive("loginStatus-A08");
            Assert.InRange(ttl.Value.TotalSeconds, 590, 600);
            Assert.Equal(0, Talda.Post("/putLog?pcName=A08", "client-log-line").Value<int>("state"));
            Assert.Contains(Directory.GetFiles(Env.Dir + "logs"), f => File.ReadAllText(f).Contains("日志上报内容=client-log-line"));
            Assert.Equal("日志内容为空", Talda.Post("/putLog?pcName=A08").Value<string>("des"));
            Assert.Equal("关联加密账号未启用", Talda.Post("/updateEncryptAccount").Value<string>("des"));
        }

        [Fact]
        public void StaticPagesWithCors()
        {
            var reply = new System.Net.Http.HttpClient().GetAsync(Talda.Url + "/").Result;
            Assert.Contains("ES同步服务插件", reply.Content.ReadAsStringAsync().Result);
            Assert.Equal("*", reply.Headers.GetValues("Access-Control-Allow-Origin").Single());
        }

        [Fact]
        public void ScanFollow_ShowsCodeThenActivatesAndCloses()
        {
            Assert.Equal("原计费未上机", Talda.Post("/scanFollow?pcName=Z1").Value<string>("des"));
            Assert.Equal(0, Talda.Post("/scanFollow?pcName=A07").Value<int>("state"));
            Frm_ScanFollow form = null;
            Env.WaitFor(() => (form = Env.Ui(() => Application.OpenForms.OfType<Frm_ScanFollow>().FirstOrDefault())) != null, "window did not open");
            Env.WaitFor(() => Env.Ui(() => Env.Field<PictureBox>(form, "pb_showCode").Image) != null, "no QR code");
            Env.Member(new { account = "t2", bound = true });
            Env.WaitFor(() => Env.Ui(() => form.IsDisposed), "window did not close after activation", 30);

            // a window closed before activation queries no more
            Assert.Equal(0, Talda.Post("/scanFollow?pcName=A06").Value<int>("state"));
            Env.WaitFor(() => (form = Env.Ui(() => Application.OpenForms.OfType<Frm_ScanFollow>().FirstOrDefault())) != null, "window did not open");
            Env.WaitFor(() => Env.Ui(() => Env.Field<PictureBox>(form, "pb_showCode").Image) != null, "no QR code");
            Env.Ui(() => form.Close());
            Env.Member(new { account = "t1", bound = true });
            System.Threading.Thread.Sleep(6000);
            Assert.False(Talda.Backend("t1").Value<bool>("active"));
        }

        [Fact]
        public void Velme_IsNumTakesTheWholeString()
        {
            Assert.True(velmeDex.IsNum("2024"));
            Assert.False(velmeDex.IsNum("A01"));
        }

        [Fact]
        public void Sync_FillsTablesAndTopsUpAtTheLimit()
        {
            var u1 = LocalServ.bq_user_query(Talda.T1);
            Assert.Equal(ClientUtil.tmpCardTypeName, u1.levelName);
            Assert.Equal(0, u1.sex);
            Assert.Equal(1, LocalServ.bq_user_query(Talda.T2).sex);
            Env.WaitFor(() => Talda.Backend("t1").Value<int>("awardbalance") == 200, "t1 was not topped up");
            Assert.Equal(0, Talda.Backend("t2").Value<int>("awardbalance"));
        }

        [Fact]
        public void RabbitMq_CheckoutEventsMarkNotifyAndPush()
        {
            Env.Publish("2OpenDataHub", JObject.FromObject(new { cmd = "MemberLogOff", data = new { machinename = "B02", endway = 2 } }));
            Env.Publish("2OpenDataHub", JObject.FromObject(new { cmd = "PcChange", data = new { sourcePc = "B03", desPc = "B04" } }));
            Env.Publish("2OpenDataHub", JObject.FromObject(new { cmd = "MemberLogOff", data = new { machinename = "B01", endway = 1 } }));
            Env.WaitFor(() => LocalServ.dbz_query().Any(x => x.pcName == "B01"), "B01 not marked");
            var marked = LocalServ.dbz_query().Select(x => x.pcName).ToList();
            Assert.Contains("B03", marked);
            Assert.DoesNotContain("B02", marked);
            Env.WaitFor(() => Env.Ui(() => Application.OpenForms.OfType<Frm_Notice>().Any(f => f.Controls[0].Text.Contains("B01"))), "no notice");
            Env.WaitFor(() => Env.Pushes("/webhook").Any(p => p.Value<string>("body").Contains("B01")), "no webhook push");
        }

        [Fact]
        public void Tray_ShowQueryAndSettings()
        {
            string text = Env.Ui(() =>
            {
                Env.Field<ToolStripMenuItem>(Talda.Main, "查询ToolStripMenuItem").PerformClick();
                var f = Application.OpenForms.OfType<Frm_QueryUserInfo>().Single();
                Env.Field<TextBox>(f, "tb_pcName").Text = "A06";
                Env.Field<Button>(f, "btn_query").PerformClick();
                f.Close();
                return Env.Field<TextBox>(f, "tb_text").Text;
            });
            Assert.Contains(Talda.T1, text);

            Env.Ui(() =>
            {
                Env.Field<ToolStripMenuItem>(Talda.Main, "设置ToolStripMenuItem").PerformClick();
                var f = Application.OpenForms.OfType<Frm_Set>().Single();
                f.Controls["tb_tipsTime"].Text = "9";
                ((Button)f.Controls["btn_save"]).PerformClick();
            });
            Assert.Equal(9, ClientUtil.tipsTime);

            Assert.True(Env.Ui(() =>
            {
                Env.Field<ToolStripMenuItem>(Talda.Main, "展示ToolStripMenuItem").PerformClick();
                var f = Application.OpenForms.OfType<Frm_Html>().Single();
                f.Close();
                return f.IsDisposed;
            }));
        }
    }
}
