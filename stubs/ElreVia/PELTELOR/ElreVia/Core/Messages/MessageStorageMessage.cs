// Stand-in of the host (IDE core) type MessageStorageMessage: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>A message kept in the message storage: where it points (project, object, position) and its text and severity.</summary>
    public class MessageStorageMessage
    {
        public MessageStorageMessage(int nProjectHandle, Guid objectGuid, string stText, int nSeverity, long nPosition, short nPositionOffset, short nLength)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Text = stText;
            SeverityInt = nSeverity;
            Position = nPosition;
            PositionOffset = nPositionOffset;
            Length = nLength;
        }

        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
        public string Text { get; }
        /// <summary>The severity as its number (of <see cref="Severity"/>).</summary>
        public int SeverityInt { get; }
        public long Position { get; }
        public short PositionOffset { get; }
        public short Length { get; }
    }
}
