// Written for this build: the PROFINET IO plug-in's editor of a connector that makes a device a PROFINET device on its own
// (outside a controller's configuration): the identification page alone.
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.ProfinetIO
{
    internal class PNIODeviceConnectorEditor : IConnectorEditor
    {
        PNIODeviceIdentificationPage _identification;

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public bool HideGenericEditor
        {
            get { return false; }
        }

        public IEditorPage[] Pages
        {
            get
            {
                if (_identification == null)
                {
                    _identification = new PNIODeviceIdentificationPage();
                    _identification.register(this);
                }
                return new IEditorPage[] { _identification };
            }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public void Reload()
        {
            if (Pages.Length > 0)
                _identification.Reload();
        }

        public void Save(bool bCommit)
        {
            if (Pages.Length > 0)
                _identification.Save(bCommit);
        }
    }
}
