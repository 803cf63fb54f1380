// Stand-in of the host (IDE core) type ILMPouSet: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A pre-compile set with the memory settings of its application.</summary>
    public interface ILMPouSet : ILMPreCompileSet
    {
        IMemorySettings MemorySettings { get; }
    }
}
