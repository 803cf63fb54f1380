// Stand-in of the host (IDE core) type IObjectManager21: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A later version of the object manager. (Members are added as parts need them.)</summary>
    public interface IObjectManager21 : IObjectManager20
    {
        /// <summary>Raised before an object is handed out to be changed; a handler may cancel (the reason is thrown).</summary>
        event ObjectCancelEventHandler ObjectModificationRequested;

        /// <summary>Raised before an object is handed out to be changed, once no handler cancelled.</summary>
        event ObjectEventHandler ObjectModifying;

        /// <summary>Raised before an object moves below another parent; a handler may cancel (the reason is thrown).</summary>
        event ObjectMovingEventHandler ObjectMoving;

        /// <summary>Raised before a property of an object is added or removed; a handler may cancel (the reason is thrown).</summary>
        event ObjectPropertyModifyingEventHandler ObjectPropertyModifying;

        /// <summary>Adds the object without asking the ObjectAdding handlers (e.g. for objects taken over from another project).</summary>
        Guid AddObjectUnchecked(int nProjectHandle, Guid parentGuid, Guid objectGuid, IObject obj, string stName, int nIndex);
    }
}
