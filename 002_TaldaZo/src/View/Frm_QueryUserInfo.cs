/*
 * Looks up a machine number through a local HTTP service on ClientUtil.httpPort and shows the raw
 * response text, or a no-response message when the response is empty.
 */
using TaldaZo.Util;
using System;
using System.Windows.Forms;

namespace TaldaZo.View
{
    public partial class Frm_QueryUserInfo : Form
    {
        public Frm_QueryUserInfo()
        {
            InitializeComponent();
        }

        private void Frm_QueryUserInfo_Load(object sender, EventArgs e)
        {
           
        }

        private void btn_query_Click(object sender, EventArgs e)
        {
            string pcName = tb_pcName.Text.Trim();
            if (string.IsNullOrEmpty(pcName))
            {
                MessageBox.Show("请输入机器号");
                return;
            }

            // The machine number is escaped so characters such as & or spaces can't break the
            // query string.
            string result = HttpUtil.doGet($"http://127.0.0.1:{ClientUtil.httpPort}/getUserId?type=1&pcName={Uri.EscapeDataString(pcName)}");

            if (string.IsNullOrEmpty(result))
            {
                tb_text.Text = "查询未响应";
                return;
            }

            tb_text.Text = result;
            return;
        }
    }
}
