using System;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Models
{
    /// <summary>
    /// This attribute only declare.
    /// For the attribute to function, its semantics need to be analyzed when it is created.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RangeValidateAttribute : Attribute
    {
    }
}
