using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// The TypeGuid attribute ties this enum to a fixed type id, so its order and values must stay
    /// as they are.
    /// </summary>
    [TypeGuidAttribute("{DABF2DD8-33ED-4180-8D49-40EA126749DB}")]
    public enum DeviceCategory
    {
        /// <summary>
        /// The first member is 0, so a default value means an invalid device.
        /// </summary>
        InvalidDevice,
        Controller,
        SlaveDevice,
        Coupler,
        IODevice,
        Adapter,
        PowerSupply,
        NIODevice,
        FunctionCard
    }
}
