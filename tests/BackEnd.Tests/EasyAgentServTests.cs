using EasyAgentServ.Entity;
using EasyAgentServ.Util;
using EasyAgentServ.View;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>EasyAgentServ's Frm_Main, started as after a granted licence.</summary>
    public static class Agent
    {
        public static readonly Frm_Main Main;
        public static readonly string Url = "http://127.0.0.1:" + Env.FreePort();
        public static readonly List<string> AllRoutes = new List<string> { "chargeMember", "addMember", "queryMember", "active", "login",
            "logout", "changePc", "machineInfo", "applySeat", "querySeat", "cancelSeat", "cancelOneSeat", "queryPeriod", "activePeriod",
            "queryRate", "changeBalance", "seatKeyUnlock", "getRechargeList", "queryAreaMachineMemberTypeList", "queryOnlineMemberInfo" };

        static Agent()
        {
            ClientUtil.config = new ConfigInfo
            {
                gid = 1, uniacid = 1, barCode = "T1", netbarName = "测试网吧", barAccount = "bar", barPassword = "bar",
                localPort = new Uri(Url).Port, rabbitMqHost = "amqp://guest:guest@127.0.0.1:5672/", apiHost = Env.Backend,
                apiAuth = AllRoutes, companyId = "C1", companyToken = "tok", companyApiHost = Env.Backend,
                companyCommKey = "commkey", companyCommIv = "12345678", devMode = true
            };
            Main = Env.Ui(() => { var f = new Frm_Main(); f.Show(); return f; });
            Env.WaitFor(() => ClientUtil.chargeminimoney != 0, "token timer did not run");
        }

        public static string Seal(JObject body) =>
            WebUtility.UrlEncode(DesEncryption.Encrypt(body.ToString(), "commkey", "12345678"));

        public static JObject Call(string route, object body, string time = null, string sign = null)
        {
            time = time ?? velmeDex.GetTimeStamp();
            string raw = body is string s ? s : Seal(JObject.FromObject(body));
            return JObject.Parse(Env.Post(Url + "/api/" + route, raw, "text/plain",
                ("time", time), ("sign", sign ?? SecureUtil.Md5(time + "tok"))));
        }

        public static JToken Data(JObject reply) =>
            JToken.Parse(DesEncryption.Decrypt(WebUtility.UrlDecode(reply.Value<string>("data")), "commkey", "12345678"));
    }

    public class EasyAgentServTests
    {
        public EasyAgentServTests() { _ = Agent.Main; }

        private static void Ok(JObject r) => Assert.True(r.Value<int>("code") == 0, r.ToString());

        [Fact]
        public void LocalApi_MemberRoutesForwardToBackend()
        {
            Ok(Agent.Call("addMember", new { account = "a1", membername = "李四", sex = "1", password = "p", basebalance = "100", awardbalance = "0" }));
            Ok(Agent.Call("chargeMember", new { account = "a1", basebalance = 250 }));
            var member = Agent.Data(Agent.Call("queryMember", new { account = "a1" }));
            Assert.Equal("李四", member.Value<string>("membername"));
            Assert.Equal(350, member.Value<int>("basebalance"));

            Ok(Agent.Call("login", new { account = "a1", pcName = "A02" }));
            Ok(Agent.Call("changePc", new { account = "a1", sourcePc = "A02", desPc = "A03" }));
            var online = Agent.Data(Agent.Call("queryOnlineMemberInfo", new { machineName = "A03" }));
            Assert.Equal("a1", online.Value<string>("account"));
            Ok(Agent.Call("logout", new { account = "a1", pcName = "A03" }));
            Assert.Equal("此机器未上机", Agent.Call("queryOnlineMemberInfo", new { machineName = "A03" }).Value<string>("msg"));
        }

        [Fact]
        public void LocalApi_SeatsPeriodsRatesAndLists()
        {
            Env.Member(new { account = "s1", basebalance = 5000 });
            Ok(Agent.Call("applySeat", new { account = "s1", starttime = 1, endtime = 2, list = new[] { new { areaId = 1, machineId = 4, pcName = "A04" } } }));
            var seats = (JArray)Agent.Data(Agent.Call("querySeat", new { account = "s1" }));
            var seat = seats.Single();
            Ok(Agent.Call("cancelOneSeat", new { account = "s1", infoId = seat["infos"][0].Value<int>("id") }));
            Ok(Agent.Call("cancelSeat", new { account = "s1", id = seat.Value<int>("id") }));
            Assert.Equal("用户未订座", Agent.Call("querySeat", new { account = "s1" }).Value<string>("msg"));

            var period = ((JArray)Agent.Data(Agent.Call("queryPeriod", new { t = 1 }))).Single();
            Ok(Agent.Call("activePeriod", new { account = "s1", ruleId = period.Value<int>("id") }));
            Ok(Agent.Call("changeBalance", new { account = "s1", @base = -1000, award = 50, remark = "r" }));
            Assert.Equal(5000 - 2000 - 1000, Agent.Data(Agent.Call("queryMember", new { account = "s1" })).Value<int>("basebalance"));

            Assert.Equal("9.00", Agent.Data(Agent.Call("queryRate", new { areaid = 2, typeid = 2 })).Value<string>("price"));
            var recharge = Agent.Data(Agent.Call("getRechargeList", new { membertype = 2 }));
            Assert.Equal(10000, recharge["rechargelist"].Single().Value<int>("rechargefee"));
            Assert.Equal(500, recharge.Value<int>("chargeminimoney"));
            var machines = (JArray)Agent.Data(Agent.Call("machineInfo", new { machineName = "A05" }));
            Assert.Equal("包间", machines.Single().Value<string>("areaName"));
            var all = Agent.Data(Agent.Call("queryAreaMachineMemberTypeList", new { t = 1 }));
            Assert.Equal(8, all["machinelist"].Count());
            Assert.Equal("T1", all["netbarinfo"].Value<string>("barcode"));
            Ok(Agent.Call("active", new { account = "s1" }));
        }

        [Fact]
        public void LocalApi_SeatKeyUnlockLogsInWithTheSignedKey()
        {
            Env.Member(new { account = "k1" });
            Ok(Agent.Call("applySeat", new { account = "k1", starttime = 1, endtime = 2, list = new[] { new { areaId = 1, machineId = 1, pcName = "A01" } } }));
            var seat = ((JArray)Agent.Data(Agent.Call("querySeat", new { account = "k1" }))).Single();
            Assert.Equal("解锁码无效", Agent.Call("seatKeyUnlock", new { account = "k1", pcName = "A01", seatKey = "0" }).Value<string>("msg"));
            Ok(Agent.Call("seatKeyUnlock", new { account = "k1", pcName = "A01", seatKey = seat.Value<string>("seatKey") }));
            Assert.Equal("k1", Agent.Data(Agent.Call("queryOnlineMemberInfo", new { machineName = "A01" })).Value<string>("account"));
        }

        [Fact]
        public void LocalApi_RefusesBadAuthRoutesAndBodies()
        {
            Assert.Equal("认证信息为空", JObject.Parse(Env.Post(Agent.Url + "/api/queryMember", "x", "text/plain")).Value<string>("msg"));
            Assert.Equal("认证失败", Agent.Call("queryMember", new { account = "a1" }, sign: "bad").Value<string>("msg"));
            Assert.Equal("认证信息已过期", Agent.Call("queryMember", new { account = "a1" }, time: "1700000000").Value<string>("msg"));
            Assert.Equal("接口权限不足", Agent.Call("queryGoodsRecord", new { }).Value<string>("msg"));
            Assert.Equal("数据错误", Agent.Call("queryMember", "not-sealed").Value<string>("msg"));
            Assert.Equal("会员不存在", Agent.Call("queryMember", new { account = "nobody" }).Value<string>("msg"));
            Assert.Equal("机器号不存在", Agent.Call("machineInfo", new { machineName = "Z99" }).Value<string>("msg"));
        }

        [Fact]
        public void LocalApi_BackendThatDoesNotAnswer()
        {
            string host = ClientUtil.config.apiHost;
            ClientUtil.config.apiHost = "http://127.0.0.1:" + Env.FreePort();
            try
            {
                Assert.Equal("远端服务器未响应", Agent.Call("queryMember", new { account = "a1" }).Value<string>("msg"));
            }
            finally { ClientUtil.config.apiHost = host; }
        }

        [Fact]
        public void DevRoutes_SealAndOpen()
        {
            string time = velmeDex.GetTimeStamp();
            var sealedReply = JObject.Parse(Env.Post(Agent.Url + "/api/dev/test/jiami", "{\"a\":1}", "application/json", ("time", time), ("sign", SecureUtil.Md5(time + "tok"))));
            var opened = JObject.Parse(Env.Post(Agent.Url + "/api/dev/test/jiemi", sealedReply.Value<string>("data"), "text/plain", ("time", time), ("sign", SecureUtil.Md5(time + "tok"))));
            Assert.Equal(1, opened["data"].Value<int>("a"));
        }

        [Fact]
        public void Velme_TodayMidnightAndCompress()
        {
            // queryGoodsRecord's default beginTime, in the café's zone and not in UTC
            string tz = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
            TimeZoneInfo.ClearCachedData();
            try
            {
                Assert.Equal(new DateTimeOffset(DateTime.Today).ToUnixTimeSeconds(), velmeDex.GetTodayMidnightTimestamp());
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", tz);
                TimeZoneInfo.ClearCachedData();
            }
            Assert.Equal("{\"dir\":\"C:\\\\\",\"name\":\"a b\"}", velmeDex.Compress("{ \"dir\": \"C:\\\\\", \"name\": \"a b\" }"));
        }

        [Fact]
        public void TokenTimer_SetsTokenAndShopLimits()
        {
            Assert.False(string.IsNullOrEmpty(ClientUtil.token));
            Assert.Equal(7, ClientUtil.userId);
            Assert.Equal(1000, ClientUtil.firstchargeminimoney);
        }

        [Fact]
        public void RabbitMq_RechargeEventIsPushedWithMemberDetails()
        {
            Env.Member(new { account = "m1", membername = "王五", sex = 1, birthday = "2000-01-01" });
            Env.Publish("1OpenDataHub", JObject.FromObject(new { cmd = "MemberRechargeOrder", data = new { account = "m1", membername = "王五", orderfee = 100, orderid = 9 } }));
            JObject push = null;
            Env.WaitFor(() => (push = Env.Pushes("/dbz/receive").Select(p => JObject.Parse(DesEncryption.Decrypt(p.Value<string>("body"), "commkey", "12345678")))
                .FirstOrDefault(p => p.Value<int>("orderid") == 9)) != null, "no push");
            Assert.Equal("MemberRechargeOrder", push.Value<string>("eventType"));
            Assert.Equal("2000-01-01", push.Value<string>("birthday"));
            Assert.Equal("C1", push.Value<string>("placeId"));
        }

        [Fact]
        public void Heartbeat_RefusedOnlyLogs()
        {
            Env.WaitFor(() => Directory.GetFiles(Env.Dir + "logs").Any(f => File.ReadAllText(f).Contains("心跳服务 -> 未响应")), "no heartbeat", 15);
            Assert.True(Env.Ui(() => !Agent.Main.IsDisposed));
        }

        [Fact]
        public void Tray_QueryAutostartAndSettings()
        {
            Env.Member(new { account = "q1" });
            var query = Env.Ui(() =>
            {
                Env.Field<ToolStripMenuItem>(Agent.Main, "查询ToolStripMenuItem").PerformClick();
                var f = Application.OpenForms.OfType<Frm_Query>().Single();
                Env.Field<TextBox>(f, "tb_account").Text = "q1";
                Env.Field<Button>(f, "btn_query").PerformClick();
                string text = Env.Field<TextBox>(f, "tb_text").Text;
                f.Close();
                return text;
            });
            Assert.Contains("\"account\": \"q1\"", query);

            var autostart = Env.Field<ToolStripMenuItem>(Agent.Main, "自启ToolStripMenuItem");
            bool before = Env.Ui(() => autostart.Checked);
            Env.Ui(() => autostart.PerformClick());
            Assert.Equal(!before, AutoStartHelper.GetMeAutoStart());
            Env.Ui(() => autostart.PerformClick());
            Assert.Equal(before, AutoStartHelper.GetMeAutoStart());

            Assert.True(Env.Ui(() =>
            {
                Env.Field<ToolStripMenuItem>(Agent.Main, "设置ToolStripMenuItem").PerformClick();
                var f = Application.OpenForms.OfType<Frm_Set>().Single();
                f.Close();
                return f.IsDisposed;
            }));
        }
    }
}
