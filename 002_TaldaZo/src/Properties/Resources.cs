using System.Drawing;
using System.Resources;

namespace TaldaZo.Properties
{
    /// <summary>
    /// 图片资源（Resources.resx）
    /// </summary>
    internal class Resources
    {
        private static readonly ResourceManager resourceMan = new ResourceManager("TaldaZo.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap wxok => (Bitmap)resourceMan.GetObject("wxok");
    }
}
