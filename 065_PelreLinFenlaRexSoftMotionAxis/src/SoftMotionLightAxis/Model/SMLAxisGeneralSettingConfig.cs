/*
 * Keeps a soft-motion axis's general settings as parameter-backed components: axis type, software
 * limits and modulo value. It mirrors the computed position limits and the ramp type into drive
 * SDO parameters. The constructor registers the components and calls LoadConfiguration, which
 * reloads them, reads the drive's SDO count and calls LoadFromSDO to find existing limit and
 * profile SDOs by index and subindex. UpdateSDOs, also reached through ReleaseDeviceObjectAccess,
 * then writes values into those SDOs, creating any that LoadFromSDO did not find and raising
 * NumOfSDO by one per new entry. The _isSDOUpdating flag and the W3 check decide whether that
 * write happens at all.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;


using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;


namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model
{
    /// <summary>
    ///     Soft Motion Light Axis General Setting configuration class
    /// </summary>
    public class SMLAxisGeneralSettingConfig : BoolComponent, ISMLAxisGeneralConfig, IAxisTypeLimitsConfig, IMotionParaConfig
    {
        #region Fields

        /// <summary>
        /// Source of InvertDirection, ScalingIncs and IsValid, which decide whether and how the
        /// axis limits are mirrored into the SDOs.
        /// </summary>
        protected ITransMechConfig _transMechConfig;
        /// <summary>
        /// Supplies SelectRampTypeValue, the value written into the profile SDO.
        /// </summary>
        protected SMLMotionParameterConfig _motionParameterConfig;

        /// <summary>
        /// Set for the duration of UpdateSDOs so that a nested call returns at once; protected so
        /// the derived override shares the same guard.
        /// </summary>
        protected bool _isSDOUpdating;
        /// <summary>
        /// True when the axis device id equals Constants.ASDA_W3_AXIS_ID, ignoring case; the base
        /// UpdateSDOs then writes nothing. It stays false when no connector context is passed.
        /// </summary>
        private readonly bool _isW3;

        protected IConnectorContext _connectorContext;
        protected IDeviceObject _axisObject;
        /// <summary>
        /// Drive-level SDO count; every NumOfSDO assignment replaces this field with a new
        /// component, so read the field itself rather than a saved reference.
        /// </summary>
        protected UInt16Component _numOfSDO;

        /// <summary>
        /// Handles to SDOs found by LoadFromSDO or created by UpdateSDOs; null means none is known,
        /// and the next update creates one.
        /// </summary>
        private SDOParamConfig _minPositionLimit;
        private SDOParamConfig _maxPositionLimit;
        private SDOParamConfig _motionProfileType;

        private readonly EnumComponent<AxisType> _axisType;
        private readonly DoubleComponent _negative;
        private readonly DoubleComponent _positive;
        private readonly BoolComponent _isSoftwareLimitsActivated;
        private readonly DoubleComponent _moduloValue;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Passes null to the base, builds the sub-component map and binds the five axis-setting
        /// components to axis connector parameters by id. It then registers them and calls
        /// LoadConfiguration. Because LoadFromSDO is virtual, a derived override already runs here,
        /// before the derived constructor body.
        /// </summary>
        public SMLAxisGeneralSettingConfig(
            IConnectorContext connectorContext,
            IDeviceObjectProvider devObjProvider,
            string devObjIdentifier,
            ITransMechConfig transMechConfig,
            SMLMotionParameterConfig motionParameterConfig
        )
            : base(null)
        {
            _connectorContext = connectorContext;
            if (connectorContext != null)
            {
                _axisObject = _connectorContext.GetDevice(false);
                _isW3 = _axisObject.DeviceIdentification.Id.Equals(Constants.ASDA_W3_AXIS_ID,
                    StringComparison.InvariantCultureIgnoreCase);
            }

            // Created before InitData, which adds entries to it right after.
            _subComponents = new Dictionary<string, IConfigurableComponent>();

            // Sync from Axis Settings object
            _axisType = new EnumComponent<AxisType>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier,
                Constants.AXIS_CONNECTOR_ID, 1060L, null));
            _isSoftwareLimitsActivated = new BoolComponent(new ConnectorParameterProvider(devObjProvider,
                devObjIdentifier, Constants.AXIS_CONNECTOR_ID, 2147483650L, null));
            _negative = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier,
                Constants.AXIS_CONNECTOR_ID, 2147483651L, null));
            _positive = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier,
                Constants.AXIS_CONNECTOR_ID, 2147483652L, null));

            _moduloValue = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier,
                Constants.AXIS_CONNECTOR_ID, 1061L, null));

            // Sync from Transmission Mechanism object
            _transMechConfig = transMechConfig;

            // Sync from Motion Parameter object
            _motionParameterConfig = motionParameterConfig;

            // Registers the components under their property names before the first load.
            InitData();
            LoadConfiguration();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Reloads the components, creates and loads a fresh SDO-count component from the drive
        /// connector, then rediscovers existing SDOs. Calling it again drops the earlier SDO
        /// handles and repeats the scan.
        /// </summary>
        public void LoadConfiguration()
        {
            LoadConfigData();
            _numOfSDO = new UInt16Component(new ConnectorParameterProvider(_connectorContext.ParentDevObjProvider, null,
                Constants.DRIVE_CONNECTOR_ID, Constants.NUMBER_OF_SDO_ID, null), false);
            _numOfSDO.LoadConfigData();
            LoadFromSDO();
        }

        public void ReleaseDeviceObjectAccess()
        {
            // Writes only when the parent device provider exists and the SDO count component has
            // been set up.
            if ((_connectorContext.ParentDevObjProvider != null) && (_numOfSDO != null))
            {
                UpdateSDOs();
            }
        }

        /// <summary>
        /// Writes the current min/max position limits and the ramp type into the drive SDOs,
        /// creating each missing SDO first. It is skipped while already running and for W3 axes.
        /// </summary>
        public virtual void UpdateSDOs()
        {
            if (_isSDOUpdating || _isW3)
            {
                return;
            }

            _isSDOUpdating = true;

            // Reload the stored count so that the increments below start from the saved value.
            _numOfSDO.LoadConfigData();
            try
            {
                var axisObj = _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead(null, false);
                var axisIdentification = axisObj.DeviceIdentification;
                uint minPositionLimitValue, maxPositionLimitValue;
                // Both values are raw 32-bit patterns; see GetPositionLimits for how they are
                // formed.
                GetPositionLimits(axisIdentification, out minPositionLimitValue, out maxPositionLimitValue);

                // The last AddParameter argument is Read for drives that
                // DeviceMatcher.Instance.IsAX5PUDMLDrive matches and ReadWrite otherwise; the
                // argument before it is always ReadWrite.
                var accessRight = DeviceMatcher.Instance.IsAX5PUDMLDrive(axisObj)
                    ? AccessRight.Read
                    : AccessRight.ReadWrite;
                // A missing SDO is built in order: register a structured parameter, create the SDO
                // at the index from Utility.CalculateIndex, bump the count, then write the value.
                // The setter swaps in a new count component, so each increment reads the updated
                // value: with 5 stored and all three SDOs missing, the count goes 6, 7, 8.
                if (_minPositionLimit == null)
                {
                    var strucType = Utility.AddParameter(_connectorContext.ParentDevObjProvider,
                        "Min position limit",
                        Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.ReadWrite, accessRight);

                    // Adding SDO index 24701, Subindex 1 to let EtherCAT Master set the motion software limit.
                    _minPositionLimit = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, strucType,
                        Utility.CalculateIndex(24701, _axisObject), 1, 1,
                        32, false, false, 0, TransEnum.PS, false);

                    // Increase one SDO
                    NumOfSDO = (ushort)(_numOfSDO.Value + 1);

                    _minPositionLimit.SDOValue = minPositionLimitValue;
                }
                else
                {
                    // An existing SDO is only overwritten, so repeated updates add no entries.
                    _minPositionLimit.SDOValue = minPositionLimitValue;
                }

                if (_maxPositionLimit == null)
                {
                    var strucType = Utility.AddParameter(_connectorContext.ParentDevObjProvider,
                        "Max position limit",
                        Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.ReadWrite, accessRight);

                    // Adding SDO index 24701, Subindex 2 to let EtherCAT Master set the motion software limit.
                    _maxPositionLimit = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, strucType,
                        Utility.CalculateIndex(24701, _axisObject), 2, 1,
                        32, false, false, 0, TransEnum.PS, false);

                    // Increase one SDO
                    NumOfSDO = (ushort)(_numOfSDO.Value + 1);

                    _maxPositionLimit.SDOValue = maxPositionLimitValue;
                }
                else
                {
                    _maxPositionLimit.SDOValue = maxPositionLimitValue;
                }

                // The profile SDO uses subindex 0 and carries the ramp type, not a limit.
                if (_motionProfileType == null)
                {
                    var strucType = Utility.AddParameter(_connectorContext.ParentDevObjProvider,
                        "Motion Profile Velocity",
                        Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.ReadWrite, accessRight);

                    // Adding SDO index 24710, Subindex 0 for unit Profile
                    _motionProfileType = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, strucType,
                        Utility.CalculateIndex(24710, _axisObject), 0, 0,
                        32, false, false, 0, TransEnum.PS, false);

                    // Increase one SDO
                    NumOfSDO = (ushort)(_numOfSDO.Value + 1);

                    // The ramp type enum value is written as an unsigned 32-bit number.
                    _motionProfileType.SDOValue = (uint)_motionParameterConfig.SelectRampTypeValue;
                }
                else
                {
                    _motionProfileType.SDOValue = (uint)_motionParameterConfig.SelectRampTypeValue;
                }
            }
            finally
            {
                // Cleared even when a step above throws, so later updates are not blocked.
                _isSDOUpdating = false;
            }
        }

        /// <summary>
        /// Checks that Negative fits in an int before the truncating cast; for example -100.7
        /// passes and 3e9 fails, which leaves the default in place.
        /// </summary>
        private bool IsNegativeValueInRange =>
            (Negative - int.MaxValue <= 0) && (Negative - int.MinValue >= 0);

        private bool IsPositiveValueInRange =>
            (Positive - int.MaxValue <= 0) && (Positive - int.MinValue >= 0);

        /// <summary>
        /// Starts from the drive defaults and overrides each one only when syncing is active and
        /// the value fits an int. With Negative -100 and Positive 500 and inverted direction, max
        /// becomes 100 and min -500, stored as 4294966796. Without inversion, min is -100, stored
        /// as 4294967196, and max is 500.
        /// </summary>
        private void GetPositionLimits(IDeviceIdentification id, out uint minPositionLimitValue,
            out uint maxPositionLimitValue)
        {
            LoadDefaultPositionLimits(id, out minPositionLimitValue, out maxPositionLimitValue);

            if (!IsSyncPositionLimitActivated()) return;

            if (_transMechConfig.InvertDirection)
            {
                if (IsNegativeValueInRange)
                {
                    // Negate first, then truncate toward zero; unchecked keeps a negative int's
                    // two's-complement bit pattern in the uint.
                    maxPositionLimitValue = unchecked((uint)(int)(-1 * Negative));
                }

                if (IsPositiveValueInRange)
                {
                    minPositionLimitValue = unchecked((uint)(int)(-1 * Positive));
                }
            }
            else
            {
                if (IsNegativeValueInRange)
                {
                    minPositionLimitValue = unchecked((uint)(int)Negative);
                }

                if (IsPositiveValueInRange)
                {
                    maxPositionLimitValue = unchecked((uint)(int)Positive);
                }
            }
        }

        /// <summary>
        /// For a device matching the drive constant checked here, both limits default to 0.
        /// Otherwise they span the full int range: min is int.MinValue's bit pattern 2147483648 and
        /// max is 2147483647.
        /// </summary>
        private static void LoadDefaultPositionLimits(IDeviceIdentification id, out uint minPositionLimitValue,
            out uint maxPositionLimitValue)
        {
            if (EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_DML_R1EC5621_DRIVE))
            {
                minPositionLimitValue = 0;
                maxPositionLimitValue = 0;
            }
            else
            {
                minPositionLimitValue = unchecked((uint)int.MinValue);
                maxPositionLimitValue = int.MaxValue;
            }
        }

        /// <summary>
        /// Converts ScalingIncs to int with the invariant culture and lets the transmission
        /// mechanism judge it.
        /// </summary>
        private bool IsValidOfTransmissionMechanism()
        {
            return _transMechConfig.IsValid(Convert.ToInt32(_transMechConfig.ScalingIncs, CultureInfo.InvariantCulture));
        }

        #endregion Methods

        #region Propertys

        /// <summary>
        /// The getter creates the component lazily; the setter always builds a new component
        /// holding the value and discards the old one.
        /// </summary>
        protected ushort NumOfSDO
        {
            get
            {
                if (_numOfSDO == null)
                {
                    _numOfSDO = new UInt16Component(new ConnectorParameterProvider(_connectorContext.ParentDevObjProvider,
                        null, Constants.DRIVE_CONNECTOR_ID, Constants.NUMBER_OF_SDO_ID, null), false);
                }

                return _numOfSDO.Value;
            }
            set
            {
                _numOfSDO = new UInt16Component(new ConnectorParameterProvider(_connectorContext.ParentDevObjProvider,
                    null, Constants.DRIVE_CONNECTOR_ID, Constants.NUMBER_OF_SDO_ID, null), false) { Value = value };
            }
        }

        /// <summary>
        /// Compares index and subindex given as decimal strings; non-numeric or out-of-range text
        /// returns false. The index is computed through Utility.CalculateIndex with the axis
        /// object, the same way UpdateSDOs creates it.
        /// </summary>
        private bool IsMinPositionLimitSDO(string strIndex, string strSubIndex)
        {
            ushort index;
            if (!ushort.TryParse(strIndex, out index)) return false;
            byte subIndex;
            if (!byte.TryParse(strSubIndex, out subIndex)) return false;

            return index == Utility.CalculateIndex(24701, _axisObject) && subIndex == 1;
        }

        private bool IsMaxPositionLimitSDO(string strIndex, string strSubIndex)
        {
            ushort index;
            if (!ushort.TryParse(strIndex, out index)) return false;
            byte subIndex;
            if (!byte.TryParse(strSubIndex, out subIndex)) return false;

            return index == Utility.CalculateIndex(24701, _axisObject) && subIndex == 2;
        }

        /// <summary>
        /// Same test for the profile SDO, at subindex 0 under its own index.
        /// </summary>
        private bool IsUnitProfileTypeSDO(string strIndex, string strSubIndex)
        {
            ushort index;
            if (!ushort.TryParse(strIndex, out index)) return false;
            byte subIndex;
            if (!byte.TryParse(strSubIndex, out subIndex)) return false;

            return index == Utility.CalculateIndex(24710, _axisObject) && subIndex == 0;
        }

        /// <summary>
        /// Clears all three handles, then walks the SDO list of the drive connector. Each Index and
        /// Subindex literal becomes a decimal string that is offered to the three matchers. Handles
        /// with no match stay null, so UpdateSDOs creates them.
        /// </summary>
        public virtual void LoadFromSDO()
        {
            _minPositionLimit = null;
            _maxPositionLimit = null;
            _motionProfileType = null;

            // Declared once for all connectors, so a read-write match on one connector keeps a
            // later read-only one from replacing it.
            bool hasMinPositionLimit = false, hasMaxPositionLimit = false, hasUnitProfileType = false;

            var converterFromIectoSt = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            var connectors = _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead(null, true).Connectors;
            foreach (IConnector connector in connectors)
            {
                if (!connector.ConnectorId.Equals(Constants.DRIVE_CONNECTOR_ID)) continue;

                // Leaves the whole method, not just this connector, when the drive connector has
                // no SDO start parameter.
                if (!connector.HostParameterSet.Contains(Constants.SDO_START_ID)) return;

                var sdoList = Utility.BuildUpSDOParamList(connector);
                foreach (IParameter21 parameter in sdoList)
                {
                    var indexDataElem = ((IDataElement)parameter).SubElements["Index"];
                    var subIndexDataElem = ((IDataElement)parameter).SubElements["Subindex"];

                    if ((indexDataElem == null) || (subIndexDataElem == null)) continue;

                    object valueObject;
                    TypeClass typeClass;
                    // The element value is an IEC literal; the converter yields an integer object
                    // whose text the matchers parse again.
                    converterFromIectoSt.GetInteger(indexDataElem.Value, out valueObject, out typeClass);
                    var strIndex = valueObject.ToString();

                    converterFromIectoSt.GetInteger(subIndexDataElem.Value, out valueObject, out typeClass);
                    var strSubindex = valueObject.ToString();

                    TryLoadSDOParameter(parameter, strIndex, strSubindex, IsMinPositionLimitSDO, ref hasMinPositionLimit, ref _minPositionLimit);
                    TryLoadSDOParameter(parameter, strIndex, strSubindex, IsMaxPositionLimitSDO, ref hasMaxPositionLimit, ref _maxPositionLimit);
                    TryLoadSDOParameter(parameter, strIndex, strSubindex, IsUnitProfileTypeSDO, ref hasUnitProfileType, ref _motionProfileType);
                }
            }
        }
        /// <summary>
        /// A null sdo or predicate throws. If the predicate matches, a read-write SDO always takes
        /// the slot and sets found, while any other SDO takes it only while found is false. The net
        /// result is that the last read-write match wins, otherwise the last other match.
        /// </summary>
        private void TryLoadSDOParameter(IParameter21 sdo, string strIndex, string strSubindex, Func<string, string, bool> predictor, ref bool found, ref SDOParamConfig sdoParamCfg)
        {
            if (sdo == null)
            {
                throw new ArgumentNullException(nameof(sdo));
            }

            if (predictor == null)
            {
                throw new ArgumentNullException(nameof(predictor));
            }

            if (predictor(strIndex, strSubindex))
            {
                if (((IParameter)sdo).GetAccessRight(false) == AccessRight.ReadWrite)
                {
                    found = true;
                    sdoParamCfg = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, ((IParameter)sdo).Id, false);
                }
                else
                {
                    if (!found)
                    {
                        sdoParamCfg = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, ((IParameter)sdo).Id, false);
                    }
                }
            }
        }

        /// <summary>
        /// True only for a linear axis with software limits switched on and a valid transmission
        /// mechanism; otherwise the default limits are written.
        /// </summary>
        public bool IsSyncPositionLimitActivated()
        {
            if (AxisType != AxisType.LinearAxis) return false;

            if (!IsSoftwareLimitsActivated) return false;

            return IsValidOfTransmissionMechanism();
        }

        private void InitData()
        {
            InitProperty(_axisType, nameof(AxisType));
            InitProperty(_negative, nameof(Negative));
            InitProperty(_positive, nameof(Positive));
            InitProperty(_isSoftwareLimitsActivated, nameof(IsSoftwareLimitsActivated));
            InitProperty(_moduloValue, nameof(ModuloValue));
        }

        public AxisType AxisType
        {
            get
            {
                return _axisType.Value;
            }
            set
            {
                _axisType.Value = value;
            }
        }

        public double Negative
        {
            get
            {
                return _negative.Value;
            }
            set
            {
                _negative.Value = value;
            }
        }

        /// <summary>
        /// Tooltip text comes from the component's Description.
        /// </summary>
        public string NegativeTooltip
        {
            get
            {
                return _negative.Description;
            }
        }

        public double Positive
        {
            get
            {
                return _positive.Value;
            }
            set
            {
                _positive.Value = value;
            }
        }

        public string PositiveTooltip
        {
            get
            {
                return _positive.Description;
            }
        }

        public bool IsSoftwareLimitsActivated
        {
            get
            {
                return _isSoftwareLimitsActivated.Value;
            }
            set
            {
                _isSoftwareLimitsActivated.Value = value;
            }
        }

        public double ModuloValue
        {
            get
            {
                return _moduloValue.Value;
            }
            set
            {
                _moduloValue.Value = value;
            }
        }

        public string ModuloValueTooltip
        {
            get
            {
                return _moduloValue.Description;
            }
        }

        public VelocityRampType VelocityRampType { get; set; }

        /// <summary>
        /// Always empty, unlike the other tooltips, which return the component description.
        /// </summary>
        public string VelocityRampTypeTooltip { get { return string.Empty; } }

        /// <summary>
        /// Replaces an existing entry with the same name instead of throwing, as Dictionary.Add
        /// would on a duplicate key.
        /// </summary>
        private void InitProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct
        {
            if (_subComponents.ContainsKey(propertyName))
                _subComponents[propertyName] = property;
            else
                _subComponents.Add(propertyName, property);
        }
        #endregion Propertys


        #region Implement ISMLAxisGeneralConfig

        public bool VirtualModeEanbled { get; set; }

        public double ErrorDeceleration { get; set; }

        public string ErrorDecelerationTooltip { get; }

        public QuickStopType IsQuickStop { get; set; }

        /// <summary>
        /// Always true, whatever VirtualModeEanbled holds.
        /// </summary>
        public bool IsVirtual => true;
        #endregion Implement ISMLAxisGeneralConfig
    }
}
