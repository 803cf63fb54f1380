/*
 * A borderless splash window that shows product, version and license details when it loads, plus a
 * progress bar and current-job label that callers update while startup work runs. Callers push
 * status through SetStatusInfo, which stores the values in fields and then has PropertiesChanged
 * copy them into the controls on the UI thread. The load handler fills the license table from the
 * current license, or hides the table when the license is not valid. The color constructor runs
 * the designer setup first and then recolors the progress bar.
 */
namespace MasterToolSafety.Splash
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.Resources;
    using System.Windows.Forms;

    using Key;

    using SafetyToolOem;

    /// <summary>
    /// The splash form.
    /// </summary>
    public class SplashForm : Form
    {
        /// <summary>
        /// These fields hold the last values passed to SetStatusInfo, because PropertiesChanged
        /// takes no parameters and reads them after it has moved to the UI thread.
        /// </summary>
        private string _currentJob;
        private int _completedJobs;
        private int _totalJobs;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplashForm"/> class.
        /// </summary>
        /// <param name="progressBarColor">The progress bar color.</param>
        public SplashForm(Color progressBarColor)
            : this()
        {
            // Setting the same start and end color gives a solid fill that replaces the gray set
            // in InitializeComponent, so this must run after this() has created the bar.
            _progressBar.StartColor = progressBarColor;
            _progressBar.EndColor = progressBarColor;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SplashForm"/> class.
        /// </summary>
        public SplashForm()
        {
            InitializeComponent();
            // Set after InitializeComponent so it replaces any title applied from resources.
            Text = SoftwareInformation.ProductName;
        }

        #region Methods

        /// <summary>
        /// Updates the status information.
        /// </summary>
        /// <param name="currentJob">The current job name.</param>
        /// <param name="completedJobs">The number of jobs completed so far.</param>
        /// <param name="totalJobs">The total number of jobs.</param>
        public void SetStatusInfo(string currentJob, int completedJobs, int totalJobs)
        {
            _currentJob = currentJob;
            _completedJobs = completedJobs;
            _totalJobs = totalJobs;
            PropertiesChanged();
        }

        private void PropertiesChanged()
        {
            // Invoke blocks the calling thread until the UI thread has rerun this method, which
            // then reads the stored fields.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(PropertiesChanged));
                return;
            }

            _currentJobLabel.Text = _currentJob;

            _progressBar.MinValue = 0;
            // Keeps the maximum at least 1, so a total of 0 gives the range 0..1 rather than 0..0.
            _progressBar.MaxValue = Math.Max(1, _totalJobs);
            _progressBar.Value = _completedJobs;
            // Processes pending messages so the label and bar repaint even while the UI thread is
            // busy with startup work.
            Application.DoEvents();
        }

        #endregion

        #region Event Handlers

        private void SplashForm_Load(object sender, EventArgs e)
        {
            SoftwareInformation.Instance.License = null;
            LicenseKey license = SoftwareInformation.Instance.License;

            _version.Text = SoftwareInformation.CurrentVersion.ToLongVersionString();
            // The model is shown whether or not the license is valid.
            _model.Text = OperationModesToString.ToString(license.ProductCode.OperationMode);
            if (license.IsValid)
            {
                _companyName.Text = license.Company;
                _licenseVersion.Text = license.SoftwareVersion.Text;
                _code.Text = license.SerialNumber;
                if (license.NeverExpires)
                {
                    _validUntil.Text = Strings.SplashForm_LicenseNoExpiration;
                }
                else
                {
                    // Days left are the whole days of the remaining time plus one; for example, an
                    // expiry 36 hours away gives 1 + 1 = 2. This relies on ExpirationDate holding
                    // a value whenever NeverExpires is false.
                    _validUntil.Text = string.Format(
                        CultureInfo.InvariantCulture,
                        Strings.SplashForm_LicenseTime,
                        (license.ExpirationDate.Value - DateTime.Now).Days + 1);
                }
            }
            else
            {
                // Hiding the table hides every license row at once.
                tableLayoutLicenseInfo.Visible = false;
            }
        }

        #endregion

        #region Overrides of Form

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing">The disposing.</param>
        [SuppressMessage(
            "Microsoft.StyleCop.CSharp.ReadabilityRules",
            "SA1100:DoNotPrefixCallsWithBaseUnlessLocalImplementationExists",
            Justification = "The call to the Dispose() method must call the base class in order to ensure correct behavior.")]
        protected override void Dispose(bool disposing)
        {
            // components stays null when the designer created no components, so it is checked
            // before disposing.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SplashForm));
            this._panel = new System.Windows.Forms.Panel();
            this._model = new System.Windows.Forms.Label();
            this.tableLayoutLicenseInfo = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this._validUntil = new System.Windows.Forms.Label();
            this._companyName = new System.Windows.Forms.Label();
            this._licensedTo = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._code = new System.Windows.Forms.Label();
            this._licenseVersion = new System.Windows.Forms.Label();
            this._version = new System.Windows.Forms.Label();
            this._currentJobLabel = new System.Windows.Forms.Label();
            this._progressBar = new MasterToolSafety.Splash.ProgressBar();
            this._panel.SuspendLayout();
            this.tableLayoutLicenseInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panel
            // 
            this._panel.BackColor = System.Drawing.Color.Black;
            this._panel.BackgroundImage = global::MasterToolSafety.Properties.Resources.SplashScreen;
            resources.ApplyResources(this._panel, "_panel");
            this._panel.Controls.Add(this._progressBar);
            this._panel.Controls.Add(this._model);
            this._panel.Controls.Add(this.tableLayoutLicenseInfo);
            this._panel.Controls.Add(this._version);
            this._panel.Controls.Add(this._currentJobLabel);
            this._panel.Name = "_panel";
            // 
            // _model
            // 
            resources.ApplyResources(this._model, "_model");
            this._model.BackColor = System.Drawing.Color.Transparent;
            this._model.ForeColor = System.Drawing.Color.White;
            this._model.Name = "_model";
            // 
            // tableLayoutLicenseInfo
            // 
            resources.ApplyResources(this.tableLayoutLicenseInfo, "tableLayoutLicenseInfo");
            this.tableLayoutLicenseInfo.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutLicenseInfo.Controls.Add(this.label1, 0, 1);
            this.tableLayoutLicenseInfo.Controls.Add(this._validUntil, 1, 3);
            this.tableLayoutLicenseInfo.Controls.Add(this._companyName, 1, 0);
            this.tableLayoutLicenseInfo.Controls.Add(this._licensedTo, 0, 0);
            this.tableLayoutLicenseInfo.Controls.Add(this.label3, 0, 3);
            this.tableLayoutLicenseInfo.Controls.Add(this.label2, 0, 2);
            this.tableLayoutLicenseInfo.Controls.Add(this._code, 1, 2);
            this.tableLayoutLicenseInfo.Controls.Add(this._licenseVersion, 1, 1);
            this.tableLayoutLicenseInfo.Name = "tableLayoutLicenseInfo";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Name = "label1";
            // 
            // _validUntil
            // 
            resources.ApplyResources(this._validUntil, "_validUntil");
            this._validUntil.BackColor = System.Drawing.Color.Transparent;
            this._validUntil.ForeColor = System.Drawing.Color.White;
            this._validUntil.Name = "_validUntil";
            // 
            // _companyName
            // 
            resources.ApplyResources(this._companyName, "_companyName");
            this._companyName.BackColor = System.Drawing.Color.Transparent;
            this._companyName.ForeColor = System.Drawing.Color.White;
            this._companyName.Name = "_companyName";
            // 
            // _licensedTo
            // 
            this._licensedTo.BackColor = System.Drawing.Color.Transparent;
            this._licensedTo.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this._licensedTo, "_licensedTo");
            this._licensedTo.Name = "_licensedTo";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Name = "label2";
            // 
            // _code
            // 
            resources.ApplyResources(this._code, "_code");
            this._code.BackColor = System.Drawing.Color.Transparent;
            this._code.ForeColor = System.Drawing.Color.White;
            this._code.Name = "_code";
            // 
            // _licenseVersion
            // 
            resources.ApplyResources(this._licenseVersion, "_licenseVersion");
            this._licenseVersion.ForeColor = System.Drawing.Color.White;
            this._licenseVersion.Name = "_licenseVersion";
            // 
            // _version
            // 
            this._version.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._version, "_version");
            this._version.ForeColor = System.Drawing.Color.White;
            this._version.Name = "_version";
            // 
            // _currentJobLabel
            // 
            resources.ApplyResources(this._currentJobLabel, "_currentJobLabel");
            this._currentJobLabel.BackColor = System.Drawing.Color.Transparent;
            this._currentJobLabel.ForeColor = System.Drawing.Color.White;
            this._currentJobLabel.Name = "_currentJobLabel";
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Animate = false;
            this._progressBar.BackColor = System.Drawing.Color.Transparent;
            this._progressBar.EndColor = System.Drawing.Color.Gray;
            this._progressBar.GlowColor = System.Drawing.Color.White;
            this._progressBar.Name = "_progressBar";
            this._progressBar.StartColor = System.Drawing.Color.Gray;
            // 
            // SplashForm
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._panel);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashForm";
            this.ShowInTaskbar = false;
            this.TransparencyKey = System.Drawing.Color.Lime;
            this.Load += new System.EventHandler(this.SplashForm_Load);
            this._panel.ResumeLayout(false);
            this._panel.PerformLayout();
            this.tableLayoutLicenseInfo.ResumeLayout(false);
            this.tableLayoutLicenseInfo.PerformLayout();
            this.ResumeLayout(false);

        }
        private IContainer components;
        private Label _currentJobLabel;
        private Panel _panel;
        private Label _version;
        private Label _model;
        private Label _licensedTo;
        private Label _companyName;
        private Label _code;
        private Label _validUntil;
        private TableLayoutPanel tableLayoutLicenseInfo;
        private Label label2;
        private Label label3;
        private Label label1;
        private Label _licenseVersion;
        private ProgressBar _progressBar;
        #endregion
    }
}
