using TaldaZo.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TaldaZo.View
{
    /// <summary>
    /// 设置：ClientUtil 中每个可写的配置项一个输入框，读写 config.ini
    /// </summary>
    public class Frm_Set : Form
    {
        private readonly Dictionary<PropertyInfo, Control> boxes = new Dictionary<PropertyInfo, Control>();

        public Frm_Set()
        {
            Text = "设置";
            StartPosition = FormStartPosition.CenterScreen;
            int top = 15;
            foreach (var p in typeof(ClientUtil).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(x => x.CanWrite))
            {
                Controls.Add(new Label { Text = p.Name, Left = 15, Top = top + 3, Width = 140 });
                Control box = p.PropertyType == typeof(bool)
                    ? (Control)new CheckBox { Checked = (bool)p.GetValue(null) }
                    : new TextBox { Text = Convert.ToString(p.GetValue(null)) };
                box.Name = "tb_" + p.Name;
                box.SetBounds(160, top, 240, 22);
                Controls.Add(box);
                boxes[p] = box;
                top += 30;
            }
            var btn_save = new Button { Name = "btn_save", Text = "保存", Left = 160, Top = top + 5, Width = 80 };
            btn_save.Click += btn_save_Click;
            Controls.Add(btn_save);
            ClientSize = new System.Drawing.Size(420, top + 45);
        }

        private void btn_save_Click(object sender, EventArgs e)
        {
            foreach (var item in boxes)
            {
                if (item.Value is CheckBox cb)
                {
                    item.Key.SetValue(null, cb.Checked);
                }
                else if (item.Key.PropertyType == typeof(int) && !int.TryParse(item.Value.Text.Trim(), out _))
                {
                    MessageBox.Show(item.Key.Name + " 须为整数", "提示");
                    return;
                }
                else
                {
                    item.Key.SetValue(null, Convert.ChangeType(item.Value.Text.Trim(), item.Key.PropertyType));
                }
            }
            Close();
        }
    }
}
