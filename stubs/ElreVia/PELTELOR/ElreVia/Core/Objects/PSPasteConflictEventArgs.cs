// Stand-in of the host (IDE core) type PSPasteConflictEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Raised when a pasted object clashes with one already under the target node (same name).</summary>
    public class PSPasteConflictEventArgs : EventArgs
    {
        public PSPasteConflictEventArgs(string name, Guid existingObjectGuid)
        {
            Name = name;
            ExistingObjectGuid = existingObjectGuid;
        }

        public string Name { get; }

        public Guid ExistingObjectGuid { get; }
    }
}
