// Written for this build: 034's device editor of a controller's right settings (not shipped; only the members its callers
// use): one page, the right settings page, made when the device editor frame first asks for the pages.
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    internal class RightSettingsEditor : IDeviceEditor
    {
        private IEditorPage[] _pages;

        public IDeviceEditorFrame DeviceEditorFrame { get; set; }

        public bool HideGenericEditor => false;

        public IEditorPage[] Pages => _pages ?? (_pages = new IEditorPage[] { new RightSettingsConfigPage(this) });

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        /// <summary>The page reads the device again when it is shown; nothing is kept here.</summary>
        public void Reload()
        {
        }

        /// <summary>The page writes its changes to the device and files at once; nothing is left to save.</summary>
        public void Save(bool bCommit)
        {
        }
    }
}
