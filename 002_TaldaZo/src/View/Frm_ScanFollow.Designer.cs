namespace TaldaZo.View
{
    partial class Frm_ScanFollow
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lb_memberName;
        private System.Windows.Forms.Label lb_errMsg;
        private System.Windows.Forms.PictureBox pb_showCode;
        private System.Windows.Forms.Timer timer1;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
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
            this.lb_memberName = new System.Windows.Forms.Label();
            this.lb_errMsg = new System.Windows.Forms.Label();
            this.pb_showCode = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pb_showCode)).BeginInit();
            this.SuspendLayout();
            // 
            // lb_memberName
            // 
            this.lb_memberName.Font = new System.Drawing.Font("Microsoft YaHei UI", 18F);
            this.lb_memberName.Location = new System.Drawing.Point(-3, 18);
            this.lb_memberName.Name = "lb_memberName";
            this.lb_memberName.Size = new System.Drawing.Size(550, 60);
            this.lb_memberName.TabIndex = 0;
            this.lb_memberName.Text = "请用户 xxx 扫码核验";
            this.lb_memberName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lb_errMsg
            // 
            this.lb_errMsg.Font = new System.Drawing.Font("Microsoft YaHei UI", 14.25F);
            this.lb_errMsg.Location = new System.Drawing.Point(122, 408);
            this.lb_errMsg.Name = "lb_errMsg";
            this.lb_errMsg.Size = new System.Drawing.Size(300, 54);
            this.lb_errMsg.TabIndex = 1;
            this.lb_errMsg.Text = "请使用微信扫描二维码";
            this.lb_errMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pb_showCode
            // 
            this.pb_showCode.Location = new System.Drawing.Point(142, 117);
            this.pb_showCode.Name = "pb_showCode";
            this.pb_showCode.Size = new System.Drawing.Size(260, 260);
            this.pb_showCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pb_showCode.TabIndex = 2;
            this.pb_showCode.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Frm_ScanFollow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(544, 481);
            this.Controls.Add(this.pb_showCode);
            this.Controls.Add(this.lb_errMsg);
            this.Controls.Add(this.lb_memberName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Frm_ScanFollow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "用户信息";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Frm_ScanFollow_FormClosing);
            this.Load += new System.EventHandler(this.Frm_ScanFollow_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pb_showCode)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
