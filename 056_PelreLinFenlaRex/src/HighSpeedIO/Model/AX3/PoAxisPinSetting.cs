/*
 * Holds one pin selection of a pulse output axis (positive limit, negative limit, Z phase or home
 * switch) as an integer component whose value comes from that axis's hardware limit settings. The
 * constructor parses the axis number and pin kind from the function identifier. It then binds an
 * AxisLimitSettingConfig to the item "Po{n}_FunctionEnable" for that axis. Each LoadConfigData
 * runs the base load, reloads those limit settings and sets the value to the chosen pin.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using PelreLin.FenlaRex.ControlLib;
    using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

    /// <summary>
    /// HSIO Pulse output axis setting class
    /// </summary>
    public class PoAxisPinSetting : IntComponent, IPoAxisPinSetting
    {
        /// <summary>
        /// These are the limit settings of the whole axis this pin belongs to, reloaded on every
        /// load of this component.
        /// </summary>
        private readonly AxisLimitSettingConfig _poAxisHwLimitConfig;

        /// <summary>
        /// Initializes a new instance of the <see cref="PoAxisPinSetting"/> class
        /// </summary>
        /// <param name="functionIdentifier">Function Identifier of PO axis  in SymbolRT server</param>
        /// <param name="hsioCfg">IHighSpeedIOConfig object</param>
        public PoAxisPinSetting(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
            : base(new DeviceParameterProvider(hsioCfg, typeof(HighSpeedIoCfgBase).Name, -1, functionIdentifier))
        {
            // This check runs only after the base constructor has already passed hsioCfg to
            // DeviceParameterProvider.
            if (hsioCfg == null)
            {
                throw new ArgumentNullException("hsioCfg");
            }

            // Parsing must come first because AxisId goes into the item name below; if the
            // identifier does not parse, AxisId stays 0 and the settings of axis 0 are used.
            this.ParseIdentifier(functionIdentifier);

            this._poAxisHwLimitConfig = new AxisLimitSettingConfig(hsioCfg, string.Format(CultureInfo.InvariantCulture, "Po{0}_FunctionEnable", this.AxisId));
        }

        /// <inheritdoc/>
        public string VisibleName { get; protected set; }

        /// <inheritdoc/>
        public int DefaultValue { get; protected set; }

        /// <summary>
        /// Gets PO axis id
        /// </summary>
        public int AxisId { get; protected set; }

        /// <inheritdoc/>
        public LogicalChannelType ChannelType { get; protected set; }

        /// <inheritdoc/>
        public override bool LoadConfigData()
        {
            base.LoadConfigData();
            // The pin selection is set after the base load, so the value left in place is the
            // computed one; the method returns true regardless.
            this.LoadPinSelectionSettings();

            return true;
        }

        /// <summary>
        /// Load pin selection settings according to axis configuration
        /// </summary>
        /// <returns>Axis function status</returns>
        private bool LoadPinSelectionSettings()
        {
            this._poAxisHwLimitConfig.LoadConfigData();
            // The function counts as enabled only when Status is below 0x4000.
            bool isFunctionEnableOn = (int)this._poAxisHwLimitConfig.Status < 0x4000;

            int pinSelection;
            switch (this.ChannelType)
            {
                case LogicalChannelType.PO_Axis_LSP:
                    // When the function is enabled, the pin comes from the configured limit.
                    // Otherwise a default of AxisId*4 plus an offset is used: 0 for LSP, 1 for
                    // LSN, 2 for Z and 3 for DOG. For example, the home switch of axis 2 defaults
                    // to 11. An unknown channel type gives -1.
                    pinSelection = isFunctionEnableOn ? (int)this._poAxisHwLimitConfig.PositiveLimit : this.AxisId * 4;
                    break;
                case LogicalChannelType.PO_Axis_LSN:
                    pinSelection = isFunctionEnableOn ? (int)this._poAxisHwLimitConfig.NegativeLimit : this.AxisId * 4 + 1;
                    break;
                case LogicalChannelType.PO_Axis_Z:
                    pinSelection = isFunctionEnableOn ? (int)this._poAxisHwLimitConfig.ZPhase : this.AxisId * 4 + 2;
                    break;
                case LogicalChannelType.PO_Axis_DOG:
                    pinSelection = isFunctionEnableOn ? (int)this._poAxisHwLimitConfig.HomeSwitch : this.AxisId * 4 + 3;
                    break;
                default:
                    pinSelection = -1;
                    break;
            }

            this.SetValue(pinSelection, false);

            return isFunctionEnableOn;
        }


        /// <summary>
        /// Parse axis function instance identifier
        /// </summary>
        /// <param name="identifier">function instance identifier</param>
        private void ParseIdentifier(string identifier)
        {
            // The identifier needs exactly three underscore-separated parts, so "Po_1_ZPhase"
            // gives AxisId 1 and PO_Axis_Z. Any other shape leaves both properties at their
            // defaults, and an unknown last part leaves only ChannelType unset. The middle part
            // must be an integer, or int.Parse throws.
            if (string.IsNullOrWhiteSpace(identifier))
            {
                return;
            }

            var segments = identifier.Split('_');
            if (segments == null || segments.Length != 3)
            {
                return;
            }

            this.AxisId = int.Parse(segments[1], CultureInfo.InvariantCulture);
            switch (segments[2])
            {
                case "Positive":
                    this.ChannelType = LogicalChannelType.PO_Axis_LSP;
                    break;
                case "Negative":
                    this.ChannelType = LogicalChannelType.PO_Axis_LSN;
                    break;
                case "ZPhase":
                    this.ChannelType = LogicalChannelType.PO_Axis_Z;
                    break;
                case "HomeSwitch":
                    this.ChannelType = LogicalChannelType.PO_Axis_DOG;
                    break;
            }
        }
    }
}
