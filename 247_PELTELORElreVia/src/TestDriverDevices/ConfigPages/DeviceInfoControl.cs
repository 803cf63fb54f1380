/*
 * Shows a summary of a device description: an icon, a picture and a read-only rich text block of
 * captioned values. UpdateControlStates fills these from the description. Given null, it instead
 * hides both pictures and shows a centred italic placeholder. ChangeDeviceType makes the same call
 * but always groups the device by category. Group names are looked up in the device repository,
 * using either family ids or category ids depending on the flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	public class DeviceInfoControl : UserControl
	{
		private IContainer components;
		private RichTextBox _richTextBox;
		private PictureBox _iconPictureBox;
		private PictureBox _imagePictureBox;

		public DeviceInfoControl()
		{
			InitializeComponent();
		}

		public void UpdateControlStates(IDeviceDescription deviceDescription, bool vendorSpecificStructure)
		{
			if (deviceDescription != null)
			{
				_iconPictureBox.Visible = true;
				Icon icon = deviceDescription.DeviceInfo.Icon;
				if (icon != null)
					_iconPictureBox.Image = icon.ToBitmap();
				else
					_iconPictureBox.Image = null;

				_imagePictureBox.Visible = true;
				Image image = deviceDescription.DeviceInfo.Image;
				// Falls back to the default device bitmap, so the image box is never left empty
				// for a selected device.
				if (image == null)
					image = Resources.DefaultDeviceBitmap;
				_imagePictureBox.Image = image;
				// The image is centred only if it is smaller than the box in both dimensions; a
				// 32×32 image in a 100×80 box is centred, while a 200×50 one is zoomed because its
				// width exceeds the box.
				if (image.Height < _imagePictureBox.Size.Height && image.Width < _imagePictureBox.Size.Width)
					_imagePictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
				else
					_imagePictureBox.SizeMode = PictureBoxSizeMode.Zoom;

				_richTextBox.Clear();
				// After Clear, the alignment applies to the text inserted next.
				_richTextBox.SelectionAlignment = HorizontalAlignment.Left;
				AddRichText(_richTextBox, Strings.Information_Name, deviceDescription.DeviceInfo.Name);
				AddRichText(_richTextBox, Strings.Information_Vendor, deviceDescription.DeviceInfo.Vendor);
				AddRichText(_richTextBox, Strings.Information_Groups, GetGroupsString(deviceDescription, vendorSpecificStructure));
				AddRichText(_richTextBox, Strings.Information_Version, deviceDescription.DeviceIdentification.Version);
				AddRichText(_richTextBox, Strings.Information_ModelNumber, deviceDescription.DeviceInfo.OrderNumber);
				AddRichText(_richTextBox, Strings.Information_Description, deviceDescription.DeviceInfo.Description);
			}
			else
			{ //nothing selected
				_iconPictureBox.Visible = false;
				_imagePictureBox.Visible = false;
				_richTextBox.Clear();
				_richTextBox.SelectionAlignment = HorizontalAlignment.Center;
				using (Font h = new Font(this.Font, FontStyle.Italic))
				{
					_richTextBox.SelectionFont = h;
					_richTextBox.SelectedText = Strings.Information_NothingSelected;
				}
			}

		}

		/// <summary>
		/// Each assignment to SelectedText inserts at the caret, which then moves past the inserted
		/// text, so successive calls append in order: a bold caption and a space, then the value in
		/// the regular font and a newline. A null value yields only the newline.
		/// </summary>
		private void AddRichText(RichTextBox textBox, string stCaption, string stValue)
		{
			using (Font h = new Font(this.Font, FontStyle.Bold))
			{
				textBox.SelectionFont = h;
				textBox.SelectedText = stCaption + " ";
				textBox.SelectionFont = this.Font;
				textBox.SelectedText = stValue + "\n";
			}
		}

		/// <summary>
		/// Joins the names of the device's families or categories with ", ", skipping ids that
		/// resolve to null or throw.
		/// </summary>
		private static string GetGroupsString(IDeviceDescription deviceDescription, bool bVendorSpecific)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			bool bFirst = true;
			IDeviceRepository repo = APEnvironment.DeviceRepository;
			if (bVendorSpecific)
			{
				string[] aGroups = deviceDescription.DeviceInfo.Families;
				if (aGroups != null)
				{
					foreach (string id in aGroups)
					{
						// The separator is written before the lookup, and only after an earlier
						// success; with ids A, B, C where C fails, the builder holds "NameA,
						// NameB, " until the final trim.
						if (!bFirst)
							sb.Append(", ");
						// Lookup failures are swallowed so that one unavailable group does not
						// stop the others from being listed.
						try
						{
							IDeviceFamily gi = repo.GetDeviceFamily(id);
							if (gi != null)
							{
								sb.Append(gi.Name);
								bFirst = false;
							}
						}
						catch
						{
							//can't return group infos, for example: device repository 
							//off-line but still online connected
						}
					}
				}
			}
			else
			{
				int[] aGroups = deviceDescription.DeviceInfo.Categories;
				if (aGroups != null)
				{
					foreach (int id in aGroups)
					{
						if (!bFirst)
							sb.Append(", ");
						try
						{
							IDeviceCategory gi = repo.GetDeviceCategory(id);
							if (gi != null)
							{
								sb.Append(gi.Name);
								bFirst = false;
							}
						}
						catch
						{
							//can't return group infos, for example: device repository 
							//off-line but still online connected
						}
					}
				}
			}
			// Strips spaces and commas from both ends, removing the separator left by a failed
			// last lookup.
			return sb.ToString().Trim(new char[] { ' ', ',' });
		}

		internal void ChangeDeviceType(IDeviceDescription devDesc)
		{
			this.UpdateControlStates(devDesc, false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The group box is a local variable; once added to Controls, it is owned by this control
		/// and disposed with it.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DeviceInfoControl));
			this._richTextBox = new RichTextBox();
			this._iconPictureBox = new PictureBox();
			this._imagePictureBox = new PictureBox();
			GroupBox groupBox3 = new GroupBox();
			groupBox3.SuspendLayout();
			((ISupportInitialize)(this._iconPictureBox)).BeginInit();
			((ISupportInitialize)(this._imagePictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox3
			// 
			resources.ApplyResources(groupBox3, "groupBox3");
			groupBox3.Controls.Add(this._richTextBox);
			groupBox3.Controls.Add(this._iconPictureBox);
			groupBox3.Controls.Add(this._imagePictureBox);
			groupBox3.Name = "groupBox3";
			groupBox3.TabStop = false;
			// 
			// _richTextBox
			// 
			resources.ApplyResources(this._richTextBox, "_richTextBox");
			this._richTextBox.BackColor = SystemColors.Control;
			this._richTextBox.BorderStyle = BorderStyle.None;
			this._richTextBox.Name = "_richTextBox";
			this._richTextBox.ReadOnly = true;
			// 
			// _iconPictureBox
			// 
			resources.ApplyResources(this._iconPictureBox, "_iconPictureBox");
			this._iconPictureBox.Name = "_iconPictureBox";
			this._iconPictureBox.TabStop = false;
			// 
			// _imagePictureBox
			// 
			resources.ApplyResources(this._imagePictureBox, "_imagePictureBox");
			this._imagePictureBox.Name = "_imagePictureBox";
			this._imagePictureBox.TabStop = false;
			// 
			// DeviceInfoControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(groupBox3);
			this.Name = "DeviceInfoControl";
			groupBox3.ResumeLayout(false);
			((ISupportInitialize)(this._iconPictureBox)).EndInit();
			((ISupportInitialize)(this._imagePictureBox)).EndInit();
			this.ResumeLayout(false);
		}

	}
}
