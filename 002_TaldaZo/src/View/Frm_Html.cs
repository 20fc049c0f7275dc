using TaldaZo.Util;
using System.Windows.Forms;

namespace TaldaZo.View
{
    /// <summary>
    /// 展示本地服务的静态页面
    /// </summary>
    public class Frm_Html : Form
    {
        public Frm_Html()
        {
            Text = "展示";
            ClientSize = new System.Drawing.Size(800, 600);
            StartPosition = FormStartPosition.CenterScreen;
            var browser = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };
            Controls.Add(browser);
            browser.Navigate($"http://127.0.0.1:{ClientUtil.httpPort}/");
        }
    }
}
