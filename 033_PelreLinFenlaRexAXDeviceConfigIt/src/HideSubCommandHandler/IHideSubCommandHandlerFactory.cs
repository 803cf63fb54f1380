/*
 * Declares a factory that returns a hide sub-command handler.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler
{
    public interface IHideSubCommandHandlerFactory
    {
        IHideSubCommandHandler GetHideSubCommandHandler();
    }
}
