// Stand-in of the host's script engine plug-in (type ScriptMessage): a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>A message that a script writes, optionally at a position in an object of a project.</summary>
    public class ScriptMessage : IMessage
    {
        public ScriptMessage(Severity severity, string stText, int nProjectHandle, Guid objectGuid, long lPosition, short sLength)
        {
            Severity = severity;
            Text = stText;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Position = lPosition;
            Length = sLength;
        }

        public string Text { get; }
        public Severity Severity { get; }
        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
        public long Position { get; }
        public short PositionOffset => 0;
        public short Length { get; }
    }
}
