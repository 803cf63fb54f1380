// Stand-in of the host (IDE core) type CompiledType: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An elementary type of the stand-in language model.</summary>
    internal class CompiledType : ICompiledType
    {
        public CompiledType(TypeClass typeClass)
        {
            Class = typeClass;
        }

        public TypeClass Class { get; }

        /// <summary>The stand-in language model has no reference types.</summary>
        public ICompiledType DeRefType
        {
            get { return this; }
        }

        public override string ToString()
        {
            return TypeNames.Name(Class);
        }

        /// <summary>The stand-in's types are elementary: no base type.</summary>
        public ICompiledType BaseType
        {
            get { return null; }
        }
    }
}
