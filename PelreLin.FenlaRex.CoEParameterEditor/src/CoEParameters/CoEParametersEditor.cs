// Written for this build: the part's connector editor (not shipped) with its one page, the CoE parameters of the slave;
// it saves the page's changes into the device.
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using System.Windows.Forms;
    using PELTELOR.ElreVia.DeviceEditor;

    internal class CoEParametersEditor : UserControl, IConnectorEditor
    {
        CoEParametersEditorPage _page;

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public bool HideGenericEditor
        {
            get { return true; }
        }

        /// <summary>The CoE parameters page (none before the first Reload).</summary>
        public IEditorPage[] Pages
        {
            get { return _page == null ? new IEditorPage[0] : new IEditorPage[] { _page }; }
        }

        /// <summary>The page itself decides what it shows: no filter for the generic parameters.</summary>
        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        /// <summary>The page is made at the first Reload, when the frame and the connector id are set.</summary>
        public void Reload()
        {
            if (_page == null)
            {
                _page = new CoEParametersEditorPage(ConnectorEditorFrame, ConnectorId);
            }
        }

        /// <summary>
        /// The changes of the page's lists go into the device (the frame hands it out to modify); the device is then given
        /// back to the object manager.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_page == null)
            {
                return;
            }

            _page.Save();
            var device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            if (device != null && device.MetaObject != null && device.MetaObject.IsToModify)
            {
                APEnvironment.ObjectMgr.SetObject(device.MetaObject, bCommit, this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _page?.Dispose();
                _page = null;
            }

            base.Dispose(disposing);
        }
    }
}
