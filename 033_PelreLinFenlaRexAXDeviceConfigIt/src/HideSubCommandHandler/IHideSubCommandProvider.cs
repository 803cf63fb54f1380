/*
 * Declares getting hide sub-command data through a supplied parser, plus looking up a message by
 * resource id.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler
{
    public interface IHideSubCommandProvider
    {
        IHideSubCommandConfigData GetHideSubCommandData(IHideSubCommandParser parser);
        string GetMessage(string resourceId);
    }
    
}
