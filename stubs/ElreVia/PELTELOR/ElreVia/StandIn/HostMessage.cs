// Stand-in of the host (IDE core) type HostMessage: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A message of the stand-in host itself (category <see cref="HostMessageCategory"/>), at no object.</summary>
    internal class HostMessage : IMessage
    {
        public HostMessage(Severity severity, string stText)
        {
            Severity = severity;
            Text = stText;
        }

        public string Text { get; }

        public Severity Severity { get; }

        public int ProjectHandle => -1;

        public Guid ObjectGuid => Guid.Empty;

        public long Position => -1;

        public short PositionOffset => 0;

        public short Length => 0;

        public override string ToString()
        {
            return Severity + ": " + Text;
        }
    }
}
