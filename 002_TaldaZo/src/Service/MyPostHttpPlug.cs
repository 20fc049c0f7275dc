using TaldaZo.Util;
using TaldaZo.View;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TouchSocket.Core;
using TouchSocket.Http;

namespace TaldaZo.Service
{
    /// <summary>
    /// POST /scanFollow?pcName=…：为该机器上的会员打开扫码核验窗口
    /// </summary>
    public class MyPostHttpPlug : PluginBase, IHttpPlugin<IHttpSocketClient>
    {
        public async Task OnHttpRequest(IHttpSocketClient client, HttpContextEventArgs e)
        {
            if (e.Context.Request.IsPost() && e.Context.Request.UrlEquals("/scanFollow"))
            {
                try
                {
                    string pcName = e.Context.Request.Query.Get("pcName");
                    if (string.IsNullOrEmpty(pcName))
                    {
                        MyGetHttpPlug.RespResult(e, -1, "机器名称为空");
                        return;
                    }
                    string userId = LocalServ.bq_machine_query(pcName);
                    var ui = string.IsNullOrEmpty(userId) ? null : LocalServ.bq_user_query(userId);
                    if (ui == null)
                    {
                        MyGetHttpPlug.RespResult(e, -1, "原计费未上机");
                        return;
                    }
                    var main = Application.OpenForms.OfType<Frm_Main>().First();
                    main.BeginInvoke(new Action(() =>
                    {
                        foreach (var old in Application.OpenForms.OfType<Frm_ScanFollow>().ToList()) old.Close();
                        new Frm_ScanFollow(ui.userName, ui.userId, ui.levelName, ui.balanceAmount.ToString(),
                            ui.balanceFee.ToString(), ui.birthday, ui.sex).Show();
                    }));
                    LogUtil.WriteLog("扫码核验：机器号=" + pcName + " 卡号=" + userId);
                    MyGetHttpPlug.RespResult(e, 0, "操作成功");
                }
                catch (Exception ex)
                {
                    LogUtil.WriteLog("客户机请求接口：/scanFollow 异常", ex);
                    MyGetHttpPlug.RespResult(e, -1, "数据异常");
                }
                return;
            }
            await e.InvokeNext();
        }
    }
}
