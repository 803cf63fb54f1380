/*
 * Provides a device-editor page for load cell calibration. It shows a CalibrationView inside an
 * element host when CommissioningHelper allows the wizard for the current application, and an info
 * label otherwise. An AppStateWatcher for the connector's device raises login and logout events.
 * After login, and once on load, the page looks up the application stub and checks whether the
 * wizard can be shown, while both logout events hide it. Dispose unhooks the watcher events.
 */
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PelreLin.FenlaRex.Sdk.Online;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.Commission
{
    [AssociatedOnlineHelpTopic("DIADesigner-AX.Chm::/add_a_load_cell_module.htm")]
    internal class CalibrationPage : UserControl, IEditorPage, IEditorPageAppearance3
    {
        private Label InfoLbl;
        public const string PAGE_IDENTIFIER = "Delta_LC_Caliabration";
        private bool _disposed = false;
        private readonly IConnectorContext _context = null;
        private CustomizedElementHost elementHost;
        private AppStateWatcher _appWatcher = null;

        public CalibrationPage(IConnectorContext connectorContext)
        {
            _context = connectorContext;
            // The watcher is built for the same device the page edits, and OnAfterLogin later asks
            // it for the application guid.
            _appWatcher = new AppStateWatcher(_context.GetDevice(false));
            _appWatcher.AfterLogin += OnAfterLogin;
            _appWatcher.BeforeLogout += OnBeforeLogout;
            _appWatcher.AfterLogout += OnAfterLogout;
            InitializeComponent();
        }

        /// <summary>
        /// Gets the name of the page.
        /// </summary>
        public string PageName
        {
            get { return Resources.CALIBRATION_PAGE_NAME; }
        }

        /// <summary>
        /// Gets the icon of the page.
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the main control to be shown as the individual page.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Determines not to hide the page in online mode
        /// </summary>
        public bool HasOnlineMode
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets whether this page is displayed with its online appearance.
        /// </summary>
        public bool IsOnline { get; set; }

        /// <summary>
        /// Control enumeration to be disabled in online mode
        /// </summary>
        public IList<Control> OnlineModeExcludeList { get { return new List<Control>(); } }

        /// <summary>
        /// Gets the string that identifies this editor page.
        /// </summary>
        public string PageIdentifier
        {
            get { return PAGE_IDENTIFIER; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Without a primary project the method returns before base.OnLoad, so neither the Load
            // event nor the initial state check runs.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }
            base.OnLoad(e);
            // Calls the login handler directly with null arguments, so a page opened while already
            // logged in shows the view at once instead of waiting for the next login event.
            OnAfterLogin(null, null);
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first, and the _disposed flag then makes any repeated call skip
            // the cleanup below.
            base.Dispose(disposing);
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (elementHost != null)
                {
                    elementHost.Dispose();
                    elementHost.Parent = null;
                    elementHost = null;
                }

                if (_appWatcher != null)
                {
                    // Removing the handlers stops the watcher from calling UpdateControls on a
                    // page whose element host is now null.
                    _appWatcher.AfterLogin -= OnAfterLogin;
                    _appWatcher.BeforeLogout -= OnBeforeLogout;
                    _appWatcher.AfterLogout -= OnAfterLogout;
                    _appWatcher = null;
                }
            }

            _disposed = true;
        }

        /// <summary>
        /// Initialize the components of the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost = new CustomizedElementHost();
            this.InfoLbl = new Label();
            this.SuspendLayout();
            //
            // elementHost
            //
            this.elementHost.Child = null;
            this.elementHost.Location = new Point(0, 0);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new Size(150, 150);
            this.elementHost.TabIndex = 0;
            this.elementHost.AutoSize = true;
            this.elementHost.Dock = DockStyle.Fill;
            this.Controls.Add(this.elementHost);
            //
            // InfoLbl
            //
            this.InfoLbl.AutoSize = true;
            this.InfoLbl.Location = new Point(4, 4);
            this.InfoLbl.Name = "InfoLbl";
            this.InfoLbl.Size = new Size(237, 13);
            this.InfoLbl.TabIndex = 0;
            this.InfoLbl.Text = Resources.CALIBRATION_ONLINE_AVAILABLE_IN_ONLINE_CFG_MODE;
            this.Controls.Add(this.InfoLbl);
            // 
            // CalibrationPage
            //
            this.Name = "CalibrationPage";
            this.Size = new Size(392, 186);
            this.ResumeLayout(false);
            this.PerformLayout();
            this.ImeMode = ImeMode.Disable;
        }

        private void OnAfterLogin(object sender, EventArgs e)
        {
            // If either level is missing there is no project to look the application up in, so the
            // display is left unchanged.
            if (APEnvironment.Engine.Projects == null || APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            // Get application vitual stub
            var appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, _appWatcher.GetAppGuid());
            if (appStub == null)
            {
                return;
            }

            // Load Cell Wizard
            bool displayLCWizard = CommissioningHelper.CanDisplayLCWizard(appStub, _context.GetDevice(false));
            // A false result takes the same path as logout: the child is disposed and the info
            // label is shown.
            UpdateControls(displayLCWizard);
        }

        private void OnBeforeLogout(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void OnAfterLogout(object sender, EventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Defaulting to false lets both logout handlers call this with no argument to hide the
        /// wizard.
        /// </summary>
        private void UpdateControls(bool displayLCWizard = false)
        {
            this.SuspendLayout();
            if (displayLCWizard)
            {
                var control = new CalibrationView(_context)
                {
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left
                };
                elementHost.Child = control;
            }
            else
            {
                (elementHost.Child as IDisposable)?.Dispose();
            }
            // The two flags are opposites, so exactly one of the host and the label is visible
            // after any call.
            elementHost.Visible = displayLCWizard;
            InfoLbl.Visible = !displayLCWizard;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
