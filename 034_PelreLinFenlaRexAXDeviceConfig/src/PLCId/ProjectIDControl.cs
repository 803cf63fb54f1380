/*
 * A WinForms panel for the controller settings editor that shows whether a project ID exists for
 * the device object and opens a WPF dialog to set one. The device object is fetched again from the
 * parent editor's frame on every read of DevObj. Support and existence are asked of the
 * ProjectIdService singleton. The constructor hides the panel for unsupported devices and
 * otherwise fills captions from resources. The status label is set only there.
 */
using System;
using System.Windows.Forms;
using System.Windows.Interop;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.View;
using PelreLin.FenlaRex.AXDeviceConfig.SystemSettings;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    public partial class ProjectIDControl : UserControl
    {
        private ControllerSettingsEditor _controllerSettingEditor;
        
        internal ProjectIDControl(ControllerSettingsEditor parent)
        {
            InitializeComponent();
            _controllerSettingEditor = parent;
            // The parent must be stored first, because IsVisible reads DevObj through it.
            if (IsVisible == false)
            {
                Hide();
                return;
            }

            _gb_projectId.Text = Resource.PROJECT_ID_GROUP_NAME;

            _lbl_pId_status_caption.Text = Resource.ST_LBL_PROJECT_ID_STATUS;
            _lbl_pId_status.Text = ProjectIdStatus;

            _btn_set_projectId.Text = Resource.ST_SET_PROJECT_ID;
        }

        /// <summary>
        /// A null device object yields inactive without asking the service.
        /// </summary>
        private bool IsProjectIdActive => DevObj != null && ProjectIdService.Instance.IsExists(DevObj);

        private string ProjectIdStatus
        {
            get
            {
                if (IsProjectIdActive == false)
                    return Resource.PROJECT_ID_STATUS_INACTIVE;
                return Resource.PROJECT_ID_STATUS_ACTIVE;
            }
        }

        internal bool IsVisible => ProjectIdService.Instance.IsSupported(DevObj);

        private IDeviceObject DevObj => _controllerSettingEditor?.DeviceEditorFrame.GetDeviceObject(false);

        private void SetProjectId_Btn_Click(object sender, EventArgs e)
        {
            var dlg = new ProjectIdSetDialog();
            if (DevObj == null)
                return;

            var vm = new ProjectIdDlgVm(DevObj);
            dlg.DataContext = vm;
            // Giving the WPF dialog the main frame's window handle as its owner keeps it tied to
            // that WinForms frame.
            new WindowInteropHelper(dlg).Owner = ((System.Windows.Forms.IWin32Window)SystemInstances.FrameForm).Handle;
            try
            {
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                // Errors thrown while the dialog is shown are logged under this type's full name
                // and are not rethrown.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message, null);

            }
        }
    }
}
