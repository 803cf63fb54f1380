// Stand-in of the host (IDE core) type TypeGuidAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>
    /// Marks a class (or interface) with the guid by which the component model creates it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    public class TypeGuidAttribute : Attribute
    {
        public TypeGuidAttribute(string stGuid)
        {
            Guid = new Guid(stGuid);
        }

        public Guid Guid { get; }

        /// <summary>
        /// The attribute of the object's class, or null when the class has none. A command that the stand-in command
        /// manager hands out in a wrapper of its own has the attribute of the command it stands for.
        /// </summary>
        public static TypeGuidAttribute FromObject(object obj)
        {
            if (obj is StandIn.CustomizedStandardCommand customized)
                return FromObject(customized.Original);
            if (obj is StandIn.ListCommandAsCommand list)
                return FromObject(list.ListCommand);
            return obj == null ? null : FromType(obj.GetType());
        }

        /// <summary>The attribute of the type, or null when the type has none.</summary>
        public static TypeGuidAttribute FromType(Type type)
        {
            if (type == null)
                return null;
            object[] attrs = type.GetCustomAttributes(typeof(TypeGuidAttribute), false);
            return attrs.Length > 0 ? (TypeGuidAttribute)attrs[0] : null;
        }
    }
}
