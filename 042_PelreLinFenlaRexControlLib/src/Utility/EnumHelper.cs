// Written for this build (the family's missing code): reads the [Description] of an enum value, as 044's shell command executor calls it (and, with format arguments, 060).
using System;
using System.ComponentModel;
using System.Reflection;

namespace PelreLin.FenlaRex.ControlLib.Utility
{
    public static class EnumHelper
    {
        /// <summary>The value's [Description] text; the value's name when it has none.</summary>
        public static string GetEnumDescription(this Enum value)
        {
            if (value == null)
                return string.Empty;
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null)
                return value.ToString();
            var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute != null ? attribute.Description : value.ToString();
        }

        /// <summary>The value's description used as a format with the given arguments (as 060 calls it).</summary>
        public static string GetEnumDescription(this Enum value, params object[] args)
        {
            return string.Format(GetEnumDescription(value), args);
        }
    }
}
