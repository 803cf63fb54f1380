// Stand-in of the host (IDE core) type SourcePosition: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A position in an object's text: line id and offset (packed as the host packs them) and length.</summary>
    internal class SourcePosition : ISourcePosition
    {
        public SourcePosition(int nProjectHandle, Guid objectGuid, long nLineId, short nOffset, short nLength)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Position = nLineId;
            PositionOffset = nOffset;
            Length = nLength;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public long Position { get; }

        public short PositionOffset { get; }

        public long PositionCombination
        {
            get { return PositionHelper.CombinePosition(Position, PositionOffset); }
        }

        public short Length { get; }
    }
}
