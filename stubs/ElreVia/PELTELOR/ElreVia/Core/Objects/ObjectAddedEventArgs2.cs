// Stand-in of the host (IDE core) type ObjectAddedEventArgs2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectAddedEventArgs2 : ObjectEventArgs
    {
        public ObjectAddedEventArgs2(int nProjectHandle, Guid objectGuid, int nIndex, IPastedObject pastedObject, bool bUndoRedo)
            : base(nProjectHandle, objectGuid)
        {
            Index = nIndex;
            PastedObject = pastedObject;
            UndoRedo = bUndoRedo;
        }
        
        /// <summary>The position under the parent (-1: appended).</summary>
        public int Index { get; }
        
        /// <summary>What the object was pasted from; null when it was not pasted.</summary>
        public IPastedObject PastedObject { get; }
        
        /// <summary>Whether the add is an undo or redo.</summary>
        public bool UndoRedo { get; }
    }
}
