/*
 * Archive of an adapter bridge, built by ConvertFrom from a device adapter.
 */
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IAdapterBridgeArchive: IBridgeArchive, IDeltaArchive
    {
        IAdapterBridgeArchive ConvertFrom(IAdapter adapter);
    }
}
