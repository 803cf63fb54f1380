// Stand-in of the host (IDE core) type ICompiledPOU5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the compiled POU.</summary>
    public interface ICompiledPOU5 : ICompiledPOU
    {
        /// <summary>The bytes of stack the generated code uses beyond its frame (the code generator sets it).</summary>
        int CodeGeneratorStackSize { get; set; }
    }
}
