// Stand-in of the host (IDE core) type IDataManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The memory areas of a compiled application.</summary>
    public interface IDataManager
    {
        IArea[] Areas { get; }

        /// <summary>The index of the first memory area (the one a POU's prolog addresses first).</summary>
        int FirstArea { get; }
    }
}
