// Stand-in of the host (IDE core) type ObjectAddedEventArgs2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectAddedEventArgs2 : ObjectAddedEventArgs
    {
        public ObjectAddedEventArgs2(int nProjectHandle, Guid objectGuid, int nIndex, IPastedObject pastedObject, bool bUndoRedo)
            : base(nProjectHandle, objectGuid, pastedObject)
        {
            Index = nIndex;
            UndoRedo = bUndoRedo;
        }
        
        /// <summary>The position under the parent (-1: appended).</summary>
        public int Index { get; }
        
        /// <summary>Whether the add is an undo or redo.</summary>
        public bool UndoRedo { get; }
    }
}
