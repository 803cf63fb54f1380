using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using PELTELOR.ElreVia.DeviceObject;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>
    /// A Helper class to get, set, or save various DeviceSettings as easy as possible.
    /// </summary>
    public static class ALDARIODeviceSettingsHelper
    {
        /// <summary>
        /// Gets the value of parameter on a given device object
        /// </summary>
        /// <param name="device">The device to get the parameter from</param>
        /// <param name="parameterID">The ID of the parameter to get the value from</param>
        /// <returns>The value of the parameter. Note: string values have been trimmed before being returned.</returns>
        public static string GetParameterValue(IDeviceObject device, long parameterID)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            string sResult = String.Empty;

            // Any failure here, including a null parameter or value, leads to the single retry
            // below.
            try
            {
                IParameter devParameter = device.DeviceParameterSet.GetParameter(parameterID);
                // GetParameter can return a parameter whose Id differs from the one asked for, so
                // the set is scanned for an exact Id match.
                if (devParameter.Id != parameterID)
                {
                    devParameter = device.DeviceParameterSet.OfType<IParameter>().ToList().FirstOrDefault(p => p.Id == parameterID);
                }
                // Only single quotes are trimmed, and only at the ends, so '8000' reads back as
                // 8000, and an inner quote or surrounding spaces are kept.
                sResult = devParameter.Value.Trim(new char[] { '\'' });
            }
            catch (Exception)
            {
                // The retry uses only GetParameter, not the Id check. An exception thrown here
                // reaches the caller.
                System.Threading.Thread.Sleep(1);
                sResult = device.DeviceParameterSet.GetParameter(parameterID).Value.Trim(new char[] { '\'' }); // second try
            }
            
            return sResult;
        }

        /// <summary>
        /// Gets if the device has a given parameter
        /// </summary>
        /// <param name="device"></param>
        /// <param name="parameterID"></param>
        /// <returns></returns>
        public static bool HasParameter(IDeviceObject device, long parameterID)
        {
            return device.DeviceParameterSet.Contains(parameterID);
        }

        /// <summary>
        /// Adds a parameter to the device
        /// </summary>
        /// <param name="device"></param>
        /// <param name="parameterID"></param>
        /// <param name="parameterName"></param>
        /// <param name="value"></param>
        public static void AddParameter(IDeviceObject device, long parameterID, string parameterName, object value)
        {
            // The new parameter is created read-only and typed as a string, then filled through
            // the quoting setter.
            SetParameterValue(device.DeviceParameterSet.AddParameter(parameterID, parameterName, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:string"), value);
        }

        /// <summary>
        /// Checks if the device object was loaded via serialization. If it was loaded via serialization, the parameter values will be increased tacit (e.g. values of data points)
        /// </summary>
        /// <param name="device">The device object to check</param>
        /// <returns>true if the device was loaded via serialization, otherwise false</returns>
        public static bool IsLegacyDevice(IDeviceObject device)
        {
            bool retVal = false;
            // One unquoted value is enough to return true. An empty parameter set returns false.
            foreach (IDataElement param in device.DeviceParameterSet)
            {
                if (!(param.Value.StartsWith("'") && param.Value.EndsWith("'")))
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Sets the value of parameter on a given device object
        /// </summary>
        /// <param name="device">The device to set the parameter on</param>
        /// <param name="parameterID">The ID of the parameter to set the value on</param>
        /// <param name="value">The value to set it to.</param>
        public static void SetParameterValue(IDeviceObject device, long parameterID, object value)
        {
            SetParameterValue(device.DeviceParameterSet.GetParameter(parameterID), value);
        }

        /// <summary>
        /// Updates all parameters, so they have the single string format (e.g. 'value')
        /// </summary>
        /// <param name="device">The device object to update</param>
        public static void UpdateParameters(IDeviceObject device)
        {
            // Values that are not already quoted are rewritten in quoted form. Failures are
            // ignored per parameter, so the loop goes on with the rest.
            foreach (IDataElement param in device.DeviceParameterSet)
            {
                if (!(param.Value.StartsWith("'") && param.Value.EndsWith("'")))
                {
                    try
                    {
                        SetParameterValue(param, param.Value);
                    }
                    catch (Exception) {}
                }
            }
        }

        /// <summary>
        /// Every write goes through here, so stored values always take the quoted form, e.g. 42
        /// becomes '42' and null or an empty string becomes ''.
        /// </summary>
        private static void SetParameterValue(IDataElement parameter, object value)
        {
            // A value that already starts or ends with a quote keeps it, so 'a becomes 'a' and an
            // already quoted 'a' is stored unchanged.
            string sValue = (value != null) ? value.ToString() : "''";

            if (sValue == string.Empty)
            {
                sValue = "''";
            }
            if (!sValue.StartsWith("'"))
            {
                sValue = "'" + sValue;
            }
            if (!sValue.EndsWith("'"))
            {
                sValue = sValue + "'";
            }

            // A NullReferenceException from the setter is swallowed, so the call can return
            // without the value having been stored.
            try
            {
                parameter.Value = sValue;
            }
            catch (NullReferenceException) { /* Sometimes thrown when device is serialized and parameters cache is not initialized yet */ }
        }

        /// <summary>
        /// Saves the value of a parameter
        /// </summary>
        /// <param name="device">The device object containing the parameter to save</param>
        /// <param name="parameterID">The ID of the parameter</param>
        /// <param name="parameterName">The name of the parameter</param>
        /// <param name="value">The value of the parameter</param>
        public static void SaveParameterValue(IDeviceObject device, long parameterID, string parameterName, object value)
        {
            // New parameters get the name given here, read-only access and the "std:string" type.
            // Existing ones keep their name and only get a new value.
            if (!HasParameter(device, parameterID))
            {
                AddParameter(device, parameterID, parameterName, value);
            }
            else
            {
                SetParameterValue(device.DeviceParameterSet.GetParameter(parameterID), value);
            }
        }

        /// <summary>
        /// Gets the value of a parameter, even if the parameter is not existing. If this is the case, it will be created, and initialized with the default value
        /// </summary>
        /// <param name="device">The device object containing the parameter to get the value from</param>
        /// <param name="parameterID">The ID of the parameter</param>
        /// <param name="parameterName">The name of the parameter</param>
        /// <param name="defaultValue">The default value of the parameter</param>
        /// <returns>The value of the parameter</returns>
        public static string GetParameterValueSafe(IDeviceObject device, long parameterID, string parameterName, object defaultValue)
        {
            if (HasParameter(device, parameterID))
            {
                return GetParameterValue(device, parameterID);
            }
            else
            {
                // The default is stored before it is read back, so the returned value is the
                // trimmed, stored default, e.g. 8000 comes back as "8000".
                SaveParameterValue(device, parameterID, parameterName, defaultValue);
                return GetParameterValue(device, parameterID);
            }
        }

        /// <summary>
        /// Checks if the device contains a COM port parameter
        /// </summary>
        /// <param name="deviceObject">The device to check</param>
        /// <returns>Returns true if the com port parameter is set, otherwise false</returns>
        public static bool HasComPort(IDeviceObject deviceObject)
        {
            // A CommunicationAddress that starts with "COM" also counts as a COM port. The check
            // is case-sensitive, so "com1" does not count.
            return HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_COMPort) ||
                (HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress) && GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress).StartsWith("COM"));
        }

        /// <summary>
        /// Gets the com port name of the device, note: Check if the com port parameter is set before (ALDARIODeviceSettingsHelper.HasComPort(dev))! If not an exception will be thrown
        /// </summary>
        /// <param name="deviceObject">The device to get the COM port from</param>
        /// <returns>The name of the com port of the given device (e.g. 'COM1')</returns>
        public static string GetComPortName(IDeviceObject deviceObject)
        {
            // The dedicated COM port parameter is checked before the shared CommunicationAddress.
            if (HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_COMPort))
            {
                return GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_COMPort);
            }
            else if (HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress) && GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress).StartsWith("COM"))
            {
                return GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress);
            }
            // Thrown when neither source has a COM port. GetComPortNameSafe turns this into its
            // default value.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Checks if the device has an IP address
        /// </summary>
        /// <param name="deviceObject">The device to check</param>
        /// <returns>True if the IP address parameter is set, otherwise false</returns>
        public static bool HasIPAddress(IDeviceObject deviceObject)
        {
            // This mirrors HasComPort: any CommunicationAddress that does not start with "COM"
            // counts as an IP address, even if it does not parse.
            return HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_IPAddress) ||
                     (HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress) && !GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress).StartsWith("COM"));
        }

        /// <summary>
        /// Gets the IP address of the device, note: If the device does not have an IP address, IPAddress.Parse(0.0.0.0) will be returned
        /// </summary>
        /// <param name="deviceObject">The device to get the IP address from</param>
        /// <returns>The IP address of the device (If the device does not have an IP address, IPAddress.Parse(0.0.0.0) will be returned)</returns>
        public static IPAddress GetIPAddressSafe(IDeviceObject deviceObject)
        {
            if (HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_IPAddress))
            {
                // An unparsable value here gives 0.0.0.0.
                if (!System.Net.IPAddress.TryParse(GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_IPAddress), out IPAddress ip))
                {
                    ip = IPAddress.Parse("0.0.0.0");
                }
                return ip;
            }
            else if (HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress) && !GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress).StartsWith("COM"))
            {
                IPAddress ret;
                try
                {
                    // An unparsable CommunicationAddress gives IPAddress.Any, which is also
                    // 0.0.0.0.
                    ret = System.Net.IPAddress.Parse(GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress));
                }
                catch (Exception)
                {
                    ret = IPAddress.Any;
                }
                return ret;
            }
            // Returned when neither parameter exists.
            return IPAddress.Parse("0.0.0.0");
        }

        /// <summary>
        /// Gets the COM port name, note: if the device does not have a com port name, the given default value will be returned!
        /// </summary>
        /// <param name="deviceObject">The device to get the COM port from</param>
        /// <param name="defaultComPort">The default COM port name if the device does not have a COM port, or if an exception occurs</param>
        /// <returns>The com port name of the device</returns>
        public static string GetComPortNameSafe(IDeviceObject deviceObject, string defaultComPort)
        {
            // Every exception, not only the missing-port case, falls back to defaultComPort.
            try
            {
                return GetComPortName(deviceObject);
            }
            catch (InvalidOperationException)
            {
                return defaultComPort;
            }
            catch (Exception)
            {
                return defaultComPort;
            }
        }

        /// <summary>
        /// Gets the UDP port
        /// </summary>
        /// <param name="deviceObject">The device to get the UDP port from</param>
        /// <returns>The UDP port of the device</returns>
        public static ushort GetUDPPortSafe(IDeviceObject deviceObject)
        {
            // The parameter is created with 8000 when it is missing. A stored value outside 0 to
            // 65535, or one that is not a number, makes Convert throw.
            return Convert.ToUInt16(GetParameterValueSafe(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationIpPort, "CommunicationIpPort", 8000));
        }

        /// <summary>
        /// Saves the IP address of the given device
        /// </summary>
        /// <param name="deviceObject">The device to save the IP address for</param>
        /// <param name="ipAddress">The IP address to save the device</param>
        public static void SaveIPAddress(IDeviceObject deviceObject, string ipAddress)
        {
            // The address is written to both the dedicated parameter and the shared
            // CommunicationAddress, so the Has and Get methods agree afterwards.
            SaveParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_IPAddress, "IPAddress", ipAddress);
            SaveParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress, "CommunicationAddress", ipAddress);
        }

        /// <summary>
        /// Saves the UDP port. The user parameter for the com:std node has to be changed e.g. communicationIpPort = 8005 for a custom port
        /// </summary>
        /// <param name="deviceObjectToModify">The device to save the value</param>
        /// <param name="port">The UDP port</param>
        public static void SaveUDPPort(IDeviceObject deviceObjectToModify, ushort port)
        {
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_CommunicationIpPort, "CommunicationIpPort", port);
        }

        /// <summary>
        /// Saves the device online status
        /// </summary>
        /// <param name="deviceObjectToModify">The device to save the value</param>
        /// <param name="online">True if the device is online, otherwise false</param>
        public static void SaveDeviceOnlineStatus(IDeviceObject deviceObjectToModify, bool online)
        {
            // Online is stored as 1 and offline as 0. GetDeviceOnlineStateSafe only treats exactly
            // "1" as online.
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_ConnectionStatus, "ConnectionStatus", online ? 1 : 0);
        }

        /// <summary>
        /// Saves the COM port name of the given device
        /// </summary>
        /// <param name="deviceObject">The device to save the COM address on</param>
        /// <param name="comPort">The COM port name</param>
        public static void SaveCOMPort(IDeviceObject deviceObject, string comPort)
        {
            // The port is written to both the dedicated parameter and the shared
            // CommunicationAddress, which the Has and Get methods also read.
            SaveParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_COMPort, "COMPort", comPort);
            SaveParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress, "CommunicationAddress", comPort);
        }

        /// <summary>
        /// Saves a "unique" number for the device in the device parameter set
        /// </summary>
        /// <param name="deviceObjectToModify"></param>
        /// <param name="uniqueDeviceReferenceNumber"></param>
        public static void SaveDeviceReferenceNumber(IDeviceObject deviceObjectToModify, ushort uniqueDeviceReferenceNumber)
        {
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_DeviceReferenceNumber, "DeviceReferenceNumber", uniqueDeviceReferenceNumber);
        }

        /// <summary>
        /// Saves the configuration ID for the device
        /// </summary>
        /// <param name="deviceObjectToModify">The object to store the config id to in its device parameters list</param>
        /// <param name="deviceCfgId">The ID for the devices configuration</param>
        public static void SaveDeviceConfigID(IDeviceObject deviceObjectToModify, int deviceCfgId)
        {
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_InverterConfigId, "ConfigurationId", deviceCfgId);
        }

        /// <summary>
        /// Saves the configuration ID for the operator
        /// </summary>
        /// <param name="deviceObjectToModify">The object to store the config id to in its device parameters list</param>
        /// <param name="operatorCfgID">The ID for the devices configuration</param>
        public static void SaveOperatorConfigID(IDeviceObject deviceObjectToModify, int operatorCfgID)
        {
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_OperatorConfigId, "OperatorConfigId", operatorCfgID);
        }

        /// <summary>
        /// Saves the node address
        /// </summary>
        /// <param name="deviceObjectToModify">The object to store the node address to in its device parameters list</param>
        /// <param name="nodeAddress">The node address</param>
        public static void SaveNodeAddress(IDeviceObject deviceObjectToModify, int nodeAddress)
        {
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_NodeAddress, "NodeAddress", nodeAddress);
        }

        /// <summary>
        /// Saves the communication protocol to the given device object
        /// </summary>
        /// <param name="deviceObjectToModify">The device object to save the communication protocol</param>
        /// <param name="protocol">the protocol to save</param>
        public static void SaveCommunicationProtocol(IDeviceObject deviceObjectToModify, ALDARIOCommProtocol protocol)
        {
            // The enum is stored as its integer value. GetCommunicationProtocol casts it back
            // without a range check.
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_NodeProtocolIndex, "NodeProtocolIndex", (int)protocol);
        }

        /// <summary>
        /// Gets the saved communication protocol from the given device, note if the parameter is not existing, a new index will be attached to the device, and the value 0 be returned (ALDARIO native)
        /// </summary>
        /// <param name="deviceObject">the device to get the communication protocol from</param>
        /// <returns>saved communication protocol or 0 (ALDARIO native)</returns>
        public static ALDARIOCommProtocol GetCommunicationProtocol(IDeviceObject deviceObject)
        {
            // A missing parameter is created with 0. A stored value that is not a number makes
            // Convert throw.
            return (ALDARIOCommProtocol)Convert.ToInt32(GetParameterValueSafe(deviceObject, ALDARIOCommonConstants.ParamID_NodeProtocolIndex, "NodeProtocolIndex", 0));
        }

        /// <summary>
        /// Gets the device online state in "safe" mode, note: if the param is not existing, false will be returned
        /// </summary>
        /// <param name="deviceObj">The object to get the online state from</param>
        /// <returns>true if the device is online, otherwise false</returns>
        public static bool GetDeviceOnlineStateSafe(IDeviceObject deviceObj)
        {
            // Reading creates the parameter with "0" when it is missing, so this call can change
            // the device.
            return "1" == ALDARIODeviceSettingsHelper.GetParameterValueSafe(deviceObj, ALDARIOCommonConstants.ParamID_ConnectionStatus, "ConnectionStatus", "0");
        }

        /// <summary>
        /// Gets the node address, note: if parameter is not existing, 0 will be returned
        /// </summary>
        /// <param name="deviceObj">The device to get the node address from</param>
        /// <returns>The node address</returns>
        public static ushort GetNodeAddressSafe(IDeviceObject deviceObj)
        {
            ushort nodeAddress = 0;
            // This checks first so that a missing parameter is not created. A value that is not a
            // number, or one outside the ushort range, gives 0.
            if (ALDARIODeviceSettingsHelper.HasParameter(deviceObj, ALDARIOCommonConstants.ParamID_NodeAddress))
            {
                if (!ushort.TryParse(ALDARIODeviceSettingsHelper.GetParameterValueSafe(deviceObj, ALDARIOCommonConstants.ParamID_NodeAddress, "NodeAddress", "0"), out nodeAddress))
                {
                    nodeAddress = 0;
                }
            }
            return nodeAddress;
        }
    }
}
