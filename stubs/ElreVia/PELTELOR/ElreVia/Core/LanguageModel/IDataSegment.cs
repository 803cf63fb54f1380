// Stand-in of the host (IDE core) type IDataSegment: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A segment of data a compile allocated in a memory area.</summary>
    public interface IDataSegment
    {
        DataSegmentFlags Flags { get; }

        /// <summary>The bytes allocated.</summary>
        int SizeAllocated { get; }

        /// <summary>The index of the memory area it lies in.</summary>
        int Area { get; }
    }
}
