using System.Collections.Generic;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Devices coupler interface, which is like a board to which
    /// you can mount devices.
    /// </summary>
    public interface ICoupler : IDevice
    {
        #region interface properties
        FBusType BusType { get; set; }
        List<IDevice> Devices { get; }
        /// <summary>
        /// RackPosition and RackLabel place the coupler itself, while positionIndex addresses slots
        /// on it.
        /// </summary>
        int RackPosition { get; set; }
        string RackLabel { get; set; }
        #endregion

        #region interface methods
        /// <summary>
        /// positionIndex is the slot on the coupler, and FindDevice and RemoveDevice use the same
        /// key.
        /// </summary>
        void AddDevice(int positionIndex, IDevice device);
        void RemoveDevice(int positionIndex);
        IDevice FindDevice(int positionIndex);
        #endregion
    }
}
