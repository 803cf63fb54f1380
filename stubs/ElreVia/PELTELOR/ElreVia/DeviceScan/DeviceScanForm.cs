// Stand-in of the host (IDE core) type DeviceScanForm: a plain replacement so the parts compile and run; not the real host.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// The scan dialog: scans the network below <see cref="RootDevice"/> with <see cref="ScanFactory"/>, shows the devices found
    /// beside those of the project (<see cref="ScanControl"/>), and closes with OK on "Copy to Project" (the scan command then puts the
    /// configuration into the project).
    /// </summary>
    public class DeviceScanForm : Form, IScanDialogService
    {
        ScanControl scanControl1;
        Button _btScan;
        Button _btClose;
        Button _btInstall;
        Button _btCopyProject;
        IDeviceScannerFactory _scanFactory;

        public DeviceScanForm()
        {
            InitializeComponent();
        }

        /// <summary>The device whose network is scanned.</summary>
        public IDeviceObject RootDevice { get; set; }

        /// <summary>The explicit connector scanned below (null: the device's own connector).</summary>
        public IExplicitConnector ExplicitCon { get; set; }

        /// <summary>The module type of the connector scanned.</summary>
        public int Type { get; set; }

        /// <summary>The scanner of the connector's module type (handed to the scan control when the dialog is shown or scans).</summary>
        public IDeviceScannerFactory ScanFactory
        {
            get { return _scanFactory; }
            set { _scanFactory = value; }
        }

        /// <summary>Hands the dialog's device and scanner to its scan control and has it read the project's devices.</summary>
        void InitScanControl()
        {
            scanControl1.RootDevice = RootDevice;
            scanControl1.ScanType = Type;
            scanControl1.ScanFactory = _scanFactory;
            scanControl1.GetActualDeviceConfig();
        }

        /// <summary>The devices as they shall be in the project (what "Copy to Project" puts there).</summary>
        public LList<ScannedDevice> ConfigDevices
        {
            get { return scanControl1.ConfigDevices; }
        }

        /// <summary>Scans again (for a scanner that asks for it).</summary>
        public void Rescan()
        {
            Scan();
        }

        /// <summary>Scans without showing the dialog: on success the devices found are also the configuration. OK on success.</summary>
        public DialogResult ExecuteScanNonInteractive()
        {
            InitScanControl();
            Scan();
            if (_bLastScanFailed)
                return DialogResult.Abort;
            scanControl1.CopyAllToConfiguration();
            return DialogResult.OK;
        }

        bool _bLastScanFailed;

        /// <summary>Scans the network below the root device and shows what was found; a scan that fails shows the reason.</summary>
        void Scan()
        {
            _bLastScanFailed = false;
            _btScan.Enabled = false;
            Cursor = Cursors.WaitCursor;
            try
            {
                ScanDeviceFromTarget.Instance.Factory = ScanFactory;
                scanControl1.ScannedDevices = ScanDeviceFromTarget.Instance.ScanDevices(RootDevice, Type);
                scanControl1.CheckForMultipleDevices();
                scanControl1.RefreshDeviceList();
                UpdateCopyButton();
            }
            catch (Exception ex)
            {
                _bLastScanFailed = true;
                PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                _btScan.Enabled = true;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>"Copy to Project" is enabled when the configuration differs from the project.</summary>
        void UpdateCopyButton()
        {
            _btCopyProject.Enabled = scanControl1.ConfigChanged;
        }

        void DeviceScanForm_Shown(object sender, EventArgs e)
        {
            InitScanControl();
            UpdateCopyButton();
        }

        void _treeConfiguredDevices_Paint(object sender, PaintEventArgs e)
        {
            UpdateCopyButton();
        }

        /// <summary>Device descriptions can't be installed from the dialog in the stand-in host: it says so.</summary>
        void _btInstall_Click(object sender, EventArgs e)
        {
            PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Information("Install the missing device descriptions with the device repository.");
        }

        void DeviceScanForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ScanDeviceFromTarget.Instance.Disconnect();
        }

        void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(DeviceScanForm));
            scanControl1 = new ScanControl();
            _btScan = new Button();
            _btClose = new Button();
            _btInstall = new Button();
            _btCopyProject = new Button();
            SuspendLayout();

            scanControl1.Name = "scanControl1";
            scanControl1.Location = new Point(12, 12);
            scanControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            scanControl1._treeConfiguredDevices.Paint += _treeConfiguredDevices_Paint;

            _btScan.Name = "_btScan";
            _btScan.Size = new Size(120, 26);
            _btScan.Location = new Point(12, 470);
            _btScan.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btScan.Click += (sender, e) => Scan();
            resources.ApplyResources(_btScan, "_btScan");

            _btInstall.Name = "_btInstall";
            _btInstall.Size = new Size(180, 26);
            _btInstall.Location = new Point(138, 470);
            _btInstall.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btInstall.Click += _btInstall_Click;
            resources.ApplyResources(_btInstall, "_btInstall");

            _btCopyProject.Name = "_btCopyProject";
            _btCopyProject.Size = new Size(120, 26);
            _btCopyProject.Location = new Point(680, 470);
            _btCopyProject.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btCopyProject.DialogResult = DialogResult.OK;
            _btCopyProject.Enabled = false;
            resources.ApplyResources(_btCopyProject, "_btCopyProject");

            _btClose.Name = "_btClose";
            _btClose.Size = new Size(120, 26);
            _btClose.Location = new Point(806, 470);
            _btClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btClose.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(_btClose, "_btClose");

            Controls.Add(scanControl1);
            Controls.Add(_btScan);
            Controls.Add(_btInstall);
            Controls.Add(_btCopyProject);
            Controls.Add(_btClose);
            Name = "DeviceScanForm";
            ClientSize = new Size(938, 508);
            CancelButton = _btClose;
            StartPosition = FormStartPosition.CenterParent;
            Shown += DeviceScanForm_Shown;
            FormClosed += DeviceScanForm_FormClosed;
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
        }
    }
}
