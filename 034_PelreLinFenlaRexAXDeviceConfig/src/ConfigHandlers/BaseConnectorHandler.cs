/*
 * Applies a configuration operation to a device's connectors. Process fetches a modifiable copy of
 * the device and turns each parameter set into a connector through its connector id parameter. It
 * passes each resolved connector, with its set, to the subclass's HandleParamSet, then saves the
 * device once at the end. Validate performs no checks, so nothing is rejected before Process runs.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface.AddInCenter;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Localization.Resource;
using PelreLin.FenlaRex.SolutionDeployment.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    abstract class BaseConnectorHandler : IDeviceConfigHandler
    {
        public abstract string OperationType {
            get;
        }

        protected abstract void HandleParamSet(IConnector7 connector, IConfigParamSet paramSet);

        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
        }

        public virtual void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            var devObj = ConfigHelper.GetDeviceObject2Modify(projectHandle, deviceObject.MetaObject.ObjectGuid);
            foreach (var paramSet in op.ParamSetList) {
                IConnector7 connector;
                // A parameter set that names no usable connector is skipped without any error, so
                // the remaining sets are still applied.
                if (!this.TryGetConnector(devObj, paramSet, out connector)) {
                    continue;
                }
                
                HandleParamSet(connector, paramSet);
            }
            
            // The save runs once after the loop, even when no parameter set matched a connector.
            APEnvironment.ObjectMgr.SetObject(devObj.MetaObject, true, null);
        }

        /// <summary>
        /// Returns true only when the set carries a connector id and the first connector with that
        /// id has the Parent role. The out value can be set even when the result is false, and
        /// Process ignores it then.
        /// </summary>
        private bool TryGetConnector(IDeviceObject devObj, IConfigParamSet paramSet, out IConnector7 connector)
        {
            connector = null;
            int? connId = null;

            if (devObj == null) {
                return false;
            }

            if (paramSet.ContainsParam(ConfigData.DeviceConfigDataBase.PARAM_CONN_ID)){
                // The id is converted with the invariant culture, so the parsing does not depend
                // on the machine's locale.
                connId = Convert.ToInt32(paramSet.GetValue(ConfigData.DeviceConfigDataBase.PARAM_CONN_ID), CultureInfo.InvariantCulture);
            }
                                
            if (!connId.HasValue) {
                return false;
            }

            foreach (IConnector7 conn in devObj.Connectors) {
                if (conn.ConnectorId != connId.Value) {
                    continue;
                }

                connector = conn;

                // The first connector with a matching id decides the result, and later connectors
                // with the same id are never examined.
                return connector.ConnectorRole == ConnectorRole.Parent;
            }

            return false;
        }

    }
}
