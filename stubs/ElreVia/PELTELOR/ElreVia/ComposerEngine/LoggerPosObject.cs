// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type LoggerPosObject: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A logged message's position: an object of a project.</summary>
    public class LoggerPosObject : ILoggerPosObject
    {
        public LoggerPosObject(int nProject, Guid objectGuid)
        {
            Project = nProject;
            ObjectGuid = objectGuid;
            Position = -1;
        }

        public int Project { get; }

        public Guid ObjectGuid { get; }

        public long Position { get; }

        public short Length { get { return 0; } }
    }
}
