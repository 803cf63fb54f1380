/*
 * Registers, under a fixed type GUID, a device mapping whose update rules come from an
 * M300DeviceUpdateMatch built from shared editor config data.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.SoftMotionAxis.Interface;

namespace PelreLin.FenlaRex.SoftMotionAxis.DeviceUpdate
{
    [TypeGuidAttribute("{3EE55C39-FBF6-4014-BE1F-AE88BB6B8B13}")]
    public class M300DeviceMapping : SMDeviceMapping
    {
        public M300DeviceMapping() : base((IDeviceUpdatable)new M300DeviceUpdateMatch(EditorConfigData.ConfigData, APEnvironment.DeviceTypeHelper))
        {

        }
    }
}
