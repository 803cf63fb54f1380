// Missing code of part 058, written for this build from its callers: the connector editor of the Modbus editor, as its
// factory creates it by the editor guid of a matching.
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.ModbusEditor.Common
{
    public interface IDiaCustomizedEditor : IConnectorEditor
    {
        /// <summary>Takes the matching's subcategory and the guids of its pages.</summary>
        void Initialize(IDeviceMatchInfo matchInfo);
    }
}
