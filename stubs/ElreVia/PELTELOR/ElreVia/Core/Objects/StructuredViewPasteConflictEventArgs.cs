// Stand-in of the host (IDE core) type StructuredViewPasteConflictEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a paste whose name was already taken below the destination (it was pasted under a unique name).</summary>
    public class StructuredViewPasteConflictEventArgs : EventArgs
    {
        public StructuredViewPasteConflictEventArgs(string name, Guid existingObjectGuid)
        {
            Name = name;
            ExistingObjectGuid = existingObjectGuid;
        }

        /// <summary>The name the pasted object had.</summary>
        public string Name { get; private set; }

        /// <summary>The object below the destination that already had the name.</summary>
        public Guid ExistingObjectGuid { get; private set; }
    }
}
