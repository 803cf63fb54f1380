/*
 * Create hands out the shared ConfigurationManager singleton, so every caller gets the same
 * manager and the same configuration data.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Services
{
    [TypeGuid("{2A56E8D6-B628-402A-ACE3-FE66572519E4}")]
    public class ConfigurationMgrFactory : IConfigurationMgrFactory
    {
        public ConfigurationMgrFactory() : base()
        {

        }
        #region IConfigurationMgrFactory メンバ
        public IConfigurationManager Create()
        {
            return ConfigurationManager.Instance;
        }
        #endregion
    }
}
