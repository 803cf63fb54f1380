// Stand-in of the host's Subversion integration plug-in (type SvnMessage): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    public class SvnMessage : IMessage
    {
        public SvnMessage(Severity severity, string stText, int nProjectHandle, Guid objectGuid)
        {
            Severity = severity;
            Text = stText;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public string Text { get; }
        public Severity Severity { get; }
        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
        public long Position => -1;
        public short PositionOffset => 0;
        public short Length => 0;
    }
}
