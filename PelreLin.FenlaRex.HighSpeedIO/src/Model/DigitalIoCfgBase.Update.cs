// Written for this build: the half of the partial class DigitalIoCfgBase (part 056) that was not shipped - how the
// digital IO configurations take a changed device parameter into their items (DigitalIoCfg, DigitalIoCfg3 call it).
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public abstract partial class DigitalIoCfgBase
    {
        /// <summary>
        /// A sub-element of a parameter changed: the item that stands for it (its config item path is the sub-element's
        /// identifier) takes the new value, without writing it back to the device.
        /// </summary>
        protected void UpdateConfigurableComponent<TConfig, TValue>(string identifier, TValue value, IList<TConfig> settings)
            where TConfig : IConfigurableComponent<TValue>
        {
            if (settings == null || identifier == null)
                return;
            foreach (TConfig config in settings)
            {
                if (config != null && string.Equals(config.ConfigItemPath, identifier, StringComparison.Ordinal))
                {
                    config.SetValue(value, false);
                    return;
                }
            }
        }

        /// <summary>
        /// A whole parameter changed: every item reading that parameter takes the new value, without writing it back.
        /// </summary>
        protected void UpdateParameter<TConfig, TValue>(long parameterId, TValue value, IList<TConfig> settings)
            where TConfig : IConfigurableComponent<TValue>
        {
            if (settings == null)
                return;
            foreach (TConfig config in settings)
            {
                if (config?.ParameterProvider != null && config.ParameterProvider.ParameterId == parameterId)
                    config.SetValue(value, false);
            }
        }
    }
}
