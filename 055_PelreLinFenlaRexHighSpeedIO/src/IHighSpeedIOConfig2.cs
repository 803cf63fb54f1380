/*
 * Adds a list of IPoAxisPinSetting entries to IHighSpeedIOConfig.
 */
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IHighSpeedIOConfig2 : IHighSpeedIOConfig
    {
        IList<IPoAxisPinSetting> PoAxisPinSettings { get; }
    }
}
