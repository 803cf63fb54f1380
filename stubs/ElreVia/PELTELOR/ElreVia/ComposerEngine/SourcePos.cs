// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type SourcePos: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A position in an object of a project: the stand-in keeps the line (as position id) and the column (as offset).</summary>
    public class SourcePos : ISourcePos
    {
        public SourcePos(int nProjectHandle, Guid objectGuid, long nPositionId, short nOffset, short nLength)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            PositionId = nPositionId;
            Offset = nOffset;
            Length = nLength;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public long PositionId { get; }

        public short Offset { get; }

        public short Length { get; }

        /// <summary>The position of a token of the text of the object.</summary>
        public static SourcePos Of(int nProjectHandle, Guid objectGuid, ITokPos pos)
        {
            return new SourcePos(nProjectHandle, objectGuid, pos.Line, (short)pos.Column, (short)pos.Length);
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", PositionId, Offset);
        }
    }
}
