using System;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Base interface for all nodes in the device tree.
    /// </summary>
    public interface IDeltaObject
    {
        /// <summary>
        /// Settable so copies and new nodes can be given a fresh identity.
        /// </summary>
        Guid InstanceId { get; set; }
    }
}
