/*
 * Binds a drive's gear-ratio numerator and denominator to EtherCAT SDO parameters on the parent
 * drive device. The constructor resolves a device identification, preferring the parent device's,
 * and looks up the name, object index and subindex of each value. LoadConfiguration reads the max
 * resolution and the SDO count, then scans the drive connector's SDO list to bind any existing
 * numerator or denominator parameter. The value setters only cache the value and call
 * ForceProjectDirty. UpdateSDOs, called directly or through ReleaseDriveObjectAccess, writes the
 * cached values into the SDOs, creating each missing one and raising the SDO count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.Model;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.Model
{
    public class SMServoGearRatioConfig : IServoGearRatioConfig, IDisposable
    {
        #region Member

        private IDeviceObject _deviceObject;
        private Int32Component _maxResolution;
        private UInt16Component _numOfSDO;

        private string _numeratorName;
        private string _denominatorName;

        private ushort _numeratorIndex;
        private ushort _denominatorIndex;

        private byte _numeratorSubindex;
        private byte _denominatorSubindex;

        private SDOParamConfig _unitDenominator;
        private SDOParamConfig _unitNumerator;

        /// <summary>
        /// Both cached values start at 1, so an unbound, unset ratio reads as 1/1.
        /// </summary>
        private uint _unitDenominatorValue = 1;
        private uint _unitNumeratorValue = 1;

        /// <summary>
        /// Re-entry guard for UpdateSDOs, cleared in its finally block.
        /// </summary>
        private bool _isSDOUpdating;

        private readonly IConnectorContext _connectorContext;

        #endregion

        #region Construct(Destruct)

        public SMServoGearRatioConfig(IConnectorContext connectorContext, IDeviceObjectProvider devObjProvider, string devObjIdentifier = null)
        {
            _connectorContext = connectorContext;
            // Max resolution is a parameter read through the axis connector of the given device
            // object provider.
            _maxResolution = new Int32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, 2147483649L));
            if (connectorContext != null)
            {
                _deviceObject = connectorContext.GetDevice(false);
            }

            // Starts from this device's own identification and switches to the parent device's
            // when the parent object is found.
            string devId = _deviceObject.DeviceIdentification.Id;
            var deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(_deviceObject.MetaObject.ParentObjectGuid);
            if (deviceObject != null)
            {
                devId = deviceObject.DeviceIdentification.Id;
            }

            // The dictionary indexer throws KeyNotFoundException if the numerator or denominator
            // entry is missing for this device id.
            Dictionary<string, ServoGearRatio> servoGearRatio = ConfigDataMatcher.Instance.GetRatio(devId);

            _numeratorName = servoGearRatio[Constants.NUMERATOR_NAME].Text;
            // Index is parsed from a string using the base held in Constants.FROM_BASE_HEX, while
            // the subindex below is parsed as a culture-invariant number.
            _numeratorIndex = Convert.ToUInt16(servoGearRatio[Constants.NUMERATOR_NAME].Index, Constants.FROM_BASE_HEX);
            _numeratorSubindex = Convert.ToByte(servoGearRatio[Constants.NUMERATOR_NAME].Subindex, CultureInfo.InvariantCulture);

            _denominatorName = servoGearRatio[Constants.DENOMINATOR_NAME].Text;
            _denominatorIndex = Convert.ToUInt16(servoGearRatio[Constants.DENOMINATOR_NAME].Index, Constants.FROM_BASE_HEX);
            _denominatorSubindex = Convert.ToByte(servoGearRatio[Constants.DENOMINATOR_NAME].Subindex, CultureInfo.InvariantCulture);

        }
        #endregion

        #region Function

        public int MaxResolution => _maxResolution.Value;

        public uint UnitDenominatorValue
        {
            get
            {
                // Once an SDO is bound, the getter reads its live value, not the cache. Example:
                // with a bound SDO holding 5, setting 10 still reads 5 until UpdateSDOs copies 10
                // into the SDO.
                return _unitDenominator == null ? _unitDenominatorValue : _unitDenominator.SDOValue;
            }
            set
            {
                _unitDenominatorValue = value;
                ForceProjectDirty();
            }
        }

        public uint UnitNumeratorValue
        {
            get
            {
                return _unitNumerator == null ? _unitNumeratorValue : _unitNumerator.SDOValue;
            }
            set
            {
                _unitNumeratorValue = value;
                ForceProjectDirty();
            }
        }

        private void SetNumOfSDO(UInt16 value)
        {
            // Replaces _numOfSDO with a new drive-connector component whose Value is set to the
            // given count.
            _numOfSDO = new UInt16Component(new ConnectorParameterProvider(_connectorContext.ParentDevObjProvider, null, Constants.DRIVE_CONNECTOR_ID, Constants.NUMBER_OF_SDO_ID), false) { Value = value};
        }

        public void LoadConfiguration()
        {
            _maxResolution.LoadConfigData();

            // The SDO-count component is created anew on each load and then read from
            // configuration.
            _numOfSDO = new UInt16Component(new ConnectorParameterProvider(_connectorContext.ParentDevObjProvider, null, Constants.DRIVE_CONNECTOR_ID, Constants.NUMBER_OF_SDO_ID), false);
            _numOfSDO.LoadConfigData();

            LoadFromSDO();
        }

        private void LoadFromSDO()
        {
            IConverterFromIEC iecConverter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            // Only the drive connector is examined; other connectors are skipped.
            foreach (IConnector conn in _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead(null, true).Connectors)
            {
                if (conn.ConnectorId.Equals(Constants.DRIVE_CONNECTOR_ID))
                {
                    if (!conn.HostParameterSet.Contains(Constants.SDO_START_ID))
                    {
                        // Leaves the whole method without binding anything. Both SDO fields then
                        // stay null, so UpdateSDOs will create them.
                        return;
                    }

                    foreach (IParameter21 parameter in Utility.BuildUpSDOParamList(conn))
                    {
                        
                        IDataElement indexElement = parameter.SubElements["Index"];
                        IDataElement subIndexElement = parameter.SubElements["Subindex"];
                        if (indexElement != null && subIndexElement != null)
                        {
                            object value;
                            string strIndex, strSubidx;
                            TypeClass retType;

                            // Index and subindex are stored as IEC values; each is converted to an
                            // integer, turned into a string and parsed again for comparison.
                            iecConverter.GetInteger(indexElement.Value, out value, out retType);
                            strIndex = value.ToString();
                            iecConverter.GetInteger(subIndexElement.Value, out value, out retType);
                            strSubidx = value.ToString();

                            // A parameter is bound only when both index and subindex match. If
                            // several entries match, the last one in the list wins.
                            if (ushort.Parse(strIndex, CultureInfo.InvariantCulture).Equals(_denominatorIndex))
                            {
                                if (byte.Parse(strSubidx, CultureInfo.InvariantCulture).Equals(_denominatorSubindex))
                                {
                                    _unitDenominator = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, parameter.Id, false);
                                }
                            }

                            if (ushort.Parse(strIndex, CultureInfo.InvariantCulture).Equals(_numeratorIndex))
                            {
                                if (byte.Parse(strSubidx, CultureInfo.InvariantCulture).Equals(_numeratorSubindex))
                                {
                                    _unitNumerator = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, parameter.Id, false);
                                }
                            }
                        }
                    }
                }
            }
        }

        public void ReleaseDriveObjectAccess()
        {
            // SDOs are written only when a parent device object provider exists.
            if (_connectorContext.ParentDevObjProvider != null)
            {
                UpdateSDOs();
            }
        }
        #endregion

        #region private method
        /// <summary>
        /// Update the unit sdo
        /// </summary>
        public void UpdateSDOs()
        {
            // A nested call made while an update is running returns at once, so it cannot add the
            // same parameters twice.
            if (_isSDOUpdating)
            {
                return;
            }
            _isSDOUpdating = true;

            // Refreshes the SDO count from configuration before any increment is based on it.
            _numOfSDO.LoadConfigData();

            try
            {
                // A missing numerator SDO is created as a new parameter with the stored name,
                // index and subindex, and the SDO_32_SIZE size constant.
                if (_unitNumerator == null)
                {
                    long parameterId = Utility.AddParameter(_connectorContext.ParentDevObjProvider, _numeratorName, Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.Read, AccessRight.ReadWrite);
                    _unitNumerator = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, parameterId, _numeratorIndex, _numeratorSubindex, 1, Constants.SDO_32_SIZE);

                    // Each created SDO adds one to the count. Example: a count of 4 becomes 5
                    // here, and becomes 6 if the denominator is also created. The second increment
                    // reads 5 because SetNumOfSDO has replaced _numOfSDO. The ushort cast wraps
                    // 65535 to 0.
                    SetNumOfSDO((ushort)(_numOfSDO.Value + 1));

                    _unitNumerator.SDOValue = _unitNumeratorValue;
                }
                else
                {
                    _unitNumerator.SDOValue = _unitNumeratorValue;
                }
                

                if (_unitDenominator == null)
                {
                    long parameterId = Utility.AddParameter(_connectorContext.ParentDevObjProvider, _denominatorName, Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.Read, AccessRight.ReadWrite);
                    _unitDenominator = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, parameterId, _denominatorIndex, _denominatorSubindex, 1, Constants.SDO_32_SIZE);

                    SetNumOfSDO((ushort)(_numOfSDO.Value + 1));

                    _unitDenominator.SDOValue = _unitDenominatorValue;
                }
                else
                {
                    _unitDenominator.SDOValue = _unitDenominatorValue;
                }

            }
            finally
            {
                // The flag is cleared even when creating or writing an SDO throws, so later
                // updates can still run.
                _isSDOUpdating = false;
            }
        }

        private void ForceProjectDirty()
        {
            // Requests the device with true, unlike the constructor's false; both value setters
            // call this after changing their cache.
            _connectorContext.GetDevice(true);
        }
        #endregion

        #region IDisposable Support
        private bool _isDisposed; // To detect redundant calls

        /// <summary>
        /// The owned components are disposed only on an explicit Dispose. _isDisposed makes any
        /// later call a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _maxResolution?.Dispose();
                    _numOfSDO?.Dispose();
                    _unitDenominator?.Dispose();
                    _unitNumerator?.Dispose();

                    _numOfSDO = null;
                    _unitDenominator = null;
                    _unitNumerator = null;
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
