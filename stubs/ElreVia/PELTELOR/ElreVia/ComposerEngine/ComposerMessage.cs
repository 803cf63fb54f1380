// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ComposerMessage: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A message of a generation run in the message store.</summary>
    public class ComposerMessage : IMessage
    {
        public ComposerMessage(string stText, Severity severity, int nProjectHandle, Guid objectGuid, long nPosition)
        {
            Text = stText;
            Severity = severity;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Position = nPosition;
        }

        public string Text { get; }

        public Severity Severity { get; }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public long Position { get; }

        public short PositionOffset { get { return 0; } }

        public short Length { get { return 0; } }

        public override string ToString()
        {
            return Severity + ": " + Text;
        }
    }
}
