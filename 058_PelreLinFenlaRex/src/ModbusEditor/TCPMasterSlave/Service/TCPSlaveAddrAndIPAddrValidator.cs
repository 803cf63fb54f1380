/*
 * Checks, at compile time, the slaves configured under a Modbus TCP master device. GetMatch claims
 * only devices that the editor config data matches as a TCP master. ValidateAfterCompile reads the
 * slave address and IP address parameters of each child device and extracts the bracketed IP text.
 * It reports an error for an IP that is not four comma-separated groups of one to three digits, or
 * for a slave address and IP pair that an earlier child already used. Each error is attached to
 * the child's object guid and makes the method return false.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.ModbusEditor.TCPMasterSlave.Service
{
    [TypeGuid("{70AD83E4-CA89-4885-82AE-7AA40F895F3D}")]
    public class TCPSlaveAddrAndIPAddrValidator : ICompileValidator, IValidator
    {
        #region ICompileValidator Members

        public MatchCode GetMatch(IDeviceIdentification id)
        {
            // Any device the config data cannot match as a TCP master gets Unknown, so this
            // validator is not applied to it.
            if (EditorConfigData.Instance.CanMatchDevice(id, CommonConstants.MODBUS_TCP_MASTER))
                return MatchCode.Device;

            return MatchCode.Unknown;
        }

        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            bool hasNoIssue = true;

            // A missing device is not treated as a failure; an empty object guid is, but it
            // returns false without adding a message.
            if (deviceObj == null)
                return hasNoIssue;

            Guid deviceObjGuid = deviceObj.MetaObject.ObjectGuid;
            if (Object.Equals(deviceObjGuid, Guid.Empty))
                return false;

            // Only direct children in the project structure are checked, and a child that does not
            // resolve to a device object is skipped silently.
            IList<IPSNode> tSlavesPsNodes = APEnvironment.PSHelper.GetChildren(deviceObj.MetaObject.ProjectHandle, deviceObjGuid);
            List<List<string>> receivedAddrList = new List<List<string>>();
            foreach (IPSNode tSlavePsNode in tSlavesPsNodes)
            {
                IDeviceObject tSlaveDeviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(tSlavePsNode.ObjectGuid);

                if (tSlaveDeviceObj != null)
                {
                    List<string> tempSingleSlaveAddrIPAddrList = new List<string>();

                    string tSlaveAddr = Utility.GetDeviceParamValue(tSlaveDeviceObj, TCPMasterSlaveConstants.TCP_MASTER_SLAVE_CONNECTOR_ID, TCPMasterSlaveConstants.PARAM_ID_SLAVE_ADDRESS);
                    string tIPAddress = Utility.GetDeviceParamValue(tSlaveDeviceObj, TCPMasterSlaveConstants.TCP_MASTER_SLAVE_CONNECTOR_ID, TCPMasterSlaveConstants.PARAM_ID_IPADRESS);

                    // Takes the text between '[' and ']' that contains no ')'. For "[192, 168, 0,
                    // 1]" this gives "192, 168, 0, 1", and whitespace removal then gives
                    // "192,168,0,1". With no brackets the match fails and the group value is
                    // empty, so the format check below reports an error.
                    string ipAddressInfo = Regex.Match(tIPAddress, @"\[([^)]*)\]").Groups[1].Value;
                    ipAddressInfo = Regex.Replace(ipAddressInfo, @"\s", "");

                    Regex tIPAddressRegex = new Regex(@"^\d{1,3}(,\d{1,3}){3}$");
                    if (!tIPAddressRegex.IsMatch(ipAddressInfo))
                    {
                        hasNoIssue = false;
                        string message = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.ERROR_MSG_ILLEGAL_MODBUS_TCP_IP_ADDRESS, Regex.Replace(tIPAddress, @"\s", ""));
                        APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, message, tSlavePsNode.ObjectGuid);
                    }
                    else
                    {
                        tempSingleSlaveAddrIPAddrList.Add(tSlaveAddr);
                        tempSingleSlaveAddrIPAddrList.Add(ipAddressInfo);

                        // Only pairs that passed the format check are compared. The slave address
                        // is compared as read, and the IP after whitespace removal. The first
                        // child with a pair is kept, and each later child with the same pair is
                        // reported.
                        if (receivedAddrList.Exists(x => (x[0] == tempSingleSlaveAddrIPAddrList[0] && x[1] == tempSingleSlaveAddrIPAddrList[1])))
                        {
                            hasNoIssue = false;
                            string message = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.ERROR_MSG_DUP_MODBUS_TCP_SLAVE_IP_ADDRESS, Regex.Replace(tSlaveAddr, @"\s", ""), Regex.Replace(tIPAddress, @"\s", ""));
                            APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, message, tSlavePsNode.ObjectGuid);
                        }
                        else
                        {
                            receivedAddrList.Add(tempSingleSlaveAddrIPAddrList);
                        }
                    }
                }
            }

            return hasNoIssue;
        }

        #endregion
    }
}
