using System.Security.Cryptography;
using System.Text;

#if TALDAZO
namespace TaldaZo.Util
#else
namespace EasyAgentServ.Util
#endif
{
    public class SecureUtil
    {
        /// <summary>
        /// MD5（UTF-8，小写十六进制）
        /// </summary>
        public static string Md5(string str)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? "")))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
