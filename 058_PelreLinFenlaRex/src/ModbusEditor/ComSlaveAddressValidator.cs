/*
 * Checks, after a compile, that no two child devices under a Modbus COM master share the same
 * slave address. GetMatch decides which devices this validator applies to. ValidateAfterCompile
 * walks the master's direct children in the order the project tree returns them, reads each
 * child's slave address parameter as a string, and reports an error for every repeat.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.ComMasterSlave;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.ModbusEditor
{
    [TypeGuidAttribute("{AE38966C-39F5-4F1E-8172-AEA44CBB1877}")]
    public class ComSlaveAddressValidator : ICompileValidator
    {
        /// <summary>
        /// Returns Device only when the shared editor configuration says the device matches a
        /// Modbus COM master; every other device gets Unknown.
        /// </summary>
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            if (EditorConfigData.Instance.CanMatchDevice(id, CommonConstants.MODBUS_COM_MASTER))
            {
                return MatchCode.Device;
            }
            else
            {
                return MatchCode.Unknown;
            }
        }


        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            bool bRet = true;
            Guid guid = Guid.Empty;

            guid = deviceObj.MetaObject.ObjectGuid;

            // A device with no object guid cannot be looked up in the project tree, so validation
            // fails here without adding any message.
            if (Guid.Empty.Equals(guid))
            {
                return false;
            }

            IList<IPSNode> childrenList = APEnvironment.PSHelper.GetChildren(deviceObj.MetaObject.ProjectHandle, guid);
            List<string> cidList = new List<string>();

            foreach (IPSNode btn in childrenList)
            {
                IDeviceObject devObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(btn.ObjectGuid);
                // Children that do not resolve to a device object are skipped, and their addresses
                // are never collected.
                if (null != devObj)
                {
                    string slaveAddStr = Utility.ConvertFromIECValue(
                                                Utility.GetDeviceParamValue(devObj, ComMasterSlaveConstants.COM_MASTER_SLAVE_CONNECTOR_ID, ComMasterSlaveConstants.PARAM_ID_SLAVE_ADDRESS));

                    // The list holds only earlier children's addresses, so the first holder of an
                    // address passes and each later one is flagged. With addresses 1, 2, 1, 1, the
                    // third and fourth children each get one error, because the loop stops at the
                    // first match.
                    for (int i = 0; i < cidList.Count; i++)
                    {
                        if (string.Equals(slaveAddStr, cidList[i]))
                        {
                            // 发现相同的地址
                            bRet = false;
                            string message = string.Format(Resources.ERROR_MSG_DUP_MODBUS_SLAVE_ADDRESS, slaveAddStr);
                            APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, message, btn.ObjectGuid);
                            break;
                        }
                    }

                    // 将这个地址加到list里面
                    cidList.Add(slaveAddStr);
                }
            }

            return bRet;
        }
    }
}
