// Stand-in of the host (IDE core) type IArea: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A memory area of a compiled application.</summary>
    public interface IArea
    {
        int Index { get; }

        long Size { get; }

        DataSegmentFlags Flags { get; }

        /// <summary>Address of the area on the controller; 0 when it is only known online.</summary>
        ulong StartAddress { get; }
    }
}
