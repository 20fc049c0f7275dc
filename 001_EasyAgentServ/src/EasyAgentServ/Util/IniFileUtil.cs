using System.Collections.Generic;
using System.IO;
using System.Text;

#if TALDAZO
namespace TaldaZo.Util
#else
namespace EasyAgentServ.Util
#endif
{
    /// <summary>
    /// ini 配置文件读写（托管实现）
    /// </summary>
    public class IniFileUtil
    {
        private static readonly object locker = new object();
        private readonly string path;

        public IniFileUtil(string path)
        {
            this.path = path;
        }

        public string IniReadValue(string section, string key)
        {
            lock (locker)
            {
                if (!File.Exists(path)) return "";
                string current = null;
                foreach (var raw in File.ReadAllLines(path, Encoding.UTF8))
                {
                    var line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                        current = line.Substring(1, line.Length - 2).Trim();
                    else if (current == section && line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                        return line.Substring(line.IndexOf('=') + 1).Trim();
                }
                return "";
            }
        }

        public void IniWriteValue(string section, string key, string value)
        {
            lock (locker)
            {
                var lines = new List<string>(File.Exists(path) ? File.ReadAllLines(path, Encoding.UTF8) : new string[0]);
                string current = null;
                int sectionEnd = -1;
                for (int i = 0; i < lines.Count; i++)
                {
                    var line = lines[i].Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        current = line.Substring(1, line.Length - 2).Trim();
                        if (current == section) sectionEnd = i + 1;
                    }
                    else if (current == section)
                    {
                        if (line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                        {
                            lines[i] = key + "=" + value;
                            File.WriteAllLines(path, lines, Encoding.UTF8);
                            return;
                        }
                        if (line.Length > 0) sectionEnd = i + 1;
                    }
                }
                if (sectionEnd < 0)
                {
                    lines.Add("[" + section + "]");
                    sectionEnd = lines.Count;
                }
                lines.Insert(sectionEnd, key + "=" + value);
                File.WriteAllLines(path, lines, Encoding.UTF8);
            }
        }
    }
}
