/*
 * Declares whether one device identification can be converted to another, and whether an
 * identification matches.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis.Interface
{
    public interface IDeviceUpdatable
    {
        bool CanConvert(IDeviceIdentification oriId, IDeviceIdentification newId);

        bool IsMatched(IDeviceIdentification deviceId);
    }
}
