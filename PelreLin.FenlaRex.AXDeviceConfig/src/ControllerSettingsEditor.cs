// Written for this build: 034's device editor of a controller's system settings (not shipped; only the members its callers
// use): one page, the system settings page, made when the device editor frame first asks for the pages.
using PelreLin.FenlaRex.AXDeviceConfig.SystemSettings;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class ControllerSettingsEditor : IDeviceEditor
    {
        private IEditorPage[] _pages;

        public IDeviceEditorFrame DeviceEditorFrame { get; set; }

        public bool HideGenericEditor => false;

        public IEditorPage[] Pages => _pages ?? (_pages = new IEditorPage[] { new SystemSettingsConfigPage(this) });

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        /// <summary>The page reads the controller again when it is shown; nothing is kept here.</summary>
        public void Reload()
        {
        }

        /// <summary>The page writes its changes to the device parameters at once; nothing is left to save.</summary>
        public void Save(bool bCommit)
        {
        }
    }
}
