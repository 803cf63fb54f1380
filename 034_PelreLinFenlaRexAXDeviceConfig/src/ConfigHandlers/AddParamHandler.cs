/*
 * Adds host parameters to device connectors from an operation's parameter sets. Process works on
 * the device object returned by ConfigHelper.GetDeviceObject2Modify. It adds one parameter per set
 * to the connector chosen by that set's connector id, then saves the object once after the loop.
 * Validate checks nothing.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    [TypeGuid("{2E0E39AE-A228-47DA-B9C3-17753BF9ADE3}")]
    class AddParamHandler : IDeviceConfigHandler
    {
        public string OperationType
        {
            get { return "AddParam"; }
        }

        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
        }

        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            IDeviceObject to = ConfigHelper.GetDeviceObject2Modify(projectHandle, deviceObject.MetaObject.ObjectGuid);
            foreach (IConfigParamSet pset in op.ParamSetList)
            {
                int connId = Convert.ToInt32(pset.GetValue(DeviceConfigDataBase.PARAM_CONN_ID));
                IConnector conn = APEnvironment.DeviceObjectHelper.GetConnector(to, connId);
                // Sets whose connector id matches no connector are skipped without any message.
                if (conn == null)
                    continue;
                AddConnectorParameter(conn, 
                                      pset.GetValue(DeviceConfigDataBase.PARAM_NAME),
                                      pset.GetValue(DeviceConfigDataBase.PARAM_TYPE), 
                                      Convert.ToInt64(ConfigHelper.ConvertFromIECValue(pset.GetValue(DeviceConfigDataBase.PARAM_ID))),
                                      pset.GetValue(DeviceConfigDataBase.PARAM_VALUE));
            }
            // Saved once for all sets, even when every set was skipped.
            APEnvironment.ObjectMgr.SetObject(to.MetaObject, true);
        }

        private void AddConnectorParameter(IConnector connector, string name, string type, long paramId, string defaultValue)
        {
            var parameterSet = connector.HostParameterSet as IParameterSet2;
            //To avoid adding duplicated param
            if (parameterSet.Contains(paramId))
                return;
            // The display name is a string-table entry holding the parameter name.
            var stringTable = parameterSet.StringTable;
            var displayName = stringTable.CreateStringRef(string.Empty, string.Empty, name);
            var description = stringTable.CreateStringRef(string.Empty, string.Empty, string.Empty); // with no description
            try
            {
                IParameter p = parameterSet.AddParameter(paramId, displayName, description,
                                                         AccessRight.None, AccessRight.Read, ChannelType.None, type, null);
                p.Value = defaultValue;
            }
            catch (ArgumentException ae)
            {
                // An ArgumentException from AddParameter or from the value assignment goes to
                // Trace.Fail, and the caller's loop goes on with the next set.
                System.Diagnostics.Trace.Fail(ae.Message);
            }
        }
    }
}
