using EasyAgentServ.Util;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EasyAgentServ.View
{
    /// <summary>
    /// 会员查询
    /// </summary>
    public class Frm_Query : Form
    {
        private readonly TextBox tb_account = new TextBox { Left = 70, Top = 20, Width = 220 };
        private readonly Button btn_query = new Button { Text = "查询", Left = 300, Top = 18, Width = 70 };
        private readonly TextBox tb_text = new TextBox { Left = 20, Top = 55, Width = 350, Height = 200, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

        public Frm_Query()
        {
            Text = "查询";
            ClientSize = new System.Drawing.Size(390, 270);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label { Text = "账号：", Left = 20, Top = 23, Width = 50 });
            Controls.Add(tb_account);
            Controls.Add(btn_query);
            Controls.Add(tb_text);
            btn_query.Click += btn_query_Click;
        }

        private void btn_query_Click(object sender, EventArgs e)
        {
            string account = tb_account.Text.Trim();
            if (string.IsNullOrEmpty(account))
            {
                MessageBox.Show("请输入账号", "提示");
                return;
            }
            var parameters = new Dictionary<string, object>
            {
                { "gid", ClientUtil.config.gid },
                { "account", account }
            };
            string result = HttpUtil.doPost(ClientUtil.config.apiHost + "/member/queryByAccount", parameters, HttpBodyUtil.GetHeaders());
            tb_text.Text = string.IsNullOrEmpty(result) ? "查询未响应" : result;
        }
    }
}
