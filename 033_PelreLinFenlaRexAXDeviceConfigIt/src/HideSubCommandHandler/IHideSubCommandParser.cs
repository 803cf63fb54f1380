/*
 * Declares parsing a stream into hide sub-command config data.
 */
using System.IO;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler
{
    public interface IHideSubCommandParser
    {
        IHideSubCommandConfigData Parse(Stream stream);
    }
}
