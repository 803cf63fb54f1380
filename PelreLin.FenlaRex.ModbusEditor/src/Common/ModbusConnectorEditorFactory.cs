// Missing code of part 058 (its start in the host's device editor), written for this build: the connector editor factory
// that gives a device of the editor matchings (ConfigData/EditorConfig.json) the part's connector editor, with the pages
// of its matching.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;

namespace PelreLin.FenlaRex.ModbusEditor.Common
{
    [TypeGuid("{6B0E4C2D-93A1-4F57-8E2B-7D15C0A9F348}")]
    public class ModbusConnectorEditorFactory : IConnectorEditorFactory
    {
        /// <summary>100 for the connector a matching names; -1 for every other.</summary>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector == null || !EditorConfigData.Instance.IsMatchedDevice(deviceObject, connector.ConnectorId))
            {
                return -1;
            }
            return 100;
        }

        /// <summary>The editor the matching names (by its type guid), given the matching and the connector; null for no matching.</summary>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            IDeviceMatchInfo matchInfo;
            if (connector == null || !EditorConfigData.Instance.GetMatchInfo(deviceObject, out matchInfo))
            {
                return null;
            }
            var editor = ComponentManager.Singleton.CreateInstance<IDiaCustomizedEditor>(matchInfo.EditorGuid);
            editor.Initialize(matchInfo);
            editor.ConnectorId = connector.ConnectorId;
            return editor;
        }
    }
}
