// Written for this build: the missing half of the partial class KinematicProvider (the type check of an axis device).
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    public partial class KinematicProvider
    {
        /// <summary>
        /// An axis is of a supported type when none of the function blocks its drivers instantiate (its own driver and the
        /// drivers of its connectors) is in the filter list. A device that is no device object is not supported.
        /// </summary>
        private bool IsSupportedType(IMetaObjectStub axisRef)
        {
            var devObj = APEnvironment.ObjectHelper.ObtainTarget<IObject>(axisRef) as IDeviceObject2;
            if (devObj == null)
            {
                return false;
            }
            if (devObj.DriverInfo != null)
            {
                foreach (IRequiredLib lib in devObj.DriverInfo.RequiredLibs)
                {
                    if (lib == null)
                        continue;
                    foreach (IFbInstance fb in lib.FbInstances)
                    {
                        if (fb != null && !IsSupportedType(devObj, fb))
                            return false;
                    }
                }
            }
            var connectors = ((IDeviceObject)devObj).Connectors;
            if (connectors != null)
            {
                foreach (IConnector2 conn in connectors.OfType<IConnector2>())
                {
                    if (conn.DriverInfo != null && !IsSupportedType(devObj, conn))
                        return false;
                }
            }
            return true;
        }
    }
}
