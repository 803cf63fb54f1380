// Stand-in of the host (IDE core) type ObjectRemovedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Arguments of the object manager's event raised after an object was removed from a project.</summary>
    public class ObjectRemovedEventArgs : EventArgs
    {
    }
}
