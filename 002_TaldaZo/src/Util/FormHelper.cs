using System.Linq;
using System.Windows.Forms;

namespace TaldaZo.Util
{
    public class FormHelper
    {
        /// <summary>
        /// 显示窗体或激活已有的窗体
        /// </summary>
        /// <typeparam name="T">窗体类型，必须是继承自Form的类</typeparam>
        /// <param name="fromForm"></param>
        public static void ShowOrActivateForm<T>(Form fromForm = null) where T : Form, new()
        {
            // Only the first open form of type T is reused, so at most one new instance is created
            // per call when none is open.
            var form = Application.OpenForms.OfType<T>().FirstOrDefault();
            if (form == null)
            {
                // The fromForm argument is not used; the new form is shown modeless with no owner.
                form = new T();
                form.Show();
                form.Activate();
            }
            else
            {
                form.Activate();

            }
        }
    }
}
