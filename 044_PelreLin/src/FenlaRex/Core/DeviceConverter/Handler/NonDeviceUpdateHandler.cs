/*
 * Handles NonDeviceUpdate objects: GetMatch answers Type for them and Unknown for anything else,
 * including null. Check looks up the object by ObjectGuid and stores the result on the update with
 * SetNode. Execute reads that Node, so Check must run before Execute on the same update. For
 * explicit connectors, Execute carries bus cycle task settings from the original connector's
 * driver info over to the new one. Every other object type is accepted unchanged.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using Ionic.Zip;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.DeviceConverter.Handler
{
    [TypeGuid("{AF9A6FBF-D5B9-4F69-B124-A7DEA5E68128}")]
    internal class NonDeviceUpdateHandler : IDoUpdateHandler, IDeviceUpdateHandler<IDeviceUpdate>
    {
        public DeviceUpdateRequestMatchCode GetMatch(IDeviceUpdate deviceUpdate)
        {
            if (deviceUpdate == null)
            {
                return DeviceUpdateRequestMatchCode.Unknown;
            }
            if (deviceUpdate is NonDeviceUpdate)
            {
                return DeviceUpdateRequestMatchCode.Type;
            }
            return DeviceUpdateRequestMatchCode.Unknown;
        }

        public bool Check(IDeviceUpdate deviceUpdate)
        {
            if (deviceUpdate == null)
            {
                return false;
            }

            var objectNode = ProjectStructureHelper.Instance.FindNode(deviceUpdate.ObjectGuid);
            deviceUpdate.SetNode(objectNode);
            return objectNode != null;
        }

        public bool Execute(IDeviceUpdate deviceUpdate)
        {
            // Node is used here without a null test, on the premise that Check already found and
            // set it.
            if (!typeof(IExplicitConnector).IsAssignableFrom(deviceUpdate.Node.ObjectType))
            {
                return true;
            }
            var newConnector = deviceUpdate.Node.GetObject(false) as IConnector2;
            var orinConnector = deviceUpdate.OriginalObject as IConnector2;

            if (newConnector != null && orinConnector != null)
            {
                // Both DriverInfo values are cast to IDriverInfo5, with the original passed first
                // as the source. The conversion runs only when both objects are IConnector2;
                // otherwise nothing changes and true is still returned.
                BusCycleTaskConverter.Instance.Convert((IDriverInfo5)orinConnector.DriverInfo, (IDriverInfo5)newConnector.DriverInfo);
            }
            return true;
        }
    }
}
