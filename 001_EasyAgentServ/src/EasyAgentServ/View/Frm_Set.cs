using EasyAgentServ.Util;
using System;
using System.Windows.Forms;

namespace EasyAgentServ.View
{
    /// <summary>
    /// 设置识别串（barCode），保存后重启程序重新授权
    /// </summary>
    public class Frm_Set : Form
    {
        private readonly Frm_Main main;
        private readonly TextBox tb_barCode = new TextBox { Left = 90, Top = 20, Width = 220 };
        private readonly Button btn_save = new Button { Text = "保存", Left = 130, Top = 60, Width = 80 };

        public Frm_Set() : this(null) { }

        public Frm_Set(Frm_Main main)
        {
            this.main = main;
            Text = "设置";
            ClientSize = new System.Drawing.Size(340, 100);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label { Text = "识别串：", Left = 20, Top = 23, Width = 70 });
            Controls.Add(tb_barCode);
            Controls.Add(btn_save);
            tb_barCode.Text = ClientUtil.barCode;
            btn_save.Click += btn_save_Click;
        }

        private void btn_save_Click(object sender, EventArgs e)
        {
            string barCode = tb_barCode.Text.Trim();
            if (string.IsNullOrEmpty(barCode))
            {
                MessageBox.Show("请输入识别串", "提示");
                return;
            }
            ClientUtil.barCode = barCode;
            main?.DisposeNotifyIcon();
            Application.Restart();
        }
    }
}
