/*
 * Static helpers used across the service: Unix time conversions, elapsed-time checks, image
 * encoding to and from Base64 and JPEG bytes, QR code rendering, MAC address lookup, masking of
 * names, ID numbers and phone numbers, JSON whitespace removal, and launching external programs.
 * The methods share no state. Each works only on its arguments, the system clock, the WMI adapter
 * list or the file system. Several helpers catch every exception and return null, an empty string,
 * false or their own input instead, so callers must check those values.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Management; //需添加引用


namespace EasyAgentServ.Util
{
    public class velmeDex
    {
        //bitmap转byte[]
        public static byte[] Bitmap2Byte(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                // The bitmap is always re-encoded as JPEG, whatever format it came from.
                bitmap.Save(stream, ImageFormat.Jpeg);
                var data = new byte[stream.Length];
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(data, 0, Convert.ToInt32(stream.Length));
                return data;
            }
        }
        /// <summary>
        /// 判断字符串是否纯数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsNum(string str)
        {
            // Matches one or more ASCII digits and nothing else, so "" gives false and "12a" gives
            // false.
            Regex reg1 = new Regex(@"^[0-9]+$");
            return reg1.IsMatch(str);
        }

        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <param name="isMillisecond">为真时获取毫秒级别的时间戳，为假时获取秒级别的时间戳</param>
        /// <returns></returns>
        public static string GetTimeStamp(bool isMillisecond = false)
        {
            if (isMillisecond == false)
            {
                TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // Integer division of ticks truncates, so 1.9 seconds past a whole second still
                // counts as that whole second.
                return (ts.Ticks / TimeSpan.TicksPerSecond).ToString();
            }
            else
            {
                TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                return (ts.Ticks / TimeSpan.TicksPerMillisecond).ToString();
            }
        }
        public static String GetTimeStamp2()
        {
            // The epoch is taken as 08:00 local time and compared with local now. The result
            // equals Unix seconds only when the machine runs at UTC+8. Convert.ToInt64 rounds the
            // fraction instead of truncating it.
            DateTime start = new DateTime(1970, 1, 1, 8, 0, 0, 0);
            TimeSpan ts = DateTime.Now - start;
            return Convert.ToInt64(ts.TotalSeconds).ToString();
        }

        /// <summary>
        /// 日期转时间戳
        /// </summary>
        public static string getTimeStamp(DateTime dateTime)
        {
            try
            {
                // The epoch here has unspecified kind and the result is cast to int. Any exception
                // is swallowed and "" is returned.
                TimeSpan ts = dateTime.ToUniversalTime() - new DateTime(1970, 1, 1);
                return ((int)ts.TotalSeconds).ToString();
            }
            catch (Exception)
            {
            }

            return "";
        }
        public static String getTimeStamp(String dateTime)
        {
            try
            {
                if (string.IsNullOrEmpty(dateTime))
                {
                    return "";
                }
                // The text is parsed with Convert.ToDateTime using the current culture; null,
                // empty or unparseable input gives "".
                TimeSpan ts = Convert.ToDateTime(dateTime).ToUniversalTime() - new DateTime(1970, 1, 1);
                return ((int)ts.TotalSeconds).ToString();
            }
            catch (Exception)
            {
            }

            return "";
        }

        /// <summary>
        /// 转换为Unix时间戳秒
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static long DateTimeToTimeStamp(DateTime dateTime)
        {
            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return (long)(dateTime.ToUniversalTime() - origin).TotalSeconds;
        }
        /// <summary>
        /// 获取当前时间戳
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentTimestamp()
        {
            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Returns whole seconds since the Unix epoch; MyAuthPlug compares request times
            // against this value.
            return (int)(DateTime.UtcNow - origin).TotalSeconds;
        }

        /// <summary>
        /// 获取当天0点时间戳
        /// </summary>
        /// <returns></returns>
        public static int GetTodayMidnightTimestamp()
        {
            // Local midnight is converted to UTC before subtracting, so the value is the instant
            // the local day began.
            return (int)(DateTime.Today.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// 计时
        /// </summary>
        /// <param name="dateTime">日期</param>
        /// <param name="targetTime">目标时间（秒）</param>
        /// <returns>超过目标时间则返回true</returns>
        public static bool onlineTimeStamp(DateTime? dateTime, int targetTime = 300)
        {
            try
            {
                if (!dateTime.HasValue)
                    return false;
                // Now is computed the same way as GetTimeStamp2 with a UTC+8 epoch, while the
                // given date is converted through UTC. Example: a date 400 seconds ago with the
                // default 300 gives 400 > 300, so true.
                TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 8, 0, 0, 0);
                var now = Convert.ToInt64(ts.TotalSeconds);
                DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                long remaining = (long)(dateTime?.ToUniversalTime()-origin)?.TotalSeconds;
                return now-remaining>targetTime;
            }
            catch (Exception e)
            {
                LogUtil.WriteLog("计算上机时长异常",e);
            }

            return false;
        }

        /// <summary>
        /// 计时
        /// </summary>
        /// <param name="dateTime">日期</param>
        /// <param name="targetTime">目标时间（秒）</param>
        /// <returns>未达到目标时间则返回true</returns>
        public static bool onlineTimeStamp2(DateTime? dateTime, int targetTime = 15)
        {
            try
            {
                // A null date counts as not elapsed and gives false, as does any exception.
                if (!dateTime.HasValue)
                    return false;
                TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 8, 0, 0, 0);
                var now = Convert.ToInt64(ts.TotalSeconds);
                DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                long remaining = (long)(dateTime?.ToUniversalTime()-origin)?.TotalSeconds;
                // This is the opposite test to onlineTimeStamp: true while fewer than targetTime
                // seconds have passed. Example: 10 seconds elapsed with the default 15 gives true.
                return now-remaining < targetTime;
            }
            catch (Exception e)
            {
                LogUtil.WriteLog("计算上机时长异常",e);
            }

            return false;
        }

        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="urlStr"></param>
        /// <returns></returns>
        public static Bitmap qrcode(string urlStr)
        {
            try
            {
                var writer = new ZXing.BarcodeWriter<Bitmap>();
                // Produces a 200x200 QR bitmap of the UTF-8 text with ECI disabled; any failure is
                // rethrown wrapped in a new exception.
                var options = new ZXing.QrCode.QrCodeEncodingOptions
                {
                    DisableECI = true,
                    CharacterSet = "UTF-8",
                    Width = 200,
                    Height = 200
                };
                writer.Format = ZXing.BarcodeFormat.QR_CODE;
                writer.Options = options;
                return writer.Write(urlStr);
            }
            catch (Exception e)
            {
                throw new Exception("二维码生成插件",e);
            }
        }

        /// <summary>
        /// 从图片地址得到图片Base64字符串
        /// </summary>
        /// <param name="fileFullName">文件地址（绝对地址）</param>
        /// <returns>返回Base64字符串</returns>
        public static string ImageFileToBase64(string fileFullName)
        {
            //判断文件存不存在
            if (!File.Exists(fileFullName))
            {
                return null;
            }
            try
            {
                byte[] arr = null;
                // The file is decoded and then saved again as JPEG, so PNG or BMP input also comes
                // back as JPEG Base64. A missing file or a decode failure gives null.
                using (Bitmap bmp = new Bitmap(fileFullName))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        bmp.Save(ms, ImageFormat.Jpeg);
                        arr = new byte[ms.Length];
                        ms.Position = 0;
                        ms.Read(arr, 0, (int)ms.Length);
                        ms.Close();
                    }
                }

                return Convert.ToBase64String(arr);
            }
            catch (Exception ex)
            {
                Console.WriteLine("ImageFileToBase64 => " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Bitmap转成Base64
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static string ImageBitmapToBase64(Bitmap bitmap)
        {
            try
            {
                byte[] arr = null;
                using (MemoryStream ms = new MemoryStream())
                {
                    bitmap.Save(ms, ImageFormat.Jpeg);
                    arr = new byte[ms.Length];
                    ms.Position = 0;
                    ms.Read(arr, 0, (int)ms.Length);
                    ms.Close();
                }

                return Convert.ToBase64String(arr);
            }
            catch (Exception ex)
            {
                Console.WriteLine("ImageBitmapToBase64 => " + ex.Message);
            }
            return null;
        }

        public static Bitmap Base64StringToImage(string strbase64)
        {
            try
            {
                var mStream = new MemoryStream(Convert.FromBase64String(strbase64));
                Bitmap img;
                // The decoded image is copied into a new Bitmap so the returned image does not
                // rely on the memory stream, which is closed next.
                using (var src = new Bitmap(mStream)) img = new Bitmap(src);
                mStream.Close();
                return img;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Base64StringToImage => " + ex.Message);
            }
            return null;
        }

        public static byte[] Base64StringToByte(string strbase64)
        {
            try
            {
                // Invalid Base64 gives null rather than an exception.
                return Convert.FromBase64String(strbase64);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// 获取本机MAC地址
        /// </summary>
        /// <returns></returns>
        public static String getMac()
        {
            String sMacAddress = "";
            //需添加引用System.Management;
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            // Every IP-enabled adapter overwrites the result, so the MAC of the last one
            // enumerated is returned; with none, the result is "".
            foreach (ManagementObject mo in mc.GetInstances())
            {
                if (mo["IPEnabled"].ToString()=="True")
                {
                    sMacAddress = mo["MacAddress"]?.ToString()?.Trim();
                }
            }

            return sMacAddress;
        }

        /// <summary>
        /// 字符隐藏
        /// </summary>
        /// <param name="type"></param>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string HideStr(int type,string txt)
        {
            // Null, empty or whitespace-only text is returned unchanged, untrimmed.
            if (string.IsNullOrWhiteSpace(txt))
            {
                return txt;
            }
            string txt2 = txt.Trim();
            switch (type)
            {
                // Type 1 masks a short name: one character stays as is, "ab" becomes "*b", and
                // "abcd" becomes "a*d", hiding everything between the first and last character.
                case 1:
                {
                    if (txt2.Length==1)
                    {
                        return txt2;
                    }
                    if (txt2.Length <3)
                    {
                        return "*"+txt2.Substring(1, 1);
                    }
                    return txt2.Substring(0, 1)+"*"+txt2.Substring(txt2.Length-1, 1);
                }
                //Code:2 身份证
                case 2:
                {
                    if (txt2.Length==18)
                    {
                        // An 18-character ID keeps its first 3 and last 6 characters with 8
                        // asterisks between them. Any other length falls through and returns the
                        // trimmed text.
                        return txt2.Substring(0,3)+"********"+txt2.Substring(txt2.Length-6,6);
                    }
                }
                break;
                //Code:3 手机号
                case 3:
                {
                    if (txt2.Length==11)
                    {
                        // An 11-digit phone number keeps its first 3 and last 4 digits, e.g.
                        // "13812345678" becomes "138****5678"; other lengths fall through.
                        return txt2.Substring(0,3)+"****"+txt2.Substring(txt2.Length-4,4);
                    }
                }
                break;
            }

            // Reached for unknown types and for lengths the cases do not handle; the text comes
            // back trimmed but not masked.
            return txt2;
        }

        /// <summary>
        /// 去掉data:image/jpg;base64
        /// </summary>
        /// <param name="base64Str"></param>
        /// <returns></returns>
        public static string Base64StrRemoveHead(string base64Str)
        {
            // Without a comma IndexOf gives -1, so the start becomes 0 and the whole string is
            // returned.
            return base64Str.Substring(base64Str.IndexOf(",") + 1);
        }

        /// <summary>
        /// 字符串转Base64
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string StringToBase64(string str)
        {
            try
            {
                // Uses the system default encoding, so the result can differ between machines; on
                // failure the input is returned unchanged.
                return Convert.ToBase64String(Encoding.Default.GetBytes(str));
            }
            catch (Exception e)
            {
                Console.WriteLine("StringToBase64 => " + e.Message);
            }
            return str;
        }

        public static string Compress(string json)
        {
            StringBuilder buff = new StringBuilder();
            using (StringReader stringReader = new StringReader(json))
            {
                int cur = -1;
                int before = -1;
                bool isStr = false;

                while ((cur = stringReader.Read()) > -1)
                {
                    // A quote toggles the in-string flag unless a backslash came just before it,
                    // so an escaped quote stays inside the string.
                    if (before != '\\' && cur == '"')
                    {
                        isStr = !isStr;
                    }
                    // Whitespace is dropped only outside string literals; spaces inside quoted
                    // values are kept.
                    if (!char.IsWhiteSpace((char)cur) || isStr)
                    {
                        buff.Append((char)cur);
                    }
                    // After an escaped backslash, before is reset to -1. Then in "a\\" followed by
                    // a quote, that quote still closes the string.
                    before = before == '\\' && cur == '\\' ? -1 : cur;
                }
            }
            return buff.ToString();
        }

        public static int cardSex(string str)
        {
            try
            {
                // Reads the second-to-last character: odd gives 1, even gives 0. Example: "…1234"
                // has '3', so 1. Short or non-numeric input makes Parse or Substring throw, which
                // returns 1.
                return (Int32.Parse(str.Substring(str.Length - 2, 1)) % 2) != 0 ? 1 : 0;
            }
            catch (System.Exception)
            {
            }

            return 1;
        }

        /// <summary>
        /// 执行第三方 cmd 命令 窗口 版本3
        /// </summary>
        /// <param name="cmdExe">指定应用程序的完整路径</param>
        /// <param name="cmdStr">执行命令行参数</param>
        /// <param name="cmdWait">是否等待程序执行完</param>
        /// <param name="cmdShow">是否隐藏程序窗口</param>
        public static bool RunCmd3(string cmdExe, string cmdStr, bool cmdWait, bool cmdShow)
        {
            var bol = false;
            try
            {
                using (Process myPro = new Process())
                {
                    ProcessStartInfo psi = new ProcessStartInfo(cmdExe, cmdStr);
                    myPro.StartInfo = psi;
                    // A true cmdShow sets the window style to hidden; false leaves the default
                    // style.
                    if (cmdShow)
                    {
                        myPro.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;//隐藏
                    }

                    myPro.Start();
                    // Without cmdWait the method returns once the process has started; disposing
                    // the Process object does not stop the program.
                    if (cmdWait)
                    {
                        myPro.WaitForExit();//关键是加了这一句,如果cmd中执行的是一个需要长时间执行的命令,比如下载东西等,那就用这种方法进行处理
                    }

                    // 此处返回一个true表示执行完成
                    bol = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                LogUtil.WriteLog("执行第三方程序异常",e);
                // 此处返回一个false说明出现异常
            }
            // True means the program started, and had exited if cmdWait was set; an exception
            // during start gives false after logging.
            return bol;
        }


        public static string macFilter(string macStr)
        {
            if (string.IsNullOrEmpty(macStr)) return "";
            // Removes both ':' and '-' separators, so "AA:BB-CC" becomes "AABBCC".
            return macStr.Replace(":","")
                .Replace("-","");
        }
    }
}
