// Stand-in of the host (IDE core) type ImplementsInterfaceAttribute : a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Names, on an assembly, an interface that one of its types implements (the stand-in reads the type's interfaces itself).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public class ImplementsInterfaceAttribute : Attribute
    {
        public ImplementsInterfaceAttribute(Type type, Type interfaceType)
        {
            Type = type;
            InterfaceType = interfaceType;
        }

        public Type Type { get; }

        public Type InterfaceType { get; }
    }
}
