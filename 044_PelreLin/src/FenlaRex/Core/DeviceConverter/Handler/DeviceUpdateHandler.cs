/*
 * Registers, under its TypeGuid, the general handler that accepts any non-null device update:
 * GetMatch answers Common and Check passes for it. Execute builds a fresh DoDeviceUpdateProcess
 * for each call and returns that process's result, so no task state carries over between updates.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using Ionic.Zip;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateHandler;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.Handler
{
    [TypeGuid("{6627A4AC-C7E2-49CB-BB29-B25D62FB3EEA}")]
    internal class DeviceUpdateHandler : DeviceUpdateBaseProcess, IDoUpdateHandler, IDeviceUpdateHandler<IDeviceUpdate>
    {
        public DeviceUpdateRequestMatchCode GetMatch(IDeviceUpdate deviceUpdate)
        {
            if (deviceUpdate != null)
            {
                return DeviceUpdateRequestMatchCode.Common;
            }
            return DeviceUpdateRequestMatchCode.Unknown;
        }

        public bool Check(IDeviceUpdate deviceUpdate)
        {
            return deviceUpdate != null;
        }

        public bool Execute(IDeviceUpdate deviceUpdate)
        {
            return new DoDeviceUpdateProcess(deviceUpdate).Execute();
        }
    }
}
