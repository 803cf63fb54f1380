/*
 * Keeps a drive's gear-ratio numerator and denominator as SDO entries on the parent drive object.
 * The constructor looks up both SDOs' names, indexes and subindexes by device identification and
 * starts both held values at 1. LoadConfiguration loads the max resolution and the SDO count, then
 * binds any existing matching SDO entries. UpdateSDOs writes the held values into those entries,
 * creating and counting any that are missing. The value properties read through a bound SDO, but
 * their setters only store the value locally.
 */
using APCMAXISDYNAMICKINETACCESSLib;
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib.Model;
using PELTELOR.ElreVia.Core.LanguageModel;
using RALLAVIK.APCore.MessageHelper;
using System.Linq;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using RALLAVIK.APCore.DeviceObject;
using System.Windows;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    internal class SMLServoGearRatioConfig : IServoGearRatioConfig
    {
        /// <summary>
        /// Re-entrancy guard. It is set for the whole of UpdateSDOs, so a nested call returns at
        /// once.
        /// </summary>
        private bool _isSDOUpdating = false;

        private readonly IConnectorContext _connectorContext;
        private readonly IDeviceObject _deviceObject;
        private readonly string _numeratorName;
        private readonly string _denominatorName;
        //140704分離SDO讀取名稱與內容指標
        private readonly ushort _numeratorIndex;
        private readonly ushort _denominatorIndex;
        private readonly byte _numeratorSubindex;
        private readonly byte _denominatorSubindex;

        private bool _isDisposed;
        /// <summary>
        /// Null until LoadConfiguration runs. SetNumOfSDO replaces it each time a new SDO entry is
        /// added.
        /// </summary>
        private UInt16Component _numOfSDO;
        private readonly Int32Component _maxResolution;

        private SDOParamConfig _unitNumerator;
        /// <summary>
        /// Held value that UpdateSDOs writes into the SDO. The property getter prefers the bound
        /// SDO's value over this one.
        /// </summary>
        private UInt32 _unitNumeratorValue;
        /// <summary>
        /// Only meaningful after LoadConfiguration has loaded _maxResolution.
        /// </summary>
        public int MaxResolution { get { return _maxResolution.Value; } }
        private SDOParamConfig _unitDenominator;
        private UInt32 _unitDenominatorValue;

        public SMLServoGearRatioConfig(IConnectorContext connectorContext, IDeviceObjectProvider devObjProvider, string devObjIdentifier)
        {
            _connectorContext = connectorContext;
            if (connectorContext != null)
            {
                _deviceObject = connectorContext.GetDevice(false);
            }
            string tmpDeviceID = _deviceObject.DeviceIdentification.Id;
            // The parent device's identification takes precedence. The axis device's own ID is the
            // fallback when no parent is found.
            IDeviceObject parentDevice = APEnvironment.DeviceObjectHelper.GetDeviceObject(_deviceObject.MetaObject.ParentObjectGuid);
            if(parentDevice != null)
            {
                tmpDeviceID = parentDevice.DeviceIdentification.Id;
            }
            // The dictionary must hold both the NUMERATOR_NAME and DENOMINATOR_NAME keys,
            // otherwise the indexers below throw KeyNotFoundException.
            Dictionary<string, SoftMotionAxis.Model.ServoGearRatio> ratio = SoftMotionAxis.Model.ConfigDataMatcher.Instance.GetRatio(tmpDeviceID);
            _numeratorName = ratio[Constants.NUMERATOR_NAME].Text;
            // Index text is converted in the base given by FROM_BASE_HEX, e.g. "1A00" in base 16
            // gives 6656. Subindex is parsed as invariant-culture decimal. Malformed text throws.
            _numeratorIndex = Convert.ToUInt16(ratio[Constants.NUMERATOR_NAME].Index, Constants.FROM_BASE_HEX);
            _numeratorSubindex = Convert.ToByte(ratio[Constants.NUMERATOR_NAME].Subindex, System.Globalization.CultureInfo.InvariantCulture);
            _denominatorName = ratio[Constants.DENOMINATOR_NAME].Text;
            _denominatorIndex = Convert.ToUInt16(ratio[Constants.DENOMINATOR_NAME].Index, Constants.FROM_BASE_HEX);
            _denominatorSubindex = Convert.ToByte(ratio[Constants.DENOMINATOR_NAME].Subindex, System.Globalization.CultureInfo.InvariantCulture);

            // Defaults to a 1:1 ratio, which is what UpdateSDOs writes if nothing else is set
            // first.
            UnitNumeratorValue = 1;
            UnitDenominatorValue = 1;

            _maxResolution = new Int32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, 2147483653L, null));
        }

        public void LoadConfiguration()
        {
            // Order matters: the SDO count is loaded before LoadFromSDO and before any later
            // UpdateSDOs bases its increments on it.
            _maxResolution.LoadConfigData();
            _numOfSDO = new UInt16Component(new ConnectorParameterProvider(_connectorContext.ParentDevObjProvider, null, Constants.DRIVE_CONNECTOR_ID, Constants.NUMBER_OF_SDO_ID, null), false);
            _numOfSDO.LoadConfigData();

            LoadFromSDO();
        }

        public void ReleaseDriveObjectAccess()
        {
            // Without a drive provider there is nowhere to write, so the held values are left
            // unsaved.
            if (_connectorContext.ParentDevObjProvider != null)
            {
                UpdateSDOs();
            }
        }

        private void LoadFromSDO()
        {
            // Turns the Index and Subindex values of each SDO into integers for comparison.
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IDeviceObject driveObj = _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead(null, true);
            foreach (IConnector connnector in driveObj.Connectors)
            {
                if (connnector.ConnectorId.Equals(Constants.DRIVE_CONNECTOR_ID) == false)
                {
                    continue;
                }
                if (connnector.HostParameterSet.Contains(Constants.SDO_START_ID) == false)
                {
                    // Returns rather than continues. If the drive connector lacks the SDO start
                    // parameter, both SDO fields stay null and UpdateSDOs will later create new
                    // entries.
                    return;
                }
                //取得25000下所有SDO的Parameter
                var sdoParamList = Utility.BuildUpSDOParamList(connnector);   
                foreach (IParameter21 paramSDO in sdoParamList)
                {
                    IDataElement index = ((IDataElement)paramSDO).SubElements["Index"];
                    IDataElement subIndex = ((IDataElement)paramSDO).SubElements["Subindex"];
                    if (index != null && subIndex != null)
                    {
                        object valueObj;
                        string sdoIndex, sdoSubindex;
                        TypeClass typeClass;
                        converter.GetInteger(index.Value, out valueObj, out typeClass);
                        // The boxed integers are turned into text and parsed back as decimal, so
                        // they can be compared with the ushort and byte fields.
                        sdoIndex = valueObj.ToString();
                        converter.GetInteger(subIndex.Value, out valueObj, out typeClass);
                        sdoSubindex = valueObj.ToString();
                        // An entry binds only when both index and subindex match. If several
                        // entries match, the last one found wins.
                        if(UInt16.Parse(sdoIndex, System.Globalization.CultureInfo.InvariantCulture).Equals(_denominatorIndex))
                        {
                            if(Byte.Parse(sdoSubindex,System.Globalization.CultureInfo.InvariantCulture).Equals(_denominatorSubindex))
                            {
                                // Wraps the drive's existing parameter by its Id instead of
                                // creating a new one.
                                _unitDenominator = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, ((IParameter)paramSDO).Id, false);
                            }
                        }
                        if (UInt16.Parse(sdoIndex, System.Globalization.CultureInfo.InvariantCulture).Equals(_numeratorIndex))
                        {
                            if (Byte.Parse(sdoSubindex, System.Globalization.CultureInfo.InvariantCulture).Equals(_numeratorSubindex))
                            {
                                _unitNumerator = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, ((IParameter)paramSDO).Id, false);
                            }
                        }
                    } 
                }         
            }
        }

        public void UpdateSDOs()
        {
            if (_isSDOUpdating)
            {
                return;
            }
            _isSDOUpdating = true;

            // Refreshes the stored count so the increments below build on it. For example, a count
            // of 4 becomes 6 when both entries are created.
            _numOfSDO.LoadConfigData();
            try
            {
                if (_unitNumerator == null)
                {
                    // Adds a new SDO-struct parameter named after the numerator to the drive's
                    // parameter section, with Read access in both access arguments.
                    long parameterId = Utility.AddParameter(_connectorContext.ParentDevObjProvider, _numeratorName, Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME,
                        AccessRight.Read, AccessRight.Read);
                    // Builds a 32-bit SDO at the configured index and subindex on the new
                    // parameter.
                    _unitNumerator = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, parameterId,
                        _numeratorIndex, _numeratorSubindex, 1u, Constants.SDO_32_SIZE, false, false, 0, TransEnum.PS, false);
                    // A count of 65535 would wrap to 0 in the ushort cast.
                    SetNumOfSDO((ushort)(_numOfSDO.Value + 1));

                    _unitNumerator.SDOValue = _unitNumeratorValue;
                }
                else
                {
                    _unitNumerator.SDOValue = _unitNumeratorValue;
                }
                if(_unitDenominator == null)
                {
                    long parameterId = Utility.AddParameter(_connectorContext.ParentDevObjProvider, _denominatorName, Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME,
                        AccessRight.Read, AccessRight.Read);
                    _unitDenominator = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, parameterId,
                        _denominatorIndex, _denominatorSubindex, 1u, Constants.SDO_32_SIZE, false, false, 0, TransEnum.PS, false);
                    // SetNumOfSDO has just replaced _numOfSDO with the new count, so this adds to
                    // the count after the numerator was added.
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
                // Clears the guard even if creation throws, so later calls are not blocked.
                _isSDOUpdating = false;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Fields are set to null, so after disposal the value properties fall back to their
        /// locally held values.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }
            if (disposing)
            {
                _maxResolution?.Dispose();

                _numOfSDO?.Dispose();
                _numOfSDO = null;
                _unitDenominator?.Dispose();
                _unitDenominator = null;
                _unitNumerator?.Dispose();
                _unitNumerator = null;
            }
            _isDisposed = true;
        }


        /// <summary>
        /// Builds a fresh component on the drive's SDO-count parameter, with Value set to the given
        /// count. It is not loaded from the stored data first.
        /// </summary>
        private void SetNumOfSDO(ushort value)
        {
            _numOfSDO = new UInt16Component(new ConnectorParameterProvider(_connectorContext.ParentDevObjProvider, null, Constants.DRIVE_CONNECTOR_ID, Constants.NUMBER_OF_SDO_ID, null), false)
            {
                Value = value
            };
        }

        /// <summary>
        /// Reads the bound SDO when there is one. A set value only reaches that SDO at the next
        /// UpdateSDOs. For example, after setting 10 the getter still returns the SDO's old value
        /// until then.
        /// </summary>
        public UInt32 UnitNumeratorValue
        {
            get
            {
                if (_unitNumerator != null)
                {
                    return _unitNumerator.SDOValue;
                }
                else
                {
                    return _unitNumeratorValue;
                }
            }
            set
            {	
				_unitNumeratorValue = value;
            }
        }

        /// <summary>
        /// Same rule as UnitNumeratorValue: the getter reads the bound SDO if present, and the
        /// setter only stores the value until UpdateSDOs.
        /// </summary>
        public UInt32 UnitDenominatorValue
        {
            get
            {                
                if (_unitDenominator != null)
                {
                    return _unitDenominator.SDOValue;
                }
                else
                {
                    return _unitDenominatorValue;
                }
            }
            set
            {
                _unitDenominatorValue = value;
            }
        }
    }
}
