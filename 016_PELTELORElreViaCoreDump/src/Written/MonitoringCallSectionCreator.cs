// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using System;
using System.IO;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>
    /// The section of values of monitorable properties (results of calls of their getters on the controller).
    /// The host offers no call of a property getter on the controller, so there are no values to store and the
    /// section is left out (marked invalid, size 0).
    /// </summary>
    internal class MonitoringCallSectionCreator : CoreDumpSectionCreator
    {
        private Guid _appGuid = Guid.Empty;

        public MonitoringCallSectionCreator(TOC_TAGS tag, Guid appGuid) : base(tag)
        {
            _appGuid = appGuid;
        }

        protected override bool CreateSection(BinaryWriter binWriter)
        {
            return false;
        }
    }
}
