using System;

namespace TouchSocket.Core
{
    /// <summary>
    /// 插入基类服务
    /// </summary>
    internal class BaseInjectAttribute : Attribute
    {
        /// <summary>
        /// 服务接口类型
        /// </summary>
        public Type FromType { get; set; }
        /// <summary>
        /// 目标类型
        /// </summary>
        public Type ToType { get; set; }
        /// <summary>
        /// 获取或设置注入的键
        /// </summary>
        public string Key { get; set; }
    }

    /// <summary>
    /// 自动注册单实例特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = true)]
    internal class AutoInjectForSingletonAttribute : BaseInjectAttribute
    {
    }

    /// <summary>
    /// 自动注册瞬时特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = true)]
    internal class AutoInjectForTransientAttribute : BaseInjectAttribute
    {
    }


    /// <summary>
    /// 单实例服务插入
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal class AddSingletonInjectAttribute : BaseInjectAttribute
    {
        /// <summary>
        /// 索引插入特性
        /// </summary>
        /// <param name="fromType"></param>
        /// <param name="toType"></param>
        /// <param name="key"></param>
        public AddSingletonInjectAttribute(Type fromType, Type toType, string key)
        {
            FromType = fromType;
            ToType = toType;
            Key = key;
        }

        /// <summary>
        /// 泛指插入特性
        /// </summary>
        /// <param name="type"></param>
        public AddSingletonInjectAttribute(Type type) : this(type, type, null)
        {
        }

        /// <summary>
        /// 指定插入特性
        /// </summary>
        /// <param name="fromType"></param>
        /// <param name="toType"></param>
        public AddSingletonInjectAttribute(Type fromType, Type toType) : this(fromType, toType, null)
        {
        }
    }

    /// <summary>
    /// 瞬时服务插入
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal class AddTransientInjectAttribute : BaseInjectAttribute
    {
        /// <summary>
        /// 索引插入特性
        /// </summary>
        /// <param name="fromType"></param>
        /// <param name="toType"></param>
        /// <param name="key"></param>
        public AddTransientInjectAttribute(Type fromType, Type toType, string key)
        {
            FromType = fromType;
            ToType = toType;
            Key = key;
        }

        /// <summary>
        /// 泛指插入特性
        /// </summary>
        /// <param name="type"></param>
        public AddTransientInjectAttribute(Type type) : this(type, type, null)
        {
        }

        /// <summary>
        /// 指定插入特性
        /// </summary>
        /// <param name="fromType"></param>
        /// <param name="toType"></param>
        public AddTransientInjectAttribute(Type fromType, Type toType) : this(fromType, toType, null)
        {
        }
    }
}
