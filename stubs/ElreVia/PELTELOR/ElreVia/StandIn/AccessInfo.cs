// Stand-in of the host (IDE core) type AccessInfo: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>How and where a cross reference accesses its symbol.</summary>
    internal class AccessInfo : IAccessInfo2
    {
        public AccessInfo(ISourcePosition position, AccessFlag access, Guid applicationGuid)
        {
            SourcePosition = position;
            Access = access;
            ApplicationGuid = applicationGuid;
        }

        public ISourcePosition SourcePosition { get; }

        public ISourcePosition Position
        {
            get { return SourcePosition; }
        }

        public AccessFlag Access { get; }

        public Guid ApplicationGuid { get; }

        /// <summary>Empty: the stand-in's accesses are places in texts.</summary>
        public Guid MessageGuid
        {
            get { return Guid.Empty; }
        }
    }
}
