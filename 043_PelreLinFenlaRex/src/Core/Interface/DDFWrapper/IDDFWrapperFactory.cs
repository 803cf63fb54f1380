/*
 * Creates a wrapper either from a source name or for a given device identification and connector.
 */
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.Core.Interface.DDFWrapper
{
    public interface IDDFWrapperFactory
    {
        IDDFWrapper Create(string sourceName);

        IDDFWrapper Create(IDeviceIdentification deviceId, string connectorName);
    }
}
