// Stand-in of the host (IDE core) type ObjectAddingEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object is about to be added to a project below the parent (Guid.Empty: at the top).</summary>
    public class ObjectAddingEventArgs : EventArgs
    {
        public ObjectAddingEventArgs(int projectHandle, Guid parentObjectGuid, IObject obj)
        {
            ProjectHandle = projectHandle;
            ParentObjectGuid = parentObjectGuid;
            Object = obj;
        }

        public int ProjectHandle { get; }

        public Guid ParentObjectGuid { get; }

        public IObject Object { get; }

        /// <summary>The name the object gets (set by the later versions of the event args; null here).</summary>
        public string Name { get; protected set; }

        /// <summary>The reason a handler gave to stop the adding; null while nobody stopped it.</summary>
        public Exception CancelException { get; private set; }

        /// <summary>Stops the adding: the object manager throws <paramref name="reason"/> instead of adding the object.</summary>
        public void Cancel(Exception reason)
        {
            CancelException = reason ?? new Exception();
        }
    }
}
