/*
 * Holds one remote device's settings, read from configuration elements, and answers which function
 * codes, register types, address ranges and mapping units the device supports.
 * RemoteDev.Initialize reads the device type, count, protocol and maximum quantities, and
 * DevSeries.Initialize parses one register series from comma-separated hex lists of section
 * addresses, begin indexes, maximum amounts and function codes. DevSeriesDic links the two, keyed
 * by register type text. When it is empty, most lookups treat the device as standard: a fixed
 * function code list, one address range starting at zero, and byte or word mapping chosen by
 * access type. Otherwise the answers come from the series, and ConvertOffsetToRegister and
 * GetDevAddressFromRegister convert between device addresses and register offsets using the same
 * section arrays.
 */
namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ConfigData;
    using PELTELOR.ElreVia.DeviceObject;
    using Interface;

    /// <summary>
    ///  This class defines RemoteDevice parameter types and operations
    /// </summary>
    public class RemoteDev
    {
        #region
        /// <summary>
        /// These are compared case-insensitively with the trimmed protocol element in Initialize,
        /// and any other text yields ProtocolType.Unknown.
        /// </summary>
        private const string PROTOCOL_STANDARD_MDBS = "stdMdbs";
        private const string PROTOCOL_AH = "AhProtocol";
        #endregion

        #region Properties

        public string RemoteDevType { get; private set; }

        public int RemoteDevAmt { get; private set; }

        public ProtocolType ProtocolType { get; private set; }

        public int MaxCoilQtySet { get; private set; }

        public int MaxRegQtySet { get; private set; }

        /// <summary>
        /// Keys are register type texts such as "D Register", which GetRegisterTypeFromString turns
        /// into a RegisterType. An empty dictionary makes most lookups below fall back to
        /// standard-device answers, but GetRegisterTypes returns false instead.
        /// </summary>
        public Dictionary<string, DevSeries> DevSeriesDic { get; private set; } = new Dictionary<string, DevSeries>();

        #endregion

        #region Public methods

        /// <summary>
        /// Each setting is read only when its element is present, so a missing element leaves that
        /// property at its current value, which is the default on a new object. If any argument is
        /// null, the method returns without changing anything.
        /// </summary>
        internal void Initialize(IDataElement curParam, ElementNameList elementNameList, char[] charsToTrim)
        {
            if (curParam == null || elementNameList == null || charsToTrim == null)
            {
                return;
            }

            if (curParam.SubElements.Contains(elementNameList.RemoteDev))
            {
                RemoteDevType = curParam.SubElements[elementNameList.RemoteDev].Value.Trim(charsToTrim);
            }

            if (curParam.SubElements.Contains(elementNameList.DevAmt))
            {
                // int.Parse reads decimal text and throws FormatException on anything else. This
                // value is not trimmed with charsToTrim, unlike the DevSeries values, which are
                // parsed as hex.
                RemoteDevAmt = int.Parse(curParam.SubElements[elementNameList.DevAmt].Value);
            }

            if (curParam.SubElements.Contains(elementNameList.ProtocolType))
            {
                // The value is trimmed and then compared invariant and case-insensitively, so
                // "STDMDBS" also selects StandardModbus.
                if (PROTOCOL_STANDARD_MDBS.Equals(curParam.SubElements[elementNameList.ProtocolType].Value.Trim(charsToTrim), StringComparison.InvariantCultureIgnoreCase))
                {
                    ProtocolType = ProtocolType.StandardModbus;
                }
                else if (PROTOCOL_AH.Equals(curParam.SubElements[elementNameList.ProtocolType].Value.Trim(charsToTrim), StringComparison.InvariantCultureIgnoreCase))
                {
                    ProtocolType = ProtocolType.AHProtocol;
                }
                else
                {
                    ProtocolType = ProtocolType.Unknown;
                }
            }

            if(curParam.SubElements.Contains(elementNameList.MaxCoilQtySet))
            {
                MaxCoilQtySet = int.Parse(curParam.SubElements[elementNameList.MaxCoilQtySet].Value);
            }

            if(curParam.SubElements.Contains(elementNameList.MaxRegQtySet))
            {
                MaxRegQtySet = int.Parse(curParam.SubElements[elementNameList.MaxRegQtySet].Value);
            }
        }

        internal IList<FCAccessType> GetFCAccessTypes()
        {
            // With no series, the fixed list of nine codes is returned whatever ProtocolType
            // holds.
            if (!DevSeriesDic.Any())
            {
                return GetStandardAccessTypes();
            }

            var rtnAccessTypes = new List<int>();

            foreach(var series in DevSeriesDic.Values)
            {
                // Each series is expected to have DevFcn filled from a Func element. A series with
                // an empty code list adds nothing.
                if (series.DevFcn.Length == 0)
                {
                    continue;
                }
                IEnumerable<int> accessList = new List<int>();
                // For ProtocolType.Unknown, or a protocol that was never set, every series
                // contributes nothing, which yields an empty list.
                switch (this.ProtocolType)
                {
                    case ProtocolType.StandardModbus:
                        // Keeps only this protocol's codes and drops any others. For example,
                        // DevFcn {3, 16, 0x4201} yields 3 and 16.
                        accessList = series.DevFcn.Where(x => (x.Equals(1) || x.Equals(2) || x.Equals(3) || x.Equals(4) || x.Equals(23) || x.Equals(15) || x.Equals(16) || x.Equals(5) || x.Equals(6)));
                        break;
                    case ProtocolType.AHProtocol:
                        accessList = series.DevFcn.Where(x => (x.Equals(0x4201) || x.Equals(0x4202) || x.Equals(0x420D) || x.Equals(23) || x.Equals(0x4203) || x.Equals(0x4204)));
                        break;
                }

                if (accessList.Any())
                {
                    foreach (var access in accessList)
                    {
                        // The Contains check drops codes already taken from an earlier series. For
                        // example, series A giving 3 and 16 and series B giving 16 and 6 collect
                        // as 3, 16, 6.
                        if (!rtnAccessTypes.Contains(access))
                        {
                            rtnAccessTypes.Add(access);
                        }
                    }
                }
            }
            var rtn = new List<FCAccessType>();
            // The codes are sorted in ascending order before the cast, so the example above
            // returns 3, 6, 16. The cast relies on FCAccessType values being the same numbers as
            // the codes in DevFcn, which GetRegisterTypes also assumes when it compares
            // (int)accessType.
            foreach(var access in rtnAccessTypes.OrderBy(value=>value))
            {
                rtn.Add((FCAccessType)access);
            }

            return rtn;
        }

        private IList<FCAccessType> GetStandardAccessTypes()
        {
            // The order here is fixed and is not sorted the way the series-based result is.
            return new List<FCAccessType>()
            {
                FCAccessType.ReadCoils,           // Function Code 01
                FCAccessType.ReadDiscreteInputs,        // Function Code 02
                FCAccessType.ReadInputRegisters,        // Function Code 03
                FCAccessType.ReadHoldingRegisters,      // Function Code 04
                FCAccessType.WriteSingleCoil,         // Function Code 05 
                FCAccessType.WriteSingleRegister,     // Function Code 06 
                FCAccessType.WriteMultipleCoils,       // Function Code 15 
                FCAccessType.WriteMultipleRegisters,   // Function Code 16 
                FCAccessType.ReadWriteMultipleRegisters//Function Code 23 
             };
        }

        internal IList<FCAccessType> GetInitFCAccessTypes()
        {
            // Works like GetFCAccessTypes, but keeps only the write codes that this method
            // accepts.
            if (!DevSeriesDic.Any())
            {
                return GetStandardInitAccessTypes();
            }

            var rtnAccessTypes = new List<int>();

            foreach(var series in DevSeriesDic.Values)
            {
                if (series.DevFcn.Length == 0)
                {
                    continue;
                }
                IEnumerable<int> accessList = new List<int>();
                switch (this.ProtocolType)
                {
                    case ProtocolType.StandardModbus:
                        // Only the four write codes are kept. Code 23 is left out here, although
                        // GetFCAccessTypes includes it.
                        accessList = series.DevFcn.Where(x => (x.Equals(5) || x.Equals(6) || x.Equals(15) || x.Equals(16)));
                        break;
                    case ProtocolType.AHProtocol:
                        // These two codes are the subset of the AHProtocol codes that
                        // GetFCAccessTypes also accepts.
                        accessList = series.DevFcn.Where(x => (x.Equals(0x4203) || x.Equals(0x4204)));
                        break;
                }

                if (accessList.Any())
                {
                    foreach (var access in accessList)
                    {
                        if (!rtnAccessTypes.Contains(access))
                        {
                            rtnAccessTypes.Add(access);
                        }
                    }
                }
            }
            var rtn = new List<FCAccessType>();
            foreach(var access in rtnAccessTypes.OrderBy(value=>value))
            {
                rtn.Add((FCAccessType)access);
            }
            return rtn;
        }

        private IList<FCAccessType> GetStandardInitAccessTypes()
        {
            return new List<FCAccessType>()
            {
                FCAccessType.WriteSingleCoil,         // Function Code 05
                FCAccessType.WriteSingleRegister,     // Function Code 06
                FCAccessType.WriteMultipleCoils,       // Function Code 15
                FCAccessType.WriteMultipleRegisters    // Function Code 16
            };
        }

        internal bool GetRegisterTypes(
                FCAccessType accessType,
                out IList<RegisterType> readRegisters,
                out IList<RegisterType> writeRegisters)
        {
            readRegisters = new List<RegisterType>();
            writeRegisters = new List<RegisterType>();
            // A series is chosen when its DevFcn contains the access type's numeric value. Where
            // is deferred, so the filter runs again for Any and for the foreach.
            var mappedSeries = DevSeriesDic.Where(series => series.Value.DevFcn.Contains((int)accessType));
            if (!mappedSeries.Any())
            {
                // Both out lists are still assigned, empty, when the method returns false, and
                // this includes the case of no series at all.
                return false;
            }

            foreach(var keyValue in mappedSeries)
            {
                // A key that GetRegisterTypeFromString does not know gives RegisterType.None,
                // which is added to the lists like any other type.
                var registerType = GetRegisterTypeFromString(keyValue.Key);
                switch (accessType)
                {
                    case FCAccessType.ReadCoils:
                    case FCAccessType.ReadDiscreteInputs:
                    case FCAccessType.ReadInputRegisters:
                    case FCAccessType.ReadHoldingRegisters:
                    case FCAccessType.CustomizeReadCoils:
                    case FCAccessType.CustomizeReadRegisters:

                        // A register type is added once even if several series map to it.
                        if (!readRegisters.Contains(registerType))
                        {
                            readRegisters.Add(registerType);
                        }
                        break;
                    case FCAccessType.WriteSingleCoil:
                    case FCAccessType.WriteSingleRegister:
                    case FCAccessType.WriteMultipleCoils:
                    case FCAccessType.WriteMultipleRegisters:
                    case FCAccessType.CustomizeWriteCoils:
                    case FCAccessType.CustomizeWriteRegisters:

                        // Series marked InputDevType are left out of the write list, so a
                        // read-only register type appears only on the read side.
                        if (!writeRegisters.Contains(registerType) && !keyValue.Value.InputDevType)
                        {
                            writeRegisters.Add(registerType);
                        }
                        break;
                    case FCAccessType.ReadWriteMultipleRegisters:
                    case FCAccessType.CustomizeReadWriteRegisters:

                        // Read-write access puts the type in both lists, and input-only series are
                        // still kept out of the write list.
                        if (!readRegisters.Contains(registerType))
                        {
                            readRegisters.Add(registerType);
                        }

                        if (!writeRegisters.Contains(registerType) && !keyValue.Value.InputDevType)
                        {
                            writeRegisters.Add(registerType);
                        }

                        break;
                }
            }

            // The method returns true once a series matches, even if the access type falls under
            // none of the cases and both lists stay empty.
            return true;
        }

        private RegisterType GetRegisterTypeFromString(string registerType)
        {
            var rtn = RegisterType.None;
            // Matching is exact and case-sensitive, so "d register" or text with extra spaces
            // gives RegisterType.None.
            switch (registerType)
            {
                case "D Register":
                    rtn = RegisterType.DRegister;
                    break;
                case "X Coil":
                    rtn = RegisterType.XCoil;
                    break;
                case "Y Coil":
                    rtn = RegisterType.YCoil;
                    break;
                case "M Coil":
                    rtn = RegisterType.MCoil;
                    break;
                case "T Register":
                    rtn = RegisterType.TRegister;
                    break;
                case "C Register":
                    rtn = RegisterType.CRegister;
                    break;
                case "S Coil":
                    rtn = RegisterType.SCoil;
                    break;
                case "T Coil":
                    rtn = RegisterType.TCoil;
                    break;
                case "C Coil":
                    rtn = RegisterType.CCoil;
                    break;
                case "X Register":
                    rtn = RegisterType.XRegister;
                    break;
                case "Y Register":
                    rtn = RegisterType.YRegister;
                    break;
                case "SR Register":
                    rtn = RegisterType.SRRegister;
                    break;
                case "E Register":
                    rtn = RegisterType.ERegister;
                    break;
                case "SM Coil":
                    rtn = RegisterType.SMCoil;
                    break;
                case "%IW Register":
                    rtn = RegisterType.IWRegister;
                    break;
                case "%MW Register":
                    rtn = RegisterType.MWRegister;
                    break;
                case "%QW Register":
                    rtn = RegisterType.QWRegister;
                    break;
                case "%IW Coil":
                    rtn = RegisterType.IWCoil;
                    break;
                case "%MW Coil":
                    rtn = RegisterType.MWCoil;
                    break;
                case "%QW Coil":
                    rtn = RegisterType.QWCoil;
                    break;
                case "%IX Coil":
                    rtn = RegisterType.IXCoil;
                    break;
                case "%MX Coil":
                    rtn = RegisterType.MXCoil;
                    break;
                case "%QX Coil":
                    rtn = RegisterType.QXCoil;
                    break;
            }

            return rtn;
        }

        /// <summary>
        /// Finds the register type and the UI offset of a device address for the given access type
        /// by searching the sections of each series that lists that access type.
        /// </summary>
        internal bool ConvertOffsetToRegister(FCAccessType accessType, uint devAddress, out RegisterType registerType, out uint offsetForUI)
        {
            // Check is standard device type or telecom device type
            var convertResult = false;
            registerType = RegisterType.None;
            // offsetForUI starts as the raw address, so every path that does not find a section
            // reports the address unchanged.
            offsetForUI = devAddress;

            // A standard device always succeeds, returning RegisterType.None and the address
            // itself as the offset.
            if (!DevSeriesDic.Any())
            {
                // standard device
                convertResult = true;
                return convertResult;
            }

            // telecom device
            var mappedDevEnumerator = DevSeriesDic.Where(
                series => series.Value.DevFcn.Contains((int)accessType));

            // go all devices to get the matched address setting
            foreach (var devEnumerator in mappedDevEnumerator)
            {
                var devSeries = devEnumerator.Value;
                if (devSeries.DevFcn.Length == 0)
                {
                    continue;
                }

                // The loop bound is the length of DevBegIndexArray, so DevSecAddrArray and
                // DevMaxAmtArray need at least as many entries.
                for (var offsetIdx = 0; offsetIdx < devSeries.DevBegIndexArray.Length; offsetIdx++)
                {
                    // Example: section address 0x1000, begin index 0, maximum amount 100. Address
                    // 0x1010 gives 4112 − 4096 + 0 = 16, which is below 100, so the offset is 16.
                    // The subtraction is unsigned, so for an address below the section only the
                    // first condition below rejects it.
                    uint calcOffset = devAddress - devSeries.DevSecAddrArray[offsetIdx] +
                                      devSeries.DevBegIndexArray[offsetIdx];

                    // The address must not lie below the section address, and the offset must be
                    // below the section end. The first matching section of the last matching series wins,
                    // because the break leaves only the inner loop.
                    if (devAddress >= devSeries.DevSecAddrArray[offsetIdx] &&
                        calcOffset < (devSeries.DevMaxAmtArray[offsetIdx] + devSeries.DevBegIndexArray[offsetIdx]))
                    {
                        convertResult = true;
                        registerType = GetRegisterTypeFromString(devEnumerator.Key);
                        offsetForUI = calcOffset;
                        break;
                    }
                }
            }

            // The result is false when no series lists the access type or no section contains the
            // address. registerType then stays None and offsetForUI equals devAddress.
            return convertResult;
        }

        /// <summary>
        /// Returns the address ranges of one register type. GetDevAddressFromRegister uses them to
        /// map an offset back to a device address.
        /// </summary>
        internal IList<OffsetLimitation> GetOffsetLimitations(string registerTypeString)
        {
            var rtn = new List<OffsetLimitation>();

            if (!DevSeriesDic.Any())
            {
                // standard device
                rtn.Add(new OffsetLimitation()
                {
                    DevBegIndex=0,
                    DevSectAdr=0,
                    DevMaxAmt= ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS
                });
                return rtn;
            }

            // telecom device
            if (!DevSeriesDic.ContainsKey(registerTypeString))
            {
                // An unknown register type gives an empty list, and GetDevAddressFromRegister then
                // returns the offset unchanged.
                return rtn;
            }

            var devSeries = DevSeriesDic[registerTypeString];
            // Entries are counted by the length of DevSecAddrArray, so the other two arrays need
            // at least that many elements.
            for(var i = 0; i < devSeries.DevSecAddrArray.Length; i++)
            {
                rtn.Add(new OffsetLimitation()
                {
                    DevSectAdr = devSeries.DevSecAddrArray[i],
                    DevBegIndex = devSeries.DevBegIndexArray[i],
                    DevMaxAmt = devSeries.DevMaxAmtArray[i]
                });
            }

            return rtn;
        }

        /// <summary>
        /// Does the reverse of ConvertOffsetToRegister: it maps a UI offset of a register type back
        /// to a device address.
        /// </summary>
        internal uint GetDevAddressFromRegister(string registerTypeString, uint offset)
        {
            var offsetLimits = this.GetOffsetLimitations(registerTypeString);
            if (!offsetLimits.Any())
            {
                return offset;
            }

            var devAddress = offset;
            foreach(var limit in offsetLimits)
            {
                // The first range that contains the offset wins. Example: begin index 0, maximum
                // amount 100, section address 0x1000. Offset 16 gives 0x1000 + 16 = 0x1010.
                if (offset >= limit.DevBegIndex && offset < (limit.DevBegIndex+limit.DevMaxAmt))
                {
                    devAddress = limit.DevSectAdr + (offset - limit.DevBegIndex);
                    break;
                }
            }
            // If no range contains the offset, the offset itself is returned as the address.
            return devAddress;
        }

        internal MappingUnit GetDeviceMappingUnit(FCAccessType fcAccessType, string registerType)
        {
            // non-telecom device
            if (!DevSeriesDic.Any())
            {
                return GetMappingUnit(fcAccessType);
            }

            // telecom device
            var rtn = MappingUnit.None;

            if (DevSeriesDic.ContainsKey(registerType))
            {
                // Enum.Parse is case-sensitive here. It throws ArgumentException if the text is
                // not a MappingUnit name, and ArgumentNullException if DevMappingUnit was never
                // set.
                rtn = (MappingUnit)Enum.Parse(typeof(MappingUnit), DevSeriesDic[registerType].DevMappingUnit);
            }

            return rtn;
        }
        #endregion

        #region  Private methods

        /// <summary>
        /// The four coil and discrete-input access types map to BYTE, and every other access type
        /// maps to WORD. For example, ReadWriteMultipleRegisters and the Customize types get WORD.
        /// </summary>
        protected MappingUnit GetMappingUnit(FCAccessType fcAccessType)
        {
            MappingUnit convertMappingType;
            if (fcAccessType == FCAccessType.ReadCoils || fcAccessType == FCAccessType.ReadDiscreteInputs ||
                fcAccessType == FCAccessType.WriteSingleCoil || fcAccessType == FCAccessType.WriteMultipleCoils)
            {
                convertMappingType = MappingUnit.BYTE;
            }
            else
            {
                convertMappingType = MappingUnit.WORD;
            }

            return convertMappingType;
        }
        #endregion
    }

    /// <summary>
    /// Describes one register series. Index i of DevSecAddrArray, DevBegIndexArray and
    /// DevMaxAmtArray together describes section i, and DevFcn lists the function codes that reach
    /// the series.
    /// </summary>
    public class DevSeries
    {

        #region Properties

        public string SupportDevName { get; private set; }

        public int DevAddrSecCnt { get; private set; }

        public uint[] DevSecAddrArray { get; private set; }

        public uint[] DevBegIndexArray { get; private set; }

        public uint[] DevMaxAmtArray { get; private set; }

        public int[] DevFcn { get; private set; }

        public string DevMappingUnit { get; private set; }

        public bool InputDevType { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Each value is read only if its element is present, and any null argument leaves the
        /// object unchanged. The list values are trimmed of charsToTrim, split on commas, and each
        /// piece is trimmed of whitespace.
        /// </summary>
        internal void Initialize(IDataElement subElem, ElementNameList elementNameList, char[] charsToTrim)
        {
            if (subElem == null || elementNameList == null || charsToTrim == null)
            {
                return;
            }

            if (subElem.SubElements.Contains(elementNameList.SupportDevName))
            {
                SupportDevName = subElem.SubElements[elementNameList.SupportDevName].Value.Trim(charsToTrim);
            }

            if (subElem.SubElements.Contains(elementNameList.DevAdrSectCnt))
            {
                // This count is parsed as decimal. The array sizes below come from the number of
                // comma-separated items, not from this value.
                DevAddrSecCnt = int.Parse(subElem.SubElements[elementNameList.DevAdrSectCnt].Value);
            }

            if (subElem.SubElements.Contains(elementNameList.DevSectAdr))
            {
                var splitValues = subElem.SubElements[elementNameList.DevSectAdr].Value.Trim(charsToTrim).Split(',');
                DevSecAddrArray = new uint[splitValues.Length];
                int idx = 0;
                foreach (var value in splitValues)
                {
                    // Every item is parsed in base 16, and Convert.ToUInt32 accepts an optional
                    // "0x" prefix. "16#1000" is rewritten to "0x1000" and gives 4096. A plain
                    // "100" is also read as hex and gives 256.
                    DevSecAddrArray[idx] = Convert.ToUInt32(value.Trim().Replace("16#", "0x"), 16);
                    idx++;
                }
            }

            if (subElem.SubElements.Contains(elementNameList.DevBegIndex))
            {
                var devBegIdxValues = subElem.SubElements[elementNameList.DevBegIndex].Value.Trim(charsToTrim).Split(',');
                DevBegIndexArray = new uint[devBegIdxValues.Length];
                int idx = 0;
                foreach (var value in devBegIdxValues)
                {
                    // Begin indexes use the same hex parsing as section addresses.
                    DevBegIndexArray[idx] = Convert.ToUInt32(value.Trim().Replace("16#", "0x"), 16);
                    idx++;
                }
            }

            if (subElem.SubElements.Contains(elementNameList.DevMaxAmt))
            {
                var devMaxAmts = subElem.SubElements[elementNameList.DevMaxAmt].Value.Trim(charsToTrim).Split(',');
                DevMaxAmtArray = new uint[devMaxAmts.Length];
                int idx = 0;
                foreach (var value in devMaxAmts)
                {
                    // Maximum amounts are hex too, so "64" means 100 entries.
                    DevMaxAmtArray[idx] = Convert.ToUInt32(value.Trim().Replace("16#", "0x"), 16);
                    idx++;
                }
            }

            if (subElem.SubElements.Contains(elementNameList.Func))
            {
                var devFuncs = subElem.SubElements[elementNameList.Func].Value.Trim(charsToTrim).Split(',');
                DevFcn = new int[devFuncs.Length];
                int idx = 0;
                foreach (var value in devFuncs)
                {
                    // Function codes are hex as well, so "10" becomes code 16 and "17" becomes
                    // code 23, which is what the code filters in RemoteDev compare against.
                    DevFcn[idx] = Convert.ToInt32(value.Trim().Replace("16#", "0x"),16);
                    idx++;
                }
            }

            if (subElem.SubElements.Contains(elementNameList.DevMappingUnit))
            {
                // This text is later handed to Enum.Parse in GetDeviceMappingUnit, so it must
                // exactly match a MappingUnit name after trimming.
                DevMappingUnit = subElem.SubElements[elementNameList.DevMappingUnit].Value.Trim(charsToTrim);
            }

            if (subElem.SubElements.Contains(elementNameList.InputDev))
            {
                // Only "Y", in any case, marks the series as input-only. Any other text clears the
                // flag, and a missing element leaves it unchanged.
                if (subElem.SubElements[elementNameList.InputDev].Value.Trim(charsToTrim).Equals("Y", StringComparison.InvariantCultureIgnoreCase))
                {
                    InputDevType = true;
                }
                else
                {
                    InputDevType = false;
                }
            }
        }

        #endregion

       
    }
}
