// Stand-in of the host (IDE core) type TypeDefinitionAttribute : a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Names, on an assembly, a type that the assembly defines for the component model (the stand-in finds types by [TypeGuid]).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public class TypeDefinitionAttribute : Attribute
    {
        public TypeDefinitionAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
