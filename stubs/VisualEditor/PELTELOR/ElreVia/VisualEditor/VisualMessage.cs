// Stand-in half of the host's visual editor plug-in (type VisualMessage): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>A message of the visual editor about a visualization object (no position in it).</summary>
    internal class VisualMessage : IMessage
    {
        public VisualMessage(Severity severity, string stText, Guid objectGuid, int nProjectHandle)
        {
            Severity = severity;
            Text = stText;
            ObjectGuid = objectGuid;
            ProjectHandle = nProjectHandle;
        }

        public string Text { get; }

        public Severity Severity { get; }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public long Position
        {
            get { return -1; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }
    }
}
