/*
 * Extends the pulse output axis function with a hardware limit settings subcomponent whose four
 * pin fields follow the physical channels bound to the axis's logical channels. Update first
 * rebinds every logical channel, to its peer physical channel when Value is true and to none
 * otherwise. It writes each bound channel id, or -1, into the matching limit field and then runs
 * the base update. GetComponentIdentifiers lists the config paths of the PO axis pin settings
 * whose path contains this axis's channel id.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PelreLin.FenlaRex.ControlLib;
    using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

    /// <summary>
    /// AX3 series logical function - Pulse Output (axis 2) function.
    /// </summary>
    public class PulseOutputAxis2 : PulseOutputAxis, IPoAxisConfig2, IPoAxisConfig, IComponentIdentifiers
    {
        private readonly AxisLimitSettingConfig _poAxisHwLimitConfig;

        /// <inheritdoc/>
        public IPoAxisHwLimitConfig PoAxisHwLimitConfig
        {
            get { return this._poAxisHwLimitConfig; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PulseOutputAxis2"/> class
        /// </summary>
        /// <param name="functionIdentifier">Function identifier</param>
        /// <param name="hsioCfg">HSIO configuration object</param>
        public PulseOutputAxis2(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
            : base(functionIdentifier, hsioCfg)
        {
            // The limit config is keyed by functionIdentifier itself, whereas PoAxisPinSetting
            // builds a "Po{n}_FunctionEnable" name for its own copy.
            this._poAxisHwLimitConfig = new AxisLimitSettingConfig(hsioCfg, functionIdentifier);
            this._subComponents.Add("PoAxisHwLimitConfig", this._poAxisHwLimitConfig);
        }

        /// <inheritdoc/>
        public override bool Update(IConfigurableComponent src, bool bCommit)
        {
            // Bindings and limit fields are refreshed on every Update, whatever src and bCommit
            // are, before base.Update runs.
            this.UpdateChannelBindings();
            return base.Update(src, bCommit);
        }

        /// <inheritdoc/>
        public void UpdateChannelBindings()
        {
            foreach (ILogicalChannel logicalChannel in this._logicalChannels)
            {
                IPhysicalChannel physicalChanel = null;
                // When Value is false, null is passed, which unbinds the channel and sets its
                // limit field to -1.
                if (this.Value)
                {
                    physicalChanel = this._highSpeedIOCfg.GetPeerPhysicalChannel(logicalChannel);
                }

                this.UpdateAxisLimitSetting(logicalChannel, physicalChanel);
            }
        }

        /// <summary>
        /// Gets all of the component identifiers which this object contains.
        /// </summary>
        /// <returns>component identifiers</returns>
        public string[] GetComponentIdentifiers()
        {
            var strIdentifierList = new List<string>();

            // Only an IHighSpeedIOConfig2 exposes PoAxisPinSettings; for any other configuration
            // the result is empty.
            if (!(this._highSpeedIOCfg is IHighSpeedIOConfig2))
            {
                return new string[0];
            }

            // The underscores on both sides prevent prefix matches: ChannelId 1 matches
            // "Po_1_Positive" but not "Po_10_Positive".
            strIdentifierList.AddRange(((IHighSpeedIOConfig2)this._highSpeedIOCfg).PoAxisPinSettings.Cast<ConfigurableComponent>().Where(axisSettings => axisSettings.ConfigItemPath.Contains(string.Format("_{0}_", this.ChannelId))).Select(axisSettings => axisSettings.ConfigItemPath));

            return strIdentifierList.ToArray();
        }

        /// <summary>
        /// Update axis limit setting
        /// </summary>
        /// <param name="logicalChannel">LogicalChannel object</param>
        /// <param name="physicalChannel">PhysicalChannel object</param>
        protected void UpdateAxisLimitSetting(ILogicalChannel logicalChannel, IPhysicalChannel physicalChannel)
        {
            // A null logical channel changes neither a binding nor a limit field.
            if (logicalChannel == null)
            {
                return;
            }

            logicalChannel.UpdateBinding(physicalChannel);
            // The physical channel id is cast directly to InputHWChannel. For example, a bound
            // channel 5 on an LSP logical channel sets PositiveLimit to 5, and no channel gives
            // -1.
            var pinSelection = (InputHWChannel)(physicalChannel == null ? -1 : physicalChannel.ChannelId);

            // Channel types other than the four PO axis types only get their binding updated.
            switch (logicalChannel.Type)
            {
                case LogicalChannelType.PO_Axis_LSP:
                    this.PoAxisHwLimitConfig.PositiveLimit = pinSelection;
                    break;
                case LogicalChannelType.PO_Axis_LSN:
                    this.PoAxisHwLimitConfig.NegativeLimit = pinSelection;
                    break;
                case LogicalChannelType.PO_Axis_Z:
                    this.PoAxisHwLimitConfig.ZPhase = pinSelection;
                    break;
                case LogicalChannelType.PO_Axis_DOG:
                    this.PoAxisHwLimitConfig.HomeSwitch = pinSelection;
                    break;
            }
        }
    }
}
