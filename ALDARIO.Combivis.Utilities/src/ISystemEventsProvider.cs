// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the host's events in one place.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>
    /// The events of the engine and the object manager, forwarded under one name each, so that a
    /// subscriber does not depend on when those services become available (part 086, SystemEventsProvider).
    /// </summary>
    public interface ISystemEventsProvider
    {
        event EventHandler Engine_Event_UIReady;

        event PrimaryProjectSwitchedEventHandler Engine_Event_PrimaryProjectSwitched;

        event ObjectEventHandler ObjectMgr_Event_ObjectAdded;

        event ObjectRemovedEventHandler ObjectMgr_Event_ObjectRemoved;

        event ObjectRenamedEventHandler ObjectMgr_Event_ObjectRenamed;
    }
}
