// Stand-in of the host (IDE core) type ICompiledType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A data type of the language model.</summary>
    public interface ICompiledType : IType
    {
        TypeClass Class { get; }

        /// <summary>The type a reference refers to; the type itself for any other type.</summary>
        ICompiledType DeRefType { get; }

        /// <summary>The base type (e.g. of an enumeration); null when none.</summary>
        ICompiledType BaseType { get; }

        /// <summary>The size of a value of the type in bytes.</summary>
        int Size(IScope scope);
    }
}
