/*
 * Changes the access right of existing host parameters on a device's connectors. For each
 * parameter set it finds the connector by id and the parameter by an IEC integer id, then passes
 * the parsed is_online flag and access right to SetAccessRight. A set naming an unknown connector,
 * a missing parameter or an unparsable right is skipped without error. The device is saved once
 * after all sets, so an exception before that leaves it unsaved.
 */
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    [TypeGuid("{0FC85B9B-DF49-492C-A96E-B784652F3E8C}")]
    internal class SetParamAccessHandler : IDeviceConfigHandler
    {
        #region Properties

        public string OperationType
        {
            get
            {
                return "SetParamAccess";
            }
        }

        #endregion
        #region Methods

        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            IDeviceObject device = ConfigHelper.GetDeviceObject2Modify(projectHandle, deviceObject.MetaObject.ObjectGuid);
            foreach(IConfigParamSet paramSet in op.ParamSetList)
            {
                int connId = Convert.ToInt32(paramSet.GetValue(DeviceConfigDataBase.PARAM_CONN_ID));
                IConnector conn = APEnvironment.DeviceObjectHelper.GetConnector(device, connId);
                if(conn != null)
                {
                    IDataElement8 param = conn.HostParameterSet.GetParameter(
                        Convert.ToInt64(ConfigHelper.ConvertFromIECValue(paramSet.GetValue(DeviceConfigDataBase.PARAM_ID)))) as IDataElement8;

                    AccessRight right;
                    // Enum.TryParse accepts a member name or a number and, as called here, is
                    // case-sensitive.
                    if(param != null && Enum.TryParse(paramSet.GetValue(DeviceConfigDataBase.PARAM_ACCESS), out right))
                    {
                        param.SetAccessRight(bool.Parse(paramSet.GetValue(DeviceConfigDataBase.PARAM_IS_ONLINE)),right);
                    }
                }
            }
            APEnvironment.ObjectMgr.SetObject(device.MetaObject, true, null);
        }

        /// <summary>
        /// No validation is done; all checks happen in Process.
        /// </summary>
        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
        }

        #endregion
    }
}
