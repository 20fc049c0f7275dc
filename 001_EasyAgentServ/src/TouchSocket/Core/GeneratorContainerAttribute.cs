using System;

namespace TouchSocket.Core
{
    /// <summary>
    /// 生成容器特性
    /// </summary>
    internal class GeneratorContainerAttribute : Attribute
    {
        /// <summary>
        /// 生成容器
        /// </summary>
        public GeneratorContainerAttribute()
        {
        }
    }
}
