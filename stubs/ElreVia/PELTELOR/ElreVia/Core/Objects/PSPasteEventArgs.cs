// Stand-in of the host (IDE core) type PSPasteEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Raised for each object pasted into the project structure: the new object and the node it was put under.</summary>
    public class PSPasteEventArgs : EventArgs
    {
        public PSPasteEventArgs(Guid objectGuid, IPSNode parentNode)
        {
            ObjectGuid = objectGuid;
            ParentNode = parentNode;
        }

        public Guid ObjectGuid { get; }

        public IPSNode ParentNode { get; }
    }
}
