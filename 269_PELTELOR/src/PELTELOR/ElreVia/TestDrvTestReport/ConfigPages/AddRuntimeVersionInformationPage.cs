/*
 * A WinForms page that lets the user edit a test action's device path and regular expression
 * through text boxes bound two-way to the Path and RegEx properties of a model. Reload fills the
 * model from a data wrapper around the action and rebinds the binding source. SaveAndValidate
 * writes the model back through a new wrapper of the same action. A button copies the currently
 * selected device path into the model. The action must be supplied through the parameterized
 * constructor before Reload or SaveAndValidate are called.
 */
namespace PELTELOR.ElreVia.TestDrvTestReport.ConfigPages
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.TestManager;
    using PELTELOR.ElreVia.TestManager.Editor;
    using PELTELOR.ElreVia.TestManager.Storage;

	/// <summary>
	/// TestCaseConfigPage provding the interface to allow the user to configure
	/// the add Runtime version Info action.
	/// </summary>
	public class AddRuntimeVersionInformationPage : UserControl, ITestCaseConfiguratorPage
    {
        #region Fields
        /// <summary>
        /// Set only by the constructor that takes an action; the parameterless constructor leaves
        /// it null.
        /// </summary>
        ITestAction    _action;
		/// <summary>
		/// One model instance is reused for the page's lifetime, and Reload assigns this same
		/// object as the binding source's data.
		/// </summary>
		AddRuntimeVersionInformationModel   _model = new AddRuntimeVersionInformationModel();
        private IContainer components;
        private Label labelName;
        private TextBox _pathTextBox;
        private BindingSource _addRuntimeVersionInformationModelBindingSource;
        private ErrorProvider errorProvider1;
        private ToolTip updateDevicePageToolTip;
        private Button _currentSelectedDeviceButton;
        private TextBox _regexTextBox;
        private Label _regexLabel;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public AddRuntimeVersionInformationPage()
        {
            // Required for user interface
            InitializeComponent();
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="action">The action the config page has to handle.</param>
        public AddRuntimeVersionInformationPage(ITestAction action) : this()
        {
            _action = action;
        }
		#endregion

		#region ITestCaseConfiguratorPage Members

        /// <summary>
        /// Get the name of this information page.
        /// </summary>
        public string PageName => Strings.ADD_DEVICE_VERSION_PAGE_NAME;

		/// <summary>
		/// Returns itself since this class derives from System.Windows.Forms.UserControl.
		/// </summary>
		public Control Control => this;

		/// <summary>
		/// Reload the data shown on the properties page.
		/// </summary>
		public void Reload()
        {
            // start batch update of data source
            ((ISupportInitialize)_addRuntimeVersionInformationModelBindingSource).BeginInit();

            // Each reload refills the model from a fresh wrapper of the action, which replaces any
            // unsaved edits held in the model.
            _model.Load(TestReportHelper.CreateDataWrapper(_action), null);

            // push new data into data source
            _addRuntimeVersionInformationModelBindingSource.DataSource = _model;

            // finish batch update, forces rebinding of displayed controls
            ((ISupportInitialize)_addRuntimeVersionInformationModelBindingSource).EndInit();
        }

		/// <summary>
		/// Transfer data from page controls into the underlying test action.
		/// </summary>
		/// <param name="stMessage">Error message if not successful (not used here).</param>
		/// <param name="failedControl">Faulty control if not successful (not used here).</param>
		/// <returns>Always true.</returns>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // Whatever the model holds is saved, and nothing is checked beforehand, so saving
            // never fails from this page's side.
            _model.Save(TestReportHelper.CreateDataWrapper(_action));
            
            // These out values are set only to satisfy the interface, since the method always
            // reports success.
            stMessage = "";
            failedControl = null;
            
            return true;
        }

		/// <summary>
		/// Currently not supported.
		/// </summary>
		/// <param name="commandGuid">Currently not supported.</param>
		/// <returns>False.</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Returning false for every command tells the host that this page handles no standard
            // commands.
            return false;
        }

		/// <summary>
		/// Currently not supported.
		/// </summary>
		/// <param name="commandGuid">Currently not supported.</param>
		public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Any call to this method raises this generic exception.
            throw new Exception("The method or operation is not implemented.");
        }
		#endregion
        
		#region Private methods
        private void _currentSelectedDeviceButton_Click(object sender, EventArgs e)
        {
            string path = Common.GetCurrentDevicePath();
            // The path is written to the model, not to the text box, and it reaches the action
            // only when SaveAndValidate runs.
            this._model.Path = path;
        }
		#endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // The binding source, error provider and tooltip were created with this container, so
            // disposing it releases them, but only on the managed disposing path.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddRuntimeVersionInformationPage));
            this.labelName = new System.Windows.Forms.Label();
            this._pathTextBox = new System.Windows.Forms.TextBox();
            this._addRuntimeVersionInformationModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.updateDevicePageToolTip = new System.Windows.Forms.ToolTip(this.components);
            this._currentSelectedDeviceButton = new System.Windows.Forms.Button();
            this._regexTextBox = new System.Windows.Forms.TextBox();
            this._regexLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._addRuntimeVersionInformationModelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(3, 9);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(69, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Device Path:";
            // 
            // _pathTextBox
            // 
            this._pathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pathTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._addRuntimeVersionInformationModelBindingSource, "Path", true));
            this._pathTextBox.Location = new System.Drawing.Point(112, 4);
            this._pathTextBox.Name = "_pathTextBox";
            this._pathTextBox.Size = new System.Drawing.Size(199, 20);
            this._pathTextBox.TabIndex = 1;
            this.updateDevicePageToolTip.SetToolTip(this._pathTextBox, "Select a device object");
            // 
            // _addRuntimeVersionInformationModelBindingSource
            // 
            this._addRuntimeVersionInformationModelBindingSource.DataSource = typeof(AddRuntimeVersionInformationModel);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            this.errorProvider1.DataSource = this._addRuntimeVersionInformationModelBindingSource;
            // 
            // _currentSelectedDeviceButton
            // 
            this._currentSelectedDeviceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._currentSelectedDeviceButton.AutoSize = true;
            this._currentSelectedDeviceButton.Image = ((System.Drawing.Image)(resources.GetObject("_currentSelectedDeviceButton.Image")));
            this._currentSelectedDeviceButton.Location = new System.Drawing.Point(318, 3);
            this._currentSelectedDeviceButton.Name = "_currentSelectedDeviceButton";
            this._currentSelectedDeviceButton.Size = new System.Drawing.Size(29, 23);
            this._currentSelectedDeviceButton.TabIndex = 4;
            this.updateDevicePageToolTip.SetToolTip(this._currentSelectedDeviceButton, "Use the device currently selected.");
            this._currentSelectedDeviceButton.UseVisualStyleBackColor = false;
            this._currentSelectedDeviceButton.Click += new System.EventHandler(this._currentSelectedDeviceButton_Click);
            // 
            // _regexTextBox
            // 
            this._regexTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._regexTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._addRuntimeVersionInformationModelBindingSource, "RegEx", true));
            this._regexTextBox.Location = new System.Drawing.Point(112, 30);
            this._regexTextBox.Name = "_regexTextBox";
            this._regexTextBox.Size = new System.Drawing.Size(199, 20);
            this._regexTextBox.TabIndex = 9;
            this.updateDevicePageToolTip.SetToolTip(this._regexTextBox, "Only print devices matching that expression.");
            // 
            // _regexLabel
            // 
            this._regexLabel.AutoSize = true;
            this._regexLabel.Location = new System.Drawing.Point(3, 33);
            this._regexLabel.Name = "_regexLabel";
            this._regexLabel.Size = new System.Drawing.Size(101, 13);
            this._regexLabel.TabIndex = 8;
            this._regexLabel.Text = "Regular Expression:";
            this.updateDevicePageToolTip.SetToolTip(this._regexLabel, "Only print devices matching that expression.");
            // 
            // AddRuntimeVersionInformationPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._regexTextBox);
            this.Controls.Add(this._regexLabel);
            this.Controls.Add(this._currentSelectedDeviceButton);
            this.Controls.Add(this._pathTextBox);
            this.Controls.Add(this.labelName);
            this.Name = "AddRuntimeVersionInformationPage";
            this.Size = new System.Drawing.Size(350, 56);
            ((System.ComponentModel.ISupportInitialize)(this._addRuntimeVersionInformationModelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
