/*
 * Registered as a system instance, so its constructor sets up the shared log wrapper when the
 * component system creates it. If ComponentManager.Singleton is null, it does nothing and _logger
 * stays null. Otherwise it passes the product version and common folder to the logger and writes
 * one debug entry. OnAllSystemInstancesAvailable has no work to do.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface.Services;

namespace PelreLin.FenlaRex.Core.Services
{
    [SystemInterface("PelreLin.FenlaRex.Core.Services.LogManager")]
    [TypeGuid("{6A687860-5B70-4669-B8ED-491A1F3F723B}")]
    public class LogManager : ISystemInstanceRequiresInitialization
    {
        private readonly ILogWrapper _logger;

        public LogManager()
        {
            if (ComponentManager.Singleton == null)
            {
                return;
            }

            _logger = new LogWrapperFactory().Create();
            _logger.SetProductVersion(GetCurrentProductVersion());

            _logger.SetConfigFilePath(ComponentManager.Singleton.CommonFolder);
            _logger.Debug(this.ToTypeFullName(), "Initialized");
        }

        public void OnAllSystemInstancesAvailable()
        {
        }

        private string GetCurrentProductVersion()
        {
            return APEnvironment.ConfigurationManager.GetProductVersion().ToString();
        }
    }
}
