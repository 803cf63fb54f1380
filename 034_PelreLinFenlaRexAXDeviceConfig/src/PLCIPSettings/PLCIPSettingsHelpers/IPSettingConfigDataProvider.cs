/*
 * Lazily creates one shared provider that scans the native page customization parameter sets for
 * the Ethernet system config page type and wraps the first match as IP settings config data; if
 * nothing matches, ConfigData stays null.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers
{
    internal class IPSettingConfigDataProvider
    {
        #region Constant
        private const string IP_SETTINGS_PAGE_TYPE = "PELTELOR.ElreVia.DeviceEditorEthernetAdapter.EditorPages.EthernetSystemConfigPage";
        #endregion
        #region Private Members
        private PelreLin.FenlaRex.AXDeviceConfig.Itf.IPLCIPSettingsConfigData _configData;

        private static IPSettingConfigDataProvider _instance;
        #endregion
        #region Constructor
        internal IPSettingConfigDataProvider()
        {
            foreach (NativePageCustomizationParam param in NativePageCustomizationProvider.Instance.ConfigData.ParamSetList)
            {
                // The comparison ignores case, and the loop returns on the first match, so later
                // duplicate entries are ignored.
                if (IP_SETTINGS_PAGE_TYPE.Equals(param.PageType,
                        System.StringComparison.OrdinalIgnoreCase))
                {
                    _configData = new PLCIPSettingsConfigData(param);
                    return;
                }
            }
        }
        #endregion
        #region Properties
        internal static IPSettingConfigDataProvider Instance
        {
            // The provider is built on first access, and that same instance is reused afterward.
            get { return _instance ?? (_instance = new IPSettingConfigDataProvider()); }
        }

        internal PelreLin.FenlaRex.AXDeviceConfig.Itf.IPLCIPSettingsConfigData ConfigData
        {
            get
            {
                return this._configData;
            }
        }
        #endregion
    }
}
