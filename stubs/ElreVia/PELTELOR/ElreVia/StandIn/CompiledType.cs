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

        public override string ToString()
        {
            return TypeNames.Name(Class);
        }
    }
}
