/*
 * Editor page for setting the device name of an acknowledge-diag-message test action. Reload fills
 * an AcknowledgeDiagMessageModel from the action's TestCaseData and binds it. The text box edits
 * the model's DeviceName through the binding source, and the button writes the currently selected
 * device path into the model. SaveAndValidate writes the model back to the same action and always
 * reports success. Reload has to run before the page shows stored data.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
	using Util = PELTELOR.ElreVia.TestDriverShared.DeviceObject.Util; // this build: the host's namespace PELTELOR.ElreVia.Util hides the type otherwise
    public class AcknowledgeDiagMessagePage : UserControl, ITestCaseConfiguratorPage
    {
        private readonly ITestAction _action;
        private IContainer components;
        private Button _currentPathButton;
        private BindingSource _acknowledgeDiagMessageModelBindingSource;
        private TextBox _deviceNameTextBox;
        private ToolTip _tooltip;
        /// <summary>
        /// The page keeps this one instance for its whole life, and each Reload refills it instead
        /// of creating a new one.
        /// </summary>
        private AcknowledgeDiagMessageModel _model = new AcknowledgeDiagMessageModel();

        public AcknowledgeDiagMessagePage()
        {
            InitializeComponent();
        }

        public AcknowledgeDiagMessagePage(ITestAction action) : this()
        {
            _action = action;
        }

        #region Implementation of ITestCaseConfiguratorPage

        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            // Load overwrites the model from the action before the binding source is pointed at
            // it, so the bound text box shows the stored value.
            _model.Load(new TestCaseData(_action));

            ((System.ComponentModel.ISupportInitialize)(_acknowledgeDiagMessageModelBindingSource)).BeginInit();
            
            // The text box binding updates on every property change, so typed edits reach this
            // model right away.
            _acknowledgeDiagMessageModelBindingSource.DataSource = _model;

            ((System.ComponentModel.ISupportInitialize)(_acknowledgeDiagMessageModelBindingSource)).EndInit();
        }


        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // No validation is done: the model is written to the action, with an empty message and
            // no failed control.
            _model.Save(new TestCaseData(_action));
            stMessage = string.Empty;
            failedControl = null;
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
        #endregion


        private void currentPathButton_Click(object sender, EventArgs e)
        {
            string path = Util.GetCurrentDevicePath();

            // The path goes into the model rather than into the text box, so SaveAndValidate saves
            // it even if the user types nothing.
            _model.DeviceName = path;
        }

        /// <summary>
        /// components owns the binding source and tooltip created in InitializeComponent, so
        /// disposing it releases them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            _currentPathButton = new Button();
            _deviceNameTextBox = new TextBox();
            _acknowledgeDiagMessageModelBindingSource = new BindingSource(components);
            _tooltip = new ToolTip(components);
            Label deviceNameLabel = new Label();
            ((ISupportInitialize)_acknowledgeDiagMessageModelBindingSource).BeginInit();
            SuspendLayout();
            // 
            // deviceNameLabel
            // 
            deviceNameLabel.AutoSize = true;
            deviceNameLabel.Location = new Point(3, 8);
            deviceNameLabel.Name = "_deviceNameLabel";
            deviceNameLabel.Size = new Size(75, 13);
            deviceNameLabel.TabIndex = 12;
            deviceNameLabel.Text = "Device Name:";
            // 
            // _currentPathButton
            // 
            _currentPathButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _currentPathButton.AutoSize = true;
            _currentPathButton.Image = Res.SelectedObject;
            _currentPathButton.Location = new Point(302, 3);
            _currentPathButton.Name = "_currentPathButton";
            _currentPathButton.Size = new Size(25, 23);
            _currentPathButton.TabIndex = 12;
            _tooltip.SetToolTip(_currentPathButton, "Use the device currently selected.");
            _currentPathButton.UseVisualStyleBackColor = true;
            _currentPathButton.Click += new EventHandler(currentPathButton_Click);
            // 
            // _deviceNameTextBox
            // 
            _deviceNameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _deviceNameTextBox.DataBindings.Add(new Binding("Text", _acknowledgeDiagMessageModelBindingSource, "DeviceName", true, DataSourceUpdateMode.OnPropertyChanged));
            _deviceNameTextBox.Location = new Point(84, 5);
            _deviceNameTextBox.Name = "_deviceNameTextBox";
            _deviceNameTextBox.Size = new Size(212, 20);
            _deviceNameTextBox.TabIndex = 13;
            // 
            // _acknowledgeDiagMessageModelBindingSource
            // 
            _acknowledgeDiagMessageModelBindingSource.DataSource = typeof(DeviceCommunicationModel);
            // 
            // AcknowledgeDiagMessagePage
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(deviceNameLabel);
            Controls.Add(_deviceNameTextBox);
            Controls.Add(_currentPathButton);
            Name = "AcknowledgeDiagMessagePage";
            Size = new Size(330, 41);
            ((ISupportInitialize)_acknowledgeDiagMessageModelBindingSource).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
