/*
 * Shows a summary of one device description: an icon, a picture and a block of captioned text
 * lines for name, vendor, groups, version, model number and description. ChangeDeviceType looks up
 * a description from the identifying values of an IDeviceTypeModel. It passes the result to
 * UpdateControlStates, or null when nothing is found or the lookup throws. UpdateControlStates
 * either fills the three child controls or hides the pictures and shows a centred italic
 * placeholder. Text lines are appended through AddRichText, and GetGroupsString builds the groups
 * line from names resolved through the global device repository.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Util;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
	using Util = PELTELOR.ElreVia.TestDriverShared.DeviceObject.Util; // this build: the host's namespace PELTELOR.ElreVia.Util hides the type otherwise
    public class DeviceInfoControl : System.Windows.Forms.UserControl
    {
        #region Designer Part

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Read-only, borderless text area that is cleared and rebuilt on every UpdateControlStates
        /// call.
        /// </summary>
        private System.Windows.Forms.RichTextBox _richTextBox;
        private System.Windows.Forms.PictureBox _iconPictureBox;
        /// <summary>
        /// 136x136 box that starts hidden and is shown only while a description is displayed.
        /// </summary>
        private System.Windows.Forms.PictureBox _imagePictureBox;

        public DeviceInfoControl()
        {
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();
        }

        #region UpdateControlStates
        /// <summary>
        /// Rebuilds the whole display from deviceDescription; vendorSpecificStructure chooses
        /// whether the groups line lists vendor families or categories. Only a null description
        /// produces the placeholder view.
        /// </summary>
        public void UpdateControlStates(PELTELOR.ElreVia.DeviceObject.IDeviceDescription deviceDescription, bool vendorSpecificStructure)
        {
            if (deviceDescription != null)
            {
                _iconPictureBox.Visible = true;
                // A missing icon clears the box instead of leaving the previous device's icon in
                // place.
                Icon icon = deviceDescription.DeviceInfo.Icon;
                if (icon != null)
                {
                    _iconPictureBox.Image = icon.ToBitmap();
                }
                else
                {
                    _iconPictureBox.Image = null;
                }
                _imagePictureBox.Visible = true;
                Image img = deviceDescription.DeviceInfo.Image;
                // Falls back to the shared default bitmap, so img is never null when its size is
                // tested below.
                if (img == null)
                    img = Strings.DefaultDeviceBitmap;
                _imagePictureBox.Image = img;
                // Only an image smaller than the box in both directions is shown unscaled and
                // centred; with the 136x136 box, a 100x80 image is centred, while a 200x100 image
                // or one exactly 136 wide is zoomed to fit.
                if ((img.Height < _imagePictureBox.Size.Height) && (img.Width < _imagePictureBox.Size.Width))
                {
                    _imagePictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
                }
                else
                {
                    _imagePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                }
                // Clearing leaves the caret at the start, so each following AddRichText call
                // appends after the previous one, in this order.
                _richTextBox.Clear();
                _richTextBox.SelectionAlignment = HorizontalAlignment.Left;
                AddRichText(_richTextBox, Strings.InformationName, deviceDescription.DeviceInfo.Name);
                AddRichText(_richTextBox, Strings.InformationVendor, deviceDescription.DeviceInfo.Vendor);
                AddRichText(_richTextBox, Strings.InformationGroups, GetGroupsString(deviceDescription, vendorSpecificStructure));
                AddRichText(_richTextBox, Strings.InformationVersion, deviceDescription.DeviceIdentification.Version);
                AddRichText(_richTextBox, Strings.InformationModelNumber, deviceDescription.DeviceInfo.OrderNumber);
                AddRichText(_richTextBox, Strings.InformationDescription, deviceDescription.DeviceInfo.Description);
            }
            else
            {
                _iconPictureBox.Visible = false;
                _imagePictureBox.Visible = false;
                _richTextBox.Clear();
                // Alignment and font are set on the empty selection before inserting, so the
                // placeholder text takes both.
                _richTextBox.SelectionAlignment = HorizontalAlignment.Center;
                using (Font font = new Font(this.Font, FontStyle.Italic))
                {
                    _richTextBox.SelectionFont = font;
                    _richTextBox.SelectedText = Strings.InformationNothingSelected;
                }
            }
        }

        /// <summary>
        /// Inserts one line at the caret: the caption in bold plus a space, then the value in the
        /// control's regular font and a newline. A null value gives an empty value part, because
        /// string concatenation treats null as empty.
        /// </summary>
        private void AddRichText(RichTextBox textBox, string stCaption, string stValue)
        {
            using (Font caption = new Font(this.Font, FontStyle.Bold))
            {
                textBox.SelectionFont = caption;
                textBox.SelectedText = stCaption + " ";
                textBox.SelectionFont = this.Font;
                textBox.SelectedText = stValue + "\n";
            }
        }

        /// <summary>
        /// Joins the display names of the description's groups with commas. When bVendorSpecific is
        /// true it uses family names looked up by string; otherwise it uses category names looked
        /// up by integer. A null array gives an empty string.
        /// </summary>
        private static string GetGroupsString(PELTELOR.ElreVia.DeviceObject.IDeviceDescription deviceDescription, bool bVendorSpecific)
        {
            System.Diagnostics.Debug.Assert(deviceDescription != null);
            StringBuilder str = new StringBuilder();
            bool bFirst = true;
            PELTELOR.ElreVia.DeviceObject.IDeviceRepository deviceRepository = APEnvironment.DeviceRepository;
            System.Diagnostics.Debug.Assert(deviceRepository != null);
            if (bVendorSpecific)
            {
                string[] groups = deviceDescription.DeviceInfo.Families;
                if (groups != null)
                {
                    foreach (String stGroup in groups)
                    {
                        // bFirst turns false only after a name is written, so unresolved leading
                        // entries add no separator.
                        if (!bFirst)
                        {
                            str.Append(", ");
                        }
                        // A lookup that throws or returns null contributes no name.
                        try
                        {
                            PELTELOR.ElreVia.DeviceObject.IDeviceFamily deviceFamily = deviceRepository.GetDeviceFamily(stGroup);
                            if (deviceFamily != null)
                            {
                                str.Append(deviceFamily.Name);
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
                int[] groups = deviceDescription.DeviceInfo.Categories;
                if (groups != null)
                {
                    foreach (int i in groups)
                    {
                        if (!bFirst)
                        {
                            str.Append(", ");
                        }
                        try
                        {
                            PELTELOR.ElreVia.DeviceObject.IDeviceCategory deviceCategory = deviceRepository.GetDeviceCategory(i);
                            if (deviceCategory != null)
                            {
                                str.Append(deviceCategory.Name);
                                bFirst = false;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // Strips separators left at either end; for example, families A and B where only A
            // resolves build "A, " and return "A".
            return str.ToString().Trim(' ', ',');
        }

        #endregion

        #endregion

        /// <summary>
        /// Always uses the category grouping. Any exception from the lookup leaves desc null, which
        /// switches the control to the nothing-selected view.
        /// </summary>
        internal void ChangeDeviceType(IDeviceTypeModel model)
        {
            PELTELOR.ElreVia.DeviceObject.IDeviceDescription desc = null;
            try
            {
                bool typeDesc;
                bool idDesc;
                bool moduleDesc;
                bool versionDesc;
                desc = Util.FindDeviceDescription(model.DeviceType, model.DeviceID, model.ModuleID, model.DeviceVersion, out typeDesc, out idDesc, out moduleDesc, out versionDesc);
            }
            catch (Exception)
            {
            }

            UpdateControlStates(desc, false);
        }

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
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
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
			System.Windows.Forms.GroupBox groupBox3;
			this._richTextBox = new System.Windows.Forms.RichTextBox();
			this._iconPictureBox = new System.Windows.Forms.PictureBox();
			this._imagePictureBox = new System.Windows.Forms.PictureBox();
			groupBox3 = new System.Windows.Forms.GroupBox();
			groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imagePictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox3
			// 
			groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			groupBox3.Controls.Add(this._richTextBox);
			groupBox3.Controls.Add(this._iconPictureBox);
			groupBox3.Controls.Add(this._imagePictureBox);
			groupBox3.Location = new System.Drawing.Point(3, 3);
			groupBox3.Name = "groupBox3";
			groupBox3.Size = new System.Drawing.Size(607, 169);
			groupBox3.TabIndex = 12;
			groupBox3.TabStop = false;
			groupBox3.Text = "Information:";
			// 
			// _richTextBox
			// 
			this._richTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._richTextBox.BackColor = System.Drawing.SystemColors.Control;
			this._richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._richTextBox.Location = new System.Drawing.Point(44, 20);
			this._richTextBox.Name = "_richTextBox";
			this._richTextBox.ReadOnly = true;
			this._richTextBox.Size = new System.Drawing.Size(415, 143);
			this._richTextBox.TabIndex = 7;
			this._richTextBox.Text = "";
			// 
			// _iconPictureBox
			// 
			this._iconPictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._iconPictureBox.Location = new System.Drawing.Point(6, 20);
			this._iconPictureBox.Name = "_iconPictureBox";
			this._iconPictureBox.Size = new System.Drawing.Size(32, 32);
			this._iconPictureBox.TabIndex = 6;
			this._iconPictureBox.TabStop = false;
			// 
			// _imagePictureBox
			// 
			this._imagePictureBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._imagePictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._imagePictureBox.Location = new System.Drawing.Point(465, 20);
			this._imagePictureBox.Name = "_imagePictureBox";
			this._imagePictureBox.Size = new System.Drawing.Size(136, 136);
			this._imagePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this._imagePictureBox.TabIndex = 1;
			this._imagePictureBox.TabStop = false;
			this._imagePictureBox.Visible = false;
			// 
			// DeviceInfoControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(groupBox3);
			this.Name = "DeviceInfoControl";
			this.Size = new System.Drawing.Size(615, 179);
			groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imagePictureBox)).EndInit();
			this.ResumeLayout(false);

        }
        #endregion
    }
}
