// Written for this build: the load cell module's connector editor: one page, the calibration page, over the editor's own connector context.
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.Commission
{
    internal class LcModuleEditor : IConnectorEditor
    {
        private IEditorPage[] _pages;

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        /// <summary>The generic parameter editor stays beside the calibration page.</summary>
        public bool HideGenericEditor
        {
            get { return false; }
        }

        /// <summary>The calibration page, made on first use (the frame and connector are set by then).</summary>
        public IEditorPage[] Pages
        {
            get { return _pages ?? (_pages = new IEditorPage[] { new CalibrationPage(new ConnectorContext(this)) }); }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public void Reload()
        {
        }

        /// <summary>The page writes nothing to the device object itself (the wizard talks to the module online).</summary>
        public void Save(bool bCommit)
        {
        }
    }
}
