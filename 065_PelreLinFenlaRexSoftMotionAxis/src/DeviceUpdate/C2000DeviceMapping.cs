/*
 * Registers, under a fixed type GUID, a device mapping whose update rules come from a
 * C2000DeviceUpdateMatch built from shared editor config data.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.SoftMotionAxis.Interface;

namespace PelreLin.FenlaRex.SoftMotionAxis.DeviceUpdate
{
    [TypeGuidAttribute("{DB9CC751-18B0-43A4-AD6C-CEAACF671756}")]
    public class C2000DeviceMapping : SMDeviceMapping
    {
        public C2000DeviceMapping() : base((IDeviceUpdatable)new C2000DeviceUpdateMatch(EditorConfigData.ConfigData, APEnvironment.DeviceTypeHelper))
        {

        }
    }
}
