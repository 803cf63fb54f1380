/*
 * Shows the details of one device type in a fixed-size dialog. The caller must call Initialize
 * before the form loads, because OnLoad reads the stored device and throws if it is missing.
 * OnLoad writes bold-caption/value lines into a read-only rich text box, then fills the icon and
 * image boxes, using resource bitmaps when the device provides none. The bold caption font is
 * created on first use by AddRichText, kept for the dialog's lifetime, and released in Dispose.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// A dialog showing the details of a device type.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/Device_Repository.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_device_repository.htm")]
	[AssociatedOnlineHelpTopic("core.DeviceRepository.Devices.chm::/Device_Repository....htm")]
	public class DeviceRepositoryDetailsDialog : System.Windows.Forms.Form
	{
        #region FIELDS

        /// <summary>
        /// Stays null until Initialize runs; OnLoad uses this null as its "not initialized" check.
        /// </summary>
        private IDeviceDescription _device;
		/// <summary>
		/// Picks the source of the "groups" line in GetGroupsString: family names when true,
		/// category names when false.
		/// </summary>
		private bool _bVendorSpecific;
		/// <summary>
		/// The font of the captions; the text box draws with it as long as it shows the text, so it is disposed with the dialog.
		/// </summary>
		private Font _boldFont;

		private System.Windows.Forms.GroupBox _generalGroupBox;
		private System.Windows.Forms.PictureBox _iconPictureBox;
		private System.Windows.Forms.GroupBox _imageGroupBox;
		private System.Windows.Forms.PictureBox _imagePictureBox;
		private System.Windows.Forms.Button _closeButton;
		private System.Windows.Forms.Label _noImageFoundLabel;
        private System.Windows.Forms.RichTextBox _richTextBox;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceRepositoryDetailsDialog()
		{
			InitializeComponent();
		}

        #endregion

        #region METHODS

        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        /// <param name="device">The device to show the details for.</param>
        /// <param name="bVendorSpecific">Indicates if the device is displayed vendor specific.</param>
        public void Initialize(IDeviceDescription device, bool bVendorSpecific)
		{
			if (device == null)
				throw new ArgumentNullException("device");
			// Only stored here; nothing is shown until OnLoad, so Initialize must be called before
			// the dialog is shown.
			_device = device;
			_bVendorSpecific = bVendorSpecific;
		}

		/// <summary>
		/// Releases the resources used by this instance.
		/// </summary>
		/// <param name="disposing">A value indicating whether to release both managed and unmanaged resources
		/// or just unmanaged resources.</param>
		protected override void Dispose( bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The rich text box keeps drawing its bold runs with this font while it exists, so the
			// font is freed only here, together with the form.
			if (disposing && _boldFont != null)
			{
				_boldFont.Dispose();
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Raises the <see cref="M:System.Windows.Forms.Form.OnLoad(System.EventArgs)"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad (e);

			if (_device == null)
				throw new InvalidOperationException("This dialog has not been initialized yet.");

			IDeviceInfo info = null;
			// For a DeviceDescriptionBase, name, vendor, order number and description come from
			// the DeviceInfo of its device object rather than from the description itself.
			if (_device is DeviceDescriptionBase)
			{
				IDeviceObject obj = (_device as DeviceDescriptionBase).DeviceObject;
				info = obj.DeviceInfo;
			}
			else
			{
				info = _device.DeviceInfo;
			}

			// Each call appends at the caret, so the order of these calls is the order of the
			// lines in the text box.
			AddRichText(_richTextBox, Strings.InformationName, info.Name != null ? info.Name: string.Empty);
			AddRichText(_richTextBox, Strings.InformationVendor, info.Vendor != null ? info.Vendor : string.Empty);
			AddRichText(_richTextBox, Strings.InformationGroups, GetGroupsString(_device, _bVendorSpecific));
			AddRichText(_richTextBox, Strings.InformationType, _device.DeviceIdentification.Type.ToString());
			AddRichText(_richTextBox, Strings.InformationID, _device.DeviceIdentification.Id);
			AddRichText(_richTextBox, Strings.InformationVersion, _device.DeviceIdentification.Version != null ? _device.DeviceIdentification.Version : string.Empty);
			// The model number line is left out entirely when the order number is null or empty.
			if (!String.IsNullOrEmpty(info.OrderNumber))
			{
				AddRichText(_richTextBox, Strings.InformationModelNumber, info.OrderNumber != null ? info.OrderNumber : string.Empty);
			}
			AddRichText(_richTextBox, Strings.InformationDescription, info.Description != null ? info.Description : string.Empty);

			// Icon and image are read from the description's own DeviceInfo, not from the info
			// chosen above, and that DeviceInfo must implement IDeviceInfo2 or the cast throws.
			Icon icon = ((IDeviceInfo2)_device.DeviceInfo).Icon;
			Image image = ((IDeviceInfo2)_device.DeviceInfo).Image;

			if (icon != null)
			{
				_iconPictureBox.Image = icon.ToBitmap();
			}
			else
			{
				_iconPictureBox.Image = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconLarge.ico").Handle);
			}
			
			if (image != null)
			{
				_imagePictureBox.Image = image;
				// Only an image smaller in both dimensions is centered at its natural size. For
				// example, 100x80 in a 200x150 box is centered, while 300x80 is zoomed down to fit
				// and keeps its aspect ratio.
				if (image.Height < _imagePictureBox.Size.Height && image.Width < _imagePictureBox.Size.Width)
				{
					_imagePictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
				}
				else
				{
					_imagePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
				}
			}
			else
			{
				_imagePictureBox.Image = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DefaultDeviceBitmap.bmp");
			}
			// The picture box always ends up with an image here, either the device's own or the
			// default bitmap, so the "no image" label is hidden.
			_imagePictureBox.Visible = true;
			_noImageFoundLabel.Visible = false;
		
		}//protected override void OnLoad(System.EventArgs e)


		/// <summary>
		/// Appends one line: the caption in bold, then the value in the form's regular font.
		/// </summary>
		private void AddRichText(RichTextBox textBox, string stCaption, string stValue)
		{
			// The bold font is derived from the form's current font on the first call and reused
			// for every later line.
			if (_boldFont == null)
				_boldFont = new Font(this.Font, FontStyle.Bold);
			// Setting SelectionFont and then SelectedText inserts the text at the caret in that
			// font. The font is switched back afterwards so that the value is drawn in regular
			// weight.
			textBox.SelectionFont = _boldFont;
			textBox.SelectedText = stCaption + " ";
			textBox.SelectionFont = this.Font;
			textBox.SelectedText = stValue + "\n";
		}


		/// <summary>
		/// Joins the family or category names with ", ". Entries that cannot be resolved, or whose
		/// lookup throws, are skipped. The leading and trailing separators and spaces are then
		/// trimmed away, so families [A, X] with X unknown give "A, " and then "A".
		/// </summary>
		private static string GetGroupsString(IDeviceDescription device, bool bVendorSpecific)
		{
			Debug.Assert(device != null);
			
			LStringBuilder sb = new LStringBuilder();
			bool bFirst = true;

			if (bVendorSpecific)
			{
				string[] asFamilies = device.DeviceInfo.Families;
				if (asFamilies != null)
				{
					foreach (string stGroup in asFamilies)
					{
						if (!bFirst)
							sb.Append(", ");

						// A lookup that throws is treated like one that returns null: the name is
						// simply left out.
						try
						{
							IDeviceFamily deviceGroup = APEnvironment.DeviceRepository.GetDeviceFamily(stGroup);
							if (deviceGroup != null)
							{
								sb.Append(deviceGroup.Name);
								bFirst = false;
							}
						}
						catch
						{
						}
					}
				}
			}
			else
			{
				int[] anCategories = device.DeviceInfo.Categories;
				if (anCategories != null)
				{
					foreach (int nCat in anCategories)
					{
						if (!bFirst)
							sb.Append(", ");

						try
						{
							IDeviceCategory deviceCat = APEnvironment.DeviceRepository.GetDeviceCategory(nCat);
							if (deviceCat != null)
							{
								sb.Append(deviceCat.Name);
								bFirst = false;
							}
						}
						catch
						{
						}
					}
				}
			}

			// The Trim removes the separator left behind when the last entries could not be
			// resolved.
			return sb.ToString().Trim(' ', ',');

		}//private static string GetGroupsString(IDeviceDescription device, bool bVendorSpecific)


		
		#region Windows-Forms-Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceRepositoryDetailsDialog));
			this._generalGroupBox = new System.Windows.Forms.GroupBox();
			this._richTextBox = new System.Windows.Forms.RichTextBox();
			this._iconPictureBox = new System.Windows.Forms.PictureBox();
			this._imageGroupBox = new System.Windows.Forms.GroupBox();
			this._imagePictureBox = new System.Windows.Forms.PictureBox();
			this._noImageFoundLabel = new System.Windows.Forms.Label();
			this._closeButton = new System.Windows.Forms.Button();
			this._generalGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).BeginInit();
			this._imageGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._imagePictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _generalGroupBox
			// 
			this._generalGroupBox.Controls.Add(this._richTextBox);
			this._generalGroupBox.Controls.Add(this._iconPictureBox);
			resources.ApplyResources(this._generalGroupBox, "_generalGroupBox");
			this._generalGroupBox.Name = "_generalGroupBox";
			this._generalGroupBox.TabStop = false;
			// 
			// _richTextBox
			// 
			resources.ApplyResources(this._richTextBox, "_richTextBox");
			this._richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._richTextBox.Name = "_richTextBox";
			this._richTextBox.ReadOnly = true;
			// 
			// _iconPictureBox
			// 
			resources.ApplyResources(this._iconPictureBox, "_iconPictureBox");
			this._iconPictureBox.Name = "_iconPictureBox";
			this._iconPictureBox.TabStop = false;
			// 
			// _imageGroupBox
			// 
			this._imageGroupBox.Controls.Add(this._imagePictureBox);
			this._imageGroupBox.Controls.Add(this._noImageFoundLabel);
			resources.ApplyResources(this._imageGroupBox, "_imageGroupBox");
			this._imageGroupBox.Name = "_imageGroupBox";
			this._imageGroupBox.TabStop = false;
			// 
			// _imagePictureBox
			// 
			resources.ApplyResources(this._imagePictureBox, "_imagePictureBox");
			this._imagePictureBox.Name = "_imagePictureBox";
			this._imagePictureBox.TabStop = false;
			// 
			// _noImageFoundLabel
			// 
			resources.ApplyResources(this._noImageFoundLabel, "_noImageFoundLabel");
			this._noImageFoundLabel.Name = "_noImageFoundLabel";
			// 
			// _closeButton
			// 
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.Name = "_closeButton";
			// 
			// DeviceRepositoryDetailsDialog
			// 
			this.AcceptButton = this._closeButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._imageGroupBox);
			this.Controls.Add(this._generalGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceRepositoryDetailsDialog";
			this.ShowInTaskbar = false;
			this._generalGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).EndInit();
			this._imageGroupBox.ResumeLayout(false);
			this._imageGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._imagePictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

        #endregion
    }
}
