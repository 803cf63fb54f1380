// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using System;

namespace Fdt.ClrExtension.Common.Messages
{
    /// <summary>
    /// Names an object on the other side of the process boundary.
    /// </summary>
    public class ObjectReference
    {
        public ObjectReference(Guid objectId)
        {
            ObjectId = objectId;
        }

        public Guid ObjectId { get; private set; }
    }
}
