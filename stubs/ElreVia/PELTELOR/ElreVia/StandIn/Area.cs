// Stand-in of the host (IDE core) type Area: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A memory area of a compiled application, as declared with <see cref="CompiledApplication.AddArea"/>.</summary>
    public class Area : IArea2
    {
        internal Area(int nIndex, long lSize, DataSegmentFlags flags, ulong startAddress)
        {
            Index = nIndex;
            Size = lSize;
            Flags = flags;
            StartAddress = startAddress;
        }

        public int Index { get; }

        public long Size { get; }

        public DataSegmentFlags Flags { get; }

        public ulong StartAddress { get; }
    }
}
