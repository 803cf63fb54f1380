// Stand-in of the host (IDE core) type ObjectAddingEventArgs4: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object is about to be added under the parent, with its name; a handler may cancel.</summary>
    public class ObjectAddingEventArgs4 : ObjectAddingEventArgs
    {
        public ObjectAddingEventArgs4(int projectHandle, Guid parentObjectGuid, IObject obj, string stName, object pastedObject)
            : base(projectHandle, parentObjectGuid, obj)
        {
            Name = stName;
            PastedObject = pastedObject;
        }

        /// <summary>The object pasted when the add comes from a paste; null otherwise.</summary>
        public object PastedObject { get; }
    }
}
