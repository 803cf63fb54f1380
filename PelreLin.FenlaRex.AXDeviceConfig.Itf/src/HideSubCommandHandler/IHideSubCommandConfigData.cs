// Missing vendor code (PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler), written for part 033 and compiled
// into it: the configuration data that a hide sub-command parser reads (034 implements it).
namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler
{
    /// <summary>
    /// Hide sub-command configuration as read by an IHideSubCommandParser; its content is the implementer's.
    /// </summary>
    public interface IHideSubCommandConfigData
    {
    }
}
