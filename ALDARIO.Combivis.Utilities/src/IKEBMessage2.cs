// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: a message of the ALDARIO plug-ins with details.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>A message whose time stamp can be left out and whose details a handler shows.</summary>
    public interface IKEBMessage2 : IKEBMessage
    {
        void Init(int projectHandle, Guid objectGuid, long positionId, Severity severity, string text, bool expandByTimeStamp, MessageDetailsHandler detailsHandler);
    }
}
