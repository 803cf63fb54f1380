/*
 * Shows a device catalogue in a dialog so the user can pick a device description. Set Context and
 * Filter before the form loads, because OnLoad creates the catalogue and applies them once through
 * UpdateCatalogue. Until the form loads, DeviceCatalogue and SelectedDevice are null.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Device;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDriverDevices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceCommunicationEditor;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	public partial class SelectDeviceForm : Form
	{
		IDeviceCatalogue _deviceCatalogue;
        IDeviceIdentification _context;
		string[] _filter;

		public SelectDeviceForm()
        {
            InitializeComponent();
        }

		public IDeviceCatalogue DeviceCatalogue
		{
			get { return _deviceCatalogue; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Rectangle r = this.Bounds;
			try
			{
				// Do not cover the whole area
				r.Y = 3 * SystemInformation.CaptionHeight;
				// This leaves three caption heights above the form and three below. For example,
				// with a caption height of 23 on a 1040-pixel working area, Y becomes 69 and the
				// height becomes 902.
				r.Height = Screen.FromControl(this).WorkingArea.Height - 6 * SystemInformation.CaptionHeight;
			}
			catch
			{ }
			this.Bounds = r;

            // Centering after the resize keeps the new height, but it recomputes the position from
            // the parent and replaces the Y set above.
            CenterToParent();

            _deviceCatalogue = APEnvironment.CreateFirstDeviceCatalogue();
            _deviceCatalogue.Control.Dock = DockStyle.Fill;
            UpdateCatalogue();
            devicesGroupBox.Controls.Add(_deviceCatalogue.Control);
            // Only catalogues that implement IDeviceCatalogue2 get a double-click that accepts and
            // closes the dialog.
            if (_deviceCatalogue is IDeviceCatalogue2)
            {
                ((IDeviceCatalogue2)_deviceCatalogue).CatalogueTreeDoubleClick += delegate(object ao, EventArgs i)
                {
                    this.DialogResult = DialogResult.OK;
                    Close();
                };
            }
		}

		public IDeviceIdentification Context
		{
			get { return _context; }
			set { _context = value; }
		}

		public string[] Filter
		{
			get { return _filter; }
			set { _filter = value; }
		}

		private void UpdateCatalogue()
		{
			try
			{
				// EndUpdate runs in the finally block, so the update bracket is closed even if
				// setting the filter or the context throws.
				this._deviceCatalogue.BeginUpdate();
                this._deviceCatalogue.Filter = this._deviceCatalogue.CreateChildConnectorFilter(this.Filter);
				this._deviceCatalogue.Context = this.Context;	
			}
			finally
			{
				this._deviceCatalogue.EndUpdate();
			}
		}

		public IDeviceDescription SelectedDevice
		{
			get
			{
				if (_deviceCatalogue != null)
					return _deviceCatalogue.SelectedDevice;
				else
					return null;
			}
		}
	}
}
