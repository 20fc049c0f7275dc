using System;

namespace TouchSocket.Core
{
    /// <summary>
    /// 插件特性
    /// </summary>
    internal class GeneratorPluginAttribute : Attribute
    {
        /// <summary>
        /// 插件名称
        /// </summary>
        public string PluginName { get; set; }

        /// <summary>
        /// 插件特性
        /// </summary>
        /// <param name="pluginName"></param>
        public GeneratorPluginAttribute(string pluginName)
        {
            this.PluginName = pluginName;
        }
    }
}
