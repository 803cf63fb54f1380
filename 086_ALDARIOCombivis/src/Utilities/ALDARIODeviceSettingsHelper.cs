/*
 * Stores and reads per-device settings as parameters in a device's parameter set, wrapping every
 * written value in single quotes and stripping them from every read value. SaveParameterValue adds
 * a missing parameter or updates an existing one, then raises DeviceParameterChanged; the typed
 * Save methods all go through it. The Safe getters that call GetParameterValueSafe create a
 * missing parameter with a default value before reading it back. COM port and IP address are each
 * kept twice, in a dedicated parameter and in the shared communication-address parameter, and the
 * lookups check the dedicated one first.
 */
namespace ALDARIO.Combivis.Utilities
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Security.Policy;
    using System.Threading;
    using System.Xml.Schema;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    [TypeGuid("{9CCD0390-0EAC-4224-A320-DEA5D7647214}")]
    [SystemInterface("IKEBDeviceSettingsHelper")]
    public class ALDARIODeviceSettingsHelper : IKEBDeviceSettingsHelper
    {
        public event EventHandler<DeviceParameterChangedEventArgs> DeviceParameterChanged;
        internal virtual void OnDeviceParameterChanged(IDeviceObject deviceObject, long parameterId, object value)
        {
            var parameterChangedEvent = DeviceParameterChanged;
            // A device whose MetaObject is null is reported with Guid.Empty as its object Guid.
            parameterChangedEvent?.Invoke(this, new DeviceParameterChangedEventArgs(deviceObject.MetaObject?.ObjectGuid ?? Guid.Empty, parameterId, value));
        }


        public string GetParameterValue(IDeviceObject device, long parameterID)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            string paraValue = string.Empty;
            try
            {
                // GetParameter can return a parameter with a different Id, so the Id is checked,
                // and on a mismatch the set is scanned for the first parameter that carries the
                // requested Id.
                var para = device.DeviceParameterSet.GetParameter(parameterID);

                // To query a property value the ID must be correct know. For no information which ID belongs to what property
                // the device identification object is parsed. The first property value, whose ID matches the searched ID
                // will be assumed as the correct one. That is how the corresponding property value for the requested ID is identified.
                if (para.Id != parameterID)
                {
                    para = device.DeviceParameterSet.OfType<IParameter>().ToList().FirstOrDefault(p => p.Id == parameterID);
                }

                // Removes all leading and trailing single quotes, e.g. a stored "'8000'" reads as
                // "8000" and "''" reads as an empty string.
                paraValue = para.Value.Trim('\'');
            }
            catch (Exception)
            {
                // Any failure above, including a null parameter when no Id matches, gets one retry
                // through GetParameter alone after a 1 ms pause; an exception from this retry
                // reaches the caller.
                Thread.Sleep(1);
                paraValue = device.DeviceParameterSet.GetParameter(parameterID).Value.Trim('\'');
            }

            return paraValue;
        }

        public bool HasParameter(IDeviceObject device, long parameterID)
        {
            return device.DeviceParameterSet.Contains(parameterID);
        }

        public void AddParameter(IDeviceObject device, long parameterID, string parameterName, object value)
        {
            // New parameters get AccessRight.Read for both access arguments, no channel and the
            // type "std:string", and then the quoted value is written.
            IParameter param = device.DeviceParameterSet.AddParameter(parameterID, parameterName, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:string");
            this.SetParameterValue(param, value);
        }

        /// <summary>
        /// Returns true as soon as any value lacks a leading or a trailing single quote, an empty
        /// value included; an empty parameter set gives false.
        /// </summary>
        public bool IsLegacyDevice(IDeviceObject device)
        {
            // legacy object, if parameters (value != empty and value not quotiert)
            var isLegacy = false;
            foreach (IDataElement parameter in device.DeviceParameterSet)
            {
                if (!parameter.Value.StartsWith("'") || !parameter.Value.EndsWith("'"))
                {
                    isLegacy = true;
                    break;
                }
            }

            return isLegacy;
        }

        public void SetParameterValue(IDeviceObject device, long parameterID, object value)
        {
            SetParameterValue(device.DeviceParameterSet.GetParameter(parameterID), value);
        }

        /// <summary>
        /// Rewrites each unquoted value in quoted form, e.g. 5 becomes "'5'"; a failure on one
        /// parameter is ignored and the loop continues, and no change event is raised.
        /// </summary>
        public void UpdateParameters(IDeviceObject device)
        {
            //// legacy object, if parameters (value != empty and value not quoted)
            foreach (IDataElement parameter in device.DeviceParameterSet)
            {
                if (!parameter.Value.StartsWith("'") || !parameter.Value.EndsWith("'"))
                {
                    try
                    {
                        this.SetParameterValue(parameter, parameter.Value);
                    }
                    catch (Exception)
                    {
                        //// nothing
                    }
                }
            }
        }

        private void SetParameterValue(IDataElement parameter, object value)
        {
            // Null and empty both become "''"; otherwise each side gets its quote independently,
            // so "'x" only gains a closing quote and "x'" only an opening one.
            string s = value != null ? value.ToString() : "''";
            if (s == string.Empty)
            {
                s = "''";
            }

            if (!s.StartsWith("'"))
            {
                s = "'" + s;
            }

            if (!s.EndsWith("'"))
            {
                s = s + "'";
            }

            try
            {
                // A NullReferenceException from the assignment is swallowed, so the caller gets no
                // sign that the value was not written.
                parameter.Value = s;
            }
            catch (NullReferenceException)
            {
                //// nixun
            }
        }

        /// <summary>
        /// Adds the parameter under the given name when it is absent, otherwise overwrites the
        /// value and ignores the name; both cases raise the event with the unquoted value as passed
        /// in.
        /// </summary>
        public void SaveParameterValue(IDeviceObject device, long parameterID, string parameterName, object value)
        {
            if (!this.HasParameter(device, parameterID))
            {
                this.AddParameter(device, parameterID, parameterName, value);
            }
            else
            {
                this.SetParameterValue(device.DeviceParameterSet.GetParameter(parameterID), value);
            }

            OnDeviceParameterChanged(device, parameterID, value);
        }

        /// <summary>
        /// A read of a missing parameter creates it with defaultValue and raises a change event,
        /// e.g. a missing UDP port with default 8000 is stored as "'8000'" and returned as "8000".
        /// </summary>
        public string GetParameterValueSafe(IDeviceObject device, long parameterID, string parameterName, object defaultValue)
        {
            if (this.HasParameter(device, parameterID))
            {
                return this.GetParameterValue(device, parameterID);
            }

            this.SaveParameterValue(device, parameterID, parameterName, defaultValue);
            return this.GetParameterValue(device, parameterID);
        }

        public bool HasComPort(IDeviceObject deviceObject)
        {
            // True when a dedicated COM port parameter exists or when the communication address
            // starts with "COM"; this prefix test is case-sensitive.
            return HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_COMPort) || (HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress) && GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress).StartsWith("COM"));
        }

        public string GetComPortName(IDeviceObject deviceObject)
        {
            if (HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_COMPort))
                return GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_COMPort);
            if (HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress) && GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress).StartsWith("COM"))
                return GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress);

            // Reached when neither parameter names a COM port; HasComPort applies the same test,
            // so checking it first avoids this exception.
            throw new InvalidOperationException();
        }

        public bool HasIPAddress(IDeviceObject deviceObject)
        {
            // Any communication address that does not start with "COM" counts as an IP address, an
            // empty one included.
            return HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_IPAddress) || (HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress) && !GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress).StartsWith("COM"));
        }

        public IPAddress GetIPAddressSafe(IDeviceObject deviceObject)
        {
            IPAddress result;
            if (HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_IPAddress))
            {
                if (!IPAddress.TryParse(GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_IPAddress), out result))
                    result = IPAddress.Parse("0.0.0.0");
                return result;
            }


            if (HasParameter(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress) && !GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress).StartsWith("COM"))
            {
                try
                {
                    // A communication address that fails to parse yields IPAddress.Any; with
                    // neither parameter usable the result is 0.0.0.0.
                    result = IPAddress.Parse(GetParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress));
                }
                catch (Exception)
                {
                    result = IPAddress.Any;
                }
            }
            else
            {
                return IPAddress.Parse("0.0.0.0");
            }


            return result;
        }

        public string GetComPortNameSafe(IDeviceObject deviceObject, string defaultComPort)
        {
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

        public ushort GetUDPPortSafe(IDeviceObject deviceObject)
        {
            // A missing port is created as 8000 and read back; a non-numeric stored value or one
            // outside 0..65535 makes Convert.ToUInt16 throw.
            return Convert.ToUInt16(GetParameterValueSafe(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationIpPort, "CommunicationIpPort", 8000));
        }

        public void SaveIPAddress(IDeviceObject deviceObject, string ipAddress)
        {
            // Writes both the dedicated IP parameter and the shared communication address, so two
            // change events are raised and the address-based COM test turns false.
            SaveParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_IPAddress, "IPAddress", ipAddress);
            SaveParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress, "CommunicationAddress", ipAddress);
        }

        public void SaveUDPPort(IDeviceObject deviceObjectToModify, ushort port)
        {
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_CommunicationIpPort, "CommunicationIpPort", port);
        }

        public void SaveDeviceOnlineStatus(IDeviceObject deviceObjectToModify, bool online)
        {
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_ConnectionStatus, "ConnectionStatus", online ? 1 : 0);
        }

        public void SaveCOMPort(IDeviceObject deviceObject, string comPort)
        {
            SaveParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_COMPort, "COMPort", comPort);
            // Also overwrites the shared communication address, making the address-based COM test
            // true and the address-based IP test false; two change events follow.
            SaveParameterValue(deviceObject, ALDARIOCommonConstants.ParamID_CommunicationAddress, "CommunicationAddress", comPort);
        }

        public void SaveDeviceReferenceNumber(IDeviceObject deviceObjectToModify, ushort uniqueDeviceReferenceNumber)
        {
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_DeviceReferenceNumber, "DeviceReferenceNumber", uniqueDeviceReferenceNumber);
        }

        public void SaveDeviceConfigID(IDeviceObject deviceObjectToModify, int deviceCfgId)
        {
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_InverterConfigId, "ConfigurationId", deviceCfgId);
        }

        public void SaveOperatorConfigID(IDeviceObject deviceObjectToModify, int operatorCfgID)
        {
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_OperatorConfigId, "OperatorConfigId", operatorCfgID);
        }

        public void SaveNodeAddress(IDeviceObject deviceObjectToModify, int nodeAddress)
        {
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_NodeAddress, "NodeAddress", nodeAddress);
        }

        public void SaveCommunicationProtocol(IDeviceObject deviceObjectToModify, ALDARIOCommProtocol protocol)
        {
            SaveParameterValue(deviceObjectToModify, ALDARIOCommonConstants.ParamID_NodeProtocolIndex, "NodeProtocolIndex", (int)protocol);
        }

        public ALDARIOCommProtocol GetCommunicationProtocol(IDeviceObject deviceObject)
        {
            // A missing protocol is created as 0 and returned as enum value 0; a non-numeric
            // stored value makes Convert.ToInt32 throw FormatException.
            return (ALDARIOCommProtocol)Convert.ToInt32(GetParameterValueSafe(deviceObject, ALDARIOCommonConstants.ParamID_NodeProtocolIndex, "NodeProtocolIndex", 0));
        }

        public bool GetDeviceOnlineStateSafe(IDeviceObject deviceObj)
        {
            return "1" == GetParameterValueSafe(deviceObj, ALDARIOCommonConstants.ParamID_ConnectionStatus, "ConnectionStatus", "0");
        }

        public ushort GetNodeAddressSafe(IDeviceObject deviceObj)
        {
            ushort na = 0;
            // A missing node address is not created and gives 0; values that do not fit a ushort
            // also give 0, e.g. a node address saved as -1 or 70000 reads back as 0.
            if (HasParameter(deviceObj, ALDARIOCommonConstants.ParamID_NodeAddress))
            {
                if (!ushort.TryParse(GetParameterValueSafe(deviceObj, ALDARIOCommonConstants.ParamID_NodeAddress, "NodeAddress", "0"), out na))
                {
                    na = 0;
                }
            }

            return na;
        }
    }
}
