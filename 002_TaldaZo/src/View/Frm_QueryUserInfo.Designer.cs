namespace TaldaZo.View
{
    partial class Frm_QueryUserInfo
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btn_query;
        private System.Windows.Forms.TextBox tb_pcName;
        private System.Windows.Forms.TextBox tb_text;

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
            this.label1 = new System.Windows.Forms.Label();
            this.btn_query = new System.Windows.Forms.Button();
            this.tb_pcName = new System.Windows.Forms.TextBox();
            this.tb_text = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(30, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "机器号：";
            // 
            // btn_query
            // 
            this.btn_query.Location = new System.Drawing.Point(500, 27);
            this.btn_query.Name = "btn_query";
            this.btn_query.Size = new System.Drawing.Size(75, 35);
            this.btn_query.TabIndex = 1;
            this.btn_query.Text = "查询";
            this.btn_query.UseVisualStyleBackColor = true;
            this.btn_query.Click += new System.EventHandler(this.btn_query_Click);
            // 
            // tb_pcName
            // 
            this.tb_pcName.Location = new System.Drawing.Point(89, 34);
            this.tb_pcName.Name = "tb_pcName";
            this.tb_pcName.Size = new System.Drawing.Size(100, 21);
            this.tb_pcName.TabIndex = 2;
            // 
            // tb_text
            // 
            this.tb_text.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tb_text.Location = new System.Drawing.Point(32, 81);
            this.tb_text.Multiline = true;
            this.tb_text.Name = "tb_text";
            this.tb_text.ReadOnly = true;
            this.tb_text.Size = new System.Drawing.Size(543, 233);
            this.tb_text.TabIndex = 3;
            // 
            // Frm_QueryUserInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(604, 341);
            this.Controls.Add(this.tb_text);
            this.Controls.Add(this.tb_pcName);
            this.Controls.Add(this.btn_query);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Frm_QueryUserInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "查询用户信息";
            this.Load += new System.EventHandler(this.Frm_QueryUserInfo_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
