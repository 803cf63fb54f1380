/*
 * Extends the device contract with a list of local devices that can be added, inserted, removed
 * and looked up by integer index or by Guid.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Local devices interface.
    /// </summary>
    public interface IController : IDevice
    {
        #region interface properties
        List<IDevice> LocalDevices { get; }
        #endregion

        #region interface methods
        void AddLocalDevice(IDevice device);
        void AddLocalDevice(int positionIndex, IDevice device);
        void InsertLocalDevice(int index, IDevice device);
        void RemoveLocalDevice(int positionIndex);
        IDevice GetLocalDevice(int positionIndex);
        /// <summary>
        /// The Guid lookup matches the InstanceId that every device inherits from IDeltaObject.
        /// </summary>
        IDevice GetLocalDevice(Guid instanceId);
        #endregion
    }
}
