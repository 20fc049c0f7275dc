namespace TaldaZo.View
{
    partial class Frm_Notice
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lb_message;

        private void InitializeComponent()
        {
            this.lb_message = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lb_message
            // 
            this.lb_message.BackColor = System.Drawing.Color.White;
            this.lb_message.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lb_message.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_message.Location = new System.Drawing.Point(0, 0);
            this.lb_message.Name = "lb_message";
            this.lb_message.Size = new System.Drawing.Size(384, 161);
            this.lb_message.TabIndex = 0;
            this.lb_message.Text = "暂无消息";
            this.lb_message.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Frm_Notice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 161);
            this.Controls.Add(this.lb_message);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Frm_Notice";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "消息通知";
            this.Load += new System.EventHandler(this.Frm_Notice_Load);
            this.ResumeLayout(false);
        }
    }
}
