// Stand-in of the host's test manager plug-in (type TestManagerMessage): a plain replacement so the test drivers compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>A message of the test manager (no position in a project object).</summary>
    public class TestManagerMessage : IMessage
    {
        public TestManagerMessage(Severity severity, string stText)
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
    }
}
