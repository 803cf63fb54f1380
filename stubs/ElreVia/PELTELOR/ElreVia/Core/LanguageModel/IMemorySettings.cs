// Stand-in of the host (IDE core) type IMemorySettings: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The sizes of an application's input, output and memory areas (bytes).</summary>
    public interface IMemorySettings
    {
        long InputDataSize { get; }
        long OutputDataSize { get; }
        long MemoryDataSize { get; }
    }
}
