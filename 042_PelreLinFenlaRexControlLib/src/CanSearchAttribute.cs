/*
 * Attribute for properties only, at most one per property, carrying a boolean flag that is set
 * once through the constructor and read back through Value.
 */
using System;

namespace PelreLin.FenlaRex.ControlLib
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class CanSearchAttribute : Attribute
    {
        /// <summary>
        /// 是否用于搜索
        /// </summary>
        public bool Value { get; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value">是否用于搜索</param>
        public CanSearchAttribute(bool value)
        {
            Value = value;
        }
    }
}
