// Stand-in of the host (IDE core) type ICompiledCode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The code of a compiled POU: where it is placed in memory (null until placed) and its size in bytes.</summary>
    public interface ICompiledCode
    {
        IDataLocation Location { get; }

        int CodeSize { get; }
    }
}
