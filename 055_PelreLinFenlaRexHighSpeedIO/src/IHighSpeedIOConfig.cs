using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    /// <summary>
    /// Root model of the high-speed IO editor: pins, logical functions and messaging.
    /// </summary>
    public interface IHighSpeedIOConfig : IDeviceObjectProvider, IProjectTreeEventHandler, IConfigurableComponent // IConfigurableComponent: added for 056 (its editors load and update the configuration through it)
    {
        IList<IPhysicalChannel> PhysicalChannels { get; }

        /// <summary>
        /// concrete logical functions belong to specific device
        /// </summary>
        IList<ILogicalFunction> LogicalFunctionList { get; }

        IConfigurationParser ConfigParser { get; }

        /// <summary>
        /// get physical channel bounded with the given logical channel
        /// </summary>
        IPhysicalChannel GetPeerPhysicalChannel(ILogicalChannel chan);

        IEnumerable<string> GetOnlineHelpUrls(string pageIdentifier);

        /// <summary>
        /// Settable so the editor can attach its messenger after construction.
        /// </summary>
        IEventMessenger EventMessenger { get; set; }
    }
}
