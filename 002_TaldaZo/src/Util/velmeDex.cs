/*
 * Stateless static helpers used across the program: converting images between Bitmap, JPEG bytes,
 * base64 text and files; drawing QR codes with ZXing; building Unix timestamp strings; masking
 * text, removing whitespace from JSON and reading a sex digit from an ID number; reading and
 * normalising the MAC address through WMI; and starting external programs. Error handling differs
 * from method to method: the base64, timestamp-parsing, cardSex and RunCmd3 helpers catch errors
 * and return null, an empty string or a fallback value, qrcode rethrows errors wrapped, and the
 * others let exceptions propagate. GetTimeStamp2 supplies the login-status value that the HTTP
 * plugin stores.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace TaldaZo.Util
{
    public class velmeDex
    {
        //图片转换
        public static byte[] Bitmap2Byte(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                // Always encodes as JPEG, whatever the source format, so transparency and exact
                // pixel values are lost; the rewind below is needed because Save leaves the stream
                // position at the end, where Read would copy nothing.
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                var data = new byte[stream.Length];
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(data, 0, Convert.ToInt32(stream.Length));
                return data;
            }
        }

        /// <summary>
        /// 验证字符串是否为数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsNum(string str)
        {
            // Only ASCII digits match and at least one is required, so an empty string gives
            // false, signs and decimal points fail, and null makes IsMatch throw.
            System.Text.RegularExpressions.Regex reg1
              = new System.Text.RegularExpressions.Regex("^[0-9]+$");
            return reg1.IsMatch(str);
        }
        /// <summary>
        /// 获取当前时间unix时间戳 秒
        /// </summary>
        /// <param name="isMillisecond"></param>
        /// <returns></returns>
        public static string GetTimeStamp(bool isMillisecond = false)
        {
            if (isMillisecond)
            {
                // Elapsed UTC ticks are divided with integer division, so the value is truncated:
                // 1.9 s past the epoch gives "1" in seconds and "1900" in milliseconds.
                TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                return (ts.Ticks / TimeSpan.TicksPerMillisecond).ToString();
            }
            else
            {
                TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                return (ts.Ticks / TimeSpan.TicksPerSecond).ToString();
            }
        }

        //返回时间戳
        public static string GetTimeStamp2()
        {
            // This subtracts 1970-01-01 08:00 from local time, which equals a UTC Unix time only
            // when the machine runs at UTC+8; Convert.ToInt64 rounds instead of truncating, so
            // 10.6 s gives "11".
            TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 8, 0, 0, 0);
            return Convert.ToInt64(ts.TotalSeconds).ToString();
        }

        //转换时间戳
        public static string getTimeStamp(DateTime dateTime)
        {
            try
            {
                // ToUniversalTime treats Unspecified and Local values as local time and leaves Utc
                // values as they are; the int cast drops fractions.
                TimeSpan ts = dateTime.ToUniversalTime() - new DateTime(1970, 1, 1);
                return ((int)ts.TotalSeconds).ToString();
            }
            catch (Exception) { return ""; }
        }

        //转换时间戳
        public static string getTimeStamp(string dateTime)
        {
            try
            {
                // Null or empty input gives "", and text that Convert.ToDateTime cannot parse
                // throws, which the catch also turns into "".
                if (string.IsNullOrEmpty(dateTime)) return "";
                TimeSpan ts = Convert.ToDateTime(dateTime).ToUniversalTime() - new DateTime(1970, 1, 1);
                return ((int)ts.TotalSeconds).ToString();
            }
            catch (Exception) { return ""; }
        }

        //生成二维码，返回图片
        public static Bitmap qrcode(string urlStr)
        {
            try
            {
                // The UTF-8 character set lets non-ASCII text be encoded, and DisableECI leaves
                // out the ECI marker from the symbol.
                EncodingOptions options = new QrCodeEncodingOptions
                {
                    DisableECI = true,
                    CharacterSet = "UTF-8",
                    Width = 200,// 实际生成二维码的宽度
                    Height = 200,// 实际生成二维码的高度
                    Margin = 1// 设置二维码边框的大小（设置二维码边框的白边像素）
                };
                var barcodeWriter = new BarcodeWriter<Bitmap>
                {
                    Format = BarcodeFormat.QR_CODE,
                    Options = options,
                    Renderer = new ZXing.Rendering.AlternateBitmapRenderer()
                };
                // Unlike the base64 helpers, a failure here is rethrown wrapped in a new
                // exception, so callers must handle it.
                return barcodeWriter.Write(urlStr);
            }
            catch (Exception ex) { throw new Exception("二维码生成插件", ex); }
        }

        //读取图片，返回base64图片流
        public static string ImageFileToBase64(string fileFullName)
        {
            try
            {
                // A missing file gives null without an exception; any other failure is written to
                // the console and also gives null.
                if (!File.Exists(fileFullName)) return null;
                byte[] imgBytesIn = null;
                // The source Bitmap is disposed once it has been re-encoded, which releases the
                // hold GDI+ keeps on the file.
                using (Bitmap bmp = new Bitmap(fileFullName))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        bmp.Save(ms, ImageFormat.Jpeg);
                        imgBytesIn = new byte[ms.Length];
                        ms.Position = 0;
                        ms.Read(imgBytesIn, 0, (int)ms.Length);
                        ms.Close();
                    }
                }
                return Convert.ToBase64String(imgBytesIn);
            }
            catch (Exception ex) { Console.WriteLine("ImageFileToBase64 => " + ex.Message); }
            return null;
        }

        //bitmap图片流 转换为base64
        public static string ImageBitmapToBase64(Bitmap bitmap)
        {
            try
            {
                byte[] imgBytesIn = null;
                using (MemoryStream ms = new MemoryStream())
                {
                    // Same JPEG re-encoding as Bitmap2Byte; the caller still owns the bitmap,
                    // which is not disposed here.
                    bitmap.Save(ms, ImageFormat.Jpeg);
                    imgBytesIn = new byte[ms.Length];
                    ms.Position = 0;
                    ms.Read(imgBytesIn, 0, (int)ms.Length);
                    ms.Close();
                }
                return Convert.ToBase64String(imgBytesIn);
            }
            catch (Exception ex) { Console.WriteLine("ImageBitmapToBase64 => " + ex.Message); }
            return null;
        }

        //base 64 转换 图片
        public static Bitmap Base64StringToImage(string strbase64)
        {
            try
            {
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(strbase64));
                Bitmap bmp;
                // The image is copied into a new Bitmap because GDI+ needs the source stream for
                // the whole life of a Bitmap built from it, and that stream is closed on the next
                // line.
                using (var src = new Bitmap(ms)) bmp = new Bitmap(src);
                ms.Close();
                return bmp;
            }
            catch (Exception ex) { Console.WriteLine("Base64StringToImage => " + ex.Message); }
            return null;
        }

        //base64 转换 byte[]
        public static byte[] Base64StringToByte(string strbase64)
        {
            try
            {
                // Null or malformed base64 gives null instead of throwing.
                return Convert.FromBase64String(strbase64);
            }
            catch (Exception) { return null; }
        }

        //获取本机mac地址
        public static string getMac()
        {
            string macAddress = "";
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            // Every adapter is visited and the variable is overwritten each time, so the last
            // IP-enabled adapter wins, and "" is returned when there is none.
            foreach (ManagementObject mo in mc.GetInstances())
            {
                if (mo["IPEnabled"].ToString() == "True")
                    macAddress = mo["MacAddress"]?.ToString()?.Trim();
            }
            return macAddress;

        }

        public static string HideStr(int type, string txt)
        {
            // Null or whitespace input is returned unchanged and untrimmed; any other input is
            // trimmed before masking.
            if (string.IsNullOrWhiteSpace(txt))
            {
                return txt;
            }

            string txtnew = txt.Trim();
            switch (type)
            {
                case 1: // 中文名       
                    // Names: one character is kept, two become "*" plus the second ("AB" gives
                    // "*B"), and longer names keep only the first and last with a single star
                    // ("ABCD" gives "A*D").
                    if (txtnew.Length == 1)
                        return txtnew;
                    else if (txtnew.Length < 3)
                        return "*" + txtnew.Substring(1, 1);
                    else
                        return txtnew.Substring(0, 1) + "*" + txtnew.Substring(txtnew.Length - 1, 1);
                case 2:// 身份证             
                    // An 18-character ID keeps its first 3 and last 6 characters around eight
                    // stars; any other length comes back unmasked.
                    if (txtnew.Length == 18) // 身份证一般为18位
                        return txtnew.Substring(0, 3) + "********" + txtnew.Substring(txtnew.Length - 6, 6);
                    break;
                case 3:// 手机号          
                    // An 11-character phone number keeps its first 3 and last 4 characters around
                    // four stars; any other length, and any unknown type, comes back trimmed but
                    // unmasked.
                    if (txtnew.Length == 11) // 手机号一般为11位
                        return txtnew.Substring(0, 3) + "****" + txtnew.Substring(txtnew.Length - 4, 4);
                    break;
                default:
                    break;
            }
            return txtnew;
        }

        /// <summary>
        /// 截取字符串，返回后边的base64
        /// </summary>
        /// <param name="base64Str"></param>
        /// <returns></returns>
        public static string Base64StrRemoveHead(string base64Str)
        {
            // Drops everything up to and including the first comma, as in a
            // "data:image/jpeg;base64," prefix; with no comma IndexOf gives -1, so the whole
            // string is returned, and null throws.
            return base64Str.Substring(base64Str.IndexOf(",") + 1);
        }

        /// <summary>
        /// 字符串转换为base64字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string StringToBase64(string str)
        {
            try
            {
                // Encoding.Default depends on the platform and system settings, so the bytes for
                // non-ASCII text can differ between machines; on failure the input is returned
                // unchanged.
                return Convert.ToBase64String(Encoding.Default.GetBytes(str));
            }
            catch (Exception ex) { Console.WriteLine("StringToBase64 => " + ex.Message); }
            return str;
        }

        /// <summary>
        /// 压缩json字符串
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static string Compress(string json)
        {
            //去除空格
            StringBuilder stringBuilder = new StringBuilder();
            using (StringReader reader = new StringReader(json))
            {
                // before holds the previous character, but it is reset to -1 after an escaped
                // backslash pair: for the characters \\" the quote still toggles isStr, while for
                // \" it does not.
                int cur = -1;
                int before = -1;
                bool isStr = false;
                while ((cur = reader.Read()) > -1)
                {
                    if (before != '\\' && cur == '"')
                        isStr = !isStr;
                    // Whitespace is dropped only outside string literals, so spaces inside quoted
                    // values are kept.
                    if (!char.IsWhiteSpace((char)cur) || isStr)
                        stringBuilder.Append((char)cur);
                    before = before == '\\' && cur == '\\' ? -1 : cur;
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// 截取证件号码获取性别：男1，女0
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int cardSex(string str)
        {
            try
            {
                // Uses the second-to-last character, with odd giving 1 and even giving 0, so an ID
                // ending in "3X" gives 1; input that is too short or not a digit also gives 1.
                return int.Parse(str.Substring(str.Length - 2, 1)) % 2 != 0 ? 1 : 0;
            }
            catch (Exception) { return 1; }
        }

        /// <summary>
        /// 执行第三方待参数的程序
        /// </summary>
        /// <param name="cmdExe">指定应用程序的完整路径</param>
        /// <param name="cmdStr">执行命令行参数</param>
        /// <param name="cmdWait">是否等待程序执行完退出进程</param>
        /// <param name="cmdShow">是否隐藏程序界面</param>
        public static bool RunCmd3(string cmdExe, string cmdStr, bool cmdWait, bool cmdShow)
        {
            bool result = false;
            try
            {
                using (Process pro = new Process())
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo(cmdExe, cmdStr);
                    pro.StartInfo = startInfo;//设置一个进程的开始信息（就是将这条命令丢到这个进程里面去执行）
                    if (cmdShow)
                    {
                        // The window is hidden when cmdShow is true.
                        pro.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;//隐藏程序窗口
                    }
                    pro.Start();//启动进程
                    if (cmdWait)
                    {
                        pro.WaitForExit();//等待进程退出
                    }
                    // True means the process started and, if cmdWait was set, exited; its exit
                    // code is never checked, and disposing the Process object does not stop the
                    // started program.
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                LogUtil.WriteLog("执行第三方程序异常", ex);
            }

            return result;
        }

        /// <summary>
        /// 过滤mac地址
        /// </summary>
        /// <param name="macStr"></param>
        /// <returns></returns>
        public static string macFilter(string macStr)
        {
            // Null or empty input gives ""; otherwise colons and hyphens are removed so MAC
            // strings in either format compare equal.
            if (string.IsNullOrEmpty(macStr)) return "";
            return macStr.Replace(":", "").Replace("-", "");
        }
    }
}
