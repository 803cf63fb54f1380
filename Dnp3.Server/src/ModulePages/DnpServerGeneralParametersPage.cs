// Missing code of part 072 (Dnp3.Server.ModulePages: the page that its device editor adds), written for this build;
// not the vendor's own file. Compiled into 072_Dnp3Server.
using PELTELOR.ElreVia.DeviceEditor;
using System;
using System.Windows.Forms;

namespace Dnp3.Server.ModulePages
{
    /// <summary>
    /// Editor page for the DNP3 server's general parameters; reading and writing the values is delegated to the
    /// hosted control.
    /// </summary>
    public class DnpServerGeneralParametersPage : CodeBaseUI.DeviceEditor.ICodeBaseEditorPage
    {
        private DnpServerGeneralParametersControl _control;

        public DnpServerGeneralParametersPage(IDeviceEditorFrame deviceEditorFrame)
        {
            _control = new DnpServerGeneralParametersControl(deviceEditorFrame);
        }

        public Control Control { get { return _control; } }
        public System.Drawing.Icon Icon { get { return null; } }
        public string PageName { get { return "General Parameters"; } }
        public string PageIdentifier { get { return "DnpServerGeneralParameters"; } }

        public void Reload()
        {
            _control.Reload();
        }
        public void Save()
        {
            _control.Save();
        }
        /// <summary>
        /// The page holds no message positions (no verifier of this part places one on it).
        /// </summary>
        public bool CanSelect(long position, int length)
        {
            return false;
        }
        public void Select(long nPosition, int nLength)
        {
        }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }
    }
}
