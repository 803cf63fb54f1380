using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Forms;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    /// <summary>
    /// Allows the selection of device items from the device- and device repository view.
    /// </summary>
    public class SelectDeviceForm : System.Windows.Forms.Form
    {
        IDeviceCatalogue _deviceCatalogue;
        IDeviceIdentification _context;
        string[] _filter;

        #region Designer Part
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox devicesGroupBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectDeviceForm"/> class.
        /// </summary>
        public SelectDeviceForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Gets the device repository view device catalogue object.
        /// </summary>
        /// <value>The device catalogue object.</value>
        public IDeviceCatalogue DeviceCatalogue
        {
            get { return _deviceCatalogue; }
        }

        /// <summary>
        /// Fires the <see cref="Form.Load"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Adjust form height
            System.Drawing.Rectangle rect = this.Bounds;
            try
            {
                // The window starts three caption heights down and is six caption heights shorter
                // than the working area. For example, with a caption of 23 and a working area of
                // 1040, Y is 69 and the height is 902. Errors are ignored, and whatever was set on
                // rect is applied.
                rect.Y = 3 * SystemInformation.CaptionHeight;
                rect.Height = Screen.FromControl(this).WorkingArea.Height - 6 * SystemInformation.CaptionHeight;
            }
            catch
            {
            }
            this.Bounds = rect;
            // Re-centering after the resize places the window by its new height, which replaces
            // the Y set above.
            CenterToParent();
            // Force new instance
            _deviceCatalogue = null;
            // A new catalogue is created on every load, so settings from an earlier dialog do not
            // carry over.
            _deviceCatalogue = APEnvironment.CreateFirstDeviceCatalogue();
            // Configure UI
            _deviceCatalogue.Control.Dock = System.Windows.Forms.DockStyle.Fill;
            // Filter and context are applied before the catalogue control is added to the group
            // box.
            if ((Filter != null) || (Context != null))
            {
                UpdateCatalogue();
            }
            PELTELOR.ElreVia.Core.Views.IDpiAdapter adapter = APEnvironment.DpiAdapterOrNull;
            if (adapter != null)
            {
                adapter.AdaptControl(_deviceCatalogue.Control);
            }
            devicesGroupBox.Controls.Add(_deviceCatalogue.Control);
            // Double-click confirms the dialog only when the catalogue supports IDeviceCatalogue2.
            // Otherwise the OK button is the only way to confirm.
            if (_deviceCatalogue is IDeviceCatalogue2)
            {
                ((IDeviceCatalogue2)_deviceCatalogue).CatalogueTreeDoubleClick += delegate(object sender, EventArgs e2)
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                };
            }
        }

        /// <summary>
        /// Gets or sets the context for catalogue filtering.
        /// </summary>
        public IDeviceIdentification Context
        {

            get
            {
                return _context;
            }
            set
            {
                _context = value;
            }
        }

        /// <summary>
        /// Gets or sets the filter for catalogue filtering.
        /// </summary>
        /// <value>The filter.</value>
        public String[] Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                _filter = value;
            }
        }

        /// <summary>
        /// Applies the <see cref="Context"/> and <see cref="Filter"/> to the catalogue in a single step.
        /// </summary>
        private void UpdateCatalogue()
        {
            try
            {
                // Filter and context are set inside one update bracket. EndUpdate runs in the
                // finally block even if a setter throws.
                _deviceCatalogue.BeginUpdate();
                _deviceCatalogue.Filter = _deviceCatalogue.CreateChildConnectorFilter(Filter);
                _deviceCatalogue.Context = Context;
            }
            finally
            {
                _deviceCatalogue.EndUpdate();
            }
        }

        /// <summary>
        /// Gets the info interface of the selected device repository item.
        /// </summary>
        /// <value>The device desc.</value>
        public IDeviceDescription SelectedDevice
        {
            // This is null until OnLoad has created the catalogue.
            get { return _deviceCatalogue != null ? _deviceCatalogue.SelectedDevice : null; }
        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code
        private void InitializeComponent()
        {
			this.devicesGroupBox = new System.Windows.Forms.GroupBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// devicesGroupBox
			// 
			this.devicesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.devicesGroupBox.Location = new System.Drawing.Point(10, 7);
			this.devicesGroupBox.Name = "devicesGroupBox";
			this.devicesGroupBox.Size = new System.Drawing.Size(413, 476);
			this.devicesGroupBox.TabIndex = 0;
			this.devicesGroupBox.TabStop = false;
			this.devicesGroupBox.Text = "Devices";
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.AutoSize = true;
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(259, 491);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.AutoSize = true;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(348, 491);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// SelectDeviceForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(431, 526);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.devicesGroupBox);
			this.Name = "SelectDeviceForm";
			this.Text = "Select Device";
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion
    }
}
