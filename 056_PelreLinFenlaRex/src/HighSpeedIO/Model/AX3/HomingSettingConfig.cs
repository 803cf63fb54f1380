/*
 * Exposes homing settings as typed properties: the homing mode plus three unsigned 16-bit speed
 * and acceleration values. Each property is backed by a component bound to one device parameter on
 * connector 0 of the object named by devObjIdentifier. The constructor creates the four
 * components, and InitData then registers them in the inherited _subComponents dictionary under
 * their property names. Each value property passes straight through to its component's Value, and
 * each Tooltip property returns the component's Description; no setter changes any other setting.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    /// <summary>
    /// Homing setting configuration
    /// </summary>
    public class HomingSettingConfig : BoolComponent, IHomingSettingConfig
    {
        private const int CONNECTOR_ID = 0;

        /// <summary>
        /// Device parameter IDs on CONNECTOR_ID, one per component below.
        /// </summary>
        private const long HOME_METHOD = 0x80000003;
        private const long SWITCH_PULSE_HOMING_SPEED = 0x80000004;
        private const long Z_PULSE_HOMING_SPEED = 0x80000005;
        private const long HOMING_ACCELERATION = 0x80000006;

        #region Private Field

        /// <summary>
        /// Because the speed and acceleration properties are ushort, they only take values from 0
        /// through 65535.
        /// </summary>
        private readonly UInt16Component _zPhasePulseHomingSpeed;
        private readonly UInt16Component _switchHomingSpeed;
        private readonly UInt16Component _homingAcceleration;
        private readonly EnumComponent<HomingMode> _homingMode;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="devObjProvider"></param>
        /// <param name="devObjIdentifier"></param>
        public HomingSettingConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier) : base(null)
        {
            // Replaced before registration, so the dictionary ends up holding exactly the four
            // entries that InitData adds.
            _subComponents = new Dictionary<string, IConfigurableComponent>();
            _switchHomingSpeed = new UInt16Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, SWITCH_PULSE_HOMING_SPEED));
            _zPhasePulseHomingSpeed = new UInt16Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, Z_PULSE_HOMING_SPEED));
            _homingAcceleration = new UInt16Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, HOMING_ACCELERATION));
            _homingMode = new EnumComponent<HomingMode>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, HOME_METHOD));
            // Must follow the four assignments above, since InitProperty stores whatever the
            // fields hold at the time it runs.
            InitData();
        }

        /// <summary>
        /// Keys are the public property names taken through nameof, so renaming a property renames
        /// its key.
        /// </summary>
        private void InitData()
        {
            InitProperty(_homingMode, nameof(HomingMode));
            InitProperty(_switchHomingSpeed, nameof(SwitchHomingSpeed));
            InitProperty(_homingAcceleration, nameof(HomingAcceleration));
            InitProperty(_zPhasePulseHomingSpeed, nameof(ZPhasePulseHomingSpeed));
        }

        #endregion

        #region Properties


        /// <summary>
        /// ZPhase_Pulse_Homing_Speed
        /// </summary>
        public ushort ZPhasePulseHomingSpeed
        {
            // Pass-through to the component; this class neither validates nor caches the value.
            get { return _zPhasePulseHomingSpeed.Value; }
            set { _zPhasePulseHomingSpeed.Value = value; }
        }

        /// <summary>
        /// ZPhase_Pulse_Homing_Speed Tooltips
        /// </summary>
        public string ZPhasePulseHomingSpeedTooltip
        {
            get { return _zPhasePulseHomingSpeed.Description; }
        }

        /// <summary>
        /// Switch_Homing_Speed
        /// </summary>
        public ushort SwitchHomingSpeed
        {
            get { return _switchHomingSpeed.Value; }
            set { _switchHomingSpeed.Value = value; }
        }

        /// <summary>
        /// Switch_Homing_Speed Tooltips
        /// </summary>
        public string SwitchHomingSpeedTooltip
        {
            get { return _switchHomingSpeed.Description; }
        }

        /// <summary>
        /// Homing_Acceleration
        /// </summary>
        public ushort HomingAcceleration
        {
            get { return _homingAcceleration.Value; }
            set { _homingAcceleration.Value = value; }
        }

        /// <summary>
        /// Homing_Acceleration Tooltops
        /// </summary>
        public string HomingAccelerationTooltip
        {
            get { return _homingAcceleration.Description; }
        }

        /// <summary>
        /// Home_Method
        /// </summary>
        public HomingMode HomingMode
        {
            get { return _homingMode.Value; }
            set { _homingMode.Value = value; }
        }
        /// <summary>
        /// Home_Method Tooltips
        /// </summary>
        public string HomingModeTooltip
        {
            get { return _homingMode.Description; }
        }

        #endregion

        #region Private Method
        /// <summary>
        /// A duplicate name overwrites the earlier entry rather than throwing, as Dictionary.Add
        /// would.
        /// </summary>
        private void InitProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct
        {
            if (_subComponents.ContainsKey(propertyName))
            {
                _subComponents[propertyName] = property;
            }
            else
            {
                _subComponents.Add(propertyName, property);
            }
        }
        #endregion

    }
}
