// Stand-in of the host (IDE core) data segment of a compiled application: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A data segment a caller declares for a compiled application (there is no compiler).</summary>
    public class DataSegment : IDataSegment
    {
        public DataSegment(int nArea, int nSizeAllocated, DataSegmentFlags flags)
        {
            Area = nArea;
            SizeAllocated = nSizeAllocated;
            Flags = flags;
        }

        public DataSegmentFlags Flags { get; }

        public int SizeAllocated { get; }

        public int Area { get; }
    }
}
