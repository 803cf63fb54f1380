/*
 * Groups the four input hardware channel selections of an axis, namely positive limit, negative
 * limit, Z phase and home switch, into one configurable component. Each selection is its own enum
 * component read through a connector parameter provider. All four share the same connector and
 * parameter id and differ only in their config item path. The constructor builds them and
 * registers them as sub-components under their property names, and the public properties read and
 * write their values directly.
 */
using System.Collections.Generic;

using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3 {
    internal class PoAxisInputHWChannelComponent : EnumComponent<InputHWChannel> {
        const int CONNECTOR_ID = 0;
        /// <summary>
        /// This connector and parameter id are shared by all four selections. Only the config item
        /// path passed to the constructor tells them apart.
        /// </summary>
        const long PARAMETER_ID = 2147483658;

        public PoAxisInputHWChannelComponent(IDeviceObjectProvider deviceObjectProvider, string deviceObjectIdentifier, string configItemPath) : base(new ConnectorParameterProvider(deviceObjectProvider, deviceObjectIdentifier, CONNECTOR_ID, PARAMETER_ID, configItemPath)) {
            // The local value starts at None.
            _value = InputHWChannel.None;
        }
    }

    public class AxisLimitSettingConfig : BoolComponent, IPoAxisHwLimitConfig {
        private const string PositiveLimitIdentifier = "Po_AX3_PositiveLimit";
        private const string NegativeLimitIdentifier = "Po_AX3_NegativeLimit";
        private const string ZPhaseIdentifier = "Po_AX3_ZPhase";
        private const string HomeSwitchIdentifier = "Po_AX3_HomeSwitch";

        private readonly PoAxisInputHWChannelComponent _positiveLimit = null;
        private readonly PoAxisInputHWChannelComponent _negativeLimit = null;
        private readonly PoAxisInputHWChannelComponent _zPhase = null;
        private readonly PoAxisInputHWChannelComponent _homeSwitch = null;

        /// <summary>
        /// Each property passes through to its sub-component's Value, so reads and writes go to the
        /// connector-backed component.
        /// </summary>
        public InputHWChannel PositiveLimit {
            get {
                return _positiveLimit.Value;
            }
            set {
                _positiveLimit.Value = value;
            }
        }
        public InputHWChannel NegativeLimit {
            get {
                return _negativeLimit.Value;
            }
            set {
                _negativeLimit.Value = value;
            }
        }
        public InputHWChannel ZPhase {
            get {
                return _zPhase.Value;
            }
            set {
                _zPhase.Value = value;
            }
        }
        public InputHWChannel HomeSwitch {
            get {
                return _homeSwitch.Value;
            }
            set {
                _homeSwitch.Value = value;
            }
        }

        public AxisLimitSettingConfig(IDeviceObjectProvider devObjProvider,
                                      string devObjIdentifier)
            : base(null) {
            // The dictionary must exist before InitData, because InitProperty writes into it.
            _subComponents = new Dictionary<string, IConfigurableComponent>();
            _positiveLimit = new PoAxisInputHWChannelComponent(devObjProvider, devObjIdentifier, PositiveLimitIdentifier);
            _negativeLimit = new PoAxisInputHWChannelComponent(devObjProvider, devObjIdentifier, NegativeLimitIdentifier);
            _zPhase = new PoAxisInputHWChannelComponent(devObjProvider, devObjIdentifier, ZPhaseIdentifier);
            _homeSwitch = new PoAxisInputHWChannelComponent(devObjProvider, devObjIdentifier, HomeSwitchIdentifier);
            InitData();
        }

        private void InitData() {
            InitProperty(_positiveLimit, nameof(PositiveLimit));
            InitProperty(_negativeLimit, nameof(NegativeLimit));
            InitProperty(_zPhase, nameof(ZPhase));
            InitProperty(_homeSwitch, nameof(HomeSwitch));
        }

        /// <summary>
        /// Replaces an existing entry instead of calling Add, so registering the same property name
        /// twice does not throw.
        /// </summary>
        private void InitProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct {
            if (_subComponents.ContainsKey(propertyName)) {
                _subComponents[propertyName] = property;
            } else {
                _subComponents.Add(propertyName, property);
            }
        }
    }
}
