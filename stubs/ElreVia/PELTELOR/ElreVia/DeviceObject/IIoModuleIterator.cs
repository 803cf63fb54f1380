// Stand-in of the host (IDE core) type IIoModuleIterator: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Walks the connectors of the I/O tree of devices: to the connector above, to the ones below, to the next one beside.</summary>
    public interface IIoModuleIterator : IDisposable
    {
        /// <summary>The module (connector) the iterator is at.</summary>
        IIoModuleReference Current { get; }

        bool MoveToParent();

        bool MoveToFirstChild();

        bool MoveToNextSibling();
    }
}
