// Written for this build: a message of the EtherCAT plug-in (in its message category) about a device of the primary project.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Ethercat
{
    public class EtherCATMessage : IMessage
    {
        public EtherCATMessage(string stText, Severity severity, Guid objectGuid, long lPosition)
        {
            Text = stText;
            Severity = severity;
            ObjectGuid = objectGuid;
            Position = lPosition;
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            ProjectHandle = project != null ? project.Handle : -1;
        }

        public string Text { get; }

        public Severity Severity { get; }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public long Position { get; }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
