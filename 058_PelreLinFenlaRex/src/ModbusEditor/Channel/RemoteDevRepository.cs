/*
 * Loads remote-device descriptions from a connector's host parameter set and answers Modbus
 * channel queries keyed by a remote-device type name. Either Init overload first resolves the
 * element-name configuration for the connected device's identification. It then turns each
 * parameter that has sub-elements into a RemoteDev and attaches a DevSeries for each qualifying
 * sub-element. Query methods find the first RemoteDev whose type matches, ignoring case, and
 * delegate to it. When no device matches they return neutral defaults, which is also what every
 * query gets if Init has not run.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using System.Collections.Generic;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    [TypeGuid("{5A9CEFEB-309F-4A98-B4B0-143794D0B40B}")]
    public class RemoteDevRepository : IRemoteDevRepository
    {
        /// <summary>
        /// Filled only by the Init overloads and never cleared here, so calling Init twice appends
        /// a second set of devices; lookups then keep returning the first match.
        /// </summary>
        private readonly List<RemoteDev> RemoteDevList = new List<RemoteDev>();
        /// <summary>
        /// Handed to both RemoteDev and DevSeries initialization so both strip the same bracket and
        /// quote characters from configured values.
        /// </summary>
        private readonly char[] _charsToTrim = { '[', ']', '\'' };
        /// <summary>
        /// Must be assigned before any LoadRemoteDev call, because LoadDevSeries reads SupportDev
        /// and SupportDevName from it.
        /// </summary>
        private ElementNameList _elementNameList;

        public void Init(IConnector connector, string combinedParameterIds)
        {
            if (connector == null)
            {
                return;
            }

            // The name list is resolved before reading device data so that series loading can use
            // it.
            _elementNameList = ElementNameConfigData.Instance.GetElementName(connector.GetDeviceObject().DeviceIdentification);

            ReadRemoteDeviceData(connector, combinedParameterIds);
        }

        /// <summary>
        /// 1.3.7包裝設備，由於包裝設備RemoteDev的個數大於65，ASAP也才支援65個，所以讀取Parameter有所修改
        /// 將原先的型態從“256/257/258/.../321”改為要讀取的次數“65”
        /// startParamId: 為起始的Parameter ID，其值為Remote Device的總數
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="startParamId"></param>
        public void Init(IConnector connector, int startParamId)
        {
            if (connector == null)
            {
                return;
            }
            int paramTotalCount;
            // The parameter at startParamId holds the device count, and the devices sit in the
            // following IDs. For example, if parameter 256 holds "65", the loop reads IDs 257
            // through 321. A non-numeric count returns before anything is loaded, leaving the
            // repository empty.
            if (!int.TryParse(connector.HostParameterSet.GetParameter(startParamId).Value, out paramTotalCount))
            {
                return;
            }
            _elementNameList = ElementNameConfigData.Instance.GetElementName(connector.GetDeviceObject().DeviceIdentification);
            for (int inc = 1; inc <= paramTotalCount; inc++)
            {
                RemoteDev remoteDev = LoadRemoteDev(connector, (startParamId + inc).ToString());
                if (remoteDev != null)
                {
                    RemoteDevList.Add(remoteDev);
                }
            }
        }

        /// <summary>
        /// 讀取RemoteDeviceData(256-320) Start
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="combinedParameterIds"></param>
        private void ReadRemoteDeviceData(IConnector connector, string combinedParameterIds)
        {
            // Each slash-separated segment is parsed as a decimal parameter ID by LoadRemoteDev,
            // where int.Parse throws on a segment that is not a number, an empty one included.
            string[] parameterIds = combinedParameterIds.Split('/');

            if (parameterIds.Any())
            {
                foreach (var parameterId in parameterIds)
                {
                    RemoteDev remoteDev = LoadRemoteDev(connector, parameterId);
                    if (remoteDev != null)
                    {
                        RemoteDevList.Add(remoteDev);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null unless the parameter exists, is an IDataElement and has sub-elements.
        /// Callers skip nulls, so such IDs add no device.
        /// </summary>
        private RemoteDev LoadRemoteDev(IConnector connector, string parameterId)
        {
            var parameter = connector.HostParameterSet.GetParameter(int.Parse(parameterId));
            if (parameter == null)
            {
                return null;
            }
            var dataElement = parameter as IDataElement;
            if (dataElement == null)
            {
                return null;
            }
            if (!dataElement.HasSubElements)
            {
                return null;
            }

            RemoteDev remoteDev = new RemoteDev();
            remoteDev.Initialize(dataElement, _elementNameList, _charsToTrim);
            foreach (IDataElement subElement in dataElement.SubElements)
            {
                DevSeries devSeries = LoadDevSeries(subElement);
                // Series without a usable name are dropped, because the name is the key that the
                // series are stored under.
                if (devSeries != null && !string.IsNullOrWhiteSpace(devSeries.SupportDevName))
                    remoteDev.DevSeriesDic.Add(devSeries.SupportDevName, devSeries);
            }
            return remoteDev;
        }

        private DevSeries LoadDevSeries(IDataElement subElem)
        {
            string supportDev = _elementNameList.SupportDev;
            // A sub-element qualifies when its identifier contains the configured SupportDev text,
            // compared in lower case so that case differences don't matter.
            if (!subElem.Identifier.ToLower().Contains(supportDev.ToLower()))
                return null;
            // The sub-element is looked up by the configured SupportDevName; an empty value there
            // means no series is created.
            if (string.IsNullOrEmpty(subElem.SubElements[_elementNameList.SupportDevName].Value))
                return null;
            DevSeries devSeries = new DevSeries();
            devSeries.Initialize(subElem, _elementNameList, _charsToTrim);
            return devSeries;
        }

        public IList<FCAccessType> GetFCAccessTypes(string remoteDeviceType)
        {
            var remoteDev = GetMatchRemoteDev(remoteDeviceType);
            if (remoteDev == null)
            {
                return new List<FCAccessType>();
            }
            return remoteDev.GetFCAccessTypes();
        }

        public IList<FCAccessType> GetInitFCAccessTypes(string remoteDeviceType)
        {
            var remoteDev = GetMatchRemoteDev(remoteDeviceType);
            if (remoteDev == null)
            {
                return new List<FCAccessType>();
            }
            return remoteDev.GetInitFCAccessTypes();
        }

        private RemoteDev GetMatchRemoteDev(string devType)
        {
            // Case-insensitive comparison; when several devices share a type, only the earliest
            // loaded one is ever used.
            return RemoteDevList.FirstOrDefault(remoteDev => string.Compare(remoteDev.RemoteDevType, devType, true) == 0);
        }

        public bool HasDevSeries(string devType)
        {
            var remoteDev = GetMatchRemoteDev(devType);
            if (remoteDev == null)
            {
                return false;
            }
            return remoteDev.DevSeriesDic.Any();
        }

        public bool GetRegisterTypes(string remoteDeviceType, FCAccessType accessType, out IList<RegisterType> readRegisters, out IList<RegisterType> writeRegisters)
        {
            // Both output lists are created up front so that callers receive empty lists rather
            // than null when the type is unknown.
            readRegisters = new List<RegisterType>();
            writeRegisters = new List<RegisterType>();
            var remoteDev = GetMatchRemoteDev(remoteDeviceType);
            if (remoteDev == null)
            {
                return false;
            }
            return remoteDev.GetRegisterTypes(accessType, out readRegisters, out writeRegisters);
        }

        public IList<OffsetLimitation> GetOffsetLimitations(string remoteDeviceType, string registerTypeString)
        {
            var remoteDev = GetMatchRemoteDev(remoteDeviceType);
            if (remoteDev == null)
            {
                return new List<OffsetLimitation>();
            }
            return remoteDev.GetOffsetLimitations(registerTypeString);
        }

        public uint GetDevAddressFromRegister(string remoteDeviceType, string registerTypeString, uint offset)
        {
            var remoteDev = GetMatchRemoteDev(remoteDeviceType);
            if (remoteDev == null)
            {
                // With no matching device the offset is returned unchanged, so the device address
                // equals the UI offset.
                return offset;
            }
            return remoteDev.GetDevAddressFromRegister(registerTypeString, offset);
        }

        public bool ConvertOffsetToRegister(string remoteDeviceType, FCAccessType accessType, uint devAddress,
            out RegisterType registerType, out uint offsetForUI)
        {
            // Outputs are preset so that on a false result the caller sees RegisterType.None and
            // the raw address as the UI offset.
            registerType = RegisterType.None;
            offsetForUI = devAddress;
            var remoteDev = GetMatchRemoteDev(remoteDeviceType);
            if (remoteDev == null)
            {
                return false;
            }
            return remoteDev.ConvertOffsetToRegister(accessType, devAddress, out registerType, out offsetForUI);
        }

        public MappingUnit GetDeviceMappingUnit(string remoteDeviceType, FCAccessType fcAccessType, string registerType)
        {
            var remoteDev = GetMatchRemoteDev(remoteDeviceType);
            if (remoteDev == null)
            {
                return MappingUnit.None;
            }
            return remoteDev.GetDeviceMappingUnit(fcAccessType, registerType);
        }

        public void GetLengthLimitation(string remoteDeviceType, FCAccessType accessType, out int min, out int max)
        {
            // -1 for both values signals an unknown device type. A known type always gets min 1,
            // while max stays -1 for an access type that is neither coil, register nor single.
            min = -1;
            max = -1;
            var remoteDev = GetMatchRemoteDev(remoteDeviceType);
            if (remoteDev == null)
            {
                return;
            }
            min = 1;
            // Coil and register access types take their maxima from the device's configured
            // quantity limits. Single-write types are not in either list and get a maximum of 1.
            if (IsCoilType(accessType))
            {
                max = remoteDev.MaxCoilQtySet;
                return;
            }
            if (IsRegisterType(accessType))
            {
                max = remoteDev.MaxRegQtySet;
                return;
            }

            if (IsSingleType(accessType))
                max = 1;
        }

        public bool IsSingleType(FCAccessType accessType)
        {
            return (accessType == FCAccessType.WriteSingleCoil)
                || (accessType == FCAccessType.WriteSingleRegister);
        }

        private bool IsCoilType(FCAccessType accessType)
        {
            var coilTypes = new List<FCAccessType>()
            {
                FCAccessType.ReadDiscreteInputs, FCAccessType.ReadCoils,
                FCAccessType.WriteMultipleCoils, FCAccessType.CustomizeReadCoils,FCAccessType.CustomizeReadCoils
            };
            return coilTypes.Any(o => o == accessType);
        }

        private bool IsRegisterType(FCAccessType accessType)
        {
            var registerTypes = new List<FCAccessType>()
            {
                FCAccessType.ReadInputRegisters, FCAccessType.ReadHoldingRegisters, FCAccessType.ReadWriteMultipleRegisters,
                FCAccessType.WriteMultipleRegisters, FCAccessType.CustomizeWriteRegisters,
                FCAccessType.CustomizeReadWriteRegisters
            };
            return registerTypes.Any(o => o == accessType);
        }
        #region Channel data

        /// <summary>
        /// Returns 0 unless the access type is a coil write or a register write. The register check
        /// runs second, so it wins if both checks were ever true.
        /// </summary>
        public int GetInitChannelMaxDefaultValue(FCAccessType accessType)
        {
            int initialValue = 0;
            if (FCAccess.Instance.CheckWriteCoil(accessType))
                initialValue = ChannelConstants.INIT_CHANNEL_COIL_MAX_INIT_VALUE;
            if (FCAccess.Instance.CheckWriteRegister(accessType))
                initialValue = ChannelConstants.INIT_CHANNEL_REGISTER_MAX_INIT_VALUE;
            return initialValue;
        }

        public uint GetDeviceMaxAddress(string remoteDeviceType, RegisterType registerType)
        {
            // The register type is converted to its enum description so that it takes the same
            // string form that GetOffsetLimitations expects.
            var offSetLimitationList = GetOffsetLimitations(remoteDeviceType, Common.Utility.GetEnumDescription(registerType, true));
            if (!offSetLimitationList.Any())
            {
                return 0;
            }
            var lastOffSetLimitation = offSetLimitationList.Last();
            // The upper bound comes from the last limitation in list order, as its begin index
            // plus its amount. For example, a last range with DevBegIndex 40000 and DevMaxAmt 100
            // gives 40100. An empty list gives 0.
            return lastOffSetLimitation.DevBegIndex + lastOffSetLimitation.DevMaxAmt;
        }
        #endregion

    }
}
