// Stand-in of the host (IDE core) type ICompileContext10: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext10 : ICompileContext
    {
        /// <summary>Size of a pointer of the target in bytes (4 or 8).</summary>
        int PointerSize { get; }
    }
}
