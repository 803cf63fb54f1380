// Stand-in of the host (IDE core) type ICompiledCode3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compiled code that can drop what only its listing needs.</summary>
    public interface ICompiledCode3 : ICompiledCode2
    {
        /// <summary>Drops the entries of the listing (the machine code stays).</summary>
        void ClearListEntries();
    }
}
