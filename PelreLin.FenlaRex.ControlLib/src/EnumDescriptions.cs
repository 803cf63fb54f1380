// Written for this build (the family's missing code, namespace PelreLin.FenlaRex.ControlLib): the description of an enum
// value as 034's view models show it.
using System;
using System.ComponentModel;
using System.Reflection;

namespace PelreLin.FenlaRex.ControlLib
{
    public static class EnumDescriptions
    {
        /// <summary>The [Description] (or [LocalizedDescription]) text of the value; its name when it has none.</summary>
        public static string GetDescription(this Enum value)
        {
            if (value == null)
                return string.Empty;
            FieldInfo field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
