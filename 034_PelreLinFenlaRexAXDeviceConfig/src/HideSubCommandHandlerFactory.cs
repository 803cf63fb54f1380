/*
 * Hands out the HideSubCommandHandler instance through the factory interface, returning whatever
 * HideSubCommandHandler.Instance() gives.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    [TypeGuid("AE3DA491-E22C-4498-83EC-FC838E5F7D20")]
    public class HideSubCommandHandlerFactory : IHideSubCommandHandlerFactory
    {
        public IHideSubCommandHandler GetHideSubCommandHandler()
        {
            return HideSubCommandHandler.Instance();
        }
    }
}
