/*
 * Lets the user assign input pins to the four roles of one pulse-output axis: the two limit
 * switches, the Z phase and the home switch. A static factory creates the view model. Its
 * constructor first builds one option list per role from the configuration's physical channels,
 * then picks each role's pin from this axis's stored pin settings. Assigning a pin to a role frees
 * it from any other role that holds it. Save writes the chosen channel ids back to the settings
 * and rebinds the matching axis function.
 */
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    class PoAxisSelectionVmCreator
    {
        /// <summary>
        /// The protected constructor keeps this factory class from being instantiated, so Create is
        /// the entry point.
        /// </summary>
        protected PoAxisSelectionVmCreator()
        { }

        internal static PoAxisPinSelectionVM Create(IHighSpeedIOConfig2 config, int axisId)
        {
            return new PoAxisPinSelectionVM(config, axisId);
        }
    }

    class PoAxisPinSelectionVM : ViewModelBase
    {
        protected IHighSpeedIOConfig2 _config;
        protected int _axisId;
        protected PoAxisPin _lsn;
        protected PoAxisPin _lsp;
        protected PoAxisPin _zPhase;
        protected PoAxisPin _homeSwitch;

        public PoAxisPinSelectionVM(IHighSpeedIOConfig2 config, int axisId)
        {
            _config = config;
            _axisId = axisId;
            // Options are built before the settings are read, because GetPoAxisPin and the role
            // setters look up these lists.
            InitializeChannelOptions();
            InitializeChannelSetting();
        }

        public List<PoAxisPin> LspOptionalPins { get; protected set; }
        public List<PoAxisPin> LsnOptionalPins { get; protected set; }

        public List<PoAxisPin> ZPhaseOptionalPins { get; protected set; }

        public List<PoAxisPin> HomeSwitchOptionalPins { get; protected set; }

        public PoAxisPin Lsn
        {
            get { return _lsn; }
            set
            {
                // This runs before Set, so ReverseSelectedPin compares against the old values. It
                // releases the pin from any role already holding it, this role included.
                ReverseSelectedPin(value);
                Set<PoAxisPin>(ref _lsn, value);
            }
        }

        public PoAxisPin Lsp
        {
            get { return _lsp; }
            set
            {
                ReverseSelectedPin(value);
                Set<PoAxisPin>(ref _lsp, value);
            }
        }

        public PoAxisPin ZPhase
        {
            get { return _zPhase; }
            set
            {
                ReverseSelectedPin(value);
                Set<PoAxisPin>(ref _zPhase, value);
            }
        }

        public PoAxisPin HomeSwitch
        {
            get { return _homeSwitch; }
            set
            {
                ReverseSelectedPin(value);
                Set<PoAxisPin>(ref _homeSwitch, value);
            }
        }

        public void Save()
        {
            SaveDevicePinSettings();
            SavePoAxisChannel();
        }

        protected void InitializeChannelOptions()
        {
            LspOptionalPins = CreateChannelOptions(LogicalChannelType.PO_Axis_LSP);
            LsnOptionalPins = CreateChannelOptions(LogicalChannelType.PO_Axis_LSN);
            ZPhaseOptionalPins = CreateChannelOptions(LogicalChannelType.PO_Axis_Z);
            HomeSwitchOptionalPins = CreateChannelOptions(LogicalChannelType.PO_Axis_DOG);
        }

        protected virtual List<PoAxisPin> CreateChannelOptions(LogicalChannelType channelType)
        {
            // Every list starts with channel id -1 and an empty name, the choice meaning no pin.
            // GetPoAxisPin and ReverseSelectedPin fall back to the first entry.
            List<PoAxisPin> options = new List<PoAxisPin>() { new PoAxisPin(-1, string.Empty)}; //To not allow this channel connects anything
            foreach (var poAxisChannel in _config.PhysicalChannels)
            {
                if (poAxisChannel.ChannelType != IOType.Input)
                {
                    continue;
                }
                if (poAxisChannel.IsOccupied)
                {
                    // An occupied input stays available only if all its owners are PO axis pin
                    // roles of this same axis. One owner of another kind or another axis removes
                    // it from the options.
                    if (poAxisChannel.Owner.Any(i => ((i.Type & (LogicalChannelType.PO_Axis_LSN | LogicalChannelType.PO_Axis_LSP | LogicalChannelType.PO_Axis_Z | LogicalChannelType.PO_Axis_DOG)) == 0) 
                        || i.ChannelId != _axisId))
                    {
                        continue;
                    }
                }
                // AcceptableType is a flag set, and the pin is offered if it accepts the requested
                // role.
                if ((poAxisChannel.AcceptableType & channelType) != 0)
                {

                    options.Add(new PoAxisPin(poAxisChannel.ChannelId, poAxisChannel.GetDisplayName()));
                }
            }
            // Sorting by ChannelId puts the -1 entry first as long as physical channel ids are not
            // negative, so First() returns the no-pin choice.
            return options.Distinct().OrderBy(poAxisPin => poAxisPin.ChannelId).ToList();
        }

        protected void InitializeChannelSetting()
        {
            // Only settings of this axis are read, and settings of other channel types are
            // ignored.
            foreach (var setting in _config.PoAxisPinSettings.Where(i => i.AxisId == _axisId).ToList())
            {
                switch (setting.ChannelType)
                {
                    case LogicalChannelType.PO_Axis_LSP:
                        Lsp = GetPoAxisPin(setting, LspOptionalPins);
                        break;
                    case LogicalChannelType.PO_Axis_LSN:
                        Lsn = GetPoAxisPin(setting, LsnOptionalPins);
                        break;
                    case LogicalChannelType.PO_Axis_Z:
                        ZPhase = GetPoAxisPin(setting, ZPhaseOptionalPins);
                        break;
                    case LogicalChannelType.PO_Axis_DOG:
                        HomeSwitch = GetPoAxisPin(setting, HomeSwitchOptionalPins);
                        break;
                    default:
                        break;
                }
            }
        }

        protected PoAxisPin GetPoAxisPin(IPoAxisPinSetting setting, List<PoAxisPin> options)
        {
            // A stored id that is missing from the options, such as a pin now held by another
            // function, falls back to the first option. Because options is never empty, the result
            // is never null.
            PoAxisPin temp = options.FirstOrDefault(i => i.ChannelId == setting.Value);
            if (temp == null)
            {
                temp = options.First();
            }
            return temp;
        }

        protected void SaveDevicePinSettings()
        {
            // Every setting visited here was also visited by InitializeChannelSetting, so the
            // matching property was set there and is not null, as long as the settings list is
            // unchanged. A -1 value stores no pin.
            foreach (var settings in _config.PoAxisPinSettings.Where(i => i.AxisId == _axisId).ToList())
            {
                switch (settings.ChannelType)
                {
                    case LogicalChannelType.PO_Axis_LSP:
                        settings.Value = Lsp.ChannelId;
                        break;
                    case LogicalChannelType.PO_Axis_LSN:
                        settings.Value = Lsn.ChannelId;
                        break;
                    case LogicalChannelType.PO_Axis_Z:
                        settings.Value = ZPhase.ChannelId;
                        break;
                    case LogicalChannelType.PO_Axis_DOG:
                        settings.Value = HomeSwitch.ChannelId;
                        break;
                    default:
                        break;
                }
            }
        }

        protected void SavePoAxisChannel()
        {
            // The axis function is found by matching its ChannelId to the axis id. If there is
            // none, nothing is rebound.
            PulseOutputAxis2 poAxisChannel = _config.LogicalFunctionList.OfType<PulseOutputAxis2>().FirstOrDefault(i => i.ChannelId == _axisId);
            if (poAxisChannel != null)
            {
                var poAxisConfig = poAxisChannel.PoAxisHwLimitConfig;
            }
            if (poAxisChannel != null)
            {
                // Save calls this after SaveDevicePinSettings, so the pin settings are already
                // updated when the bindings are rebuilt.
                poAxisChannel.UpdateChannelBindings();
            }
        }

        protected void ReverseSelectedPin(PoAxisPin pin)
        {
            // The -1 entry is never released from other roles, so several roles can be empty at
            // once. Resetting a role to it also ends the recursion through the setters
            // immediately.
            if (pin == null || pin.ChannelId < 0)
            {
                return;
            }
            // Example: HomeSwitch holds a pin and the same pin is assigned to Lsp. If == matches,
            // HomeSwitch is reset to its first option before Lsp takes the pin.
            if (Lsp == pin)
            {
                Lsp = LspOptionalPins.First();
            }
            if (Lsn == pin)
            {
                Lsn = LsnOptionalPins.First();
            }
            if (ZPhase == pin)
            {
                ZPhase = ZPhaseOptionalPins.First();
            }
            if (HomeSwitch == pin)
            {
                HomeSwitch = HomeSwitchOptionalPins.First();
            }
        }
    }
}
