/*
 * Models a counter function and its external-trigger option for this hardware. Counter keeps mode,
 * external trigger, filter level, the open-collector trigger option and a free encoder axis as
 * subcomponents, each backed by a parameter on connector 0 or by its own object. ExtTriggerUseOc
 * is a boolean parameter that, when set on a counter with channel 0 or 1, rebinds the counter's
 * Timer logical channel from its usual peer input pin to an open-collector input pin and asks the
 * counter to reload. Counter.GetValidPhysicalChannels applies the same swap to the list of pins
 * the counter may use. Disabling the counter clears the option first.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    using Core.DiaException;
    using Model;
    using Sdk.ConfigurableComponent;
    using System.Collections.Generic;
    using System.Linq;

    public class Counter : DeviceBasedLogicalFunction, IHighSpeedCounter
    {
        #region Constants

        /// <summary>
        /// All counter parameters are read through connector 0, and the ids below select the
        /// parameter on it.
        /// </summary>
        private const int CONNECTOR_ID = 0;

        private const int COUNTER_MODE_PARAM_ID = 10;

        private const int ENCODER_EXTERNAL_TRIGGER_PARAM_ID = 11;

        private const int PULSE_ENCODER_FILTER_LEVEL = 13;
        #endregion

        #region Fields

        private readonly EnumComponent<CounterModeType> _mode;

        private readonly BoolComponent _externalTrigger;

        /// <summary>
        /// The constructor always creates this, yet members still check it for null before use.
        /// </summary>
        protected ExtTriggerUseOc _externalTriggerUseOc;

        private readonly FreeEncoderAxis _freeEncoderAxis;

        private readonly UInt16Component _pulseEncoderFilterLevel;
        #endregion

        public virtual bool SupportExtTriggerUseOC
        {
            // Only channels 0 and 1 offer the open-collector trigger, which matches the check in
            // ExtTriggerUseOc.GetLogicalChannel.
            get { return _channelId == 0 || _channelId == 1; }
        }

        public virtual bool CanEnableExtTriggerUseOC
        {
            // This also needs the option's own CanEnable, which requires the counter to be enabled
            // and the target pin to be free.
            get { return _externalTriggerUseOc != null && SupportExtTriggerUseOC && _externalTriggerUseOc.CanEnable; }
        }

        #region Properties
        public CounterModeType CounterMode
        {
            get
            {
                return _mode.Value;
            }

            set
            {
                _mode.Value = value;
                NotifyBindingChangeEvent();// need to notify physical config, to update the status of Index.
            }
        }

        public bool ExternalTriggerEanbled
        {
            get
            {
                return _externalTrigger.Value;
            }

            set
            {
                _externalTrigger.Value = value;
            }
        }

        public string ExternalTriggerEnabledDesc
        {
            get
            {
                return _externalTrigger.Description;
            }
        }

        public bool ExternalTriggerUseOC
        {
            // Reads false when the option object is absent.
            get { return _externalTriggerUseOc != null && _externalTriggerUseOc.Value; }

            set
            {
                try
                {
                    // When the device object is absent, ExtTriggerUseOc.OnChanging throws
                    // DeviceObjectNotExistException; it is swallowed here, so the setter leaves
                    // the value unchanged.
                    _externalTriggerUseOc?.SetValue(value);
                }
                catch (DeviceObjectNotExistException)
                {
                    // nothing need to be done
                }
            }
        }

        public string ExtTriggerUseOCDesc
        {
            get
            {
                // Gives an empty description when the option object is absent.
                if (_externalTriggerUseOc != null)
                    return _externalTriggerUseOc.Description;
                return string.Empty;
            }
        }

        public IFreeEncoderAxisConfig FreeEncoderAxis
        {
            get
            {
                return this._freeEncoderAxis;
            }
        }
        #endregion

        #region Constructor
        public Counter(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
            : base(hsioCfg, functionIdentifier, -1, functionIdentifier)
        {
            // Each subcomponent is registered in _subComponents under the key shown, next to its
            // creation.
            _mode = new EnumComponent<CounterModeType>(new ConnectorParameterProvider(hsioCfg, functionIdentifier, CONNECTOR_ID, COUNTER_MODE_PARAM_ID));
            _subComponents.Add("CounterMode", _mode);

            _externalTrigger = new BoolComponent(new ConnectorParameterProvider(hsioCfg, functionIdentifier, CONNECTOR_ID, ENCODER_EXTERNAL_TRIGGER_PARAM_ID));
            _subComponents.Add("ExternalTriggerEnabled", _externalTrigger);

            _pulseEncoderFilterLevel = new UInt16Component(new ConnectorParameterProvider(hsioCfg, functionIdentifier, CONNECTOR_ID, PULSE_ENCODER_FILTER_LEVEL),
                false);
            _subComponents.Add("PulseEncodeFilterLevel", _pulseEncoderFilterLevel);

            // The option gets this counter so it can read its channel id, its logical channels and
            // its enabled state.
            _externalTriggerUseOc = new ExtTriggerUseOc(hsioCfg, functionIdentifier,  this);
            _subComponents.Add("ExternalTriggerUseOC", _externalTriggerUseOc);
            _freeEncoderAxis = new FreeEncoderAxis(hsioCfg, functionIdentifier);
            _subComponents.Add("FreeEncoderAxis", this._freeEncoderAxis);
        }
        #endregion

        #region Override Methods
        public override void OnChanged(bool newValue, bool oriValue, bool isCommitted)
        {
            // When the counter turns off, the open-collector option is reset before the base
            // handles the change, so the option never stays set on a disabled counter.
            if (!newValue)
            {
                _externalTriggerUseOc?.SetValue(false, false);
            }

            base.OnChanged(newValue, oriValue, isCommitted);
        }

        public override IList<IPhysicalChannel> GetValidPhysicalChannels()
        {
            // The base list is cast to List so that pins can be removed and added in place.
            var phyChans = base.GetValidPhysicalChannels() as List<IPhysicalChannel>;
            // Without support or with the option off, the base list is returned as is.
            if (!SupportExtTriggerUseOC || !ExternalTriggerUseOC)
                return phyChans;
            // actual physical channel used by external trigger is not configurable.
            var extChan = _externalTriggerUseOc.GetPhysicalChannel(false);
            // Removes the Timer channel's usual peer input pin, which is the pin the option
            // replaces.
            if (phyChans.Contains(extChan))
                phyChans.Remove(extChan);
            // remove the trigger input channel and add the open collector output channel.
            extChan = _externalTriggerUseOc.GetPhysicalChannel(true);
            // The open-collector pin is added only while no other function occupies it.
            if (!extChan.IsOccupied)
                phyChans.Add(extChan);
            return phyChans;
        }

        public virtual bool SupportExternalTrigger
        {
            get { return _externalTriggerUseOc != null; }
        }
        #endregion

        public ushort PulseEncoderFilterLevel
        {
            get { return _pulseEncoderFilterLevel.Value; }
            set { _pulseEncoderFilterLevel.Value = value; }
        }

        public ushort[] EncoderFilterLevelRange
        {
            get { return _pulseEncoderFilterLevel.Range; }
        }
    }

    /// <summary>
    /// Boolean parameter 12 on connector 0; it decides which input pin serves the counter's Timer
    /// logical channel.
    /// </summary>
    public class ExtTriggerUseOc : BoolComponent
    {
        #region Constants

        private const int CONNECTOR_ID = 0;

        private const int PARAMETER_ID = 12;
        #endregion

        #region Fields
        /// <summary>
        /// Owning counter; it supplies the channel id, the logical channels and the enabled state.
        /// </summary>
        protected Counter _parent = null;

        protected IHighSpeedIOConfig _hsioCfg = null;

        protected string _devObjIdentifier;
        #endregion

        public ExtTriggerUseOc(IHighSpeedIOConfig hsioCfg, string devObjIdentifier, Counter parent)
            : base(new ConnectorParameterProvider(hsioCfg, devObjIdentifier, CONNECTOR_ID, PARAMETER_ID))
        {
            _hsioCfg = hsioCfg;
            _devObjIdentifier = devObjIdentifier;
            _parent = parent;
            // Starts off until a value is loaded or set.
            _value = false;
        }

        public ILogicalChannel GetLogicalChannel()
        {
            // Gives the first Timer logical channel of a counter on channel 0 or 1, and null
            // otherwise or when none exists.
            var ch = _parent.ChannelId;
            // External Counting Input only 0, 1 support external trigger
            if (ch != 0 && ch != 1)
                return null;
            // get External Counting Input Info
            var lgcChans = from lgChan in _parent.LogicalChannels
                           where lgChan.Type == LogicalChannelType.Timer
                           select lgChan;
            if (!lgcChans.Any())
                return null;
            return lgcChans.First();
        }

        public override void OnChanging(bool newValue, bool oriValue)
        {
            // An unchanged value returns early and skips the device presence check.
            if (newValue == _value)
            {
                return;
            }

            // Throws before the base runs, so the value is not changed when the device object is
            // missing.
            if (!IsDeviceObjectPresent)
            {
                throw new DeviceObjectNotExistException(_parent.DeviceObjectInfo.TargetDevice,
                    Resources.POSSIBLE_CAUSE_HSIO_HIDDEN_NODE_MISSING, Resources.ACTIONS_HSIO_HIDDEN_NODE_MISSING);
            }

            base.OnChanging(newValue, oriValue);
        }

        public override void OnChanged(bool newValue, bool oriValue, bool isCommitted)
        {
            base.OnChanged(newValue, oriValue, isCommitted);
            // While the counter is disabled only the value is stored, and the binding is left
            // alone.
            if (!_parent.Value)
                return;
            // update binding relationship of logic and physical channels
            if (UpdateBinding(newValue) && isCommitted)
            {
                _parent.NotifyReloadEvent();
            }
        }

        /// <summary>
        /// update the binding relationship between logical functions and physical channels.
        /// physical is not deleted, but hide.
        /// </summary>
        /// <returns>whether update success.</returns>
        /// <exception cref="DeviceObjectNotExistException">can't get device object or parameter.</exception>
        /// <exception cref="ConnectorParameterOutOfRangeException">connector parameter is invalid.</exception>
        internal bool UpdateBinding(bool useOpenCollector)
        {
            // With no Timer logical channel (a channel other than 0 or 1), nothing is rebound and
            // false is returned.
            var lgChan = GetLogicalChannel();
            if (lgChan == null)
                return false;

            var peerPhy = GetPhysicalChannel(useOpenCollector);

            // actually, peer physical channel is not deleted, hidden, related to high speed IO hardware structure.
            lgChan.UpdateBinding(peerPhy);
            return true;
        }

        public virtual IPhysicalChannel GetPhysicalChannel(bool enabled)
        {
            int read_parameter;
            if (enabled)
            {// open collector output mode
                // Open-collector mode reads pin parameter 12 for channel 0 and 13 for channel 1;
                // for example ChannelId 1 gives 13, and the pin is resolved through the counter in
                // the input group with id 1.
                read_parameter = _parent.ChannelId == 0 ? PARAMETER_ID : 13;
                return _parent.GetPhysicalChannel(IOType.Input, 1, read_parameter);

            }

            // With the option off, the pin is the config's peer physical channel of the Timer
            // logical channel, or null if there is none.
            var lgChan = GetLogicalChannel();
            if (lgChan == null)
                return null;

            return _hsioCfg.GetPeerPhysicalChannel(lgChan);
        }

        public bool CanEnable
        {
            get
            {
                if (!_parent.Value)
                    return false;
                // Checks the pin the toggle would switch to: when off, the open-collector pin;
                // when on, the usual peer pin. A null or occupied pin gives false.
                var phyChan = GetPhysicalChannel(!_value);
                return phyChan != null && !phyChan.IsOccupied;
            }
        }
    }
}
